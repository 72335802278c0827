/*
 * War hall building menu with two tabs: the standard building content and a rally section. The
 * rally tab runs on a NavigatorController stack holding rallyPanel and rallyDetailedInfo.
 * pushedFunc and popedFunc keep isRallyDetailedPanelPush and curSelectDetailedRallyId in step with
 * the panel on top. Rally data arrives through handleNotification after RallyController requests:
 * list updates rebuild the panel, detail replies replace curDetailedData and push the detail view,
 * and partner selections are copied into curDetailedData before it is pushed again. Init must run
 * before OnPush, which reads the tab and building info from a Hashtable.
 */
using UnityEngine;
using System.Collections;
using KBN;
using KBN.DataTable;
using System.Collections.Generic;

[System.Serializable]
public class WarHallBuilding : Menu, IEventHandler
{
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public ToolBar toolBar;
    public StandardBuildingContent clone_content;

    protected StandardBuildingContent buildingContent;

    private Building.BuildingInfo buildInfo;

    /// <summary>
    /// Click parameters that buttonHandler matches to select tab 0 or tab 1.
    /// </summary>
    [System.NonSerialized]
    public static string TAB_BUILD = "build";
    [System.NonSerialized]
    public static string TAB_Rally = "rally";


    protected NavigatorController nc;
    public RallyPanel rallyPanel;
    public RallyDetailedInfo rallyDetailedInfo;

    protected int selectedIndex;

    /// <summary>
    /// True while the detail view is on top of nc; the detail-related notifications are ignored
    /// otherwise.
    /// </summary>
    public bool isRallyDetailedPanelPush = false;
    /// <summary>
    /// Rally id whose detail is shown, or -1 when none; RallyDataUpdate compares against it to
    /// decide whether to re-request detail.
    /// </summary>
    public int curSelectDetailedRallyId = -1;

    /// <summary>
    /// Latest detail data, kept so partner selections survive refreshes of the same rally.
    /// </summary>
    public KBN.RallyDetailedData curDetailedData;


    public override void Init()
    {
        base.Init();
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        menuHead.Init();
        menuHead.SetVisible(true);
        toolBar.Init();
        toolBar.toolbarStrings = new string[] {
            KBN.Datas.getArString("Bulding.Warhall"),
            KBN.Datas.getArString("WarHall.Rally")
        };
        toolBar.indexChangedFunc = this.toolBarTypes_SelectedIndex_Changed;
        toolBar.selectedIndex = 0;

        buildingContent = (StandardBuildingContent)GameObject.Instantiate(this.clone_content);
        buildingContent.Init();

        nc = new NavigatorController();
        nc.Init();
        nc.pushedFunc = pushedFunc;
        nc.popedFunc = popedFunc;
        // The detail view receives the navigator so it can push and pop on the same stack.
        rallyDetailedInfo.Init(nc);
    }

    /// <summary>
    /// Tab 0 empties both rally views and the navigator stack; tab 1 rebuilds the rally list and
    /// pushes it.
    /// </summary>
    public override void toolBarTypes_SelectedIndex_Changed(int index)
	{
        this.toolBar.selectedIndex = index;
        if (index == 0)
        {
            ClearRallyPanel();
            nc.clear();
            curSelectDetailedRallyId = -1;
        }
        else if (index == 1)
        {
            rallyPanel.updateData();
            nc.push(rallyPanel);
        }
	}

    /// <summary>
    /// Returning to the list with rallyPanel on top forgets the selected rally and clears the
    /// detail view; pushing the detail view only sets the flag.
    /// </summary>
    protected override void pushedFunc(NavigatorController nc, UIObject prevObj)
    {
        UIObject topUI = nc.topUI;
        if (topUI == rallyDetailedInfo)
        {
            isRallyDetailedPanelPush = true;
        }
        else if (topUI == rallyPanel)
        {
            curSelectDetailedRallyId = -1;
            isRallyDetailedPanelPush = false;
            rallyDetailedInfo.Clear();
        }

    }

    protected override void popedFunc(NavigatorController nc, UIObject prevObj)
    {
        this.ClearRallyPanel();
    }

    private void ClearRallyPanel()
    {
        if (rallyPanel != null)
            rallyPanel.Clear();
        if (rallyDetailedInfo != null)
            rallyDetailedInfo.Clear();
    }

    /// <summary>
    /// Expects selectIndex and, optionally, buildInfo. On the rally tab the back button pops the
    /// whole menu. The navigator is reset to its root. When buildInfo is given, the header is
    /// titled with level and prestige from GDS_Building, and a rally list request is sent whose
    /// reply arrives later as a notification.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param); 
        menuHead.rect.height = 150;
        buildingContent.rect.y = menuHead.rect.height;
        Hashtable t = param as Hashtable;
        toolBar.selectedIndex = _Global.INT32(t["selectIndex"]);
        if (toolBar.selectedIndex == 1)
        {
            menuHead.btn_back.setNorAndActBG("button_back2_normal", "button_back2_down");
            menuHead.btn_back.OnClick = new System.Action(handleBack);
        }

        curSelectDetailedRallyId = -1;
        nc.pop2Root();

        if (t["buildInfo"] != null)
        {
            buildInfo = t["buildInfo"] as Building.BuildingInfo;
            HashObject reward = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
            menuHead.setTitle(buildInfo.buildName, (int)reward["level"].Value, (int)reward["prestige"].Value);
            buildingContent.UpdateData(t["buildInfo"]);
            this.buildingContent.HideDestroyAndDeconstructBtn();
            SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);

            KBN.RallyController.instance().getRallList();
        }
    }

    private void handleBack()
    {
        KBN.MenuMgr.instance.PopMenu("");
    }

    /// <summary>
    /// Uses selectedIndex as last set by toolBar.Draw in DrawTitle or by buttonHandler.
    /// </summary>
    public override void DrawItem()
    {
        int index = selectedIndex;
        if (index == 0)
        {
            buildingContent.Draw();
        }
        else if (index == 1)
        {      
            nc.DrawItems();
        }
    }

    public override void DrawTitle()
    {
        menuHead.Draw();
        selectedIndex = toolBar.Draw();
        updateShow();
    }
	
	public override void DrawBackground()
	{
		base.DrawBackground();
		frameTop.Draw();
	}

    public override void FixedUpdate()
    {
        nc.u_FixedUpdate();
    }

    public override void Update()
    {
        menuHead.Update();
        if (selectedIndex == 0)
        {
            buildingContent.Update();
        }

        nc.u_Update();
    }

    public override void UpdateData(object param)
    {
        if (param != null)
        {
            buildInfo = (Building.BuildingInfo)param;
            HashObject reward = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
            menuHead.setTitle(buildInfo.buildName, (int)reward["level"].Value, (int)reward["prestige"].Value);
            buildingContent.UpdateData(param);
            this.buildingContent.HideDestroyAndDeconstructBtn();
        }
    }

    /// <summary>
    /// Destroys the cloned header and content and clears the rally views; init-time objects are set
    /// to null so they are not destroyed twice.
    /// </summary>
    public override void OnPopOver()
    {
        if (buildingContent != null)
        {
            buildingContent.Clear();
            UIObject.TryDestroy(buildingContent);
            buildingContent = null;
        }
        if (menuHead != null)
        {
            UIObject.TryDestroy(menuHead);
            menuHead = null;
        }

        if (rallyDetailedInfo != null)
            rallyDetailedInfo.Clear();

        ClearRallyPanel();
        isRallyDetailedPanelPush = false;
    }

    public override void handleNotification(string type, object body)
    {
        switch(type)
        {
            // The list always refreshes, but the detail is re-requested only for the rally being
            // shown: with rally 7 open, an update for 7 fetches its detail again and an update for
            // 8 does not.
            case "RallyDataUpdate":
                rallyPanel.updateData();
                if (this.isRallyDetailedPanelPush)
                {
                    PBMsgRallySocket.PBMsgRallySocket socket = body as PBMsgRallySocket.PBMsgRallySocket;
                    if (curSelectDetailedRallyId == socket.rallyId)
                        KBN.RallyController.instance().getRallyDetailedInfo(socket.rallyId);
                }
                break;
            case "RallyRequestDetailedInfo":
                int rallyId = _Global.INT32(body);
                KBN.RallyController.instance().getRallyDetailedInfo(rallyId);
                break;
            case "RallyDetailedInfo":
                popRallyDetailedInfo(body);
                break;
            case "RallyChangeMarchItem":
                PBMsgMarchInfo.PBMsgMarchInfo march = body as PBMsgMarchInfo.PBMsgMarchInfo;
                March.instance().changeRallyMarchItem(march);
                break;
            case "RallyDetailedInfoBack":
                rallyPanel.updateData();
                nc.push(rallyPanel);
                break;
            case "RallyDataRemove":
                if (isRallyDetailedPanelPush)
                {
                    int id = _Global.INT32(body);
                    rallyDetailedInfo.rallyDataRemove(id);
                    curDetailedData = null;
                }
                break;
            case "RallySelectParner":
                if (isRallyDetailedPanelPush)
                {
                    KBN.RallyPartnerInfo data = body as KBN.RallyPartnerInfo;
                    // Leaves handleNotification entirely when no detail data has arrived yet.
                    if (curDetailedData == null)
                        return;
                    if (curDetailedData.pBMsgRallySocket.rallyId == data.rallyId)
                    {
                        if (curDetailedData.partnerInfos.ContainsKey(data.fromUserId))
                        {
                            curDetailedData.partnerInfos[data.fromUserId].isSelected = data.isSelected;
                            rallyDetailedInfo.OnPush(curDetailedData);
                        }
                    }
    
                }
                

                break;
            case "building_progress_complete":
                handleComplete(body as BuildingQueueMgr.QueueElement);
                break;
        }
    }

    /// <summary>
    /// A completed queue entry at level 0 on this building's slot closes the menu; any other
    /// completion reloads this slot's building info.
    /// </summary>
    protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
    {
        if (null == buildInfo || null == qItem)
        {
            return;
        }
        if(qItem.level == 0 && qItem.slotId == buildInfo.slotId)
        {
            close();
        }
        else
        {
            UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
        }
    }

    /// <summary>
    /// When the new data is for the same rally, partners selected in the old data stay selected if
    /// their fromUserId is still present; partners no longer in the new data are dropped.
    /// </summary>
    private void popRallyDetailedInfo(object param)
    {
        KBN.RallyDetailedData data = param as KBN.RallyDetailedData;

        //under no consideration of name change, retain the partner that is selected
        if (curDetailedData != null)
        {
            if (curDetailedData.pBMsgRallySocket.rallyId == data.pBMsgRallySocket.rallyId)
            {
                foreach (KeyValuePair<int, KBN.RallyPartnerInfo> pair in curDetailedData.partnerInfos)
                {
                    KBN.RallyPartnerInfo partner = pair.Value;
                    if (!partner.isSelected)
                        continue;
                    if (data.partnerInfos.ContainsKey(partner.fromUserId))
                    {
                        data.partnerInfos[partner.fromUserId].isSelected = true;
                    }
                }
            }
        }

        curDetailedData = data;

        curSelectDetailedRallyId = data.pBMsgRallySocket.rallyId;

        rallyDetailedInfo.OnPush(data);
        nc.push(rallyDetailedInfo);
    }

    public override void handleItemAction(string action, System.Object param)
    {
    }


    protected override void buttonHandler(string clickParam)
    {
        string ct = clickParam;
        if (ct == TAB_BUILD)
        {
            this.selectedIndex = 0;
        }
        else if (ct == TAB_Rally)
        {
            this.selectedIndex = 1;
        }

        updateShow();
    }

    private void updateShow()
    {
        switch (selectedIndex)
        {
            case 0:
                break;
            case 1:
                break;
            default:
                break;
        }
    }
}
