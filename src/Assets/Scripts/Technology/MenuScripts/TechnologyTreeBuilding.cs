/*
 * Runs the menu for the technology building, which has two toolbar tabs. Tab 0 draws the standard
 * building content, and tab 1 draws the technology skill panel through a navigator controller.
 * Init clones the header and building content from templates, and OnPopOver destroys them.
 * Building data arrives as Building.BuildingInfo on push or update. Notifications drive the rest:
 * skill clicks open the upgrade menu, research start closes this menu, research completion
 * rebuilds the panel, and finished building work refreshes or closes the menu.
 */
using KBN;
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TechnologyTreeBuilding:Menu,IEventHandler
{
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public ToolBar toolBar;
	
	public StandardBuildingContent clone_content;
	protected StandardBuildingContent buildingContent;
	
	Building.BuildingInfo buildInfo;
	
	protected NavigatorController nc;
	
	public TechnologySkillPanel technologySkillPanel;

	[System.NonSerialized]
	public static String TAB_BUILD  = "build";
	[System.NonSerialized]
	public static String TAB_TECHNOLOGY  = "technology";

	protected int selectedIndex;
	
	[System.NonSerialized]
	public static int gm_startPageIndex = -1;
	
	//set TechnologyLine of PreposeSkill Light or not
	public override void SetPreposeSkillDownLine(int skillID,bool isUnlock)
	{
		if(technologySkillPanel == null)
			return;
		// Reached from row items during their Init; forwards to the panel clone currently shown.
		technologySkillPanel.GetSkillPanel().SetPreposeSkillDownLine(skillID,isUnlock);
	}
	
	public override void Init() 
	{	
		base.Init();
		
		menuHead =  (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		menuHead.Init();
		menuHead.SetVisible(true);
		
		toolBar.Init();
		toolBar.toolbarStrings = new String[]{KBN.Datas.getArString("DivinationLab.Title_Text1"),KBN.Datas.getArString("DivinationLab.Title_Text2")};
		toolBar.indexChangedFunc=this.toolBarTypes_SelectedIndex_Changed;
		toolBar.selectedIndex=0;
	
		buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		buildingContent.Init();
		
		technologySkillPanel.Init();
		
		nc = new NavigatorController();
		nc.pushedFunc = pushedFunc;
		nc.popedFunc = popedFunc;
	}
	
	public override void toolBarTypes_SelectedIndex_Changed(int index)
	{
		toolBar.selectedIndex = index;
		if(index==0)
			ClearTechnologySkillPanel();
		else if(index==1)
		{
			// Rebuilds the panel for the selected sub tab before pushing it.
			technologySkillPanel.updateData(technologySkillPanel.GetSkillPanelTabIndex());
			nc.push(technologySkillPanel);
		}
	}
	
	protected override void pushedFunc(NavigatorController nc, UIObject prevObj)
	{
	
	}
	
	protected override void popedFunc(NavigatorController nc, UIObject prevObj)
	{
		ClearTechnologySkillPanel();
	}
	
	private void ClearTechnologySkillPanel()
	{
		if(technologySkillPanel!=null)
			technologySkillPanel.Clear();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		// Fixed header height, with the building content placed directly below it.
		menuHead.rect.height=150;
		buildingContent.rect.y=menuHead.rect.height;
		
		if(gm_startPageIndex<0)
			toolBar.selectedIndex=0;
		else
			toolBar.selectedIndex=gm_startPageIndex;
		
		gm_startPageIndex=-1;
		
		// Returns the navigator to its root on each push.
		nc.pop2Root();
		
		buildInfo = param as Building.BuildingInfo;
		
		// The header shows the level and prestige looked up from the building type and current
		// level, both unboxed from the returned data.
		HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		
		menuHead.setTitle(
				  buildInfo.buildName,
				  Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["level"].Value),
				  Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["prestige"].Value));
		
		buildingContent.UpdateData(param);
		buildingContent.HideDestroyAndDeconstructBtn();
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);  // Sound
		
		updateTList();
	}
	
	public override void DrawItem()
	{
		switch(selectedIndex)
		{
		case 0:
			buildingContent.Draw();
			break;
		case 1:
			nc.DrawItems();
			break;
		}
		
	}

	public override void DrawTitle()
	{
		menuHead.Draw();
		
		// toolBar.Draw returns the current tab, which DrawItem and Update then use.
		selectedIndex = toolBar.Draw();
		
		updateShow();
	}
	
	public override void  DrawBackground()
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
		
		switch(selectedIndex)
		{
		case 0:
			buildingContent.Update();
			break;
		}
		
		nc.u_Update();
	}

	public override void UpdateData(object param)
	{
		if (param != null)
		{
			buildInfo = param as Building.BuildingInfo;
			
			HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
			menuHead.setTitle(
					  buildInfo.buildName,
					  Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["level"].Value),
					  Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeData["prestige"].Value));
			
			buildingContent.UpdateData(param);
			buildingContent.HideDestroyAndDeconstructBtn();
		}
		updateTList();
	}
	
	protected override void updateTList()
	{
		int cityId = GameMain.instance().getCurCityId();
		Technology.instance().InitTechnologyList();
	}
	
	public override void OnPopOver()
	{
		// Clears the building content before destroying it. Both header and content are nulled, so
		// Init has to run again before another push.
		buildingContent.Clear();
		UIObject.TryDestroy(buildingContent);
		buildingContent=null;
		
		UIObject.TryDestroy(menuHead);
		menuHead=null;
		
		ClearTechnologySkillPanel();
	}
	
	
	public override  void handleNotification(String type, object body)
	{
		switch(type)
		{
		case "TechnologySkillOnClick"://open a technologyInfoMenu to show detail info for a technology skill
			popTechnologyUpgrate(body);
			break;
		case "TechnologySTART":
			close();
			break;
		case "TechnologyCOMPLETE":
			// Rebuilds the panel for the sub tab currently selected and shows it again.
			technologySkillPanel.completeResearch(technologySkillPanel.GetSkillPanelTabIndex());
			nc.push(technologySkillPanel);
			break;
		case "building_progress_complete":
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if (null == buildInfo || null == qItem)
		{
			return;
		}
		
		// Level 0 work on this building's own slot closes the menu; any other completed work
		// reloads the building info for this slot.
		if (0 == qItem.level && qItem.slotId == buildInfo.slotId)
		{
			close();
		}
		else
		{
			UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
		}
	}
	
	private void popTechnologyUpgrate(System.Object param)
	{
		MenuMgr.getInstance().PushMenu("TechnologyUpgrate", param, "trans_zoomComp");
	}
	
	public override void handleItemAction(string action, object param)
	{
		
	}
	
	/// <summary>
	/// Maps the tab strings to indices; the next DrawTitle overwrites selectedIndex from
	/// toolBar.Draw.
	/// </summary>
	protected override void buttonHandler(String clickParam)
	{
		if(clickParam == TAB_BUILD)
			selectedIndex = 0;
		else if(clickParam == TAB_TECHNOLOGY)
			selectedIndex = 1;
		
		updateShow();
	}

	private void updateShow()
	{
	}
}
