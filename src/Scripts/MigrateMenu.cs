/*
 * Shows a scrollable list of target worlds for migration, tracks which one is selected, and on
 * Next asks the server for the follow-up data for that world before pushing the matching sub-menu.
 * OnPush passes its parameter hash to getWordrList, which builds WordData rows, sorts them,
 * preselects the first one and starts the countdown text. selectWordData is changed by that load
 * and by "province_select" item actions, and getSelectServeId exposes it to the sub-menus. Page
 * notifications are forwarded to condition.roleInfo, and MigrateCallable wraps C# delegates as the
 * Boo callables that the network calls expect. Init must run before OnPush because it creates the
 * arrays and wires the scroll list.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MigrateMenu : ComposedMenu, IEventHandler {

	public ScrollList scroll;
	UnityScript.Lang.Array langData; 
	/// <summary>
	/// Backing store for the scroll list; it is refilled on every load and sorted by wordId.
	/// </summary>
	UnityScript.Lang.Array wordDateList;




	public Label backLabel;
	public Label backLabel2;
	public Label infoLabel;
	public Label mTitle;
	public Label smallTitle;
	public Label smallTitleBackground;
	public Label bigTitleBackground;
	public Label time;
	public SimpleLabel frameLabel;
	public SimpleLabel subframeLabel;
	public Label line;
	public Button nextBtn;
	public Button infoBtn;
	Rect backRect;
	public Rect animClipRect;

	public ComposedUIObj settingContent;
	public MigrateCondition condition;
	public MigrateComparedRoleInfo comparedRoleInfo;

	public LanguageItem langTemplate;
	public MigrateWordItem wardItem;

	//-----------------------------
	[System.Serializable]
	public class WordData{
		public int type;
		public int wordId;
		public string name;
		public string might;
		public string level;
		public bool selected;
		public int accountStatus;
		public int population;
	}
	/// <summary>
	/// Current selection; null until a non-empty list is loaded, and getSelectServeId returns 0
	/// while it is null.
	/// </summary>
	WordData selectWordData;

	int needItemCount = 0;
	/// <summary>
	/// Target time in unix seconds; while it is 0 or less, UpdateTime does nothing.
	/// </summary>
	long migrateTime = 0L;
	/// <summary>
	/// Accumulates frame time so the countdown text is rebuilt only once per 60 seconds.
	/// </summary>
	float timmer = 0.0f;
	/// <summary>
	/// Read by OpenAbout to choose between the compared-role path and the condition path.
	/// </summary>
	bool isCoverSwitch;

	#region public accessing
	public System.Action CloseCallback;
	#endregion public accessing

	[System.Serializable]
	private enum RedeemInviteCodeStatus {
		Unknown = 0,
		EntranceVisible = 1,
		EntranceInvisible = 2,
	}
	RedeemInviteCodeStatus redeemInviteCodeStatus = RedeemInviteCodeStatus.Unknown;
	bool hasOpenedGamble;

	/// <summary>
	/// Wires the sub-menus, the scroll list and the buttons, and builds the frame and background
	/// tiles.
	/// </summary>
	public override void Init(){
		base.Init();

		//-----------------------------
		condition.Init();
		comparedRoleInfo.Init();

		langData = new UnityScript.Lang.Array();
		wordDateList = new UnityScript.Lang.Array();
		scroll.itemDelegate =this;
		scroll.Init(wardItem);
		// On large resolutions the list starts 10 pixels lower (y 225 instead of 215); its size
		// stays 640 by 502.
		if(KBN._Global.IsLargeResolution()){
			scroll.rect = new Rect (0,225,640,502);
		}else{
			scroll.rect = new Rect (0,215,640,502);
		}

		time.SetVisible(false);
		mTitle.txt = KBN.Datas.getArString("Migrate.ChooseServer_Title");
		smallTitle.txt = KBN.Datas.getArString("Migrate.ChooseServer_Servers");
		infoLabel.txt =  KBN.Datas.getArString("Migrate.ChooseServer_Text");
		TextureMgr mgr = TextureMgr.instance();
		TileSprite tileSptTmp = mgr.IconSpt();

		line.setBackground("between line", TextureType.DECORATION);
		hasOpenedGamble = false;
		frameLabel.Sys_Constructor ();
		frameLabel.mystyle.border = new UnityEngine.RectOffset(68, 68, 68, 68);
		frameLabel.useTile = true;
		frameLabel.tile = tileSptTmp.GetTile("popup1_transparent");

		btnClose.OnClick = new System.Action<object>(CloseMenu);



		Texture2D bgTail = mgr.LoadTexture("ui_paper_bottomSystem" ,TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile( bgTail,"ui_paper_bottomSystem" );
		repeatTimes = -6;

		//Backgrounds
		backRect = new Rect (5, 5, rect.width, rect.height-10);

		// The default x of 10 is negated in PushSubMenu so that sub-menus drawn inside this clip
		// group line up with the menu's left edge.
		if(animClipRect.width <=0 || animClipRect.height <= 0) //default value for animClipRect
			animClipRect = new Rect (10, 0, rect.width, rect.height);

		tabArray = new ComposedUIObj[]{settingContent};
		nextBtn.txt = KBN.Datas.getArString("Migrate.ChooseServer_ButtonChoose");
		nextBtn.OnClick = new System.Action<object>(OnNext);
		infoBtn.OnClick = new System.Action<object>(OnInfo);
	}

	#region implement ComposedMenu.IMigrateMenu
	/// <summary>
	/// Returns 0 when no world is selected, and that id is what gets sent to the server.
	/// </summary>
	public override int getSelectServeId(){
		return selectWordData == null ? 0 : selectWordData.wordId;
	}
	public override void setNeedItemCount(int count){
		needItemCount = count;
	}
	public override int getNeedItemCount(){
		return needItemCount;
	}
	public override long getMigrateTime(){
		return migrateTime;
	}
	public override bool getCoverSwitch(){
		return isCoverSwitch;
	}
	/// <summary>
	/// Parses param["worlds"] into WordData rows and reads migrateTime and coverSwitch from the
	/// same hash; a non-HashObject param leaves all state untouched.
	/// </summary>
	public override void getWordrList(object param){

		HashObject paramHash = param as HashObject;
		if(paramHash != null){

			HashObject worlds = paramHash["worlds"];

			UnityScript.Lang.Array worldKeys = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(worlds);

			HashObject worldsdetail = null;
			wordDateList.Clear();
			// The key list only supplies the count; entries are read as "a0", "a1", and so on, so
			// the server must number them in sequence from zero.
			for(int i = 0; i< worldKeys.length; i++){
				worldsdetail = worlds["a"+i];
				WordData rd = new WordData();

				rd.wordId = KBN._Global.INT32( worldsdetail["worldId"]);
				rd.name= (string)worldsdetail["worldName"].Value;
				rd.accountStatus = KBN._Global.INT32( worldsdetail["accountStatus"]);
				if(rd.accountStatus == 1){
					rd.might = KBN.Datas.getArString("Alliance.InviteMight") + KBN._Global.NumSimlify(KBN._Global.INT64( worldsdetail["Might"]));
					rd.level = KBN.Datas.getArString("Alliance.InviteLevel") + worldsdetail["Level"].Value;
				}
				rd.population = KBN._Global.INT32(worldsdetail["population"]);

				wordDateList.push( rd );
			}


			scroll.Clear();
			// Orders rows by ascending wordId; for example ids 30 and 12 give 30 - 12 = 18, so 12
			// comes first.
			wordDateList.Sort(delegate(object a, object b)
			{
				WordData ra = a as WordData;
				WordData rb = b as WordData;
				return ra.wordId - rb.wordId;

			});
			// After sorting, the lowest id is preselected so Next always has a target when the
			// list is not empty.
			if(worldKeys.length > 0){
				nextBtn.changeToBlueNew();
				WordData rf = wordDateList[0] as WordData;
				rf.selected = true;
				selectWordData = (wordDateList[0]) as WordData;
				selectWordData.selected = true;
			}
			scroll.SetData(wordDateList);
			scroll.ResetPos();
			migrateTime = KBN._Global.INT64( paramHash["migrateTime"]);
			isCoverSwitch = KBN._Global.ToBool(paramHash["coverSwitch"]) ;
			time.SetVisible(true);

			// For example, a migrateTime 3600 seconds ahead of now yields a duration of 3600,
			// which is formatted into the label right away.
			long migrateDuration = migrateTime - KBN.GameMain.unixtime();

			time.txt = global::Datas.getArString("Migrate.ChooseServer_Time",new string[]{KBN._Global.timeFormatExceptDate(migrateDuration)});

			// This call only adds the frame delta to the timer, because the text was already set
			// just above.
			UpdateTime();
		}

	}
	public override void wordListSort(){
	}
	#endregion implement ComposedMenu.IMigrateMenu

	public override void DrawBackground() {// when draw background, should adjust UI point to local
		// Drawing only on Repaint keeps layout and input passes from drawing the background again.
		if(UnityEngine.Event.current.type != EventType.Repaint) return;
		GUI.BeginGroup(backRect); // physical->local
		DrawMiddleBg((int)(rect.width - 22), 6);		
		prot_drawFrameLine();
		GUI.EndGroup();
	}

	//tools-------------------------
	void RefreshLayout() {
		scroll.AutoLayout();
		scroll.MoveToTop();
	}

	//lifecycle-------------------
	public override void OnPush(object param){
		base.OnPush(param);
		this.showIphoneXFrame = false;
		//clean
		while(this.curState != State.Normal) this.UpdateTransition();
		this.curState = State.Normal;
		this.PlayModalOpen();
		marginT = TextureMgr.instance().LoadTexture( "ui_bg_wood_wen",TextureType.DECORATION );

		getWordrList(param);

		//introduction
		if(!PlayerPrefs.HasKey(GameMain.instance().getUserId() + "migrateGuid")) {
			MenuMgr.getInstance().PushMenu("CarmotIntroDialog", new Boo.Lang.Hash() { { "type", 1 } }, "trans_pop");
		}
	}
	public override void OnPop() {
		base.OnPop();
		subMenuStack.Clear();
	}
	public override void OnPopOver() {
		base.OnPopOver();
		scroll.Clear();
	}
	protected override void prot_OnSubMenuTransFin(SubMenu menu, bool isPush) {
		// Only a popped MigrateCondition gets OnPopOver, once its transition finishes.
		if(!isPush && menu as MigrateCondition != null) menu.OnPopOver();
	}
	public override void DrawTitle() {
		frameLabel.Draw();
		btnClose.Draw();
	}
	//drawing----------
	public override void DrawItem() {
		GUI.BeginGroup(animClipRect);
		base.DrawItem();
		GUI.EndGroup();
	}
	protected override void DrawSubMenu() {
		GUI.BeginGroup(animClipRect);
		base.DrawSubMenu();
		GUI.EndGroup();
	}
	/// <summary>
	/// Adjust position of a sub menu before pushing
	/// </summary>
	public override void PushSubMenu(SubMenu menu, object param) {
		// DrawSubMenu draws inside animClipRect, so shifting by -x puts the sub-menu at the clip
		// rect's physical origin; with the default x of 10, rect.x becomes -10.
		menu.rect.x = -animClipRect.x;
		base.PushSubMenu(menu, param);
	}
	#region Callbacks
	void SetNotification(bool bPush){
		global::Datas.instance().setPushNotification(bPush);
	}
	public override void CloseMenu(System.Object param){
		MenuMgr.getInstance().PopMenu("");
	}
	#endregion

	public override void Update(){
		base.Update();
		scroll.Update();
		UpdateTime();
	}
	/// <summary>
	/// Refreshes the countdown label once the timer passes 60 seconds; a time already passed is
	/// shown as 0, and the timer resets only when the text is rebuilt.
	/// </summary>
	public override void UpdateTime(){
		if(migrateTime <= 0L ) return;
		timmer += Time.deltaTime;
		if(timmer < 60)return;
		long migrateDuration = migrateTime - KBN.GameMain.unixtime();
		if(migrateDuration < 0L ) migrateDuration =0L ;
		timmer = 0;
		time.txt = global::Datas.getArString("Migrate.ChooseServer_Time",new string[]{KBN._Global.timeFormatExceptDate(migrateDuration)});
	}
	#region ui_action!!!
	void OnNext(System.Object param){
		OpenAbout(param);
	}
	void OnInfo(System.Object param){
		MenuMgr.getInstance().PushMenu ("CarmotHelpMenu",  "migrate","trans_zoomComp");
	}
	#endregion ui_action!!!
	public override bool OnBackButton(){
		return false;
	}

	#region local methods
	/// <summary>
	/// With coverSwitch on, a world with accountStatus 1 goes to the compared-role screen and any
	/// other world goes to conditions; this path relies on a world being selected.
	/// </summary>
	void OpenAbout(System.Object param)
	{
		if(isCoverSwitch)
		{
			if(selectWordData.accountStatus == 1)
				OpenComparedRoleInfoMenu();
			else
				OpenConditionMenu();
		}
		else{
			
			OpenConditionMenu();
		}
	}
	void OpenComparedRoleInfoMenu()
	{
		// On success, the server result becomes the parameter of the comparedRoleInfo sub-menu; on
		// failure, an error popup shows the text keyed by "Error.err_" plus the code.
		Boo.Lang.ICallable callBack = new MigrateCallable(delegate(HashObject result)
		{
			PushSubMenu(comparedRoleInfo, result);
		});
		Boo.Lang.ICallable errorCallBack = new MigrateCallable(delegate(string errorMsg,string errorCode)
		{
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_" + errorCode));
		});
		int serverId = getSelectServeId();
		global::UnityNet.GetComparedMigrateRoleInfo(serverId, callBack, errorCallBack);
	}
	public override void OpenConditionMenu()
	{
		// Same request pattern as the compared-role path, but the success result is pushed as the
		// condition sub-menu.
		Boo.Lang.ICallable callBack = new MigrateCallable(delegate(HashObject result)
		{
			PushSubMenu(condition, result);
		});
		Boo.Lang.ICallable errorCallBack = new MigrateCallable(delegate(string errorMsg,string errorCode)
		{
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_" + errorCode));
		});
		int serverId = getSelectServeId();
        global::UnityNet.GetMigrateConditions(serverId, callBack, errorCallBack);
	}
	#endregion local methods

	#region implement notification handler

	public override void handleItemAction(string action, System.Object param) {
		switch(action) {
		// Clears the flag on the old row before flagging the new one, so at most one row shows as
		// selected; param must be a WordData.
		case "province_select":
			if(selectWordData != null && selectWordData.selected)
				selectWordData.selected = false;
			selectWordData = param as WordData;
			selectWordData.selected = true;
			break;
		}
	}

	public override void handleNotification(string type, System.Object body) {
		switch(type)
		{
		// Sent by the page buttons of MigrateRoleResItems; the shift is -1 or +1 and is applied to
		// the role-info page list.
		case "MigrateLeftPage":
			condition.roleInfo.ChangePage(-1);
			break;
		case "MigrateRightPage":
			condition.roleInfo.ChangePage(1);
			break;
		}
	}

	#endregion 
}

/// <summary>
/// Adapts a C# delegate to Boo.Lang.ICallable; each constructor stores a handler that unpacks the
/// raw argument array and returns null.
/// </summary>
internal class MigrateCallable : Boo.Lang.ICallable {
	private System.Func<object[], object> handler;

	public MigrateCallable(System.Action<HashObject> onResult) {
		handler = delegate(object[] args) {
			// A missing or non-HashObject first argument is passed on as null.
			onResult(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		};
	}

	public MigrateCallable(System.Action<string, string> onError) {
		handler = delegate(object[] args) {
			// The first two arguments are converted to strings, and a missing or null argument
			// becomes null.
			string errorMsg = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : null;
			string errorCode = args != null && args.Length > 1 && args[1] != null ? args[1].ToString() : null;
			onError(errorMsg, errorCode);
			return null;
		};
	}

	public object Call(object[] args) {
		return handler(args);
	}
}
