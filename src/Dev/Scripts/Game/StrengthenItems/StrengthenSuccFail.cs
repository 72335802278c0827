/*
 * A result banner for a strengthen attempt. SetSuccessOrFail shows it with success or failure
 * texts, effect and sound, then runs a 1.2-second up-down extend animation followed by a 1-second
 * hold, after which it hides itself. Draw fades all of its labels together through the object's
 * alpha.
 */
using System;
using UnityEngine;

[Serializable]
public class StrengthenSuccFail : UIObject
{
    public Label frameBackground;
    public Label succFailPicLH;
    public Label succFailPicRH;
    public Label succFailText;
    public Label succEffectBG;
    public Label mightText;
    public Label bottomText;

    public StrengthenSuccFail()
    {
    }

    public override void Init()
    {
        InitLabel();
        InitVariables();
        // Stays hidden until SetSuccessOrFail is called.
        SetVisible(false);
    }

    void InitLabel()
    {
        succEffectBG.useTile = true;
        succEffectBG.tile = TextureMgr.instance().GetGearSpt().GetTile("StrengthenSuccessBG");
        succFailPicLH.setBackground("StrengthenSuccess", TextureType.GEAR);
        succFailPicRH.setBackground("StrengthenSuccess", TextureType.GEAR);
    }
    void InitVariables()
    {
        
    }

    public override int Draw()
    {
        if (false == visible)
            return 0;
        // The previous GUI alpha is saved and restored after drawing, so the banner's fade does
        // not carry over into GUI drawn after it.
        float oldAlpha = GUI.color.a;
        float sucAlpha = alpha;
        Color c = GUI.color;
        c.a = sucAlpha;
        GUI.color = c;       
        GUI.BeginGroup(rect);
        frameBackground.Draw();
        succEffectBG.Draw();
        succFailPicLH.Draw();
        succFailPicRH.Draw();
        succFailText.Draw();
        bottomText.Draw();
        mightText.Draw();
        GUI.EndGroup();
        float temp = oldAlpha;
        Color temp1 = GUI.color;
        temp1.a = temp;
        GUI.color = temp1; 
        return 0;
    }

    public override void SetSuccessOrFail(bool success)
    {
        SetVisible(true);
        // The glowing effect background appears only on success.
        succEffectBG.SetVisible(success);
        succFailText.txt = success ? KBN.Datas.getArString("Gear.LvUpSuccessPopTitle") : KBN.Datas.getArString("Gear.LvUpFailPopTitle");
        bottomText.txt = success ? KBN.Datas.getArString("Gear.LvUpSuccessPopDesc") : KBN.Datas.getArString("Gear.LvUpFailPopDesc");
        if (success)
            SoundMgr.instance().PlayRelativeToGear("KBN_4_GearUp_Success_v01");
        else
            SoundMgr.instance().PlayRelativeToGear("KBN_5_GearUp_Fail_v01");
        BeginExtendAnim();
    }
    public override void SetMight(int val)
    {
        // Appends "+" and the value to the localised might label, so 120 shows as the label
        // followed by "+120".
        mightText.txt = KBN.Datas.getArString("Common.Might") + "+" + val;
    }
    void ResetRect()
    {
        rect.x = 0;
        rect.y = 300;
        rect.width = 640;
        rect.height = 390;
    }
    void BeginExtendAnim()
    {
        // Each time the banner is shown it starts from a fixed 640x390 rect at y 300.
        ResetRect();
        BothwayExtendAnim.StartAnim(this, BothwayExtendAnim.ExtendStyle.UpDown, 1.2f, delegate()
        {
            // The hold starts only when the extend animation's completion callback runs, and the
            // banner hides itself when the hold ends.
            TimeStayAnimation.StartAnim(this, 1f, delegate ()
            {
                SetVisible(false);
            });
        }); 
    }
}
