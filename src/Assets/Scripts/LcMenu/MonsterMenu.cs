/*
 * Runs a monster-fight screen that mixes IMGUI widgets (chat preview, reward strip, reward tip,
 * shop and chat buttons) with a cloned UGUI view, which it refreshes with the selected tab as mode
 * (index + 1) and the current MonsterEventData. Attack sends the request through MonsterController
 * and sets IsInNet, which blocks tab changes, shop, help, chat and further attacks. The "attack"
 * notification leads to refresh, then reFreshAttack 0.4 s later, which grants the rewards, adds
 * them to a rolling list stored on MonsterController and animates them, then clears IsInNet one
 * second after that. Init must run before OnPush, because OnPush uses the cloned view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using UnityScript.Lang;
using UnityEngine;
[System.Serializable]
public class MonsterMenu : ComposedMenu
{
	public Button btndummy;

	public Label getMore;

	public Button btnChat;

	public SimpleButton chatText;

	public GameObject uguiMonsterClone;

	private UGUIMonsterMenu uguiMonster;

	private MonsterEventData baseData;

	public RewardListItem rewardPrefab;

	public RewardListItem tweenReward;

	/// <summary>
	/// Reward entries shown in the strip; this is the same list object kept in
	/// MonsterController.monsterRewardList, so it survives closing and reopening the menu.
	/// </summary>
	private List<object> rewardList = new List<object>();

	/// <summary>
	/// Rewards from one attack result, filled and cleared within a single reFreshAttack call.
	/// </summary>
	private List<object> newRewardList = new List<object>();

	/// <summary>
	/// Strip widgets kept index for index with rewardList; once the list is full the oldest widget
	/// is moved to the end and reused.
	/// </summary>
	private List<RewardListItem> itemList = new List<RewardListItem>();

	/// <summary>
	/// Widgets for rewards flying in after an attack; they are added on every attack and only
	/// cleared in OnPopOver.
	/// </summary>
	private List<RewardListItem> tweeenItemList = new List<RewardListItem>();

	public Label rewardBG;

	public Label rewardTime;

	/// <summary>
	/// Scene objects that hold the reward widgets; both are destroyed in OnPopOver.
	/// </summary>
	private GameObject parent;

	private GameObject tweenParent;
	//聊天
	public Label chatText1;

	public Label chatText2;
	
	public Label chatIcon1;

	public Label chatIcon2;
	
	public Texture2D TextureGlobal;
	
	public Texture2D TextureAlliance;
	
	public Texture2D TextureWhisper;
	
	public Texture2D TextureMonster;
	
	public Color redColor;
	
	public Color blackColor;
	
	/// <summary>
	/// Unix time in seconds of the last chat check; Update compares it with g_curTime against
	/// g_updateChatInterval.
	/// </summary>
	private long g_countForChattext;
	
	private long g_curTime;
	
	private int g_updateChatInterval = 1;
	//聊天

	public Label time_bg;

	public Button bg;

	public Label bg2;

	public Label tip_title;

	public Label des;

	public Label gemsIcon;

	public Label gemsCount;

	/// <summary>
	/// Last accepted tab index, used to undo a tab change made while a request is pending.
	/// </summary>
	private int toolindex;

	private bool isOpenTip;

	/// <summary>
	/// True from an attack request until one second after its rewards are processed; it blocks most
	/// input.
	/// </summary>
	private bool IsInNet;

	/// <summary>
	/// Cleared for 1.5 s after each attack so the back button cannot leave mid-fight.
	/// </summary>
	private bool CanClickHome = true;

	public override void Init ()
	{
		base.Init ();
		
		menuHead.btn_back.OnClick = new CompilerGenerated.ug(backFunc);
		
		print ("this,y==" + rect.y + "this,width=="+rect.width);
		SetNetFalse();
		// An existing object with the same name is reused, otherwise a new one is created.
		parent = GameObject.Find ("MonsterEventParent") ? GameObject.Find ("MonsterEventParent"): new GameObject("MonsterEventParent");
		tweenParent = GameObject.Find ("MonsterEventtweenParent") ? GameObject.Find ("MonsterEventtweenParent"): new GameObject("MonsterEventtweenParent");
		itemList.Clear ();
		// The UGUI view must exist before CloseTip below, which turns off its reward particle
		// object.
		uguiMonster = (UILabel.Instantiate( uguiMonsterClone ) as GameObject ).GetComponent(typeof(UGUIMonsterMenu)) as UGUIMonsterMenu ;
		menuHead.setTitle (KBN.Datas.getArString("Labyrinth.Name"));
		menuHead.setPaymentContentsVisible (false);
		btndummy.Init ();
		getMore.Init ();
		btnChat.Init ();
		chatText.Init ();
		rewardBG.Init();
		time_bg.Init();
		rewardTime.Init ();
		rewardBG.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("items_frame", TextureType.DECORATION);

		chatText1 .Init ();
		chatText2 .Init ();
		chatIcon1 .Init ();
		chatIcon2 .Init ();
		chatText1 .txt = string.Empty;
		chatText2.txt = string.Empty ;

		bg.Init ();
		bg2.Init ();
		tip_title.Init ();
		des.Init ();
		gemsIcon.Init ();
		gemsCount.Init ();
		CloseTip ();
		bg.OnClick = new CompilerGenerated.ug(CloseTip);
		tip_title.txt = KBN.Datas.getArString ("Labyrinth.GetRewardTip");
		des.txt = KBN.Datas.getArString ("Labyrinth.Tips_Text2");

		if(KBN._Global.IsLargeResolution()){
			btndummy.rect.x = 480;
			btndummy.rect.width = 153;
			getMore.rect.x = 600;
		}
		else{
			btndummy.rect.x = 465;
			btndummy.rect.width = 153;
			getMore.rect.x = 600;
		}
		btndummy.txt = KBN.Datas.getArString ("38829");
		getMore.mystyle.normal.background = TextureMgr.instance().LoadTexture("add",TextureType.DECORATION);
		btndummy.OnClick = new CompilerGenerated.ug(GetDummy);
		titleTab.toolbarStrings = new string[]{KBN.Datas.getArString("Labyrinth.Mode_Text1"),KBN.Datas.getArString("Labyrinth.Mode_Text2")};
		titleTab.indexChangedFunc = (Action<int>)delegate {
			this.changeToolBar();
		};
		btnChat.OnClick = new CompilerGenerated.ug(this.OpenChat);
		btnChat.setNorAndActBG ("button_chat_normal","button_chat_down");
		chatText.alpha = 0.45f;
		chatText.mystyle.normal.background = TextureMgr.instance().LoadTexture ("square_black", TextureType.BACKGROUND);
		chatText.OnClick = new CompilerGenerated.ug(this.OpenChat);
		// The monster pool is polled every 5 s after a 1 s delay; the IsInvoking check stops a
		// second schedule if Init runs again, and OnPopOver cancels it.
		if(!IsInvoking("InvokeEvent")){
			InvokeRepeating("InvokeEvent",1,5);
		}
		InitReward ();
		UpdateMessage();
	}
	private void InvokeEvent(){
		MonsterController.instance().GetMonsterPool();
	}
	public override void DrawBackground ()
	{
		if (menuHead != null)
			menuHead.Draw ();

		// The header is drawn for every event so its buttons get input; the frame is drawn only on
		// repaint.
		if (UnityEngine.Event.current.type != EventType.Repaint)
			return;
		if (titleTab != null) {
			// The frame starts 10 px above the tab bar's bottom, e.g. yMax 130 gives 120; with no
			// tab bar it starts at 85.
			bgStartY = Convert.ToInt32( titleTab.rect.yMax-10);
			frameTop.rect = new Rect (0, titleTab.rect.yMax-10, frameTop.rect.width, frameTop.rect.height);
			frameTop.Draw (); 
		} else {
			bgStartY = 85;
			frameTop.rect = new Rect (0, 85, frameTop.rect.width, frameTop.rect.height);
			frameTop.Draw ();
		}
	}

	private void changeToolBar ()
	{ 
		print ("change ToolBar");

		// With no request pending the view is refreshed with refresh type 3; otherwise the change
		// is undone, and with only two tabs, flipping the index gets back the old one.
		if(!IsInNet){
			uguiMonster.Refresh(titleTab.selectedIndex+1,baseData as MonsterEventData ,3);
		}else{
			if(titleTab.selectedIndex!=toolindex){
				titleTab.selectedIndex = (titleTab.selectedIndex==0)? 1:0;
			}
		}
		toolindex = titleTab.selectedIndex;
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
		print("OnGui--Monster--OnPush");
		// Any param that is not a MonsterEventData leaves baseData null.
		baseData = param as MonsterEventData;	
		uguiMonster.Refresh(titleTab.selectedIndex+1 ,baseData as MonsterEventData ,1);
	}

	public override void handleNotification (string type, object body)
	{
		string Atype = type;
		// "attack" leads to the reward path, "UpdateSeed" refreshes only the pool, and
		// "Monster_buyItem" (sent by the shop after a purchase and when it closes) refreshes items
		// and the whole view.
		if (Atype == "attack") {
			refresh (body as MonsterEventData, 2);
		} else if (Atype == "UpdateSeed") { 
			uguiMonster.RefreshPool ( titleTab.selectedIndex+1,  (body as MonsterEventData));
		} else if (Atype == "Monster_buyItem") {
			uguiMonster.RefreshItem ();
			uguiMonster.Refresh(titleTab.selectedIndex+1,baseData as MonsterEventData ,1);
		}
	}

	private void refresh (MonsterEventData data,int refreshType)
	{
		baseData = data as MonsterEventData;
		rewardTime.txt = KBN.Datas.getArString ("Labyrinth.TimeEnd") + MonsterController.instance ().GetLeftTime ();
		uguiMonster.Refresh (titleTab.selectedIndex+1,data as MonsterEventData ,refreshType);
		// Rewards are processed 0.4 s later through a call by name, so the method name must stay
		// as written.
		Invoke("reFreshAttack",0.4f);
	}
	private void reFreshAttack(){
		MonsterEventData md = baseData;
		// Attack and death rewards are read back to front; each is added to the inventory by its
		// itemCount and queued in newRewardList.
		if(md.attackReward!=null){
			for(int i = (md.attackReward).Length-1; i>=0; i--){
				
				HashObject _item = md.attackReward[i] as HashObject ; 
				KBN.MyItems.singleton.AddItem(KBN._Global.INT32(_item["itemId"]), KBN._Global.INT32(_item["itemCount"]));
				newRewardList.Add(md.attackReward[i]);
			}
		}
		if(md.deadReward!=null){
			for(int j = (md.deadReward).Length-1; j>=0; j--){
				HashObject _item = md.deadReward[j] as HashObject  ; 
				KBN.MyItems.singleton.AddItem(KBN._Global.INT32(_item["itemId"]), KBN._Global.INT32(_item["itemCount"]));
				newRewardList.Add(md.deadReward[j]);
			}
		}
		// Once rewardList holds more than 10 entries, each new reward drops the oldest entry and
		// reuses its widget, so the strip peaks at 11 entries; below that a new widget is made
		// under parent.
		for(int i = newRewardList.Count-1; i > -1 ; i--){
			RewardListItem rewardItem = null;
			if(rewardList.Count>10){
				rewardList.RemoveAt(0);
				rewardItem = itemList[0] as RewardListItem;
				itemList.RemoveAt(0);
				itemList.Add(rewardItem);

			}else{
				rewardItem = RewardListItem.Instantiate (rewardPrefab) as RewardListItem;
				rewardItem.transform.parent = parent.transform;
				rewardItem.name = i + "";
				rewardItem.Init();
			
				itemList.Add(rewardItem);
			}
			rewardList.Add(newRewardList[i]);
			rewardItem.SetRowData(newRewardList[i],1);
			rewardItem.InitPosition(i + 1 , 100);
		}
		// Stored back on the controller so the next InitReward rebuilds the same strip.
		MonsterController.instance().monsterRewardList = rewardList;
		newRewardList.Reverse();
		// Because the list was reversed, reading it from the end handles rewards in their queued
		// order. GetX centers them 160 apart around x 300: three rewards start at 140, 300 and 460
		// and fly to 0, 100 and 200 by GetXTo.
		for(int i = newRewardList.Count-1; i> -1 ; i--){
			RewardListItem rewardItem = RewardListItem.Instantiate (tweenReward) as RewardListItem;
			rewardItem.transform.parent = tweenParent.transform;
			rewardItem.Init();
			rewardItem.SetRowData(newRewardList[i],2);
			rewardItem.InitTweenPosition(GetX(newRewardList.Count,i),GetXTo(i));
			tweeenItemList.Add(rewardItem);
			HashObject _item = newRewardList [i] as HashObject;
			// Item 2111 goes to Payment.AddShadowGems, and every other id goes to MyItems; both
			// use the entry's itemNum.
			if(KBN._Global.INT32(_item["itemId"]) == 2111)//影晶
			{
				Payment.instance().AddShadowGems(KBN._Global.INT32(_item["itemNum"]));
			}
			else{
				MyItems.instance().AddItem(KBN._Global.INT32(_item["itemId"]) , KBN._Global.INT32(_item["itemNum"]));
			}
		}
		// Every strip widget slides right by 100 for each new reward, e.g. 300 for three.
		TweenPositionBegin (newRewardList.Count * 100);
		newRewardList.Clear ();
		// The event data's attack results are cleared so a later refresh does not grant them
		// again.
		md.ClearAttackData ();
		// Any pending reset is cancelled so IsInNet clears exactly one second after this batch.
		if(IsInvoking("SetNetFalse"))
			CancelInvoke("SetNetFalse");
		Invoke("SetNetFalse",1);
	}
	private float GetX(int count , int index){
		return 300f-80f*(count-1)+160f * index;
	}
	private float GetXTo(int index){
		return 100f * index;
	}
	private void InitReward ()
	{
		// Rebuilds the strip from the stored list; widgets are made from the last index down and
		// then reversed, so itemList ends up in rewardList order.
		rewardList = MonsterController.instance ().monsterRewardList;
		int count = rewardList.Count;
			for (int i = rewardList.Count - 1; i >= 0 ; i --) {
				RewardListItem rewardItem = RewardListItem.Instantiate (rewardPrefab) as RewardListItem;
				rewardItem.transform.parent = parent.transform;
				rewardItem.name = i + "";
				rewardItem.Init ();
				rewardItem.SetRowData (rewardList [i],2);
				rewardItem.InitPosition (i + 1 , 100);
				itemList.Add (rewardItem);
			}
			TweenPositionBegin(count*100) ;
			itemList.Reverse ();
	}
	private void TweenPositionBegin(int x){
		for(int i = 0;i<itemList.Count;i++){
			// Each widget is tweened over 0.2 s from its current local position, shifted by x
			// along the x axis only.
			TweenPosition.Begin(itemList[i].gameObject,0.2f,new Vector3(itemList[i].transform.localPosition.x+x,itemList[i].transform.localPosition.y,itemList[i].transform.localPosition.z));
		}
	}
	public override void TweenPositionFinish(){
	}

	public override void Update ()
	{
		base.Update ();
		rewardTime.txt = KBN.Datas.getArString("Labyrinth.TimeEnd") + MonsterController.instance().GetLeftTime();
		g_curTime = KBN.GameMain.unixtime ();
		// Chat is checked at most once per g_updateChatInterval seconds of Unix time, and the
		// preview is rebuilt only when ChatMenu reports new messages.
		if (g_curTime - g_countForChattext >= g_updateChatInterval) {
			g_countForChattext = g_curTime;
			ChatMenu cm = MenuMgr.getInstance ().Chat as ChatMenu;
			if (cm.isNeedUpdateMes) {
				UpdateMessage();
			}
		}
		// The view's state background is shown while a request is pending.
		uguiMonster.stateBg.gameObject.SetActive (IsInNet);
	}

	public override void SetUGUIMOnsterTp(){
		
		if (uguiMonster != null && menuHead != null) {
			Vector3 _position = new Vector3 (0, 0, 0);
			// Turns the IMGUI offset rect.y into UGUI units: on iPhone X it is scaled by 1600/960,
			// so y 96 gives -160 for object 5, -235 for objects 0 and 1, and -120 for the rest;
			// elsewhere it is scaled by 1365/960, so y 96 gives -136.5.
			for (int i = uguiMonster.objs.Length-1; i>=0;i--) {
				if (KBN._Global.isIphoneX ()){
					if(i == 5)
						_position = new Vector3 (0, 0 - rect.y * 1600 / 960, 0);
					else if(i == 0 || i == 1)
						_position = new Vector3 (0, 0 - rect.y * 1600 / 960 - 75, 0);
						else 
						_position = new Vector3 (0, 0 - rect.y * 1600 / 960 + 40, 0);
				}
				else
					_position = new Vector3 (0, 0 - rect.y * 1365 / 960, 0);
				uguiMonster.objs [i].transform.localPosition = _position;

			}
			
		}
	}
	
	public override void OnPopOver ()
	{
		base.OnPopOver ();
		// Teardown: destroying the two parents also removes the reward widgets under them, and the
		// pool polling is stopped.
		UIObject.TryDestroy (menuHead);
		tweeenItemList.Clear ();
		if (uguiMonster != null) {
			Destroy(uguiMonster.gameObject);
		}
		this.CancelInvoke("InvokeEvent");
		Destroy(parent);
		Destroy(tweenParent);
		SetNetFalse();
	}

	public override void DrawItem ()
	{
		chatText.Draw ();
		btnChat.Draw ();
		rewardBG.Draw ();
		time_bg.Draw ();
		rewardTime.Draw ();

		// Entries are null-checked because the widgets they point to may already be destroyed.
		for (int i = itemList.Count - 1; i>=0; i--) {
			if(itemList[i] != null)
				itemList [i].Draw ();
		}

		for (int i = tweeenItemList.Count - 1; i>=0; i--) {
			if(tweeenItemList[i] != null)
				tweeenItemList [i].Draw ();
		}
		
		chatText1 .Draw ();
		chatText2.Draw ();
		chatIcon1.Draw ();
		chatIcon2 .Draw ();
		// The tip is drawn after everything else so it covers the screen; SetUGUIMOnsterTp then
		// realigns the UGUI view on every draw.
		bg.Draw ();
		bg2.Draw ();
		tip_title.Draw ();
		des.Draw ();
		gemsIcon.Draw ();
		gemsCount.Draw ();
		SetUGUIMOnsterTp ();
	}
	public override void OpenTip(int count){
		// While the tip is open Attack does nothing; clicking bg calls CloseTip.
		isOpenTip = true;
		gemsCount.txt = count.ToString();
		bg.SetVisible (true);
		bg2.SetVisible (true);
		tip_title.SetVisible (true);
		des.SetVisible (true);
		gemsIcon.SetVisible (true);
		gemsCount.SetVisible (true);
		uguiMonster.getRewardPartic.gameObject.SetActive (true);
	}
	public override void CloseTip(){
		isOpenTip = false;
		bg.SetVisible (false);
		bg2.SetVisible (false);
		tip_title.SetVisible (false);
		des.SetVisible (false);
		gemsIcon.SetVisible (false);
		gemsCount.SetVisible (false);
		uguiMonster.getRewardPartic.gameObject.SetActive (false);
	}

	public override void GetDummy ()
	{
		// The shop opens only while this menu is on top and no request is pending; Attack also
		// comes here when the player has too few items.
		if (MenuMgr.getInstance ().GetCurMenuName () == "MonsterMenu") {
			if(!IsInNet)
				MenuMgr.getInstance ().PushMenu ("MonsterShopMenu" , null 
			                                 , "trans_zoomComp");
		}
	}

	public override void GetHelp ()
	{
		if (MenuMgr.getInstance ().GetCurMenuName () == "MonsterMenu" && !IsInNet) {
			InGameHelpSetting _setting = new InGameHelpSetting ();
			_setting.type = "one_context";
			// The help text is filled in with the controller's lvLimit.
			_setting.key =Datas.getArString ("Labyrinth.Description" , new UnityScript.Lang.Array (new string[]{MonsterController.instance().lvLimit.ToString()}));
			_setting.name = KBN.Datas.getArString("Labyrinth.Name");
			MenuMgr.getInstance().PushMenu ("InGameHelp", _setting, "");
		}
	}
	public override void OpenChat(){
		if(!IsInNet)
			MenuMgr.getInstance ().PushMenu ("ChatMenu", null);
	}
	public override void backFunc(){
		//已经完全进入战斗状态禁止按返回
		if (CanClickHome) {
			KBN.MenuMgr.instance.PopMenu ("");
		}
	}
	private void SetClickHomeTrue(){
		CanClickHome = true;
	}
	private void SetNetFalse(){
		IsInNet = false;
	}

	public override void Attack ()
	{ if (MenuMgr.getInstance ().GetCurMenuName () == "MonsterMenu") {
			if(!IsInNet && uguiMonster.isDeadFinsh && !isOpenTip){
				// The cost of the selected mode is checked against the count of item 4201; with
				// enough, the request is sent, and otherwise the shop opens.
				if (baseData.GetCurCost (titleTab.selectedIndex + 1) <= KBN.MyItems.singleton.GetItemCount (4201)) {//挑战

					MonsterController.instance ().AttackMonster (1, titleTab.selectedIndex + 1);
					// Pending timers from an earlier attack are cancelled so they cannot clear the
					// flags set for this request early.
					if (IsInvoking ("SetClickHomeTrue"))
						CancelInvoke ("SetClickHomeTrue");
					if (IsInvoking ("SetNetFalse"))
						CancelInvoke ("SetNetFalse");
					IsInNet = true;
					CanClickHome = false;
					Invoke ("SetClickHomeTrue", 1.5f);
					SoundMgr.instance ().PlayEffect ("on_tap", "Audio/");
				} else {
					GetDummy ();
				}
			}
		}
	}
	private void UpdateMessage() {
		// Shows up to two of the chat messages; both lines and icons are cleared first so fewer
		// messages leave blank lines.
		UnityScript.Lang.Array mes = (MenuMgr.getInstance ().Chat as ChatMenu).generateMesForMainChrom ();
		
		chatText1.txt = string.Empty ;
		chatText2.txt = string.Empty ;
		chatIcon1.mystyle.normal.background = null;
		chatIcon2.mystyle.normal.background = null ;
		
		if(mes.length>0){
			chatText1 .txt = (mes[0] as Hashtable)["message"] as string;
			chatIcon1.mystyle.normal.background = getTextureByType((mes[0] as Hashtable)["type"].ToString());
			if ((mes[0] as Hashtable)["type"].ToString() == "exception")
			{
				chatText1.mystyle.normal.textColor =redColor;
			}
			else
			{
				chatText1.mystyle.normal.textColor = blackColor;
			}
		}
		if(mes.length>1){
			chatText2.txt = (mes[1] as Hashtable)["message"] as string;
			chatIcon2.mystyle.normal.background = getTextureByType((mes[1] as Hashtable)["type"].ToString());
			if ((mes[1] as Hashtable)["type"].ToString() == "exception")
			{
				chatText2.mystyle.normal.textColor =redColor;
			}
			else
			{
				chatText2.mystyle.normal.textColor = blackColor;
			}
		}
	}

	/**
	 * Get the texture based on the type of message.
	 */ 
	public override Texture2D getTextureByType(string _type)
	{
		Texture2D texture;
		// Type strings are matched exactly as written; "exception" and unknown types give no icon.
		switch(_type)
		{
		case "globle":
			texture = TextureGlobal;
			break;
		
		case "whisper":
			texture = TextureWhisper;
			break;
		
		case "alliance":
		case "allianceOfficer"://联盟官员
		case "fInitiate"://联盟预备
		case "hConfirm"://烽火台
			texture = TextureAlliance;
			break;
		case "alliance_req"://联盟请求
			texture = TextureAlliance;
			break;
		case "alc_rq_answer"://联盟回复
			texture = TextureAlliance;
			break;
		case "monster":
			texture = TextureMonster; 
			break;
		case "exception":
			texture = null; 
			break;
		default:
			texture = null;
			break;
		}
		
		return texture;
	}
}
