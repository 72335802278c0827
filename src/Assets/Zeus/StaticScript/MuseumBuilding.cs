/*
 * Runs the museum building menu, which has three toolbar tabs: 0 shows building details, 1 shows
 * artifacts and 2 shows events. Tabs 1 and 2 share one EventDetail. OnPush picks the start tab
 * from a saved preference or from a HashObject, then loads inventory. Only that callback,
 * Resetting, allows list requests and fetches the start tab, so a tab switch before then fetches
 * nothing. Artifact lists come back through artifactDetailDelegate (TAB_TYPE 0) and events through
 * eventDetailDelegate (TAB_TYPE 1). The menu also hosts a gear tip that opens on a notification
 * and closes on a later touch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class MuseumBuilding : Menu
{
	public MenuHead clone_menuHead;
	
	public MenuHead menuHead;
	
	public ToolBar toolBar;
	
	public StandardBuildingContent clone_content;

	private StandardBuildingContent buildingContent;

	public Label lblTips;
	
	public Label lblLine;
	
	public Label lblComing;
	
	public ScrollView scrollView;

    public ComposedUIObj comUIObjList;
	
	public EventDetail eventDetail;

    public ArtifactItemDetail artifactTemplate;

	private UIObject[] controls2;

	private int selectedIndex ;
	
	private Building.BuildingInfo buildInfo;

	private bool showDetail;

	public bool isCanTimeCounter;
	/// <summary>
	/// Seconds since the gear tip opened; counted only while isCanTimeCounter is set.
	/// </summary>
	private float tipCanHideCounter;
	public GearInformationTip tip;
	private GearArmTip gearTip;

	private int startIndex;

	/// <summary>
	/// False from OnPush until the inventory callback arrives; while false, indexChange makes no
	/// museum requests.
	/// </summary>
	private bool canGetEvent;
	
	public override void Init()
	{
		base.Init();
		
		menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		
		menuHead.Init();
		
		eventDetail.Init();
		
		toolBar.Init();
		lblLine.setBackground("between line", TextureType.DECORATION);
		
		toolBar.indexChangedFunc = indexChange;
		
		selectedIndex = 0;
		
		buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		buildingContent.Init();
		
		lblTips.txt = KBN.Datas.getArString("artifactCategory.c20400");
		
		lblComing.txt = KBN.Datas.getArString("Museum.ArtifactComingSoon");
		lblComing.SetFont(FontSize.FontSize_AUTO);

        controls2 = new UIObject[]{lblTips, lblLine, scrollView};

        // The same three controls are grouped into comUIObjList as its components.
        comUIObjList.component = new UIObject[] { lblTips, lblLine, scrollView };
		
		// Moves the top frame down to y 131, under the title area.
		frameTop.rect = new Rect(0, 131, frameTop.rect.width, frameTop.rect.height);

		InitTip();
	}
	
	public override void DrawItem()
	{
		int i = selectedIndex;
		
		// Tabs 1 and 2 both draw eventDetail; it holds whichever list was last loaded.
		if (i == 0) buildingContent.Draw();
		
		else if (i == 1) eventDetail.Draw();
		
		else if (i == 2) eventDetail.Draw();

		DrawTip();
	}
	
	/// <summary>
	/// Tab 0 needs no request. Tabs 1 and 2 blank the shared detail first, so old rows do not show
	/// while the new list loads.
	/// </summary>
	private void indexChange(int index)
	{
		selectedIndex = index;
		
		int i = selectedIndex;
		
		if (i == 0) return;
		
		else if (i == 1) //artifaces
		{
			eventDetail.hideSelf();
			
			if (canGetEvent) Museum.instance().GetArtifacts(artifactDetailDelegate);
		}
		else if (i == 2) //events
		{
			eventDetail.hideSelf();
			
			if (canGetEvent) Museum.instance().GetEvents(eventDetailDelegate);
		}
	}
	
	/// <summary>
	/// Builds one ArtifactItemDetail per artifact and places the coming-soon label last.
	/// </summary>
	private void artifactDelegate(List<KBN.Artifact> arr)
	{
		this.scrollView.clearUIObject();

		List<KBN.Artifact> arrCopy = arr;

		for (var i = 0 ; i < arrCopy.Count; i++)
		{
			ArtifactItemDetail item = (ArtifactItemDetail)UnityEngine.Object.Instantiate(artifactTemplate) as ArtifactItemDetail;

			item.Init();

			item.SetData(arrCopy[i]);

            item.SetVisible(true);

			this.scrollView.addUIObject(item);		
		}
        this.scrollView.addUIObject(lblComing);
		
		this.scrollView.AutoLayout();
	}

    /// <summary>
    /// Refreshes each visible artifact row, skipping rows that are not ArtifactItemDetail.
    /// </summary>
    public override void resetArtifacts()
    {
        for (var i = 0; i < this.scrollView.numUIObject; i++)
        {
            ArtifactItemDetail ai = this.scrollView.getUIObjectAt(i) as ArtifactItemDetail;

            if (null != ai && ai.isVisible()) ai.resetArtifactItem();
        }

        Museum.instance().ArifactPriority();
    }
	
	/// <summary>
	/// Redraws the toolbar labels, adding the event count to the events tab when the museum reports
	/// an event.
	/// </summary>
	private void eventDetailDelegate(List<KBN.EventEntity> arr)
	{
		if (KBN.Museum.singleton.HasEvent) toolBar.toolbarStrings = new string[]{ 
													                           KBN.Datas.getArString("Common.Details"),
													                           KBN.Datas.getArString("Common.Artifacts"),		
													                           KBN.Datas.getArString("Common.Events") + "("+KBN.Museum.singleton.eventNum+")"};
         else toolBar.toolbarStrings = new string[]{ 
													KBN.Datas.getArString("Common.Details"),
													KBN.Datas.getArString("Common.Artifacts"),		
													KBN.Datas.getArString("Common.Events")
												 };
		eventDetail.TAB_TYPE = 1;
		
		eventDetail.setDisplay(arr);	
	}
	
	private void artifactDetailDelegate(List<KBN.EventEntity> arr)
	{
		eventDetail.TAB_TYPE = 0;
		
		eventDetail.setDisplay(arr);	
	}
	
	public override void DrawTitle()
	{
		menuHead.Draw();

		toolBar.Draw();
	}
	
	public override void FixedUpdate()
	{
			
	}
	public override void Update()
	{
		toolBar.Update();

		menuHead.Update();
		
		int i = selectedIndex;
		
		if (i == 0) buildingContent.Update();
		
		else if (i == 1) eventDetail.Update();

		else if (i == 2) eventDetail.Update();
		
		// The gear tip closes only on a new touch at least 0.55 s after it opened. A touch at 0.3
		// s is ignored. It also stays open while its ring base is shown.
		if (isCanTimeCounter) tipCanHideCounter += Time.deltaTime;

		if (IsTouched() && gearTip != null && !gearTip.IsShowRingBase && gearTip.IsShowTip() && !(tipCanHideCounter < 0.55f)) CloseShowGearTip();
	}

	private void CloseShowGearTip()
	{
		isCanTimeCounter = false;
		
		tipCanHideCounter = 0;

		ClearSelectEquipItem();
	}

	private void ClearSelectEquipItem()
	{
		if (gearTip != null) gearTip.CloseTip();
	}
	
	private void InitTip()
	{
		gearTip = new GearArmTip();

		gearTip.tip = tip;

		gearTip.Init();
	}

	private void DrawTip()
	{
		if (gearTip != null) gearTip.Draw();
	}

	/// <summary>
	/// True only when the first touch is in its Began phase this frame.
	/// </summary>
	private bool IsTouched()
	{
		bool istouche = false;
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			
			if (touch.phase == TouchPhase.Began) istouche = true; else if (touch.phase == TouchPhase.Ended) istouche = false;
		}

		return istouche;
	}
	
	/// <summary>
	/// Saves the current tab under "RoundPowerToolBar", which OnPush reads back when opened with a
	/// plain BuildingInfo.
	/// </summary>
	public override void OnPopOver()
	{
		buildingContent.Clear();
		
		TryDestroy(buildingContent);
		
		buildingContent = null;
		
		scrollView.clearUIObject();
		
		eventDetail.Clear();
		
		TryDestroy(menuHead);
		
		PlayerPrefs.SetInt("RoundPowerToolBar", toolBar.selectedIndex);
		
		menuHead = null;

		if (gearTip != null) gearTip.OnPopOver();
	}
	
	/// <summary>
	/// A plain BuildingInfo reopens the last saved tab. Otherwise a HashObject supplies
	/// "toolbarIndex" and "infor", and the detail panel starts hidden.
	/// </summary>
	public override void OnPush(object param)
	{
        
		if (param is Building.BuildingInfo)
		{
			buildInfo = param as Building.BuildingInfo;

            startIndex = PlayerPrefs.GetInt("RoundPowerToolBar",0);
		}
		else
		{
			HashObject param1 = param as HashObject;

			startIndex = KBN._Global.INT32(param1["toolbarIndex"].Value);

			buildInfo = param1["infor"].Value as Building.BuildingInfo;

			eventDetail.SetVisible(false);
		}

		if (KBN.Museum.singleton.HasEvent) toolBar.toolbarStrings = new string[]{ 
													                           KBN.Datas.getArString("Common.Details"),
													                           KBN.Datas.getArString("Common.Artifacts"),		
													                           KBN.Datas.getArString("Common.Events") + "("+KBN.Museum.singleton.eventNum+")"};
         else toolBar.toolbarStrings = new string[]{ 
													KBN.Datas.getArString("Common.Details"),
													KBN.Datas.getArString("Common.Artifacts"),		
													KBN.Datas.getArString("Common.Events")
												 };

		// Blocks list requests until the inventory has loaded.
		canGetEvent = false;

		base.OnPush(buildInfo);

		menuHead.rect.height = 150;
		
		// Building details start just under the 150-pixel header.
		buildingContent.rect.y = menuHead.rect.height;

		toolBar.selectedIndex = startIndex;

		selectedIndex = startIndex;

		buildingContent.UpdateData(buildInfo);

		// The title shows the building name together with the level and prestige read for its
		// current level.
		HashObject hObj = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);

		menuHead.setTitle(buildInfo.buildName, (int)hObj["level"].Value, (int)hObj["prestige"].Value);

		MyItems.instance().getInventoryData(Resetting);

        SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);

	}

	/// <summary>
	/// Runs once the inventory is loaded, then fetches the list for the starting tab if that tab is
	/// 1 or 2.
	/// </summary>
	void Resetting()
	{
		canGetEvent = true;

		if (startIndex == 2) Museum.instance().GetEvents(eventDetailDelegate);

		else if (startIndex == 1) Museum.instance().GetArtifacts(artifactDetailDelegate);
	}
	
	public override void DrawBackground()
	{
		base.DrawBackground();
		
		frameTop.Draw();
	}
	/// <summary>
	/// Refreshes the details and the title for updated building info.
	/// </summary>
	public override void UpdateData(object param)
	{
		buildInfo = (Building.BuildingInfo)param;

		buildingContent.UpdateData(param);
		
		HashObject hObj = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);

		menuHead.setTitle(buildInfo.buildName,(int)hObj["level"].Value, (int)hObj["prestige"].Value);
	}

    public override void handleNotification(string type, object body)
	{
        switch (type)
        {
            case "previous_progress_complete" :
               buildingContent.setWaitingFlagTrue ();
               break;
	        case "building_progress_complete" :
               handleComplete (body as BuildingQueueMgr.QueueElement);
                break;

            case "OnMutiClaimOK" :
                break;

            case "MutiClaimSucess" :
                // The body goes to resetDisplay, where a value of 1 means the artifact list.
                this.eventDetail.resetDisplay(body);
                break;

            case "OnShowTip":
                OnShowTip(body as Arm);
                break;

            case "CloseShowGearTip":
                CloseShowGearTip();
                break;
        }
	}

	/// <summary>
	/// Does nothing while a tip is already shown; otherwise shows the arm without comparison and
	/// starts the hide timer.
	/// </summary>
	private void OnShowTip(Arm arm)
	{
		if (gearTip != null && gearTip.IsShowTip()) return;

		gearTip.SetIsShowCompare(false);

		gearTip.ShowTip(arm);

		isCanTimeCounter = true;
		
		tipCanHideCounter = 0;
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		
		if (buildInfo == null || qItem == null)
			return;
		// Level 0 on this building's slot means the building is gone, so the menu closes; any
		// other completion reloads the building's info.
		if (qItem.level == 0 && qItem.slotId == buildInfo.slotId) { //delete building
			close();
		} else {
			UpdateData(Building.instance().buildingInfo(buildInfo.slotId,buildInfo.typeId));
		}
	}
}
