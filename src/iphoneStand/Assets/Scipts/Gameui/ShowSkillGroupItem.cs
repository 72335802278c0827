/*
 * Draws one titled group of skill rows, with an inner ScrollList of ShowSkillItem rows, and sizes
 * itself to the list. SetRowData expects a HashObject with title and list entries.
 */
using UnityEngine;

using Boo.Lang;
using System;

[System.Serializable]
public class ShowSkillGroupItem : ListItem {
    public Label title_name;
    public Label title_bg1;
    public Label title_bg2;
    public Label bg;
    public ScrollList scroll;    
    public ShowSkillItem item;

    float title_h;
    float item_h;

    public ShowSkillGroupItem() : base() {
        title_h = 50;
        item_h = 35;
    }

    public override void Init()
    {
        base.Init();
        bg.Init();
        title_bg1.Init();
        title_bg2.Init();
        title_name.Init();
        item.Init();
        scroll.Init(item);
    }


    public override void OnPushOver() {
    }


    public override void DrawItem() {
        bg.Draw();
        title_bg1.Draw();
        title_bg2.Draw();
        title_name.Draw();
        scroll.Draw();
    }

    public override void SetRowData(object data)
    {
        HashObject _data = data as HashObject;
        title_name.txt = _data["title"].Value as string;
        UnityScript.Lang.Array list = _data["list"].Value as UnityScript.Lang.Array;
        // Sizes grow by 35 per entry below a 50 title band. Four entries give a background
        // 50+140+10 = 200 high, a scroll area 140 high at y 50 and a row 220 high.
        bg.rect = new Rect(bg.rect.x, bg.rect.y, 568, title_h + list.length * item_h + 10);
        scroll.rect = new Rect(scroll.rect.x, title_h, 620 - 60, list.length * item_h);
        rect.height = title_h + list.length * item_h+30;
        scroll.SetData(list);
    }
    public override void OnPopOver() {
        scroll.Clear();
    }
    public override void OnDestroy() {
        scroll.Clear();
    }
}
