/*
 * Runs the alliance screen. Init builds the cloned header, toolbar, tab panels and chat helper
 * once. OnPush resets them and requests alliance info on each open. The "alliance_info_loaded"
 * notification then fills tabUI with one of two layouts, depending on whether the player has an
 * alliance. Toolbar clicks go through indexChangedFunc, which swaps curUI, the background and the
 * toolbar colours. Drawing, updates and back handling are forwarded to curUI, which stays null
 * until alliance info arrives. After OnPopOver, menuHead is null until Init runs again.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AllianceMenu : Menu
{
	public MenuHead clone_menuHead;

	public MenuHead menuHead;

	public ToolBar toolBar;

	public AllianceInfo1 info1;

	public AllianceInfo2 info2;

	public AllianceMembers tab_member;

	public AlliancesTab tab_alliances;

	public AllianceReportTab tab_report;

	public Texture2D backgoundPaper;

	public Texture2D backgoundWood;

	private Color m_toolBarOnNormalColor;

	protected UnityScript.Lang.Array tabUI;

	protected int tabIndex;

	protected BaseAllianceTab curUI;

	private AllianceVO avo;

	private UnityScript.Lang.Array tabStrings;

	protected int bgY;

	protected bool bgDrawable;

	private AndroidChat androidChat;

	private int currentIndex;

	private bool isFromAllianceBossSlot;

	/// <summary>
	/// Static, so it outlives any one menu instance; OnCreateNewAllianceOK sets it and
	/// allianceInfoLoaded clears it after pushing the condition popup once.
	/// </summary>
	[NonSerialized]
	private static bool gm_isOnCreateNewAlliance;

	private string submenuOfInforMenu;

	public AllianceMenu()
	{
		// 70 is the no-alliance layout offset; allianceInfoLoaded switches it to 150 for members.
		bgY = 70;
		bgDrawable = true;
	}

	static AllianceMenu()
	{
	}

	public static void OnCreateNewAllianceOK()
	{
		gm_isOnCreateNewAlliance = true;
	}

	public override void Init()
	{
		// The header is a copy of the template, so OnPopOver can destroy it without touching
		// clone_menuHead.
		menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		tabUI = new UnityScript.Lang.Array();
		// The string order fixes the tab indices 0 to 3 used by tabUI and indexChangedFunc; index
		// 3, the wall, is the one CanShowChatBar checks.
		tabStrings = new UnityScript.Lang.Array(new string[4]
		{
			KBN.Datas.getArString("Common.Info"),
			KBN.Datas.getArString("Alliance.Members"),
			KBN.Datas.getArString("Common.Alliances"),
			KBN.Datas.getArString("Common.AllianceWall")
		});
		toolBar.toolbarStrings = (string[])tabStrings.ToBuiltin(typeof(string));
		toolBar.rect.width = 600f;
		menuHead.Init();
		toolBar.Init();
		info1.Init();
		info2.Init();
		tab_member.Init();
		tab_alliances.Init();
		tab_report.Init();
		info1.setMenuHead(menuHead);
		info2.setMenuHead(menuHead);
		tab_member.setMenuHead(menuHead);
		tab_alliances.setMenuHead(menuHead);
		tab_report.setMenuHead(menuHead);
		toolBar.selectedIndex = 0;
		toolBar.indexChangedFunc = indexChangedFunc;
		toolBar.mystyle.onNormal.background = backgoundWood;
		Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_bg_wood");
		androidChat = new AndroidChat();
		tab_report.SetAndroidChat(androidChat);
		androidChat.TargetMenu = this;
		androidChat.OnInit();
		// args[0] is the name of the current top menu, passed through to CanShowChatBar.
		androidChat.CanShowBar = new CallableFunc(args => CanShowChatBar((string)args[0]));
		tab_report.wallCon.SetAndroidChat(androidChat);
	}

	private bool CanShowChatBar(string topMenuName)
	{
		// An empty name gives false; the bar shows only while this menu is on top, the wall tab is
		// selected and the report tab agrees.
		return !string.IsNullOrEmpty(topMenuName)
			&& topMenuName.Equals(menuName)
			&& currentIndex == 3
			&& tab_report.CanShowChatBar();
	}

	private void OnIndexChanged(int index)
	{
		currentIndex = index;
		// If the top entry is not a Menu, the chat bar is left as it was.
		Menu menu = MenuMgr.getInstance().Top() as Menu;
		if (menu != null)
		{
			androidChat.ShowChatBar(menu.menuName);
		}
	}

	public override void DrawItem()
	{
		// Tab content is drawn first, so the frame and toolbar sit over it; before alliance info
		// loads, only those two draw.
		if ((bool)curUI)
		{
			curUI.Draw();
		}
		frameTop.Draw();
		toolBar.Draw();
	}

	public override void SetBgDrawAble(bool b)
	{
		bgDrawable = b;
	}

	public override void DrawBackground()
	{
		menuHead.Draw();
		if (bgDrawable)
		{
			DrawMiddleBg();
		}
	}

	public override void OnPush(object param)
	{
		// param is either a bare embassy level or a Hashtable with "el", "submenu" and
		// "from_alliance_boss". For example, { el: -1, submenu: "joinAlli" } falls back to the
		// current city's highest embassy level and later opens the join submenu.
		int num;
		isFromAllianceBossSlot = false;
		if (!(param is Hashtable))
		{
			base.OnPush(param);
			num = KBN._Global.INT32(param);
			submenuOfInforMenu = string.Empty;
		}
		else
		{
			base.OnPush(((Hashtable)param)["el"]);
			num = KBN._Global.INT32(((Hashtable)param)["el"]);
			// Concatenating with an empty string turns a missing key (null) into "".
			submenuOfInforMenu = ((Hashtable)param)["submenu"] + string.Empty;
			isFromAllianceBossSlot = (KBN._Global.INT32(((Hashtable)param)["from_alliance_boss"]) > 0);
		}
		bgDrawable = true;
		bgStartY = 90;
		menuHead.setTitle(KBN.Datas.getArString("ModalTitle.Alliance"));
		// Both panels and the toolbar stay hidden, with curUI null, until the loaded notification
		// reaches allianceInfoLoaded.
		Alliance.getInstance().reqAllianceInfo();
		if (num < 0)
		{
			num = Building.instance().getMaxLevelForType(KBN.BuildingType.EMBASSY, GameMain.instance().getCurCityId());
		}
		info1.setEmbassLevel(num);
		info1.SetVisible(false);
		info2.SetVisible(false);
		info1.showRoot();
		info2.showRoot();
		tab_member.showRoot();
		tab_alliances.showRoot();
		tab_report.showRoot();
		toolBar.SelectTab(0);
		toolBar.SetVisible(false);
		curUI = null;
		tabIndex = 0;
		Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_bg_wood");
		toolBar.mystyle.onNormal.background = backgoundWood;
		// This is RGB (249, 237, 145) as 0–1 floats; indexChangedFunc reuses it for the wood tabs.
		m_toolBarOnNormalColor = new Color(249f / 255f, 237f / 255f, 145f / 255f, 1f);
		toolBar.mystyle.onNormal.textColor = m_toolBarOnNormalColor;
		toolBar.mystyle.active.textColor = m_toolBarOnNormalColor;
		currentIndex = 0;
	}

	public override void OnPopOver()
	{
		info1.Clear();
		info2.Clear();
		tab_member.Clear();
		tab_alliances.Clear();
		tab_report.Clear();
		UIObject.TryDestroy(menuHead);
		currentIndex = 0;
		menuHead = null;
		// When the menu was opened from the boss slot, PvE info is requested again on close.
		if (isFromAllianceBossSlot)
		{
			KBN.PveController.instance().ReqPveInfo();
		}
	}

	public override void handleNotification(string type, object body)
	{
		// The chat helper sees every notification first, and tab_member sees it at the end, even
		// ones handled here.
		androidChat.handleNotification(type, body);
		string a;
		a = type;
		if (a == "alliance_info_loaded" || a == "alliance_emblem_changed")
		{
			allianceInfoLoaded();
		}
		else if (a == "alliace_member_promote")
		{
			tab_member.UpdateMemberItems();
		}
		else if (a == "top_menu_change")
		{
			// A body that is not an array returns early, which also skips
			// tab_member.handleNotification; the menu name is taken from element 1.
			UnityScript.Lang.Array array = body as UnityScript.Lang.Array;
			if (object.ReferenceEquals(array, null))
			{
				return;
			}
			object obj = array[1];
			if (!(obj is string))
			{
				obj = obj.ToString();
			}
			string topMenuName = (string)obj;
			androidChat.ShowChatBar(topMenuName);
		}
		else if (a == "AllianceRankSelect_2")
		{
			// The suffixes 0, 1 and 2 map to "level", "league" and "might"; each refreshes both
			// the alliance list and info1's rank list.
			Alliance.getInstance().RankType = "might";
			tab_alliances.showAllianceList();
			info1.UpdateAllianceRankList();
		}
		else if (a == "AllianceRankSelect_0")
		{
			Alliance.getInstance().RankType = "level";
			tab_alliances.showAllianceList();
			info1.UpdateAllianceRankList();
		}
		else if (a == "AllianceRankSelect_1")
		{
			Alliance.getInstance().RankType = "league";
			tab_alliances.showAllianceList();
			info1.UpdateAllianceRankList();
		}
		tab_member.handleNotification(type, body);
	}

	protected override void allianceInfoLoaded()
	{
		avo = Alliance.getInstance().myAlliance;
		// A null record or an allianceId of 0 means the player has no alliance, so only info1 is
		// placed in tabUI.
		if (avo != null && avo.allianceId != 0)
		{
			// The toolbar is hidden while info2 shows its diplomacy view on top.
			if (info2.IsDipSetAsTopUI())
			{
				toolBar.SetVisible(false);
			}
			else
			{
				toolBar.SetVisible(true);
			}
			tabUI[0] = info2;
			info2.SetVisible(true);
			tabUI[1] = tab_member;
			tabUI[2] = tab_alliances;
			tabUI[3] = tab_report;
			// Members get a lower frame (132/133) to make room for the toolbar.
			bgY = 150;
			bgStartY = 133;
			frameTop.rect.y = 132f;
			info2.showAllianceInfo(avo);
			tab_member.leadCon.showLeaders();
			tab_report.wallCon.setWallItemAdmin(0, avo.isAdmin());
			if (gm_isOnCreateNewAlliance)
			{
				gm_isOnCreateNewAlliance = false;
				MenuMgr.getInstance().PushMenu("AllianceConditionPopup", avo, "trans_zoomComp");
			}
		}
		else
		{
			bgY = 70;
			bgStartY = 70;
			frameTop.rect.y = 70f;
			toolBar.SetVisible(false);
			tabUI[0] = info1;
			info1.SetVisible(true);
			// The requested submenu is cleared after one use, so later reloads do not reopen it.
			switch (submenuOfInforMenu)
			{
			case "createAlli":
				info1.pushSubmenu("INFO_CREAT");
				submenuOfInforMenu = string.Empty;
				break;
			case "joinAlli":
				info1.pushSubmenu("INFO_JOIN");
				submenuOfInforMenu = string.Empty;
				break;
			}
		}
		// tabIndex is 0 after OnPush, so the first load shows the info panel; later reloads keep
		// the selected tab.
		object obj = tabUI[tabIndex];
		curUI = (BaseAllianceTab)obj;
	}

	public override void Update()
	{
		menuHead.Update();
		if ((bool)curUI)
		{
			curUI.Update();
		}
	}

	public override void FixedUpdate()
	{
		if ((bool)curUI)
		{
			curUI.FixedUpdate();
		}
	}

	protected override void indexChangedFunc(int index)
	{
		tabIndex = index;
		object obj = tabUI[index];
		curUI = (BaseAllianceTab)obj;
		// Any open text input and the wall keyboard are closed before switching, so they do not
		// stay attached to the previous tab.
		InputText.closeActiveInput();
		tab_report.wallCon.InputBoxKeyboard_OnOut();
		OnIndexChanged(index);
		Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
		switch (index)
		{
		case 0:
			bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_bg_wood");
			toolBar.mystyle.onNormal.background = backgoundWood;
			toolBar.mystyle.onNormal.textColor = m_toolBarOnNormalColor;
			break;
		case 1:
			bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_bg_wood");
			toolBar.mystyle.onNormal.background = backgoundWood;
			toolBar.mystyle.onNormal.textColor = m_toolBarOnNormalColor;
			tab_member.showMembers();
			break;
		case 2:
			bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_bg_wood");
			toolBar.mystyle.onNormal.background = backgoundWood;
			toolBar.mystyle.onNormal.textColor = m_toolBarOnNormalColor;
			tab_alliances.showAllianceList();
			break;
		case 3:
		{
			// The wall tab swaps to a paper background and brown text (0.54, 0.34, 0.165), then
			// resets and reloads the wall content.
			Texture2D texture2D2 = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
			bgMiddleBodyPic = TileSprite.CreateTile(texture2D2, "ui_paper_bottomSystem");
			toolBar.mystyle.onNormal.background = backgoundPaper;
			Color color = new Color(0.54f, 0.34f, 33f / 200f, 1f);
			toolBar.mystyle.onNormal.textColor = color;
			tab_report.wallCon.resetBottomOriginalPos();
			tab_report.wallCon.getWallContext();
			tab_report.showWall();
			break;
		}
		}
	}

	public override NavigatorController getmyNacigator()
	{
		// Returns the current tab's navigator, or null before any tab is selected.
		return (!(curUI == null)) ? curUI.getmyNacigator() : null;
	}

	public override bool OnBackButton()
	{
		// The back button goes to the current tab when there is one, otherwise to the base Menu.
		return (!(curUI != null)) ? base.OnBackButton() : curUI.OnBackButton();
	}

	public override void OnBack(string preMenuName)
	{
		// Only info2 is told about returning from another menu.
		info2.OnBack(preMenuName);
	}
}
