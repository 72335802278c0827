using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The main screen chrome that GameMain pushes once the city is loaded: it lies over the
	// city, the fields and the world map. At the top the player's name, level, might and gems
	// and the resources of the current city; under them the queues in progress (building,
	// research, training, marches); at the bottom the chrome buttons (quests, mail, alliance,
	// shop, gamble, more) and the switch between city, fields and world. On the world map the
	// coordinate bar shows instead of the resources.
	[Serializable]
	public class MainChrom : Menu
	{
		// Players below this level see the quest button pulse.
		public const int LEVEL_LIMIT_QUEST_ANIMATION = 6;

		private const float TOP_BAR_HEIGHT = 60;
		private const float RES_BAR_HEIGHT = 40;
		private const float BOTTOM_BAR_HEIGHT = 110;
		private const int MAX_PROGRESS_ROWS = 5;

		// Hides the side icons of the chrome while the player drags the map to its edge.
		public class IconHider
		{
			/// <summary>
			/// The icons come back 0.5 s after the last edge drag; each MapMoved(true) restarts the
			/// wait, and MapMoved(false) changes nothing. Real time is used, so the time scale does
			/// not affect it.
			/// </summary>
			private const float SHOW_DELAY = 0.5f;
			private float hideTime;
			private bool hidden;

			public void MapMoved(bool onEdge)
			{
				if (onEdge)
				{
					hidden = true;
					hideTime = Time.realtimeSinceStartup;
				}
			}

			public bool IsHidden
			{
				get
				{
					// Reading the property is what clears the flag; nothing else does.
					if (hidden && Time.realtimeSinceStartup - hideTime > SHOW_DELAY)
					{
						hidden = false;
					}
					return hidden;
				}
			}
		}

		public CoordinateBar coordinateBar;
		public Button btnRes;
		public Label moveMapLoadingLabel;
		public IconHider iconHider = new IconHider();

		public Label playerNameLabel;
		public Label playerLevelLabel;
		public Label playerMightLabel;
		public Button btnGems;
		// The player's VIP level; opens the VIP menu (while the server has VIP on).
		public Button btnVip;

		public ChromeButtonObj chromBtnQuest;
		public ChromeButtonObj chromBtnMail;
		public ChromeButtonObj chromBtnAlliance;
		public ChromeButtonObj chromBtnShop;
		public ChromeButtonObj chromBtnGamble;
		public ChromeButtonObj chromBtnMore;

		public Button btnCity;
		public Button btnField;
		public Button btnWorld;
		public Button btnWorldBoss;
		public Button btnSales;
		public Button btnDailyLogin;

		// The chat: the latest chat lines over the city/fields/world switch (ChatMenu gives the main
		// chrome its newest ones) and the Chat button beside the switch, which opens the chat.
		public Button btnChat;
		public Label chatText1;
		public Label chatText2;
		private long lastStatsUpdate;
		private long lastChatUpdate;

		// The queue items on show in the progress list (QueueItem).
		public ProgressList myCurProgressList = new ProgressList();

		// Which offer the chrome advertises (Payment notice type; 8: no offer).
		public int topOfferType;

		protected int curView = SceneLev.City;
		protected bool needResort;
		protected bool seniorGambleActive;
		protected int freePlayCount;
		protected bool questAnimation;
		protected bool worldBossInfoVisible;
		protected object worldBossInfo;
		protected long wheelGameEndTime;
		protected bool hasSales;
		protected string resText = string.Empty;

		public float CoordingBarHeight
		{
			get
			{
				// Without a coordinate bar, the top bar height (60) is used.
				return coordinateBar != null ? coordinateBar.rect.yMax : TOP_BAR_HEIGHT;
			}
		}

		public int WheelGameLeftTotalSecond
		{
			get
			{
				// Clamped at 0, so it reads 0 once the game ended or when no end time is set.
				long left = wheelGameEndTime - GameMain.unixtime();
				return left > 0 ? (int)left : 0;
			}
		}

		public override void Init()
		{
			base.Init();
			if (myCurProgressList == null)
			{
				myCurProgressList = new ProgressList();
			}
			// Widgets missing from the inspector are created here so later code never checks them
			// for null; coordinateBar alone stays optional.
			playerNameLabel = MakeLabel(playerNameLabel);
			playerLevelLabel = MakeLabel(playerLevelLabel);
			playerMightLabel = MakeLabel(playerMightLabel);
			moveMapLoadingLabel = MakeLabel(moveMapLoadingLabel);
			btnGems = MakeButton(btnGems);
			btnVip = MakeButton(btnVip);
			btnRes = MakeButton(btnRes);
			btnCity = MakeButton(btnCity);
			btnField = MakeButton(btnField);
			btnWorld = MakeButton(btnWorld);
			btnWorldBoss = MakeButton(btnWorldBoss);
			btnSales = MakeButton(btnSales);
			btnDailyLogin = MakeButton(btnDailyLogin);
			btnChat = MakeButton(btnChat);
			chatText1 = MakeLabel(chatText1);
			chatText2 = MakeLabel(chatText2);
			chromBtnQuest = MakeChromeButton(chromBtnQuest);
			chromBtnMail = MakeChromeButton(chromBtnMail);
			chromBtnAlliance = MakeChromeButton(chromBtnAlliance);
			chromBtnShop = MakeChromeButton(chromBtnShop);
			chromBtnGamble = MakeChromeButton(chromBtnGamble);
			chromBtnMore = MakeChromeButton(chromBtnMore);
			if (coordinateBar != null)
			{
				coordinateBar.Init();
				coordinateBar.searchBtn.txt = Datas.getArString("Common.Search");
				coordinateBar.myCityBtn.txt = Datas.getArString("Common.MyCity");
				coordinateBar.bookmarkBtn.txt = Datas.getArString("Common.Bookmark");
				coordinateBar.showLevelBtn.txt = Datas.getArString("Common.Level");
			}

			chromBtnQuest.setData(ButtonData("button_icon_quests", "MainChrome.QuestsTab_Title"));
			chromBtnMail.setData(ButtonData("button_icon_Mail", "MainChrome.MessagesTab_Title"));
			chromBtnAlliance.setData(ButtonData("button_icon_Allise", "MainChrome.AllianceTab_Title"));
			chromBtnShop.setData(ButtonData("button_icon_shop", "Common.Inventory"));
			chromBtnGamble.setData(ButtonData("button_icon_item", "Common.Gamble"));
			chromBtnMore.setData(ButtonData("button_icon_more", "Common.GetMore"));

			chromBtnQuest.OnClick = OpenMission;
			chromBtnMail.OnClick = OpenEmail;
			chromBtnAlliance.OnClick = delegate { openAlliance(null); };
			chromBtnShop.OnClick = OpenShop;
			chromBtnGamble.OnClick = delegate { OpenGamble(null); };
			chromBtnMore.OnClick = OpenMore;

			btnRes.OnClick = new Action(OpenResource);
			btnGems.OnClick = new Action(OpenPayment);
			btnVip.OnClick = new Action(OpenVip);
			btnCity.txt = KBN.Datas.getArString("Common.City");
			btnCity.OnClick = new Action(delegate { ChangeView(SceneLev.City); });
			btnField.txt = KBN.Datas.getArString("Common.Field");
			btnField.OnClick = new Action(delegate { ChangeView(SceneLev.Fields); });
			btnWorld.txt = KBN.Datas.getArString("Common.World");
			btnWorld.OnClick = new Action(delegate { ChangeView(SceneLev.World); });
			btnWorldBoss.txt = KBN.Datas.getArString("WorldBoss.Title");
			btnWorldBoss.OnClick = new Action(OpenWorldBoss);
			btnSales.txt = KBN.Datas.getArString("Common.Sales");
			btnSales.OnClick = new Action(OpenSales);
			btnDailyLogin.txt = KBN.Datas.getArString("Dailylogin.Button");
			btnDailyLogin.OnClick = new Action(OpenDailyLogin);
			btnChat.txt = KBN.Datas.getArString("Common.Chat");
			btnChat.OnClick = new Action(OpenChat);
			chatText1.txt = string.Empty;
			chatText2.txt = string.Empty;
			moveMapLoadingLabel.txt = KBN.Datas.getArString("MainChrome.Loadingddd");
			moveMapLoadingLabel.SetVisible(false);
			btnWorldBoss.SetVisible(false);

			priv_initLayout();
			// Decided once, from the level at Init. A player who levels past 6 keeps the pulse
			// until StopQuestAnimation or the next Init.
			questAnimation = GameMain.instance().getPlayerLevel() < LEVEL_LIMIT_QUEST_ANIMATION;
			UpdateData();
		}

		private static Label MakeLabel(Label label)
		{
			return label != null ? label : new Label();
		}

		private static Button MakeButton(Button button)
		{
			return button != null ? button : new Button();
		}

		private static ChromeButtonObj MakeChromeButton(ChromeButtonObj button)
		{
			if (button == null)
			{
				button = new ChromeButtonObj();
			}
			button.Init();
			return button;
		}

		private static Hashtable ButtonData(string icon, string textKey)
		{
			Hashtable data = new Hashtable();
			data["icon"] = icon;
			data["txt"] = KBN.Datas.getArString(textKey);
			// Starts at 0; the counts are set later through SetCnt.
			data["num"] = 0;
			return data;
		}

		// Places every widget of the chrome on the 640x960 screen.
		public void priv_initLayout()
		{
			rect = new Rect(0, 0, 640, 960);
			playerNameLabel.rect = new Rect(10, 5, 300, 28);
			playerLevelLabel.rect = new Rect(10, 32, 150, 24);
			playerMightLabel.rect = new Rect(160, 32, 200, 24);
			btnGems.rect = new Rect(480, 10, 150, 40);
			btnVip.rect = new Rect(370, 10, 100, 40);
			btnRes.rect = new Rect(0, TOP_BAR_HEIGHT, 640, RES_BAR_HEIGHT);
			if (coordinateBar != null)
			{
				coordinateBar.rect = new Rect(0, TOP_BAR_HEIGHT, 640, RES_BAR_HEIGHT);
			}
			moveMapLoadingLabel.rect = new Rect(220, 460, 200, 40);
			btnWorldBoss.rect = new Rect(500, TOP_BAR_HEIGHT + RES_BAR_HEIGHT + 10, 130, 40);
			btnSales.rect = new Rect(500, TOP_BAR_HEIGHT + RES_BAR_HEIGHT + 60, 130, 40);
			btnDailyLogin.rect = new Rect(500, TOP_BAR_HEIGHT + RES_BAR_HEIGHT + 110, 130, 40);

			// 960 - 110 = 850: the switch buttons sit at y 800 and the chat lines at 750 and 772.
			float bottomY = 960 - BOTTOM_BAR_HEIGHT;
			btnCity.rect = new Rect(10, bottomY - 50, 120, 40);
			btnField.rect = new Rect(140, bottomY - 50, 120, 40);
			btnWorld.rect = new Rect(270, bottomY - 50, 120, 40);
			btnChat.rect = new Rect(400, bottomY - 50, 100, 40);
			chatText1.rect = new Rect(10, bottomY - 100, 620, 22);
			chatText2.rect = new Rect(10, bottomY - 78, 620, 22);
			ChatMenu chat = MenuMgr.getInstance() != null ? MenuMgr.getInstance().getChatMenu() : null;
			if (chat != null)
			{
				// The chat menu learns the width (620) and style of a chat line; this happens only
				// if that menu exists at layout time.
				chat.MainChromChatTextWidth = (int)chatText1.rect.width;
				chat.MainChromChatTextGUIStyle = chatText1.mystyle;
			}

			ChromeButtonObj[] buttons = ChromeButtons();
			// 640 / 6 ≈ 106.67 per slot; each 94-wide button is centred in its slot. For example,
			// the second is at x = 106.67 + 6.33 = 113.
			float width = 640f / buttons.Length;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Resize(94, FontSize.Font_18, FontSize.Font_17);
				buttons[i].rect.x = i * width + (width - 94) / 2;
				buttons[i].rect.y = bottomY + 8;
			}
		}

		private ChromeButtonObj[] ChromeButtons()
		{
			return new ChromeButtonObj[] { chromBtnQuest, chromBtnMail, chromBtnAlliance, chromBtnShop, chromBtnGamble, chromBtnMore };
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			SetVisible(true);
			FillProgressList();
			UpdateData();
		}

		// After a change of city: the progress list shows the queues of the new city.
		public void InitAfterChangeCity()
		{
			FillProgressList();
			UpdateData();
		}

		// The progress list from the queues of the current city (as the seed started them).
		private void FillProgressList()
		{
			// A new list replaces the old, so rows of a previous city are dropped.
			myCurProgressList = new ProgressList();
			int cityId = GameMain.instance().getCurCityId();
			AddProgress(BuildingQueueMgr.instance().first(cityId));
			AddProgress(Research.instance().getItemAtQueue(0, cityId));
			AddTrainProgress();
			// the city's marches: March.init queues the seed's without telling the chrome (_eg)
			UnityScript.Lang.Array marches = RallyPoint.instance().getMoveMentList(cityId);
			for (int i = 0; i < marches.length; i++)
			{
				AddProgress(marches[i] as QueueItem);
			}
		}

		// The button that switches between the city and its fields: Fields in the city, City
		// elsewhere (the tutorial points at it by this name).
		public Button btnSwitchView
		{
			get
			{
				return curView == SceneLev.City ? btnField : btnCity;
			}
		}

		// The scene on show (SceneLev): the world map shows the coordinate bar instead of the resources.
		public void SetView(int level)
		{
			curView = level;
			// AvaWorld counts as the world for the bars, but btnWorld is disabled only on World.
			bool world = level == SceneLev.World || level == SceneLev.AvaWorld;
			btnRes.SetVisible(!world);
			if (coordinateBar != null)
			{
				coordinateBar.SetVisible(world);
			}
			btnCity.SetDisabled(level == SceneLev.City);
			btnField.SetDisabled(level == SceneLev.Fields);
			btnWorld.SetDisabled(level == SceneLev.World);
		}

		private void ChangeView(int level)
		{
			// curView changes only through SetView; this method only asks for the load.
			if (curView == level)
			{
				return;
			}
			GameMain.instance().loadLevel(level);
		}

		private void AddProgress(QueueItem qItem)
		{
			if (qItem == null)
			{
				return;
			}
			for (int i = 0; i < myCurProgressList.length; i++)
			{
				QueueItem item = myCurProgressList[i] as QueueItem;
				// A refreshed item (same object, or same id, classType and cityId) replaces its
				// row instead of adding a second one. Every entry must be a non-null QueueItem, or
				// this throws.
				if (item == qItem || item.id == qItem.id && item.classType == qItem.classType && item.cityId == qItem.cityId)
				{
					myCurProgressList[i] = qItem;
					needResort = true;
					return;
				}
			}
			myCurProgressList.Push(qItem);
			needResort = true;
		}

		public void AddBuildProgress(QueueItem qItem)
		{
			AddProgress(qItem);
		}

		public void addBuildProgress(QueueItem qItem)
		{
			AddProgress(qItem);
		}

		public void addMarchProgress(QueueItem qItem)
		{
			AddProgress(qItem);
		}

		public void AddConqueredWild(QueueItem qItem)
		{
			AddProgress(qItem);
		}

		// A march changed (the seed's or the server's new state of it): its progress row, and the
		// menus that list the marches (the rally point's Troop Movement) read it anew.
		public void updateMarchProgress(QueueItem qItem, int id)
		{
			bool found = false;
			// Matches on the given id and classType only, not the city, and replaces the first
			// match. With no match, AddProgress may still match on qItem's own id.
			for (int i = 0; i < myCurProgressList.length && !found; i++)
			{
				QueueItem item = myCurProgressList[i] as QueueItem;
				if (item.id == id && item.classType == qItem.classType)
				{
					myCurProgressList[i] = qItem;
					needResort = true;
					found = true;
				}
			}
			if (!found)
			{
				AddProgress(qItem);
			}
			// Sent even when no row changed.
			MenuMgr.getInstance().sendNotification("onMarchOK", null);
		}

		// A training queue of the current city changed (troops, wall defences, the wounded): show
		// the first of each. The queues as they parsed the seed (empty until their init).
		public void AddTrainProgress()
		{
			int cityId = GameMain.instance().getCurCityId();
			System.Collections.Generic.List<global::HealQueue.HealQueueItem> heal = global::HealQueue.instance().Queue();
			// The first item of each of the three queues; an empty heal queue gives null, which
			// AddProgress skips.
			QueueItem[] firsts = new QueueItem[] { Barracks.instance().Queue.First(), global::Walls.instance().Queue.First(), heal.Count > 0 ? heal[0] : null };
			QueueType[] types = new QueueType[] { QueueType.TRAIN, QueueType.fortifications, QueueType.HEAL };
			// The current city's training, wall and heal rows are all removed before the new
			// firsts are added. Rows of other cities stay. The loop runs backwards so RemoveAt
			// does not skip entries.
			for (int i = myCurProgressList.length - 1; i >= 0; i--)
			{
				QueueItem item = myCurProgressList[i] as QueueItem;
				if (item.cityId == cityId && System.Array.IndexOf(types, item.classType) >= 0)
				{
					myCurProgressList.RemoveAt(i);
				}
			}
			for (int i = 0; i < firsts.Length; i++)
			{
				AddProgress(firsts[i]);
			}
		}

		public void setNeedResort(bool need)
		{
			needResort = need;
		}

		public void HideAllList()
		{
			myCurProgressList = new ProgressList();
		}

		// Called once a second by GameMain: counts down the queues and drops the finished ones.
		public void SecondUpdate()
		{
			if (myCurProgressList == null)
			{
				return;
			}
			// the research queue read again from the seed (the tutorial's Research.init) holds a new item
			AddProgress(Research.instance().getItemAtQueue(0, GameMain.instance().getCurCityId()));
			for (int i = myCurProgressList.length - 1; i >= 0; i--)
			{
				QueueItem item = myCurProgressList[i] as QueueItem;
				item.calcRemainingTime();
				// A finished item stays on the bar unless willBeRemoveFromBar is set.
				if (item.timeRemaining <= 0 && item.willBeRemoveFromBar)
				{
					myCurProgressList.RemoveAt(i);
				}
			}
			// Only adds and replacements set the flag; removals keep the order.
			if (needResort)
			{
				SortProgress();
				needResort = false;
			}
			UpdateResText();
		}

		private void SortProgress()
		{
			// Insertion sort by endTime, soonest first, so the five rows shown end first. The
			// strict > keeps equal end times in their order.
			for (int i = 1; i < myCurProgressList.length; i++)
			{
				QueueItem item = myCurProgressList[i] as QueueItem;
				int j = i - 1;
				while (j >= 0 && (myCurProgressList[j] as QueueItem).endTime > item.endTime)
				{
					myCurProgressList[j + 1] = myCurProgressList[j];
					j--;
				}
				myCurProgressList[j + 1] = item;
			}
		}

		// The player's gems as the seed has them.
		public void UpdateGems()
		{
			if (btnGems != null)
			{
				btnGems.txt = KBN.Datas.getArString("Common.Gems") + " " + _Global.NumFormat(Payment.instance().Gems);
			}
		}

		// Reads the player and the city from the seed again.
		public override void UpdateData()
		{
			GameMain gameMain = GameMain.instance();
			playerNameLabel.txt = gameMain.getUserName();
			playerLevelLabel.txt = KBN.Datas.getArString("Common.Level") + " " + gameMain.getPlayerLevel();
			playerMightLabel.txt = KBN.Datas.getArString("Common.Might") + " " + _Global.NumFormat(gameMain.getPlayerMight());
			UpdateGems();
			HashObject vip = gameMain.GetVipData();
			if (vip != null)
			{
				btnVip.txt = "VIP " + _Global.INT32(vip["vipLevel"]);
			}
			HashObject seed = gameMain.getSeed();
			if (seed != null)
			{
				freePlayCount = _Global.INT32(seed["hasFreePlay"]);
			}
			UpdateResText();
			RefreshCurrentMission();
			UpdateChromeButtonScrolls();
			SetView(gameMain.getScenceLevel());
		}

		private void UpdateResText()
		{
			int cityId = GameMain.instance().getCurCityId();
			string text = string.Empty;
			// Resource types 0 to 4, named from ResourceName.a0 to a4 and separated by two spaces.
			for (int i = 0; i < 5; i++)
			{
				if (i > 0)
				{
					text += "  ";
				}
				text += KBN.Datas.getArString("ResourceName.a" + i) + " " + _Global.NumSimlify(Resource.instance().getCountForType(i, cityId), 3, true);
			}
			resText = text;
			btnRes.txt = resText;
		}

		// The counts on the chrome buttons: finished quests, unread mails, free plays.
		public void UpdateChromeButtonScrolls()
		{
			chromBtnQuest.SetCnt(Quests.instance().GetQuestComp());
			MessageStatistics mails = Message.getInstance().MessageStatistics;
			chromBtnMail.SetCnt(mails.UnReadInobxCount + mails.UnreadSysMailCount);
			chromBtnGamble.SetCnt(freePlayCount);
			// The alternate icon shows for free plays or the senior gamble, but only free plays
			// start the animation.
			chromBtnGamble.setPicture(freePlayCount > 0 || seniorGambleActive ? "button_icon_item2" : "button_icon_item");
			if (freePlayCount > 0)
			{
				chromBtnGamble.PlayNoticeAnimation();
			}
			else
			{
				chromBtnGamble.StopNoticeAnimation();
			}
		}

		public void RefreshCurrentMission()
		{
			int done = Quests.instance().GetQuestComp();
			chromBtnQuest.SetCnt(done);
			if (questAnimation && done > 0)
			{
				chromBtnQuest.PlayNoticeAnimation();
			}
			else
			{
				chromBtnQuest.StopNoticeAnimation();
			}
		}

		public void StopQuestAnimation()
		{
			questAnimation = false;
			chromBtnQuest.StopNoticeAnimation();
		}

		public void setSeniorGambleState(bool hasActivity)
		{
			seniorGambleActive = hasActivity;
			UpdateChromeButtonScrolls();
		}

		public void UpdateGambleInfo(int hasFreePlay)
		{
			freePlayCount = hasFreePlay;
			UpdateChromeButtonScrolls();
		}

		// The sales button shows while the shop has a discount.
		public void updateSalesIcon()
		{
			Shop shop = Shop.instance();
			// hasSales also decides whether btnSales is drawn and hit-tested; it changes only when
			// this method is called.
			hasSales = shop.HasDiscountItem((int)Shop.ItemType.PackWare) || shop.HasDiscountItem((int)Shop.ItemType.PackRare) || shop.HasDiscountItem((int)Shop.ItemType.General) || shop.HasDiscountItem((int)Shop.ItemType.GearChestPackage);
			chromBtnShop.setPicture(hasSales ? "button_icon_shop2" : "button_icon_shop");
		}

		// wheelgame: the "wheelgame" part of the seed (null when no wheel game runs).
		public void SetWheelGameInfo(object wheelgame)
		{
			HashObject info = wheelgame as HashObject;
			// A missing or null end time gives 0, so the time left reads 0.
			if (info == null || info["endTime"] == null)
			{
				wheelGameEndTime = 0;
				return;
			}
			wheelGameEndTime = _Global.INT64(info["endTime"]);
		}

		public void SetWorldBossInfoVis(bool show, object bossInfo)
		{
			worldBossInfoVisible = show;
			worldBossInfo = bossInfo;
			btnWorldBoss.SetVisible(show);
		}

		public bool isHitUI(Vector2 pos)
		{
			// pos is in screen pixels from the bottom left; the chrome is laid out in 640x960.
			float x = pos.x * 640f / Screen.width;
			float y = (Screen.height - pos.y) * 960f / Screen.height;
			Vector2 p = new Vector2(x, y);
			// The top 100 units and everything from y 800 down (960 - 110 - 50) count as chrome,
			// whatever is drawn there.
			if (y <= TOP_BAR_HEIGHT + RES_BAR_HEIGHT || y >= 960 - BOTTOM_BAR_HEIGHT - 50)
			{
				return true;
			}
			if (btnWorldBoss.isVisible() && btnWorldBoss.rect.Contains(p))
			{
				return true;
			}
			if (hasSales && btnSales.rect.Contains(p))
			{
				return true;
			}
			if (HasDailyLogin() && btnDailyLogin.rect.Contains(p))
			{
				return true;
			}
			// the buttons of the progress rows (inside their slots, as DrawProgressList places them)
			int rows = myCurProgressList == null || iconHider.IsHidden ? 0 : Mathf.Min(myCurProgressList.length, MAX_PROGRESS_ROWS);
			for (int i = 0; i < rows; i++)
			{
				ProgressSlot slot = myCurProgressList.getItem(i);
				// Uses the slot positions from the last DrawProgressList, because the slot buttons
				// lie relative to their slot.
				Vector2 inSlot = p - slot.rect.position;
				if (slot.btnSelect.isVisible() && slot.btnSelect.rect.Contains(inSlot) || slot.btnExtra.isVisible() && slot.btnExtra.rect.Contains(inSlot))
				{
					return true;
				}
			}
			return false;
		}

		// The month's login rewards, when the server gave a calendar.
		private bool HasDailyLogin()
		{
			// Data must not be null.
			return DailyLoginRewardMgr.Instance.Data.Length > 0;
		}

		public void OpenDailyLogin()
		{
			MenuMgr.getInstance().PushMenu("DailyLoginRewardMenu", null, "trans_zoomComp");
		}

		// param: the embassy level the alliance menu offers creation with; none (-1): the city's own
		public void openAlliance(object param)
		{
			// A null param becomes -1.
			MenuMgr.getInstance().PushMenu("AllianceMenu", param == null ? (object)(-1) : param);
		}

		public void OpenGamble(object param)
		{
			MenuMgr.getInstance().PushMenu("GambleMenu", param);
		}

		// The mail menu reads its options from a table: none, the inbox with the home back button.
		public void OpenEmail()
		{
			MenuMgr.getInstance().PushMenu("EmailMenu", new Hashtable());
		}

		// The loading animation shows while the campaign tables load; then pveInfo.php is asked
		// (GameMain.Update) and its answer enters the campaign map (PveController.OnPveInfo).
		public void GotoCampaignScene(object param)
		{
			GameMain.instance().GotoCampaignScene();
			GameMain.instance().CheckPveGds();
		}

		public void OpenMission()
		{
			MenuMgr.getInstance().PushMenu("Mission", null);
		}

		public void OpenShop()
		{
			MenuMgr.getInstance().PushMenu("InventoryMenu", null);
		}

		// The academy (type 11) / barracks (type 13) of the current city, opened as a click on the
		// building opens it (its menu reads the building's info); a city without one says so.
		public void OpenAcademy(object param)
		{
			priv_openBuildingOfType(BuildingType.ACADEMY, param);
		}

		public void OpenBarrack(object param)
		{
			priv_openBuildingOfType(BuildingType.BARRACKS, param);
		}

		private void priv_openBuildingOfType(int typeId, object param)
		{
			if (param != null)
			{
				// With a param the menu opens directly. Without one, the building's slot is looked
				// up, and a negative slot means the city has none.
				MenuMgr.getInstance().PushMenu(typeId == BuildingType.ACADEMY ? "AcademyBuilding" : "BarrackMenu", param);
				return;
			}
			int slotId = Building.instance().getPositionForType(typeId);
			if (slotId < 0)
			{
				MenuMgr.getInstance().PushMessage(Datas.getArString("Common.RequirementsNotMet"));
				return;
			}
			Building.instance().openStandardBuilding(typeId, slotId);
		}

		public void OpenSetting()
		{
			MenuMgr.getInstance().PushMenu("PlayerSetting", null);
		}

		public void OpenLeaderBoard(object param)
		{
			MenuMgr.getInstance().PushMenu("LeaderBoardFrontMenu", param);
		}

		public void OpenShare()
		{
			MenuMgr.getInstance().PushMenu("ShareMenu", null);
		}

		public void OpenGear()
		{
			PlayerPrefs.SetInt("mainChromeHadShowGear", 1);
			// [0] the knight shown first (0: the first), [1] the head shows the home button
			MenuMgr.getInstance().PushMenu("GearMenu", new object[] { 0, "home" });
		}

		public void OpenServerMerge()
		{
			MenuMgr.getInstance().PushMenu("ServerMergeMenu", null);
		}

		public override void OpenChat()
		{
			MenuMgr.getInstance().PushMenu("ChatMenu", null);
		}

		// The two newest chat lines (ChatMenu.generateMesForMainChrom: "name:text  hh:mm").
		private void UpdateChatMessage(ChatMenu chat)
		{
			UnityScript.Lang.Array lines = chat.generateMesForMainChrom();
			// Cleared first, so with fewer than two lines the rest stay blank.
			chatText1.txt = string.Empty;
			chatText2.txt = string.Empty;
			if (lines == null)
			{
				return;
			}
			if (lines.length > 0)
			{
				// Each entry must be a Hashtable; a "message" that is not a string leaves the line
				// null.
				chatText1.txt = (lines[0] as Hashtable)["message"] as string;
			}
			if (lines.length > 1)
			{
				chatText2.txt = (lines[1] as Hashtable)["message"] as string;
			}
		}

		private void OpenMore()
		{
			MenuMgr.getInstance().PushMenu("MainChromPopUpMenu", null);
		}

		private void OpenResource()
		{
			MenuMgr.getInstance().PushMenu("ResourceMenu", null);
		}

		private void OpenPayment()
		{
			MenuMgr.getInstance().PushPaymentMenu();
		}

		private void OpenVip()
		{
			MenuMgr.getInstance().PushMenu("VIPMenu", GameMain.instance().GetVipData());
		}

		private void OpenWorldBoss()
		{
			MenuMgr.getInstance().PushMenu("WorldBossInfoMenu", worldBossInfo);
		}

		private void OpenSales()
		{
			MenuMgr.getInstance().PushMenu("InventoryMenu", null);
		}

		// Back on top after a menu: the gems and resources as the menu left them in the seed.
		public override void OnBack(string preMenuName)
		{
			UpdateData();
		}

		public override void handleNotification(string type, object body)
		{
			switch (type)
			{
				case "UpdateSeed":
				case "level_up":
				case "Train":
				case "onMarchOK":
				case "MarchListCityChange":
					// Each of these refreshes the whole chrome.
					UpdateData();
					break;
			}
		}

		public override void Update()
		{
			if (coordinateBar != null && coordinateBar.isVisible())
			{
				coordinateBar.Update();
			}
			// the gems, the might (the seed update's updateMight, e.g. troops lost in a defence) and
			// the resources (which grow) once a game second, as the seed holds them
			long second = GameMain.unixtime();
			// Update runs every frame, but these texts are rebuilt at most once per game second.
			if (second != lastStatsUpdate)
			{
				lastStatsUpdate = second;
				btnGems.txt = KBN.Datas.getArString("Common.Gems") + " " + _Global.NumFormat(Payment.instance().Gems);
				playerMightLabel.txt = KBN.Datas.getArString("Common.Might") + " " + _Global.NumFormat(GameMain.instance().getPlayerMight());
				UpdateResText();
			}
			// the progress rows follow their queue items (title and time left, bar, buttons)
			int rows = myCurProgressList == null ? 0 : Mathf.Min(myCurProgressList.length, MAX_PROGRESS_ROWS);
			for (int i = 0; i < rows; i++)
			{
				myCurProgressList.getItem(i).UpdateData();
			}
			// The chat is fetched while the chrome is on top (the chat menu fetches its own).
			ChatMenu chat = MenuMgr.getInstance().getChatMenu();
			if (chat == null)
			{
				return;
			}
			if (chat.whetherGetChat(false))
			{
				chat.getChat(true);
			}
			// once a game second (the clock may also be set back to the server's)
			long now = GameMain.unixtime();
			if (now != lastChatUpdate)
			{
				lastChatUpdate = now;
				if (chat.isNeedUpdateMes)
				{
					UpdateChatMessage(chat);
				}
			}
		}

		// The chrome lies over the scene: no background of its own.
		public override void DrawBackground()
		{
		}

		public override void DrawItem()
		{
			playerNameLabel.Draw();
			playerLevelLabel.Draw();
			playerMightLabel.Draw();
			btnGems.Draw();
			// Even when hidden, the VIP button's area lies in the top band that isHitUI always
			// claims.
			if (GameMain.instance().IsVipOpened())
			{
				btnVip.Draw();
			}
			if (coordinateBar != null && coordinateBar.isVisible())
			{
				coordinateBar.Draw();
			}
			else
			{
				btnRes.Draw();
			}
			DrawProgressList();
			if (!iconHider.IsHidden)
			{
				btnWorldBoss.Draw();
				if (hasSales)
				{
					btnSales.Draw();
				}
				if (HasDailyLogin())
				{
					btnDailyLogin.Draw();
				}
			}
			btnCity.Draw();
			btnField.Draw();
			btnWorld.Draw();
			chatText1.Draw();
			chatText2.Draw();
			btnChat.Draw();
			ChromeButtonObj[] buttons = ChromeButtons();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Draw();
			}
			moveMapLoadingLabel.Draw();
		}

		// The rows of the progress list (the game's ProgressSlot of each queue item, laid out by its
		// view: bar, title with the time left, Speed Up and a march's extra button) one under the
		// other right under the resources (the first row ends above the city's first row of slots).
		private void DrawProgressList()
		{
			if (myCurProgressList == null || iconHider.IsHidden)
			{
				return;
			}
			// Rows start under the resource bar at y 100 and stack by each slot's own height.
			float y = TOP_BAR_HEIGHT + RES_BAR_HEIGHT;
			int rows = Mathf.Min(myCurProgressList.length, MAX_PROGRESS_ROWS);
			for (int i = 0; i < rows; i++)
			{
				ProgressSlot slot = myCurProgressList.getItem(i);
				// The positions set here are the ones isHitUI tests against.
				slot.rect.x = 0;
				slot.rect.y = y;
				slot.Draw();
				y += slot.rect.height;
			}
		}

	}
}
