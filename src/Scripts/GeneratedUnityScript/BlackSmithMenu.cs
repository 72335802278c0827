/// <summary>
/// Drives a blacksmith building menu with a details tab and an equipment tab. Init wires the tab
/// bar, creates the details content from a prefab and initialises the equipment tab. OnPush then
/// takes the building info, either passed directly or under "buildingInfo" in a Hashtable, fills
/// the header and details, and picks the starting tab. Update forwards to whichever tab is
/// selected. Building-completion notifications either close the menu or refresh it, and a pop to
/// "ArmMenu" refreshes the equipment tab. OnPopOver destroys the instantiated details content.
/// </summary>
[System.Serializable]
public class BlackSmithMenu : ComposedMenu
{
    public StandardBuildingContent prefabStandBuilding;
    [UnityEngine.HideInInspector] public StandardBuildingContent buildingTab;
    public BlackSmithEquipTab equipTab;
    public GearInformationTip tip;

    /// <summary>
    /// Maps the "tabName" push parameter to a tab index. Only "equipment" (index 1) changes
    /// behaviour in SelectTabFromPushParam; an unknown or missing name falls back to the details
    /// layout.
    /// </summary>
    [System.NonSerialized] private static System.Collections.Hashtable tabNameToIndex = new Boo.Lang.Hash{{"detail", 0}, {"equipment", 1}};

    private GearArmTip gearTip;
    private Building.BuildingInfo buildInfo;
    private bool needRebuildEquips;

    public BlackSmithMenu()
    {
        needRebuildEquips = true;
    }

    public override void  Init()
    {
        base.Init(false);
        InitTabControl();
        InitStandardBuilding();
        equipTab.Init();
        InitVariables();
        tip.CompareRequire = false;
        // The order must match toolbarStrings in InitTabControl, with index 0 for details and
        // index 1 for equipment, because Update and OnMenuTabChanged compare against those
        // indices.
        tabArray = new UIObject[] {((UIObject) (buildingTab)), ((UIObject) (equipTab))};
        return;
    }

    void  InitStandardBuilding()
    {
        // Each Init makes a new instance from the prefab. OnPopOver destroys it and sets the field
        // back to null.
        buildingTab = ((StandardBuildingContent) (UnityEngine.Object.Instantiate(prefabStandBuilding)));
        buildingTab.Init();
        return;
    }

    void  InitTabControl()
    {
        titleTab.indexChangedFunc = OnMenuTabChanged;
        titleTab.toolbarStrings = new string[] {KBN.Datas.getArString("Common.Details"), ((string) (KBN.Datas.getArString("Common.BlacksmithEquipTab")))};
        return;
    }

    void  InitVariables()
    {
        buildInfo = null;
        needRebuildEquips = true;
        return;
    }

    public override void  Update()
    {
        base.Update();
        int currentTab = selectedTab;
        if (currentTab == 0)
        {
            buildingTab.Update(); 
        }
        else
        {
            if (currentTab == 1)
            {
                equipTab.Update(); 
            }
            else
            {
            }
        }
        return;
    }

    public override void  OnPush(object param)
    {
        base.OnPush(param);
        // The field is assigned before SelectTabFromPushParam runs, because that method reads
        // buildInfo.typeId for the opening sound.
        buildInfo = GetBuildingInfo(param);
        SetMenuHead(buildInfo);
        SetBuildingInfo(buildInfo);
        // The cast gives null when param was a bare BuildingInfo, which leads to the default
        // details layout.
        SelectTabFromPushParam((((object) (param)) as System.Collections.Hashtable));
        return;
    }

    Building.BuildingInfo GetBuildingInfo(object param)
    {
        Building.BuildingInfo buildInfo;
        if (param is Building.BuildingInfo)
        {
            buildInfo = ((Building.BuildingInfo) (param));
        }
        else
        {
            System.Collections.Hashtable paramDict = param as System.Collections.Hashtable;
            // A Hashtable without a "buildingInfo" entry returns null from the indexer, so
            // buildInfo ends up null.
            buildInfo = paramDict["buildingInfo"] as Building.BuildingInfo;
        }
        return buildInfo;
    }

    void  SelectTabFromPushParam(System.Collections.Hashtable paramDict)
    {
        if (paramDict == null)
        {
            SetDefaultLayout();
            SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
        }
        else
        {
            string tabName = paramDict["tabName"] as string;
            int index = -1;
            if (tabName != null && tabNameToIndex.Contains(tabName))
            {
                index = ((int) (tabNameToIndex[tabName]));
            }
            // Jumping straight to the equipment tab skips the building-open sound. Every other
            // case shows details, hides equipment and plays that sound.
            if (index == 1)
            {
                titleTab.selectedIndex = 1;
            }
            else
            {
                SetDefaultLayout();
                SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
            }
        }
        return;
    }

    void  SetDefaultLayout()
    {
        titleTab.selectedIndex = 0;
        ShowEquipmentTab(false);
        return;
    }

    void  SetMenuHead(Building.BuildingInfo info)
    {
        // The header height is fixed at 150. SetBuildingInfo places the details tab directly below
        // it, so SetMenuHead must run first.
        menuHead.rect.height = 150;
        var prestigeDat = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(info.typeId, info.curLevel);
        // Looks up level and prestige for the building's type and current level, then converts
        // both for the title. The title shows these values rather than curLevel itself.
        menuHead.setTitle(info.buildName, System.Convert.ToInt32(prestigeDat["level"].Value), System.Convert.ToInt32(prestigeDat["prestige"].Value));
        return;
    }

    void  SetBuildingInfo(Building.BuildingInfo info)
    {
        buildingTab.rect.y = menuHead.rect.height;
        buildingTab.UpdateData(info);
        return;
    }

    public override void  OnPopOver()
    {
        base.OnPopOver();
        buildingTab.Clear();
        UIObject.TryDestroy(buildingTab);
        buildingTab = null;
        equipTab.OnClear();
        return;
    }

    public override void  OnPop()
    {
        base.OnPop();
        return;
    }

    void  OnMenuTabChanged(int index)
    {
        // The equipment tab is hidden for any index other than 1. The gear sound and the equipment
        // tab's own handler run only when switching to equipment.
        ShowEquipmentTab(index == 1);
        if (index == 1)
        {
            SoundMgr.instance().PlayRelativeToGear("KBN_8_Blacksmith_v01"); 
            equipTab.OnMenuTabChanged(index);
        }
        return;
    }

    void  ShowEquipmentTab(bool show)
    {
        equipTab.SetVisible(show);
        return;
    }

    public override void  handleNotification(string type, object body)
    {
        string notificationType = type;
        if (notificationType == "previous_progress_complete")
        {
            // This notification is ignored on purpose, and nothing below it is checked.
            return;
        }
        if (notificationType == "building_progress_complete")
        {
            handleComplete((((object) (body)) as BuildingQueueMgr.QueueElement));
        }
        else
        {
            if (notificationType == "top_menu_change")
            {
                OnTopMenuChanged(body);
            }
        }
        return;
    }

    protected override void  handleComplete(BuildingQueueMgr.QueueElement qItem)
    {
        if ((((object) (buildInfo)) == null) || (((object) (qItem)) == null))
        {
            return;
        }
        // A completed item with level 0 on this menu's slot closes the menu. Any other completed
        // item re-reads this slot's info from Building and redraws the menu. For example, slot 5
        // at level 0 closes, while slot 5 at level 3 refreshes.
        if (qItem.level == 0 && qItem.slotId == buildInfo.slotId)
        {
            close(); 
        }
        else
        {
            buildInfo = Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId);
            UpdateBuildingInfo(buildInfo);
        }
        return;
    }

    void  OnTopMenuChanged(object body)
    {
        UnityScript.Lang.Array bodyArray = body as UnityScript.Lang.Array;
        if (((object) (bodyArray)) == null)
        {
            return;
        }
        // The body holds the destination menu, the source menu and the animation type, in that
        // order.
        string toMenu = ((string) (bodyArray[0]));
        string fromMenu = ((string) (bodyArray[1]));
        string animType = ((string) (bodyArray[2]));
        // The equipment tab refreshes only when the pop lands on "ArmMenu" while the equipment tab
        // is showing.
        if ((animType == "pop" && toMenu.Equals("ArmMenu") && titleTab.selectedIndex == 1))
        {
            equipTab.OnTopMenuChanged(); 
        }
        return;
    }

    void  UpdateBuildingInfo(Building.BuildingInfo iInfo)
    {
        // This uses the same order as OnPush: the header first, then the details, which are offset
        // by the header height.
        SetMenuHead(iInfo);
        SetBuildingInfo(iInfo);
        return;
    }
    
}
