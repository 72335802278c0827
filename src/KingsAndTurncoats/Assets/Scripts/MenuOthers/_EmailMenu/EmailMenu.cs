/*
 * Runs the email screen as a four-tab menu of system mail, inbox, reports and sent mail, with each
 * tab's rows held in its own ScrollView and loaded page by page from the Message singleton. Init
 * wires the widgets once. OnPush resets counts and page numbers, and PushDone's delayed
 * handlePushdone sets UI_done so that Update can call fillView, which asks Message for the
 * selected tab's page and gets EmailItem rows back through the result callbacks. Those callbacks
 * skip ids already shown, append new rows, update the page-turn control and refresh tab captions
 * and counts. Edit mode collects selected rows for delete or mark-as-read. Sub-menus pushed over
 * the list hide the tab bar until the stack empties.
 */
using UnityEngine;

[System.Serializable]
public class EmailMenu : ComposedMenu
{
	/// <summary>
	/// Message-type codes passed to Message.getMessageHeader and EmailItem.resetData. INBOX_TYPE is
	/// used for system-mail rows (tab 0) and INBOX_TYPE2 for ordinary inbox rows (tab 1), so these
	/// values do not match the tab indices.
	/// </summary>
	[System.NonSerialized] public static int INBOX_TYPE = 0;
	[System.NonSerialized] public static int INBOX_TYPE2 = 4;
	[System.NonSerialized] public static int REPORT_TYPE = 1;
	[System.NonSerialized] public static int SENT_TYPE = 2;
	/// <summary>
	/// When OnPush's Hashtable carries this value under "subMenu", the menu opens in compose mode
	/// instead of showing the lists.
	/// </summary>
	[System.NonSerialized] public static string SUBMENU_COMPOSE = "compose";

	public Button btnHome;
	public Button btnEdit;
	public Button btnCompose;
	public Button btnEmpty;
	public Button btnDelete;
	public Button btnMarkAsRead;
	public ToggleButton btnSelectAll;

	public Label bgMiddleTop;
	public Label bgBottom;

	public Label NoMailAlert;

	public Button userSettingBtn;

	/// <summary>
	/// Pushed over the lists by clickCompose/handleCompose, clickInbox and clickReport through
	/// PushSubMenu; reportMenu is also stacked directly by clickShareReport.
	/// </summary>
	public SubEmailCompose composeMenu;
	public SubEmailInbox inboxMenu;
	public SubEmailReport reportMenu;

	/// <summary>
	/// Drawn in place of the tab bar and lists while g_isCompose is set; OnPush hands it the push
	/// parameter through setData.
	/// </summary>
	public ComposeObj composeObject;

	public Label tipForMessages;
	public Label tipForNewMessages;

	/// <summary>
	/// Initialised, positioned and cleared together with the other lists, but it is not placed in
	/// tabArray.
	/// </summary>
	public ScrollView scrollSystemBox;

	/// <summary>
	/// scrollInbox holds tab 0 (system mail) rows and scrollInbox2 holds tab 1 (ordinary inbox)
	/// rows; the order in tabArray follows the tab indices.
	/// </summary>
	public ScrollView scrollInbox;
	public ScrollView scrollInbox2;
	public ScrollView scrollReport;
	public ScrollView scrollSent;

	/// <summary>
	/// OnPush gives it changePage as its callback, each list callback updates it with setData, and
	/// OnDropDown asks it for the next page.
	/// </summary>
	public ChangePageObj btnPageTurn;

	/// <summary>
	/// Prefab cloned with Instantiate for every row added by the list callbacks.
	/// </summary>
	public EmailItem emailItem;

	/// <summary>
	/// Toggled by hanldeEdit and cleared by resetPageInfor; DrawItem uses it to pick between the
	/// edit bar and the normal bar.
	/// </summary>
	private bool g_isEdit = false;
	/// <summary>
	/// False means "load now": Update calls fillView once while UI_done is set, then sets it back
	/// to true. resetPageInfor clears it to request a reload.
	/// </summary>
	private bool g_hasGetScrollData = false;
	private bool g_isCompose = false;
	/// <summary>
	/// Tab that was last loaded by Update; comparing it with selectedTab detects a tab switch.
	/// </summary>
	private int g_oldSelectTab = 0;
	private object arString;

	[System.NonSerialized]
	private static EmailMenu g_instance;

	private UnityScript.Lang.Array tabStrings;
	private HashObject seed;
	private HashObject g_data;

	/// <summary>
	/// Marks the row whose itemIndex matches index as read and lowers the matching unread counter,
	/// never below zero. It only acts on a row that is still unread. SENT_TYPE returns at once. Any
	/// other unknown type leaves the array empty, so count is 0 and nothing changes. Inbox rows are
	/// passed true and report rows false by setReaded, the same as successMarkNew does.
	/// </summary>
	public override void setEmailItemRead(int type, int index) {
		UnityScript.Lang.Array a = new UnityScript.Lang.Array();
		bool hasChange = false;
		int count;
		if (type == INBOX_TYPE) {
			a = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (type == INBOX_TYPE2) {
			a = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inbox2_HasChangePage;
		} else if (type == REPORT_TYPE) {
			a = scrollReport.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_reportHasChangePage;
		} else if (type == SENT_TYPE) {
			return;
		}
		// With the list's change-page flag set, the final UI object is left out of the search. For
		// example, 11 objects with the flag set give a count of 10.
		if (hasChange)
			count = a.length - 1;
		else
			count = a.length;

		if (count >= 1) {
			EmailItem emailItem = null;
			for (int i = 0; i < count; i++) {
				emailItem = a[i] as EmailItem;
				if (emailItem.itemIndex == index && emailItem.hasRead == false) {
					if (type == INBOX_TYPE) {
						emailItem.setReaded(true);
						if (g_newNumInbox > 0) g_newNumInbox--;
					} else if (type == INBOX_TYPE2) {
						emailItem.setReaded(true);
						if (g_newNumInbox > 0) g_newNumInbox--;
					} else if (type == REPORT_TYPE) {
						emailItem.setReaded(false);
						if (g_newNumReport > 0) g_newNumReport--;
					}
					// Stopping at the first match means at most one row and one counter change per
					// call.
					break;
				}
			}
		}
	}

	public static EmailMenu getInstance() {
		return g_instance;
	}

	/// <summary>
	/// One-time setup. It initialises every widget, lays out the settings and edit buttons for the
	/// screen class, hooks the button handlers, registers the instance and loads the fixed
	/// textures. fillView later reads newCurpage and PopSubMenu reads tabArray, so Init has to have
	/// run before the menu is pushed.
	/// </summary>
	public override void Init() {
		base.Init(false);
		Message.getInstance().clearMessageHeader();
		// Every tab starts at recorded page 0, so the first fillView for each tab clears its list
		// and scrolls it to the top.
		newCurpage = new NewCurPage();

		titleTab.SetNormalTxtColor(FontColor.White_FEFEFA);
		titleTab.SetOnNormalTxtColor(FontColor.DarkBrown_3C1E00);

		scrollSystemBox.Init();
		scrollInbox.Init();
		scrollInbox2.Init();
		scrollReport.Init();
		scrollReport.IsDebug = true;
		scrollSent.Init();

		// PopSubMenu uses tabArray[selectedTab] as the view to transition back to, so this order
		// must match the tab indices 0 to 3.
		tabArray = new ScrollView[] { scrollInbox, scrollInbox2, scrollReport, scrollSent };

		btnHome.Init();
		btnEdit.Init();
		btnCompose.Init();
		btnDelete.Init();
		btnMarkAsRead.Init();

		composeMenu.Init();
		inboxMenu.Init();
		reportMenu.Init();

		btnPageTurn.Init();
		composeObject.Init();

		bgMiddleTop.Init();
		bgBottom.Init();

		btnSelectAll.Init();

		tipForMessages.Init();
		tipForNewMessages.Init();

		btnEmpty.Init();

		NoMailAlert.Init();
		userSettingBtn.Init();
		userSettingBtn.OnClick = new System.Action(handleUserSetting);
		// Only three layouts exist. On iPhone X only the settings button moves, and btnEdit keeps
		// whatever rect it already had.
		if (KBN._Global.IsLargeResolution()) {
			userSettingBtn.rect.x = 410;
			userSettingBtn.rect.width = 65;
			btnEdit.rect.x = 480;
			btnEdit.rect.width = 150;
		} else if (KBN._Global.isIphoneX()) {
			userSettingBtn.rect.x = 380;
			userSettingBtn.rect.width = 85;
		} else {
			userSettingBtn.rect.x = 388;
			userSettingBtn.rect.width = 75;
			btnEdit.rect.x = 465;
			btnEdit.rect.width = 170;
		}
		userSettingBtn.rect.height = 64;
		userSettingBtn.rect.y = 2;
		btnCompose.OnClick = new System.Action(handleCompose);
		btnEmpty.OnClick = new System.Action(handleEmpty);
		btnDelete.OnClick = new System.Action(handleDelete);
		btnMarkAsRead.OnClick = new System.Action(handleMarkAsRead);
		btnEdit.OnClick = new System.Action(hanldeEdit);

		g_instance = this;
		// The callback returns null because the registered type is a Func<object>; its only effect
		// is dropping the static instance.
		GameMain.instance().resgisterRestartFunc(new System.Func<object>(() => {
			g_instance = null;
			return null;
		}));
		titleBack = TextureMgr.instance().BackgroundSpt().GetTile("bg_ui_second_layer");
		// Rect is a struct, so each coordinate is changed on a copy that is then assigned back.
		// Without the assignment, titleBack would not move.
		Rect titleRect = titleBack.rect;
		titleRect.x = 0;
		titleBack.rect = titleRect;
		titleRect = titleBack.rect;
		titleRect.y = 0;
		titleBack.rect = titleRect;
		Texture2D a = TextureMgr.instance().LoadTexture("ui_paper_bottomEmail", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(a, "ui_paper_bottomEmail");

		bgBottom.useTile = false;

		bgBottom.setBackground("tool bar_bottomnew", TextureType.BACKGROUND);

		bgMiddleTop.useTile = false;
		bgMiddleTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
		bgMiddleTop.mystyle.border = new RectOffset(27, 27, 0, 0);

		titleTab.SetDefaultNormalTxtColor(FontColor.White_FEFEFA);
		titleTab.SetDefaultOnNormalTxtColor(FontColor.DarkBrown_3C1E00);
		// All five lists share one top edge: 160 on large resolutions and 143 otherwise.
		if (KBN._Global.IsLargeResolution()) {
			scrollSystemBox.rect.y = 160;
			scrollInbox.rect.y = 160;
			scrollInbox2.rect.y = 160;
			scrollReport.rect.y = 160;
			scrollSent.rect.y = 160;
		} else {
			scrollSystemBox.rect.y = 143;
			scrollInbox.rect.y = 143;
			scrollInbox2.rect.y = 143;
			scrollReport.rect.y = 143;
			scrollSent.rect.y = 143;
		}

		// Pulling a list down past its end calls OnDropDown, which asks btnPageTurn for the next
		// page.
		scrollInbox.OnDropDown = new System.Action(OnDropDown);
		scrollInbox2.OnDropDown = new System.Action(OnDropDown);
		scrollSent.OnDropDown = new System.Action(OnDropDown);
		scrollReport.OnDropDown = g_curReportPage < Message.getInstance().CountPage(MessageCacheType.report) ? new System.Action(OnDropDown) : new System.Action(OnDropDown);
	}

	/// <summary>
	/// Opens UserSettingMenu on its first bar by passing barIndex 0.
	/// </summary>
	private void handleUserSetting() {
		object a = new Boo.Lang.Hash {
			{ "barIndex", 0 }
		};
		MenuMgr.getInstance().PushMenu("UserSettingMenu", a);
	}

	/// <summary>
	/// Copies totals and unread counts from Message into the fields, then writes the two tip labels
	/// for the selected tab; the sent tab shows no unread count. It then rebuilds the tab captions,
	/// adding unread counts in parentheses. For example, 3 unread reports give the report caption
	/// followed by "(3)", while 0 gives the bare caption. Every list callback calls it, including
	/// after an exception.
	/// </summary>
	public override void resetTipAndAlert() {
		MessageStatistics mode = Message.getInstance().MessageStatistics;
		g_totalNumSent = mode.AllOutBoxCount;
		g_totalNumIndex = mode.AllInboxCount;
		g_totalNumReport = Message.getInstance().AllReportCount;
		g_newNumReport = Message.getInstance().UnreadReportCount;
		g_newNumInbox = mode.UnReadInobxCount;
		g_newSysNumInbox = mode.UnreadSysMailCount;
		g_totalSysNumInbox = mode.AllSysMailCount;
		// Tab 0 is checked on its own; tabs 1 to 3 form the chain below, and only one of the
		// branches matches.
		if (titleTab.selectedIndex == 0) {
			tipForMessages.txt = g_totalSysNumInbox + " " + KBN.Datas.getArString("Common.NoMessages");
			tipForNewMessages.txt = g_newSysNumInbox + " " + KBN.Datas.getArString("Common.New");
		}
		if (titleTab.selectedIndex == 1) {
			tipForMessages.txt = g_totalNumIndex + " " + KBN.Datas.getArString("Common.NoMessages");
			tipForNewMessages.txt = g_newNumInbox + " " + KBN.Datas.getArString("Common.New");
		} else if (titleTab.selectedIndex == 2) {
			tipForMessages.txt = g_totalNumReport + " " + KBN.Datas.getArString("Common.NoMessages");
			tipForNewMessages.txt = g_newNumReport + " " + KBN.Datas.getArString("Common.New");
		} else if (titleTab.selectedIndex == 3) {
			tipForMessages.txt = g_totalNumSent + " " + KBN.Datas.getArString("Common.NoMessages");
			tipForNewMessages.txt = string.Empty;
		}

		string newInboxStr = null;
		if (g_newSysNumInbox != 0)
			newInboxStr = KBN.Datas.getArString("Chat.ExceptionName") + "(" + g_newSysNumInbox + ")";
		else
			newInboxStr = KBN.Datas.getArString("Chat.ExceptionName");
		string newMarchStr = null;
		if (g_newNumInbox != 0)
			newMarchStr = KBN.Datas.getArString("Common.Inbox") + "(" + g_newNumInbox + ")";
		else
			newMarchStr = KBN.Datas.getArString("Common.Inbox");
		string newReportStr = null;
		if (g_newNumReport != 0)
			newReportStr = KBN.Datas.getArString("Common.Report") + "(" + g_newNumReport + ")";
		else
			newReportStr = KBN.Datas.getArString("Common.Report");
		// Caption order has to match tabArray and the selectedTab checks: system mail, inbox,
		// report, sent.
		titleTab.toolbarStrings = new string[] {
			newInboxStr,
			newMarchStr,
			newReportStr,
			KBN.Datas.getArString("Common.Sent")
		};
	}

	public override void clickCompose(object param) {
		PushSubMenu(composeMenu, param);
	}

	public override void clickInbox(object param) {
		PushSubMenu(inboxMenu, param);
	}

	public override void clickReport(object param) {
		PushSubMenu(reportMenu, param);
	}

	/// <summary>
	/// Lets rows ask whether select-all is on; handleEdit's bar toggles btnSelectAll.
	/// </summary>
	public override bool isListItemSelectAll() {
		return btnSelectAll.selected;
	}

	public override bool isEditable() {
		return g_isEdit;
	}

	/// <summary>
	/// True while a sub-menu is stacked; set by PushSubMenu and cleared by PopSubMenu or OnPush.
	/// </summary>
	private bool g_isInSubMenu = false;
	public override bool isInSubMenu {
		get {
			return g_isInSubMenu;
		}
	}

	/// <summary>
	/// Hides the tab bar and disables the header back button while a sub-menu is shown. PopSubMenu
	/// undoes this only when the stack becomes empty.
	/// </summary>
	public override void PushSubMenu(SubMenu menu, object param) {
		g_isInSubMenu = true;
		menuHead.setBackBtnDisabled(true);
		titleTab.visible = false;
		base.PushSubMenu(menu, param);
	}

	/// <summary>
	/// Removes the top sub-menu and starts the transition back to the current list; a null or empty
	/// stack does nothing. oldMenu is set only when more than one entry remains. For example, with
	/// a stack of [compose, report], popping report leaves one entry, oldMenu becomes null and the
	/// tab bar stays hidden. Only at zero entries are the tab bar and back button restored.
	/// </summary>
	public override void PopSubMenu() {
		if (subMenuStack == null || (subMenuStack != null && subMenuStack.Count < 1))
			return;
		popMenu = subMenuStack[subMenuStack.Count - 1];
		subMenuStack.RemoveAt(subMenuStack.Count - 1);
		if (subMenuStack.Count > 1) {
			oldMenu = subMenuStack[subMenuStack.Count - 2];
		} else {
			if (subMenuStack.Count == 0) {
				g_isInSubMenu = false;
				titleTab.visible = true;
				menuHead.setBackBtnDisabled(false);
			}
			oldMenu = null;
		}

		// 保持和 PushSubMenu 对称
		popMenu.OnPop();

		// The POP_SUB_MENU state lets OnPop finish this transition instantly if the whole menu
		// closes partway through it.
		curState = State.POP_SUB_MENU;
		trans.StartTrans(popMenu, tabArray[selectedTab]);
	}

	/// <summary>
	/// If the menu is closed during a sub-menu transition, the transition is finished at once: true
	/// for a push and false for a pop. This keeps a half-moved sub-menu from staying on screen. It
	/// also shows the payment area again, which OnPush had hidden.
	/// </summary>
	public override void OnPop() {
		base.OnPop();
		if (curState == State.IDLE) {
			// Ignore transition
		} else if (curState == State.PUSH_SUB_MENU) {
			trans.instantFinishTrans(true);
		} else if (curState == State.POP_SUB_MENU) {
			trans.instantFinishTrans(false);
		}
		menuHead.setPaymentContentsVisible(true);
	}

	/// <summary>
	/// Drops every row, every stacked sub-menu and the cached message headers, so the next push
	/// starts from empty lists.
	/// </summary>
	public override void OnPopOver() {
		scrollSystemBox.clearUIObject();
		scrollInbox.clearUIObject();
		scrollInbox2.clearUIObject();
		scrollReport.clearUIObject();
		scrollSent.clearUIObject();
		subMenuStack.Clear();
		Message.getInstance().clearMessageHeader();

		base.OnPopOver();
	}

	/// <summary>
	/// A null dictionary or a "BackButton" entry other than "Outpost" gives the home motif; only
	/// "Outpost" gives the outpost motif.
	/// </summary>
	private void InitBackButton(System.Collections.Hashtable paramDict) {
		if (paramDict == null) {
			menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_HOME);
			return;
		}
		string name = KBN._Global.GetString(paramDict["BackButton"]);
		if (name == "Outpost") {
			menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_OUTPOST);
		} else {
			menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_HOME);
		}
	}

	/// <summary>
	/// False from OnPush until handlePushdone runs; fillView and the loading step in Update do
	/// nothing while it is false.
	/// </summary>
	private bool UI_done = false;
	/// <summary>
	/// Prepares a fresh visit. It reloads textures, zeroes the totals, sets unread counts to -1
	/// until resetTipAndAlert fills them, resets every tab to page 1 and sets localized texts. It
	/// also reads the push Hashtable for the back-button motif, compose mode and the
	/// open-on-reports options.
	/// </summary>
	public override void OnPush(object param) {
		this.checkIphoneXAdapter();
		UI_done = false;

		Texture2D a = TextureMgr.instance().LoadTexture("ui_paper_bottomEmail", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(a, "ui_paper_bottomEmail");
		marginT = TextureMgr.instance().LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);

		g_isInSubMenu = false;

		g_totalSysNumInbox = 0;
		g_totalNumIndex = 0;
		g_totalNumReport = 0;
		g_totalNumSent = 0;

		g_newNumInbox = -1;
		g_newNumReport = -1;
		g_newSysNumInbox = -1;

		// Kept true so Update does not load before handlePushdone clears it through
		// resetPageInfor.
		g_hasGetScrollData = true;

		// When the menu is re-pushed with sub-menus still stacked, the tab bar stays hidden and
		// the back button stays disabled.
		if (subMenuStack.Count > 0) {
			menuHead.setBackBtnDisabled(true);
			titleTab.visible = false;
		} else {
			menuHead.setBackBtnDisabled(false);
			titleTab.visible = true;
		}

		g_isCompose = false;
		seed = GameMain.instance().getSeed();
		g_curReportPage = 1;

		g_curSysInboxPage = 1;
		g_curInboxPage = 1;
		g_curSentPage = 1;

		// The page-turn control calls back through a Boo callable, so changePage is wrapped by
		// ToCallable.
		btnPageTurn.setFunction(ToCallable(new System.Action<int>(changePage)));

		menuHead.setTitle(KBN.Datas.getArString("ModalTitle.Email"));
		btnHome.txt = KBN.Datas.getArString("Common.Back");
		btnCompose.txt = KBN.Datas.getArString("Common.Compose");
		btnDelete.txt = KBN.Datas.getArString("Common.Delete");
		btnMarkAsRead.txt = KBN.Datas.getArString("Common.Mark");
		NoMailAlert.txt = KBN.Datas.getArString("MessagesModal.NoEmail");
		string inbox = KBN.Datas.getArString("Common.Inbox");
		string report = KBN.Datas.getArString("Common.Report");
		string exceptionName = KBN.Datas.getArString("Chat.ExceptionName");
		titleTab.toolbarStrings = new string[] {
			exceptionName,//系统过来的消息
			inbox,
			report,
			KBN.Datas.getArString("Common.Sent")
		};
		System.Collections.Hashtable paramDict = param as System.Collections.Hashtable;
		InitBackButton(paramDict);
		// object.Equals compares the boxed string by value, so only the exact text "compose"
		// enables compose mode.
		if (paramDict["subMenu"] != null && object.Equals(paramDict["subMenu"], SUBMENU_COMPOSE)) {
			g_isCompose = true;
			g_hasGetScrollData = true;
			composeObject.setData(param);
		}
		// In compose mode no tab bar is drawn, so the middle background starts higher at 86
		// instead of 140.
		if (g_isCompose)
			bgStartY = 86;
		else
			bgStartY = 140;
		menuHead.setPaymentContentsVisible(false);
		// The string "true" under "OpenReport" or "PveOpenReport" opens the report tab (index 2).
		// The Pve variant also swaps the back button's normal and pressed textures.
		if (paramDict["OpenReport"] != null && object.Equals(paramDict["OpenReport"], "true")) {
			getInstance().titleTab.selectedIndex = 2;
		} else if (paramDict["PveOpenReport"] != null && object.Equals(paramDict["PveOpenReport"], "true")) {
			getInstance().titleTab.selectedIndex = 2;
			menuHead.btn_back.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_back2_normal", TextureType.BUTTON);
			menuHead.btn_back.mystyle.active.background = TextureMgr.instance().LoadTexture("button_back2_down", TextureType.BUTTON);
		}
	}

	/// <summary>
	/// MonoBehaviour.Invoke calls the method by name after 0.1 seconds, so renaming handlePushdone
	/// would silently stop the first load.
	/// </summary>
	public override void PushDone() {
		Invoke("handlePushdone", 0.1f);
	}

	/// <summary>
	/// Allows loading to start and clears g_hasGetScrollData, so the next Update calls fillView for
	/// the selected tab.
	/// </summary>
	private void handlePushdone() {
		UI_done = true;
		resetPageInfor();
	}

	/// <summary>
	/// Steps the selected tab's page back by one when deleteNum equals every counted row on it,
	/// clamping the page at 1. For example, on page 3 with 10 rows, deleting all 10 moves to page
	/// 2; on page 1 it stays at 1. Deleting fewer rows keeps the page.
	/// </summary>
	public override void changePageWhenDelMessage(int deleteNum) {
		if (selectedTab == 0) {
			if (deleteNum == (!g_inboxHasChangePage ? scrollInbox.numUIObject : scrollInbox.numUIObject - 1)) {
				g_curSysInboxPage--;
				if (g_curSysInboxPage == 0)
					g_curSysInboxPage = 1;
			}
		}
		if (selectedTab == 1) {
			if (deleteNum == (!g_inboxHasChangePage ? scrollInbox2.numUIObject : scrollInbox2.numUIObject - 1)) {
				g_curInboxPage--;
				if (g_curInboxPage == 0)
					g_curInboxPage = 1;
			}
		}
		if (selectedTab == 2) {
			if (deleteNum == (!g_reportHasChangePage ? scrollReport.numUIObject : scrollReport.numUIObject - 1)) {
				g_curReportPage--;
				if (g_curReportPage == 0)
					g_curReportPage = 1;
			}
		}
		if (selectedTab == 3) {
			if (deleteNum == (!g_sentHasChangePage ? scrollSent.numUIObject : scrollSent.numUIObject - 1)) {
				g_curSentPage--;
				if (g_curSentPage == 0)
					g_curSentPage = 1;
			}
		}
	}

	/// <summary>
	/// Clears the clicked highlight on every counted row of the selected tab.
	/// </summary>
	public override void resetComponentsUnclicked() {
		UnityScript.Lang.Array infoList = new UnityScript.Lang.Array();
		int count = 0;
		if (selectedTab == 0) {
			infoList = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			count = !g_inboxHasChangePage ? scrollInbox.numUIObject : scrollInbox.numUIObject - 1;
		} else if (selectedTab == 1) {
			infoList = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			count = !g_inboxHasChangePage ? scrollInbox2.numUIObject : scrollInbox2.numUIObject - 1;
		} else if (selectedTab == 2) {
			infoList = scrollReport.getUIObject() as UnityScript.Lang.Array;
			count = !g_reportHasChangePage ? scrollReport.numUIObject : scrollReport.numUIObject - 1;
		} else if (selectedTab == 3) {
			infoList = scrollSent.getUIObject() as UnityScript.Lang.Array;
			count = !g_sentHasChangePage ? scrollSent.numUIObject : scrollSent.numUIObject - 1;
		}

		EmailItem item = null;
		for (int i = 0; i < count; i++) {
			item = infoList[i] as EmailItem;
			item.setClicked(false);
		}
	}
	private bool g_inboxHasChangePage;
	private bool g_inbox2_HasChangePage;
	private bool g_sentHasChangePage;
	private bool g_reportHasChangePage;
	/// <summary>
	/// Stores the requested page for the selected tab. resetPageInfor then makes the next Update
	/// reload through fillView.
	/// </summary>
	private void changePage(int curPage) {
		if (selectedTab == 0)
			g_curSysInboxPage = curPage;
		if (selectedTab == 1)
			g_curInboxPage = curPage;
		if (selectedTab == 2) {
			g_curReportPage = curPage;
			scrollReport.OnDropDown = g_curReportPage < Message.getInstance().CountPage(MessageCacheType.report) ? new System.Action(OnDropDown) : new System.Action(OnDropDown);
		}
		if (selectedTab == 3)
			g_curSentPage = curPage;

		resetPageInfor();
	}

	private void OnDropDown() {
		btnPageTurn.GoToNextPage();
	}
	/// <summary>
	/// Leaves edit mode, turns select-all off and requests a reload, which Update performs on its
	/// next frame once UI_done is set.
	/// </summary>
	public override void resetPageInfor() {
		g_isEdit = false;
		g_hasGetScrollData = false;
		btnSelectAll.selected = false;
	}
	/// <summary>
	/// Sends every tab back to page 1 without reloading; the pages take effect at the next
	/// fillView.
	/// </summary>
	public override void resetMessageCurPage() {
		g_curSysInboxPage = 1;
		g_curInboxPage = 1;
		g_curSentPage = 1;
		g_curReportPage = 1;
	}

	//新建页列表页码数记录
	[System.Serializable]
	public class NewCurPage {
		public int tab0;
		public int tab1;
		public int tab2;
		public int tab3;
	}
	private NewCurPage newCurpage;

	private int g_curSysInboxPage = 1;
	private int g_curReportPage = 1;
	private int g_curInboxPage = 1;
	private int g_curSentPage = 1;
	private int g_totalNumIndex = 0;
	private int g_totalNumReport = 0;
	private int g_totalNumSent = 0;
	/// <summary>
	/// -1 until the first resetTipAndAlert replaces the unread counts with values from Message.
	/// </summary>
	private int g_newNumInbox = -1;
	private int g_newSysNumInbox = -1;
	private int g_totalSysNumInbox = 0;
	private int g_newNumReport = -1;
	/// <summary>
	/// Set from the last loaded page; when false, DrawItem shows NoMailAlert instead of the list.
	/// </summary>
	private bool g_hasEmail = true;//默认列表不为空

	/// <summary>
	/// Requests the selected tab's current page from Message and does nothing before UI_done. A
	/// recorded page of 0 first clears the list and scrolls it to the top. If the recorded page is
	/// at or below the current one, the page is requested with a final argument of 0 and rows are
	/// appended. If it is higher, the list is cleared and the final argument is 1. For example, on
	/// tab 2 with recorded page 3 and current page 1, the list is cleared, ShowReportList(1, ...,
	/// 1) runs, and 1 is recorded.
	/// </summary>
	public override void fillView(bool isRefresh) {
		if (UI_done) {
			if (selectedTab == 0) {
				if (newCurpage.tab0 == 0) {
					scrollInbox.clearUIObject();
					scrollInbox.MoveToTop();
				}
				if (newCurpage.tab0 <= g_curSysInboxPage) {
					Message.getInstance().ShowList("inbox", g_curSysInboxPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetSysInboxList)), true, ToCallable(new System.Action(exceptionCallback)), 1, 0);
					newCurpage.tab0 = g_curSysInboxPage;
				} else if (newCurpage.tab0 > g_curSysInboxPage) {
					scrollInbox.clearUIObject();
					Message.getInstance().ShowList("inbox", g_curSysInboxPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetSysInboxList)), true, ToCallable(new System.Action(exceptionCallback)), 1, 1);
					newCurpage.tab0 = g_curSysInboxPage;
				}
			} else if (selectedTab == 1) {
				if (newCurpage.tab1 == 0) {
					scrollInbox2.clearUIObject();
					scrollInbox2.MoveToTop();
				}
				if (newCurpage.tab1 <= g_curInboxPage) {
					Message.getInstance().ShowList("inbox", g_curInboxPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetInboxList)), true, ToCallable(new System.Action(exceptionCallback)), 0, 0);
					newCurpage.tab1 = g_curInboxPage;
				} else if (newCurpage.tab1 > g_curInboxPage) {
					scrollInbox2.clearUIObject();
					Message.getInstance().ShowList("inbox", g_curInboxPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetInboxList)), true, ToCallable(new System.Action(exceptionCallback)), 0, 1);
					newCurpage.tab1 = g_curInboxPage;
				}
			} else if (selectedTab == 2) {
				if (newCurpage.tab2 == 0) {
					scrollReport.clearUIObject();
					scrollReport.MoveToTop();
				}
				if (newCurpage.tab2 <= g_curReportPage) {
					Message.getInstance().ShowReportList(g_curReportPage, ToCallable(new System.Action<UnityScript.Lang.Array>(resultGetReportList)), ToCallable(new System.Action(exceptionCallback)), 0);
					newCurpage.tab2 = g_curReportPage;
				} else if (newCurpage.tab2 > g_curReportPage) {
					scrollReport.clearUIObject();
					Message.getInstance().ShowReportList(g_curReportPage, ToCallable(new System.Action<UnityScript.Lang.Array>(resultGetReportList)), ToCallable(new System.Action(exceptionCallback)), 1);
					newCurpage.tab2 = g_curReportPage;
				}
			} else if (selectedTab == 3) {
				if (newCurpage.tab3 == 0) {
					scrollSent.clearUIObject();
					scrollSent.MoveToTop();
				}
				if (newCurpage.tab3 <= g_curSentPage) {
					Message.getInstance().ShowList("outbox", g_curSentPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetOutBoxList)), true, ToCallable(new System.Action(exceptionCallback)));
					newCurpage.tab3 = g_curSentPage;
				} else if (newCurpage.tab3 > g_curSentPage) {
					scrollSent.clearUIObject();
					Message.getInstance().ShowList("outbox", g_curSentPage, ToCallable(new System.Action<HashObject, UnityScript.Lang.Array>(resultGetOutBoxList)), true, ToCallable(new System.Action(exceptionCallback)), 0, 1);
					newCurpage.tab3 = g_curSentPage;
				}
			}
		}
	}

	/// <summary>
	/// Failure handler handed to Message; it does nothing, so a failed request leaves the list as
	/// it was.
	/// </summary>
	private void exceptionCallback() {
	}
	/// <summary>
	/// The lists scroll only while the tab bar is visible, so they stay still while a sub-menu is
	/// stacked over them.
	/// </summary>
	private void UpdateScrollView() {
		scrollInbox.scrollAble = titleTab.visible;
		//titleTab和ScrollView滑动冲突问题解决
		scrollInbox2.scrollAble = titleTab.visible;
		scrollReport.scrollAble = titleTab.visible;
		scrollSent.scrollAble = titleTab.visible;
	}
	/// <summary>
	/// Runs every frame. It updates the header and compose widgets, reloads after a tab switch or
	/// any reset, updates and lays out only the selected list, and positions the tips and the
	/// delete button for that tab.
	/// </summary>
	public override void Update() {
		base.Update();
		menuHead.Update();
		composeObject.Update();
		composeMenu.Update();
		// A tab switch resets edit state and clears g_hasGetScrollData, so the block below loads
		// the new tab in the same frame.
		if (g_oldSelectTab != selectedTab && UI_done)
			resetPageInfor();
		if (!g_hasGetScrollData && UI_done) {
			// Assumes mail exists until a list callback reports otherwise, so the list area is
			// drawn while the page loads.
			g_hasEmail = true;
			fillView(false);
			g_hasGetScrollData = true;
			g_oldSelectTab = selectedTab;
		}
		if (selectedTab == 0) {
			scrollInbox.Update();
			scrollInbox.AutoLayout();
			tipForMessages.rect.y = 886;
			tipForNewMessages.rect.y = 916;
			btnDelete.rect.x = 245;
		} else if (selectedTab == 1) {
			scrollInbox2.Update();
			scrollInbox2.AutoLayout();
			tipForMessages.rect.y = 886;
			tipForNewMessages.rect.y = 916;
			btnDelete.rect.x = 245;
		} else if (selectedTab == 2) {
			scrollReport.Update();
			scrollReport.AutoLayout();
			tipForMessages.rect.y = 886;
			tipForNewMessages.rect.y = 916;
			btnDelete.rect.x = 245;
		} else if (selectedTab == 3) {
			scrollSent.Update();
			scrollSent.AutoLayout();
			tipForMessages.rect.y = 886;
			// The sent tab has no mark button and no unread tip, so delete moves right to x 475.
			btnDelete.rect.x = 475;
		}
		UpdateScrollView();
	}

	/// <summary>
	/// Skips drawing while a sub-menu sits idle over the menu. In compose mode it draws the compose
	/// widgets and back button. Otherwise titleTab.Draw returns the clicked tab, which becomes
	/// selectedTab for the next Update, and a tab change clears the sub-menu stack.
	/// </summary>
	public override void DrawTitle() {
		if (subMenuStack.Count > 0 && curState == State.IDLE)
			return;

		if (g_isCompose) {
			titleBack.Draw();
			DrawMiddleBg();
			composeObject.Draw();
			btnHome.Draw();
			btnHome.txt = KBN.Datas.getArString("Common.Back");
		} else {
			DrawMiddleBg();
			frameTop.Draw();
			selectedTab = titleTab.Draw();
			if (lastTab != selectedTab) {
				ClearMenuStack();
				lastTab = selectedTab;
			}
		}
	}

	/// <summary>
	/// Like DrawTitle, the header is not drawn while a sub-menu is idle on top.
	/// </summary>
	public override void DrawBackground() {
		if (subMenuStack.Count > 0 && curState == State.IDLE)
			return;

		menuHead.Draw();
	}

	/// <summary>
	/// The bottom bar has two states. Edit mode draws delete, mark (not on the sent tab) and
	/// select-all, and labels the edit button as cancel. Normal mode draws compose, the count tips
	/// and empty, and labels it edit.
	/// </summary>
	public override void DrawItem() {
		if (!g_isCompose) {
			if (g_hasEmail)
				base.DrawItem();
			else
				NoMailAlert.Draw();

			bgBottom.Draw();
			btnEdit.Draw();
			userSettingBtn.Draw();
			if (g_isEdit) {
				btnDelete.Draw();
				if (selectedTab != 3)
					btnMarkAsRead.Draw();

				btnSelectAll.Draw();
				btnEdit.txt = KBN.Datas.getArString("Common.Cancel_Button");//取消
			} else {
				btnCompose.Draw();
				string edit = KBN.Datas.getArString("Common.Edit");
				btnEdit.txt = KBN.Datas.getArString("Common.Edit");
				btnEmpty.txt = KBN.Datas.getArString("Common.Empty");

				tipForMessages.Draw();
				tipForNewMessages.Draw();
				btnEmpty.Draw();
			}
		}
	}

	/// <summary>
	/// Routes inbox and system-mail results into getInboxList with the matching cache type.
	/// </summary>
	public override void resultGetInboxList(HashObject _result, UnityScript.Lang.Array headers) {
		getInboxList(_result, headers, MessageCacheType.inbox);
	}

	public override void resultGetSysInboxList(HashObject _result, UnityScript.Lang.Array headers) {
		getInboxList(_result, headers, MessageCacheType.sysInbox);
	}

	/// <summary>
	/// For each non-null header at index i, it reads the cached header and skips it if its
	/// messageId is already shown. _GetScrollItem returns [system ids, other ids] for these tabs,
	/// so both are checked. Otherwise it clones the prefab, sets its data and adds it to the list
	/// for the cache type, at y = i times row height. For example, i 3 with height 100 gives y 300.
	/// An exception is reported to the server, and the method refreshes the tips and returns
	/// without touching the page control. A null _result only refreshes the tips.
	/// </summary>
	public override void getInboxList(HashObject _result, UnityScript.Lang.Array headers, MessageCacheType _type) {
		if (_result != null) {
			int i = 0;
			try {
				UnityScript.Lang.Array item_array = _GetScrollItem();
				for (i = 0; i < headers.length; i++) {
					if (headers[i] == null)
						continue;
					// System mail reads headers as INBOX_TYPE and ordinary inbox as INBOX_TYPE2,
					// the same split used by resetData below.
					HashObject hd = _type != MessageCacheType.sysInbox ? Message.getInstance().getMessageHeader(INBOX_TYPE2, i) : Message.getInstance().getMessageHeader(INBOX_TYPE, i);
					int msgId = KBN._Global.INT32(hd["messageId"]);
					if (array_contain(item_array[0] as UnityScript.Lang.Array, msgId))
						continue;
					if (array_contain(item_array[1] as UnityScript.Lang.Array, msgId))
						continue;

					EmailItem item = (EmailItem)UnityEngine.Object.Instantiate(emailItem);
					if (_type == MessageCacheType.sysInbox) {
						item.resetData(_type != MessageCacheType.sysInbox ? INBOX_TYPE2 : INBOX_TYPE, i);
						scrollInbox.SetItemAutoScale(item);
					} else if (_type == MessageCacheType.inbox) {
						item.resetData(_type != MessageCacheType.sysInbox ? INBOX_TYPE2 : INBOX_TYPE, i);
						scrollInbox2.SetItemAutoScale(item);
					}

					item.rect.y = i * item.rect.height;

					if (_type == MessageCacheType.sysInbox)
						scrollInbox.addUIObject(item);
					else if (_type == MessageCacheType.inbox)
						scrollInbox2.addUIObject(item);
				}
			} catch (System.Exception e) {
				KBN.UnityNet.reportErrorToServer("EmailMenu", null, "Client Exception", e.Message, false);
				resetTipAndAlert();
				return;
			}

			// After the loop, i equals headers.length, so any non-empty header array counts as
			// having mail even when every entry was skipped. Only an empty array gives false.
			g_hasEmail = (i > 0 ? true : false);

			// The page control gets the server's pageNo and the page count Message holds for this
			// cache type.
			btnPageTurn.setData(KBN._Global.INT32(_result["pageNo"]), Message.getInstance().CountPage(_type));
		}
		resetTipAndAlert();
	}
	private static bool isSuccessReport(HashObject header, HashObject data) {
		return Message.getInstance().IsSuccessReport(header, data);
	}
	/// <summary>
	/// Stores the report data delivered to viewMarchReportWithoutSetRead's callback;
	/// resultGetReportList passes g_data to isSuccessReport.
	/// </summary>
	private void successFunc(HashObject result) {
		g_data = result;
	}

	/// <summary>
	/// Both sides are compared as integers after KBN._Global.INT32, and a null array never contains
	/// anything.
	/// </summary>
	private bool array_contain(UnityScript.Lang.Array array, int obj) {
		if (array != null) {
			for (int i = 0; i < array.length; i++) {
				if (KBN._Global.INT32(array[i]) == obj)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds report rows the same way getInboxList builds mail rows. The differences are that ids
	/// come from "rid", the existing ids form one flat array, each row gets Init, and a success or
	/// failure icon is chosen per row. The page control receives g_curReportPage rather than a page
	/// number from the server. Exceptions are reported, then the tips are refreshed and the method
	/// returns early.
	/// </summary>
	public override void resultGetReportList(UnityScript.Lang.Array headers) {
		int i = 0;
		try {
			UnityScript.Lang.Array item_array = _GetScrollItem();
			for (i = 0; i < headers.length; i++) {
				if (headers[i] == null)
					continue;
				HashObject hd = Message.getInstance().getMessageHeader(REPORT_TYPE, i);
				int rId = KBN._Global.INT32(hd["rid"]);
				if (array_contain(item_array, rId))
					continue;

				EmailItem item = (EmailItem)UnityEngine.Object.Instantiate(emailItem);
				item.resetData(REPORT_TYPE, i);
				scrollReport.SetItemAutoScale(item);
				item.rect.y = i * item.rect.height;
				item.Init();
				scrollReport.addUIObject(item);
				HashObject hd2 = Message.getInstance().getMessageHeader(REPORT_TYPE, i);
				int rid = KBN._Global.INT32(hd2["rid"]);
				int side = KBN._Global.INT32(hd2["side"]);
				// Fetches the report body without marking it read, so opening the list does not
				// change unread counts.
				Message.getInstance().viewMarchReportWithoutSetRead(rid, side, ToCallable(new System.Action<HashObject>(successFunc)));
				int marchtype = KBN._Global.INT32(hd2["marchtype"]);
				// March types 20 and 23 always get the success icon; other types are judged by
				// Message.IsSuccessReport on the header and g_data.
				if (marchtype == 20 || marchtype == 23)
					item.setReportIconBySuccessState(true);
				else
					item.setReportIconBySuccessState(isSuccessReport(hd2, g_data));
			}
		} catch (System.Exception e) {
			KBN.UnityNet.reportErrorToServer("EmailMenu", null, "Client Exception", e.Message, false);
			resetTipAndAlert();
			return;
		}

		g_hasEmail = (i > 0 ? true : false);

		btnPageTurn.setData(g_curReportPage, Message.getInstance().CountPage(MessageCacheType.report));
		resetTipAndAlert();
	}

	/// <summary>
	/// Builds sent-mail rows only when the result's "ok" value is true; otherwise only the tips are
	/// refreshed. Duplicates are skipped by messageId against the flat id list of the sent tab.
	/// </summary>
	public override void resultGetOutBoxList(HashObject rslt, UnityScript.Lang.Array headers) {
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(rslt["ok"].Value)) {
			int i = 0;
			try {
				UnityScript.Lang.Array item_array = _GetScrollItem();
				for (i = 0; i < headers.length; i++) {
					if (headers[i] == null)
						continue;
					HashObject hd = Message.getInstance().getMessageHeader(SENT_TYPE, i);
					int msgId = KBN._Global.INT32(hd["messageId"]);
					if (array_contain(item_array, msgId))
						continue;

					EmailItem item = (EmailItem)UnityEngine.Object.Instantiate(emailItem);
					item.resetData(SENT_TYPE, i);
					scrollSent.SetItemAutoScale(item);
					item.rect.y = i * item.rect.height;
					scrollSent.addUIObject(item);
				}
			} catch (System.Exception e) {
				KBN.UnityNet.reportErrorToServer("EmailMenu", null, "Client Exception", e.Message, false);
				resetTipAndAlert();
				return;
			}
			g_hasEmail = (i > 0 ? true : false);
			btnPageTurn.setData(KBN._Global.INT32(rslt["pageNo"]), Message.getInstance().CountPage(MessageCacheType.outbox));
		}
		resetTipAndAlert();
	}

	/// <summary>
	/// Collects the ids of selected rows in the selected tab. Tabs 0 and 1 return [system ids,
	/// other ids], split by isSysBox. Tabs 2 and 3 return one flat id list. For example, a selected
	/// system mail 5 and inbox mails 8 and 9 give [[5],[8,9]]. Every UI object is counted and
	/// expected to be an EmailItem.
	/// </summary>
	private UnityScript.Lang.Array _CheckSelectedItem() {
		UnityScript.Lang.Array infoList = null;
		int count = 0;
		bool hasChange = false;
		if (selectedTab == 0) {
			infoList = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 1) {
			infoList = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 2) {
			infoList = scrollReport.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_reportHasChangePage;
		} else if (selectedTab == 3) {
			infoList = scrollSent.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_sentHasChangePage;
		}

		UnityScript.Lang.Array retValue = new UnityScript.Lang.Array();
		count = infoList.length;
		UnityScript.Lang.Array m = new UnityScript.Lang.Array();
		UnityScript.Lang.Array s = new UnityScript.Lang.Array();
		UnityScript.Lang.Array valueO = new UnityScript.Lang.Array();

		EmailItem item = null;
		for (int i = 0; i < count; i++) {
			item = infoList[i] as EmailItem;
			if (item.isSelect) {
				if (selectedTab == 0 || selectedTab == 1) {
					if (item.isSysBox)
						s.Add(item.id);
					else
						m.Add(item.id);
				} else {
					valueO.Add(item.id);
				}
			}
		}

		if (selectedTab == 0 || selectedTab == 1) {
			retValue.push(s);
			retValue.push(m);
		} else {
			retValue = valueO;
		}

		return retValue;
	}

	/// <summary>
	/// Same shape as _CheckSelectedItem but covers every row, whether selected or not. The list
	/// callbacks use it to skip ids already shown.
	/// </summary>
	private UnityScript.Lang.Array _GetScrollItem() {
		UnityScript.Lang.Array infoList = null;
		int count = 0;
		bool hasChange = false;
		if (selectedTab == 0) {
			infoList = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 1) {
			infoList = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 2) {
			infoList = scrollReport.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_reportHasChangePage;
		} else if (selectedTab == 3) {
			infoList = scrollSent.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_sentHasChangePage;
		}

		UnityScript.Lang.Array retValue = new UnityScript.Lang.Array();
		count = infoList.length;
		UnityScript.Lang.Array m = new UnityScript.Lang.Array();
		UnityScript.Lang.Array s = new UnityScript.Lang.Array();
		UnityScript.Lang.Array valueO = new UnityScript.Lang.Array();

		EmailItem item = null;
		for (int i = 0; i < count; i++) {
			item = infoList[i] as EmailItem;
			if (selectedTab == 0 || selectedTab == 1) {
				if (item.isSysBox)
					s.Add(item.id);
				else
					m.Add(item.id);
			} else {
				valueO.Add(item.id);
			}
		}

		if (selectedTab == 0 || selectedTab == 1) {
			retValue.push(s);
			retValue.push(m);
		} else {
			retValue = valueO;
		}

		return retValue;
	}

	/// <summary>
	/// Same shape as _CheckSelectedItem but returns the EmailItem rows themselves. The success
	/// callbacks use it, so the selection must still be set when they run.
	/// </summary>
	private UnityScript.Lang.Array _CheckSelectedItemObj() {
		UnityScript.Lang.Array infoList = null;
		int count = 0;
		bool hasChange = false;
		if (selectedTab == 0) {
			infoList = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 1) {
			infoList = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_inboxHasChangePage;
		} else if (selectedTab == 2) {
			infoList = scrollReport.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_reportHasChangePage;
		} else if (selectedTab == 3) {
			infoList = scrollSent.getUIObject() as UnityScript.Lang.Array;
			hasChange = g_sentHasChangePage;
		}

		UnityScript.Lang.Array retValue = new UnityScript.Lang.Array();
		count = infoList.length;
		UnityScript.Lang.Array m = new UnityScript.Lang.Array();
		UnityScript.Lang.Array s = new UnityScript.Lang.Array();
		UnityScript.Lang.Array valueO = new UnityScript.Lang.Array();

		EmailItem item = null;
		for (int i = 0; i < count; i++) {
			item = infoList[i] as EmailItem;
			if (item.isSelect) {
				if (selectedTab == 0 || selectedTab == 1) {
					if (item.isSysBox)
						s.Add(item);
					else
						m.Add(item);
				} else {
					valueO.Add(item);
				}
			}
		}

		if (selectedTab == 0 || selectedTab == 1) {
			retValue.push(s);
			retValue.push(m);
		} else {
			retValue = valueO;
		}

		return retValue;
	}

	/// <summary>
	/// Asks for confirmation before emptying the selected tab. The tab's total count replaces the
	/// "%1$s" placeholder in the localized text. Confirming closes the dialog and then runs
	/// doEmptybox.
	/// </summary>
	public override void handleEmpty() {
		ConfirmDialog confirm = MenuMgr.getInstance().getConfirmDialog();
		confirm.setLayout(600, 380);
		confirm.setTitleY(60);
		confirm.setContentRect(70, 140, 0, 100);
		string msg = "";
		if (titleTab.selectedIndex == 0)
			msg = (g_totalSysNumInbox + "");
		else if (titleTab.selectedIndex == 1)
			msg = (g_totalNumIndex + "");
		else if (titleTab.selectedIndex == 2)
			msg = (g_totalNumReport + "");
		else if (titleTab.selectedIndex == 3)
			msg = (g_totalNumSent + "");
		string content = KBN.Datas.getArString("Common.EmptyConfirm").Replace("%1$s", msg);

		MenuMgr.getInstance().PushConfirmDialog(content, "", (object arg) => {
			MenuMgr.getInstance().PopMenu("");
			doEmptybox();
		}, null);
		// The default button texts are applied after the dialog is pushed.
		confirm.setDefaultButtonText();
	}

	/// <summary>
	/// Empties the selected tab through Message, and successEmpty reloads it. selectedTab holds one
	/// value, so only one call runs.
	/// </summary>
	private void doEmptybox() {
		if (selectedTab == 0)
			Message.getInstance().EmptySysInboxMessages(successEmpty);
		if (selectedTab == 1)
			Message.getInstance().EmptyInboxMessages(successEmpty);
		else if (selectedTab == 2)
			Message.getInstance().EmptyReportMessages(successEmpty);
		else if (selectedTab == 3)
			Message.getInstance().EmptyOutboxMessages(successEmpty);
	}
	/// <summary>
	/// Only "DeleteFuncAction" notifications are handled; all other types are ignored.
	/// </summary>
	public override void handleNotification(string type, object body) {
		if (type == "DeleteFuncAction")
			DeleteFuncAction(body);
	}
	/// <summary>
	/// Removes rows whose id matches the deleted item in the notification body. Mail tabs match on
	/// "messageId" and the report tab on "rid". Only the selected tab's list is searched.
	/// </summary>
	private void DeleteFuncAction(object body) {
		HashObject infos = body as HashObject;
		UnityScript.Lang.Array itemList = null;
		int msgId = 0;

		if (selectedTab == 0) {
			itemList = scrollInbox.getUIObject() as UnityScript.Lang.Array;
			msgId = KBN._Global.INT32(infos["messageId"]);
			for (int i = 0; i < itemList.length; i++) {
				if ((itemList[i] as EmailItem).id == msgId)
					scrollInbox.removeUIObject(itemList[i] as EmailItem);
			}
		} else if (selectedTab == 1) {
			itemList = scrollInbox2.getUIObject() as UnityScript.Lang.Array;
			msgId = KBN._Global.INT32(infos["messageId"]);
			for (int i = 0; i < itemList.length; i++) {
				if ((itemList[i] as EmailItem).id == msgId)
					scrollInbox2.removeUIObject(itemList[i] as EmailItem);
			}
		} else if (selectedTab == 2) {
			itemList = scrollReport.getUIObject() as UnityScript.Lang.Array;
			msgId = KBN._Global.INT32(infos["rid"]);
			for (int i = 0; i < itemList.length; i++) {
				if ((itemList[i] as EmailItem).id == msgId)
					scrollReport.removeUIObject(itemList[i] as EmailItem);
			}
		} else if (selectedTab == 3) {
			itemList = scrollSent.getUIObject() as UnityScript.Lang.Array;
			msgId = KBN._Global.INT32(infos["messageId"]);
			for (int i = 0; i < itemList.length; i++) {
				if ((itemList[i] as EmailItem).id == msgId)
					scrollSent.removeUIObject(itemList[i] as EmailItem);
			}
		}
	}

	/// <summary>
	/// Deletes the selected rows. For tabs 0 and 1, at least one id must be selected in either
	/// sub-array; system ids and other ids go to separate Message calls, and only the second one
	/// carries the callback that removes rows. Tab 0 uses the True variants of both calls. Tabs 2
	/// and 3 convert the flat list to int[] with ToBuiltin. For example, 2 system ids plus 3 inbox
	/// ids give deleteNum 5.
	/// </summary>
	public override void handleDelete() {
		UnityScript.Lang.Array param = _CheckSelectedItem();
		if (param != null && param.length > 0) {
			if (selectedTab == 0) {
				if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
					changePageWhenDelMessage((param[0] as UnityScript.Lang.Array).length + (param[1] as UnityScript.Lang.Array).length);
					Message.getInstance().DeleteSysMessagesTrue(ToIntArray(param[0]), null);
					Message.getInstance().DeleteInboxMessagesTrue(ToIntArray(param[1]), successDeleteMesInboxNew);
				}
			} else if (selectedTab == 1) {
				if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
					changePageWhenDelMessage((param[0] as UnityScript.Lang.Array).length + (param[1] as UnityScript.Lang.Array).length);
					Message.getInstance().DeleteSysMessages(ToIntArray(param[0]), null);
					Message.getInstance().DeleteInboxMessages(ToIntArray(param[1]), successDeleteMesInboxNew);
				}
			} else if (selectedTab == 2) {
				changePageWhenDelMessage(param.length);
				Message.getInstance().DeleteReportMessages((int[])param.ToBuiltin(typeof(int)), successDeleteMesReportNew);
			} else if (selectedTab == 3) {
				changePageWhenDelMessage(param.length);
				Message.getInstance().DeleteOutboxMessages((int[])param.ToBuiltin(typeof(int)), successDeleteMesOutboxNew);
			}
			// Runs for every tab once something was collected, recomputing pages from the rows
			// present at that moment and reloading.
			changePageWhenDelMessageNew();
		}
	}
	/// <summary>
	/// Recomputes the selected tab's pages from its row count, using integer division by 10. For
	/// example, 23 rows record page 2 and set the current page to 3. fillView then sees 2 ≤ 3,
	/// requests page 3 and appends it, skipping ids already shown.
	/// </summary>
	private void changePageWhenDelMessageNew() {
		if (selectedTab == 0) {
			newCurpage.tab0 = scrollInbox.numUIObject / 10;
			g_curSysInboxPage = scrollInbox.numUIObject / 10 + 1;
		}
		if (selectedTab == 1) {
			newCurpage.tab1 = scrollInbox2.numUIObject / 10;
			g_curInboxPage = scrollInbox2.numUIObject / 10 + 1;
		}
		if (selectedTab == 2) {
			newCurpage.tab2 = scrollReport.numUIObject / 10;
			g_curReportPage = scrollReport.numUIObject / 10 + 1;
		}
		if (selectedTab == 3) {
			newCurpage.tab3 = scrollSent.numUIObject / 10;
			g_curSentPage = scrollSent.numUIObject / 10 + 1;
		}
		fillView(false);
	}
	/// <summary>
	/// Removes the selected report rows from last to first, then nudges the list with DragOnce.
	/// </summary>
	public override void successDeleteMesReportNew() {
		UnityScript.Lang.Array param = _CheckSelectedItemObj();
		for (int i = param.length - 1; i >= 0; i--)
			scrollReport.removeUIObject(param[i] as EmailItem);
		scrollReport.DragOnce();
	}
	/// <summary>
	/// Sets the current page to 1 and the recorded page to 2, so fillView sees the recorded page is
	/// higher, clears the list and requests page 1 as a rebuild. resetPageInfor then leaves edit
	/// mode and requests another load on the next Update.
	/// </summary>
	private void successEmpty() {
		if (titleTab.selectedIndex == 0) {
			g_curSysInboxPage = 1;
			newCurpage.tab0 = 2;
		} else if (titleTab.selectedIndex == 1) {
			g_curInboxPage = 1;
			newCurpage.tab1 = 2;
		} else if (titleTab.selectedIndex == 2) {
			g_curReportPage = 1;
			newCurpage.tab2 = 2;
		} else if (titleTab.selectedIndex == 3) {
			g_curSentPage = 1;
			newCurpage.tab3 = 2;
		}
		fillView(false);
		resetPageInfor();
	}
	/// <summary>
	/// Leaves edit mode and requests a reload.
	/// </summary>
	private void successDeleteMesInbox() {
		resetPageInfor();
	}
	/// <summary>
	/// Removes the selected rows of both sub-arrays from the selected inbox list, from last to
	/// first, then calls DragOnce. Nothing happens when no row is selected.
	/// </summary>
	public override void successDeleteMesInboxNew() {
		UnityScript.Lang.Array param = _CheckSelectedItemObj();
		if (selectedTab == 0) {
			if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
				for (int i = (param[0] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					scrollInbox.removeUIObject((param[0] as UnityScript.Lang.Array)[i] as EmailItem);
				for (int i = (param[1] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					scrollInbox.removeUIObject((param[1] as UnityScript.Lang.Array)[i] as EmailItem);
				scrollInbox.DragOnce();
			}
		}
		if (selectedTab == 1) {
			if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
				for (int i = (param[0] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					scrollInbox2.removeUIObject((param[0] as UnityScript.Lang.Array)[i] as EmailItem);
				for (int i = (param[1] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					scrollInbox2.removeUIObject((param[1] as UnityScript.Lang.Array)[i] as EmailItem);
				scrollInbox2.DragOnce();
			}
		}
	}
	private void successDeleteMesOutbox() {
		resetPageInfor();
	}
	/// <summary>
	/// Removes the selected sent rows from last to first, then calls DragOnce.
	/// </summary>
	private void successDeleteMesOutboxNew() {
		UnityScript.Lang.Array param = _CheckSelectedItemObj();
		for (int i = param.length - 1; i >= 0; i--)
			scrollSent.removeUIObject(param[i] as EmailItem);
		scrollSent.DragOnce();
	}
	private void successDeleteMesReport() {
		resetPageInfor();
	}
	/// <summary>
	/// Opens the compose sub-menu with an empty recipient name and subject.
	/// </summary>
	public override void handleCompose() {
		object composeParam = new Boo.Lang.Hash {
			{ "name", string.Empty },
			{ "subject", string.Empty }
		};
		PushSubMenu(composeMenu, composeParam);
	}
	/// <summary>
	/// Marks the selected rows as read through Message, splitting system and other ids on tabs 0
	/// and 1 and sending the flat list on tab 2. Only the inbox-id call and the report call carry
	/// the successMarkNew callback. The sent tab does nothing here.
	/// </summary>
	public override void handleMarkAsRead() {
		UnityScript.Lang.Array param = _CheckSelectedItem();
		if (param != null && param.length > 0) {
			if (selectedTab == 0) {
				if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
					Message.getInstance().SetSysboxsRead(ToIntArray(param[0]), null);
					Message.getInstance().SetInboxsRead(ToIntArray(param[1]), successMarkNew);
				}
			}
			if (selectedTab == 1) {
				if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
					Message.getInstance().SetSysboxsRead(ToIntArray(param[0]), null);
					Message.getInstance().SetInboxsRead(ToIntArray(param[1]), successMarkNew);
				}
			} else if (selectedTab == 2) {
				Message.getInstance().SetReportsRead((int[])param.ToBuiltin(typeof(int)), successMarkNew);
			}
		}
	}

	/// <summary>
	/// Restyles the still-selected rows after marking: inbox rows are passed true by setReaded and
	/// report rows false, the same as setEmailItemRead.
	/// </summary>
	private void successMarkNew() {
		UnityScript.Lang.Array param = _CheckSelectedItemObj();
		if (selectedTab == 0) {
			if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
				for (int i = (param[0] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					((param[0] as UnityScript.Lang.Array)[i] as EmailItem).setReaded(true);
				for (int i = (param[1] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					((param[1] as UnityScript.Lang.Array)[i] as EmailItem).setReaded(true);
			}
		}
		if (selectedTab == 1) {
			if ((param[0] as UnityScript.Lang.Array).length > 0 || (param[1] as UnityScript.Lang.Array).length > 0) {
				for (int i = (param[0] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					((param[0] as UnityScript.Lang.Array)[i] as EmailItem).setReaded(true);
				for (int i = (param[1] as UnityScript.Lang.Array).length - 1; i >= 0; i--)
					((param[1] as UnityScript.Lang.Array)[i] as EmailItem).setReaded(true);
			}
		} else if (selectedTab == 2) {
			for (int i = param.length - 1; i >= 0; i--)
				(param[i] as EmailItem).setReaded(false);
		}
	}
	/// <summary>
	/// Leaves edit mode, turns select-all off, requests a reload and refreshes the tips.
	/// </summary>
	private void successMark() {
		g_isEdit = false;
		btnSelectAll.selected = false;
		g_hasGetScrollData = false;
		resetTipAndAlert();
	}
	/// <summary>
	/// Switches between the normal bar and the edit bar; resetPageInfor turns it off again.
	/// </summary>
	public override void hanldeEdit() {
		g_isEdit = !g_isEdit;
	}
	public override bool isEdit() {
		return g_isEdit;
	}
	/// <summary>
	/// Stacks the report sub-menu directly at x 0 and shows it. Unlike PushSubMenu, this starts no
	/// transition and leaves the tab bar and back button as they are.
	/// </summary>
	public override void clickShareReport(object param) {
		subMenuStack.Add(reportMenu);
		reportMenu.OnPush(param);
		reportMenu.rect.x = 0;
		reportMenu.SetVisible(true);
	}
	/// <summary>
	/// Removes the report sub-menu from the stack, then pops the whole EmailMenu through MenuMgr.
	/// </summary>
	public override void PopShareReport() {
		subMenuStack.Remove(reportMenu);
		reportMenu.OnPop();
		MenuMgr.getInstance().PopMenu("EmailMenu");
	}

	/// <summary>
	/// Boo runtime coercion turns a UnityScript Array of ids into the int[] that Message's delete
	/// and mark calls take.
	/// </summary>
	private static int[] ToIntArray(object value) {
		return (int[])Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(int[]));
	}

	/// <summary>
	/// Message and the page control take Boo callables, so plain delegates are wrapped here.
	/// </summary>
	private static Boo.Lang.ICallable ToCallable(System.Delegate handler) {
		return new CallableAdapter(handler);
	}

	/// <summary>
	/// Call passes its arguments to Delegate.DynamicInvoke. The count and types must fit the
	/// wrapped delegate, and an exception thrown by the handler arrives wrapped in a
	/// TargetInvocationException.
	/// </summary>
	private class CallableAdapter : Boo.Lang.ICallable {
		private readonly System.Delegate handler;

		public CallableAdapter(System.Delegate handler) {
			this.handler = handler;
		}

		public object Call(object[] args) {
			return handler.DynamicInvoke(args);
		}
	}
}
