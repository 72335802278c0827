/*
 * Shows the notification settings: three server-side push switches kept in the seed's push table,
 * and a fourth switch stored in local preferences. OnPush loads the switches from the seed and
 * records their states in vList. Clicks write each change into the seed straight away. OnPop
 * compares the switches with that record and calls sendPushSettings only when one of the three
 * differs. A PUSH_TYPE preference of 0 disables the three switches and picks a different tip text.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PushSubMenu : SubMenu
{
    public Label l_bg;
    public SoundItem item1;
    public SoundItem item2;
    public SoundItem item3;
    public SoundItem item4;
    public Label l_tip;
    public Label l_bg2;
    public Label subtitle1;
    public Label subtitle2;
    public Label line;
    public Label subline1;
    public Label subline2;
    public Label subline3;
    public Label subline4;

    /// <summary>
    /// Snapshot of the three push switches taken in OnPush. item4 is not part of it.
    /// </summary>
    private UnityScript.Lang.Array vList;
    private UnityScript.Lang.Array itemList;
    /// <summary>
    /// PUSH_TYPE value read in OnPush. 0 disables the push switches and changes the draw order.
    /// </summary>
    private int global_set;

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);

        title.txt = KBN.Datas.getArString("Settings.Notification");
        subtitle1.txt = KBN.Datas.getArString("Settings.ReminderTile");
        subtitle2.txt = KBN.Datas.getArString("Settings.PushTile");
            

        item1.l_text.txt = KBN.Datas.getArString("Settings.Notification_Title1");
        item1.b_switch.OnClick = new Action<object>(item1_Click);
        item2.l_text.txt = KBN.Datas.getArString("Settings.Notification_Title2");
        item2.b_switch.OnClick = new Action<object>(item2_Click);
        item3.l_text.txt = KBN.Datas.getArString("Settings.Notification_Title3");
        item3.b_switch.OnClick = new Action<object>(item3_Click);
        item4.l_text.txt = KBN.Datas.getArString("Settings.gem_reminder");
        item4.b_switch.OnClick = new Action<object>(item4_Click);

        item1.b_switch.textOn = item2.b_switch.textOn = item3.b_switch.textOn = item4.b_switch.textOn = KBN.Datas.getArString("Settings.On");
        item1.b_switch.textOff = item2.b_switch.textOff = item3.b_switch.textOff = item4.b_switch.textOff = KBN.Datas.getArString("Settings.Off");

        // Only the first three items are tracked. item4's preference is saved at once by its click
        // handler.
        vList = (UnityScript.Lang.Array)new bool[] { false, false, false };
        itemList = (UnityScript.Lang.Array)new SoundItem[] { item1, item2, item3 };
    }
    
    private void saveLocalSetting()
    {
        SoundItem item = null;

        for (int i = 0; i < 3; i++)
        {
            item = itemList[i] as SoundItem;
            vList[i] = item.b_switch.on;
        }
    }

    private bool isSettingModified()
    {
        SoundItem item = null;

        for (int i = 0; i < 3; i++)
        {
            item = itemList[i] as SoundItem;
            // Elements of vList are boxed, so object.Equals compares the bool values, not
            // references.
            if (!object.Equals(vList[i], item.b_switch.on))
                return true;
        }

        return false;
    }

    public override void item1_Click(System.Object param)
    {
        HashObject seed = GameMain.instance().getSeed();
        // The seed stores each switch as 1 or 0, which is what OnPush compares against.
        seed["push"]["city_set"] = new HashObject(KBN._Global.Bool2INT(item1.b_switch.on));
    }

    public override void item2_Click(System.Object param)
    {
        HashObject seed = GameMain.instance().getSeed();
        seed["push"]["march_set"] = new HashObject(KBN._Global.Bool2INT(item2.b_switch.on));
    }

    public override void item3_Click(System.Object param)
    {

        HashObject seed = GameMain.instance().getSeed();
        seed["push"]["mail_set"] = new HashObject(KBN._Global.Bool2INT(item3.b_switch.on));
    }

    public override void item4_Click(System.Object param)
    {
        // The stored value is the inverse of the click parameter. A false param stores GemsCost 1,
        // and a true param stores 0.
        if (!KBN._Global.GetBoolean(param))
            PlayerPrefs.SetInt("GemsCost", 1);
        else
            PlayerPrefs.SetInt("GemsCost", 0);
    }

    public override void OnPush(System.Object param)
    {
        PushSubMenu self = this;
        HashObject seed = GameMain.instance().getSeed();

        // With no seed or no push table, the switches keep their previous states, and the snapshot
        // below is taken from those.
        if (seed != null && seed["push"] != null)
        {
            item1.b_switch.SetOn(KBN._Global.INT32(seed["push"]["city_set"]) == 1);
            item2.b_switch.SetOn(KBN._Global.INT32(seed["push"]["march_set"]) == 1);
            item3.b_switch.SetOn(KBN._Global.INT32(seed["push"]["mail_set"]) == 1);
        }

        // Taken after loading, so later clicks make isSettingModified true when OnPop runs.
        self.saveLocalSetting();

        // A missing preference counts as 0, so the switches start disabled.
        global_set = PlayerPrefs.GetInt("PUSH_TYPE", 0);

        item1.b_switch.disabled = item2.b_switch.disabled = item3.b_switch.disabled
            = (global_set == 0) ? true : false;

        if (global_set == 0)
            l_tip.txt = KBN.Datas.getArString("Settings.Notification_GlobalOff_Tip");
        else
            l_tip.txt = KBN.Datas.getArString("Settings.Notification_GlobalOn_Tip");

        // The gem switch shows the inverse of the speed-up hint flag.
        item4.b_switch.SetOn(!SpeedUp.instance().GetSpeedUpIsOpenHint());

    }

    public override void OnPop()
    {
        PushSubMenu self = this;

        // Unchanged switches send nothing. A switch toggled twice back to its loaded state counts
        // as unchanged.
        if(self.isSettingModified())
        {
            HashObject seed = GameMain.instance().getSeed();
            if (seed != null && seed["push"] != null)
            {
                seed["push"]["city_set"] = new HashObject(KBN._Global.Bool2INT(item1.b_switch.on));
                seed["push"]["march_set"] = new HashObject(KBN._Global.Bool2INT(item2.b_switch.on));
                seed["push"]["mail_set"] = new HashObject(KBN._Global.Bool2INT(item3.b_switch.on));
            }

            GameMain.instance().sendPushSettings();
        }
        
    }

    public override void Update()
    {
    }

    public override void DrawItem()
    {
        title.Draw();
        btnBack.Draw();
        subtitle1.Draw();
        subtitle2.Draw();
        line.Draw();
        // When PUSH_TYPE is 0, l_bg is drawn after the disabled switches and so lies over them.
        // Otherwise it is drawn underneath.
        if (global_set == 0)
        {
            item1.Draw();
            item2.Draw();
            item3.Draw();
            l_bg.Draw();
        }
        else
        {
            l_bg.Draw();
            item1.Draw();
            item2.Draw();
            item3.Draw();
        }
        l_bg2.Draw();
        subline1.Draw();
        subline2.Draw();
        subline3.Draw();
        subline4.Draw();
        item4.Draw();
        l_tip.Draw();
    }
}
