/*
 * Pop-up menu that lists hidden bosses in a scroll list, with a localized header, a star icon and
 * the player's total star count. Init must run first. It binds the close button, prepares the
 * labels and hands bossItem to bossList as its row template. Each OnPush refills the list from
 * PveController's hidden-boss data and writes the star total, and OnPopOver empties the list
 * again. Update and DrawItem pass per-frame work on to the controls. getTestDate builds a fixed
 * sample list of boss tables.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
[Serializable]
public class HidenBossMenu : PopMenu
{
    [UnityEngine.SerializeField]
    private Label line;
    [UnityEngine.SerializeField]
    private Label topDesc1;
    [UnityEngine.SerializeField]
    private Label topDesc2;
    [UnityEngine.SerializeField]
    private Label topDesc3;
    [UnityEngine.SerializeField]
    private ScrollList bossList;
    [UnityEngine.SerializeField]
    private ListItem bossItem;
    [UnityEngine.SerializeField]
    private int yOffset;
    [UnityEngine.SerializeField]
    private SimpleLabel topBackFram;
    [UnityEngine.SerializeField]
    private SimpleLabel star;
    private UnityEngine.Rect frameRect;
    private System.Collections.ArrayList listData;
    [NonSerialized]
    private static float UI_BG_WOOD_WEN_HEIGHT = 20f;
    public HidenBossMenu()
    {
    }
    public override void Init()
    {
        base.Init();
        btnClose.Init();
        btnClose.OnClick = new Action(this.handleBack);
        title.Init();
        line.Init();
        topDesc1.Init();
        topDesc2.Init();
        topDesc3.Init();
        bossItem.Init();
        // bossItem is initialized before it is handed to the list as the template the list is set
        // up with.
        bossList.Init(bossItem);
        line.setBackground("Brown_Gradients", TextureType.DECORATION);
        title.txt = KBN.Datas.getArString("Campaign.HiddenBoss_Title");
        topDesc1.txt = KBN.Datas.getArString("Campaign.HiddenBoss_Text");
        topDesc2.txt = KBN.Datas.getArString("Campaign.HiddenBoss_SubTitle");
        // Cleared here, so the star count only appears once OnPush has read the PVE totals.
        topDesc3.txt = string.Empty;
        // The texture is loaded only when the style has none, so a background assigned in the
        // inspector is kept.
        if (topBackFram.mystyle.normal.background == null)
        {
            topBackFram.mystyle.normal.background = TextureMgr.instance().LoadTexture("Quest_kuang", TextureType.DECORATION);
        }
        if (star.mystyle.normal.background == null)
        {
            star.mystyle.normal.background = TextureMgr.instance().LoadTexture("BIGstar", TextureType.ICON);
        }
    }

    /// <summary>
    /// Controls are painted in this order on each GUI pass, so later ones overlap earlier ones and
    /// the title, drawn last, sits on top.
    /// </summary>
    public override void DrawItem()
    {
        topBackFram.Draw();
        line.Draw();
        topDesc1.Draw();
        topDesc2.Draw();
        topDesc3.Draw();
        star.Draw();
        bossList.Draw();
        title.Draw();
    }
        
    public override void OnPush(object param)
    {
        // The as-cast turns both a null result and a result that is not an ArrayList into null.
        // The early return then leaves the list and the star text as the previous push left them.
        this.listData = (PveController.instance().GetHidenBossInfo() as System.Collections.ArrayList);
        if(RuntimeServices.EqualityOperator(this.listData, null))
        {
            return;
        }
        // The list is cleared before SetData so rows from an earlier push don't remain. UpdateData
        // and ResetPos then refresh the rows and the scroll position.
        this.bossList.Clear();
        this.bossList.SetData(this.listData.ToArray());
        this.bossList.UpdateData();
        this.bossList.ResetPos();
        PveTotalData pveTotalInfo = (PveController.instance().GetPveTotalInfo() as PveTotalData);
        // The star total gets an x prefix, so a total of 45 reads x45.
        topDesc3.txt = RuntimeServices.op_Addition("x", pveTotalInfo.totalStar);
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
        // Drops the rows once the menu has finished popping; the next OnPush fills the list again.
        this.bossList.Clear();
    }

    public override void Update()
    {
        this.bossList.Update();
    }

    private void handleBack()
    {
        // Closes by menu name, so this string must match the name the menu was pushed under.
        MenuMgr.getInstance().PopMenu("HidenBossMenu");
    }

    /// <summary>
    /// Returns twelve sample tables. The first has ID 1 and the rest ID 2. The first seven are
    /// unlocked and the last five locked. CurNum is 45 for the first three and 20 for the others.
    /// </summary>
    public new System.Collections.ArrayList getTestDate()
    {
        System.Collections.Hashtable boss1 = new Boo.Lang.Hash();
        boss1["ID"] = 1;
        boss1["IsUnLock"] = true;
        boss1["CurNum"] = 45;
        System.Collections.Hashtable boss2 = new Boo.Lang.Hash();
        boss2["ID"] = 2;
        boss2["IsUnLock"] = true;
        boss2["CurNum"] = 45;
        System.Collections.Hashtable boss3 = new Boo.Lang.Hash();
        boss3["ID"] = 2;
        boss3["IsUnLock"] = true;
        boss3["CurNum"] = 45;
        System.Collections.Hashtable boss4 = new Boo.Lang.Hash();
        boss4["ID"] = 2;
        boss4["IsUnLock"] = true;
        boss4["CurNum"] = 20;
        System.Collections.Hashtable boss5 = new Boo.Lang.Hash();
        boss5["ID"] = 2;
        boss5["IsUnLock"] = true;
        boss5["CurNum"] = 20;
        System.Collections.Hashtable boss6 = new Boo.Lang.Hash();
        boss6["ID"] = 2;
        boss6["IsUnLock"] = true;
        boss6["CurNum"] = 20;
        System.Collections.Hashtable boss7 = new Boo.Lang.Hash();
        boss7["ID"] = 2;
        boss7["IsUnLock"] = true;
        boss7["CurNum"] = 20;
        System.Collections.Hashtable boss8 = new Boo.Lang.Hash();
        boss8["ID"] = 2;
        boss8["IsUnLock"] = false;
        boss8["CurNum"] = 20;
        System.Collections.Hashtable boss9 = new Boo.Lang.Hash();
        boss9["ID"] = 2;
        boss9["IsUnLock"] = false;
        boss9["CurNum"] = 20;
        System.Collections.Hashtable boss10 = new Boo.Lang.Hash();
        boss10["ID"] = 2;
        boss10["IsUnLock"] = false;
        boss10["CurNum"] = 20;
        System.Collections.Hashtable boss11 = new Boo.Lang.Hash();
        boss11["ID"] = 2;
        boss11["IsUnLock"] = false;
        boss11["CurNum"] = 20;
        System.Collections.Hashtable boss12 = new Boo.Lang.Hash();
        boss12["ID"] = 2;
        boss12["IsUnLock"] = false;
        boss12["CurNum"] = 20;
        System.Collections.ArrayList testList = new System.Collections.ArrayList();
        testList.Add(boss1);
        testList.Add(boss2);
        testList.Add(boss3);
        testList.Add(boss4);
        testList.Add(boss5);
        testList.Add(boss6);
        testList.Add(boss7);
        testList.Add(boss8);
        testList.Add(boss9);
        testList.Add(boss10);
        testList.Add(boss11);
        testList.Add(boss12);
        return testList;
    }
}
