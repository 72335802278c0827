/*
 * Workshop building menu with two main tabs: tab 0 draws the building details, and tab 1 draws a
 * navigator stack whose root is the recipe list for the chosen gem sub-tab. Recipe data for the
 * four gem lists is fetched in Init and reused by UpdateCraftData and the per-tab markers.
 * Choosing a recipe pushes a study panel or a craft panel, and their back callbacks call
 * showCraftList to pop it again. t_index tracks the shown level (0 list, 1 study, 2 craft) so that
 * Update shows the sub-toolbar and markers only over the list.
 */
using UnityEngine;
using System;
using System.Threading;
using KBN;

[System.Serializable]
public class WorkShopMenu : Menu, IEventHandler {
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public ToolBar toolBar;
    protected StandardBuildingContent buildingContent;
    public ToolBar craftSubToolBar;
    public StandardBuildingContent clone_content;
    public CraftList craftList;
    public CraftList rubyList;
    public CraftList sapphireList;
    public CraftList emeraldList;
    public CraftList diamondList;
    public Label l_right1;
    public Label l_right2;
    public Label l_right3;
    public Label l_right4;
    public StudyContent studyContect;
    public CraftContent craftContent;
    private Building.BuildingInfo buildInfo;


    protected UIObject _curShowObject = null;

    /// <summary>
    /// Main tab index, 0 for details and 1 for crafting; DrawTitle also overwrites it every frame
    /// from toolBar.Draw.
    /// </summary>
    protected int selectedIndex;
    /// <summary>
    /// Sub-tab index; UpdateList maps 0 to 3 onto the ruby, sapphire, emerald and diamond lists.
    /// </summary>
    protected int sub_index;

    /// <summary>
    /// 0 while the recipe list is on top, 1 for the study panel, 2 for the craft panel.
    /// </summary>
    protected int t_index;

    protected NavigatorController nc;

    private Thread updateTListThread = null;
    private bool isUpdateTList = false;

    /// <summary>
    /// Recipe data per gem type, loaded in Init; both the lists and hasSatisfyItem read these
    /// arrays.
    /// </summary>
    private UnityScript.Lang.Array m_RubyListData = null;
    private UnityScript.Lang.Array m_SapphireListData = null;
    private UnityScript.Lang.Array m_EmeraldListData = null;
    private UnityScript.Lang.Array m_DiamondListData = null;

    public override void Init() {
        base.Init();
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        buildingContent = (StandardBuildingContent)GameObject.Instantiate(clone_content);

        menuHead.Init();
        menuHead.SetVisible(true);

        toolBar.Init();
        toolBar.toolbarStrings = new string[] {Datas.getArString("Common.Details"), Datas.getArString("Common.Crafting")};
        toolBar.indexChangedFunc = this.ChangeMainTab;

        craftSubToolBar.Init();
        craftSubToolBar.toolbarStrings = new string[] { Datas.getArString("Common.Ruby"), Datas.getArString("Common.Sapphire"), Datas.getArString("Common.Emerald"), Datas.getArString("Common.Diamond") };
        craftSubToolBar.indexChangedFunc = this.ChangeSubTab;

        buildingContent.Init();
        nc = new NavigatorController();

        craftList.scroll.itemDelegate = this;
        craftList.Init();

        rubyList.scroll.itemDelegate = this;
        rubyList.Init();
        sapphireList.scroll.itemDelegate = this;
        sapphireList.Init();
        emeraldList.scroll.itemDelegate = this;
        emeraldList.Init();
        diamondList.scroll.itemDelegate = this;
        diamondList.Init();

        // craftList starts as the ruby list to match sub_index 0, and UpdateList repoints it
        // later.
        craftList = rubyList;
        rubyList.Clear();
        sapphireList.Clear();
        emeraldList.Clear();
        diamondList.Clear();

        studyContect.Init();
        // Both panels report back through showCraftList: the study panel passes 1, and the craft
        // panel's value is converted with _Global.INT32 first.
        studyContect.f_click_callBack = this.showCraftList;
        craftContent.Init();
        craftContent.f_click_callBack = new CallableAction(p => this.showCraftList(_Global.INT32(p)));

        this.m_RubyListData = (object[])WorkShop.instance().getRubyListData();
        this.m_SapphireListData = (object[])WorkShop.instance().getSapphireListData();
        this.m_EmeraldListData = (object[])WorkShop.instance().getEmeraldListData();
        this.m_DiamondListData = (object[])WorkShop.instance().getDiamondListData();

        //iphone4 frameTop ajust
        frameTop.rect = new Rect(0, 130, frameTop.rect.width, frameTop.rect.height);
        l_right1.SetVisible(false);
        l_right2.SetVisible(false);
        l_right3.SetVisible(false);
        l_right4.SetVisible(false);
    }

    public override void DrawBackground()
    {
        base.DrawBackground();
        bgStartY = 130;
        frameTop.Draw();
    }

    public override void DrawItem () {
        switch (selectedIndex) {
            case 0:
                buildingContent.Draw();
                break;
            case 1:
                nc.DrawItems();
                break;
        }
    }


    public override void DrawTitle () {
        menuHead.Draw();
        // toolBar.Draw returns the current selection, so selectedIndex follows the toolbar every
        // frame as well as through ChangeMainTab.
        selectedIndex = toolBar.Draw();

        craftSubToolBar.Draw();

        l_right1.Draw();
        l_right2.Draw();
        l_right3.Draw();
        l_right4.Draw();
    }

    public override void FixedUpdate () {
        nc.u_FixedUpdate();
    }

    public override void Update()
    {
        menuHead.Update();
        nc.u_Update();

        // The sub-toolbar and the four markers appear only on the crafting tab while the list is
        // shown. Each marker is visible when its gem list has at least one craftable recipe.
        if ((selectedIndex == 1) && (t_index == 0))
        {
            this.craftSubToolBar.SetVisible(true);

            this.l_right1.SetVisible(this.hasSatisfyItem(this.m_RubyListData));
            this.l_right2.SetVisible(this.hasSatisfyItem(this.m_SapphireListData));
            this.l_right3.SetVisible(this.hasSatisfyItem(this.m_EmeraldListData));
            this.l_right4.SetVisible(this.hasSatisfyItem(this.m_DiamondListData));
        }
        else
        {
            if ((selectedIndex == 0))
            {
                // The building details update only while the details tab is active.
                buildingContent.Update();
            }

            this.craftSubToolBar.SetVisible(false);

            this.l_right1.SetVisible(false);
            this.l_right2.SetVisible(false);
            this.l_right3.SetVisible(false);
            this.l_right4.SetVisible(false);
        }
    }

    public override void OnPush (object param) {
        base.OnPush(param);
        buildInfo = param as Building.BuildingInfo;
        menuHead.rect.height = 150;
        buildingContent.rect.y = menuHead.rect.height;

        // Resets the tabs to details and ruby and pops the navigator back to its root, so panels
        // from an earlier visit do not reappear.
        toolBar.selectedIndex = 0;
        craftSubToolBar.SetVisible(false);
        t_index = 0;
        sub_index = 0;
        nc.pop2Root();

        // Pushes the stored data into all four lists, then UpdateList picks the list for sub_index
        // 0, and after that the building header and details are filled.
        UpdateCraftData();
        
        UpdateList();

        UpdateData(param);

        //show BuildingSound
        SoundMgr.instance().PlayOpenBuildMenu(this.buildInfo.typeId);
    }

    protected override void ChangeMainTab (int index) {
        selectedIndex = index;
        t_index = 0;
        switch (selectedIndex) 
        {
            case 0:
                // Leaving crafting clears the navigator. Entering it picks the list for the
                // current sub-tab, refreshes the data and pushes that list.
                nc.clear();
                break;
            case 1:

                UpdateList();
                UpdateCraftData();

                nc.push(craftList);
                break;
        }
    }

    //sub Tab -> recipe type
    protected override void ChangeSubTab (int index) {
        sub_index = index;
        
        this.UpdateList();

        // Replaces the navigator root instead of pushing, so switching sub-tabs does not stack
        // lists.
        nc.switchRootUI(craftList);
    }

    public override void UpdateList () {

        // Any index outside 0..3 falls back to the ruby list.
        switch (sub_index) {
            case 0: 
                craftList = rubyList;
                break;
            case 1: 
                craftList = sapphireList;
                break;
            case 2: 
                craftList = emeraldList;
                break;
            case 3: 
                craftList = diamondList;
                break;
            default:
                craftList = rubyList;
                break;
        }
    }

    public override void UpdateCraftData()
    {
        rubyList.updateData(this.m_RubyListData);
        sapphireList.updateData(this.m_SapphireListData);
        emeraldList.updateData(this.m_EmeraldListData);
        diamondList.updateData(this.m_DiamondListData);
    }

    public override void UpdateData (object param) {
        // Only a non-null param refreshes the header and the details content.
        if (param != null)
        {
            buildInfo = param as Building.BuildingInfo;
            // The header shows the prestige level and prestige that the building GDS gives for
            // this type and real level.
            HashObject pdata = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
            menuHead.setTitle(buildInfo.buildName, (int)pdata["level"].Value, (int)pdata["prestige"].Value);
            buildingContent.UpdateData(param);
        }
    }

    public override void handleItemAction(string action,  object param)
    {
        switch(action) 
        {
            case "open_craft_content":

                HashObject tdata = param as HashObject;
                
                // Items without a recipeId are ignored.
                if (tdata != null && tdata["recipeId"] != null)
                {
                    string recipeId = _Global.GetString(tdata["recipeId"]);
                    bool needStudy = WorkShop.instance().needStudyRecipe(recipeId);
                    bool hasStudy = WorkShop.instance().hasStudyRecipe(recipeId);

                    // A recipe that needs no study, or is already studied, opens the craft panel;
                    // otherwise the study panel opens.
                    if (needStudy == false || (needStudy && hasStudy == true))
                    {
                        this.showCraftContent(param);
                    }
                    else
                    {
                        this.showStudyContent(param);
                    }
                }
                break;
        }
    }

    public override void handleNotification(string type, object body)
    {
        switch( type )
        {
            case "previous_progress_complete":
                this.buildingContent.setWaitingFlagTrue();
                break;
            case "craftrecipe_study_complete":
                this.UpdateData(null);
                break;
            case "building_progress_complete":
                this.handleComplete(body as BuildingQueueMgr.QueueElement);
                break;
        }
    }

    protected override void handleComplete (BuildingQueueMgr.QueueElement qItem)
    {
        if( buildInfo == null || qItem == null )
            return;

        // A level-0 completion on this menu's slot closes the menu. Any other completion reloads
        // the info for the same slot and type.
        if( qItem.level == 0 && qItem.slotId == buildInfo.slotId )
            close();
        else
            UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
    }


    public override void showCraftList(int param)
    {
        // 1 pops the study panel and 2 pops the craft panel. Other values pop nothing, but they
        // still reset t_index and reload the list data.
        if( param == 1 )
            nc.pop(studyContect);
        else if( param == 2 )
            nc.pop(craftContent);

        t_index = 0;

        UpdateCraftData();
    }

    protected override void showStudyContent(object param)
    {
        t_index = 1;
        curShowObject = studyContect;
        studyContect.updateData( param as HashObject);
        nc.push(studyContect);
    }


    protected override void showCraftContent(object param)
    {
        t_index = 2;
        curShowObject = craftContent;
        
        craftContent.updateData(param as HashObject);
        nc.push(craftContent);
    }

    protected override UIObject curShowObject
    {
        get
        {
            return _curShowObject;
        }
        set
        {
            _curShowObject = value;
        }
    }

    public override void OnPopOver()
    {
        // Destroys the content and header that Init cloned, and clears every list and panel.
        buildingContent.Clear();
        TryDestroy(buildingContent);
        buildingContent = null;

        craftList.Clear();
        rubyList.Clear();
        sapphireList.Clear();
        emeraldList.Clear();
        diamondList.Clear();
        studyContect.Clear();
        craftContent.Clear();

        TryDestroy(menuHead);
        menuHead = null;
    }

    public override bool hasSatisfyItem(UnityScript.Lang.Array list)
    {
        bool isSatisfy = false;

        if (list != null)
        {
            HashObject itemData = null;
            for (int i = 0; i < list.length; i++)
            {
                itemData = list[i] as HashObject;
                if (itemData != null)
                {
                    string recipeId = _Global.GetString(itemData["recipeId"]);
                    bool needStudy = WorkShop.instance().needStudyRecipe(recipeId);
                    bool hasStudy = WorkShop.instance().hasStudyRecipe(recipeId);

                    if ((needStudy == false || (needStudy && hasStudy != false))
                        && WorkShop.instance().isCraftCostResEnough(recipeId)
                        && WorkShop.instance().isCraftCostItemsEnough(recipeId))
                    {
                        isSatisfy = true;
                        break;
                    }
                }
            }
        }

        return isSatisfy;
    }

    /// 获取导航栏控制器
    public override NavigatorController getmyNacigator()
    {
        return nc;
    }
}
