/*
 * Draws a shared battle report card. Init places the icon and two text lines relative to the
 * item's own rect. SetData fills in a fixed title and a line built from the two names.
 */
using System;
using UnityEngine;

[Serializable]
public class ReportShareItem : UIObject
{
    public Label combatInfoUp;

    public Label combatInfoDown;

    public Label composedObj;

    public override int Draw()
    {
        composedObj.Draw();
        combatInfoUp.Draw();
        combatInfoDown.Draw();
        return 0;
    }

    /// <summary>
    /// Child rects are offsets from this item's rect, so Init must run after that rect is set, and
    /// again whenever it changes.
    /// </summary>
    public override void Init()
    {
        ((UIObject)combatInfoUp).rect = new Rect(rect.x + 110, rect.y + 13, 290f, 50f);
        ((UIObject)combatInfoDown).rect = new Rect(rect.x + 110, rect.y + 58, 350f, 50f);
        ((UIObject)composedObj).rect = new Rect(rect.x + 30, rect.y + 13, 70f, 70f);
    }

    public override void SetData(string atkName, string defName, bool isWin)
    {
        ((SimpleUIObj)combatInfoUp).txt = KBN.Datas.getArString("BattleReprotShare.Title");
        
        // Null or empty names fall back to the localized enemy text.
        if (string.IsNullOrEmpty(atkName)) atkName = KBN.Datas.getArString("Common.Enemy");
        if (string.IsNullOrEmpty(defName)) defName = KBN.Datas.getArString("Common.Enemy");
        
        // The attacker is the first format argument on a win and the defender is first on a loss.
        if (isWin)
            ((SimpleUIObj)combatInfoDown).txt = string.Format(KBN.Datas.getArString("BattleReprotShare.Text"), atkName, defName);
        else
            ((SimpleUIObj)combatInfoDown).txt = string.Format(KBN.Datas.getArString("BattleReprotShare.Text"), defName, atkName);
        
        ((SimpleUIObj)combatInfoUp).normalTxtColor = FontColor.Gold;
        ((SimpleUIObj)combatInfoUp).mystyle.fontStyle = FontStyle.Italic;
        ((SimpleUIObj)combatInfoDown).normalTxtColor = FontColor.Blue_Hight;
        ((SimpleUIObj)combatInfoDown).mystyle.fontStyle = FontStyle.Italic;
    }
}
