/*
 * Shows an in-game help page for an InGameHelpSetting. OnPush turns the setting into a base string
 * key. It fills up to ten subtitle and text pairs in a scroll view from consecutive localized
 * strings, stacking them vertically with the help link below the last pair. Init has to run before
 * OnPush: it fills the scroll view with the ten pairs followed by the link, and it builds
 * nameTable. OnPopOver empties the scroll view's content.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CommonGameHelp : PopMenu
{
    public Label subTitle;

    public Label content;

    public InGameHelpSetting info;

    public Label overviewTitle;

    public Label overview;

    public Label funcTitle;

    public Label backLayer;

    public ScrollView scroll;

    public LinkButton helpLink;

    public Label[] subTitles;

    public Label[] texts;

    /// <summary>
    /// Maps lookup keys such as b0 or otherrank to the base name used in IngameHelp string keys;
    /// several building keys share the name Storehouse.
    /// </summary>
    public Hashtable nameTable;

    public CommonGameHelp()
    {
        nameTable = new Hashtable();
    }

    public override void Update()
    {
        scroll.Update();
    }

    public override void Init()
    {
        scroll.component = new UIObject[0];
        ((ComposedUIObj)scroll).clearUIObject();
        // Assumes subTitles and texts each hold at least ten labels; fewer would throw here and in
        // OnPush.
        for (var i = 0; i < 10; i++)
        {
            ((ComposedUIObj)scroll).addUIObject(subTitles[i]);
            ((ComposedUIObj)scroll).addUIObject(texts[i]);
        }
        ((ComposedUIObj)scroll).addUIObject(helpLink);
        helpLink.setInnerLinker(KBN.Datas.getArString("IngameHelp.HelpLink"), "help");
        // Cleared first because Hashtable.Add throws on a duplicate key, so running Init again
        // would otherwise fail.
        nameTable.Clear();
        // Building keys are the letter b followed by the building type number, e.g. b8 maps to
        // Embassy.
        nameTable.Add("b" + 8, "Embassy");
        nameTable.Add("b" + 11, "AlchemyLab");
        nameTable.Add("b" + 9, "Storehouse");
        nameTable.Add("b" + 5, "Cottage");
        nameTable.Add("b" + 7, "KnightsHall");
        nameTable.Add("b" + 12, "RallyPoint");
        nameTable.Add("b" + 14, "WatchTower");
        nameTable.Add("b" + 13, "Barracks");
        nameTable.Add("b" + 19, "Wall");
        nameTable.Add("b0", "Castle");
        nameTable.Add("b1", "Storehouse");
        nameTable.Add("b2", "Storehouse");
        nameTable.Add("b3", "Storehouse");
        nameTable.Add("b4", "Storehouse");
        nameTable.Add("b18", "Reliefstation");
        nameTable.Add("b20", "RoundTower");
        nameTable.Add("b22", "Hospital");
        nameTable.Add("b99", "Hero");
        nameTable.Add("b23", "TechnologyTree");
        // The conquest entry maps to the constant's own value, so that value itself becomes the
        // help base name.
        nameTable.Add("b" + ConquerContent.CONQUESTHELP, ConquerContent.CONQUESTHELP);
        nameTable.Add("otherrank", "Leaderboard");
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        info = param as InGameHelpSetting;
        ((SimpleUIObj)subTitle).txt = info.name;
        var empty = string.Empty;
        // Building and other types look up their base name through nameTable; every other type,
        // one_context included, uses the key exactly as given.
        if (info.type == "building")
        {
            var obj = nameTable["b" + info.key];
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            empty = (string)obj;
        }
        else if (info.type == "other")
        {
            // Looked up as other plus the key, so a key of rank finds otherrank and the base name
            // Leaderboard.
            var obj = nameTable["other" + info.key];
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            empty = (string)obj;
        }
        else if (info.type == "one_context")
        {
            empty = info.key;
        }
        else
        {
            empty = info.key;
        }
        // Vertical cursor that starts at the first subtitle's y; each filled pair moves it to the
        // bottom of that pair's text.
        var num = (int)subTitles[0].rect.y;
        int j;
        // Fonts on all ten pairs are set before any text height is measured below.
        for (j = 0; j < 10; j++)
        {
            ((SimpleUIObj)subTitles[j]).SetFont();
            ((SimpleUIObj)texts[j]).SetFont();
        }
        // one_context shows the key itself as a single text block in slot 0. The first subtitle is
        // hidden and given zero height so the text sits in its place, and j becomes 1 so only slot
        // 0 stays visible.
        if (info.type == "one_context")
        {
            j = 0;
            ((UIObject)subTitles[j]).visible = false;
            subTitles[j].rect.height = 0f;
            ((UIObject)texts[j]).visible = true;
            ((SimpleUIObj)texts[j]).txt = empty;
            var txtHeight = texts[j].GetTxtHeight();
            texts[j].rect.y = subTitles[j].rect.y;
            texts[j].rect.height = txtHeight + 20;
            j = 1;
        }
        else
        {
            j = 0;
            // Fills pairs while IngameHelp.<base>_SubtitleN exists, with N counting from 1, and
            // stops at the first missing one; e.g. Embassy_Subtitle1 and Embassy_Subtitle2 present
            // with no Subtitle3 gives j = 2. The matching _TextN string is read without an
            // existence check.
            while (j < 10)
            {
                var text = empty + "_Subtitle" + (j + 1);
                if (KBN.Datas.IsExistString("IngameHelp." + text))
                {
                    ((UIObject)subTitles[j]).visible = true;
                    ((UIObject)texts[j]).visible = true;
                    ((SimpleUIObj)subTitles[j]).txt = KBN.Datas.getArString("IngameHelp." + text);
                    var txtHeight2 = subTitles[j].GetTxtHeight();
                    subTitles[j].rect.y = num;
                    // Each label gets its measured height plus 20 of padding, and each text sits
                    // directly below its subtitle.
                    subTitles[j].rect.height = txtHeight2 + 20;
                    text = empty + "_Text" + (j + 1);
                    ((SimpleUIObj)texts[j]).txt = KBN.Datas.getArString("IngameHelp." + text);
                    txtHeight2 = texts[j].GetTxtHeight();
                    texts[j].rect.y = subTitles[j].rect.y + subTitles[j].rect.height;
                    texts[j].rect.height = txtHeight2 + 20;
                    num = (int)(texts[j].rect.y + texts[j].rect.height);
                }
                else
                {
                    break;
                }
                j++;
            }
        }
        // With no pairs shown the link keeps its previous y; otherwise it is placed 10 below the
        // last visible text.
        if (j > 0)
            helpLink.rect.y = texts[j - 1].rect.y + texts[j - 1].rect.height + 10;
        // Hides every slot from j upward, so pairs left from an earlier, longer page do not stay
        // visible.
        for (var k = j; k < 10; k++)
        {
            ((UIObject)subTitles[k]).visible = false;
            ((UIObject)texts[k]).visible = false;
        }
        // Layout runs only after every height is set, and the view then scrolls to the top so each
        // page opens at its start.
        scroll.AutoLayout();
        scroll.MoveToTop();
    }

    public override void DrawItem()
    {
        subTitle.Draw();
        backLayer.Draw();
        scroll.Draw();
    }

    public override void OnPopOver()
    {
        ((ComposedUIObj)scroll).clearUIObject();
    }
}
