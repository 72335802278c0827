/*
 * Three popups make up a server migration flow. MigrateCondition fills a list of requirements from
 * a server response and shows the needed item against the player's stock. Its Next button checks
 * troop limits and then opens either the troop-limit page or the role-info page.
 * MigrateConfirmHelp takes the account, target server and item count from its push parameter and
 * sends the migrate request when Agree is pressed. On success it opens MigrateDialog in wait mode.
 * MigrateDialog shows the wait, success or failure state, and in wait mode it can run a two-step
 * cancel: fetch the cost, confirm, then cancel.
 */
using UnityEngine;
using System.Collections;
using System;
using KBN;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Sub-page of the migrate menu. It keeps the counts from the last response so the Next and
/// role-info steps can hand needItemCount to the parent menu.
/// </summary>
[System.Serializable]
public class MigrateCondition : SubMenu, IEventHandler
{
	public Label introLabel;
	public Button infoButton;
	public Button nextButton;
	public Label mframeTop;
	public Label mframeTopTitle;
	public Label mframeBotom;
	public Label mtitle;
	public Label line;
	public Label line2;
	public ScrollList scroll;
	public MigConditionItem conditionItem;
	public Label smallTitleFlower; 
	public Label notice2Label;
	public Label icon;
	
	public Label itemName;
	public Label owned;
	
	/// <summary>
	/// roleInfo and troopLimit are pushed onto migrateMenu as the next step, and Init initialises
	/// both.
	/// </summary>
	public MigrateRoleInfo roleInfo;

	private Array langData;
	/// <summary>
	/// Rows handed to the scroll list; they are rebuilt on every setConditionInfo call.
	/// </summary>
	private Array conditionsList;
	/// <summary>
	/// Set in OnPush before setConditionInfo runs, because setConditionInfo reads the selected
	/// server id from it.
	/// </summary>
	private MigrateMenu migrateMenu;
	private int needItemCount;
	private int mightRank;
	/// <summary>
	/// allowLevel must be read before descriptions are built, since GetDescriptionByType puts it
	/// into the type 8 text.
	/// </summary>
	private int allowLevel;
	
	public MigrateTroopLimit troopLimit;
	
	public override void Init ()
	{
		roleInfo.Init();
		troopLimit.Init();
		nextButton.OnClick = OnNextBtnClick;
		infoButton.OnClick = OnInfo;
		langData = new Array();
		conditionsList = new Array();
		// The scroll asks this menu for item behaviour and builds its rows from the conditionItem
		// template.
		scroll.itemDelegate = this;
		scroll.Init(conditionItem);
		
		// The tile starts without a name; setConditionInfo sets the real item tile name once the
		// item id is known.
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		introLabel.txt = Datas.getArString("Migrate.Condition_Text");
		mframeTopTitle.txt = Datas.getArString("Migrate.Condition_Title");
		mtitle.txt = Datas.getArString("Migrate.Condition_Title");
		nextButton.txt = Datas.getArString("Migrate.Condition_ButtonNext");
		// The button starts grey and only setConditionInfo turns it blue.
		nextButton.changeToGreyNew();
		icon.useTile = true;
		if(_Global.IsLargeResolution())
			icon.rect = new Rect(54, 683, 80, 80);
		else
			icon.rect = new Rect(61, 681, 89, 83);
	}
	
	public override void OnPush (object param)
	{
		// The parent MigrateMenu is found through the current pop menu and cached for
		// setConditionInfo and the callbacks.
		PopMenuComponent comp = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent;
		migrateMenu = comp.GetPopMenu() as MigrateMenu;
		
		setConditionInfo(param);
		scroll.ResetPos();
	}
	
	public override void setConditionInfo (object param)
	{
		// Only a response whose ok is true changes anything; otherwise the list, labels and button
		// keep their earlier state.
		HashObject result = param as HashObject;
		bool ok = _Global.GetBoolean(result["ok"].Value);
		if (ok)
		{
			//data
			HashObject formatConditions = result["conditions"];
			HashObject needItem = result["needItem"];
			int itemId = _Global.INT32(needItem["itemId"]);
			mightRank = _Global.INT32(result["mightRank"]);
			allowLevel = _Global.INT32(result["allowLevel"]);
			needItemCount = _Global.INT32(needItem["needCount"]);
			// Placeholders are filled in the order might rank, selected server id, needed item
			// count.
			notice2Label.txt = Datas.getArString("Migrate.Condition_Text2", new int[]{mightRank, migrateMenu.getSelectServeId(), needItemCount});
			//owner
			var owner = _Global.INT32(MyItems.instance().getItemCount(itemId));
			var ownerStr = _Global.NumSimlify(_Global.INT64(MyItems.instance().getItemCount(itemId)), 3);
			// The owned count is shortened by NumSimlify and drawn in red when short. For example,
			// needing 5 with 2 owned gives "Owned:" followed by a red 2 and "/5".
			if(needItemCount > owner)
				owned.txt = Datas.getArString("Common.Owned")+":<color=#ff0000>"+ownerStr+"</color>/"+needItemCount;
			else
				owned.txt = Datas.getArString("Common.Owned")+":"+ownerStr+"/"+needItemCount;
			itemName.txt = Datas.getArString("itemName.i"+itemId);
			icon.tile.name = TextureMgr.instance().LoadTileNameOfItem(itemId);
			
			// The keys are used only for their count, and entries are fetched as "a"+i. With three
			// keys the code reads a0, a1 and a2, so the object must be keyed that way.
			Array keyAry = (System.Array)_Global.GetObjectKeys(formatConditions);
			
			HashObject oneData = null;
			
			// Clearing first keeps repeated pushes from stacking duplicate rows.
			scroll.Clear();
			conditionsList.Clear();
			
			// Stays true only if every row, including the item row, is met.
			bool enableNext = true;
			
			// The first row, type 1, is built here from item ownership rather than from the
			// conditions object.
			var cData = new ConditionData();
			cData.type = 1;
			cData.description = GetDescriptionByType(cData.type);
			cData.state = owner >= needItemCount ? true : false;
			conditionsList.push(cData);
			if(!cData.state)
				enableNext = false;
			
			for (int i = 0; i < keyAry.length; i++)
			{
				string keyName = "a" + i;
				oneData = formatConditions[keyName];
				
				var newData = new ConditionData();
				
				newData.type = _Global.INT32(oneData["type"]);
				newData.description = GetDescriptionByType (newData.type);
				// Only a state of exactly 1 counts as met; any other value marks the row unmet.
				newData.state = _Global.INT32(oneData["state"]) == 1 ? true : false;
				if(!newData.state)
					enableNext = false;
				conditionsList.push(newData);
			}
			
			// Blue marks that every requirement row is satisfied.
			if(enableNext)
				nextButton.changeToBlueNew();
				
			scroll.SetData(conditionsList);
			scroll.ResetPos();
		}
	}

	public override void OnPopOver ()
	{
		base.OnPopOver ();
		// Rows are dropped when the page leaves the stack.
		scroll.Clear();
	}
	
	/// <summary>
	/// Asks for role info on the selected server. On success it stores needItemCount in the parent
	/// menu and pushes roleInfo with the response. Errors show the localized text for "Error.err_"
	/// plus the code.
	/// </summary>
	private void OpenRoleInfo()
	{
		Callback callBack = delegate (HashObject result) {
			migrateMenu.setNeedItemCount(needItemCount);
			migrateMenu.PushSubMenu(roleInfo, result);
		};
		
		System.Action<string, string> errorCallBack = delegate (string errorMsg, string errorCode)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_"+errorCode));
		};
		
		var comp = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent;
		var menu = comp.GetPopMenu() as MigrateMenu;
		var serverId = menu.getSelectServeId();
		UnityNet.GetMigrateRoleInfo(serverId, callBack, errorCallBack);
	}
	
	/// <summary>
	/// Fetches troop totals, keyed per entry with total and limit fields. If any total exceeds its
	/// limit the troopLimit page opens; otherwise the flow moves to OpenRoleInfo. A total of 1200
	/// against a limit of 1000 opens troopLimit, but equal values do not. A response whose ok is
	/// false does nothing.
	/// </summary>
	private void OnNextBtnClick(object param)
	{
		Callback callBack = delegate (HashObject result) {
			if (_Global.GetBoolean(result["ok"]))
			{
				var data = result["data"];
				Array keysAry = (System.Array)_Global.GetObjectKeys(data);
				var hasOverLimit = false;
				for (int i=0; i<keysAry.length; ++i)
				{
					var total = _Global.INT64(data[(string)keysAry[i]]["total"]);
					var limit = _Global.INT64(data[(string)keysAry[i]]["limit"]);
					if (total > limit)
					{
						hasOverLimit = true;
					}
				}
				if (hasOverLimit)
				{
					migrateMenu.setNeedItemCount(needItemCount);
					migrateMenu.PushSubMenu(troopLimit, result);
				}
				else
				{
					OpenRoleInfo();
				}
			}
		};
		
		System.Action<string, string> errorCallBack = delegate (string errorMsg, string errorCode)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_"+errorCode));
		};
		
		UnityNet.GetMigrateTroopLimit(callBack, errorCallBack);
	}

	private void OnInfo (object param)
	{
		// Opens the shared help menu with the "migrate" topic.
		MenuMgr.getInstance().PushMenu("CarmotHelpMenu", "migrate", "trans_zoomComp");
	}

	#region implemented abstract members of SubMenu
	public override void Update ()
	{		
		scroll.Update();
	}
	
	/// <summary>
	/// Later calls draw on top, so the scroll list is drawn over the frame and labels.
	/// </summary>
	public override void DrawItem ()
	{
		introLabel.Draw();
		infoButton.Draw();
		nextButton.Draw();
		mframeTop.Draw();
		mframeTopTitle.Draw();
		smallTitleFlower.Draw(); 
		mframeBotom.Draw();
		line.Draw();
		notice2Label.Draw();
		icon.Draw();
		itemName.Draw();
		owned.Draw();
		line2.Draw();
		mtitle.Draw();
		scroll.Draw();
	}
	
	/// <summary>
	/// Maps types 1 to 12 onto the matching localized requirement keys, with type 8 taking
	/// allowLevel as a parameter. Any other type returns an empty string, so the result is never
	/// null.
	/// </summary>
	public override string GetDescriptionByType (int type)
	{
		//can not be null value
		string ret = string.Empty;
		switch (type)
		{
		case 1:
			ret = Datas.getArString("Migrate.Condition_Req1");
			break;
		case 2:
			ret = Datas.getArString("Migrate.Condition_Req2");
			break;
		case 3:
			ret = Datas.getArString("Migrate.Condition_Req3");
			break;
		case 4:
			ret = Datas.getArString("Migrate.Condition_Req4");
			break;
		case 5:
			ret = Datas.getArString("Migrate.Condition_Req5");
			break;
		case 6:
			ret = Datas.getArString("Migrate.Condition_Req6");
			break;
		case 7:
			ret = Datas.getArString("Migrate.Condition_Req7");
			break;
		case 8:
			ret = Datas.getArString("Migrate.Condition_Req8", new int[]{allowLevel});
			break;
		case 9:
			ret = Datas.getArString("Migrate.Condition_Req9");
			break;
		case 10:
			ret = Datas.getArString("Migrate.Condition_Req10");
			break;
		case 11:
			ret = Datas.getArString("Migrate.Condition_Req11");
			break;
		case 12:
			ret = Datas.getArString("Migrate.Condition_Req12");
			break;
			
		default:
			break;
		}
		return ret;
	}
	
	public override void DrawBackground ()
	{
	}
	#endregion
	
	public override void handleItemAction (string action, object param)
	{		
	}

	/// <summary>
	/// One requirement row: type picks the description and state is true when the requirement is
	/// met.
	/// </summary>
	[System.Serializable]
	public class ConditionData
	{
		public int type;
		public string description;
		public bool state;
	}
}
/// <summary>
/// Final confirmation popup, which holds the migration arguments from OnPush and sends them on
/// Agree.
/// </summary>
[System.Serializable]
public class MigrateConfirmHelp: PopMenu
{
	public Button btnAgree;
	public Button btnCancel;
	public Label titleBacklabel;
	public ScrollView scrollView;
	public Label description;
	
	/// <summary>
	/// Filled only in OnPush and read by handleBtnAgree.
	/// </summary>
	string account;
	string password;
	int selectServerId;
	int needItemCount;
	string migrateTime;
	
	public RectOffset frameOffset;
	
	public override void Init()
	{
		base.Init();
		btnAgree.Init();
		btnCancel.Init();
		titleBacklabel.Init();
		scrollView.Init();
		description.Init();
		
		btnAgree.txt = Datas.getArString("Common.Agree");
		btnCancel.txt = Datas.getArString("Common.Cancel");
		title.txt = Datas.getArString("Migrate.Confirm2_Title");
		
		string s = Datas.getArString("Migrate.Confirm2_Text");
		description.maxChar = s.Length;
		description.txt = s;
		description.SetFont();
		// The label height is measured with its style at its current width, so AutoLayout in
		// OnPush sees the full wrapped text.
		int height=(int)description.mystyle.CalcHeight(new GUIContent(description.txt),description.rect.width);
		description.rect.height = height;
			
		btnAgree.OnClick = handleBtnAgree;
		btnCancel.OnClick = handleBtnCancel;
		
		scrollView.addUIObject(description);
	}
	
	/// <summary>
	/// Sends the migrate request with the stored fields. On success it closes this popup, turns
	/// migrateFinishTime into a long and formats it, then opens MigrateDialog in wait mode with
	/// that text.
	/// </summary>
	void handleBtnAgree()
	{
		Callback callBack = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"].Value))
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				
				// migrateTime is replaced by the server's finish time string.
				migrateTime = result["migrateFinishTime"].Value.ToString();
				
				long l_migrateTime = _Global.INT64(migrateTime);
				
				var dateTime = _Global.DateTimeChatFormat2(l_migrateTime);
				var h = new Boo.Lang.Hash();
				h["type"] = 0;	//migrate wait
				h["time"] = dateTime;
				MenuMgr.getInstance().PushMenu("MigrateDialog", h, "trans_zoomComp");
			}
		};
		
		System.Action<string, string> errorCallBack = delegate (string errorMsg, string errorCode)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_"+errorCode));
		};
		
		UnityNet.Migrate(migrateTime, selectServerId, needItemCount, account, password,
		                 callBack, errorCallBack);
	}
	
	void handleBtnCancel()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}

	/// <summary>
	/// Expects a Hashtable with account, password, selectServerId, needItemCount and migrateTime.
	/// AutoLayout runs after the fields are set, and the close button is pinned at y 16 after the
	/// frame is reset.
	/// </summary>
	public override void OnPush(object param)
	{
		base.OnPush(param);
		ResetLayoutWithRectOffset(frameOffset);
		btnClose.rect.y = 16;
		
		var h = param as Hashtable;
		account = _Global.GetString(h["account"]);
		password = _Global.GetString(h["password"]);
		selectServerId = _Global.INT32(h["selectServerId"]);
		needItemCount = _Global.INT32(h["needItemCount"]);
		migrateTime = _Global.GetString(h["migrateTime"]);

		scrollView.AutoLayout();
	}
	
	public override void OnPop ()
	{
		base.OnPop ();
	}
	
	public override void Update()
	{
	}
	
	public override void DrawItem()
	{
		btnAgree.Draw();
		btnCancel.Draw();
		scrollView.Draw();
	}
	
	public override void DrawLastItem()
	{
		titleBacklabel.Draw();
		DrawTitle();
	}
}
/// <summary>
/// Status popup for a migration. The push parameter's type selects wait (0), success (1) or failure
/// (any other value).
/// </summary>
[System.Serializable]
public class MigrateDialog : PopMenu
{
	[SerializeField]	Label headImage;
	public Label l_bg;
	public Label mtitle;
	public Label m_message;
	public Label timerLabel;
	public Label timerMsgLabel;
	public Button btnConfirm;
	public Button btnCancle;
	public Label backGround;
	public Label redBack;
	public Label redBackLabel;
	
	
	/// <summary>
	/// Chosen in OnPush; it decides what onClick does.
	/// </summary>
	private int migrateType;
	private string migrateTime;
	/// <summary>
	/// Decides in shareOkClick whether the item change goes through GameMain or MyItems.
	/// </summary>
	private bool isFromLoading;
	
	/// <summary>
	/// Filled from the GetTicket response in OnCancelClick and used by shareOkClick.
	/// </summary>
	private int costItemId;
	private int costItemCount;
	private int migrateConsumItemCount;
		 
	public override void Init ()
	{	
		base.Init ();
		btnConfirm.OnClick = onClick;
		btnCancle.OnClick = OnCancelClick;
		btnClose.OnClick = OnCloseClick;
		btnCancle.changeToRedNew();
		// The frame starts 40 pixels down and fills the remaining height of the popup.
		frameSimpleLabel.rect = new Rect(25,40,590,rect.height-40);
		
		Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottomSystem");
		bgMiddleBodyPic = null;
		bgStartY = 40;
	}

	public override int Draw ()
	{
		base.Draw ();
		// Always reports 0 after the base draw.
		return 0;
	}
	
	public override void DrawItem()
	{
		backGround.Draw();
		mtitle.Draw();
		m_message.Draw();
		btnClose.Draw();
		btnConfirm.Draw();
		btnCancle.Draw();
	}
	
	public override void DrawLastItem()
	{
		headImage.Draw();
		redBack.Draw();
		redBackLabel.Draw();
	}
	
	public override void OnPush(object param)
	{
		// Centres on a 640 by 960 layout; a width of 600 gives x 20.
		rect.x = (640-rect.width)/2;
		rect.y = (960-rect.height)/2;
		
		TextureMgr tmgr=TextureMgr.instance();
		TileSprite icons=tmgr.IconSpt();
		// Without the icon sprite, OnPush returns before reading the parameter, so migrateType
		// keeps its earlier value.
		if (icons == null) return;
		frameSimpleLabel.useTile=true;
		frameSimpleLabel.tile=icons.GetTile("popup1_transparent");
		redBackLabel.txt=Datas.getArString("BuildingTutorial.labName");
		if(param != null){
			Hashtable h = param as Hashtable;
			migrateType = _Global.INT32(h["type"]);
			// fromLoading changes only when the key is present; otherwise the earlier value stays.
			if(h.ContainsKey("fromLoading"))
				isFromLoading = _Global.INT32(h["fromLoading"])==1;
			
			if(migrateType == 0){
				MigrateWait(h);
			}else if(migrateType == 1){
				MigrateSuccess(h);
			}else {
				MigrateFailed(h);
			}
		}
	}

	/// <summary>
	/// Turns off the Android back action so the wait dialog stays up; shareOkClick turns it back on
	/// after a successful cancel.
	/// </summary>
	public override void MigrateWait(Hashtable param)
	{
		MenuMgr.getInstance().AndroidBackEnable = false;
		
		migrateTime = _Global.GetString(param["time"]);
		
		btnConfirm.txt = Datas.getArString("Migrate.Complete_ButtonQuit");
		btnCancle.txt = Datas.getArString("Migrate.Complete_ButtonCancel");
		btnCancle.changeToRedNew();
		
		btnCancle.SetVisible(true);
		mtitle.SetVisible(false);
		
		m_message.rect = new Rect(280,98,310,161);
		btnCancle.rect = new Rect(323,304,220,60);
		btnConfirm.rect = new Rect(323,232,220,60);
		
		// The finish time is shown in green inside the message.
		m_message.txt = Datas.getArString("Migrate.Complete_text", new string[]{
			string.Format("<color=#348620>{0}</color>", migrateTime)
		});
		
	}
	
	public override void MigrateSuccess(Hashtable param)
	{
		string sourceServerName = _Global.GetString(param["sourceServer"]);
		string arrivalServerName = _Global.GetString(param["targetServer"]);
		// Concatenating with an empty string gives text for any value, and empty text when the key
		// is missing.
		string renamedItemCount = param["renameItemCount"]+"";
		
		btnConfirm.txt = Datas.getArString("Common.OK_Button");
		btnCancle.SetVisible(false);
		mtitle.SetVisible(true);//because the title image need a blank space
		
		timerMsgLabel.rect = new Rect(260,80,300,161);
		m_message.rect = new Rect(292,132,300,161);
		btnConfirm.rect = new Rect(323,280,220,60);
		
		mtitle.SetNormalTxtColor(FontColor.EP_Success);
		mtitle.txt = Datas.getArString("Migrate.EnterGame_SuccessTitle");
		m_message.txt = Datas.getArString("Migrate.EnterGame_SuccessText", new string[]{
			sourceServerName,
			arrivalServerName,
			renamedItemCount
		});
	}
	
	public override void MigrateFailed(Hashtable param)
	{
		string sourceServerName = _Global.GetString(param["sourceServer"]);
		int errorCode = _Global.INT32(param["errorCode"]);
		
		btnConfirm.txt = Datas.getArString("Common.OK_Button");
		btnCancle.SetVisible(false);
		mtitle.SetVisible(true);//because the title image need a blank space
		
		timerMsgLabel.rect = new Rect(260,80,300,161);
		m_message.rect = new Rect(286,154,300,161);
		btnConfirm.rect = new Rect(323,280,220,60);
		
		mtitle.SetNormalTxtColor(FontColor.EP_Fail);
		mtitle.txt = Datas.getArString("Migrate.EnterGame_FailedTitle");
		if(errorCode == 9002){//9002 - migration condition is not satisfied
			m_message.txt = Datas.getArString("Migrate.EnterGame_Failedreason1", new string[]{
				sourceServerName
			});
		}else{
			m_message.txt = Datas.getArString("Migrate.EnterGame_FailedText", new string[]{
				sourceServerName
			});
		}

		
	}
	
	/// <summary>
	/// The OK label falls back to "OK" when the localized string is empty.
	/// </summary>
	public override void SetDefault()
	{
		Datas m_cdata = Datas.instance();
		btnClose.SetVisible(true);
		btnConfirm.SetVisible(true);
		
		timerMsgLabel.txt = Datas.getArString("PopUpInfor.AccessGame");
		btnConfirm.txt = string.IsNullOrEmpty(Datas.getArString("Common.OK_Button")) ? "OK":Datas.getArString("Common.OK_Button");
		resetLayout();		
	}

	public override void setTitleY(int y)
	{
		title.rect.y = y;
	}

	public override void setContentRect(Rect contentRect)
	{
		m_message.rect.x = contentRect.x;
		m_message.rect.y = contentRect.y;
		// A width of 0 means equal side margins: a popup 600 wide with x 70 gives 460.
		if(contentRect.width == 0)
			contentRect.width = rect.width - contentRect.x*2;
		m_message.rect.width = contentRect.width;
		m_message.rect.height = contentRect.height;
		resetLayout();
	}

	/// <summary>
	/// A width of 0 or less keeps the current width. The background is inset by its own x and y on
	/// both sides, so height 380 with y 10 gives 360, and the popup is then centred again.
	/// </summary>
	public override void setLayout(int wid, int hgt)
	{
		if(wid <= 0)
			wid = (int)rect.width;
		rect.width = wid;
		rect.height = hgt;

		l_bg.rect.width = wid - l_bg.rect.x*2;
		l_bg.rect.height = hgt - l_bg.rect.y*2;
		
		rect.x = (640-rect.width)/2;
		rect.y = (960-rect.height)/2;
	}
	
	public override void OnPop()
	{
		base.OnPop ();
	}
	
	/// <summary>
	/// In wait mode the confirm button quits the application; every other type just closes the
	/// dialog.
	/// </summary>
	protected override void onClick(object param)
	{
		switch (migrateType) {
			case 0://wait
			{
				UnityEngine.Application.Quit();
				break;
			}
			case 1://complete success
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				break;
			}
			case 2://complete failed
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				break;
			}
			default:
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				break;
			}
		}
		
	}
	
	/// <summary>
	/// First step of cancelling. The GetTicket request returns the cost; on success the wait dialog
	/// closes and the shared confirm dialog is laid out and shown with costItemCount. Yes goes to
	/// shareOkClick, while No and the close button go to shareCancelClick.
	/// </summary>
	public override void OnCancelClick()
	{
		Callback callBack = delegate(HashObject result)
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			
			var confirm = MenuMgr.getInstance().getConfirmDialog();
			confirm.menuName = "migrateCancle";
			confirm.setLayout(600,380);
			confirm.setTitleY(60);
			confirm.setContentRect(70, 120, 0, 120);
			confirm.setButtonText(Datas.getArString("Common.Yes"),Datas.getArString("Common.No"));
			
			migrateConsumItemCount = _Global.INT32(result["migrateCostItemAmt"]);
			costItemCount = _Global.INT32(result["costItemAmt"]);
			costItemId = _Global.INT32(result["itemId"]);
			
			string s = Datas.getArString("Migrate.Wait_ConfirmPopUp", new int[]{costItemCount});
			
			MenuMgr.getInstance().PushConfirmDialog(s, string.Empty,
			                                        		shareOkClick,
			                                        		shareCancelClick);
			if(confirm != null && confirm.btnClose)
				(confirm as Menu).btnClose.OnClick = shareCancelClick;
		};
		
		// A failure closes the dialog and shows an error whose Restart button restarts the game.
		System.Action<string, string> errorCallBack = delegate (string errorMsg, string errorCode)
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_"+errorCode),
										  false, Datas.getArString("FTE.Restart"), restart);
		};
		string type = "GetTicket";
		UnityNet.MigrateCancel(type, callBack, errorCallBack);	
	}
	
	private void restart()
	{
		GameMain.instance().restartGame();
	}
	
	/// <summary>
	/// Second step: closes the confirm dialog and sends CancelMigrate. On success from loading,
	/// GameMain gets migrateCostItemAmt minus costItemAmt (10 and 2 give 8) and runs its FTE check;
	/// otherwise costItemCount is taken from MyItems. Back is re-enabled in both cases.
	/// </summary>
	public override void shareOkClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
		Callback callBack = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"].Value))
			{
				if(isFromLoading)
				{
					GameMain.instance().changeMigrateItemCount(costItemId, migrateConsumItemCount - costItemCount);
					GameMain.instance().fte_checkFTE();
				}else{
					MyItems.instance().AddItem(costItemId, -1*costItemCount);
				}
				MenuMgr.getInstance().AndroidBackEnable = true;
			}
		};
		
		System.Action<string, string> errorCallBack = delegate (string errorMsg, string errorCode)
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_"+errorCode),
										  false, Datas.getArString("FTE.Restart"), restart);
		};
		string type = "CancelMigrate";
		UnityNet.MigrateCancel(type, callBack, errorCallBack);
	}
	
	/// <summary>
	/// Declining reopens the wait dialog with the stored, already formatted finish time.
	/// </summary>
	public override void shareCancelClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);	//close confirm pop up
		var h = new Boo.Lang.Hash();
		h["type"] = 0;	//migrate wait
		h["time"] = migrateTime;
		MenuMgr.getInstance().PushMenu("MigrateDialog", h, "trans_zoomComp");
	}

	/// <summary>
	/// The close button's handler is empty, so pressing it leaves the dialog open.
	/// </summary>
	public override void OnCloseClick()
	{
	}
}
