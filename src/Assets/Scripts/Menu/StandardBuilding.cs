/*
 * Wraps a StandardBuildingContent for an existing building, passing drawing, updates, data and the
 * waiting flag to it while the menu owns the header. UpdateData takes a BuildingInfo and titles
 * the header with the level and prestige found for its real level. Completion notifications either
 * close the menu or reload the building's info.
 */
using UnityEngine;

[System.Serializable]
public class StandardBuilding : Menu
{
	protected MenuHead menuHead;
	
	public MenuHead clone_menuHead;
	
	public StandardBuildingContent clone_content ;
	
	private StandardBuildingContent buildingContent;
	
	public Building.BuildingInfo buildInfo;
	
	protected int oldY = 0;
	
	public override void DrawItem(){
		buildingContent.Draw();
	}
	/// <summary>
	/// Triggers the content's first button as if it had been clicked.
	/// </summary>
	public override void ClickBuildUpgrade(){
		buildingContent.sc_btn1.Click();
	}
	public override void Init(){
		menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
		menuHead.Init ();
		
		if( !background ){
			background=TextureMgr.instance().LoadTexture ("ui_bg_wood",TextureType.DECORATION);
		}
		
		frameTop.rect = new Rect (0, 69, frameTop.rect.width, frameTop.rect.height);
		
		buildingContent = (StandardBuildingContent)GameObject.Instantiate(clone_content);
		buildingContent.rotation = rotation;
		buildingContent.Init();
	}

	
	public override void UpdateData(System.Object param){
		buildInfo = param as Building.BuildingInfo;
		
		buildingContent.UpdateData(param);
		
		HashObject data = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		menuHead.setTitle(buildInfo.buildName, System.Convert.ToInt32(data["level"].Value), System.Convert.ToInt32(data["prestige"].Value));
	}
	
	public override void handleNotification(string type,System.Object body)
	{	
		switch (type) {
		case "building_progress_complete":
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		case "previous_progress_complete":
			buildingContent.setWaitingFlagTrue();
			break;
		default:
			break;
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{	
		if( buildInfo == null || qItem == null ) return;
		
		// A finished item at level 0 on this building's slot closes the menu. Any other completion
		// reloads the info from Building for the same slot and type.
		if( qItem.level == 0 && qItem.slotId == buildInfo.slotId)
		{
			close();
		}
		else{
			UpdateData(Building.instance().buildingInfo(buildInfo.slotId,buildInfo.typeId));
		}
	}
	
	
	public override void Update()
	{
		menuHead.Update();
		buildingContent.Update();
	}
		
	public override void OnPush(object param)
	{
		base.OnPush(param);
		// The content's y is saved in oldY and set to 90 while the menu is open; OnPop moves it to
		// 150.
		oldY = (int)buildingContent.rect.y;
		rect.y = 0;
		buildingContent.rect.y = 90;
		UpdateData(param);
		
		// Sound
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
	}
	
	public override void DrawBackground()
	{
		menuHead.Draw();
		
		bgStartY = 70;
		
		DrawMiddleBg();
		
		frameTop.Draw();
	}
	
	public override void OnPop()
	{
		base.OnPop();
		buildingContent.rect.y=150;
	}
	
	public override void OnPopOver()
	{
		// The content and header are destroyed and nulled, so Init must rebuild them.
		buildingContent.Clear();
		UIObject.TryDestroy (buildingContent);
		buildingContent = null;
		UIObject.TryDestroy (menuHead);
		menuHead = null;
	}
	
}
