/*
 * Shows the embassy building menu with two tabs: building details, drawn by a private clone of
 * clone_content, and the list of allied troops encamped here. Init must run before OnPush, because
 * OnPush and the draw and update calls use the clone that Init creates. OnPush reads the encamped
 * allies and picks one of three views: not in an alliance (null), no allies camped (empty list),
 * or the troop list. The BuildingInfo passed in fills the details tab and the title with its
 * prestige level. Building queue notifications then either refresh the menu or close it.
 */
#pragma warning disable 109
[System.Serializable]
public class EmbassyMenu : ComposedMenu {
	public StandardBuildingContent clone_content;
	private StandardBuildingContent content;
	public new Building.BuildingInfo buildingInfo;
	public ScrollList troopList;
	public ListItem troopItem;
	public UnityScript.Lang.Array troopData;
	public Label allianceStatusLabel;
	public Button viewAllianceBtn;
	public Label seperateLine;
	public EmbassyMenu () {
	}
	public override void  Init () {
		base.Init();
		troopList.Init(troopItem);
		// Each menu instance instantiates its own copy of the template, so OnPopOver can destroy
		// it without touching clone_content.
		content = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		// Tab index 0 is the details content and 1 is the troop list, in the same order as the
		// toolbar strings set in OnPush; Update and DrawItem rely on these indices.
		tabArray = new UIObject[]{content, troopList};
		viewAllianceBtn.OnClick = new System.Action(delegate () {
			// Pops this menu before pushing the alliance menu, so the alliance menu opens in its
			// place.
			MenuMgr.getInstance().PopMenu(string.Empty);
			MenuMgr.getInstance().PushMenu("AllianceMenu", -1);
		});
		content.rotation = rotation;
		content.Init();
	}
	public override void  OnPush ( object param ) {
		base.OnPush(param);
		troopData = Embassy.instance().encampedAllies();
		// Null and empty mean different things here: null shows the not-in-alliance text with the
		// alliance button, while an empty list hides the button and shows the no-allies text.
		if (troopData == null) {
			allianceStatusLabel.SetVisible(true);
			allianceStatusLabel.txt = KBN.Datas.getArString("Embassy.NotInAlliance");
			seperateLine.SetVisible(false);
			viewAllianceBtn.SetDisabled(false);
			viewAllianceBtn.SetVisible(true);
			viewAllianceBtn.txt = KBN.Datas.getArString("Embassy.ViewAlliance");
		} else {
			viewAllianceBtn.SetDisabled(true);
			viewAllianceBtn.SetVisible(false);
			if (troopData.length == 0) {
				seperateLine.SetVisible(false);
				allianceStatusLabel.SetVisible(true);
				allianceStatusLabel.txt = KBN.Datas.getArString("Embassy.NoAlliesCamp");
			} else {
				seperateLine.SetVisible(true);
				allianceStatusLabel.SetVisible(false);
				troopList.SetData(troopData);
				troopList.ResetPos();
			}
		}
		// The cast gives null for any other parameter type; buildingInfo is used below for the
		// title and later by handleComplete to match queue items by slot.
		buildingInfo = param as Building.BuildingInfo;
		content.UpdateData(param);
		HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
		menuHead.setTitle(buildingInfo.buildName, System.Convert.ToInt32((prestigeData["level"].Value)), System.Convert.ToInt32((prestigeData["prestige"].Value)));
		string[] strs = new string[]{KBN.Datas.getArString("Common.Details"), KBN.Datas.getArString("Embassy.EncampedAllies")};
		titleTab.toolbarStrings = strs;
		SoundMgr.instance().PlayOpenBuildMenu(buildingInfo.typeId);
	}
	public override void  OnPopOver () {
		troopList.Clear();
		// After this the menu has no content object, so a later push depends on Init having
		// created a new clone.
		content.Clear();
		UIObject.TryDestroy(content);
		content = null;
		base.OnPopOver();
	}
	public override void  UpdateData ( System.Object param ) {
		this.buildingInfo = ((Building.BuildingInfo) param);
		content.UpdateData(param);
		HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
		menuHead.setTitle(buildingInfo.buildName, System.Convert.ToInt32(prestigeData["level"].Value), System.Convert.ToInt32(prestigeData["prestige"].Value));
	}		
	public override void  handleNotification ( System.String type, object body ) {
		// A previous-progress notice only flags the content as waiting; a building completion goes
		// to handleComplete.
		if (type == "previous_progress_complete") content.setWaitingFlagTrue(); else if (type == "building_progress_complete") handleComplete(body as BuildingQueueMgr.QueueElement);
	}
	protected override void  handleComplete ( BuildingQueueMgr.QueueElement qItem ) {
		// A completed item at level 0 in this menu's slot closes the menu. Any other completion,
		// even one for another slot, reloads this slot's building info and redraws the title.
		if (buildingInfo == null || qItem == null) return; else if (qItem.level == 0 && qItem.slotId == buildingInfo.slotId) close(); else UpdateData(Building.instance().buildingInfo(buildingInfo.slotId, buildingInfo.typeId));
	}	
	public override void  Update () {
		menuHead.Update();
		// Only the selected tab is updated.
		if (selectedTab == 1) troopList.Update(); else if (selectedTab == 0) content.Update();
	}
	public override void  DrawItem () {
		// Tab 1 draws the same three states that OnPush chose from troopData.
		if (selectedTab == 0) tabArray[selectedTab].Draw(); else if (troopData == null) {
			allianceStatusLabel.Draw();
			viewAllianceBtn.Draw();
		} else if (troopData.length == 0) allianceStatusLabel.Draw(); else {
			seperateLine.Draw();
			troopList.Draw();
		}
	}
}
