/*
 * Keeps a stack of GUI menus and moves between them with animated transitions. Each menu name maps
 * either to one of five scene-assigned menus or to a prefab path that is loaded on demand. Push,
 * pop and switch requests run as coroutines that wait for state RUNING, change menuStack and
 * curMenu, start a transition and set state to SWITCH or FADEOUT. FixedUpdate then advances that
 * transition until it finishes, returns the state to RUNING and fires the matching
 * OnPushOver/OnPopOver hooks. Update and OnGUI pass per-frame work and drawing to the stacked
 * menus, toast messages and tutorial managers, and sendNotification broadcasts to every stacked
 * menu. Awake must run before any registration, and InitMainMenu must run before any push, because
 * it builds the lookup tables, creates default_trans and sets the state to RUNING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Stores itself as the shared KBN.MenuMgr.instance in Awake, so the static getInstance casts that
/// shared reference back to this type and returns null if a different subclass was stored.
/// </summary>
[Serializable]
public class MenuMgr : global::KBN.MenuMgr
{
	/// <summary>
	/// Pending request from getMenuAndCall for a menu that is not loaded yet. It waits in
	/// getMenuCallbacks until a menu with the same name is pushed, or until it is more than 20
	/// minutes old.
	/// </summary>
	[Serializable]
	public class GetMenuCallback
	{
		public string menuName;

		public Action<Menu> func;

		/// <summary>
		/// Local creation time; priv_getMenuAndCall subtracts it from DateTime.Now to expire the
		/// entry.
		/// </summary>
		public DateTime time;

		public GetMenuCallback(string menuName, Action<Menu> func)
		{
			this.menuName = menuName;
			this.func = func;
			this.time = DateTime.Now;
		}
	}

	/// <summary>
	/// Wraps a typed Action as an ICallable, so it can be stored in the hook lists of
	/// menuActionDelegates or handed to loadMenu, which only knows ICallable.
	/// </summary>
	private class CallableAdapter<T> : ICallable where T : class
	{
		private readonly Action<T> action;

		public CallableAdapter(Action<T> action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			// Only the first argument is used, and it is cast with `as`, so a missing argument or
			// one of the wrong type reaches the action as null instead of throwing. For example,
			// loadMenu passes { null } for an already-loaded menu, and the push callback treats
			// that null as "use the existing menuArray entry".
			action((args != null && args.Length > 0) ? args[0] as T : null);
			return null;
		}
	}

	/// <summary>
	/// Index 0 is the bottom and the last element is the top (see Top). A popup pushed with a
	/// zoom-component transition is stored here as its PopMenuComponent wrapper, not as the inner
	/// menu.
	/// </summary>
	public UnityScript.Lang.Array menuStack;

	/// <summary>
	/// IDLE until InitMainMenu. RUNING means no transition is running and input is accepted. SWITCH
	/// means a push fade-in is running and FADEOUT means a pop fade-out is running. FixedUpdate
	/// moves SWITCH and FADEOUT back to RUNING, and every push, pop and switch coroutine waits for
	/// RUNING before touching the stack.
	/// </summary>
	protected MENUSTATE state = MENUSTATE.IDLE;

	/// <summary>
	/// Transition that FixedUpdate is currently advancing; its IsFin ends SWITCH or FADEOUT. OnGUI
	/// also reads it to draw gestures only once it has finished.
	/// </summary>
	protected Transition curTransition;

	public MainChrom MainChrom;

	/// <summary>
	/// Template cloned with Instantiate each time a menu or dialog is shown inside a zoom popup
	/// wrapper.
	/// </summary>
	public PopMenuComponent popMenuComp;

	public ChatMenu Chat;

	[SerializeField]
	private AvaChatMenu AvaChat;

	public NetConnectMenu netConnectMenu;

	public Menu shareMenu;

	public EventDoneDialog EventDonePopup;

	/// <summary>
	/// passTime and frame are counted from the end of the last transition. Update divides them to
	/// get frameRate, and FixedUpdate resets both to zero whenever a push or pop transition
	/// completes.
	/// </summary>
	private float passTime;

	private long frame;
	/// <summary>
	/// Menu being removed during FADEOUT. OnGUI keeps drawing it above the stack until FixedUpdate
	/// finishes the fade-out, unloads it and sets it to null.
	/// </summary>
	private Menu popMenu;

    public GUISkin mySkin;

	/// <summary>
	/// Factory rather than a single instance, so each push gets a new Transition object.
	/// InitMainMenu sets it to the "trans_up" entry; until then it is null, and the overloads that
	/// call it cannot run.
	/// </summary>
	public Func<Transition> default_trans;

	public FloatMessage floatMessage;

	public FloatMessage scenceMessage;

	/// <summary>
	/// Maps the transition names that callers may pass as strings to factories; unknown or empty
	/// names fall back to default_trans in the push overloads.
	/// </summary>
	private Dictionary<string, Func<Transition>> transitionTable;

    /// <summary>
    /// Name-to-Menu table of everything loaded at the moment; having a key means the menu is
    /// loaded. For zoom popups the value is the PopMenuComponent wrapper, and unloadMenu removes
    /// prefab menus again after they are popped.
    /// </summary>
    private Hashtable menuArray;

	/// <summary>
	/// Name-to-resource-path table passed to TextureMgr.LoadPrefab. Keys are the names callers
	/// push, and the paths need not match them; for example "InventoryMenu" loads "menu/inventory".
	/// </summary>
	private Hashtable prefabs;

	/// <summary>
	/// Names whose prefab is cloned with Instantiate instead of being used as loaded. InitMainMenu
	/// creates the set empty.
	/// </summary>
	private HashSet<string> needInstanceMenuList;

	/// <summary>
	/// Instantiated GameObjects for names in needInstanceMenuList, stored once per name on first
	/// load.
	/// </summary>
	private Dictionary<string, GameObject> MenuDictionary;

	private float frameRate;

	public float messageTime;

	public Label mask;

	private bool bError;

	/// <summary>
	/// Menus removed from under a pop target during multi-level pops. Their OnPopOver runs on the
	/// next OnGUI call, after which the list is cleared.
	/// </summary>
	private LinkedList<Menu> m_needOnPopOverMenu;

	/// <summary>
	/// Created on the first getMenuAndCall call, which also registers the OnPush hook that drains
	/// it. Before that call it is null.
	/// </summary>
	private System.Collections.Generic.List<GetMenuCallback> getMenuCallbacks;

	/// <summary>
	/// The same five scene-assigned menus as the initial menuArray. fromPrefab treats any name
	/// found here as built in, so such menus are never loaded from a prefab or unloaded.
	/// </summary>
	public Hashtable menuTestArray;

    /// <summary>
    /// Maps an event key ("OnPushPrev", "OnPush", "OnPushOver", "OnPopPrev", "OnPop", "OnPopOver")
    /// to an UnityScript Array of ICallable hooks, built up by the Register methods.
    /// </summary>
    private Hashtable menuActionDelegates;

	/// <summary>
	/// Seconds since the last handled Escape key. OnGUI adds deltaTime to it and Update handles
	/// Escape only when it is at least 0.2, then resets it to 0, so repeated presses within 0.2
	/// seconds are ignored.
	/// </summary>
	public double backTime = 0.2f;

	/// <summary>
	/// Allocates the tables so that lookups made before InitMainMenu find an empty table rather
	/// than null. InitMainMenu later replaces menuArray.
	/// </summary>
	public MenuMgr()
	{
		state = MENUSTATE.IDLE;
		menuArray = new Hashtable();
		MenuDictionary = new Dictionary<string, GameObject>();
		m_needOnPopOverMenu = new LinkedList<Menu>();
	}

	public override MENUSTATE getState()
	{
		return state;
	}

	/// <summary>
	/// Unity calls this before any Start, so other objects can use the instance, menuStack and the
	/// hook table from then on. It also routes toast start/finish to notifications.
	/// </summary>
	public override void Awake()
	{
		enabled = true;
		global::KBN.MenuMgr.instance = this;
		menuStack = new UnityScript.Lang.Array();
		floatMessage.OnStartShow = OnStartToast;
		floatMessage.OnFinishShow = OnFinishToast;
		InitMenuDelegates();
	}

	public static new MenuMgr getInstance()
	{
		return global::KBN.MenuMgr.instance as MenuMgr;
	}

	public static new void free()
	{
		global::KBN.MenuMgr.instance = null;
	}

	public override int getStackNum()
	{
		// menuStack is created only in Awake, so this reports 0 before then.
		return (menuStack != null) ? menuStack.length : 0;
	}

	/// <summary>
	/// Looks the name up in menuArray and compares that value with each stack entry. A name that is
	/// not loaded gives null from the Hashtable, so it can only match a null stack entry.
	/// </summary>
	public override bool hasMenuByName(string _menuName)
	{
		if (menuStack == null)
		{
			return false;
		}
		for (int i = 0; i < menuStack.length; i++)
		{
			if (RuntimeServices.EqualityOperator(menuStack[i], menuArray[_menuName]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false only for the five names in menuTestArray and true for everything else,
	/// including names that have no entry in prefabs. It works by a linear scan of the table
	/// entries.
	/// </summary>
	private bool fromPrefab(string menuClassName)
	{
		DictionaryEntry dictionaryEntry = default(DictionaryEntry);
		IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuTestArray);
		while (enumerator.MoveNext())
		{
			dictionaryEntry = (DictionaryEntry)enumerator.Current;
			if (RuntimeServices.EqualityOperator(menuClassName, dictionaryEntry.Key))
			{
                return false;
            }
		}
		return true;
	}

	/// <summary>
	/// Delivers a menu to the callback in one of two ways. If the name is already loaded, the menu
	/// is reset (OnPop if it is on the stack, then OnPopOver and Init) and the callback gets null,
	/// meaning "use menuArray". Otherwise the prefab is loaded, or cloned for names in
	/// needInstanceMenuList, and the callback gets the GameObject.
	/// </summary>
	private void loadMenu(string menuClassName, ICallable callback)
	{
		if (menuArray.ContainsKey(menuClassName))
		{
			Menu menu = (Menu)menuArray[menuClassName];
			IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuStack);
			while (enumerator.MoveNext())
			{
				Menu menu2 = (Menu)enumerator.Current;
				if (menu2 == menu)
				{
					// Only a menu that is still on the stack gets OnPop; OnPopOver and Init run in
					// both cases.
					menu.OnPop();
					break;
				}
			}
			menu.OnPopOver();
			menu.Init();
			callback.Call(new object[] { null });
		}
		else
		{
			GameObject gameObject = null;
			if (needInstanceMenuList.Contains(menuClassName))
			{
				// Unity appends "(Clone)" to instantiated objects, so the copy is renamed to the
				// plain menu name.
				gameObject = (Instantiate(TextureMgr.instance().LoadPrefab((string)prefabs[menuClassName])) as GameObject);
				gameObject.name = menuClassName;
			}
			else
			{
				gameObject = (TextureMgr.instance().LoadPrefab((string)prefabs[menuClassName]) as GameObject);
			}
			// If the prefab fails to load, the callback is not called, so nothing further happens
			// for this push.
			if (gameObject != null)
			{
				callback.Call(new object[] { gameObject });
			}
		}
	}

	/// <summary>
	/// Hides a menu loaded from a prefab and removes it from menuArray, so the next push of that
	/// name reloads it through loadMenu. Built-in menus and null are left alone, and the GameObject
	/// is not destroyed here.
	/// </summary>
	private void unloadMenu(Menu menu)
	{
		if (menu == null)
		{
			return;
		}
		string menuName = menu.menuName;
		if (!fromPrefab(menuName))
		{
			return;
		}
        menu.SetVisible(false);
		menuArray.Remove(menuName);
	}

	public override Menu getMenu(string menuClassName)
	{
		return getMenu(menuClassName, false);
	}

	/// <summary>
	/// For a zoom popup whose entry is a PopMenuComponent wrapper, this returns the wrapped menu
	/// unless bOrig is true, in which case it returns the wrapper itself. A name that is not loaded
	/// yields null.
	/// </summary>
	public override Menu getMenu(string menuClassName, bool bOrig)
	{
		Menu result;
		if (!bOrig && (menuArray[menuClassName] as PopMenuComponent) != null)
		{
			result = (menuArray[menuClassName] as PopMenuComponent).GetPopMenu();
		}
		else
		{
			result = (Menu)menuArray[menuClassName];
		}
		return result;
	}

	/// <summary>
	/// Registered as an OnPush hook and called with the pushed menu before any wrapping. It walks
	/// the queue and runs and removes only the first callback whose name matches, then stops.
	/// Non-matching entries older than 20 minutes that it passes on the way are dropped. For
	/// example, with [A 25 minutes old, B matching], A is removed, the index stays at 0, and B runs
	/// and is removed.
	/// </summary>
	private void priv_getMenuAndCall(Menu menu)
	{
		DateTime now = DateTime.Now;
		int i = 0;
		while (i < getMenuCallbacks.Count)
		{
			if (menu.menuName == getMenuCallbacks[i].menuName)
			{
				getMenuCallbacks[i].func(menu);
				getMenuCallbacks.RemoveAt(i);
				break;
			}
			// Reached only for entries that do not match; entries after a match are not checked
			// for age on this push.
			if ((now - getMenuCallbacks[i].time).TotalMinutes > 20.0)
			{
				getMenuCallbacks.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Runs func at once if the menu is loaded. Otherwise it queues func until the next push of
	/// that name. For zoom popups the menu passed in is the inner menu, because getMenu unwraps it.
	/// </summary>
	public override void getMenuAndCall(string menuClassName, Action<Menu> func)
	{
		if (null==getMenuCallbacks)
		{
			getMenuCallbacks = new System.Collections.Generic.List<GetMenuCallback>();
            // Sits inside the null check, so the hook is registered only once, together with the
            // list it drains.
            RegisterMenuOnPush(new CallableAdapter<Menu>(priv_getMenuAndCall));
		}
		Menu menu = getMenu(menuClassName);
		if (null == menu)
		{
			getMenuCallbacks.Add(new GetMenuCallback(menuClassName, func));
		}
		else
		{
			func(menu);
		}
	}

	/// <summary>
	/// Must run before any push or pop. It clears the network-block and error flags, initialises
	/// the always-present dialogs, builds the prefab, menu and transition tables, names the
	/// built-in menus, and switches the state to RUNING as its last step.
	/// </summary>
	public override void InitMainMenu()
	{
		bNetBlock = false;
		bError = false;
        netConnectMenu.Init();
        confirmDialog.Init();
        catch_confirmDialog = null;
		needInstanceMenuList = new HashSet<string>();
		prefabs = new Hash
		{
			{
				"SimpleBuffInfo",
				"menu/BuffMenu/SimpleBuffInfo"
			},
			{
				"AvaSeasonLeagueHelp",
				"menu/Ava/AvaSeasonLeagueHelp"
			},
			{
				"AvaSeasonLeagueRewardPreview",
				"menu/Ava/AvaSeasonLeagueRewardPreview"
			},
			{
				"ChatRotator",
				"menu/activity/ChatRotator"
			},
			{
				"RequirePopMenu",
				"menu/RequirePopMenu"
			},
			{
				"AvaHelpMenu",
				"menu/Ava/AvaHelpMenu"
			},
			{
				"AvaMainChrome",
				"menu/Ava/AvaMainChrome"
			},
			{
				"OutpostMenu",
				"menu/Outpost/OutpostMenu"
			},
			{
				"OutpostSelectTimePopMenu",
				"menu/Outpost/OutpostSelectTimePopMenu"
			},
			{
				"AllianceEmblemEditor",
				"menu/alliance/AllianceEmblemEditor"
			},
			{
				"ItemConfirmPopup",
				"menu/ItemConfirmPopup"
			},
			{
				"InstantUsePopup",
				"menu/InstantUsePopup"
			},
			{
				"GearTierSkillPopup",
				"menu/Gear/GearTierSkillPopup"
			},
			{
				"SeasonEventClassification",
				"menu/EventCenter/SeasonEventClassification"
			},
			{
				"AvatarSelector",
				"menu/PlayerInfo/AvatarSelector"
			},
			{
				"BatchUseAndBuyDialog",
				"menu/BatchUseAndBuyDialog"
			},
			{
				"SellItemPopupMenu",
				"menu/SellItem/SellItemPopupMenu"
			},
			{
				"AddMrachMaxMenu",
				"menu/SellItem/AddMrachMaxMenu"
			},
			{
				"LoginMenu",
				"menu/LoginMenu"
			},
			{
				"MainChrom",
				"menu/MainChrome"
			},
			{
				"InventoryMenu",
				"menu/inventory"
			},
			{
				"StandardBuilding",
				"menu/standardBuilding/StandardBuilding"
			},
			{
				"CreatBuilding",
				"menu/standardBuilding/CreatBuilding"
			},
			{
				"ResourceMenu",
				"menu/CityResource/ResourceMenu"
			},
			{
				"EventCenterMenu",
				"menu/EventCenter/EventCenterMenu"
			},
			{
				"EventRankAwardPreviewMenu",
				"menu/EventCenter/EventRankAwardPreviewMenu"
			},
			{
				"AcademyBuilding",
				"menu/academy/AcademyBuilding"
			},
			{
				"MuseumBuilding",
				"menu/Museum/MuseumBuilding"
			},
			{
				"PropUseDialog",
				"menu/prop/PropUseDialog"
			},
			{
				"Mission",
				"menu/Quest/Mission"
			},
			{
				"NewCastleMenu",
				"menu/Castle/NewCastleMenu"
			},
			{
				"ChooseDefenseTroopsPopMenu",
				"menu/Castle/ChooseDefenseTroopsPopMenu"
			},
			{
				"HideTroopDimissMenu",
				"menu/Castle/HideTroopDimissMenu"
			},
			{
				"StoreHouseMenu",
				"menu/StoreHouse/StoreHouse"
			},
			{
				"BarrackMenu",
				"menu/Barrack"
			},
			{
				"WatchTowerMenu",
				"menu/WatchTower/WatchTower"
			},
			{
				"EmailMenu",
				"menu/Email/EmailMenu"
			},
			{
				"SubEmailDetail",
				"menu/Email/subEmail/SubEmailDetail"
			},
			{
				"GambleMenu",
				"menu/Gamnble/GambleMenu"
			},
			{
				"GambleChestPopMenu",
				"menu/Gamnble/GambleChestPopMenu"
			},
			{
				"TreasurePopmenu",
				"menu/Treasure/popup/TreasurePopmenu"
			},
			{
				"PaymentOfferMenu",
				"menu/activity/PaymentOfferMenu"
			},
			{
				"OfferMenu",
				"menu/activity/OfferMenu"
			},
			{
				"OfferPopMenu",
				"menu/activity/OfferPopMenu"
			},
			{
				"PopOfferSubItemsView",
				"menu/activity/PopOfferSubItemsView"
			},
			{
				"BlueLight",
				"menu/activity/BlueLight"
			},
			{
				"BlueLightPrize",
				"menu/activity/BlueLightPrize"
			},
			{
				"BuffMenu",
				"menu/BuffMenu/BuffMenu"
			},
			{
				"EventRulesMenu",
				"menu/EventCenter/EventRules"
			},
			{
				"CarmotHelpMenu",
				"menu/CarmotHelpMenu"
			},
			{
				"EventAwardMenu",
				"menu/EventCenter/EventAwardMenu"
			},
			{
				"UserSettingMenu",
				"menu/UserSetting/UserSettingMenu"
			},
			{
				"BugsAndIssues",
				"menu/PlayerInfo/BugAndIssue"
			},
			{
				"RallyPointBuilding",
				"menu/rally/RallyPointBuilding"
			},
			{
				"SpeedUpMenu",
				"menu/SpeedUp/SpeedUpMenu"
			},
			{
				"SpeedUpDialog",
				"menu/SpeedUp/SpeedUpDialog"
			},
			{
				"CollectSpeedUpMenu",
				"menu/SpeedUp/CollectSpeedUpMenu"
			},
			{
				"GeneralMenu",
				"menu/general/GeneralMenu"
			},
			{
				"RenameKnightMenu",
				"menu/general/RenameKnightMenu"
			},
			{
				"WallMenu",
				"menu/Wall/WallMenu"
			},
			{
				"PaymentMenu",
				"menu/Payment/PaymentMenu"
			},
			{
				"GemsInfoMenu",
				"menu/Payment/GemsInfoMenu"
			},
			{
				"BookmarkMenu",
				"menu/Bookmark/BookmarkMenu"
			},
			{
				"TileTroopMenu",
				"World/TileTroopMenu/TileTroopMenu"
			},
			{
				"ScoutMenu",
				"World/ScoutMenu/ScoutMenu"
			},
			{
				"StartupPopDialog",
				"menu/PopDialog/StartupPopDialog"
			},
			{
				"TosPopDialog",
				"menu/PopDialog/TosPopDialog"
			},
			{
				"EmbassyMenu",
				"menu/Embassy/EmbassyMenu"
			},
			{
				"AssignGeneralMenu",
				"menu/general/AssignGeneralMenu"
			},
			{
				"GenExpBoostMenu",
				"menu/general/GenExpBoostMenu"
			},
			{
				"MarchMenu",
				"menu/march/march2/MarchMenu"
			},
			{
				"MarchCarmotBuff",
				"menu/march/march2/MarchCarmotBuff"
			},
			{
				"MarchConfirmDialog",
				"menu/march/march2/MarchConfirmDialog"
			},
			{
				"ChromeOrganizerMenu",
				"menu/PopDialog/ChromeOrganizerMenu"
			},
			{
				"PlayerInfo",
				"menu/PlayerInfo/PlayerInfo"
			},
			{
				"PlayerProfile",
				"menu/PlayerInfo/PlayerProfile"
			},
			{
				"AllianceMenu",
				"menu/alliance/AllianceMenu"
			},
			{
				"JoinAlliancePopupMenu",
				"menu/alliance/joinAllianceTip/JoinAlliancePopupMenu"
			},
			{
				"AllianceInfoPopup",
				"menu/alliance/info/AllianceInfoPopup"
			},
			{
				"AllianceDesPopup",
				"menu/alliance/info/AllianceDesPopup"
			},
			{
				"AllianceConditionPopup",
				"menu/alliance/info/AllianceConditionPopup"
			},
			{
				"HospitalMenu",
				"menu/Hospital/HospitalMenu"
			},
			{
				"HospitalHealPopMenu",
				"menu/Hospital/HospitalHealPopMenu"
			},
			{
				"HospitalDismissPopMenu",
				"menu/Hospital/HospitalDismissPopMenu"
			},
			{
				"NoticePopup",
				"menu/activity/NoticeListPopup"
			},
			{
				"AssignLeaderMenu",
				"menu/alliance/leave/AssignLeaderMenu"
			},
			{
				"AllianceUserProfile",
				"menu/alliance/AllianceUserProfile"
			},
			{
				"AllianceMail",
				"menu/alliance/AllianceMail"
			},
			{
				"BoostResource",
				"menu/CityResource/BoostMenu"
			},
			{
				"LevelupMenu",
				"menu/LevelUp/LevelUp"
			},
			{
				"TeleportProvince",
				"menu/Teleport/TeleportProvince"
			},
			{
				"TeleportLocation",
				"menu/Teleport/TeleportLocation"
			},
			{
				"PlayerSetting",
				"menu/Setting/Setting"
			},
			{
				"MigrateMenu",
				"menu/Migrate/MigrateMenu"
			},
			{
				"MigrateDialog",
				"menu/Migrate/MigrateDialog"
			},
			{
				"MigrateConfirmHelp",
				"menu/Migrate/MigrateConfirmHelp"
			},
			{
				"MigrateComparedDialog",
				"menu/Migrate/MigrateComparedDialog"
			},
			{
				"ChestDetail",
				"menu/Chest/ChestDetail"
			},
			{
				"LevelRewards",
				"menu/LevelUp/LevelRewards"
			},
			{
				"PasswordChange",
				"menu/Setting/PasswordChanged"
			},
			{
				"InGameHelp",
				"menu/InGameHelp"
			},
			{
				"Cities",
				"menu/NewCity/Cities"
			},
			{
				"CreatNewCity",
				"menu/NewCity/CreatNewCity"
			},
			{
				"NetConnectMenu",
				netConnectMenu
			},
			{
				"LeaderboardMenu",
				"menu/LeaderBoard/LeaderBoardMenu"
			},
			{
				"LeaderBoardFrontMenu",
				"menu/LeaderBoard/LeaderBoardFrontMenu"
			},
			{
				"LeaderBoardPveMenu",
				"menu/LeaderBoard/LeaderBoardPveMenu"
			},
			{
				"WorkShopMenu",
				"menu/WorkShopMenu/WorkShopMenu"
			},
			{
				"DirectPurchaseDlg",
				"menu/Payment/DirectPurchaseDlg"
			},
			{
				"AllianceRequestPopup",
				"menu/alliance/request/AllianceRequestPopup"
			},
			{
				"PrestigeConfirmMenu",
				"menu/Prestige/PrestigeConfirmMenu"
			},
			{
				"AllianceMemberRightsMenu",
				"menu/alliance/info/AllianceMemberRightsMenu"
			},
			{
				"GearMenu",
				"menu/Gear/GearMenu"
			},
			{
				"GearShareMenu",
				"menu/Gear/GearShareMenu"
			},
			{
				"ArmMenu",
				"menu/Gear/ArmMenu"
			},
			{
				"BlackSmithMenu",
				"menu/BlackSmithMenu"
			},
			{
				"MaintainanceChatMenu",
				"menu/MaintainanceChatMenu"
			},
			{
				"GearReportPopMenu",
				"menu/Gear/Report/GearReportPopMenu"
			},
			{
				"KnightInformationPopMenu",
				"menu/Gear/KnightInformationPopMenu"
			},
			{
				"OtherKnightInfomationPopMenu",
				"menu/Gear/OtherKnightInfomationPopMenu"
			},
			{
				"SkillInformationMenu",
				"menu/Gear/SkillInformationMenu"
			},
			{
				"StrengthenMatMenu",
				"menu/Gear/StrengthenMatMenu"
			},
			{
				"WheelGameMenu",
				"menu/WheelGames/WheelGameMenu"
			},
			{
				"WheelGameChestPopMenu",
				"menu/WheelGames/WheelGameChestPopMenu"
			},
			{
				"DailyLoginRewardMenu",
				"menu/DailyLoginReward/DailyLoginRewardMenu"
			},
			{
				"HeroMenu",
				"menu/Hero/HeroMenu"
			},
			{
				"HeroAssign",
				"menu/Hero/HeroAssign"
			},
			{
				"HeroCollect",
				"menu/Hero/HeroCollect"
			},
			{
				"HeroDetail",
				"menu/Hero/HeroDetail"
			},
			{
				"HeroExplore",
				"menu/Hero/HeroExplore"
			},
			{
				"HeroExploreBuy",
				"menu/Hero/HeroExploreBuy"
			},
			{
				"HeroExploreEnd",
				"menu/Hero/HeroExploreEnd"
			},
			{
				"HeroGift",
				"menu/Hero/HeroGift"
			},
			{
				"HeroUnlock",
				"menu/Hero/HeroUnlock"
			},
			{
				"HeroLevelMax",
				"menu/Hero/HeroLevelMax"
			},
			{
				"HeroReport",
				"menu/Hero/HeroReport"
			},
			{
				"HeroOpened",
				"menu/Hero/HeroOpened"
			},
			{
				"HeroDetailView",
				"menu/Hero/HeroDetailView"
			},
			{
				"HeroElevateMenu",
				"menu/Hero/HeroElevateMenu"
			},
			{
				"HeroSkillLevelUpMenu",
				"menu/Hero/HeroSkillLevelUpMenu"
			},
			{
				"ServerMergeWelcomeMenu",
				"menu/MergeServer/ServerMergeWelcomeMenu"
			},
			{
				"ServerMergeMenu",
				"menu/MergeServer/ServerMergeMenu"
			},
			{
				"ServerMergeHelpMenu",
				"menu/MergeServer/ServerMergeHelpMenu"
			},
			{
				"ServerMergeConfirmMenu",
				"menu/MergeServer/ServerMergeConfirmMenu"
			},
			{
				"PveLeaderboardMenu",
				"menu/PVE/PveLeaderboardMenu"
			},
			{
				"RefillStaminaMenu",
				"menu/PVE/RefillStaminaMenu"
			},
			{
				"ReportMenu",
				"menu/PVE/ReportMenu"
			},
			{
				"HidenBossMenu",
				"menu/PVE/HidenBossMenu"
			},
			{
				"HidenBossDescMenu",
				"menu/PVE/HidenBossDescMenu"
			},
			{
				"BossMenu",
				"menu/PVE/BossMenu"
			},
			{
				"PveResultMenu",
				"menu/PVE/PveResultMenu"
			},
			{
				"StoryMenu",
				"menu/PVE/StoryMenu"
			},
			{
				"PveMainChromMenu",
				"menu/PVE/PveMainChromMenu"
			},
			{
				"UnlockHeroMenu",
				"menu/PVE/UnlockHeroMenu"
			},
			{
				"MainChromPopUpMenu",
				"menu/PVE/MainChromPopUpMenu"
			},
			{
				"PveFteMenu",
				"menu/PVE/PveFteMenu"
			},
			{
				"PveRuleMenu",
				"menu/PVE/PveRuleMenu"
			},
			{
				"PveRuleSmallMenu",
				"menu/PVE/PveRuleSmallMenu"
			},
			{
				"AllianceBossListMenu",
				"menu/PVE/AllianceBossListMenu"
			},
			{
				"AllianceBossMenu",
				"menu/PVE/AllianceBossMenu"
			},
			{
				"AllianceBossChangeMenu",
				"menu/PVE/AllianceBossChangeMenu"
			},
			{
				"AllianceBossResetMenu",
				"menu/PVE/AllianceBossResetMenu"
			},
			{
				"AllianceBossLeaderBoardMenu",
				"menu/PVE/AllianceBossLeaderBoardMenu"
			},
			{
				"AllianceBossBuffLeaderBoardMenu",
				"menu/PVE/AllianceBossBuffLeaderBoardMenu"
			},
			{
				"AllianceBossRewardMenu",
				"menu/PVE/AllianceBossRewardMenu"
			},
			{
				"VIPMenu",
				"menu/VIP/VIPMenu"
			},
			{
				"TempVIPMenu",
				"menu/VIP/TempVIPMenu"
			},
			{
				"VIPLevelUpMenu",
				"menu/VIP/VIPLevelUpMenu"
			},
			{
				"AssetBundleDownloadDialog",
				"menu/DownloadDlg"
			},
			{
				"BuyPeacePopMenu",
				"menu/BuyPeace/BuyPeacePopMenu"
			},
			{
				"NoticePadMenu",
				"menu/NoticePad/NoticePadMenu"
			},
			{
				"TournamentBonusMenu",
				"menu/WorldMapTournament/TournamentBonusMenu"
			},
			{
				"ActivityEventListMenu",
				"menu/WorldMapTournament/ActivityEventListMenu"
			},
			{
				"TournamentCompleteMenu",
				"menu/WorldMapTournament/TournamentCompleteMenu"
			},
			{
				"TournamentTroopRestoreMenu",
				"menu/WorldMapTournament/TournamentTroopRestoreMenu"
			},
			{
				"TournamentLostTileMenu",
				"menu/WorldMapTournament/TournamentLostTileMenu"
			},
			{
				"ChestDetail4IndividualProps",
				"menu/Chest/ChestDetail4IndividualProps"
			},
			{
				"SpeedUpMenu4MarchHelp",
				"menu/SpeedUp/SpeedUpMenu4MarchHelp"
			},
			{
				"DetialPopUpMenu",
				"menu/NoticePad/DetialPopUpMenu"
			},
			{
				"OrganizationMenu",
				"menu/Organization/OrganizationMenu"
			},
			{
				"MyAPMenu",
				"menu/AllianceUpgrade/MyAPMenu"
			},
			{
				"ItemDonateMenu",
				"menu/AllianceUpgrade/ItemDonateMenu"
			},
			{
				"DonateResMenu",
				"menu/AllianceUpgrade/DonateResMenu"
			},
			{
				"AllianceSkillMenu",
				"menu/AllianceUpgrade/AllianceSkillMenu"
			},
			{
				"AllianceLevelUpMenu",
				"menu/AllianceUpgrade/AllianceLevelUpMenu"
			},
			{
				"AvaShopMenu",
				"menu/AvA/AvaShopMenu"
			},
			{
				"AvaStatsMenu",
				"menu/AvA/AvaStats/AvaStatsMenu"
			},
			{
				"AvaRewardsPreview",
				"menu/AvA/AvaStats/AvaRewardsPreview"
			},
			{
				"AvAEventMenu",
				"menu/AvA/AvAEventMenu"
			},
			{
				"AvaCoopMenu",
				"menu/AvA/AvaCoop/AvaCoopMenu"
			},
			{
				"AvaBuffInfoPopMenu",
				"menu/AvA/AvaStats/AvaBuffInfoPopMenu"
			},
			{
				"AvaRallyAttackTimeSettings",
				"menu/AvA/AvaRallyAttackTimeSettings"
			},
			{
				"AvaIncomingAttackMenu",
				"menu/AvA/AvaWatchTower/AvaIncomingAttackMenu"
			},
			{
				"AvaTeleport",
				"menu/AvA/AvaTeleport"
			},
			{
				"AvaMatchResultTipsMenu",
				"menu/AvA/AvaMatchResultTipsMenu"
			},
			{
				"AvaResultMenu",
				"menu/AvA/AvaResult/AvaResultMenu"
			},
			{
				"AvaLastRankMenu",
				"menu/AvA/AvaResult/AvaLastRankMenu"
			},
			{
				"AvaSpeedUpMenu",
				"menu/AvA/SpeedUp/AvaSpeedUpMenu"
			},
			{
				"AvaTileTroopMenu",
				"menu/AvA/AvaTileTroopMenu"
			},
			{
				"NormalTipsMenu",
				"menu/NormalTipsMenu"
			},
			{
				"SwitchAllianceRankMenu",
				"menu/alliance/SwitchAllianceRankMenu"
			},
			{
				"SwitchLeagueMenu",
				"menu/AvA/SwitchLeagueMenu"
			},
			{
				"AvaSeasonLeagueIndividualRankMenu",
				"menu/AvA/AvaSeasonLeagueIndividualRankMenu"
			},
			{
				"MutiClaimPopMenu",
				"menu/Gamnble/MutiClaimPopMenu"
			},
			{
				"CarmotIntroDialog",
				"menu/CarmotIntroDialog"
			},
			{
				"AddMarchSizePopup",
				"menu/march/AddMarchSizePopup"
			},
			{
				"MonsterMenu",
				"menu/MonsterMenu/MonsterMenu"
			},
			{
				"MonsterShopMenu",
				"menu/MonsterMenu/MonsterShopMenu"
			},
			{
				"TechnologyTreeBuilding",
				"menu/TechnologyTree/TechnologyTreeBuilding"
			},
			{
				"WarHallBuilding",
				"menu/WarHall/WarHallBuilding"
			},
			{
				"TechnologyUpgrate",
				"menu/TechnologyTree/TechnologyUpgrate"
			},
			{
				"PveSearchMenu",
				"menu/PVE/PveSearchMenu"
			},
			{
				"AllianceLanguageMenu",
				"menu/alliance/AllianceLanguageMenu"
			},
			{
				"MuseumEventListMenu",
				"menu/Museum/MuseumEventListMenu"
			},
			{
				"WorldBossEventMenu",
				"menu/WorldBoss/WorldBossEventMenu"
			},
			{
				"WorldBossHelpMenu",
				"menu/WorldBoss/WorldBossHelpMenu"
			},
			{
				"WorldBossInfoMenu",
				"menu/WorldBoss/WorldBossInfoMenu2"
			},
			{
				"MonthlyCardMenu",
				"menu/MonthlyCard/MonthlyCardMenu"
			},
			{
				"WorldBossRewardMenu",
				"menu/WorldBoss/WorldBossRewardMenu"
			},
			{
				"MonthlyCardHelpMenu",
				"menu/MonthlyCard/MonthlyCardHelpMenu"
			},
			{
				"ReportLogMenu",
				"menu/Email/ReportLogMenu"
			},
			{
				"WorldBossRankAwardPreviewMenu",
				"menu/EventCenter/WorldBossRankAwardPreviewMenu"
			},
			{
				"ChestSellAndUseDialog",
				"menu/ChestSellAndUseDialog"
			}
		};
		// Replaces the table made in the constructor, so anything loaded before this call is
		// forgotten. These five menus never go through loadMenu; they stay registered for the
		// whole session.
		menuArray = new Hash
		{
			{
				"MainChrom",
				MainChrom
			},
			{
				"ChatMenu",
				Chat
			},
			{
				"AvaChatMenu",
				AvaChat
			},
			{
				"NetConnectMenu",
				netConnectMenu
			},
			{
				"ShareMenu",
				shareMenu
			}
		};
		// Must list the same names as the table above. A name present in menuArray but missing
		// here would be treated as a prefab menu and removed from menuArray by unloadMenu after a
		// pop.
		menuTestArray = new Hash
		{
			{
				"MainChrom",
				MainChrom
			},
			{
				"ChatMenu",
				Chat
			},
			{
				"AvaChatMenu",
				AvaChat
			},
			{
				"NetConnectMenu",
				netConnectMenu
			},
			{
				"ShareMenu",
				shareMenu
			}
		};
		// Writes each key into its menu's menuName, so GetCurMenuName, notifications and popup
		// bookkeeping see the right name. All five serialized fields must be assigned, because a
		// null value fails at the menuName write.
		DictionaryEntry dictionaryEntry = default(DictionaryEntry);
		IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuArray);
		while (enumerator.MoveNext())
		{
			dictionaryEntry = (DictionaryEntry)enumerator.Current;
			Menu menu = dictionaryEntry.Value as Menu;
			menu.menuName = (string)dictionaryEntry.Key;
			global::UnityScript.Lang.UnityRuntimeServices.Update(enumerator, dictionaryEntry);
		}
		// Each factory returns a new transition object, because a transition keeps per-use state
		// through StartTrans and SetStartPos.
		transitionTable = new Dictionary<string, Func<Transition>>();
		transitionTable.Add("trans_pop", () => new Transition_ZoomMovePop());
		transitionTable.Add("trans_up", () => new Transition());
		transitionTable.Add("trans_horiz", () => new TransHorMove());
		transitionTable.Add("trans_immediate", () => new Transition_immediate());
		transitionTable.Add("trans_zoomComp", () => new Transition_ZoomComponent());
		transitionTable.Add("trans_down", () => new Transition_Down());
		transitionTable.Add("transition_BlowUp", () => new Transition_BlowUp());
		transitionTable.Add("trans_up_not_hide_bottom", () => new Transition_Up());
		transitionTable.Add("trans_immediate_hide_bottom", () => new Transition_HideBottom());
		default_trans = transitionTable["trans_up"];
		// Set last, so push and pop coroutines already waiting for RUNING continue only after
		// every table above exists.
		state = MENUSTATE.RUNING;
	}

	/// <summary>
	/// Runs after InitMainMenu, once play starts, to initialise the scene-assigned in-game menus
	/// and the event-done popup.
	/// </summary>
	public override void InitInGameMenu()
	{
		InitIphonexFrame();
        EventDonePopup.Init();
		MainChrom.Init();
		Chat.Init();
		AvaChat.Init();
		shareMenu.Init();
	}

	public override void InitInGameMenuAfterChangeCity()
	{
		MainChrom.InitAfterChangeCity();
		Watchtower.instance().SynDataWithSeed();
		BuffAndAlert.instance().resetBuffAndAlert();
	}

	public override ChatMenu getChatMenu()
	{
		return Chat;
	}

	public override KBN.AvaChatMenu getAvaChatMenu()
	{
		return AvaChat;
	}

	/// <summary>
	/// Every public PushMenu overload ends in the private coroutine below. StartCoroutine_Auto runs
	/// it immediately up to its first yield, so a push can finish in the same frame when nothing
	/// blocks it.
	/// </summary>
	public override void PushMenu(string menuName, object param)
	{
        StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), Vector2.zero, false));
	}

	public override void PushMenu(string menuName, object param, bool needCoolDown)
	{
        StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), Vector2.zero, needCoolDown));
	}

	public override void PushMenu(string menuName, object param, string transition)
	{
		PushMenu(menuName, param, transition, false);
	}

	/// <summary>
	/// Empty or "default_transition" gives default_trans; a known key uses its factory; any other
	/// name also falls back to default_trans.
	/// </summary>
	public override void PushMenu(string menuName, object param, string transition, bool needCoolDown)
	{
		if (transition == string.Empty || transition == "default_transition")
		{
			StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), Vector2.zero, needCoolDown));
			return;
		}
		if (transitionTable.ContainsKey(transition))
		{
			StartCoroutine_Auto(PushMenu(menuName, param, transitionTable[transition](), Vector2.zero, needCoolDown));
			return;
		}
		StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), Vector2.zero, needCoolDown));
	}

	public override void PushMenu(string menuName, object param, string transition, Vector2 startPosition)
	{
		PushMenu(menuName, param, transition, startPosition, false);
	}

	public override void PushMenu(string menuName, object param, string transition, Vector2 startPosition, bool needCoolDown)
	{
		if (transition == string.Empty || transition == "default_transition")
		{
			StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), startPosition, needCoolDown));
			return;
		}
		if (transitionTable.ContainsKey(transition))
		{
			StartCoroutine_Auto(PushMenu(menuName, param, transitionTable[transition](), startPosition, needCoolDown));
			return;
		}
		StartCoroutine_Auto(PushMenu(menuName, param, default_trans(), startPosition, needCoolDown));
	}

	public override void PushMenu(string menuName, object param, Transition transition)
	{
        StartCoroutine_Auto(PushMenu(menuName, param, transition, Vector2.zero, false));
	}

	public override void PushMenu(string menuName, object param, Transition transition, bool needCoolDown)
	{
        StartCoroutine_Auto(PushMenu(menuName, param, transition, Vector2.zero, needCoolDown));
	}

	/// <summary>
	/// Push pipeline. It checks the MonsterMenu guard and the PopupQueue gating, waits for RUNING,
	/// and then either does nothing (the menu is already current) or obtains the menu through the
	/// callback. Built-in menus are passed to the callback directly, and prefab menus go through
	/// loadMenu, which may run the callback at once.
	/// </summary>
	private IEnumerator PushMenu(string menuName, object param, Transition transition, Vector2 startPosition, bool needCoolDown)
	{
		// While a transition is running, a push to or from MonsterMenu is dropped instead of
		// waiting for the state to settle.
		if (state != MENUSTATE.RUNING &&
            (GetCurMenuName() == "MonsterMenu" || menuName == "MonsterMenu"))
		{
			yield break;
		}
		// When the popup queue is active, a push that needs cool-down and is not cooled down is
		// dropped. A push that TryPopup refuses waits until WaitForPopup completes.
		if (!PopupQueue.singleton.IsDisabled())
		{
			if (needCoolDown && !PopupQueue.singleton.IsCooledDown(menuName))
			{
				yield break;
			}
			if (!PopupQueue.singleton.TryPopup(menuName, needCoolDown))
			{
				yield return StartCoroutine(PopupQueue.singleton.WaitForPopup(menuName, needCoolDown));
			}
		}
		// Waits one frame at a time for any running transition to finish, because the stack must
		// not change during SWITCH or FADEOUT.
		while (state != MENUSTATE.RUNING)
		{
			yield return 0;
		}
		GameMain.instance().hideTileInfoPopup();
		// Pushing the menu that is already current changes nothing except releasing its
		// popup-queue slot.
		if (menuArray.ContainsKey(menuName) && RuntimeServices.EqualityOperator(menuArray[menuName], curMenu))
		{
			PopupQueue.singleton.Dequeue(menuName);
		}
		else
		{
			// A non-null gObj is a freshly loaded prefab: its Menu component is found,
			// initialised, named and registered. A null gObj means the menu is already in
			// menuArray.
			Action<GameObject> callback = delegate(GameObject gObj)
			{
				if (gObj != null)
				{
					if (needInstanceMenuList.Contains(menuName) && !MenuDictionary.ContainsKey(menuName))
					{
						MenuDictionary.Add(menuName, gObj);
					}
					// Looks for a component whose type name equals the menu name, then falls back
					// to any Menu component.
					Menu component = (Menu)gObj.GetComponent(menuName);
					if ((object)component == null)
					{
						component = (Menu)(object)gObj.GetComponent(typeof(Menu));
					}
					// A prefab without a Menu component ends the push here without registering
					// anything.
					if ((object)component == null)
					{
						return;
					}
					component.Init();
					component.menuName = menuName;
					// Only reached for names that loadMenu did not find in menuArray, so
					// Hashtable.Add does not meet a duplicate key here.
					menuArray.Add(menuName, component);
				}
				// With no entry under the name there is nothing to show, so the popup slot is
				// released and nothing is pushed.
				if (RuntimeServices.EqualityOperator(menuArray[menuName], null))
				{
					PopupQueue.singleton.Dequeue(menuName);
				}
				else
				{
					// The old top stops taking input but stays visible while the transition plays.
					if ((bool)(UnityEngine.Object)curMenu)
					{
						curMenu.SetDisabled(true);
					}
					Menu oldMenu = curMenu;
					curMenu = (menuArray[menuName] as Menu);
					if (curMenu == null)
					{
						PopupQueue.singleton.Dequeue(menuName);
					}
					else
					{
						// Keeps the unwrapped menu; the push hooks receive this even when the
						// stack gets a wrapper.
						Menu component = curMenu;
						// For a zoom popup, the inner menu stores a "trans_pop" transition and is
						// placed in a new PopMenuComponent clone. The wrapper replaces the entry
						// in menuArray under the same name, so later pops find it on the stack and
						// getMenu still returns the inner menu.
						if (transition is Transition_ZoomComponent)
						{
							curMenu.transition = transitionTable["trans_pop"]();
							PopMenuComponent popMenuComponent = (PopMenuComponent)(object)Instantiate(popMenuComp);
							popMenuComponent.SetPopMenu(curMenu);
							popMenuComponent.Init();
							popMenuComponent.menuName = menuName;
							curMenu = popMenuComponent;
							menuArray[menuName] = curMenu;
						}
						// Removes any earlier occurrence first, so a menu appears on the stack at
						// most once. Pushing a menu that sits lower on the stack moves it to the
						// top.
						menuStack.Remove(curMenu);
						((MenuMgr)this).priv_PushMenu(curMenu);
						curMenu.SetVisible(true);
						curMenu.SetDisabled(false);
						// Stored on the menu so that popping it later plays the same transition in
						// fade-out mode.
						curMenu.transition = transition;
						curTransition = transition;
						// OnPushPrev hooks run before OnPush and before the transition starts, and
						// they receive the unwrapped menu.
						IEnumerator enumerator2 = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuActionDelegates["OnPushPrev"]);
						while (enumerator2.MoveNext())
						{
                            ICallable method = enumerator2.Current as ICallable;
							method.Call(new object[] { component });
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, method);
						}
						// Hands control to FixedUpdate, which calls FadeinUpdate every step until
						// IsFin, then restores RUNING and calls PushDone and OnPushOver.
						state = MENUSTATE.SWITCH;
						curMenu.OnPush(param);
						// The first FadeinUpdate is called here so the transition already has its
						// first step before the next FixedUpdate.
						curTransition.StartTrans(oldMenu, curMenu);
						curTransition.SetStartPos(startPosition);
						oldMenu = null;
						// Clears any menu still fading out from an earlier pop, so OnGUI stops
						// drawing it.
						popMenu = null;
						curTransition.FadeinUpdate();
						if (InputText.getKeyBoard() != null)
						{
							InputText.getKeyBoard().active = false;
						}
						InputBox.OutInputBox_OnPop();
						// OnPush hooks run after the transition has started; priv_getMenuAndCall
						// is one of them when getMenuAndCall has been used.
						IEnumerator enumerator3 = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuActionDelegates["OnPush"]);
						while (enumerator3.MoveNext())
						{
                            ICallable method2 = enumerator3.Current as ICallable;
							method2.Call(new object[] { component });
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, method2);
						}
						// The push is reported to UIBIMgr only for prefab menus, not for the five
						// built-in ones.
						if (fromPrefab(menuName))
						{
							UIBIMgr.getInstance().OnMenuPush(menuName);
						}
					}
				}
			};
			// menuTestArray holds Menu components, and GameObject is a sealed Unity type, so the
			// cast yields null and the callback uses the existing menuArray entry.
			if (!fromPrefab(menuName))
			{
				callback(menuTestArray[menuName] as GameObject);
			}
			else
			{
				loadMenu(menuName, new CallableAdapter<GameObject>(callback));
			}
		}
	}

	private void InitMenuDelegates()
	{
		if(null==menuActionDelegates)
		{
            menuActionDelegates = new Hashtable();
        }
    }

	/// <summary>
	/// The six Register methods share one pattern: append to the list for their event key, creating
	/// the list on first use. Duplicates are kept, so a callable registered twice runs twice.
	/// OnPushPrev hooks are called in the push coroutine before OnPush.
	/// </summary>
	public override void RegisterMenuOnPushPrev(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPushPrev"))
		{
			array = (menuActionDelegates["OnPushPrev"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPushPrev"] = array;
		}
		array.Push(del);
	}

	/// <summary>
	/// Called in the push coroutine after the transition starts, with the unwrapped menu.
	/// </summary>
	public override void RegisterMenuOnPush(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPush"))
		{
			array = (menuActionDelegates["OnPush"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPush"] = array;
		}
		array.Push(del);
	}

	/// <summary>
	/// Called from FixedUpdate when a push fade-in finishes, with the new top menu.
	/// </summary>
	public override void RegisterMenuOnPushOver(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPushOver"))
		{
			array = (menuActionDelegates["OnPushOver"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPushOver"] = array;
		}
		array.Push(del);
	}

	public override void RegisterMenuOnPopPrev(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPopPrev"))
		{
			array = (menuActionDelegates["OnPopPrev"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPopPrev"] = array;
		}
		array.Push(del);
	}

	/// <summary>
	/// Called at the end of every priv_popMenu run, with the new curMenu, which may be null.
	/// </summary>
	public override void RegisterMenuOnPop(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPop"))
		{
			array = (menuActionDelegates["OnPop"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPop"] = array;
		}
		array.Push(del);
	}

	/// <summary>
	/// Called from FixedUpdate when a pop fade-out finishes, with the menu that was removed.
	/// </summary>
	public override void RegisterMenuOnPopOver(ICallable del)
	{
		UnityScript.Lang.Array array = null;
		if (menuActionDelegates.ContainsKey("OnPopOver"))
		{
			array = (menuActionDelegates["OnPopOver"] as UnityScript.Lang.Array);
		}
		else
		{
			array = new UnityScript.Lang.Array();
			menuActionDelegates["OnPopOver"] = array;
		}
		array.Push(del);
	}

	/// <summary>
	/// An empty name pops the top menu. When MonsterMenu is current, Transition.SetMonsterMenuBool
	/// is called before the default transition is created.
	/// </summary>
	public override void PopMenu(string menuName)
	{
		if (GetCurMenuName() == "MonsterMenu")
		{
			Transition.SetMonsterMenuBool();
		}
		PopMenu(menuName, default_trans());
	}

	public override void PopMenu(string menuName, string transition)
	{
		if (transition == string.Empty || transition == "default_transition")
		{
			PopMenu(menuName);
		}
		else
		{
			if (!RuntimeServices.EqualityOperator(transitionTable.ContainsKey(transition), null))
			{
				PopMenu(menuName, transitionTable[transition]());
			}
		}
	}

	public override void PopMenu(string menuName, Transition transition)
	{
        StartCoroutine_Auto(priv_popMenu(menuName, transition));
    }

    /// <summary>
    /// Pop pipeline. An empty name pops the top with its transition. A named menu first has
    /// everything above it removed at once, then is itself faded out, revealing the menu below. For
    /// example, with [MainChrom, A, B, C], PopMenu("B") removes C (OnPop, disabled, unloaded,
    /// OnPopOver deferred), then fades B out and makes A current. A name not on the stack changes
    /// nothing, but the OnPop hooks still run.
    /// </summary>
    private IEnumerator priv_popMenu(string menuName, Transition transition)
    {
		// An empty stack returns at once, before waiting for RUNING.
		if (menuStack.length < 1)
		{
			yield break;
		}
		while (state != MENUSTATE.RUNING)
		{
			yield return null;
		}
		if (menuName == string.Empty)
		{
			state = MENUSTATE.FADEOUT;
			// priv_PopMenu notifies listeners and releases the popup slot before removing the
			// menu.
			popMenu = priv_PopMenu();
			if (menuStack.length >= 1)
			{
				curMenu = (menuStack[menuStack.length - 1] as Menu);
				curMenu.SetVisible(true);
				curMenu.SetDisabled(false);
			}
			else
			{
				curMenu = null;
			}
			// Reuses the transition saved on the menu when it was pushed, so it plays in reverse
			// through FadeoutUpdate.
			curTransition = popMenu.transition;
			popMenu.OnPop();
			popMenu.SetDisabled(true);
			curTransition.StartTrans(popMenu, curMenu);
			curTransition.FadeoutUpdate();
			UIBIMgr.getInstance().OnMenuPop(popMenu.menuName);
		}
		else
		{
			if (_Global.IsValueInArray(menuStack, menuArray[menuName]))
			{
				state = MENUSTATE.FADEOUT;
				curMenu = (menuArray[menuName] as Menu);
				// Removes menus above the target one by one, but stops if only one menu remains,
				// so this loop never empties the stack.
				while (!RuntimeServices.EqualityOperator(menuStack[menuStack.length - 1], curMenu))
				{
					if (menuStack.length <= 1)
					{
						yield break;
					}
					Menu localPopMenu = priv_PopMenu();
					localPopMenu.OnPop();
					// OnPopOver for menus removed from the middle is deferred to the next OnGUI,
					// because only the final popMenu goes through the transition in FixedUpdate.
					m_needOnPopOverMenu.AddLast(localPopMenu);
					localPopMenu.SetDisabled(true);
					unloadMenu(localPopMenu);
				}
				popMenu = priv_PopMenu();
				curMenu = (menuStack[menuStack.length - 1] as Menu);
				curTransition = popMenu.transition;
				popMenu.OnPop();
				popMenu.SetDisabled(true);
				curMenu.SetVisible(true);
				curMenu.SetDisabled(false);
				curTransition.StartTrans(popMenu, curMenu);
				curTransition.FadeoutUpdate();
				UIBIMgr.getInstance().OnMenuPop(popMenu.menuName);
			}
		}
		// Any open keyboard or input box is closed, and then the OnPop hooks receive the menu that
		// is now current.
		if (InputText.getKeyBoard() != null)
		{
			InputText.getKeyBoard().active = false;
		}
		InputBox.OutInputBox_OnPop();
		IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuActionDelegates["OnPop"]);
		while (enumerator.MoveNext())
		{
            ICallable method = enumerator.Current as ICallable;
            method.Call(new object[] { curMenu });
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, method);
		}
	}

	public override void SwitchMenu(string menuName, object param)
	{
		SwitchMenu(menuName, param, default_trans());
	}

	public override void SwitchMenu(string menuName, object param, bool needCoolDown)
	{
		SwitchMenu(menuName, param, default_trans(), needCoolDown);
	}

	public override void SwitchMenu(string menuName, object param, string transition)
	{
		SwitchMenu(menuName, param, transition, false);
	}

	/// <summary>
	/// Empty or "default_transition" uses default_trans.
	/// </summary>
	public override void SwitchMenu(string menuName, object param, string transition, bool needCoolDown)
	{
		if (transition == string.Empty || transition == "default_transition")
		{
			SwitchMenu(menuName, param, needCoolDown);
		}
		else
		{
			if (!RuntimeServices.EqualityOperator(transitionTable.ContainsKey(transition), null))
			{
				SwitchMenu(menuName, param, transitionTable[transition](), needCoolDown);
			}
		}
	}

	public override void SwitchMenu(string menuName, object param, Transition transition)
	{
        StartCoroutine_Auto(priv_switchMenu(menuName, param, transition, false));
	}

	public override void SwitchMenu(string menuName, object param, Transition transition, bool needCoolDown)
	{
        StartCoroutine_Auto(priv_switchMenu(menuName, param, transition, needCoolDown));
	}

    /// <summary>
    /// If the target is already current, nothing happens. If it is on the stack, every menu above
    /// it is removed and the target becomes the top; otherwise this falls back to a normal push
    /// with the same transition. Unlike a pop, the target itself stays.
    /// </summary>
    private IEnumerator priv_switchMenu(string menuName, object param, Transition transition, bool needCoolDown)
    {
        if (RuntimeServices.EqualityOperator(menuArray[menuName], curMenu))
		{
			yield break;
		}
		if (_Global.IsValueInArray(menuStack, menuArray[menuName]))
		{
			if (!PopupQueue.singleton.IsDisabled())
			{
				if (needCoolDown && !PopupQueue.singleton.IsCooledDown(menuName))
				{
					yield break;
				}
				if (!PopupQueue.singleton.TryPopup(menuName, needCoolDown))
				{
					yield return StartCoroutine(PopupQueue.singleton.WaitForPopup(menuName, needCoolDown));
				}
			}
			while (state != MENUSTATE.RUNING)
			{
				yield return null;
			}
			Menu localPopMenu = null;
			curMenu = (menuArray[menuName] as Menu);
			// Each pass pops one menu. The menu popped on the previous pass is queued for
			// OnPopOver and unloaded only when another pop follows, so the menu right above the
			// target ends up as popMenu and fades out. For example, switching to T in [M, T, X, Y]
			// pops Y, then X (Y queued and unloaded); X fades out and T becomes the top.
			while (!RuntimeServices.EqualityOperator(menuStack[menuStack.length - 1], curMenu))
			{
				if (menuStack.length == 0)
				{
					break;
				}
				if (localPopMenu != null)
				{
					m_needOnPopOverMenu.AddLast(localPopMenu);
					unloadMenu(localPopMenu);
				}
				localPopMenu = priv_PopMenu();
				localPopMenu.OnPop();
			}
			popMenu = localPopMenu;
			curTransition = popMenu.transition;
			curTransition.StartTrans(popMenu, curMenu);
			popMenu.SetDisabled(true);
			curMenu.SetVisible(true);
			curMenu.SetDisabled(false);
			// FixedUpdate finishes the fade-out, runs OnPopOver and the hooks for popMenu, unloads
			// it, and calls OnBack on the target with popMenu's name.
			state = MENUSTATE.FADEOUT;
			curTransition.FadeoutUpdate();
		}
		else
		{
			// Target is not on the stack, so it is pushed through the Transition overload, which
			// starts another coroutine.
			PushMenu(menuName, param, transition, needCoolDown);
		}
	}

	/// <summary>
	/// Runs synchronously with no transition, no wait for RUNING and no state change. All menus
	/// above the target are removed at once, with OnPopOver deferred to the next OnGUI, and the
	/// target is made visible and enabled.
	/// </summary>
	public override void pop2Menu(string menuName)
	{
		if (_Global.IsValueInArray(menuStack, menuArray[menuName]))
		{
			curMenu = (menuArray[menuName] as Menu);
			while (!RuntimeServices.EqualityOperator(menuStack[menuStack.length - 1], curMenu))
			{
				if (menuStack.length == 0)
				{
					break;
				}
				popMenu = priv_PopMenu();
				popMenu.OnPop();
				m_needOnPopOverMenu.AddLast(popMenu);
				unloadMenu(popMenu);
				popMenu.SetDisabled(true);
				popMenu = null;
			}
			curMenu.SetVisible(true);
			curMenu.SetDisabled(false);
		}
	}

	/// <summary>
	/// Pushes first, then broadcasts top_menu_change with the menu now second from the top as the
	/// old menu. The new menu is already on the stack, so it receives the notification too.
	/// </summary>
	private void priv_PushMenu(Menu menu)
	{
		menuStack.Push(menu);
		Menu oldMenu = null;
		if (menuStack.length > 1)
		{
			oldMenu = (menuStack[menuStack.length - 2] as Menu);
		}
		else
		{
			oldMenu = null;
		}
		OnChangeMenu(oldMenu, menu, "push");
	}

	/// <summary>
	/// Callers must make sure the stack is not empty. The notification is sent before the removal,
	/// so the menu being popped still receives it; its popup-queue slot is then released and it is
	/// removed and returned.
	/// </summary>
	private Menu priv_PopMenu()
	{
		Menu newMenu = null;
		if (menuStack.length > 1)
		{
			newMenu = (menuStack[menuStack.length - 2] as Menu);
		}
		else
		{
			newMenu = null;
		}
		Menu oldMenu = Top();
		OnChangeMenu(oldMenu, newMenu, "pop");
		PopupQueue.singleton.Dequeue(oldMenu.menuName);
		oldMenu = null;
		return menuStack.Pop() as Menu;
	}

	/// <summary>
	/// The notification body is [old name or null, new name or null, tag], where tag is "push" or
	/// "pop".
	/// </summary>
	private void OnChangeMenu(Menu oldMenu, Menu newMenu, string tag)
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		array.push(((oldMenu != null) ? oldMenu.menuName : null));
		array.push(((newMenu != null) ? newMenu.menuName : null));
		array.push(tag);
		sendNotification("top_menu_change", array);
	}

	private void OnStartToast()
	{
		sendNotification("toast_start", null);
	}

	/// <summary>
	/// The key is "toast finish" with a space, unlike "toast_start", and listeners must match each
	/// exactly.
	/// </summary>
	private void OnFinishToast()
	{
		sendNotification("toast finish", null);
	}

	/// <summary>
	/// Does nothing while NewFteMgr is running a tutorial. It fills the shared confirm dialog,
	/// hides the tile info popup, and starts the coroutine that shows it as a zoom popup.
	/// </summary>
	public override void PushConfirmDialog(string strContent, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose)
	{
		if (NewFteMgr.Instance().IsDoingFte)
		{
			return;
		}
		ConfirmDialog confirmDialog = getConfirmDialog();
		catch_confirmDialog = null;
		GameMain.instance().hideTileInfoPopup();
		confirmDialog.SetAction(strContent, titleContent, okFunc, cancelFunc, autoClose);
		confirmDialog.BeginActive();
        StartCoroutine_Auto(priv_PushConfirmDialog(confirmDialog));
    }

	public override void PushConfirmDialog(string strContent, string titleContent, Action<object> okFunc, Action<object> cancelFunc, bool autoClose, int itemId, int itemCount)
	{
		if (NewFteMgr.Instance().IsDoingFte)
		{
			return;
		}
		ConfirmDialog confirmDialog = getConfirmDialog();
		catch_confirmDialog = null;
		GameMain.instance().hideTileInfoPopup();
		confirmDialog.SetAction(strContent, titleContent, okFunc, cancelFunc, autoClose, itemId, itemCount);
		confirmDialog.BeginActive();
        StartCoroutine_Auto(priv_PushConfirmDialog(confirmDialog));
    }

    /// <summary>
    /// Shows a confirm dialog as a zoom popup. Unlike PushMenu, it drops the dialog whenever the
    /// popup queue is active and the dialog is not cooled down, does not remove earlier stack
    /// entries, does not store anything in menuArray and runs no push hooks.
    /// </summary>
    private IEnumerator priv_PushConfirmDialog(ConfirmDialog localDlg)
    {
        if (!PopupQueue.singleton.IsDisabled() && !PopupQueue.singleton.IsCooledDown(localDlg.menuName))
        {
            yield break;
        }
        while (state != MENUSTATE.RUNING)
        {
            yield return null;
        }
        Menu oldMenu = curMenu;
        if ((bool)(UnityEngine.Object)curMenu)
        {
            curMenu.SetDisabled(true);
        }
        curMenu = localDlg;
        // The wrapper gets a zoom-component transition for the push, and the dialog inside stores
        // "trans_pop".
        Transition_ZoomComponent transition = new Transition_ZoomComponent();
        curMenu.transition = transitionTable["trans_pop"]();
        PopMenuComponent pmComponent = (PopMenuComponent)(object)Instantiate(popMenuComp);
        pmComponent.SetPopMenu(curMenu);
        pmComponent.Init();
        pmComponent.menuName = curMenu.menuName;
        curMenu = pmComponent;
        priv_PushMenu(curMenu);
        curMenu.SetVisible(true);
        curMenu.SetDisabled(false);
        curMenu.transition = transition;
        curTransition = transition;
        state = MENUSTATE.SWITCH;
        curMenu.OnPush(null);
        curTransition.StartTrans(oldMenu, curMenu);
        curTransition.SetStartPos(Vector2.zero);
        curTransition.FadeinUpdate();
    }

	public override EventDoneDialog getEventDoneDialog()
	{
		return EventDonePopup;
	}

	public override void PushEventDoneDialog(object param)
	{
        StartCoroutine_Auto(priv_pushEventDoneDialog(param));
    }

    /// <summary>
    /// Same zoom-popup pattern as the confirm dialog, with param passed to OnPush. Here the current
    /// menu is disabled before the coroutine waits for RUNING.
    /// </summary>
    private IEnumerator priv_pushEventDoneDialog(object param)
    {
        if (curMenu == EventDonePopup)
		{
			yield break;
		}
		GameMain.instance().hideTileInfoPopup();
		Menu oldMenu = curMenu;
		if ((bool)(UnityEngine.Object)curMenu)
		{
			curMenu.SetDisabled(true);
		}
		while (state != MENUSTATE.RUNING)
		{
			yield return null;
		}
		curMenu = EventDonePopup;
		Transition_ZoomComponent transition = new Transition_ZoomComponent();
		curMenu.transition = transitionTable["trans_pop"]();
		PopMenuComponent pmComponent = (PopMenuComponent)(object)Instantiate(popMenuComp);
		pmComponent.SetPopMenu(curMenu);
		pmComponent.Init();
		pmComponent.menuName = curMenu.menuName;
		curMenu = pmComponent;
        priv_PushMenu(curMenu);
        curMenu.SetVisible(true);
        curMenu.SetDisabled(false);
        curMenu.transition = transition;
        curTransition = transition;
        state = MENUSTATE.SWITCH;
        curMenu.OnPush(param);
        curTransition.StartTrans(oldMenu, curMenu);
        curTransition.SetStartPos(Vector2.zero);
        curTransition.FadeinUpdate();
    }

	public override void PushPaymentMenu()
	{
        // Forwards with a fixed type of 2.
        Payment.instance().PushPaymentMenu(2);
	}

	public override void PushPaymentMenu(int biType)
	{
		Payment.instance().PushPaymentMenu(biType);
	}

	public override Menu GetCurMenu()
	{
		return curMenu;
	}

	public override string GetCurMenuName()
	{
		// Returns an empty string when no menu is current.
		return (!(curMenu == null)) ? curMenu.menuName : string.Empty;
	}

	/// <summary>
	/// Besides the current menu, also shows or hides PveMainChromMenu and MainChrom when they are
	/// loaded; getMenu returns the inner menu if either is wrapped.
	/// </summary>
	public override void SetCurVisible(bool active)
	{
		if (GetCurMenu() != null)
		{
			GetCurMenu().SetVisible(active);
		}
		if (KBN.MenuMgr.instance.getMenu("PveMainChromMenu") != null)
		{
			Menu menu = KBN.MenuMgr.instance.getMenu("PveMainChromMenu");
			menu.SetVisible(active);
		}
		if (KBN.MenuMgr.instance.getMenu("MainChrom") != null)
		{
			Menu menu2 = KBN.MenuMgr.instance.getMenu("MainChrom");
			menu2.SetVisible(active);
		}
	}

	/// <summary>
	/// Per-frame work, in order: the gear and GUI-animation managers, the frame-rate counters, the
	/// debounced back key, the tutorial and popup managers. After that, a network block lets only
	/// the connect menu update. A tutorial that forbids menu events lets only MainChrom,
	/// SpeedUpMenu or MaintainanceChatMenu (if current) plus the messages update. Otherwise, when
	/// no error is shown, the top menu (only in RUNING), the messages and the chat notices update.
	/// </summary>
	public override void Update()
	{
		if (!KBN.MenuMgr.instance)
		{
			return;
		}
		GearNet.Instance().Update();
		GUIAnimationManager.Instance().Update();
		passTime += Time.deltaTime;
		frame++;
		// deltaTime is added before the division, so passTime is above zero here; for example, 30
		// frames over 0.5 seconds gives 60.
		frameRate = (float)frame / passTime;
		if (RuntimePlatform.Android == Application.platform || RuntimePlatform.OSXEditor == Application.platform)
		{
			// Only on Android or the macOS editor.
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && backTime >= 0.2f)
			{
				UpdateAndroidBackKey();
				backTime = 0.0;
			}
		}
        global::KBN.FTEMgr.getInstance().Update();
        PopupMgr.getInstance().update();
        if (NewFteMgr.Instance() != null && !NewFteMgr.Instance().IsAllFteCompleted)
		{
			NewFteMgr.Instance().Update();
		}
		if (bNetBlock)
		{
            netConnectMenu.Update();
        }
		else
		{
			if (global::KBN.FTEMgr.getInstance().isForbiddenMenuMgrEvent || NewFteMgr.Instance().IsForbidMenuEvent)
			{
				if (curMenu == MainChrom || curMenu is SpeedUpMenu || curMenu is MaintainanceChatMenu)
				{
					curMenu.Update();
				}
				floatMessage.Update();
				if ((bool)(UnityEngine.Object)scenceMessage)
				{
					scenceMessage.Update();
				}
			}
			else
			{
				if (!RuntimeServices.ToBool(ErrorMgr.instance().IsShowError()))
				{
					// Only the top menu gets Update, and only while no transition is running.
					if (state == MENUSTATE.RUNING && menuStack.length > 0)
					{
						((Menu)menuStack[menuStack.length - 1]).Update();
					}
					floatMessage.Update();
					if ((bool)(UnityEngine.Object)scenceMessage)
					{
						scenceMessage.Update();
					}
					ChatNotices.instance().Update(Time.deltaTime);
				}
			}
		}
	}

	public override Menu Top()
	{
		Menu result;
		if (menuStack.length > 0)
		{
			result = (menuStack[menuStack.length - 1] as Menu);
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Handles the back key through a series of early returns: instance missing or back disabled,
	/// wrong platform, network block, unfinished tutorial, running transition, and finally Escape
	/// not held (editor) or the native side consuming the press (device).
	/// </summary>
	public override void UpdateAndroidBackKey()
	{
		if (global::KBN.MenuMgr.instance == null || !global::KBN.MenuMgr.androidBackEnable)
		{
			return;
		}
		if (RuntimePlatform.Android != Application.platform && RuntimePlatform.OSXEditor != Application.platform)
		{
			return;
		}
		if (bNetBlock)
		{
			return;
		}
		if (!global::KBN.FTEMgr.isCurrentCompleteFTE())
		{
			return;
		}
		if (state != MENUSTATE.RUNING)
		{
			return;
		}
		if (RuntimePlatform.OSXEditor == Application.platform)
		{
			if (!UnityEngine.Input.GetKey(KeyCode.Escape))
			{
				return;
			}
		}
		else
		{
			if (NativeCaller.OnBackButtonPressed())
			{
				return;
			}
		}
		// Top is read before the branches below, which use it for OnBackButton.
		Menu menu = Top();
		// When an error is showing, back only clicks its close button, and only if that button is
		// visible.
		if (ErrorMgr.instance().IsShow())
		{
			if (ErrorMgr.instance().m_errorDialog != null && ErrorMgr.instance().m_errorDialog.IsCloseVisible())
			{
				ErrorMgr.instance().m_errorDialog.OnCloseClick();
			}
		}
		else
		{
			// Back does nothing while one of these four menus is current.
			if (GetCurMenuName() == "MonsterMenu" || GetCurMenuName() == "WheelGameChestPopMenu" || GetCurMenuName() == "GambleChestPopMenu" || GetCurMenuName() == "WheelGameMenu")
			{
				return;
			}
			// Above base level, the top menu can handle back itself by returning true from
			// OnBackButton; otherwise it is popped with the default transition. The Ava and Pve
			// chrome menus count as base level here.
			if (menuStack.length > 1 && curMenu != null && GetCurMenuName() != "AvaMainChrome" && GetCurMenuName() != "PveMainChromMenu")
			{
				if (!menu.OnBackButton())
				{
					PopMenu(string.Empty);
				}
			}
			else
			{
				// At base level, back first steps back inside an open tile info popup, or closes
				// it when its navigator holds one page or none. With no popup open,
				// MaintainanceChatMenu gets OnBackButton, and any other menu leads to the quit
				// confirmation.
				if (menuStack.length > 0 && curMenu != null)
				{
					TileInfoPopUp tileInfoPopup = GameMain.instance().GetTileInfoPopup();
					TileInfoPopUp tileInfoPopup2 = GameMain.instance().GetTileInfoPopup2();
					if (tileInfoPopup != null && tileInfoPopup.IsDisplaying())
					{
						if (!RuntimeServices.EqualityOperator(tileInfoPopup.getmyNacigator(), null) && tileInfoPopup.getmyNacigator().uiNumbers > 1)
						{
							tileInfoPopup.getmyNacigator().pop();
						}
						else
						{
							GameMain.instance().hideTileInfoPopup();
						}
					}
					else
					{
						if (tileInfoPopup2 != null && tileInfoPopup2.IsDisplaying())
						{
							if (!RuntimeServices.EqualityOperator(tileInfoPopup2.getmyNacigator(), null) && tileInfoPopup2.getmyNacigator().uiNumbers > 1)
							{
								tileInfoPopup2.getmyNacigator().pop();
							}
							else
							{
								GameMain.instance().hideTileInfoPopup2();
							}
						}
						else
						{
							if (menu.menuName == "MaintainanceChatMenu")
							{
								menu.OnBackButton();
							}
							else
							{
								PushQuitGameConfirmDailog();
							}
						}
					}
				}
			}
		}
	}

	private void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Draws the GUI. It first runs the deferred OnPopOver calls, draws gestures once the
	/// transition has finished, then draws the stack from the lowest menu that can serve as the
	/// bottom. The outgoing popMenu, the network overlay, messages and tutorial layers are drawn on
	/// top.
	/// </summary>
	public override void OnGUI()
	{
		GUI.depth = 1;
		backTime += Time.deltaTime;
		if (KBN.GameMain.singleton != null && KBN.GameMain.singleton.NotDrawMenu)
		{
			return;
		}
		IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(m_needOnPopOverMenu);
		while (enumerator.MoveNext())
		{
			Menu menu = enumerator.Current as Menu;
			menu.OnPopOver();
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, menu);
		}
		m_needOnPopOverMenu.Clear();
		if (!RuntimeServices.EqualityOperator(curTransition, null) && curTransition.IsFin())
		{
			GestureManager.Instance().Draw();
		}
		global::KBN._Global.setGUIMatrix();
		// Fallback when the shared instance has been cleared: only MainChrom is drawn, on Repaint.
		if (!global::KBN.MenuMgr.instance)
		{
			if (Event.current.type == EventType.Repaint)
			{
				MainChrom.SetVisible(true);
				MainChrom.Draw();
			}
		}
		else
		{
			// During a transition or a network block only Repaint events get past this point, so
			// clicks and keys do not reach menus.
			if ((state != MENUSTATE.RUNING || bNetBlock) && Event.current.type != EventType.Repaint)
			{
				return;
			}
			GUI.skin = mySkin;
			int i = menuStack.length - 1;
			// Scans from the top down for the first menu whose CanBeBottom is true; menus below it
			// are not drawn. For example, with [MainChrom, City, Popup] where City can be the
			// bottom, City and then Popup are drawn and MainChrom is skipped. On non-Repaint
			// events the scan never breaks, and i ends at -1.
			for (; i >= 0; i--)
			{
				if (Event.current.type == EventType.Repaint)
				{
                    Menu menu2 = menuStack[i] as Menu;
					if (null==menu2)
					{
                        continue;
                    }
					if (menu2.CanBeBottom)
					{
                        break;
                    }
				}
			}
			// Clamped so drawing starts at the bottom when no menu can be the bottom.
			if (i < 0)
			{
				i = 0;
			}
			// Draws every menu except the top, lowest first, so each draw covers the ones below;
			// this happens only on Repaint.
			for (int j = i; j < menuStack.length - 1; j++)
			{
				if (Event.current.type == EventType.Repaint)
				{
                    (menuStack[j] as Menu).Draw();
                }
			}
			if (menuStack.length > 0)
			{
				// On Repaint the top menu is always drawn. Input events reach it only when the new
				// tutorial does not forbid menu events, and either the old tutorial allows them
				// with no error shown, or it forbids them while the maintenance flag is set.
				if (Event.current.type == EventType.Repaint || !NewFteMgr.Instance().IsForbidMenuEvent)
				{
					if (!global::KBN.FTEMgr.getInstance().isForbiddenMenuMgrEvent && !RuntimeServices.ToBool(ErrorMgr.instance().IsShowError()) || (Event.current.type == EventType.Repaint || global::KBN.FTEMgr.getInstance().isForbiddenMenuMgrEvent && PopupMgr.getInstance().getMaintanceFlag()))
					{
                        (menuStack[menuStack.length - 1] as Menu).Draw();
                    }
				}
			}
			// The menu that is fading out is drawn above the stack until FixedUpdate clears it.
			if ((bool)(UnityEngine.Object)popMenu)
			{
				popMenu.Draw();
            }
			// The connect overlay is skipped while the Ava waiting label is shown.
			if (bNetBlock && !isAvaWaitingLabelVisible)
			{
                netConnectMenu.Draw();
            }
			if ((bool)(UnityEngine.Object)scenceMessage)
			{
				scenceMessage.Draw();
            }
			if (floatMessage != null)
			{
				floatMessage.Draw();
            }
			if ((bool)(UnityEngine.Object)global::KBN.MenuMgr.instance && !PopupMgr.getInstance().getMaintanceFlag())
			{
                global::KBN.FTEMgr.getInstance().Draw();
            }
			if (NewFteMgr.Instance() != null && !NewFteMgr.Instance().IsAllFteCompleted)
			{
				NewFteMgr.Instance().Draw();
			}
		}
	}

	/// <summary>
	/// Advances transitions on fixed steps. In SWITCH it fades in until finished, then sets RUNING,
	/// resets the frame counters and calls PushDone, OnPushOver and the OnPushOver hooks on the top
	/// menu. In FADEOUT it fades out until finished, then runs OnPopOver and its hooks, sets
	/// RUNING, unloads and clears popMenu, and calls OnBack on the new top. In RUNING it calls
	/// FixedUpdate on the top menu. The messages and tutorial manager get FixedUpdate in every
	/// case.
	/// </summary>
	public override void FixedUpdate()
	{
		if (!global::KBN.MenuMgr.instance)
		{
			return;
		}
		if (state == MENUSTATE.SWITCH)
		{
			curTransition.FadeinUpdate();
			if (curTransition.IsFin())
			{
				// RUNING is set before the callbacks, so a push started from PushDone or
				// OnPushOver runs without waiting.
				state = MENUSTATE.RUNING;
				passTime = 0f;
				frame = 0L;
				Menu menu = menuStack[menuStack.length - 1] as Menu;
				menu.PushDone();
				menu.OnPushOver();
				IEnumerator enumerator = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuActionDelegates["OnPushOver"]);
				while (enumerator.MoveNext())
				{
					ICallable method = enumerator.Current as ICallable;
					method.Call(new object[] { menu });
					global::UnityScript.Lang.UnityRuntimeServices.Update(enumerator, method);
				}
			}
		}
		else
		{
			if (state == MENUSTATE.FADEOUT)
			{
				curTransition.FadeoutUpdate();
				if (curTransition.IsFin())
				{
					// The name is read before popMenu is cleared, so OnBack can report which menu
					// left.
					string menuName = popMenu.menuName;
					popMenu.OnPopOver();
					IEnumerator enumerator2 = global::UnityScript.Lang.UnityRuntimeServices.GetEnumerator(menuActionDelegates["OnPopOver"]);
					while (enumerator2.MoveNext())
					{
						ICallable method2 = enumerator2.Current as ICallable;
                        method2.Call(new object[] { popMenu });
						global::UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, method2);
					}
					state = MENUSTATE.RUNING;
					unloadMenu(popMenu);
					popMenu = null;
					passTime = 0;
					frame = 0L;
					if (menuStack.length > 0)
					{
						Menu menu2 = menuStack[menuStack.length - 1] as Menu;
						menu2.OnBack(menuName);
					}
				}
			}
			else
			{
				if (state == MENUSTATE.RUNING && menuStack.length > 0)
				{
					(menuStack[menuStack.length - 1] as Menu).FixedUpdate();
				}
			}
		}
		floatMessage.FixedUpdate();
		if ((bool)(UnityEngine.Object)scenceMessage)
		{
			scenceMessage.FixedUpdate();
		}
		if (global::KBN.FTEMgr.getInstance() != null)
		{
			global::KBN.FTEMgr.getInstance().FixedUpdate();
		}
	}

	public override void OnStartBuild(QueueItem qItem)
	{
		MainChrom.AddBuildProgress(qItem);
	}

	public override void OnStartMarch(QueueItem qItem)
	{
		MainChrom.addMarchProgress(qItem);
	}

	public override void OnAddConqueredWild(QueueItem qItem)
	{
		MainChrom.AddConqueredWild(qItem);
	}

	public override void onResearch(QueueItem qItem)
	{
		MainChrom.addBuildProgress(qItem);
	}

	/// <summary>
	/// Acts only when BarrackMenu or WallMenu is current. For the barrack the list is switched
	/// before the "Train" notification; for the wall the notification comes first.
	/// </summary>
	public override void OnTrain()
	{
		if (RuntimeServices.EqualityOperator(curMenu, menuArray["BarrackMenu"]))
		{
			MenuAccessor.BarrackMenuSwitchToTrainList(menuArray["BarrackMenu"] as UIObject);
			sendNotification("Train", null);
		}
		else
		{
			if (RuntimeServices.EqualityOperator(curMenu, menuArray["WallMenu"]))
			{
				sendNotification("Train", null);
				(menuArray["WallMenu"] as WallMenu).SwitchToTrainList();
			}
		}
	}

	public override void UpdateTrainProgress()
	{
		MainChrom.AddTrainProgress();
	}

	public override void OnDismiss()
	{
		if (RuntimeServices.EqualityOperator(curMenu, menuArray["BarrackMenu"]))
		{
			MenuAccessor.BarrackMenuOnDismissOK(menuArray["BarrackMenu"] as UIObject);
		}
	}

	public override int GetStackLength()
	{
		return menuStack.length;
	}

	/// <summary>
	/// The map accepts touches only at base level: one menu, or at most two when PveMainChromMenu
	/// or AvaMainChrome is on the stack. In addition the state must be RUNING, with no network
	/// block, no error shown and tutorial permission. For example, [MainChrom, AvaMainChrome]
	/// passes, while [MainChrom, BarrackMenu] does not.
	/// </summary>
	public override bool CanTouchMap()
	{
		bool flag = false;
		if (menuStack.length <= 1 || menuStack.length <= 2 && hasMenuByName("PveMainChromMenu") || menuStack.length <= 2 && hasMenuByName("AvaMainChrome"))
		{
			flag = true;
		}
		bool flag2 = state == MENUSTATE.RUNING;
		if (flag2)
		{
			flag2 = flag;
		}
		if (flag2)
		{
			flag2 = !bNetBlock;
		}
		if (flag2)
		{
			flag2 = !RuntimeServices.ToBool(ErrorMgr.instance().IsShowError());
		}
		if (flag2)
		{
			flag2 = global::KBN.FTEMgr.getInstance().isAllowContentTouch;
		}
        return flag2;
	}

	/// <summary>
	/// Every stacked menu refreshes its data, bottom to top.
	/// </summary>
	public override void UpdateData()
	{
		for (int i = 0; i < menuStack.length; i++)
		{
			(menuStack[i] as Menu).UpdateData();
		}
	}

	/// <summary>
	/// Wraps the pair into a Hash with "type" and "body" keys, the shape handleNotification
	/// receives.
	/// </summary>
	public override void sendNotification(string type, object body)
	{
		sendNotification(new Hash { 
            {"type", type }, 
            { "body", body } });
	}

	/// <summary>
	/// Delivered to every stacked menu, bottom to top; with an empty stack nothing happens.
	/// </summary>
	public override void sendNotification(object note)
	{
		Menu menu = null;
		for (int i = 0; i < menuStack.length; i++)
		{
			menu = (menuStack[i] as Menu);
			menu.handleNotification(note as Hashtable);
		}
	}

	public override void PushMessage(string msg, Rect position)
	{
		floatMessage.StartShow(msg, position, 2f);
	}

	/// <summary>
	/// Several overloads share this default rectangle and a 2-second display time.
	/// </summary>
	public override void PushMessage(string msg)
	{
		Rect position = new Rect(0, 800, 640, 160);
		floatMessage.StartShow(msg, position, 2f);
	}

	public override void PushMessage(string msg, float showTime, bool showImage)
	{
		Rect position = new Rect(0, 800, 640, 160);
		floatMessage.StartShow(msg, position, showTime, showImage);
	}

	public override void PushMessage(string msg, Rect startPosition, Rect endPosition)
	{
		floatMessage.StartShow(msg, startPosition, endPosition, 2f, false, true);
	}

	public override void PushScenceMessage(string msg, Rect startPosition, Rect endPosition)
	{
		scenceMessage.StartShow(msg, startPosition, endPosition, 2f, false, true);
	}

	public override void PushMessage(string msg, Rect startPosition, Rect endPosition, float showTime, bool withImage, bool withSound)
	{
		floatMessage.StartShow(msg, startPosition, endPosition, showTime, withImage, withSound);
	}

	public override void PushQuestRewardMessage(string msg, int questId)
	{
		Rect position = new Rect(0, 800, 640, 160);
		floatMessage.StartShowForQuestReward(msg, position, questId);
	}

	public override void PushDailyQuestRewardMessage(string msg, DailyQuestDataAbstract quest)
	{
		Rect position = new Rect(0, 800, 640, 160);
		floatMessage.StartShowForDailyQuestReward(msg, position, quest);
	}

	public override void PushMessageWithImage(string msg, Tile tile)
	{
		Rect position = new Rect(0, 800, 640, 160);
		floatMessage.StartShowWithImage(msg, position, tile);
	}

	public override void PushMessageWithImage(string msg, Rect startPosition, Rect endPosition, Tile tile, float showTime, bool withSound)
	{
		floatMessage.StartShowWithImage(msg, startPosition, endPosition, tile, showTime, withSound);
	}

	public override void OnDestroy()
	{
		KChatBarMgr.closeChatBar();
	}

	public override void ClearAllianceChatInfo()
	{
		Chat.ClearAllianceChatInfo();
	}

	/// <summary>
	/// The Pve and Ava chrome menus are tested with the live mouse position; only MainChrom is
	/// tested with pos, and only when neither of them reports a hit.
	/// </summary>
	public override bool isHitUI(Vector2 pos)
	{
		PveMainChromMenu pveMainChromMenu = getMenu("PveMainChromMenu") as PveMainChromMenu;
		bool result;
		if (pveMainChromMenu != null && pveMainChromMenu.isHitUI((Vector2)UnityEngine.Input.mousePosition))
		{
			result = true;
		}
		else
		{
			AvaMainChrome avaMainChrome = getMenu("AvaMainChrome") as AvaMainChrome;
			result = !(avaMainChrome != null && avaMainChrome.isHitUI((Vector2)UnityEngine.Input.mousePosition)) ? MainChrom.isHitUI(pos) : true;
		}
		return result;
	}

	public override void setCoordinateBar(string x, string y)
	{
		CoordinateBar coordinateBar = MainChrom.coordinateBar;
		coordinateBar.setXFieldContent(x);
		coordinateBar.setYFieldContent(y);
	}

	public override float getCoordinateBarHeight()
	{
		return MainChrom.CoordingBarHeight;
	}

	public override void showSceneMessage(string msg, Rect startPosition, Rect endPosition, float showTime, bool showImage, bool withSound)
	{
		scenceMessage.StartShow(msg, startPosition, endPosition, showTime, showImage, withSound);
	}

	public override void setSceneMessage(string msg)
	{
		scenceMessage.setMessage(msg);
	}

	public override void forceFinishSceneMessage()
	{
		scenceMessage.forceFinish();
	}

	public override void setWaitingLabelVisiable(bool v)
	{
		MainChrom.moveMapLoadingLabel.SetVisible(v);
	}

	public override void mainChromHideAllList()
	{
		MainChrom.HideAllList();
	}

	public override void SetWorldBossInfoVis(bool show, object bossInfo)
	{
		MainChrom.SetWorldBossInfoVis(show, bossInfo);
	}

	public override Menu GetMainChromeMenu()
	{
		return MainChrom;
	}

	public override Rect GetCoordinateBarRect()
	{
		return MainChrom.coordinateBar.rect;
	}

	public override Rect GetCoordinateBarShowMarchLineBtnRect()
	{
		return MainChrom.coordinateBar.showMarchLineBtn.rect;
	}

	public override int GetTopOfferTypeOfMainChrome()
	{
		return MainChrom.topOfferType;
	}

	/// <summary>
	/// True for an empty stack.
	/// </summary>
	protected override bool MenuStackIsEmpty()
	{
		return menuStack.length <= 0;
	}

	/// <summary>
	/// Shows the shared confirm dialog with a fixed layout and a localized quit question. OK calls
	/// Quit, which calls Application.Quit; cancel has no action. The push goes through the tutorial
	/// check and cool-down gate of PushConfirmDialog.
	/// </summary>
	public override void PushQuitGameConfirmDailog()
	{
		ConfirmDialog confirmDialog = getInstance().getConfirmDialog();
		confirmDialog.setDefaultButtonText();
		string arString = global::KBN.Datas.getArString("MessagesModal.QuitVerify");
		confirmDialog.setLayout(580, 320);
		confirmDialog.setContentRect(70, 80, 0, 100);
		confirmDialog.SetCancelAble(true);
		getInstance().PushConfirmDialog(arString, string.Empty, delegate
		{
            Quit();
		}, null);
	}
}
