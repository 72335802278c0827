/*
 * Shows a PVE boss level's details in an IMGUI menu: name, might, level, stars, score, rewards,
 * energy cost and the march or attack state. OnPush passes its HashObject to UpdateBossMenu, which
 * loads level, march and total data from PveController, picks a display mode in getMenuType, then
 * sets visibility through the twelve-flag SetVisible, adjusts layout and styles the attack button.
 * Update then refreshes the march bar, the boss countdown and the verification timer on every
 * frame. The click handlers and per-frame methods read the levelID, bossData, marchData and
 * menuType fields that UpdateBossMenu sets.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using KBN;

/// <summary>
/// Boss detail menu. Drawing is split across DrawMask, DrawBackground and DrawItem, and content is
/// rebuilt by UpdateBossMenu on each push or hidden-boss page flip.
/// </summary>
[Serializable]
public class BossMenu:Menu
{
 /// <summary>
 /// Display modes chosen by getMenuType. Each one maps to a case in UpdateBossMenu's switch; the
 /// default branch there shows every flag-controlled widget.
 /// </summary>
 [Serializable]
 public enum Menu_Type 
	{
	    MENU_TYPE_BOSS_INFO,
	    MENU_TYPE_ATTACK_WITHOUT_SCORE,
	    MENU_TYPE_ATTACK_WHITH_SCORE,
	    MENU_TYPE_IN_ATTACK,
	    MENU_TYPE_ANOTHER,
	    MENU_TYPE_ALLIANCEBOSS
	}

	
	/// <summary>
	/// Height of one tile of the wood border texture. resetLayout divides the frame height minus 15
	/// by it; for example, a frame height of 815 gives (815 - 15) / 20 = 40 repeats.
	/// </summary>
	[System.NonSerialized]
	static float UI_BG_WOOD_WEN_HEIGHT = 20;
	
	public BossMenu() {
		
	}
	
	/// <summary>
	/// Outer frame of the menu. resetLayout and DrawBackground derive the border label and the
	/// inset paper background from it.
	/// </summary>
	[UnityEngine.SerializeField]
  private 	Rect frameRect;
	[UnityEngine.SerializeField]
	private Menu_Type menuType;
	
	[UnityEngine.SerializeField]
  	Label	leftTopImg;
	
	[UnityEngine.SerializeField]
	Label leftMiddleImg;
	
	[UnityEngine.SerializeField]
	Label leftBottomImg;
	
	[UnityEngine.SerializeField]
  	Label	rightTopImg;
	
	[UnityEngine.SerializeField]
	Label rightMiddleImg;
	
	[UnityEngine.SerializeField]
	Label rightBottomImg;
	
	[UnityEngine.SerializeField]
	SimpleLabel mask;

	[UnityEngine.SerializeField]
	Label line;

	[UnityEngine.SerializeField]
	SimpleLabel backImage;
	
	[UnityEngine.SerializeField]
	Label star1;

	[UnityEngine.SerializeField]
	Label star2;

	[UnityEngine.SerializeField]
	Label star3;

	[UnityEngine.SerializeField]
	SimpleLabel blackStar1;

	[UnityEngine.SerializeField]
	SimpleLabel blackStar2;

	[UnityEngine.SerializeField]
	SimpleLabel blackStar3;
	
	[UnityEngine.SerializeField]
	Label score;
	
	[UnityEngine.SerializeField]
	Label bossIcon;
	
	[UnityEngine.SerializeField]
	Button dialogBtn;
	
	[UnityEngine.SerializeField]
	Label bossName;
	
	[UnityEngine.SerializeField]
	Label bossDesc;

	[UnityEngine.SerializeField]
	Label might;

	[UnityEngine.SerializeField]
	Label mightTxt;

	[UnityEngine.SerializeField]
	Label level;

	[UnityEngine.SerializeField]
	Label levelTxt;

	[UnityEngine.SerializeField]
	Button infoBtn;
	
	[UnityEngine.SerializeField]
	Button leftBtn;
	
	[UnityEngine.SerializeField]
	Button rightBtn;
	
	[UnityEngine.SerializeField]
	Label pageNum;
	
	[UnityEngine.SerializeField]
	ScrollList rewardList;
	
	[UnityEngine.SerializeField]
	ListItem rewardItem;
	
	[UnityEngine.SerializeField]
	Button attackBtn;
	
	[UnityEngine.SerializeField]
	ProgressBar march;
	
	[UnityEngine.SerializeField]
	Label marchFrame;
	
	[UnityEngine.SerializeField]
	Button speedupBtn;

  [UnityEngine.SerializeField]
  Label timeIcon;

	[UnityEngine.SerializeField]
  Label timeText;

  [UnityEngine.SerializeField]
  Label topLoop;
  
  [UnityEngine.SerializeField]
  Label bossBack;
  
  [UnityEngine.SerializeField]
  SimpleLabel frameSimpleLabel;
  
  [UnityEngine.SerializeField]
  Label bossLeftTime;
  
  [UnityEngine.SerializeField]
  Label needEnergy;
  
  [UnityEngine.SerializeField]
  SimpleLabel roundBack;
  
  [UnityEngine.SerializeField]
  ProgressBar health;
  
  [UnityEngine.SerializeField]
  SimpleLabel healthFrame;
  
  /// <summary>
  /// The rect pairs below hold two layouts. Variant 1 is used for type 1 and 6 levels or
  /// hidden-boss info mode; variant 2 is used when another boss type shows its health bar.
  /// </summary>
  [UnityEngine.SerializeField]
  Rect healthFrameRect1;
  
  [UnityEngine.SerializeField]
  Rect healthFrameRect2;
  
  [UnityEngine.SerializeField]
  Rect mightRect1;
  
  [UnityEngine.SerializeField]
  Rect mightRect2;

  [UnityEngine.SerializeField]
  Rect mightNumRect1;
  
  [UnityEngine.SerializeField]
  Rect mightNumRect2;
  
  [UnityEngine.SerializeField]
  Label winTimes;
  
  /// <summary>
  /// A level ID divided by 1000000 gives its chapter ID; several methods look up hidden-boss data
  /// that way.
  /// </summary>
  int levelID;
  PveLevelInfo bossData;
  PveMarchData marchData;
  HidenBossUiInfo hidenBossData;
  /// <summary>
  /// A nonzero value forces MENU_TYPE_BOSS_INFO in getMenuType and suppresses the health bar and
  /// countdown.
  /// </summary>
  int isHIdeBossInfo;
  /// <summary>
  /// A value above zero selects MENU_TYPE_ALLIANCEBOSS, unless hidden-boss info mode takes
  /// priority.
  /// </summary>
  int isAllianceBoss;
  
  [UnityEngine.SerializeField]
  ToolBar allianceBossToolbar;
  
  [UnityEngine.SerializeField]
  SimpleLabel troops;
  
  [UnityEngine.SerializeField]
  SimpleLabel fought;
  
  [UnityEngine.SerializeField]
  SimpleLabel backLine;
  
  [UnityEngine.SerializeField]
  ScrollList troopList;
  
  [UnityEngine.SerializeField]
  ListItem troopItem;
  
  /// <summary>
  /// Clipping group for bossBack in DrawBackground, so the boss backdrop only shows inside the head
  /// area.
  /// </summary>
  [UnityEngine.SerializeField]
  Rect headRect;
  
  [UnityEngine.SerializeField]
  Label verifyLeftTime;
  
  /// <summary>
  /// Set by UpdateBossLeftTime for type 5 bosses while their countdown runs; DrawBackground then
  /// darkens the boss icon.
  /// </summary>
  bool isBossIconGray = false;
	
	/// <summary>
	/// Wires button handlers and loads every static texture once. The three gold stars share one
	/// tile, as do the three black stars. The tab toolbar and troop list are prepared here, while
	/// rewardList is re-initialised on every UpdateBossMenu call.
	/// </summary>
	public override void Init() {
		
		btnClose.OnClick = new System.Action(handleBack);
		
		star1.useTile = true;
		star2.useTile = true;
		star3.useTile = true;
		TextureMgr tm = TextureMgr.instance();
		TileSprite sptIcon = tm.IconSpt();
		star1.tile = sptIcon.GetTile ("button_star_chapter");
		star2.tile = star1.tile;
		star3.tile = star1.tile;

		infoBtn.OnClick = new System.Action(handleClickInfo);
		dialogBtn.OnClick = new System.Action(handleClickDialog);
		dialogBtn.setNorAndActBG("button_talk_normal", "button_talk_down");
		leftBtn.setNorAndActBG("button_flip_left_normal", "button_flip_left_down");
		leftBtn.OnClick = new System.Action(OnClickLeft);
		rightBtn.setNorAndActBG("button_flip_right_normal", "button_flip_right_down");
		rightBtn.OnClick = new System.Action(OnClickRight);
		attackBtn.txt = KBN.Datas.getArString("Common.Attack");
		attackBtn.OnClick = new System.Action(OnClickAttack);
		
		topLoop.setBackground("bossinfo-bg3", TextureType.DECORATION);
		bossBack.setBackground("bossinfo-bg-lv2", TextureType.PVEBOSS);
		march.Init();
		march.thumb.setBackground("payment_Progressbar_Orange", TextureType.DECORATION);
		health.Init();
		health.thumb.setBackground("task_list_red", TextureType.DECORATION);
		healthFrame.setBackground("hiddenboss-blood-bg", TextureType.DECORATION);
		timeIcon.setBackground ("icon_time", TextureType.ICON);
		speedupBtn.setNorAndActBG("button_60_green_normalnew", "button_60_green_downnew");
		speedupBtn.txt = KBN.Datas.getArString("Common.Speedup");
		speedupBtn.OnClick = new System.Action(OnClickSpeedUp);
		leftTopImg.setBackground("bossinfo-bg1", TextureType.DECORATION);
		leftMiddleImg.setBackground("bossinfo-bg2", TextureType.DECORATION);
		leftBottomImg.setBackground("bossinfo-bg-bottom", TextureType.DECORATION);
		bossLeftTime.setBackground("Orange_Gradients", TextureType.DECORATION);

		// Only fills in a default texture when none is already set, so a texture assigned on the
		// serialized label is kept.
		if(mask.mystyle.normal.background == null)
			mask.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("square_black", TextureType.BACKGROUND);
		if(backImage.mystyle.normal.background == null)
			backImage.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("ui_paper_bottom", TextureType.BACKGROUND);
		blackStar1.useTile = true;
		blackStar2.useTile = true;
		blackStar3.useTile = true;
		blackStar1.tile = sptIcon.GetTile ("bossinfo-blackstar");
		blackStar2.tile = blackStar1.tile;
		blackStar3.tile = blackStar1.tile;
		line.setBackground("between line", TextureType.DECORATION);
		level.setBackground("Button_UserInfo_lv", TextureType.DECORATION);
		rightTopImg.setBackground("bossinfo-bg1", TextureType.DECORATION);
		rightMiddleImg.setBackground("bossinfo-bg2", TextureType.DECORATION);
		rightBottomImg.setBackground("bossinfo-bg-bottom", TextureType.DECORATION);
		bossName.setBackground("hiddenbossname", TextureType.DECORATION);
		marchFrame.setBackground ("progress_bar_bottom", TextureType.DECORATION);
		roundBack.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Button_UserInfo_Crown", TextureType.DECORATION);
		frameSimpleLabel.Sys_Constructor();
		frameSimpleLabel.useTile = true;
		frameSimpleLabel.tile = sptIcon.GetTile ("popup1_transparent");
		// marginT is loaded before resetLayout, which computes the tile repeat count from
		// frameRect.
		marginT = tm.LoadTexture ("ui_bg_wood_wen", TextureType.DECORATION);
		resetLayout();
		allianceBossToolbar.Init();
		// Switching tabs calls SelectTab, which toggles between the reward list and the troop
		// widgets.
		allianceBossToolbar.indexChangedFunc = SelectTab;
		allianceBossToolbar.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("tab_big_Paper_normal", TextureType.BUTTON);
		allianceBossToolbar.mystyle.onNormal.background = TextureMgr.instance ().LoadTexture ("tab_big_Paper_down", TextureType.BUTTON);
		
		allianceBossToolbar.SetNormalTxtColor (FontColor.Nav_Brown);
		allianceBossToolbar.SetOnNormalTxtColor (FontColor.Nav_Brown);
		allianceBossToolbar.toolbarStrings = new string[]{KBN.Datas.getArString("Common.Rewards"), KBN.Datas.getArString("Common.Troops")};
		troops.txt = KBN.Datas.getArString("Common.Troops");
		fought.txt = KBN.Datas.getArString("Dungeon.Boss_Troop");
		if(backLine.mystyle.normal.background == null)
			backLine.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("square_black2", TextureType.DECORATION);
		
		troopList.Init(troopItem);
	}
	
	public override void resetLayout() {
		// Cast truncates, so only whole tiles are counted.
		repeatTimes = (int)((frameRect.height - 15) / UI_BG_WOOD_WEN_HEIGHT);	
		frameSimpleLabel.rect.x = frameRect.x;
		frameSimpleLabel.rect.y = frameRect.y;
		frameSimpleLabel.rect.width = frameRect.width;
		// Border label matches the frame except 3 px shorter at the bottom.
		frameSimpleLabel.rect.height = frameRect.height - 3;
	}
	
	public override void DrawBackground() {
		// Only paints during repaint events, so layout and input passes skip this background work.
		if(Event.current.type != EventType.Repaint)
			return;
		//background
		GUI.BeginGroup (frameRect);
		// Coordinates are group-relative, so the paper is inset 13 px on each side, hence width
		// and height minus 26.
		backImage.rect = new Rect (13, 13, frameRect.width - 26, frameRect.height - 26);
		backImage.Draw ();
		GUI.EndGroup();
		frameSimpleLabel.Draw();
		
		GUI.BeginGroup(headRect);
		bossBack.Draw();
		GUI.EndGroup();
		
		topLoop.Draw();
		// Multiplies the icon by 0.4 grey, then restores GUI.color so nothing drawn afterwards is
		// tinted.
		if(isBossIconGray) {
			Color sourceColor = GUI.color;
	       	GUI.color = new Color(0.4f, 0.4f, 0.4f, 1);
			bossIcon.Draw();
			GUI.color = sourceColor;
		} else
			bossIcon.Draw();
		
		leftTopImg.Draw();
		leftBottomImg.Draw();
		rightTopImg.Draw();
		rightBottomImg.Draw();
		needEnergy.Draw();
	}
	
  /// <summary>
  /// Draw order sets layering: later calls paint over earlier ones, so gold stars land on top of
  /// the black star slots. What is actually shown depends on the SetVisible calls made in
  /// UpdateBossMenu, SelectTab and the timer methods.
  /// </summary>
  public override void DrawItem() {
		line.Draw();
		leftMiddleImg.Draw();
		rightMiddleImg.Draw();
		bossLeftTime.Draw();
		bossName.Draw();
		blackStar1.Draw();
		blackStar2.Draw();
		blackStar3.Draw();
		star1.Draw();
		star2.Draw();
		star3.Draw();
		score.Draw();
		healthFrame.Draw();
		health.Draw();
		might.Draw();
		mightTxt.Draw();
    roundBack.Draw();
    levelTxt.Draw();
		bossDesc.Draw();
		infoBtn.Draw();
		leftBtn.Draw();
		rightBtn.Draw();
		pageNum.Draw();
		dialogBtn.Draw();
		attackBtn.Draw();
		winTimes.Draw();
		
		btnClose.Draw();
    rewardList.Draw();

    marchFrame.Draw();
    march.Draw();
    timeIcon.Draw();
    timeText.Draw();
    speedupBtn.Draw();
    allianceBossToolbar.Draw();
    backLine.Draw();
    troops.Draw();
    fought.Draw();
    troopList.Draw();
    verifyLeftTime.Draw();
  }
  
  /// <summary>
  /// The music condition matches levelID 4, 9, 14 and so on, or any boss whose type is neither 1
  /// nor 6. OnPopOver uses the same test to restore scene music, so the two must stay in sync.
  /// </summary>
  public override void OnPush( System.Object param ) {
  	checkIphoneXAdapter();
  	SoundMgr.instance().PlayEffect("kbn_pve_levelinterface", "Audio/Pve/");
    UpdateBossMenu(param);
    if ((levelID + 1) % 5 == 0 || (bossData.type != 1 && bossData.type != 6))
    	GameMain.instance().PlayMusic("PVE Boss Level", TextureType.AUDIO_PVE);
  }

  void UpdateBossMenu( System.Object param) {
  	// Hides all flag-controlled widgets first. At this point it still uses any bossData and
  	// levelID left from an earlier call, because the new values are read only afterwards.
  	SetVisible(false, false, false, false, false, false, false, false, false, false, false, false);
    HashObject h = param as HashObject;
    if(h == null) return ;
	levelID = KBN._Global.INT32(h["levelID"]);
	isHIdeBossInfo = KBN._Global.INT32(h["isHIdeBossInfo"]);
	isAllianceBoss = KBN._Global.INT32(h["isAllianceBoss"]);
    bossData = PveController.instance().GetPveLevelInfo(levelID) as PveLevelInfo;
    marchData = PveController.instance().GetPveMarchInfo() as PveMarchData;
	// Without level or march data the method stops here, leaving everything else as it was.
	if(bossData == null || marchData == null)	return ;
    PveTotalData totalData = PveController.instance().GetPveTotalInfo() as PveTotalData;
	if(totalData.isNew)
		needEnergy.setBackground("newStamina", TextureType.ICON);
	else
		needEnergy.setBackground("stamina", TextureType.ICON);
    PveController.instance().curSelecteLevelID = levelID;
    // Must run after bossData and marchData are loaded, because getMenuType reads both.
    getMenuType();
    bossName.txt = KBN.Datas.getArString(bossData.bossName);
    long mightNumber = TroopMgr.instance().GetLevelMight(levelID);
    might.txt = KBN.Datas.getArString("Campaign.Level_BossMight");
    mightTxt.txt = KBN._Global.NumSimlify(mightNumber) + "";
    score.txt = string.Format(KBN.Datas.getArString("Campaign.LevelScore"), bossData.score);
    levelTxt.txt = bossData.bossLevel + "";
    bossDesc.txt = KBN.Datas.getArString(bossData.desc);
    bossLeftTime.txt = "";
    // Energy cost is shown as a negative number, e.g. "-5".
    needEnergy.txt = "-" + bossData.enery;
    Texture2D iconTex = 
    	TextureMgr.instance().LoadTexture(bossData.bossIcon, TextureType.PVEBOSS);
    // Falls back to a placeholder portrait when the boss icon texture cannot be loaded.
    if(iconTex == null)
      bossIcon.setBackground("potrait_NoPic", TextureType.PVEBOSS);
    else
      bossIcon.setBackground(bossData.bossIcon, TextureType.PVEBOSS);
      
    bossBack.setBackground(bossData.bossBackImg, TextureType.PVEBOSS);
    
		// Builds the reward rows: one type 1 entry per item ID with a count of 1, then a coin
		// entry (type 0) inserted at index 0. For example, item IDs [a, b] become [coin, a, b].
		List<Hashtable> rewardDataList = new List<Hashtable>();
    for(int i = 0; i < bossData.itemIDList.Count; i++) {
			Hashtable item = new Hashtable();
			item.Add("type", 1);
			item.Add("itemID", bossData.itemIDList[i]);
			item.Add("itemNum", 1);
			rewardDataList.Add(item);
    }
		Hashtable coin = new Hashtable();
		coin.Add("type", 0);
		rewardDataList.Insert(0, coin);
	  // Default layout with the description visible. The alliance case moves the list to y 463
	  // with height 328, so both layouts end at y 791.
	  rewardList.rect.y = 514;
	  rewardList.rect.height = 277;
    rewardList.Init(rewardItem);
		rewardList.SetData(rewardDataList.ToArray());
		leftMiddleImg.rect.height = 60;
		rightMiddleImg.rect.height = 60;
		line.rect.y = 498;
    bossDesc.SetVisible(true);
    rewardList.SetVisible(true);
	  rewardList.UpdateData();
	  rewardList.ResetPos();
	  
    // Tab toolbar and troop widgets start hidden; only the alliance case turns the toolbar on.
    allianceBossToolbar.SetVisible(false);
    troops.SetVisible(false);
    fought.SetVisible(false);
    backLine.SetVisible(false);
	switch (menuType)
	{
		// The alliance boss scales its stats by a percent factor. For example, with factor 150 and
		// might 20000, the might shown is 20000 * 150 / 100 = 30000, and reward items get 1.5. The
		// list is cleared and re-initialised at the taller rect, and the reward tab is shown
		// first.
		case Menu_Type.MENU_TYPE_ALLIANCEBOSS:
    	    SetVisible(false, false, false, false, false, true, false, false, false, false, false, false);
		    float curHp = KBN._Global.FLOAT(h["curHp"]);
		    health.SetCurValue(curHp);
		    bossLeftTime.SetVisible(false);
		    bossDesc.SetVisible(false);
    		leftMiddleImg.rect.height = 18;
    		rightMiddleImg.rect.height = 18;
    		// Clears the entries set above before refilling the same data at the new rect.
    		rewardList.Clear();
    		rewardList.rect.y = 463;
    		rewardList.rect.height = 328;
    		rewardList.Init(rewardItem);
    		rewardList.SetData(rewardDataList.ToArray());
    		line.rect.y = 442;
			blackStar1.SetVisible(false);
			blackStar2.SetVisible(false);
			blackStar3.SetVisible(false);
			allianceBossToolbar.SetVisible(true);
			int ccl = KBN._Global.INT32(h["factor"]);
			rewardList.ForEachItem(delegate(ListItem _itemList) {
				BossRewardItem bossRewardItem = _itemList as BossRewardItem;
				bossRewardItem.RefreshData((float)ccl / 100);
			});
			// mightNumber is long, so the scaled might uses integer division and drops any
			// fraction.
			mightTxt.txt = KBN._Global.NumSimlify(mightNumber * ccl / 100) + "";
			levelTxt.txt = (bossData.bossLevel * ccl / 100) + "";
			List<BossTroopInfo> bossTroopInfoList = KBN.PveController.instance().GetBossTroopInfo(levelID, ccl) as List<BossTroopInfo>;
			troopList.Clear();
			troopList.SetData(bossTroopInfoList.ToArray());
    		rewardList.UpdateData();
    		rewardList.ResetPos();
    		SelectTab(0);
	      // The attack button state comes from the push parameter: 1 makes it blue and enabled,
	      // anything else grey and disabled.
	      int canAttack = KBN._Global.INT32(h["canAttack"]);
	      if(canAttack == 1) {
	        attackBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
	        attackBtn.SetNormalTxtColor(FontColor.Button_NorBlue);
	        attackBtn.SetDisabled(false);
	      }else {
	        attackBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
	        attackBtn.SetNormalTxtColor(FontColor.Button_NorGrey);
	        attackBtn.SetDisabled(true);
	      }
			break;
		// Flags 7 to 9 show the page arrows and page number for browsing hidden bosses;
		// InitHidenBoss fills in the page text.
		case Menu_Type.MENU_TYPE_BOSS_INFO:
	    	SetVisible(false, false, false, false, false, false, true, true, true, false, false, false);
			InitHidenBoss();
			break;
		// Stars stay hidden while score, the attack button and energy cost are shown.
		case Menu_Type.MENU_TYPE_ATTACK_WITHOUT_SCORE:
		    SetVisible(false, false, false, true, false, true, false, false, false, false, false, true);
		    //init button
	        attackBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
	        attackBtn.SetNormalTxtColor(FontColor.Button_NorBlue);
	        attackBtn.SetDisabled(false);
			break;
		case Menu_Type.MENU_TYPE_ATTACK_WHITH_SCORE:
	    	SetVisible(true, true, true, true, true, true, false, false, false, false, false, true);
		    attackBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
	        attackBtn.SetNormalTxtColor(FontColor.Button_NorBlue);
	        attackBtn.SetDisabled(false);
			break;
		// Progress is elapsed over total march time. For example, with start 1000, end 1100 and
		// now 1025, the bar is at 25 / 100 = 0.25. Update keeps advancing it each frame.
		case Menu_Type.MENU_TYPE_IN_ATTACK:
	    	SetVisible(true, true, true, true, false, false, false, false, false, true, true, false);
	    	float time = GameMain.unixtime() - marchData.marchTime;
	    	float total = marchData.marchEndTime - marchData.marchTime;
	    	march.SetCurValue(time / total);
			break;
		// A different level is being marched, so attack is shown greyed and disabled.
		case Menu_Type.MENU_TYPE_ANOTHER:
	    	SetVisible(true, true, true, true, false, true, false, false, false, false, false, false);
		    attackBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
	        attackBtn.SetNormalTxtColor(FontColor.Button_NorGrey);
	        attackBtn.SetDisabled(true);
			break;
		default:
			SetVisible(true, true, true, true, true, true, true, true, true, true, true, true);
			break;
	}
    // A maxAttackTimes of 0 or less means no limit. Otherwise, once the limit is reached the
    // button turns grey whatever the mode.
    if(bossData.maxAttackTimes > 0 && bossData.curAttackTimes >= bossData.maxAttackTimes) {
      attackBtn.changeToGreyNew();
    }
    // Runs last because both refreshes depend on bossData and the layout set above.
    UpdateBossLeftTime();
    UpdateWinTimes();
  }
  
  /// <summary>
  /// Only type 6 levels show remaining challenges, e.g. 2/3. The text is brown once the limit is
  /// used up and yellow otherwise.
  /// </summary>
  void UpdateWinTimes() {
  	if(bossData.type != 6)
  		winTimes.SetVisible(false);
  	else {
  		winTimes.SetVisible(true);
  		if(bossData.curAttackTimes >= bossData.maxAttackTimes) {
  			winTimes.SetNormalTxtColor(FontColor.Button_NorBrown);
  		} else {
  			winTimes.SetNormalTxtColor(FontColor.Button_NorYellow);
  		}
	    winTimes.txt = string.Format(KBN.Datas.getArString("Campaign.Encouragement_ChallengeChance"), bossData.curAttackTimes, bossData.maxAttackTimes);
  	}
  }
  
  /// <summary>
  /// param1 to param3 show each gold star only if earned (with star = 2, only star1 and star2
  /// appear), and param4 shows the score. param6 shows attack, param7 to param9 show paging,
  /// param10 shows the march bar, time and frame, param11 shows speedup, and param12 shows energy.
  /// Star, score, info and dialog visibility also depend on the boss type.
  /// </summary>
  void SetVisible(bool param1, bool param2, bool param3, bool param4, bool param5, 
  		bool param6, bool param7, bool param8, bool param9, bool param10, 
  		bool param11, bool param12) {
    	// Type 1 and 6 levels always show the three black star slots, whose gold stars are
    	// overlaid when earned.
    	if(bossData != null && (bossData.type == 1 || bossData.type == 6)) {
			star1.SetVisible(param1 && !(bossData.star < 1));
			star2.SetVisible(param2 && !(bossData.star < 2));
			star3.SetVisible(param3 && !(bossData.star < 3));
			blackStar1.SetVisible(true);
			blackStar2.SetVisible(true);
			blackStar3.SetVisible(true);
			score.SetVisible(param4);
      		PveLevelData levelData = PveController.instance().FindLeveData(levelID) as PveLevelData;
			// The report button appears only once the level has a recorded highest score above
			// zero.
			if(levelData != null && levelData.highestScore > 0)
	      		infoBtn.SetVisible (true);
			else
				infoBtn.SetVisible(false);
			// The dialog button appears only when the level has an opening story.
			dialogBtn.SetVisible(bossData.startStoryID > 0);
			health.SetVisible(false);
	        healthFrame.rect = healthFrameRect1;
	        might.rect = mightRect1;
	        mightTxt.rect = mightNumRect1;
    	}else {
			star1.SetVisible(false);
			star2.SetVisible(false);
			star3.SetVisible(false);
			blackStar1.SetVisible(false);
			blackStar2.SetVisible(false);
			blackStar3.SetVisible(false);
			score.SetVisible(false);
			infoBtn.SetVisible(false);
			dialogBtn.SetVisible(false);
      		// Other boss types show a health bar with the variant 2 layout unless hidden-boss info
      		// mode is active.
      		if(isHIdeBossInfo == 0) {
		        healthFrame.rect = healthFrameRect2;
		        might.rect = mightRect2;
		        mightTxt.rect = mightNumRect2;
				health.SetVisible(true);
      		}else {
		        healthFrame.rect = healthFrameRect1;
		        might.rect = mightRect1;
		        mightTxt.rect = mightNumRect1;
				health.SetVisible(false);
      		}
      	}

    attackBtn.SetVisible(param6);
    leftBtn.SetVisible(param7);
    rightBtn.SetVisible(param8);
    pageNum.SetVisible(param9);
    march.SetVisible(param10);
    timeIcon.SetVisible (param10);
    timeText.SetVisible(param10);
    marchFrame.SetVisible(param10);
    speedupBtn.SetVisible(param11);
    needEnergy.SetVisible(param12); 
    
    // For example, levelID 3000012 gives chapter 3.
    int chapterID = levelID / 1000000;
    HidenBossInfo itemData = PveController.instance().GetHidenBossItemData (chapterID) as HidenBossInfo;
    // Health ratio uses the chapter's hidden-boss HP, with a total of 0 clamped to 1 to avoid
    // dividing by zero. For example, 500 of 2000 gives 0.25. The might text is replaced by the
    // current HP.
    if (isHIdeBossInfo == 0 && itemData != null && bossData != null && bossData.type != 1 && bossData.type != 6) {
		bossLeftTime.SetVisible (true);
		float totalHP = itemData.totalHP;
    	float curHP = itemData.curHP;
    	if(totalHP == 0)
    		totalHP = 1;
    	health.SetCurValue (curHP / totalHP);
    	mightTxt.txt = KBN._Global.NumSimlify (itemData.curHP) + "";
    }
  }
  
  /// <summary>
  /// Empties both lists when the menu is popped. The music test mirrors OnPush.
  /// </summary>
  public override void OnPopOver() {
    base.OnPopOver();
    rewardList.Clear();
    troopList.Clear();
    if ((levelID + 1) % 5 == 0 || (bossData.type != 1 && bossData.type != 6))
    	GameMain.instance().RefreshSceneMusic();
  }
  
  /// <summary>
  /// Per frame, the march bar and remaining time (end minus now) are refreshed only in the
  /// in-attack mode. Both lists, the boss countdown and the verification timer update in every
  /// mode.
  /// </summary>
  public override void Update() {
    if(menuType == Menu_Type.MENU_TYPE_IN_ATTACK) {
      	float time = GameMain.unixtime() - marchData.marchTime;
      	float total = marchData.marchEndTime - marchData.marchTime;
      	march.SetCurValue(time / total);
		long marchInTime = marchData.marchEndTime - GameMain.unixtime();
		timeText.txt = KBN._Global.timeFormatStrPlus (marchInTime);
    }
    rewardList.Update();
    troopList.Update();
    UpdateBossLeftTime();
    UpdateVerifyTime();
  }
  
  /// <summary>
  /// While PveController's verification deadline is in the future, shows the limit text and blanks
  /// the attack button label. Afterwards it hides the text and restores "Attack". Only the label
  /// changes here, not the enabled state.
  /// </summary>
  public override void UpdateVerifyTime () {
  	int leftTime = (int)(PveController.instance().VerifyStatusLeftTime - GameMain.unixtime());
  	if(leftTime <= 0) {
  		leftTime = 0;
  		verifyLeftTime.SetVisible(false);
  		attackBtn.txt = KBN.Datas.getArString("Common.Attack");
  	} else {
  		verifyLeftTime.SetVisible(true);
  		verifyLeftTime.txt = Datas.getArString("PVE.Verification_LimitTime", new string[] {KBN._Global.timeFormatStrPlus(leftTime)});
  		attackBtn.txt = "";
  	}
  }

  /// <summary>
  /// Applies only to boss types other than 1 and 6, outside hidden-boss info mode, and only when
  /// chapter data exists. Because it runs every frame, it can override the attack button state set
  /// in UpdateBossMenu.
  /// </summary>
  public override void UpdateBossLeftTime () {
    int chapterID = levelID / 1000000;
    HidenBossInfo itemData = PveController.instance().GetHidenBossItemData (chapterID) as HidenBossInfo;
    if (isHIdeBossInfo == 0 && itemData != null && bossData.type != 1 && bossData.type != 6) {
        long curTime = GameMain.unixtime();
        long leftTime = itemData.endTime - curTime;
        // Type 5 bosses are locked with a grey icon and disabled attack until endTime. After that
        // the text shows the chapter's active duration in hours; for example, 7200 s gives 2.
        if(bossData.type == 5) {
          if(leftTime <= 0) {
            int acitveDuration = GameMain.GdsManager.GetGds<GDS_PveChapter>().GetChapterActiveDuration(chapterID);
            int hour = acitveDuration / 3600;
            bossLeftTime.txt = string.Format(KBN.Datas.getArString ("Campaign.RecouseBoss_Text1"), hour);
            isBossIconGray = false;
            attackBtn.SetDisabled(false);
            attackBtn.changeToBlueNew();
          } else {
            isBossIconGray = true;
            bossLeftTime.txt = string.Format(KBN.Datas.getArString("Campaign.Level_CountDownTime"), KBN._Global.timeFormatShortStrEx(leftTime, false));
            attackBtn.SetDisabled(true);
            attackBtn.changeToGreyNew();
          }
        } else {
          // Other types close the menu once their time runs out, and re-enable attack each frame
          // unless the mode is ANOTHER or ALLIANCEBOSS or the attack limit is reached.
          if(leftTime <= 0)
        		MenuMgr.getInstance().PopMenu ("BossMenu");
	        if(menuType != Menu_Type.MENU_TYPE_ANOTHER && menuType != Menu_Type.MENU_TYPE_ALLIANCEBOSS
	           && !(bossData.maxAttackTimes > 0 && bossData.curAttackTimes >= bossData.maxAttackTimes)) {
	          attackBtn.SetDisabled(false);
	          attackBtn.changeToBlueNew();
	        }
	        bossLeftTime.txt = string.Format(KBN.Datas.getArString("Campaign.Level_CountDownTime"), KBN._Global.timeFormatShortStrEx(leftTime, false));
        }
    }
  }

  /// <summary>
  /// Draws the mask at 50% black alpha, then restores GUI.color.
  /// </summary>
  public override void DrawMask() {
    Color sourceColor = GUI.color;
    GUI.color = new Color(0, 0, 0, 0.5f);
    mask.Draw();
    GUI.color = sourceColor;
  }
  
  void handleBack () {
  	MenuMgr.getInstance().PopMenu ("BossMenu");
  }
  
  /// <summary>
  /// Priority order: hidden-boss info, then alliance boss, then any active march (this level means
  /// in attack, another level means ANOTHER), and finally the score decides between the two attack
  /// modes.
  /// </summary>
  public override void getMenuType () {
  	if(isHIdeBossInfo != 0) {
    	menuType = Menu_Type.MENU_TYPE_BOSS_INFO;
    } else if(isAllianceBoss > 0) {
    	menuType = Menu_Type.MENU_TYPE_ALLIANCEBOSS;
    } else if (marchData.levelID > 0){
        if(marchData.levelID == levelID) 
        	menuType = Menu_Type.MENU_TYPE_IN_ATTACK;
        else
        	menuType = Menu_Type.MENU_TYPE_ANOTHER;
    }
    else {
      	if(bossData.score <= 0)
      		menuType = Menu_Type.MENU_TYPE_ATTACK_WITHOUT_SCORE;
      	else
      		menuType = Menu_Type.MENU_TYPE_ATTACK_WHITH_SCORE;
    }
  }

  /// <summary>
  /// Checks stamina first. If it is short, the refill menu opens and this menu stays. Otherwise
  /// this menu is popped and MarchMenu is pushed with type 12 for the alliance boss and type 10
  /// otherwise.
  /// </summary>
  public override void OnClickAttack () {
    BossMenu self = this;
      //1. stamina enough?
      if (!PveController.instance().CheckStamina (levelID)) {
        MenuMgr.getInstance().PushMenu("RefillStaminaMenu", null, "trans_zoomComp");
        return;
      }
      self.handleBack();
	  if(Menu_Type.MENU_TYPE_ALLIANCEBOSS == menuType)
      	MenuMgr.getInstance().PushMenu ("MarchMenu", new Boo.Lang.Hash {{"x",-1},{"y",-1}, {"type",12}}, "trans_zoomComp");
      else
		MenuMgr.getInstance().PushMenu ("MarchMenu", new Boo.Lang.Hash {{"x",-1},{"y",-1}, {"type",10}}, "trans_zoomComp");
  }

  /// <summary>
  /// Opens the level's opening story, passing zero for hero and chapter.
  /// </summary>
  public override void handleClickDialog () {
	if(bossData.startStoryID > 0) {
		HashObject param = new HashObject(new Boo.Lang.Hash {{"storyID",bossData.startStoryID},{"heroID",0}, {"chapterID", 0}});
		MenuMgr.getInstance().PushMenu ("StoryMenu", param, "trans_immediate");
	}
  }
  
  /// <summary>
  /// Opens the battle report for the current level.
  /// </summary>
  public override void handleClickInfo () {
    HashObject param = new HashObject (new Boo.Lang.Hash {
		{"levelID",bossData.levelID}
	});
    MenuMgr.getInstance ().PushMenu ("ReportMenu", param, "trans_zoomComp");
  }
  
  /// <summary>
  /// Pages back among unlocked hidden bosses; the index is 1-based, so nothing happens at 1. It
  /// reloads the menu with the previous chapter's last level and isHIdeBossInfo 1, so the mode
  /// stays BOSS_INFO.
  /// </summary>
  public override void OnClickLeft()
  {
    BossMenu self = this;
    //1. push left icon
	if(hidenBossData == null) return ;
	if(hidenBossData.curHidenBossIndex <= 1) return ;
	Dictionary<int, HidenBossInfo> hidenBossInfoList = PveController.instance().GetHidenBossList() as Dictionary<int, HidenBossInfo>;
	HashObject param = new HashObject(new Boo.Lang.Hash {{"levelID", hidenBossInfoList[hidenBossData.lastChapterID].lastLevelID}, {"isHIdeBossInfo", 1}});
	self.UpdateBossMenu(param);
  }

  /// <summary>
  /// Pages forward; it stops when the current index reaches the unlocked count.
  /// </summary>
  public override void OnClickRight()
  {
    BossMenu self = this;
    //1. push right icon
	if(hidenBossData == null) return ;
	if(hidenBossData.curHidenBossIndex >= hidenBossData.unlockHidenBossNum) return ;
	Dictionary<int, HidenBossInfo> hidenBossInfoList = PveController.instance().GetHidenBossList() as Dictionary<int, HidenBossInfo>;
	HashObject param = new HashObject(new Boo.Lang.Hash {{"levelID", hidenBossInfoList[hidenBossData.nextChapterID].lastLevelID}, {"isHIdeBossInfo", 1}});
	self.UpdateBossMenu(param);
  }

  /// <summary>
  /// Closes this menu and opens the speedup menu for the PVE march queue item.
  /// </summary>
  public override void OnClickSpeedUp()
  {
    MenuMgr.getInstance().PopMenu("BossMenu");
    MarchVO vo = March.instance().getPveQueItem();
    MenuMgr.getInstance().PushMenu("SpeedUpMenu", vo, "trans_zoomComp");
  }
  
  /// <summary>
  /// Page text is current index over unlocked count, e.g. "2/5"; the arrow handlers read
  /// hidenBossData.
  /// </summary>
  void InitHidenBoss() {
  	int chapterID = levelID / 1000000;
  	hidenBossData = PveController.instance().GetHidenBossUiInfo(chapterID);
  	pageNum.txt = hidenBossData.curHidenBossIndex + "/" + hidenBossData.unlockHidenBossNum;
  }
  
	/// <summary>
	/// Index 0 shows rewards and index 1 shows the troop list with its headers; any other index
	/// changes nothing.
	/// </summary>
	public override void SelectTab (int index) {
		if(index == 0) {//reward
			rewardList.SetVisible(true);
			troops.SetVisible(false);
			fought.SetVisible(false);
			backLine.SetVisible(false);
			troopList.SetVisible(false);
		} else if(index == 1) {//troop
			rewardList.SetVisible(false);
			troops.SetVisible(true);
			fought.SetVisible(true);
			backLine.SetVisible(true);
			troopList.SetVisible(true);
		}
	}
}
