/*
 * One tip row: a text label with a divider line beneath it, both drawn inside the item's rect.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class JoinAllianceTipItem : UIObject
{
    public Label tip;
    public Label line;
    public int borderXTip = 30;
    public int borderXLine = 60;
    public override void Init()
    {
        tip.Init();
        line.Init();
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        tip.Draw();
        line.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void resetDisplay(string str)
    {
        tip.txt = str;
    }

    public override void SetNormalTxtColor (FontColor color)
    {
        tip.SetNormalTxtColor(color);
    }

    public override void SetWidth (int _width)
    {
        // This relies on rect.height and the line height already being set, and the tip fills the
        // height above the line. For example, width 520 with borderXTip 30 gives the tip width
        // 460, and the line, inset 60 per side, gets width 400.
        tip.rect = new Rect(borderXTip,0,_width-2*borderXTip,this.rect.height-line.rect.height);
        tip.mystyle.overflow.right = (int)(30-tip.rect.width);

        


        line.rect = new Rect(borderXLine,this.rect.height-line.rect.height,_width-2*borderXLine,line.rect.height);
    }
}
