/*
 * Runs a three-tab building menu: a details tab backed by a cloned StandardBuildingContent, a
 * generals list and a positions list. Their order in tabArray sets the tab indices 0, 1 and 2 that
 * OnTabIndexChanged and Update use. Init must run first, because it creates the content clone that
 * OnPush, Update and UpdateData use and that OnPopOver destroys. OnPush fills the tabs from the
 * pushed building info and General data, and OnPop saves the chosen tab in General.LastTab so the
 * next push reopens it. Notifications refresh the menu when building work finishes or GearMenu
 * pops.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class GeneralMenu : ComposedMenu
{
    /// <summary>
    /// Template only: Init instantiates a separate copy into content, and OnPopOver destroys that
    /// copy, never this field.
    /// </summary>
    public StandardBuildingContent clone_content;
    private StandardBuildingContent content;
    public Building.BuildingInfo buildingInfo;
    public PositionItem positionItem;
    public ScrollList positionList;
    public GeneralTabContent generalTab;
    public UIObject newFuncIcon;
    public override void Init()
    {
        base.Init(false);

        positionList.Init((ListItem)positionItem);
        content = (StandardBuildingContent)MonoBehaviour.Instantiate(clone_content);
        tabArray = new UIObject[]
        {
            content,
            generalTab,
            positionList
        };
        content.rotation = rotation;
        content.Init();
        generalTab.Init();
        titleTab.indexChangedFunc = OnTabIndexChanged;

        newFuncIcon.Init();
        newFuncIcon.SetVisible(false);
    }

    /// <summary>
    /// Index 2 is positionList in tabArray, so the leader data is reloaded each time the Position
    /// tab is selected.
    /// </summary>
    private void OnTabIndexChanged(int index)
    {
        if (index == 2)
        {
            positionList.SetData(General.instance().getLeaders());
        }
    }

    public override void OnPush(System.Object param)
    {
        base.OnPush(param);
        // param is either a BuildingInfo or a Hashtable holding one under "info", with an optional
        // "tabIndex" that overrides the remembered tab; for example, a tabIndex of 2 opens the
        // Position tab when selectedIndex is set below.
        if (param is Building.BuildingInfo)
            this.buildingInfo = param as Building.BuildingInfo;
        else
        {
            var hash = param as Hashtable;
            this.buildingInfo = hash["info"] as Building.BuildingInfo;
            if (hash.ContainsKey("tabIndex"))
                General.instance().LastTab = Convert.ToInt32(hash["tabIndex"]);
        }


        content.UpdateData(buildingInfo);
        var gdsBuilding = GameMain.GdsManager.GetGds<GDS_Building>();
        // The level and prestige in the title come from the GDS lookup for this type and current
        // level, not from curLevel itself.
        var levelPrestige = gdsBuilding.getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
        this.menuHead.setTitle(buildingInfo.buildName, Convert.ToInt32(levelPrestige["level"].Value), Convert.ToInt32(levelPrestige["prestige"].Value));

        string sTab1 = Datas.getArString("Common.Details");
        string sTab2 = Datas.getArString("Common.Generals");
        string sTab3 = Datas.getArString("Common.Position");

        // The three labels follow the same order as tabArray, so label N selects tab N.
        titleTab.toolbarStrings = new string[] { sTab1, sTab2, sTab3 };
        titleTab.selectedIndex = General.instance().LastTab;
        generalTab.setListData(General.instance().getGenerals());
        positionList.SetData(General.instance().getLeaders());
        positionList.ResetPos();

        SoundMgr.instance().PlayOpenBuildMenu(buildingInfo.typeId);
    }

    public override void OnPushOver()
    {
        CheckNewFuncIcon();
    }

    public override void OnPop()
    {
        base.OnPop();
        newFuncIcon.SetVisible(false);
        // Saving the index here lets the next OnPush restore the same tab through LastTab.
        General.instance().LastTab = this.titleTab.selectedIndex;
    }

    public override void OnPopOver()
    {
        // content is a per-push clone that is cleared, destroyed and nulled here, so it cannot be
        // used again until Init creates a new one.
        content.Clear();
        UIObject.TryDestroy(content);
        content = null;
        positionList.Clear();
        generalTab.Clear();
        base.OnPopOver();
    }
    public override int Draw()
    {
        base.Draw();
        newFuncIcon.Draw();

        return 0;
    }

    /// <summary>
    /// The icon stays hidden once all FTE steps or step 10002 are complete. Otherwise it shows only
    /// when the gear system is both open and unlocked.
    /// </summary>
    private void CheckNewFuncIcon()
    {
        if(NewFteMgr.Instance().IsAllFteCompleted)
        {
            newFuncIcon.SetVisible(false);
        }
        else if(NewFteMgr.Instance().IsFteCompleted(10002) )
        {
            newFuncIcon.SetVisible(false);
        }
        else
        {
            bool isOpened = GearSysController.IsOpenGearSys();
            isOpened &= GearSysController.IsGearSysUnlocked();
            newFuncIcon.SetVisible(isOpened);
        }
    }

    public override void Update()
    {
        base.Update();
        // Only the list or content of the selected tab gets its per-frame Update.
        if (selectedTab == 1)
        {
            this.generalTab.generalList.Update();
        }
        else if(selectedTab == 2)
        {
            this.positionList.Update();
        }
        else if (selectedTab == 0)
        {
            content.Update();
        }

        CheckNewFuncIcon();
    }
    /// <summary>
    /// Unlike OnPush, param must be a BuildingInfo itself; this refreshes only the details tab and
    /// the title, leaving the lists and the selected tab unchanged.
    /// </summary>
    public override void UpdateData(System.Object param)
    {
        this.buildingInfo = param as Building.BuildingInfo;

        content.UpdateData(param);
        var gdsBuilding = GameMain.GdsManager.GetGds<GDS_Building>();
        var levelPrestige = gdsBuilding.getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
        this.menuHead.setTitle(buildingInfo.buildName, Convert.ToInt32(levelPrestige["level"].Value), Convert.ToInt32(levelPrestige["prestige"].Value));
    }

    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "previous_progress_complete":
                content.setWaitingFlagTrue();
                break;
            case "building_progress_complete":
                var qItem = body as BuildingQueueMgr.QueueElement;
                handleComplete(qItem);
                break;
            case "top_menu_change":
                OnTopMenuChanged(body);
                break;
            default:
                break;
        }
    }

    protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
    {
        // Completions that arrive without a loaded building, or without a queue item, are ignored.
        if (buildingInfo == null || qItem == null)
            return;
        // A completed item at level 0 for this menu's slot closes the menu. Any other completion
        // reloads this slot's info from Building and refreshes through UpdateData.
        if (qItem.level == 0 && qItem.slotId == buildingInfo.slotId)
            this.close();
        else
            UpdateData(Building.instance().buildingInfo(buildingInfo.slotId, buildingInfo.typeId));
    }

    private void OnTopMenuChanged(object body)
    {
        var cloneArray = body as UnityScript.Lang.Array;
        if (cloneArray == null)
            return;

        // The body array holds the pushed menu name, the going menu name and the transition type,
        // in that order.
        var pushMenuName = cloneArray[0] as string;
        var goingMenuName = cloneArray[1] as string;
        var goingType = (string)cloneArray[2];
        // Only a pop of GearMenu matters here: FTE knights are cleared and the generals list is
        // rebuilt so it reflects changes made there.
        if (goingType == "pop" && pushMenuName.Equals("GearMenu"))
        {
            General.instance().ClearFteKnights();
            generalTab.Clear();
            generalTab.setListData(General.instance().getGenerals());
        }
    }

    public override bool OnBackButton()
    {
        // While an FTE is running, this returns true and the base back handler is never called.
        return NewFteMgr.Instance().IsDoingFte || base.OnBackButton();
    }
}
