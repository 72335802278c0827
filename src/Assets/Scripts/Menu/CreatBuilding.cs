/*
 * Runs the menu for placing a new building on a slot: a scrolling list of buildable types, with a
 * detail panel (con2) pushed on top of it through a NavigatorController. OnPush resets the
 * navigator to the list, and UpdateData fills the list from the slot id. UpdateData also wires
 * each entry's callback to gotoStandardBuilding, which pushes the panel and lays out its buttons,
 * price and time for the chosen type. While the panel is open, a finished queue item re-runs that
 * layout. Another notification sets a waiting flag, so the next layout that finds the queue free
 * starts the build and closes. Build and instant-build clicks send their request and then close
 * the menu.
 */
using UnityEngine;


[System.Serializable]
public class CreatBuilding : Menu
{
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	
	public ScrollList buildingList;
	public CreatBuildingItem ins_buildingItem;
	
	// Sub Container 2
	public SubContainer con2;
	public Label st2_l_bg1;
	public Label st2_l_bg2;
	public Label st2_l_img;
	public Label st2_l_description;
	public Label st2_l_level;
	public Label st2_l_level_des;
	public Label st2_l_time;
	public Label st2_l_price;
	
	public Button st2_btn_buildnow;
	public Button st2_btn_build;
	public RequireContent st2_requirecon;
	public Label st2_l_error;
	
	// for instant upgrade instruction
	public Label sc_l_instanttip;
	
	// sale discount
	public SaleComponent sc_l_saleComp;
	
	protected UIObject curView;
	protected TransHorMove trans=new TransHorMove();
	
	protected int _viewIndex;
	protected int curState;
	
	public Texture2D bgTexture;
	
	protected int slotId;
	protected Building.BuildingInfo[] bd_list;
	
	protected NavigatorController nc;
	
	/// <summary>
	/// True only while the panel shows the remaining time of another queued build; DrawItem then
	/// rewrites the time label every frame.
	/// </summary>
	private bool isStatus_time = false;
	
	/// <summary>
	/// Horizontal positions for the build button and time label: X1 when the instant button shares
	/// the row, X2 when the build button stands alone.
	/// </summary>
	public int BTN_BUILD_X1 = 140;
	public int BTN_BUILD_X2 = 420;
	
	// For Test
	public bool Test_Lv10;
	
	public override void Init()
	{
		// Each opening uses its own header instance, cloned here and destroyed in OnPopOver.
		menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
		menuHead.Init();
		frameTop.rect = new Rect(0, 69, frameTop.rect.width, frameTop.rect.height);
		
		nc = new NavigatorController();
			
			nc.Init();
		
		buildingList.Init(ins_buildingItem);
		
		curView = buildingList;
		
		con2.addChild(st2_l_bg1);
		con2.addChild(st2_l_bg2);
		con2.addChild(st2_l_img);
		con2.addChild(st2_l_description);
		con2.addChild(st2_l_level);
		con2.addChild(st2_l_level_des);
		con2.addChild(st2_l_error);
		con2.addChild(st2_l_time);
		con2.addChild(st2_btn_build);
		con2.addChild(st2_btn_buildnow);
		con2.addChild(st2_requirecon);
		con2.addChild(st2_l_price);
		con2.addChild(sc_l_instanttip);
		con2.addChild(sc_l_saleComp);
		
		
		// Update, handleComplete and gotoStandardBuilding compare this name with nc.topUI to tell
		// whether the detail panel is the view on top.
		con2.uiName = "CON2";
		
		// Both buttons share btnHandler and are told apart by clickParam; gotoStandardBuilding may
		// later replace the build button's handler with openDirectBuy or clear it.
		st2_btn_build.OnClick = new System.Action<object>(btnHandler);
		st2_btn_build.clickParam = "build";
		
		st2_requirecon.Init();
		
		st2_btn_buildnow.OnClick = new System.Action<object>(btnHandler);
		st2_btn_buildnow.clickParam = "buildnow";
		
		// set text
		st2_btn_build.txt = KBN.Datas.getArString("ModalBuild.ManualBuild");;
		st2_btn_buildnow.txt = KBN.Datas.getArString("ModalBuild.InstantBuild");;
		
		string str = KBN.Datas.getArString("ModalTitle.Create_Building");
		
		// Registered before the list is pushed, so the title hook is in place for the first push.
		nc.pushedFunc = pushedFunc;
		nc.push(buildingList);
		
		// tile
		st2_l_img.useTile = true;
		
		isWaitingBuild = false;
	}
	
	public override void DrawItem()
	{
		// While isStatus_time is set, the other build's remaining time is formatted again each
		// frame so the countdown stays current.
		if( isStatus_time && buildingInfo != null && buildingInfo.otherQueueStatus != null )
			st2_l_time.txt = KBN.Datas.getArString("ModalBuild.AvailableTime") + KBN._Global.timeFormatStrPlus( (buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining );
		
		nc.DrawItems();
	}
	
	public override void Start()
	{
		base.Start();
		menuHead.SetVisible(true);
	}
	
	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
		
		if(sc_l_saleComp && sc_l_saleComp.gethasCutSale())
			sc_l_saleComp.Update();
	}
	
	public override void Update()
	{
		menuHead.Update();
		nc.u_Update();
		
		// Requirement rows refresh only while the detail panel is on top.
		if(nc.topUI.uiName == con2.uiName)
			st2_requirecon.Update();
	}	
	
	protected override int viewIndex{
		get{
			return _viewIndex;
		}
			
		set{
		}
	}
		
	public override void OnPush(object param)
	{
		base.OnPush(param);
		
		// Every opening starts from the list, even if the panel was left open, and both views are
		// slid back to x = 0.
		nc.pop2Root();
		buildingList.rect.x = 0;
		con2.rect.x = 0;
		
		viewIndex = 0;
		
		st2_requirecon.rect.y = 320;
		
		updateTitle();
		
		// Instance Build btn is hide at first
		st2_btn_buildnow.SetVisible( Player.getInstance().CanBuyInstantBuildOrResearch );
		
		// param is the slot id; UpdateData reloads the buildable types for it.
		UpdateData(param);
	}
	
	public override void handleNotification(string type,object body)
	{	
		// building_progress_complete lays out the panel again; previous_progress_complete arms the
		// deferred build finished at the end of gotoStandardBuilding.
		switch (type) {
		case "building_progress_complete":
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		case "previous_progress_complete":
			setWaitingFlagTrue();
			break;
		default:
			break;
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{	
		// Nothing to refresh until a type has been chosen.
		if( buildingInfo == null || qItem == null ) return;
		
		if( nc.topUI.uiName == con2.uiName )
		{
			 // Passing null keeps the stored buildingInfo, so the same type is laid out again
			 // against the new queue state.
			 gotoStandardBuilding(null);
		}
	}
	
	/// <summary>
	/// Opens the panel for the first entry in bd_list whose typeId matches; with no match the view
	/// is left unchanged. bd_list must already be filled by UpdateData.
	/// </summary>
	public override void gotoCreatBuilding(int typeId){
		Building.BuildingInfo bi=null;
		foreach(Building.BuildingInfo tmp in bd_list ){
			bi=tmp;
			if(bi.typeId==typeId){
				gotoStandardBuilding(bi);
				break;
			}
		}
	}
	
	public override void UpdateData(object param)
	{
		slotId = KBN._Global.INT32(param);
		int _cityId = GameMain.instance().getCurCityId();
	
		bd_list = (Building.BuildingInfo[])(Building.instance().getCreatBuildingList(_cityId, slotId).ToBuiltin(typeof(Building.BuildingInfo) ));
		
		Building.BuildingInfo bi = null;
		// Each entry gets the callback that list rows call on click, plus the slot it would be
		// built on.
		for(int i=0; i<bd_list.Length; i++)
		{
			bi = bd_list[i] as Building.BuildingInfo;
			bi.callBack = new CallableAction(o => gotoStandardBuilding(o as Building.BuildingInfo));
			bi.slotId = slotId;
		}
		
		// The scroll position is reset before the new data, so the previous scroll offset is not
		// kept.
		buildingList.ResetPos();
		buildingList.SetData(bd_list);
	}
		
	public override void DrawBackground()
	{
		menuHead.Draw();
		
		bgStartY = 70;
		
		DrawMiddleBg();
		
		frameTop.Draw();
	}
	
	/// <summary>
	/// Pushes the panel if it is not already on top, then lays it out for the given type, or for
	/// the stored one when called with null. Prices, button layout and handlers depend on three
	/// facts: whether requirements are met, whether another build is queued in this city, and
	/// whether the player may buy instant builds.
	/// </summary>
	protected override void gotoStandardBuilding(Building.BuildingInfo buildingInfo)
	{
		if( nc.topUI.uiName != con2.uiName )
				nc.push(con2);
		
		HashObject building = GameMain.instance().getSeed();
		
		// The header's left button now returns to the list through menuLeft.
		menuHead.leftHandler = new System.Action(menuLeft);
		
		if(buildingInfo != null)
			this.buildingInfo = buildingInfo;
		
		st2_l_img.tile = TextureMgr.instance().BuildingSpt().GetTile(this.buildingInfo.buildingTexturePath);
		
		selectBuildingInfo = this.buildingInfo;
		
		st2_l_description.txt = this.buildingInfo.description;
		
		// A new building always shows level 1.
		st2_l_level.txt = KBN.Datas.getArString("Common.Lv") +" 1";
		st2_l_level_des.txt = (string)this.buildingInfo.curLevel_description;
		
		// time
		st2_l_time.txt = KBN.Datas.getArString("ModalBuild.BuildTime") + KBN._Global.timeFormatStr( (long)this.buildingInfo.buildtime );
		
		// reqs
		st2_requirecon.SetVisible( true );
		st2_requirecon.showRequire (this.buildingInfo.requirements.ToArray());
		
		
		// Defaults before the branches: instant tip hidden, time shown, sale badge hidden and
		// placed by the instant button, and the build button blue at X1 using btnHandler.
		sc_l_instanttip.SetVisible(false);
		st2_l_time.SetVisible(true);
		sc_l_saleComp.rect.x = st2_btn_buildnow.rect.x + 2;
		sc_l_saleComp.SetVisible(false);
		
		
		bool isShowInstant = false;
		bool showOtherQueue = false;
		isShowInstant = Player.getInstance().CanBuyInstantBuildOrResearch;
		
		int _cityId = GameMain.instance().getCurCityId();
		showOtherQueue = BuildingQueueMgr.instance().first(_cityId) != null;
		
		st2_btn_build.rect.x = BTN_BUILD_X1;
		st2_l_time.rect.x = BTN_BUILD_X1;
		st2_l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFFFFFF");
		
		st2_btn_build.SetVisible(true);
		st2_btn_build.changeToBlueNew();
		st2_btn_build.OnClick = new System.Action<object>(btnHandler);
		
		isStatus_time = false;
		
		
		// Seed data supplies the sale-rate block and the instant-price multiplier dex.
		HashObject discount = building["upgradeRate"];
		
		float dex = KBN._Global.FLOAT(building["buyUpgradRateBuilding"].Value);
		
		// Discounted gem price, rounded up. dex is scaled to ten-thousandths as an integer and
		// multiplied by the cost, and 9999 is added before dividing. For a cost of 100 and dex
		// 0.855: 100 * 8550 = 855000, plus 9999 gives 864999, and dividing by 10000 gives 86.
		int tmpGemsCeil = (KBN._Global.INT32(Building.instance().getInstantBuildGem(this.buildingInfo.typeId, 1) * KBN._Global.INT32(dex*10000) + 9999)/10000);
		// The undiscounted level-1 cost, passed as the original price when a sale is shown.
		int initialPrice = KBN._Global.INT32( Building.instance().getInstantBuildGem(this.buildingInfo.typeId, 1) );
		
		st2_l_price.txt = string.Empty + tmpGemsCeil;
		st2_btn_buildnow.txt = KBN.Datas.getArString("ModalBuild.InstantBuild");
		
		if( st2_requirecon.req_ok )
		{
			// Another build is running in this city. The build button becomes a direct buy that
			// finishes the queued item with gems, and it turns grey when directbuyType is missing
			// or 0.
			if( showOtherQueue )
			{
				// The one-at-a-time error shows only when instant build is not offered.
				st2_l_error.SetVisible( !isShowInstant );
				st2_l_error.txt = KBN.Datas.getArString("ModalBuild.BuildOneAtTime");
				
				st2_l_price.SetVisible( isShowInstant );
				st2_btn_buildnow.SetVisible( isShowInstant );
				
				sc_l_saleComp.SetVisible( isShowInstant );
				
				int discountType=0;
				if(building["directbuyType"]!=null){
					discountType=KBN._Global.INT32(building["directbuyType"]);		// discount type
				}
				if(discountType==0){
					st2_btn_build.changeToGreyNew();
				}
				st2_btn_build.OnClick = new System.Action(openDirectBuy);
				
				st2_l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFB3C48");
				
				// With instant build offered, the time label shows the other build's remaining
				// time, kept current by DrawItem through isStatus_time.
				if( isShowInstant )
				{
					isStatus_time = true;
					
					if ( this.buildingInfo.otherQueueStatus != null )
					st2_l_time.txt = KBN.Datas.getArString("ModalBuild.AvaiableTime") + KBN._Global.timeFormatStrPlus( (this.buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining );
					
					resetSaleComponent(discount, initialPrice, tmpGemsCeil);
				}
				else
				{
					// Without the instant button, the build button and time label move to X2.
					st2_btn_build.rect.x = BTN_BUILD_X2;
					st2_l_time.rect.x = BTN_BUILD_X2;
					
					st2_l_time.txt = KBN._Global.timeFormatStrPlus( (long)this.buildingInfo.buildtime );

				}
			}
			else
			{
				// The queue is free: a normal build, plus an instant build with the sale-aware
				// price when the player may buy one.
				st2_l_error.SetVisible( false );
				st2_btn_buildnow.SetVisible( isShowInstant );
				
				if( isShowInstant )
				resetSaleComponent(discount, initialPrice, tmpGemsCeil);
				else
				{
					st2_l_error.SetVisible( false );
					st2_btn_buildnow.SetVisible( isShowInstant );
					st2_l_price.SetVisible( isShowInstant );
				}

			}
		}
		else
		{
			
			// Requirements are not met. If checkInstantRequire passes and instant purchase is
			// allowed, only an instant button is offered. It charges for the next level plus the
			// missing resources converted to gems.
			if( Utility.instance().checkInstantRequire(this.buildingInfo.requirements) && isShowInstant != false )
			{
				st2_btn_buildnow.SetVisible( true );
				
				st2_btn_buildnow.txt = KBN.Datas.getArString("ModalBuild.InstantUpgrade");
				st2_btn_build.SetVisible( false );
				st2_btn_build.OnClick = null;
				//calc upgrade instant gem
				st2_l_price.SetVisible( true );
				int instantCost = Building.instance().getInstantBuildGem(this.buildingInfo.typeId, (this.buildingInfo.curLevel+1));
				float requestCost = Utility.instance().calResouceToGems("b", this.buildingInfo.requirements, this.buildingInfo.curLevel, this.buildingInfo.typeId);
				
				// Each part is discounted and rounded up separately. For instantCost 200, dex 0.5
				// and requestCost 30.2: (200 * 5000 + 9999) / 10000 = 100, plus ceil(15.1) = 16,
				// gives 116. The undiscounted price passed below is 200 + 31 = 231.
				int _tempTimeCeil = (int)((KBN._Global.INT32(instantCost*KBN._Global.INT32(dex*10000) + 9999)/10000 + Mathf.Ceil(requestCost*dex)));
									
				resetSaleComponent(discount, (int)(instantCost+Mathf.Ceil(requestCost)), _tempTimeCeil);
				
				sc_l_instanttip.SetVisible( true );
				sc_l_instanttip.txt = KBN.Datas.getArString("ModalBuild.InstantDesc");
				
				st2_l_error.SetVisible( false );
				st2_l_time.SetVisible( false );
			}
			else
			{
				// hide instance build btn
				st2_l_price.SetVisible( false );
				sc_l_saleComp.SetVisible( false );
				st2_btn_buildnow.SetVisible( false );
				
				st2_l_error.SetVisible( true );
				st2_l_time.SetVisible( true );
				st2_btn_build.SetVisible( true );
				
				// Otherwise building is blocked: a grey button with no handler, the time in red at
				// X2, and the unmet-requirements error.
				st2_btn_build.changeToGreyNew();
				st2_btn_build.OnClick = null;
				
				st2_btn_build.rect.x = BTN_BUILD_X2;
				st2_l_time.rect.x = BTN_BUILD_X2;
				
				st2_l_time.txt = KBN._Global.timeFormatStrPlus( (long)this.buildingInfo.buildtime );
				st2_l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFB3C48");
		
				st2_l_error.txt = KBN.Datas.getArString("ModalBuild.ReqNotMet");
			}
		}
		
		// When a sale cut is active, its time-left label is refreshed for the new layout.
		if(sc_l_saleComp.gethasCutSale())
			sc_l_saleComp.cutTimeLeftLabel();

		// Carries out a build that waited on the queue. Once a layout finds no queued item and the
		// flag is set, the stored selection is built and the menu closes.
		if ( !showOtherQueue && isWaitingBuild ) {
			Building.instance().buildAction(
				selectBuildingInfo.typeId,
				selectBuildingInfo.curLevel,
				selectBuildingInfo.slotId);
			isWaitingBuild = false;
			close();
		}
	}
	
	/// <summary>
	/// Set only by the previous_progress_complete notification; cleared in Init and after the
	/// deferred build.
	/// </summary>
	bool isWaitingBuild = false;
	public override void setWaitingFlagTrue() { isWaitingBuild = true; }
	/// <summary>
	/// buildingInfo is the type being laid out; selectBuildingInfo is copied from it and used by
	/// the click handlers and the title.
	/// </summary>
	private Building.BuildingInfo buildingInfo;
	private Building.BuildingInfo selectBuildingInfo;
	
	/// <summary>
	/// Chooses between the sale component and the plain price label. An active building sale
	/// (isShow == 1) gives the component the original and discounted prices and the sale window.
	/// Otherwise the plain label shows the discounted price. Either one is visible only when the
	/// player may buy instant builds.
	/// </summary>
	private void resetSaleComponent(HashObject rateSale, int initialPrice, int tmpTimeceil)
	{
		bool _showInstantProcess = Player.getInstance().CanBuyInstantBuildOrResearch;
		if((rateSale != null) && 
			rateSale["building"] != null && 
			rateSale["building"]["isShow"] != null && 
			KBN._Global.INT32(rateSale["building"]["isShow"])==1){
			sc_l_saleComp.setData(initialPrice,tmpTimeceil, 
				KBN._Global.INT64(rateSale["building"]["startTime"]), 
				KBN._Global.INT64(rateSale["building"]["endTime"]), 
				1, 
				false);
			st2_l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(_showInstantProcess);
		}
		else{
			st2_l_price.SetVisible(_showInstantProcess);
			sc_l_saleComp.SetVisible(false);
			st2_l_price.txt = string.Empty + tmpTimeceil;
		}
	}
	
	/// <summary>
	/// Finishes this city's first queued item with gems, priced from its remaining time through
	/// SpeedUp and sent as a construct action.
	/// </summary>
	private void openDirectBuy() {
		QueueItem qi = BuildingQueueMgr.instance().first( GameMain.instance().getCurCityId() );
		
		int instantCost = SpeedUp.instance().getTotalGemCost((int)qi.timeRemaining);
			
		int tmp_speedAction = SpeedUp.PLAYER_ACTION_CONSTRUCT;
		Utility.instance().instantFinishPreQueue( qi, instantCost, tmp_speedAction);
	}
	
	protected override void btnHandler(object param)
	{
		// Build requests use selectBuildingInfo and close the menu immediately.
		switch(param as string)
		{
		case "back":
			nc.pop(con2);
			break;
		case "build":
			Building.instance().buildAction(
				selectBuildingInfo.typeId,
				selectBuildingInfo.curLevel,
				selectBuildingInfo.slotId);
			close();
			break;
		case "buildnow":
			// The gem cost of missing resources is added only when checkInstantRequire passes;
			// otherwise 0 is sent.
			float initRequest = 0;
			if(Utility.instance().checkInstantRequire(buildingInfo.requirements)){
				initRequest = Utility.instance().calResouceToGems
					("b", selectBuildingInfo.requirements,
						 selectBuildingInfo.curLevel, 
						 selectBuildingInfo.typeId
						 );
			}
			Building.instance().instantBuild(selectBuildingInfo.typeId, 
				selectBuildingInfo.curLevel, 
				selectBuildingInfo.slotId, initRequest);
			close();
			break;
		}

	}
	
	protected override void pushedFunc(NavigatorController nc, UIObject prevObj)
	{
		updateTitle();
	}
	
	protected override void updateTitle()
	{
		// The title follows whichever view is on top, and the tutorial step is advanced on every
		// call.
		UIObject crt_obj = nc.topUI;

		if(crt_obj == (UIObject)buildingList)
		{
			menuHead.setTitle(KBN.Datas.getArString("ModalTitle.Create_Building"));
		}
		else if(crt_obj == (UIObject)con2)
		{
			menuHead.setTitle(selectBuildingInfo.buildName);
		}
		
		KBN.FTEMgr.getInstance().showFTENext(FTEConstant.Step.BUILD_HOUSE_CLICK_BUILD);
	}
	
	protected override void menuLeft()
	{
		// Detaches the left button before returning to the list; gotoStandardBuilding sets it
		// again.
		menuHead.leftHandler = null;
		nc.pop(con2);
		
		updateTitle();
	}
	
	public override void OnPop()
	{
		// Popping the menu also returns the navigator to the list.
		menuLeft();
	}
	
	public override void OnPopOver()
	{
		buildingList.Clear();

		st2_requirecon.Clear();
		con2.ClearChild();
		// The header is destroyed here, so only Init creates a new one.
		UIObject.TryDestroy(menuHead);
		menuHead = null;

		// container should not be delete
		// if container is delete, it should call Init and Add children again
	}
	
	public override void close()
	{
		// Pops only when this menu is on top, so calling close after another menu has opened does
		// nothing.
		if( MenuMgr.getInstance().GetCurMenu() == this )
			MenuMgr.getInstance().PopMenu( string.Empty );
	}
	
	public override NavigatorController getmyNacigator()
	{
		return nc;
	}
}
