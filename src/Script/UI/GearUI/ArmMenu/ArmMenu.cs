/*
 * Runs the gear menu for one selected arm, with tabs for enhance, level-up, info and, unless
 * disabled, gacha. Init copies the serialized widgets into the shared GearItems singleton, builds
 * the background, clones the menu head and fills the tab names. When
 * GearSysController.IsInControling is true, only open features get a tab, and each shown tab is
 * checked for unlock; a locked tab stays hidden and lockedPrompt explains why. OnPush reads the
 * arm list and index into the GearData singleton, redoes the layout and sets the title. The gacha
 * tab or a running tutorial (NewFteMgr) can veto going back.
 */
using System.Collections;
using System;
using UnityEngine;

using KBN;
using System.Collections.Generic;

[System.Serializable]
public class ArmMenu : Menu
{
  
    /// <summary>
    /// normal menu head style
    /// </summary>
    public MenuHead baseMenuHead;
    
    /// <summary>
    /// tabControll to change sub menu by clicking buttons
    /// </summary>
    public TabControl tabControl;
    
    /// <summary>
    /// Head info of arm list
    /// </summary>
    MenuHead mMenuHead;
    
    /// <summary>
    /// item of back ground
    /// </summary>
    public GearScrollViewItem item;

    /// <summary>
    /// back
    /// </summary>
    public Button backgroundButton;
    
    /// <summary>
    /// weaponImage used for change property quickly
    /// </summary>
    public Label weaponImage;

    /// <summary>
    /// star level
    /// </summary>
    public StarLevel star;

    /// <summary>
    /// show type of item or number
    /// </summary>
    public StoneItem stoneItem;

    /// <summary>
    /// show number
    /// </summary>
    public Label number;

    public FlashLabel flash;

    /// <summary>
    /// prompt shown while a tab is locked
    /// </summary>
    public Label lockedPrompt;

    /// <summary>
    /// Shown instead of the toolbar when there is at most one tab, carrying that tab's name;
    /// AutoLayoutByTabControl sets and shows it.
    /// </summary>
    public Label tabNameWhenNotOpened;
    
    /// <summary>
    /// Item index of the tab last chosen by OnMenuTabChangedBySwitch, hidden before the next one is
    /// handled; -1 means nothing has been chosen yet, so nothing is hidden.
    /// </summary>
    int lastMappingIndex = -1;

    public ArcSelectControl arcSelectControl1;

    public ArcSelectControl arcSelectControl2;

    /// <summary>
    /// Set only from the "disableGacha" push parameter; when true the gacha tab name is left out,
    /// so the name array shrinks from 4 to 3.
    /// </summary>
    bool disableGacha;

    /// <summary>
    /// Localization key for the gacha tab name, used both to build the tab names and to map names
    /// back to item indices, so both sides always agree.
    /// </summary>
    [System.NonSerialized]
    public static string gm_GachaString = "Common.EquipmentReset";
    

    #region construct function

    /// <summary>
    /// Initialize Arm Menu Information.
    /// </summary>
    public override void Init()
    {
        // Order matters: the menu head must exist before the tab control is set up, since
        // SetTitle, installed as the tab control's title callback, writes into mMenuHead.
        base.Init();
        InitGearItems();
        InitBackground();
        InitMenuHead();
        InitTabControl();
        lockedPrompt.SetFont(FontSize.GAME_INFO_LEVEL4);


        canBeBottom = true;
    }

    void InitGearItems()
    {

        // The widgets are assigned before Init is called on the singleton, so its Init sees them.
        GearItems.Instance().item = item;
        GearItems.Instance().backgroundButton = backgroundButton;
        GearItems.Instance().weaponImage = weaponImage;
        GearItems.Instance().stoneItem = stoneItem;
        GearItems.Instance().star = star;
        GearItems.Instance().number = number;
        GearItems.Instance().flash = flash;

        GearItems.Instance().Init();
    }

    #region InitTabControl

    void InitTabControl()
    {
        if (GearSysController.IsInControling)
            InitTabCtlBySysSwitch();
        else
        {
            tabControl.OnSetTitle = SetTitle;
            tabControl.Init();

            // Names go in the order enhance, level-up, info, gacha, which is also the item order 0
            // to 3, so in this mode a toolbar position equals its item index.
            string[] strs = new string[!disableGacha ? 4 : 3];
            strs[0] = Datas.getArString("Common.EquipmentEnhanceTab");
            strs[1] = Datas.getArString("Common.EquipmentLvUpTab");
            strs[2] = Datas.getArString("Common.EquipmentInfoTab");
            if (!disableGacha) strs[3] = Datas.getArString(gm_GachaString);

            tabControl.ToolBarNames = strs;
        }
    }

    void InitTabCtlBySysSwitch()
    {
        tabControl.OnSetTitle = SetTitle;
        tabControl.Init();
        tabControl.OnTabChanged = OnMenuTabChangedBySwitch;

        // Names keep the same order but only open features are added, so positions can differ from
        // item indices: with enhance closed and level-up and info open, the names are [level-up,
        // info] and position 0 maps to item 1 by name.
        List<string> strList = new List<string>(4);

        if (GearSysController.IsOpenSwallow())
            strList.Add(Datas.getArString("Common.EquipmentEnhanceTab"));
        if (GearSysController.IsOpenStrengthen())
            strList.Add(Datas.getArString("Common.EquipmentLvUpTab"));
        if (GearSysController.IsOpenMount())
            strList.Add(Datas.getArString("Common.EquipmentInfoTab"));
        if (GearSysController.IsOpenGacha() && !disableGacha)
            strList.Add(Datas.getArString(gm_GachaString));

        tabControl.ToolBarNames = strList.ToArray();

        // A toolbar with zero or one name is hidden; AutoLayoutByTabControl then shows the single
        // name as a label.
        if (tabControl.ToolBarNames.Length <= 1)
            tabControl.toolBar.SetVisible(false);
        else
            tabControl.toolBar.SetVisible(true);

        // Every item starts hidden; the call below then shows only the first tab, and only if it
        // is unlocked. With no names at all, index 0 fails the range check and every item stays
        // hidden.
        for (int i = 0; i < tabControl.Items.Length; i++)
            tabControl.Items[i].SetVisible(false);

        OnMenuTabChangedBySwitch(0);
    }

    void DefaultLayoutByTabControl()
    {
        // menu frame top
        frameTop.rect.y = 133;
        frameTop.rect.height = 46;

        // body pic
        Rect bodyRect = bgMiddleBodyPic.rect;
        bodyRect.x = 0;
        // The body starts at the toolbar's bottom edge and fills the rest of a 640 by 960 screen.
        bodyRect.y = tabControl.toolBar.rect.yMax;
        bodyRect.width = 640;
        bodyRect.height = 960 - tabControl.toolBar.rect.yMax;
        bgMiddleBodyPic.rect = bodyRect;
    }

    void AutoLayoutByTabControl()
    {
        DefaultLayoutByTabControl();
        
        if (tabControl.ToolBarNames.Length <= 1)
        {
            // With one tab, the frame and body move up to the tab control's top and the body grows
            // by the tab control's height, taking the toolbar's space.
            frameTop.rect.y = tabControl.rect.y;

            Rect bodyRect = bgMiddleBodyPic.rect;
            bodyRect.y = tabControl.rect.y;
            bodyRect.height = bodyRect.height + tabControl.rect.height;
            bgMiddleBodyPic.rect = bodyRect;

            tabNameWhenNotOpened.txt = tabControl.ToolBarNames[0];
            tabNameWhenNotOpened.SetVisible(true);
        }
        else
            tabNameWhenNotOpened.SetVisible(false);
    }

    #endregion InitTabControl

    void InitBackground()
    {
        m_color = new Color(1, 1, 1, 1);
        Texture2D texture = TextureMgr.instance().LoadTexture("ui_bg_gear", TextureType.BACKGROUND);
        // Called again on each OnPush, so every push gets a newly created tile.
        bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_bg_gear");
    }


    void InitMenuHead()
    {
        // A clone is used so the serialized template is never changed; OnPopOver destroys the
        // clone.
        mMenuHead = (MenuHead)UnityEngine.Object.Instantiate(baseMenuHead);
        mMenuHead.Init();
        mMenuHead.leftHandler = new System.Action(menuLeftHandler);
    }

    void menuLeftHandler()
    {
        if (refuseBackByTabs())
            return;

        MenuMgr.getInstance().PopMenu(string.Empty);
    }
    
    /// <summary>
    /// Only the first GearGacha among the items is asked; the loop stops after it either way.
    /// Returns false when there is no gacha item.
    /// </summary>
    bool refuseBackByTabs()
    {
        for (int i = 0; i < tabControl.Items.Length; i++ )
        {
            GearGacha gachaTab = tabControl.Items[i] as GearGacha;

            if(null != gachaTab)
            {
                if (gachaTab.RefuseBackButton())
                    return true;
                else
                    break;
            }
        }
        
        return false;
    }

    void SetDefaultLayout()
    {
        // Only in the fixed-tab mode are these hidden here; in switch mode
        // OnMenuTabChangedBySwitch and AutoLayoutByTabControl control them.
        if (!GearSysController.IsInControling)
        {
            lockedPrompt.SetVisible(false);
            tabNameWhenNotOpened.SetVisible(false);
        }
    
        AutoLayoutByTabControl();
    }
    
    #endregion construct function

    #region overrite function

    /// <summary>
    /// set title to menu head
    /// </summary>
    public override void SetTitle(string title)
    {
        mMenuHead.l_title.txt = title;
    }


    public override void Update()
    {
        base.Update();
        mMenuHead.Update();
        tabControl.Update();
    }

    public override int Draw()
    {
        base.Draw();
        return 0;
    }

    public override void DrawBackground()
    {
        // With a toolbar the base class draws the background; otherwise the body tile is drawn at
        // width 640 on Repaint only and the head is drawn here. DrawItem draws the head only in
        // the multi-tab case, so it is drawn once either way.
        if (tabControl.ToolBarNames.Length > 1)
            base.DrawBackground();
        else
        {
            if (Event.current.type == EventType.Repaint)
                DrawMiddleBg(640);
            mMenuHead.Draw();
        }
    }

    public override void DrawItem()
    {
        base.DrawItem();
        if(tabControl.ToolBarNames.Length > 1)
            mMenuHead.Draw();
        frameTop.Draw();
        tabControl.Draw();
        tabNameWhenNotOpened.Draw();
        this.lockedPrompt.Draw();

    }
    
    public override void DrawMiddleBg(int width,int startx)
    {
        // The caller's x and width are used, but y and height come from the layout stored on the
        // tile.
        bgMiddleBodyPic.Draw(new Rect(startx, bgMiddleBodyPic.rect.y , width, bgMiddleBodyPic.rect.height),false);
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        InitBackground();

        Hashtable tbl = param as Hashtable;
        if (tbl != null)
        {
            int idx = Convert.ToInt32(tbl["currentarm"]);
            // The arms may come as a UnityScript array, converted to Arm[], or as an Arm[]; any
            // other value gives null and the earlier arm list is kept.
            Arm[] arms = tbl["arms"] is UnityScript.Lang.Array ? (Arm[])((UnityScript.Lang.Array)tbl["arms"]).ToBuiltin(typeof(Arm)) : tbl["arms"] as Arm[];
            if (arms != null)
                GearData.Instance().Arms = arms;
            // The index is set even without an arms entry; a missing "currentarm" becomes 0
            // through Convert.ToInt32.
            GearData.Instance().CurrentArmIndex = idx;
            if (null != tbl["disableGacha"])
            {
                // Tabs are rebuilt only when the flag is true; without the key, the field keeps
                // its value from before.
                disableGacha = _Global.GetBoolean(tbl["disableGacha"]);
                if( disableGacha )
                    InitTabControl();
            }
        }
      
        tabControl.OnPush(param);
        
        SetDefaultLayout();

        Arm arm = GearData.Instance().CurrentArm;
        // The title is the arm's remark name if it has one, else the localized gear name, e.g.
        // GDSID 1203 gives the key "gearName.g1203".
        if (string.IsNullOrEmpty(arm.RemarkName))
            SetTitle(Datas.getArString("gearName.g" + arm.GDSID));
        else
            SetTitle(arm.RemarkName);
        
        
    }

    public override void OnPopOver()
    {
        UIObject.TryDestroy(mMenuHead);
        tabControl.OnPopOver();
        GearItems.Instance().OnPopOver();
    }

    public override void OnPop()
    {
        tabControl.OnPop();
    }

    #region tab callback
    
     /// <summary>
     /// The index is a toolbar position and is turned into an item index through the tab name.
     /// lastMappingIndex is updated even when the tab turns out to be locked.
     /// </summary>
     void OnMenuTabChangedBySwitch(int index)
     {
        if (index >= tabControl.ToolBarNames.Length)
            return;

        string name = tabControl.ToolBarNames[index];
        int mmapindex = GetItemMappingIndexByName(name);

        if (-1 != lastMappingIndex) tabControl.Items[lastMappingIndex].SetVisible(false);

        lastMappingIndex = mmapindex;

        // Runs when the tab is locked. Each condition of type 1 adds its building level and then
        // the building's name; the template takes four arguments, i.e. two such conditions. One
        // condition with key 5 and val 3 gives [3, name of "buildingName.b5", "", ""]: the count
        // is logged and empty strings fill the gap.
        System.Action<UnityScript.Lang.Array> notifyCondiction =
            delegate(UnityScript.Lang.Array resultDatas)
            {
                lockedPrompt.SetVisible(true);

                if (null != resultDatas)
                {
                    UnityScript.Lang.Array array = new UnityScript.Lang.Array();

                    foreach (object obj in resultDatas)
                    {
                        SystemCfgCondition con = obj as SystemCfgCondition;

                        int typeMatch = _Global.INT32(con.type);
                        if (1 == typeMatch)
                        {
                            int buildingId = _Global.INT32(con.key);
                            int bulidingLv = _Global.INT32(con.val);

                            string fullBuildName =
                               Datas.getArString("buildingName." + "b" + buildingId);

                            array.Push(bulidingLv);
                            array.Push(fullBuildName);
                        }
                    }
                    if (array.length != 4)
                        KBN._Global.Log("Not match the Gear.BlacksmithUnlockDesc paramters!!!");
                    while (array.length < 4)
                        array.Push(string.Empty);

                    string prompt = string.Format(
                        Datas.getArString("Gear.BlacksmithUnlockDesc"),
                          array[0],
                          array[1],
                          array[2],
                          array[3]);

                    lockedPrompt.txt = prompt;
                }

                tabControl.Items[mmapindex].SetVisible(false);
            };

        // Wraps the callback for GearSysController. The first argument is read as the condition
        // array; without it the prompt is shown but its text is left unchanged.
        Boo.Lang.ICallable notifyCallable = new CallableDelegate(
            delegate(object[] args)
            {
                notifyCondiction(args != null && args.Length > 0 ? args[0] as UnityScript.Lang.Array : null);
            });

        if (CheckIsUnlocked(name, null, notifyCallable))
        {
            lockedPrompt.SetVisible(false);
            tabControl.Items[mmapindex].SetVisible(true);
            // Clears building decorations of type index + 1, where index is the toolbar position,
            // not the item index.
            BuildingDecMgr.getInstance().deleteDecoWithType(index + 1);

            // Item 1 is the level-up (StrengthenTab) item; its data is refreshed each time it is
            // shown.
            if (mmapindex == 1)
            {
                StrengthenTab strengthTab = 
                    tabControl.Items[mmapindex] as StrengthenTab;
                strengthTab.UpdateData();
            }

            tabControl.MappingIndex = mmapindex;

        }
    }
    

    int GetItemMappingIndexByName(string  name)
    {
        // Matched against localized strings, so names must come from the same Datas lookups; an
        // unknown name gives -1.
        int index = -1;
        if (name.Equals(Datas.getArString("Common.EquipmentInfoTab")))
            index = 2;
        else if (name.Equals(Datas.getArString("Common.EquipmentEnhanceTab")))
            index = 0;
        else if (name.Equals(Datas.getArString("Common.EquipmentLvUpTab")))
            index = 1;
        else if (name.Equals(Datas.getArString(gm_GachaString)))
            index = 3;

        return index;
    }

    public override string GetNameByMapppingIndex(int index)
    {

        switch (index)
        {
            case 2:
                return Datas.getArString("Common.EquipmentInfoTab");
            case 0:
                return Datas.getArString("Common.EquipmentEnhanceTab");
            case 1:
                return Datas.getArString("Common.EquipmentLvUpTab");
            case 3:
                return Datas.getArString(gm_GachaString);
        }
        return null;
    }

    /// <summary>
    /// yesFunc is passed on unchanged (null from the only caller); a name matching no tab counts as
    /// unlocked.
    /// </summary>
    bool CheckIsUnlocked(string name, Boo.Lang.ICallable yesFunc, Boo.Lang.ICallable noFunc)
    {
        if (name.Equals(Datas.getArString("Common.EquipmentInfoTab")))
             return GearSysController.CheckIsMountUnlocked(yesFunc, noFunc);
        else if (name.Equals(Datas.getArString("Common.EquipmentEnhanceTab")))
            return GearSysController.CheckIsSwallowUnlocked( yesFunc, noFunc);
        else if (name.Equals(Datas.getArString("Common.EquipmentLvUpTab")))
            return GearSysController.CheckIsStrengthenUnlocked(yesFunc, noFunc);
        else if (name.Equals(Datas.getArString(gm_GachaString)))
            return GearSysController.CheckIsGachaUnlocked(yesFunc, noFunc);
        return true;
    }

    #endregion tab callback

    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "top_menu_change":
                OnTopMenuChanged(body);
                break;
        }
    }

    void OnTopMenuChanged(object body)
    {
        // The body is expected as [popped menu, this menu, action]. When StrengthenMatMenu pops,
        // the level-up item (index 1) reloads its item data.
        UnityScript.Lang.Array result = body as UnityScript.Lang.Array;
        if (result == null)
            return;

        string menu = result[0] as string;
        string thisMenu = result[1] as string;
        string action = result[2] as string;
        
        if ( action == "pop")
        {
            if ( menu.Equals("StrengthenMatMenu") )
            {
                int index = GetItemMappingIndexByName( Datas.getArString( "Common.EquipmentLvUpTab"));
                StrengthenTab strengthTab = tabControl.Items[index] as StrengthenTab;
                if( null != strengthTab )
                {
                    strengthTab.UpdateItemData();
                }
            }
        }
    }

    public override bool OnBackButton()
    {
        // While the tutorial runs, the press is consumed and the menu stays open.
        if (NewFteMgr.Instance().IsDoingFte)
            return true;

        if (refuseBackByTabs())
            return true;

        return base.OnBackButton();
    }

    #endregion overrite function
}
