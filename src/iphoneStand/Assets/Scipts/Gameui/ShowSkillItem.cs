/*
 * Shows one skill line: a name, a description and a highlight background that appears only for
 * index 1.
 */
using UnityEngine;
using System;

using Boo.Lang;
using KBN;
using UnityScript.Lang;

[System.Serializable]
public class ShowSkillItem : ListItem {
    public Label l_name;
    public Label l_des;
    public Label l_bg;

    public override void Init()
    {
        l_name.Init();
        l_bg.Init();
        l_des.Init();
    }


    public override int Draw()
    {
        GUI.BeginGroup(rect);
        l_bg.Draw();
        l_name.Draw();
        l_des.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(object data)
    {
        try{
            // Takes the values by position: 2 for the name, 1 for the description and 0 for the
            // index. Each falls back to the name, des or index key when that position's text is
            // empty.
            UnityScript.Lang.Array d = new UnityScript.Lang.Array(_Global.GetObjectValues(data));
            HashObject hashd = data as HashObject;
            l_name.txt = d[2].ToString() == string.Empty ? hashd["name"].Value.ToString() : d[2].ToString(); 
            l_des.txt = d[1].ToString() == string.Empty ? hashd["des"].Value.ToString() : d[1].ToString();
            // Two buff names are replaced by show-skill wording.
            if (l_name.txt == Datas.getArString("BuffDescription.Pease"))
                l_name.txt = Datas.getArString("Showskill.Des1");
            if (l_name.txt == Datas.getArString("BuffDescription.AntiScout"))
                l_name.txt = Datas.getArString("Showskill.Des2");
            string s =  d[0].ToString() == string.Empty ? hashd["index"].Value.ToString() : d[0].ToString();
            if (s == "1")
                l_bg.SetVisible(true);
            else
                l_bg.SetVisible(false);
        }
        catch(Exception e) {
            _Global.LogWarning("ShowSkillItem : " + e.Message);
        }
    }
}
