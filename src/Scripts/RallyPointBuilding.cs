/*
 * A building menu with three tabs chosen by a toolbar: building details, troops owned, and troop
 * movements for the current city. Init creates the header and detail content from prefabs and
 * builds a navigator whose root is the movement list; choosing a movement row pushes the
 * march-info panel onto that navigator. OnPush returns to the details tab and loads the building
 * through updateData, which sets the title and calls refreshData to reload both lists and the
 * empty-list tip. March and building-queue notifications reload the lists, reload the building, or
 * close the menu. OnPopOver clears the lists and destroys the header and detail content that Init
 * created. RallyTroopItem draws one troop or hero row.
 */
using UnityEngine;

[System.Serializable]
public class RallyPointBuilding : Menu, IEventHandler
{
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public Button btn_2March;
	public ToolBar toolBar;
	public Texture2D bottom_Texture;
	
	/// <summary>
	/// Vertical position at which DrawItem draws bottom_Texture.
	/// </summary>
	public float btY =800;
	
	public Label blankTip ;
	public StandardBuildingContent clone_content;
	protected StandardBuildingContent detailContent;
	public ScrollList con2_troopScroll;
	public RallyTroopItem ins_troopItem;
	public ScrollList con3_moveScroll;
	public RallyMoveItem ins_moveItem;
	public RallyMarchInfo rmInfo ;
	[System.NonSerialized]
	public static string ACTION_2March="2march";
	
	
	/// <summary>
	/// 0 is details, 1 is troops, 2 is movements; the draw, update and blank-tip switches all
	/// branch on it.
	/// </summary>
	protected int viewIndex;
	protected Building.BuildingInfo buildInfo;
	protected NavigatorController nc ;
	protected UnityScript.Lang.Array tlist ;
	protected UnityScript.Lang.Array mlist ;
	public Tile bottomTile ;
	
	/// <summary>
	/// The march whose details rmInfo is showing, or null; refreshMoveMent uses it to pop the panel
	/// once that march leaves the list.
	/// </summary>
	protected MarchVO viewMarchVO ;
	
	
	public override void  Awake ()
	{
		base.Awake();
	}
	
	public override void  Init ()
	{
		base.Init();
		// Both copies are destroyed and set to null in OnPopOver.
		menuHead = (MenuHead)Instantiate(clone_menuHead);
		menuHead.Init();
		detailContent = (StandardBuildingContent)Instantiate(clone_content);
		
		
		nc = new NavigatorController();
		// The movement list is the navigator's root, so pop2Root in OnPush always lands back on
		// it.
		nc.push(con3_moveScroll);
		nc.pushedFunc = priv_onPushed;
		
		btn_2March.OnClick = new System.Action<object>(buttonHandler);
		btn_2March.clickParam=ACTION_2March;
		btn_2March.txt = KBN.Datas.getArString("OpenRallyPoint.MarchTroops");
		
		con2_troopScroll.Init(ins_troopItem);
		con3_moveScroll.Init(ins_moveItem);
		con3_moveScroll.rect.x = 20;
		toolBar.Init();
		toolBar.toolbarStrings = new string[]{KBN.Datas.getArString("Common.Details"),KBN.Datas.getArString("OpenRallyPoint.MyTroops"),KBN.Datas.getArString("OpenRallyPoint.TroopMovement")};
		toolBar.indexChangedFunc = changeTab;
		
		detailContent.Init();
		rmInfo.Init(nc);
		rmInfo.rect.x=0;
		
		// Lets movement rows report clicks to handleItemAction.
		con3_moveScroll.itemDelegate = this;
		
		//_UP把最上面的工具条改为贴图---重写绘制方法
		bottomTile = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottom");
		bottomTile.rect.x = 0;
		bottomTile.rect.y = 855;
		bottomTile.rect.width = 640;
		
		frameTop.rect = new Rect (0, 131, frameTop.rect.width, frameTop.rect.height);
		
	}
	
	
	
	public override void  DrawItem ()
	{
		drawTexture( bottom_Texture, 0, btY);

		switch(viewIndex){
		case 0:
			detailContent.Draw();
			break;
		case 1:
			con2_troopScroll.Draw();
			blankTip.Draw ();
			break;
		case 2 : 
			// Draws whatever is on top of the navigator: the movement list or rmInfo.
			nc.DrawItems();
			blankTip.Draw ();
			break;
		}
	
		btn_2March.Draw();
	}
	
	public override void  FixedUpdate ()
	{
		switch(viewIndex){
		case 2:
			nc.u_FixedUpdate();
			break;
		}
	}
	
	public override void  Update ()
	{
		menuHead.Update();
		
		switch(viewIndex){
		case 0:
			detailContent.Update();
			break;
		case 1:
			con2_troopScroll.Update();
			break;
		case 2:
			nc.u_Update();
			break;
		}
	}
	
	public override void  OnPush (object param)
	{
		base.OnPush(param);
		
		// Each opening starts on the details tab.
		toolBar.selectedIndex = 0;
		viewIndex=0;
		
		rmInfo.rect.y = 150;
		
		// Cleared before updateData, so the refresh it triggers has no march to look for and pops
		// nothing.
		viewMarchVO =null ;
		
		updateData(param);
		
		detailContent.rect.y = 150;
		nc.pop2Root();
		con3_moveScroll.ResetPos();
	
		// Must follow updateData, which sets buildInfo.
		SoundMgr.instance().PlayOpenBuildMenu (buildInfo.typeId);
		
	}

	public override void updateData(object buildingInfo){
		// The parameter must be a Building.BuildingInfo; the title shows the prestige level and
		// prestige looked up from its type and real level.
		buildInfo = buildingInfo as Building.BuildingInfo;
		HashObject v =KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		menuHead.setTitle(buildInfo.buildName,System.Convert.ToInt32(v["level"].Value),System.Convert.ToInt32(v["prestige"].Value) );
		detailContent.UpdateData(buildingInfo);
		
		refreshData();
	}

	public override void  handleNotification (string type, object body){
	
		
		switch(type){		
	
		// Any change to marches reloads the troop and movement lists.
		case "onMarchOK":
		case "marchItemRemoved":
		case "speed_march_ok" :
		case "speed_wilder_ok" :
		case "pve_speed_march_ok" :
			refreshData();
			break;
		case "building_progress_complete" :
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		case "previous_progress_complete":
			detailContent.setWaitingFlagTrue();
			break;
		}
	}
	
	
	protected override void  handleComplete (BuildingQueueMgr.QueueElement qItem){
		if(buildInfo == null || qItem == null)return ;
		// A finished level-0 queue item on this building's slot closes the menu; any other
		// completion reloads this slot's info from Building.
		if( qItem.level ==0 && qItem.slotId == buildInfo.slotId){
			close();
		}else{
			updateData(Building.instance().buildingInfo(buildInfo.slotId,buildInfo.typeId));
	
		}
	}
	

	
	public override void  refreshData ()
	{
		int cityId = GameMain.instance().getCurCityId();
		tlist = Barracks.instance().GetTroopListWithOutZero();
		con2_troopScroll.SetData(tlist);
		refreshMoveMent();
		updateBlankTip();
	}
	
	private void refreshMoveMent(){
		int cityId = GameMain.instance().getCurCityId();
		mlist = RallyPoint.instance().getMoveMentList(cityId);
		con3_moveScroll.ResetPos();
		con3_moveScroll.SetData(mlist);
		bool remmoveMarch = true ;
		// Only checked while the march-info panel is on top of the navigator.
		if(viewMarchVO!=null && mlist!= null && nc.topUI == rmInfo){
			for(int i =  0 ; i < mlist.length ; i ++){
				MarchVO marchvo = mlist[i] as MarchVO;
				if(marchvo.NIDX == viewMarchVO.NIDX ){
					remmoveMarch = false ;
					break ;
				}
			}
			// For example, if the shown march's NIDX is not found in the new list, the panel is
			// popped back to the list.
			if(remmoveMarch)// 删除详情
				nc.pop();
		}
	}
	
	
	private void priv_onPushed(NavigatorController navCtrl, UIObject uiObj ){
		RallyMarchInfo info = navCtrl.topUI as RallyMarchInfo ;
		if(info == null)return ;
		info.didShowed();
	}
	
	public override void  DrawTitle ()
	{
		menuHead.Draw();
		toolBar.Draw();
		// The march button stays hidden only while march details are open on the movements tab.
		btn_2March.SetVisible(viewIndex!=2 || nc.topUI != rmInfo);
	}
	
	//_UP  调整第2个工具条的 绘制方法
	public override void DrawBackground(){
		base.DrawBackground();
		frameTop.Draw();
		if(bottomTile.IsValid)
			bottomTile.Draw(true);
	}
	
	protected override void buttonHandler(object clickParam){
		if(object.Equals(clickParam, ACTION_2March)){
			if(checkMarch () ){
				MenuMgr.getInstance().PushMenu("MarchMenu", null,"trans_zoomComp");
			}
		}
	}

	private bool checkMarch(){
		if (!Attack.instance().checkOverMarch() ){
			int maxmarchcount = Building.instance().getMaxMarchCount();
			// A maximum equal to 10 plus the tech bonus gives the max-limit message: with a bonus
			// of 2, a maximum of 12 shows MaxMarchLimit, and any other maximum shows OverMarch.
			if( maxmarchcount == 10  + Technology.instance().getTechAddMaxMarchCount()){
				ErrorMgr.instance().PushError("",KBN.Datas.getArString("ModalAttack.MaxMarchLimit"));
			}else{
				ErrorMgr.instance().PushError("",KBN.Datas.getArString("ModalAttack.OverMarch"));
			}
			return false ;
		}
		return true;
	}

	protected override void changeTab(int index){
		viewIndex = index;
		updateBlankTip();
	}
	
	protected override void updateBlankTip(){
		// Hidden first, so the details tab never shows it.
		blankTip.SetVisible(false);
		switch(viewIndex){
		case 1://troop
			if(tlist == null || tlist.length == 0 ){
				blankTip.SetVisible(true);
				//全部减少
				blankTip.txt = KBN.Datas.getArString("March.NO_Troop");
			}
			break;
		case 2://troopMove
			if(mlist == null ||mlist.length == 0 ){
				blankTip.SetVisible(true);
				blankTip.txt = KBN.Datas.getArString("March.NO_MoveMent");
			}
			break;
		}
	}

	public override void handleItemAction(string action, object @params){
		// The panel is reset against the navigator before being pushed, and the chosen march is
		// remembered for refreshMoveMent.
		rmInfo.resetNC(nc);
		nc.push(rmInfo);
		viewMarchVO = @params as MarchVO;
		rmInfo.showMarchInfo(@params);
	}
	
	public override void OnPopOver (){
		
		con2_troopScroll.Clear();
		con3_moveScroll.Clear();
		
		
		rmInfo.Clear();
		
		
		detailContent.Clear();
		
		UIObject.TryDestroy(detailContent);
		detailContent = null ;
				
		UIObject.TryDestroy(menuHead);
		menuHead = null ;
	}
	public override NavigatorController getmyNacigator(){return nc;}
}

[System.Serializable]
public class RallyTroopItem : ListItem
{
	public Label l_img;
	public Label l_content;
	public Label l_title;
	public Label l_bg;

	public override int Draw(){
		// The group makes the labels' rects relative to the row's rect.
		GUI.BeginGroup (rect);
		l_bg.Draw();
		l_title.Draw();
		l_img.Draw();
		l_content.Draw();
		GUI.EndGroup ();
		return 0;
	}

	public override void SetRowData (object data) {
		KBN.BarracksBase.TroopInfo troopInfo = data as KBN.BarracksBase.TroopInfo;
		if(troopInfo != null){
			l_content.txt="x"+troopInfo.owned;
			l_title.SetFont(FontSize.minis,FontType.boldYallowGgradient);
				
			l_title.txt = troopInfo.troopName;
				
			l_img.useTile = true ;
			l_img.tile = TextureMgr.instance().UnitSpt().GetTile(troopInfo.troopTexturePath);
		}else{
			// Non-troop data is used only when heroes are enabled; it is then read as a hero id
			// and parsed to a long.
			if(HeroManager.Instance().GetHeroEnable()){//英雄数据
				string value = data as string;
				if(!string.IsNullOrEmpty(value)){
					KBN.HeroInfo heroInfo = HeroManager.Instance().GetHeroInfo(long.Parse(value));
					l_img.useTile = true ;
					// A tile is fetched with no name, and its name is then set to the hero's small
					// head image.
					l_img.tile = TextureMgr.instance().ItemSpt().GetTile(null);
					l_img.tile.name = heroInfo.HeadSmall;
				
					l_title.SetFont(FontSize.minis,FontType.boldYallowGgradient);
					l_title.txt = heroInfo.Name;
					
					l_content.txt = string.Format(KBN.Datas.getArString("HeroHouse.Detail_Might"),heroInfo.Might.ToString());
				}
			}
		}
	}
}
