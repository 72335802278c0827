/*
 * Builds and drives the panel a building-info modal shows for one building: its description,
 * current and next-level effects, requirement list, action buttons, status and time labels, and a
 * gem price or sale countdown. Init must run first, because it makes the private RequireContent
 * copy that Draw, Update, UpdateData and Clear all use. UpdateData stores the BuildingInfo,
 * refreshes requirements, and lets showContent choose a button layout from the queue state, the
 * requirement check and whether instant buying is allowed. Prestige, city and on/off checks then
 * override that layout. Status buttons route through callStausAction by a string click parameter,
 * while salvage and demolish go through checkBuilding, a confirm dialog and a Building action
 * before returning to the main chrome.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;
using KBN;

[Serializable]
public class StandardBuildingContent : UIObject
{
	/// <summary>
	/// Holds the description, effect, image, salvage and demolish children, which showContent finds
	/// by string ID.
	/// </summary>
	public ComposedUIObj	content;
	
	public Label	l_bg1;
	public Label	l_bg2;
	
	public Button	con_btn_destroy;
	public Button	con_btn_desconstruct;
	
	public Label	con_img;
	public Label	con_title1;
	public Label	con_title2;

	public Label	l_NextLevel;
	public Label	l_Prestige;
	public Label	l_star1;
	public Label	l_star2;
	public Label	l_star3;
	
	public Label	con_tc1;
	public Label	con_tc2;
	
	/// <summary>
	/// Holds the two action buttons "btn_ac1" and "btn_ac2" and the "l_status" and "l_time" labels,
	/// looked up by ID on each refresh.
	/// </summary>
	public	ComposedUIObj	statuscon;
		
	public Button 	sc_btn1;
	public Button 	sc_btn2;

	public Label	sc_l_status;
	public Label	sc_l_time;
	public Label	sc_l_price;
	public SaleComponent sc_l_saleComp;
	public Label	sc_l_instanttip;
	
	public Label	sc_l_bg;
	public Label	sc_l_err;
	
	/// <summary>
	/// Template only: Init instantiates it into requirecon, and the panel draws and updates that
	/// copy, not this object.
	/// </summary>
	public RequireContent clone_requirecon;
	private RequireContent requirecon;
	
	public Button btnHelp;
	
	public Texture2D bgTexture;
	public Texture2D lineTexture1;
	public Texture2D lineTexture2;
	
	/// <summary>
	/// Reassigned from statuscon on every showContent call, so it is valid only after the first
	/// refresh.
	/// </summary>
	private Label l_time;
	
	/// <summary>
	/// Set by UpdateData; null until then, and showContent and showRequire skip their work while it
	/// is null.
	/// </summary>
	protected Building.BuildingInfo buildingInfo;
	/// <summary>
	/// Copied from requirecon after showRequire runs, then cleared in showContent when another
	/// upgrade is running or the building is at top level.
	/// </summary>
	protected bool		req_ok = false;
	protected string	req_res;
	
	/// <summary>
	/// Stored as a button's clickParam and matched by string equality in callStausAction, so each
	/// value must match on both sides.
	/// </summary>
	private	const string 	ACTION_CANCEL = "cancel";
	private	const string	ACTION_INSTANTBUILD = "instand_build";
	private const string 	ACTION_UPGRADE = "upgrade";
	private	const string	ACTION_SPEEDUP = "speed_up";
	private	const string	ACTION_BUILD = "build";
	private const string	ACTION_PRESTIGE = "prestige";
	
	/// <summary>
	/// Set by setWaitingFlagTrue; when a refresh finds the city's build queue empty, showContent
	/// starts an upgrade and clears this flag.
	/// </summary>
	private bool isWaitingBuild = false;
	public UIRotation rotation;
	
	/// <summary>
	/// Layout numbers for the "next level" number and the one to three prestige stars placed to its
	/// left.
	/// </summary>
	private	static int NEXTLEVEL_X = 25;
	private static int STAR_WIDTH = 25;
	private static int STAR_OFFSET = 14;
	
	/// <summary>
	/// X position for btn1 when it shares the row with btn2 (X1) or stands alone (X2).
	/// </summary>
	public int BTN_BUILD_X1 = 140;
	public int BTN_BUILD_X2 = 420;
	
	/// <summary>
	/// When true, Init overrides the status labels' widths and positions with fixed values.
	/// </summary>
	public bool Adjust_Rect = true;
	
	private	float	resourceToGems = 0.0f;	//the of resourceToGems multiple
	
	//--------------------for Sale Component
	private KBN.Payment.PaymentElement _PayItem = null;
	private int _CurPrice	= 0;
	//--------------------for Sale Count down
	private bool isStatus_time = false;
	
	/// <summary>
	/// Wraps a System.Action as an ICallable so checkBuilding can run realDestory or
	/// realDesconstruct after its checks; Call ignores its arguments and returns null.
	/// </summary>
	private class ActionCallable : ICallable
	{
		private System.Action action;
		
		public ActionCallable(System.Action action)
		{
			this.action = action;
		}
		
		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
	
	//if any button in this building info modal
	//is a special one, which should not be destoryed by any 
	//means, we call this function 
	public override void HideDestroyAndDeconstructBtn()
	{
		con_btn_destroy.SetVisible(false);
		con_btn_desconstruct.SetVisible(false);
	}
	
	/// <summary>
	/// Draws all children inside a GUI group at rect, so their rects are relative to this panel. It
	/// also refreshes time texts every frame before drawing, so countdowns tick without a new
	/// UpdateData.
	/// </summary>
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		DrawBackground();
		// Unity's implicit bool on the object; both background labels are drawn only when l_bg1 is
		// assigned.
		if(l_bg1)
		{
			l_bg1.Draw();
			l_bg2.Draw();
		}
		content.Draw();
		btnHelp.Draw();
		
		// Only a non-negative remaining time is formatted, so a finished or invalid entry keeps
		// the last text shown.
		if(buildingInfo != null && buildingInfo.queueStatus != null && (buildingInfo.queueStatus as BuildingQueueMgr.QueueElement).timeRemaining >= 0)
			sc_l_time.txt	= KBN._Global.timeFormatStrPlus((buildingInfo.queueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
		if(isStatus_time && buildingInfo != null && buildingInfo.otherQueueStatus != null)
			sc_l_status.txt = KBN.Datas.getArString("ModalBuild.AvailableTime")+KBN._Global.timeFormatStrPlus((buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
		
		sc_l_err.Draw();
		sc_l_instanttip.Draw();
		statuscon.Draw();
		requirecon.Draw();
		
		sc_l_saleComp.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	/// <summary>
	/// Resets and lays out the children. Run it before UpdateData or Draw, since it creates
	/// requirecon; each call instantiates a fresh copy, and Clear destroys that copy.
	/// </summary>
	public override void Init()
	{
		content.Init();
		content.show = true;
		
		statuscon.Init();
		statuscon.show = true;
		
		
		if(Adjust_Rect)
		{
			statuscon.rect.x = 0.0f;
			
			sc_l_status.rect.width	= 400.0f;
			sc_l_time.rect.width	= 500.0f;
			sc_l_price.rect.width	= 250.0f;
			
			sc_l_err.rect.width = 373.7f;
			sc_l_err.rect.height = 106;
			// The error and instant-tip labels sit 11.7 units below the top of the status
			// container, so they overlap the button row.
			sc_l_err.rect.y		= statuscon.rect.y + 11.7f;
			sc_l_err.mystyle.padding.right = 10;
			sc_l_instanttip.rect.y = statuscon.rect.y + 11.7f;
		}
		
		// Fixed vertical offset of the whole panel, applied after the rect adjustments above.
		this.rect.y = 150;
		
		requirecon = (RequireContent)Instantiate(clone_requirecon);
		requirecon.Init();

		sc_l_saleComp.Init();
		
		//---- show or hide
		con_tc1.SetVisible(false);
		con_title1.SetVisible(false);
		
		con_btn_destroy.txt		= Datas.getArString("Common.Salvage_Button");
		con_btn_desconstruct.txt	= Datas.getArString("Common.Demolish_Button");
		sc_l_price.mystyle.clipping = TextClipping.Overflow;
		
		// The three stars use the same icon and start hidden; SetPrestigeRelativeComponent shows
		// between zero and three of them.
		l_star1.mystyle.normal.background = TextureMgr.instance().LoadTexture ("icon_quest_recommend",TextureType.ICON);
		l_star2.mystyle.normal.background = TextureMgr.instance().LoadTexture ("icon_quest_recommend",TextureType.ICON);
		l_star3.mystyle.normal.background = TextureMgr.instance().LoadTexture ("icon_quest_recommend",TextureType.ICON);
		
		l_star1.SetVisible(false);
		l_star2.SetVisible(false);
		l_star3.SetVisible(false);
		
		
		sc_l_price.SetFont( FontSize.Normal, FontType.Num );
		sc_l_price.SetNormalTxtColor( FontColor.BrownDK );
		sc_l_time.SetFont( FontSize.Normal, FontType.Num );
		sc_l_time.SetNormalTxtColor( FontColor.BrownDK );		
		isWaitingBuild = false;
	}
	
	public override void UpdateData(object param)
	{
		UpdateData( param, true );
	}

	/// <summary>
	/// The order matters: showRequire fills requirecon first, so its req_ok is current when copied,
	/// and showContent then reads req_ok to set button visibility.
	/// </summary>
	public override void UpdateData(object param, bool requireAutoSize)
	{
		buildingInfo = param as Building.BuildingInfo;		
		
		//show requirements
		showRequire(requireAutoSize);
		req_ok = requirecon.req_ok;
		showContent();
		btnHelp.visible = HasHelp();
	}
	
	/// <summary>
	/// Building types 15, 16 and 17 get no in-game help button; every other type does.
	/// </summary>
	private bool HasHelp()
	{
		return buildingInfo.typeId!=16 && buildingInfo.typeId!=17 && buildingInfo.typeId!=15;
	}

	/// <summary>
	/// Per-frame tick; the sale component advances only while a sale countdown is active.
	/// </summary>
	public override void Update()
	{
		requirecon.Update();
		if(sc_l_saleComp != null  && sc_l_saleComp.gethasCutSale())
			sc_l_saleComp.Update();
	}
	
	
	/// <summary>
	/// Sets size, content area and default button texts on the shared confirm dialog from MenuMgr,
	/// then pushes it. Returning the same instance lets callers change its buttons after the push,
	/// as the cancel action does.
	/// </summary>
	protected override ConfirmDialog	PushCustomDialog(String content, String title, System.Action<object> okFun, System.Action<object> cancelFun)
	{
		ConfirmDialog dialog	= MenuMgr.getInstance().getConfirmDialog();
		
		dialog.setLayout(600, 320);
		dialog.setContentRect(70, 75, 0, 140);
		dialog.setDefaultButtonText();
		
		MenuMgr.getInstance().PushConfirmDialog(content, title, okFun, cancelFun);
		return dialog;
	}
	
	/// <summary>
	/// Rebuilds the layout in a fixed order: default visibility from req_ok, then one of four
	/// branches (queued, busy queue, free queue, requirements unmet). Salvage and demolish
	/// placement, the auto-upgrade check and the prestige overrides follow.
	/// </summary>
	protected override void showContent()
	{
		if(buildingInfo == null)
			return;
		
		// The castle (slot 0) places the requirement list lower, at 422 instead of 360.
		if(buildingInfo.slotId == 0)//castle
		{
			requirecon.rect.y = 422;
		}
		else
		{
			requirecon.rect.y = 360;
		}
		
		Label l = null;
		
		//update description:
		l = content.getChildByID("l_description") as Label;
		l.txt = buildingInfo.description;
		//update effect content:
		l = content.getChildByID("l_content1") as Label;
		l.txt = buildingInfo.curLevel_description;
		l = content.getChildByID("l_content2") as Label;
		l.txt = buildingInfo.nextLevel_description;
		//update building image:
		l = content.getChildByID("img_building") as Label;
		l.useTile = true;
		l.tile = TextureMgr.instance().BuildingSpt().GetTile( buildingInfo.buildingTexturePath );
		//update status button:
		Button btn1 = null;
		Button btn2 = null;
		
		btn1 = statuscon.getChildByID("btn_ac1") as Button;
		btn2 = statuscon.getChildByID("btn_ac2") as Button;
		
		btn2.changeToGreenNew();
		
		// Both status buttons call callStausAction, which acts on each button's clickParam; some
		// branches below replace btn1's handler.
		btn1.OnClick = new System.Action<object>(callStausAction);
		btn2.OnClick = new System.Action<object>(callStausAction);
		
		Label l_status = statuscon.getChildByID("l_status") as Label;
		l_time = statuscon.getChildByID("l_time") as Label;
		
		bool    availble;
		bool    hasInstant;
		
		hasInstant = Player.getInstance().CanBuyInstantBuildOrResearch;
		
		int curCityId = GameMain.instance().getCurCityId();
		// True when the current city's build queue already has an entry, meaning another building
		// is in progress.
		availble = BuildingQueueMgr.instance().first(curCityId) != null;
		
		// Example: with requirements met but another upgrade running, req_ok becomes false, so
		// both buttons, the time, price and status labels start hidden.
		req_ok = req_ok && buildingInfo.isOtherUpgrade == false && !buildingInfo.isTopLevel;
		
		btn1.SetVisible( req_ok );
		btn2.SetVisible( req_ok );
		l_time.SetVisible( req_ok );
		sc_l_price.SetVisible( req_ok );
		sc_l_status.SetVisible( req_ok );
		
		
		bool show_desconstuct = true;
		sc_l_err.SetVisible( false );
		sc_l_bg.SetVisible( false );
		sc_l_instanttip.SetVisible( false );
		con_title2.SetVisible( !buildingInfo.isTopLevel );
		if(l_bg1)
			l_bg1.SetVisible( !buildingInfo.isTopLevel );
		
		// Example: at level 5 this reads "Next Level 6"; SetPrestigeRelativeComponent later
		// replaces it with the bare title and puts the number in l_NextLevel.
		con_title2.txt	= KBN.Datas.getArString("BuildingModal.NextLevel")+" " + (buildingInfo.curLevel+ 1);
		
		btn1.changeToBlueNew();
		btn1.rect.x = BTN_BUILD_X1;
		
		isStatus_time = false;
		
		sc_l_price.rect.x = btn2.rect.x;
		
		//---显示倒数时间使用
		sc_l_saleComp.rect.x = btn2.rect.x +2;
		sc_l_saleComp.SetVisible(false);
		
		// Reset to white, since several branches below switch this label to red.
		l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFFFFFF");
		HashObject seed = GameMain.instance().getSeed();
		// Gem price multiplier from the seed; below it is scaled by 10000 and truncated to an
		// integer before use.
		float buyUpgradRateBuilding = KBN._Global.FLOAT(seed["buyUpgradRateBuilding"].Value);
		HashObject upgradeRateList = seed["upgradeRate"];
		// This building is itself queued: btn1 cancels it and btn2 opens the speed-up menu for the
		// city's first queue item.
		if(buildingInfo.queueStatus != null)
		{	//queueStatus
			if(buildingInfo.isDestorying)
				l_status.txt = KBN.Datas.getArString("ModalBuild.ST_Destorying");
			else
				l_status.txt = KBN.Datas.getArString("ModalBuild.ST_Upgrading");
			btn1.SetVisible(true);
		
			btn1.clickParam = ACTION_CANCEL;
			btn1.txt	= KBN.Datas.getArString("Common.Cancel");
			
			btn2.clickParam = ACTION_SPEEDUP;
			btn2.txt = KBN.Datas.getArString("Common.Speedup");
			
			sc_l_status.rect.x = btn1.rect.x;
			
			sc_l_time.rect.x = btn2.rect.x;
			
			l_status.SetVisible(true);
			l_time.SetVisible(true);
			btn1.SetVisible(true);
			btn2.SetVisible(true);
			sc_l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(false);
		}
		else if(!buildingInfo.isTopLevel)
		{
			if(requirecon.req_ok)
			{
				btn1.txt	= KBN.Datas.getArString("ModalBuild.ManualUpgrade");
				// Another building is queued. btn1 now calls openDirectBuy to finish that item
				// with gems; it is only greyed in look when the seed's directbuyType is missing or
				// 0.
				if(availble)
				{
					sc_l_err.SetVisible(!hasInstant);
					btn1.SetVisible(true);
					l_time.SetVisible(!hasInstant);
					sc_l_status.SetVisible(hasInstant);
					btn2.SetVisible(hasInstant);
					sc_l_price.SetVisible(hasInstant);
					int directbuyType = 0;
					if(seed["directbuyType"] != null)
						directbuyType = KBN._Global.INT32(seed["directbuyType"]);
					if( directbuyType == 0 )
						btn1.changeToGreyNew();
					btn1.OnClick	= new System.Action(openDirectBuy);
					l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFB3C48");
					// Instant build bypasses the queue: btn2 buys it, and sc_l_status shows when
					// the queue frees up.
					if(hasInstant)
					{
						btn1.rect.x = BTN_BUILD_X1;
						btn2.clickParam = ACTION_INSTANTBUILD;
						btn2.txt = KBN.Datas.getArString("ModalBuild.InstantBuild");
						sc_l_status.rect.x = btn1.rect.x;
						
						isStatus_time = true;
						if(buildingInfo.otherQueueStatus != null)
							sc_l_status.txt = KBN.Datas.getArString("ModalBuild.AvaiableTime")+KBN._Global.timeFormatStrPlus((buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
						// Rounds the discounted gem cost up. Example: base 333, rate 0.75 gives
						// 7500; 333*7500+9999 = 2507499, and 2507499/10000 = 250, the ceiling of
						// 249.75.
						int gem = (KBN._Global.INT32(Building.instance().getInstantBuildGem(buildingInfo.typeId,buildingInfo.curLevel+1) * KBN._Global.INT32(buyUpgradRateBuilding*10000.0f)+9999)) / 10000;
						int originalGem = KBN._Global.INT32(Building.instance().getInstantBuildGem(buildingInfo.typeId,buildingInfo.curLevel+1));
						// A sale shows only when seed upgradeRate.building.isShow equals 1; then
						// the sale component shows original and discounted prices with start and
						// end times instead of the plain price label.
						if(upgradeRateList != null && upgradeRateList["building"] != null && upgradeRateList["building"]["isShow"] != null && KBN._Global.INT32(upgradeRateList["building"]["isShow"]) == 1)
						{
							sc_l_saleComp.setData (originalGem,gem,KBN._Global.INT64(upgradeRateList["building"]["startTime"]),KBN._Global.INT64(upgradeRateList["building"]["endTime"]),1,false);//1 building 2 research 3 train 4 recuriment 0 普通价格 表示没有促销优惠
							sc_l_price.SetVisible(false);
							sc_l_saleComp.SetVisible(hasInstant);
						}
						else
						{
							sc_l_price.SetVisible(hasInstant);
							sc_l_saleComp.SetVisible(false);
							sc_l_price.txt = ""+gem;
						}
					}
					else
					{
						// Without instant buying, btn1 stands alone at X2, with the build time in
						// red and a one-at-a-time message.
						btn1.rect.x = BTN_BUILD_X2;
						l_time.rect.x = BTN_BUILD_X2;

						l_time.txt	= KBN._Global.timeFormatStrPlus( (long)buildingInfo.buildtime );
						sc_l_err.txt = KBN.Datas.getArString("ModalBuild.BuildOneAtTime");
					}
				}
				else
				{
					sc_l_err.SetVisible(false);
					sc_l_instanttip.SetVisible( false );
					btn2.SetVisible(false);
					btn2.clickParam = ACTION_INSTANTBUILD;
					btn2.txt	= KBN.Datas.getArString("ModalBuild.InstantBuild");
					
					btn1.rect.x = BTN_BUILD_X1;
					btn1.clickParam = ACTION_UPGRADE;
					
					l_time.txt	= KBN.Datas.getArString("ModalBuild.BuildTime") + KBN._Global.timeFormatStrPlus( (long)buildingInfo.buildtime );
					sc_l_time.rect.x = btn1.rect.x - 4;
					
					sc_l_status.txt = "";

					if(hasInstant)
						btn2.SetVisible(true);
					
					//SaleComponent
					int gem_new = (KBN._Global.INT32(Building.instance().getInstantBuildGem(buildingInfo.typeId,buildingInfo.curLevel+1) * KBN._Global.INT32(buyUpgradRateBuilding*10000.0f)+9999)) / 10000;
					int originalGem_new = KBN._Global.INT32(Building.instance().getInstantBuildGem(buildingInfo.typeId,buildingInfo.curLevel+1));
					if(upgradeRateList != null && upgradeRateList["building"] != null && upgradeRateList["building"]["isShow"] != null && KBN._Global.INT32(upgradeRateList["building"]["isShow"]) == 1)
					{
						sc_l_saleComp.setData( originalGem_new,gem_new,KBN._Global.INT64(upgradeRateList["building"]["startTime"]),KBN._Global.INT64(upgradeRateList["building"]["endTime"]),1,false);//1 building 2 research 3 train 4 recuriment 0 普通价格 表示没有促销优惠
						sc_l_price.SetVisible(false);
						sc_l_saleComp.SetVisible(hasInstant);
					}
					else
					{
						sc_l_price.SetVisible(hasInstant);
						sc_l_saleComp.SetVisible(false);
						sc_l_price.txt = ""+gem_new;
					}
				}
			}
			else
			{
				// Requirements are unmet, but when they can be covered instantly and instant
				// buying is allowed, btn2 pays gems for the missing resources as well.
				if( Utility.instance().checkInstantRequire(buildingInfo.requirements) && hasInstant )
				{
					btn2.SetVisible(true);
					btn2.clickParam = ACTION_INSTANTBUILD;
					btn2.txt	= KBN.Datas.getArString("ModalBuild.InstantUpgrade");
					btn1.SetVisible(false);
					//analog the grey button 
					btn1.changeToGreyNew();
					btn1.OnClick = null;
					sc_l_price.SetVisible(true);
					
					int instantBuildGem = Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel+1 );
					float gem = Utility.instance().calResouceToGems("b", buildingInfo.requirements, buildingInfo.curLevel, buildingInfo.typeId);
					// Adds the rounded discounted build cost to the rate-scaled resource cost.
					// Example: base 100, resource gems 40.2, rate 0.5 gives 50 + ceil(20.1) = 71,
					// while the sale's original price is 100 + ceil(40.2) = 141.
					int price = (KBN._Global.INT32(instantBuildGem * KBN._Global.INT32(buyUpgradRateBuilding*10000.0f)+9999)) / 10000 + (int)Mathf.Ceil(gem * KBN._Global.FLOAT(seed["buyUpgradRateBuilding"].Value));
					
					if(upgradeRateList != null && upgradeRateList["building"] != null && upgradeRateList["building"]["isShow"] != null && KBN._Global.INT32(upgradeRateList["building"]["isShow"]) == 1)
					{
						sc_l_saleComp.setData( instantBuildGem+(int)Mathf.Ceil(gem) ,price,KBN._Global.INT64(upgradeRateList["building"]["startTime"]),KBN._Global.INT64(upgradeRateList["building"]["endTime"]),1,false);//1 building 2 research 3 train 4 recuriment 0 普通价格 表示没有促销优惠
						sc_l_saleComp.SetVisible(hasInstant);
						sc_l_price.SetVisible(false);
					}
					else
					{
						sc_l_price.SetVisible(hasInstant);
						sc_l_saleComp.SetVisible(false);						
						sc_l_price.txt = "" + price;
					}

					sc_l_instanttip.SetVisible( true );
					sc_l_instanttip.txt	= KBN.Datas.getArString("ModalBuild.InstantDesc");
				}
				else
				{					
					// Nothing can be bought: btn1 is shown grey at X2 with no click handler, and
					// the error label says requirements are not met.
					btn1.rect.x = l_time.rect.x = BTN_BUILD_X2;
					btn1.txt	= KBN.Datas.getArString("ModalBuild.ManualUpgrade");
					sc_l_price.SetVisible(false);
					sc_l_saleComp.SetVisible(false);
					btn2.SetVisible(false);
					sc_l_err.SetVisible(true);
					sc_l_err.txt	= KBN.Datas.getArString("ModalBuild.ReqNotMet");
					l_time.SetVisible(true);
					l_time.txt	= KBN._Global.timeFormatStrPlus((long)buildingInfo.buildtime);
					l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFB3C48");
					
					btn1.SetVisible(true);
					btn1.changeToGreyNew();
					btn1.OnClick = null;
				}
			}
			
		}
		//destroy & desconstruct:
		bool buttonVisiable = buildingInfo.canbeDestoryed && !buildingInfo.isOtherUpgrade && buildingInfo.queueStatus == null;
		show_desconstuct = buttonVisiable;
		btn1 = content.getChildByID("btn_destroy") as Button;
		btn1.OnClick = new System.Action<object>(callDestory);
		btn1.SetVisible(buttonVisiable);
		
		btn1 = content.getChildByID("btn_deconstruct") as Button;
		btn1.OnClick = new System.Action<object>(callDesconstruct);		
		btn1.SetVisible(buttonVisiable && buildingInfo.curLevel > 1);
		
		if(sc_l_saleComp.gethasCutSale()) sc_l_saleComp.cutTimeLeftLabel();
		
		if(buildingInfo.isTopLevel)//top lv
		{
			con_btn_destroy.rect.y = con_btn_desconstruct.rect.y = 250;
			sc_l_bg.SetVisible( false );
			sc_l_err.SetVisible( false );
			sc_l_instanttip.SetVisible( false );
		}
		else
		{
			// Outside top level, the two buttons sit 20 units below the bottom of the requirement
			// list.
			con_btn_destroy.rect.y = con_btn_desconstruct.rect.y = requirecon.rect.y + requirecon.rect.height + 20;
		}
		
		//Help btn:
		btnHelp.OnClick = new System.Action(OpenInGameHelp);
		
		// Finishes a wait set by setWaitingFlagTrue: once the city queue is empty, the upgrade
		// starts without another click.
		if(!availble && isWaitingBuild)
		{
			this.callStausAction(ACTION_UPGRADE);
			isWaitingBuild = false;
		}
		
		//Prestige System
		this.SetPrestigeRelativeComponent();
		
		// Prestige on/off and city checks may grey the action buttons, but only when this building
		// is not queued.
		if(buildingInfo.queueStatus == null)
		{
			this.CheckPrestigeOnOff();
			this.CheckCitySwitch();
		}
	}

	public override void OpenInGameHelp()
	{
		InGameHelpSetting	igHelpSet  = new InGameHelpSetting();
		igHelpSet.type = "building";
		igHelpSet.key = buildingInfo.typeId+"";
		igHelpSet.name = buildingInfo.buildName;
	
		MenuMgr.getInstance().PushMenu("InGameHelp", igHelpSet,"trans_horiz");
	}
	
	public override void setWaitingFlagTrue()
	{
		isWaitingBuild = true;
	}
	
	protected override void showRequire()
	{
		showRequire(false);
	}
	
	protected override void showRequire(bool autoSize)
	{
		if(buildingInfo != null)
		{
			requirecon.SetVisible(!buildingInfo.isTopLevel);
			requirecon.showRequire(buildingInfo.requirements.ToArray(), autoSize);
		}
	}
	
	private void openDirectBuy()
	{
		// Bound to btn1 only when showContent found a queue entry. It prices the first queued
		// item's remaining time in gems and finishes it.
		QueueItem q = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
		int gem = SpeedUp.instance().getTotalGemCost((int)q.timeRemaining);
		Utility.instance().instantFinishPreQueue(q,gem,SpeedUp.PLAYER_ACTION_CONSTRUCT);
	}
	
	public override void callDestory(object param)
	{
		// Type 1 selects the salvage error text in checkBuilding; on success the confirm dialog
		// runs confirm_Destory.
		checkBuilding(1, new ActionCallable(realDestory) );
	}
	protected override void realDestory()
	{
		PushCustomDialog( Datas.getArString("ModalBuild.Confirm_Destory"), String.Empty, (obj) => confirm_Destory(), null );
	}
	protected override void confirm_Destory()
	{
		Building.instance().deleteAction(buildingInfo.typeId,buildingInfo.curLevel, buildingInfo.slotId);
		toMainChrome();
	}
	
	public override void callDesconstruct(object param)
	{
		// Demolishing needs item 9. With none, an error with a Buy button is shown that opens the
		// inventory, and the current menu is popped.
		if(MyItems.instance().countForItem(9) == 0)
		{
			ErrorMgr.instance().PushError ( "",KBN.Datas.getArString("ModalBuildDemolish.DestroyDesc"),true,KBN.Datas.getArString("Common.Buy"),new System.Action(call_getmore) );
			MenuMgr.getInstance().PopMenu("");
		}
		else
			checkBuilding(2, new ActionCallable(realDesconstruct) );
	}
	protected override void realDesconstruct()
	{
		PushCustomDialog( Datas.getArString("ModalBuild.Confirm_Demolish"), String.Empty, (obj) => confirm_Desconstruct(), null );
	}
	protected override void confirm_Desconstruct()
	{
		Building.instance().destructAction(buildingInfo.slotId);
		toMainChrome();
	}
	
	/// <summary>
	/// Blocks the action when this building is queued or its city's queue has any entry, with a
	/// message chosen by type. Type 19 is refused without a message, type 8 is refused while the
	/// player is in an alliance, and type 12 and any other type pass and run the callback.
	/// </summary>
	protected override void checkBuilding(int type, ICallable callback)
	{
		bool	isAvaiable	= true;
		
		if(buildingInfo.queueStatus != null || BuildingQueueMgr.instance().first(buildingInfo.cityId) != null )	//upgrading or in queue
		{
			if(type == 2)
				ErrorMgr.instance().PushError ( "",KBN.Datas.getArString("ModalBuildDemolish.CannotDetroyWithOthers") );
			else
				ErrorMgr.instance().PushError ( "",KBN.Datas.getArString("DeconstructBuilding.DeconstructInvalid") );
		}
		else
		{
			switch ( buildingInfo.typeId )
			{
				case 19:
					isAvaiable = false;
					break;
				
				case 12:
					break;
					
				case 8:
					if(Alliance.getInstance().hasAllianceInSeed())
					{
						isAvaiable = false;
						ErrorMgr.instance().PushError ( "",KBN.Datas.getArString("ModalBuildDemolish.EmbassyWithAlliance") );
					}
					break;
			}
			
			if(isAvaiable && callback != null)
				callback.Call(new object[0]);
		}
	}
	protected override void call_getmore()
	{
		Hashtable	hash		= new Hashtable();
		hash["selectedTab"]		= 0;
		hash["selectedList"]	= 0;
		MenuMgr.getInstance().PushMenu( "InventoryMenu", hash );
	}
	
	/// <summary>
	/// Dispatches on the button's clickParam string; a param that matches no action does nothing.
	/// </summary>
	public override void callStausAction(object param)
	{
		HashObject seed = GameMain.instance().getSeed();
		if((param as string) == ACTION_CANCEL)
		{
			ConfirmDialog dialog	= PushCustomDialog( Datas.getArString("ModalBuild.Confirm_Cancel"), String.Empty, (obj) => confirm_cancel(), null );
			dialog.setButtonText( Datas.getArString("Common.Confirm"), Datas.getArString("Common.Close") );
			dialog.setCurNotificationType(1);
		}
		else if((param as string) == ACTION_INSTANTBUILD)
		{
			// A castle at level 4 while beginner protection has not expired first asks for
			// confirmation. Confirming pops the menu and then buys the instant upgrade.
			if (buildingInfo.slotId == 0 && buildingInfo.curLevel == 4 && KBN._Global.INT64 (seed["player"]["beginnerProtectionExpireUnixTime"]) > KBN.GameMain.unixtime ()) {
				PushCustomDialog (KBN.Datas.getArString ("ModalBuild.CastleUpgrade"),
				                    string.Empty,
				                    (obj) => {
					MenuMgr.getInstance ().PopMenu (string.Empty);
					realInstantUpgrade ();
				}, null);
				} else {
					realInstantUpgrade ();
				}		
		}
		else if((param as string) == ACTION_UPGRADE)
		{
			// Same castle-level-4 protection check; here confirming starts the normal upgrade
			// without popping the menu first.
			if (buildingInfo.slotId == 0 && buildingInfo.curLevel == 4 && KBN._Global.INT64 (seed["player"]["beginnerProtectionExpireUnixTime"]) > KBN.GameMain.unixtime ()) {
				  PushCustomDialog (KBN.Datas.getArString ("ModalBuild.CastleUpgrade"), 
					                                   string.Empty, (obj) => realUpgrade(),
					                                   null);
			}
			else {
						realUpgrade ();
			}
		}
		else if((param as string) == ACTION_SPEEDUP)
		{
			MenuMgr.getInstance().PushMenu("SpeedUpMenu", BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()), "trans_zoomComp");
		}
		else if((param as string) == ACTION_BUILD)
		{
			Building.instance().buildAction(buildingInfo.typeId,buildingInfo.curLevel,buildingInfo.slotId);
			toMainChrome();	
		} 
		else if((param as string) == ACTION_PRESTIGE)
		{
			MenuMgr.getInstance().PushMenu("PrestigeConfirmMenu",buildingInfo,"trans_zoomComp");
		}
	}
	protected override void confirm_cancel()
	{
		Building.instance().cancelAction(buildingInfo.curLevel,buildingInfo.slotId);
		toMainChrome();
	}
	protected override void realUpgrade()
	{
		Building.instance().upgradeAction(buildingInfo.typeId,buildingInfo.curLevel,buildingInfo.slotId);
		toMainChrome();
	}
	/// <summary>
	/// Adds gems for missing resources only when checkInstantRequire passes, otherwise it sends 0.
	/// Unlike realUpgrade, it does not switch to the main chrome.
	/// </summary>
	protected override void realInstantUpgrade()
	{
		float	gem	= 0;
		if(Utility.instance().checkInstantRequire(buildingInfo.requirements))
		{
			gem = Utility.instance().calResouceToGems("b", buildingInfo.requirements, buildingInfo.curLevel, buildingInfo.typeId);
		}	
		Building.instance().instantBuild(buildingInfo.typeId,buildingInfo.curLevel, buildingInfo.slotId, gem);
	}
	
	public override void DrawBackground()
	{
	}
	
	public override void toMainChrome()
	{
		MenuMgr.getInstance().SwitchMenu("MainChrom", null);
	}
	
	/// <summary>
	/// Destroys the RequireContent copy made in Init; Init must run again before this panel is
	/// drawn or updated.
	/// </summary>
	public override void Clear()
	{	
		requirecon.Clear();
		TryDestroy(requirecon);
		requirecon = null;
	}
	
	/// <summary>
	/// Reads prestige data for the next level (curLevel+1): the star count and the real level
	/// shown. The isPrestige check uses the current level. A prestige level swaps the upgrade
	/// layout for a single Prestige button; a normal level places stars beside the next-level
	/// number.
	/// </summary>
	private void SetPrestigeRelativeComponent()
	{
		HashObject prestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildingInfo.typeId,buildingInfo.curLevel+1);
		int prestigeStarsNum = KBN._Global.INT32(prestigeData["prestige"]);
		int realBuildingLv = KBN._Global.INT32(prestigeData["level"]);
		bool isPrestige = KBN.GameMain.GdsManager.GetGds<GDS_Building>().isPrestigeLevel(buildingInfo.typeId,buildingInfo.curLevel);
		
		Button btn1 		= statuscon.getChildByID("btn_ac1") as Button;
		Button btn2		= statuscon.getChildByID("btn_ac2") as Button;
        
		if(isPrestige)//Prestige Level
		{
			Label con2		= content.getChildByID("l_content2") as Label;
			string prestigeStr	= KBN.Datas.getArString("Prestige.BuildingModalDesc");
			prestigeStr	= prestigeStr.Replace("{0}",buildingInfo.buildName);
			con2.txt = prestigeStr;
			
			sc_l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(false);
			sc_l_instanttip.SetVisible( false );
			
			con_title2.SetVisible(false);
			l_NextLevel.SetVisible(false);
			
			l_star1.SetVisible(false);
			l_star2.SetVisible(false);
			l_star3.SetVisible(false);
			
			l_Prestige.SetVisible(true);
			
			if(buildingInfo.queueStatus == null)
			{
				btn1.OnClick = new System.Action<object>(callStausAction);
				btn1.clickParam = ACTION_PRESTIGE;
				
				btn1.rect.x = BTN_BUILD_X2;
				btn1.SetVisible(true);
				btn2.SetVisible(false);
				btn1.txt = KBN.Datas.getArString("Common.PrestigeBtn");
				sc_l_time.rect.x = btn1.rect.x;
				sc_l_time.mystyle.normal.textColor = KBN._Global.ARGB("0xFFFFFFFF");
				
				// While another upgrade with a positive build time runs, the Prestige button is
				// grey and the status label replaces the time.
				if(buildingInfo.isOtherUpgrade && buildingInfo.buildtime > 0)
				{
					sc_l_time.SetVisible(false);
					sc_l_status.SetVisible(true);
					sc_l_status.rect.x = btn1.rect.x;
					btn1.changeToGreyNew();
				}
				else
				{
					sc_l_time.SetVisible(true);
					sc_l_status.SetVisible(false);
					if( requirecon.req_ok ) 
						btn1.changeToBlueNew();
					else
						btn1.changeToGreyNew();	
				}
			}
			else
			{
				btn1.changeToBlueNew();
				btn2.changeToGreenNew();
			}
		}
		else//Normal Level
		{
			l_Prestige.SetVisible(false);
			
			con_title2.SetVisible(!buildingInfo.isTopLevel);
			l_NextLevel.SetVisible(!buildingInfo.isTopLevel);
			
			if(!buildingInfo.isTopLevel)
			{
				l_star1.SetVisible(prestigeStarsNum >= 1);
				l_star2.SetVisible(prestigeStarsNum >= 2);
				l_star3.SetVisible(prestigeStarsNum >= 3);

				if(prestigeStarsNum >= 1) 
				{
					// Integer arithmetic. Example: two stars gives 25 + (25 + 14 + 5)/2 - 5 = 42;
					// the stars then step left from the text centre by 5 plus their width, then 14
					// each.
					l_NextLevel.rect.x = NEXTLEVEL_X+ (STAR_WIDTH+(prestigeStarsNum-1)*STAR_OFFSET+5)/2 - 5;
					int w_next = l_NextLevel.GetWidth();
					int center = (int)(l_NextLevel.rect.x+l_NextLevel.rect.width/2-w_next/2);
					
					l_star1.rect.x = center-l_star1.rect.width-5;
					l_star2.rect.x = l_star1.rect.x - STAR_OFFSET;
					l_star3.rect.x = l_star2.rect.x - STAR_OFFSET;
				}
				else l_NextLevel.rect.x = NEXTLEVEL_X;
			}
			else
			{
				l_star1.SetVisible(false);
				l_star2.SetVisible(false);
				l_star3.SetVisible(false);
			}
		}
		
		if(l_bg1)
			l_bg1.SetVisible( !buildingInfo.isTopLevel );
		
		l_Prestige.txt = KBN.Datas.getArString("Common.Prestige");
		con_title2.txt	= KBN.Datas.getArString("BuildingModal.NextLevel");
		l_NextLevel.txt = realBuildingLv.ToString();
	}
	public override void CheckPrestigeOnOff()
	{
		Button btn1		= statuscon.getChildByID("btn_ac1") as Button;
		Button btn2		= statuscon.getChildByID("btn_ac2") as Button;
		// Applies when prestige is switched off and the building is at or above its first prestige
		// level, which must be non-zero: both buttons go grey and the next-level text becomes
		// "coming soon".
		if(GameMain.instance().getPrestigeOnOff() == 0 && buildingInfo.curLevel >= KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeLevel(buildingInfo.typeId,1) && KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeLevel(buildingInfo.typeId,1) != 0)
		{
			btn1.changeToGreyNew();
			btn2.changeToGreyNew();
			
			Label con2		= content.getChildByID("l_content2") as Label;
			con2.txt = KBN.Datas.getArString("Prestige.ComingSoon");
		}
	}
	public override void CheckCitySwitch()
	{
		Button btn1		= statuscon.getChildByID("btn_ac1") as Button;
		Button btn2		= statuscon.getChildByID("btn_ac2") as Button;
		int myCityOrder = GameMain.instance().getCurCityOrder();
		// Greys both buttons when the next level cannot be built in a city at the current city
		// order.
		if(!Building.instance().CanBuildInThisCity(buildingInfo.typeId, buildingInfo.curLevel + 1, myCityOrder))
		{
			btn1.changeToGreyNew();
			btn2.changeToGreyNew();
		}
	}
}
