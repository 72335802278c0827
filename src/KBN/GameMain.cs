using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace KBN
{
	// The game's main component (level 1). Its start: the server's info (time, game number, key),
	// sign-up, the player's seed, strings and game data, init(), then the city level; after that
	// the seed stays the client's picture of the player. The global GameMain (five partial files)
	// fills in most of the behaviour; this base holds the shared state and runs the start.
	public abstract class GameMain : MonoBehaviour
	{
		public delegate void _OnGameUpdatedListener(bool restart);

		public static GameMain singleton;

		// server time in seconds (advanced each second by the game), its kind and the frame time sum
		public static long gameTime;
		public static string timeKind = string.Empty;
		public static float gameDeltaTime;
		public static bool isUpdateSeed = true;
		public static bool USE_GHOST_MAP_2_CACHE_TILE_MOTIFS = false;
		public const string LEVEL_UP = "level_up";

		// screen size over the 640x960 logic screen
		public static float horizRatio = 1f;
		public static float vertRatio = 1f;

		private static GdsManager gdsManagerInstance;

		public const string GAME_CONFIG_VERSION = "1";
		public bool USE_AVA_MINIMAP_AS_FORTH_SEQUENCED_SCENE = false;

		// the player as the server last sent it
		public HashObject seed;
		public HashObject currentcityinfo;
		public HashObject gameSetting;
		public HashObject m_RaterParams;
		public int lastUpdateSeedVer;
		public bool updatedForAddSomethingToSeed;
		public ArrayList updateGDSInfo = new ArrayList();
		public bool updateGDSInfoFromR3;

		// the loading screen of level 0 while the start runs (fields set at run time are not serialized:
		// the scene gives only errorMgr and CurrentCamera)
		[NonSerialized]
		public Loading loading;
		[NonSerialized]
		public GameObject loadingCameraObj;
		public bool comeFromLoading;
		public bool signupOver;
		public bool initOver;
		public bool encrypt;
		public bool bLogin;
		public bool bCanGCAuth;
		public bool coldStart = true;
		public bool isFirstSession = true;
		public long sessionTime;
		public long backgroundTime;
		// the real time the seed came (the game adds the time since to its clock: a float holds a
		// unix time only to 128 s)
		public double deltaTime;
		public int warmStartRetryCnt;
		public long applicationInitTime;

		// what the server asked for at sign-up
		public bool m_bNeedCheckString = true;
		public bool m_bNeedCheckGDSVersion = true;
		public bool m_bNeedCheckData = true;
		public bool m_protobuffSwitch;
		public int ServerMergeStep;
		public string FromServerName = string.Empty;

		// cities and scenes
		public int curCityId;
		public int curCityOrder;
		public int mapInitCenterX;
		public int mapInitCenterY;
		public int searchX;
		public int searchY;
		public bool isSearchTile;
		public int curScenceLevel;
		public int LastSceneLevel;
		public bool[] loadedLevel = new bool[16];
		public bool[] loadingLevel = new bool[16];
		public float cityScaleFactor = 14f;
		public float fieldScaleFactor = 14f;
		public bool m_resetViewport;
		public bool m_isPushedMainChrome;
		public int m_curChapterId;
		public bool m_bPveGDSOnReady;
		public bool m_bCanEnterCampaignScene;
		public Camera CurrentCamera;
		[NonSerialized]
		public Camera avaLoadingCam;
		[NonSerialized]
		public Camera campaignLoadingCam;
		public bool NotDrawMenu;
		public bool TouchForbidden;
		public bool ForceTouchForbidden;
		public bool IsOnClick;

		[NonSerialized]
		public CityController cityController;
		[NonSerialized]
		public FieldsController fieldController;
		[NonSerialized]
		public MapController mapController;
		[NonSerialized]
		public MapController mapController2;
		[NonSerialized]
		public CampaignMapController campaignMapController;
		[NonSerialized]
		public ChapterMapController chapterMapController;
		[NonSerialized]
		public HeroExploreController heroExploreController;
		[NonSerialized]
		public AllianceBoss allianceBossController;

		// helpers the game runs
		[NonSerialized]
		public GdsManager gdsManager;
		[NonSerialized]
		public FTEMgr fteMgr;
		// the error dialogs of the scene (a component set in level 1)
		public global::ErrorMgr errorMgr;
		// birds and clouds over the city and the fields (scene fields: their prefabs come with the scene)
		public BirdMgr birdMgr;
		public CloudMgr cloudMgr;
		public AvaManager m_AvaManager = new AvaManager();
		public PlayerBuff m_PlayerBuff = new PlayerBuff();
		public AllianceEmblemMgr allianceEmblemMgr = new AllianceEmblemMgr();
		public ArrayList restartFuncs = new ArrayList();
		[NonSerialized]
		public Action onReportsDownloaded;

		// music
		public string curMusicName = string.Empty;
		public string curMusicOTAType = string.Empty;
		public string lastMusicName = string.Empty;
		public string lastMusicOTAType = string.Empty;
		public int loopCntOfCurMusic;

		// rater, migrate, ranks
		public bool isRaterOpen;
		public UnityScript.Lang.Array levelsRate = new UnityScript.Lang.Array();
		public int eventCenterTopRank;
		public int leaderBoardTopRank;
		public bool migrateSwitch;
		public int playerMigrateStatus;
		public bool shouldShowChartboostInterstitial;

		public static global::GameMain instance()
		{
			return singleton as global::GameMain;
		}

		public static GdsManager GdsManager
		{
			get
			{
				if (gdsManagerInstance == null)
				{
					gdsManagerInstance = new GdsManager();
				}
				return gdsManagerInstance;
			}
		}

		public static AvaManager Ava
		{
			get
			{
				return singleton == null ? null : singleton.m_AvaManager;
			}
		}

		public static PlayerBuff PlayerBuffs
		{
			get
			{
				return singleton == null ? null : singleton.m_PlayerBuff;
			}
		}

		// server time now, in seconds
		public static long unixtime()
		{
			return gameTime;
		}

		public static void adjustUnixtime(double serverTime)
		{
			if (serverTime > 0)
			{
				gameTime = (long)serverTime;
				// the game's seconds (secondUpdate) count on from the time just read, so that its
				// clock turns a second after the server's, not before it
				if (singleton != null && singleton.IsInvoking("secondUpdate"))
				{
					singleton.resetSecondUpdate();
				}
			}
		}

		public static string GetApplicationDataSavePath()
		{
			return Application.persistentDataPath;
		}

		// ---- the start ----

		public virtual void Awake()
		{
			singleton = this;
			gdsManager = GdsManager;
			applicationInitTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			horizRatio = Screen.width / _Global.LogicScreenWidth;
			vertRatio = Screen.height / _Global.LogicScreenHeight;
			if (birdMgr == null)
			{
				birdMgr = new BirdMgr();
			}
			if (cloudMgr == null)
			{
				cloudMgr = new CloudMgr();
			}
			if (errorMgr == null)
			{
				errorMgr = ErrorMgr.instance() as global::ErrorMgr;
			}
			if (errorMgr != null && ErrorMgr.instance() != errorMgr)
			{
				errorMgr.Init();
			}
		}

		public virtual void Start()
		{
			loading = UnityEngine.Object.FindObjectOfType(typeof(Loading)) as Loading;
			loadingCameraObj = loading == null ? null : loading.gameObject;
			comeFromLoading = true;
			sessionTime = (long)Time.realtimeSinceStartup;
			backgroundTime = 0;
			RecorderWaitingTime.beginWaiting();
			KBN.UnityNet.setInLoadingScene(true);
			// the clouds over the city and fields (the birds come with the seed: getSeedOk)
			cloudMgr.init();
			Login();
		}

		// Asks the server for its info (time, game number, decode key); the answer goes on to sign-up.
		public void Login()
		{
			if (loading != null)
			{
				loading.setLoadPercent(65);
			}
			UnityNet.reqServerTime(new Action<HashObject>(serverInfoOk), new Action<string, string>(serverInfoError), GAME_CONFIG_VERSION);
		}

		private void serverInfoOk(HashObject result)
		{
			StartCoroutine(new global::GameMain.ServerInfoRoutine(result, (global::GameMain)this).GetEnumerator());
		}

		private void serverInfoError(string msg, string errorCode)
		{
			string text = errorCode == UnityNet.NET_ERROR ? Datas.getArString("Error.Network_error") : UnityNet.localError(errorCode, msg, null);
			ErrorMgr.instance().PushError(string.Empty, text, false, Datas.getArString("FTE.Retry"), delegate()
			{
				Login();
			});
		}

		// Sign-up answered: the global GameMain's Init(result) reads it and asks for the seed; the
		// game's init() runs once the seed is there and the tutorial check has read it (fte_checkFTE:
		// a waiting migration's dialog holds it back until the migration is cancelled).
		public void signupOk(HashObject result)
		{
			StartCoroutine(ownRoutine("Init", result));
			StartCoroutine(initWhenSeeded());
		}

		private IEnumerator initWhenSeeded()
		{
			while (object.ReferenceEquals(seed, null) || fteMgr == null)
			{
				yield return null;
			}
			yield return StartCoroutine(init());
			// the seed update every 30 s (UpdateSeed re-arms it after each), armed as LoginSucess arms it
			invokeUpdateSeedInTime(30);
		}

		// A level's controller is ready: the global GameMain's level_load_complete takes it over.
		public virtual IEnumerator onLevelLoaded(int level, GestureController controller)
		{
			IEnumerator steps = ownRoutine("level_load_complete", level, controller);
			while (steps.MoveNext())
			{
				yield return steps.Current;
			}
			RecorderWaitingTime.endWaiting();
		}

		// A coroutine that the global GameMain keeps private, found by name as Unity finds messages.
		private IEnumerator ownRoutine(string name, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (method == null)
			{
				throw new MissingMethodException(GetType().Name, name);
			}
			return (IEnumerator)method.Invoke(this, args);
		}

		// ---- seed accessors ----

		public HashObject getSeed()
		{
			return seed;
		}

		public int getCurCityId()
		{
			return curCityId;
		}

		public int getCurCityOrder()
		{
			return curCityOrder;
		}

		public int curSceneLev()
		{
			return curScenceLevel;
		}

		public AssetBundleOTADownloader getOTADownloader()
		{
			return AssetBundleOTADownloader.instance();
		}

		public string getRaterUrl()
		{
			return m_RaterParams == null ? string.Empty : _Global.GetString(m_RaterParams["url"]);
		}

		public long GetApplicationInitTime()
		{
			return applicationInitTime;
		}

		public string GetMapMD5()
		{
			return seed == null ? string.Empty : _Global.GetString(seed["mapMD5"]);
		}

		public bool UseProtoBuffer
		{
			get
			{
				return m_protobuffSwitch;
			}
		}

		public int MaxPlayerNameCharactor
		{
			get
			{
				int max = seed == null || seed["serverSetting"] == null ? 0 : _Global.INT32(seed["serverSetting"]["maxPlayerNameCharactor"]);
				return max > 0 ? max : 20;
			}
		}

		public int getCitiesNumber()
		{
			if (seed == null || seed["cities"] == null)
			{
				return 0;
			}
			return seed["cities"].Table.Count;
		}

		// A city of the seed: "a0" id, "a1" name, "a2"/"a3" map x/y, "a6" order.
		private HashObject cityById(int cityId)
		{
			if (seed == null || seed["cities"] == null)
			{
				return null;
			}
			HashObject cities = seed["cities"];
			for (int i = 0; i < cities.Table.Count; i++)
			{
				HashObject city = cities["a" + i];
				if (city != null && _Global.INT32(city["a0"]) == cityId)
				{
					return city;
				}
			}
			return null;
		}

		public string getCityNameById(int cityId)
		{
			HashObject city = cityById(cityId);
			return city == null ? string.Empty : _Global.GetString(city["a1"]);
		}

		public int getCityOrderWithCityId(int cityId)
		{
			HashObject city = cityById(cityId);
			return city == null ? 0 : _Global.INT32(city["a6"]);
		}

		public Vector2 getCurCityCoor(int cityId)
		{
			HashObject city = cityById(cityId);
			if (city == null)
			{
				return Vector2.zero;
			}
			return new Vector2(_Global.INT32(city["a2"]), _Global.INT32(city["a3"]));
		}

		// The gems above which a purchase asks for a confirmation.
		public int gemsMaxCost()
		{
			int max = seed == null || seed["serverSetting"] == null ? 0 : _Global.INT32(seed["serverSetting"]["gemsMaxCost"]);
			return max > 0 ? max : 100;
		}

		public HashObject GetMonthlyCard()
		{
			return seed == null ? null : seed["monthlyCard"];
		}

		public bool IsHaveMonthlyCard()
		{
			HashObject card = GetMonthlyCard();
			return card != null && _Global.INT64(card["endTime"]) > unixtime();
		}

		public int GetAllianceLeague()
		{
			return seed == null || seed["player"] == null ? 0 : _Global.INT32(seed["player"]["allianceLeague"]);
		}

		// ---- payment (the store's answers) ----

		public List<string> validProductIds = new List<string>();

		// The store's product ids ({"Products": {"a0": id, ...}}), kept for the payment code too.
		public void valideProducts(string json)
		{
			validProductIds.Clear();
			HashObject products = new JSONParse().Parse(json)["Products"];
			Payment.instance().googlePlayProducts = products;
			object[] ids = _Global.GetObjectValues(products);
			for (int i = 0; i < ids.Length; i++)
			{
				validProductIds.Add(_Global.GetString(ids[i]));
			}
			MenuMgr.getInstance().sendNotification("valideProducts", validProductIds);
		}

		// A purchase went through: the server's seed has the gems.
		public void paymentOk(string productId)
		{
			MenuMgr.getInstance().netBlock = false;
			MenuMgr.getInstance().sendNotification("paymentOk", productId);
			seedUpdate(true);
		}

		// The server's answer to a verified purchase: { gems, ... }.
		public void paymentRewardByVerify(HashObject result)
		{
			if (seed != null && result != null && result["gems"] != null)
			{
				seed["player"]["gems"] = new HashObject(_Global.INT32(result["gems"]));
			}
			MenuMgr.getInstance().sendNotification("paymentReward", result);
		}

		public void paymentErrorWithDlg(string code)
		{
			MenuMgr.getInstance().netBlock = false;
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.Payment_failed") + " (" + code + ")");
		}

		public void paymentError(string reason)
		{
			MenuMgr.getInstance().netBlock = false;
			UnityNet.reportErrorToServer("PaymentError", null, reason, null, false);
			MenuMgr.getInstance().sendNotification("paymentError", reason);
		}

		// The offer to extend the beginner's protection, when the server makes it
		// (seed["extendBeginnerProtection"]: the Reason, Desc, ProductId and Discount that
		// BuyPeacePopMenu shows).
		public void OpenBuyPeacePopMenuIfNeeded()
		{
			if (seed == null || seed["extendBeginnerProtection"] == null || seed["extendBeginnerProtection"]["ProductId"] == null)
			{
				return;
			}
			if (!MenuMgr.getInstance().hasMenuByName("BuyPeacePopMenu"))
			{
				MenuMgr.getInstance().PushMenu("BuyPeacePopMenu", seed["extendBeginnerProtection"], "trans_zoomComp");
			}
		}

		// Asks for the world map blocks (fetchMapTilesForPlayer.php: blocks "name,name,...", changed).
		public virtual void onReqWorldMap(List<string> blockNames, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
			parameters.Add(string.Join(",", blockNames.ToArray()));
			parameters.Add(0);
			UnityNet.fetchMapTilesForPlayer(parameters, okFunc, errorFunc);
		}

		// ---- server switches (seed["serverSetting"]) ----

		private int serverSetting(string key)
		{
			return seed == null || seed["serverSetting"] == null ? 0 : _Global.INT32(seed["serverSetting"][key]);
		}

		// Chat and mail offer a translation.
		public bool IsTrans()
		{
			return serverSetting("transOpen") == 1;
		}

		public bool IsHideTroopLimitServer()
		{
			return serverSetting("hideTroopLimit") == 1;
		}

		// The world bosses of this world (seed["worldBoss"]["bosses"]).
		public int GetWorldBossCount()
		{
			if (seed == null || seed["worldBoss"] == null || seed["worldBoss"]["bosses"] == null)
			{
				return 0;
			}
			return seed["worldBoss"]["bosses"].Table.Count;
		}

		public bool IsHaveRealWorldBoss()
		{
			return GetWorldBossCount() > 0;
		}

		// Plays an animation ("Open", "Close") on the city's buildings of a type.
		public void setBuildingAnimationOfCity(int buildingTypeId, string animation)
		{
			if (cityController != null)
			{
				cityController.setAnimationWithTypeId(buildingTypeId, animation);
			}
		}

		public int GetCombatStats()
		{
			return serverSetting("combatStats");
		}

		public bool IsHeroSkillLevelUpOpened()
		{
			return serverSetting("heroSkillLevelUp") == 1;
		}

		// The hidden troops of the castle (seed["hideTroop"]).
		public HashObject GetHideTroopData()
		{
			return seed == null ? null : seed["hideTroop"];
		}

		// ---- world boss event (seed["worldBoss"]: { eventId, startTime, endTime, bosses }) ----

		private HashObject worldBossEvent()
		{
			return seed == null ? null : seed["worldBoss"];
		}

		public int GetCurBossEventId()
		{
			HashObject e = worldBossEvent();
			return e == null ? 0 : _Global.INT32(e["eventId"]);
		}

		public bool IsHaveBossEvent()
		{
			HashObject e = worldBossEvent();
			return e != null && _Global.INT32(e["eventId"]) != 0 && _Global.INT64(e["endTime"]) > unixtime();
		}

		// "starts in ..." before the event, "ends in ..." during it.
		public string GetWorldBossTimeTip()
		{
			HashObject e = worldBossEvent();
			if (e == null)
			{
				return string.Empty;
			}
			long now = unixtime();
			long start = _Global.INT64(e["startTime"]);
			if (now < start)
			{
				return string.Format(Datas.getArString("Dungeon.Countdown1"), _Global.timeFormatShortStrEx(start - now));
			}
			return string.Format(Datas.getArString("Dungeon.Countdown2"), _Global.timeFormatShortStrEx(_Global.INT64(e["endTime"]) - now));
		}

		// How long ago the boss ranking was made, after "Counted" (as LeaderboardMenu says it).
		public string GetWorldBossRankLastUpdateTime(long timestamp)
		{
			return " " + _Global.timeFormatStrAbout(unixtime() - timestamp) + " " + Datas.getArString("Leaderboard.ago");
		}

		// ---- map search (seed["mapSearchTimes"], serverSetting switches) ----

		public int getMapSearchTimes()
		{
			return seed == null ? 0 : _Global.INT32(seed["mapSearchTimes"]);
		}

		public bool isShowCarmot()
		{
			return serverSetting("carmotOpen") == 1;
		}

		public bool isShowMapSearchResource()
		{
			return serverSetting("mapSearchResource") == 1;
		}

		// A rect in screen pixels to the 640x960 logic screen.
		public Rect ScreenToRelativeRect(Rect screenRect)
		{
			return new Rect(screenRect.x / horizRatio, screenRect.y / vertRatio, screenRect.width / horizRatio, screenRect.height / vertRatio);
		}

		// ---- gear share picture ----

		private Texture2D gearShareTexture;

		// Keeps the picture of the screen part that the gear share shows.
		// Keeps the picture of the screen part that the gear share shows: at the end of the frame (the
		// screen drawn) it is read, then the gear menu hears "ShowShareMenu" and shows it.
		public void SaveGearShareTexture(Rect screenRect)
		{
			StartCoroutine(readGearShareTexture(screenRect));
		}

		private IEnumerator readGearShareTexture(Rect screenRect)
		{
			yield return new WaitForEndOfFrame();
			gearShareTexture = new Texture2D(Mathf.Max(1, (int)screenRect.width), Mathf.Max(1, (int)screenRect.height));
			gearShareTexture.ReadPixels(screenRect, 0, 0);
			gearShareTexture.Apply();
			MenuMgr.getInstance().sendNotification("ShowShareMenu", string.Empty);
		}

		public Texture GetGearShareTexture()
		{
			return gearShareTexture;
		}

		public void ShareFBPhoto()
		{
			NativeCaller.SendShareStatus(Datas.getArString("Share.ShareContent"), NativeCaller.SHARE_FB);
			MenuMgr.getInstance().sendNotification("HideGearLoading", string.Empty);
		}

		// Buys the store product of a special offer; a bought offer has one purchase less.
		public void buyAppOfferProduct(string productId, int payoutId, int offerId)
		{
			Payment.PaymentElement element = Payment.instance().GetPaymentItem(productId);
			if (element == null)
			{
				paymentErrorWithDlg("no product " + productId);
				return;
			}
			Payment.instance().BuyItem(element, new Action(delegate()
			{
				PaymentOfferManager.Instance.UpdateSurplusTimes(offerId);
			}));
		}

		// ---- game center ----

		// The player's game center id differs from the bound one: the server says whether it is
		// known, and the global GameMain's GameCenterLinkCheck asks the player what to do;
		// listener(restart) hears the outcome.
		public void CheckGameCenterIdForBind(_OnGameUpdatedListener listener)
		{
			CheckGameCenterIdForBind(listener, Datas.instance().GetGameCenterPlayerId(), Datas.instance().GetGameCenterAlias());
		}

		// The same for a given game center id and alias.
		public void CheckGameCenterIdForBind(_OnGameUpdatedListener listener, string playerId, string alias)
		{
			Datas datas = Datas.instance();
			if (string.IsNullOrEmpty(playerId) || playerId == datas.GetGameCenterPlayerId_Binded())
			{
				listener(false);
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("gcUidAuth", playerId);
			form.AddField("gcNickAuth", alias == null ? string.Empty : alias);
			UnityNet.shortRequest("checkGameCenterId.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				global::GameMain.GameCenterLinkState state = new global::GameMain.GameCenterLinkState();
				state.playerId = playerId;
				state.alias = alias;
				state.callback = new Boo.Lang.Runtime.DelegateCallable(new Action<object>(delegate(object restart)
				{
					listener(_Global.GetBoolean(restart));
				}));
				new global::GameMain.GameCenterLinkCheck(state).Invoke(result);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				listener(false);
			}));
		}

		// ---- restart ----

		// Functions that reset a singleton when the game restarts (run in reverse order).
		public void resgisterRestartFunc(Delegate func)
		{
			restartFuncs.Add(func);
		}

		public void resgisterRestartFunc(Func<object> func)
		{
			restartFuncs.Add(func);
		}

		public void resgisterRestartFunc(Action func)
		{
			restartFuncs.Add(func);
		}

		public void RestartGameLater(float seconds)
		{
			Invoke("restartGame", seconds);
		}

		// ---- scene helpers ----

		public void FreeRAM()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		// The camera of the current scene covers the screen below the chrome.
		public void setViewPort()
		{
			Camera cam = Camera.main;
			if (cam != null)
			{
				cam.rect = new Rect(0f, 0f, 1f, 1f);
			}
		}

		// Leaving the world map ends the report viewing mode of the map.
		public void CheckReportViewingType(int level)
		{
			if (level != UIMgr.WORLDMAP && level != UIMgr.WORLDMAP2)
			{
				isSearchTile = false;
			}
		}

		// The music of a scene.
		public void PlaySceneMusic(int level)
		{
			string name;
			switch (level)
			{
				case UIMgr.CITY:
					name = "KBN_castle_loop";
					break;
				case UIMgr.FIELD:
					name = "KBN_forest_loop";
					break;
				default:
					name = "KBN_map_loop";
					break;
			}
			if (name == curMusicName)
			{
				return;
			}
			SoundMgr.instance().PlayMusic(name, true, TextureType.AUDIO);
			setCurMusicName(name, TextureType.AUDIO);
			setLoopCntOfCurMusic(-1);
		}

		// A tune played a given number of times returns to the scene's music.
		public void SwitchMusicLogic()
		{
			if (loopCntOfCurMusic <= 0 || string.IsNullOrEmpty(lastMusicName))
			{
				return;
			}
			if (SoundMgr.instance().IsMusicPlaying())
			{
				return;
			}
			loopCntOfCurMusic--;
			if (loopCntOfCurMusic > 0)
			{
				SoundMgr.instance().PlayMusic(curMusicName, false, curMusicOTAType);
				return;
			}
			string name = lastMusicName;
			string ota = lastMusicOTAType;
			lastMusicName = string.Empty;
			SoundMgr.instance().PlayMusic(name, true, ota);
			setCurMusicName(name, ota);
			setLoopCntOfCurMusic(-1);
		}

		// The step of the campaign tutorial the player is at (0: not started).
		public int GetPveFteStep()
		{
			return PlayerPrefs.GetInt("PveFteStep_" + Datas.instance().tvuid(), 0);
		}

		// ---- first time experience ----

		public void fte_checkFTE()
		{
			fteMgr = FTEMgr.getInstance();
			fteMgr.checkFTE(seed);
		}

		public void fte_startFTE()
		{
			if (fteMgr == null)
			{
				fteMgr = FTEMgr.getInstance();
			}
			fteMgr.startFTE();
			if (fteMgr.isFinished)
			{
				OpenDailyLoginRewardIfNeeded();
			}
		}

		// The month's login rewards open by themselves at the day's first sign-in when the server
		// asks for it (sign-up's loginTime.autoPopup) and the calendar has days.
		public void OpenDailyLoginRewardIfNeeded()
		{
			DailyLoginRewardMgr rewards = DailyLoginRewardMgr.Instance;
			if (!rewards.HasNotOpenedUI || rewards.Data.Length == 0)
			{
				return;
			}
			if (!MenuMgr.getInstance().hasMenuByName("DailyLoginRewardMenu"))
			{
				MenuMgr.getInstance().PushMenu("DailyLoginRewardMenu", null, "trans_zoomComp");
			}
		}

		// ---- seed upkeep ----

		private HashObject seedBackup;

		public void backupCurrentSeed()
		{
			seedBackup = seed == null ? null : seed.Clone();
		}

		// Players whose chat the server blocks: "a0".."aN" user ids.
		public void parseChatBlock(HashObject chatBlock)
		{
			UserSetting.getInstance().initIgnoredUsers(seed);
		}

		public void sendGdsUpdateEvent()
		{
			MenuMgr.getInstance().sendNotification("gds_update", null);
		}

		public IEnumerator priv_chkGDSReload(HashObject gdsVer)
		{
			GdsManagerHelper.CheckGdsReloadFromServer(gdsManager, gdsVer);
			while (!GdsManagerHelper.GdsesAreAllReloaded(gdsManager))
			{
				yield return new WaitForSeconds(0.5f);
			}
		}

		// ---- invoked by name ----

		public void reportSavedErrorToServer()
		{
			string log = Datas.instance().getErrorLog();
			if (!string.IsNullOrEmpty(log))
			{
				UnityNet.reportErrorToServer("SavedErrorLog", null, null, log, false);
				Datas.instance().delErroLog();
			}
		}

		public void recoverBuyObserver()
		{
			NativeCaller.RecoverBuyObserver();
		}

		// The share menu comes back after a number of sessions that the player did not share in.
		public void OpenShareMenu()
		{
			Datas datas = Datas.instance();
			int interval = datas.getPopupShareMenuInterval();
			int session = datas.getSessionCnt();
			if (interval <= 0 || session - datas.getLastPopupShareSession() < interval)
			{
				return;
			}
			datas.setLastPopupShareSession(session);
			MenuMgr.getInstance().PushMenu("ShareMenu", null, "trans_zoomComp");
		}

		// ---- what the global GameMain defines ----

		public abstract AllianceBoss getAllianceBossController();
		public abstract CampaignMapController getCampaignMapController();
		public abstract ChapterMapController getChapterMapController();
		public abstract CityController getCityController();
		public abstract FieldsController getFieldController();
		public abstract GameObject CreateAnimation(string name, string type, Transform parentTrans, Vector3 positon, float y, Vector3 localScale);
		public abstract GameObject CreateAnimation(string name, string type, Vector3 positon, float y, Vector3 localScale);
		public abstract HashObject GetBaseTile(int x, int y);
		public abstract HashObject GetCityInfo(int cityId);
		public abstract HashObject GetTileAllianceLeagueInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo);
		public abstract HashObject GetTileAllianceMightInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo);
		public abstract HashObject GetTileAllianceNamesInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo);
		public abstract HashObject GetTileInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo);
		public abstract HashObject GetTileUserInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo);
		public abstract HashObject GetVipData();
		public abstract HashObject getResSaleForTrainTroop(string troopType, int troopId, int resourceId);
		public abstract HashObject getTroopSaleDataFromSeed(string troopType, int troopId);
		public abstract HashObject getTroopSaleForTrainTroop(string troopType, int troopId);
		public abstract HeroExploreController getHeroExploreController();
		public abstract IEnumerator init();
		public abstract MapController getMapController();
		public abstract MapController getMapController2();
		public abstract System.Int32 isForceServerMerge();
		public abstract System.String getChancellorInactiveTime();
		public abstract System.String getDeadLine();
		public abstract System.String getJoinTimes();
		public abstract System.String getPlayerName();
		public abstract System.String isWritePaymentLog();
		public abstract TileInfoPopUp GetTileInfoPopup();
		public abstract TileInfoPopUp GetTileInfoPopup2();
		public abstract Transform getMapViewControllerTransform(int idx);
		public abstract Vector2 getBossCoord(string eventId);
		public abstract Vector2 getBuildingPos(int slotId);
		public abstract Vector2 getSlotScreenPos(int slotId);
		public abstract bool CheckCampaignLevel();
		public abstract bool GetmMigrateSwitch();
		public abstract bool IsLogin();
		public abstract bool IsPushMainchrome();
		public abstract bool IsPveBossOpened();
		public abstract bool IsPveOpened();
		public abstract bool IsPvpServer { get; }
		public abstract bool IsReskinPayment();
		public abstract bool IsVipOpened();
		public abstract bool canMigrate();
		public abstract bool haveAwardEvent();
		public abstract bool isMainCity();
		public abstract bool isSkipFTE();
		public abstract float getCityScaleFactor();
		public abstract float getFieldScaleFactor();
		public abstract int GetCurChapterId();
		public abstract int GetVipOrBuffLevel();
		public abstract int GetVipReturnTroopLeftTime();
		public abstract int getChapterID();
		public abstract int getJoinTime();
		public abstract int getMainCityId();
		public abstract int getPlayerCityCount();
		public abstract int getPlayerGems();
		public abstract int getPlayerLevel();
		public abstract int getPlayerMigrateStatus();
		public abstract int getPlayerShadowGems();
		public abstract int getPlayerWorldGems();
		public abstract int getPrestigeOnOff();
		public abstract int getScenceLevel();
		public abstract int getTrainRefundTroopRate_Denominator();
		public abstract int getTrainRefundTroopRate_Numerator();
		public abstract int getUserId();
		public abstract int migrateState();
		public abstract long getPlayerMight();
		public abstract string GetAvatarTextureName(string avatar);
		public abstract string getBossName();
		public abstract string getEventIdFromBossCoord(string x, string y);
		public abstract string getUserName();
		public abstract void AddPveMarchToSeed();
		public abstract void AmazonVerifyPayment(string userId, AmazonReceipt receipt);
		public abstract void CancelUpdateSeed();
		public abstract void ChangeCampaignBossToNextLevel(int curLevelID, int nextLevelID);
		public abstract void CheckAndOpenRaterAlert(HashObject @params, string place);
		public abstract void CheckAndOpenRaterAlert(bool open, string place);
		public abstract void CheckAndOpenRaterAlert(string place);
		public abstract void CheckChapterLevelStarChanged();
		public abstract void CheckMigrate(HashObject seed);
		public abstract void CheckPveGds();
		public abstract void CheckUnlockPveBoss();
		public abstract void CheckVipLevelUp(HashObject vipData);
		public abstract void CreateAllianceBossAttackAni();
		public abstract void CreateEnergyRecoverAnimation();
		public abstract void CreatePveMarchAnimation(long levelId, long marchTime);
		public abstract void CreateScreenWhiteAnimation();
		public abstract void DestroyAnimation(string name, Transform parentTrans);
		public abstract void FBInviteSended(string str);
		public abstract void FixedUpdate();
		public abstract void GetBaseTileDataOk(HashObject result);
		public abstract void GotoCampaignScene();
		public abstract void LoadAVAAnimation();
		public abstract void LockScreen(string isLock);
		public abstract void LoginSucess();
		public abstract void OnApplicationPause(bool pause);
		public abstract void OnApplicationQuit();
		public abstract void OnBackButtonClicked(string message);
		public abstract void OnGUI();
		public abstract void OnPveBossSwitchClosed();
		public abstract void OpenHero();
		public abstract void PlayMusic(string fileName, string path);
		public abstract void PveChapterCheckUnlockLevel();
		public abstract void RefreshSceneMusic();
		public abstract void SendGetMarchList(string centerMapTile);
		public abstract void SetCampaignBossHp(int bossLevelId, int bossChapterId, long curHP, long totalHP);
		public abstract void SetCityCameraPos(Vector2 pos);
		public abstract void SetCurChapterId(int id);
		public abstract void SetMigrateSwitch(bool mgSwitch);
		public abstract void SetPveMarchAnimationTime(long levelId, long marchTime);
		public abstract void ShareSendFBPostFailed(string str);
		public abstract void ShareSendFBPostOK(string str);
		public abstract void ShowMessage(string flag);
		public abstract void SyncPlayerData();
		public abstract void UnlockPveBoss_Step2();
		public abstract void UnlockPveLevel_Step2(int levelSlotId);
		public abstract void UnlockPveLevel_Step3(int levelSlotId);
		public abstract void UnlockPveNextChapter_Step1(int chapterId);
		public abstract void UnlockPveNextChapter_Step2();
		public abstract void Update();
		public abstract void UpdateAllianceBossSlot(bool isShow);
		public abstract void Verify(int x, int y);
		public abstract void VerifyPayment(string information);
		public abstract void buildingTechnology(int slotId, int buildingTypeId, int curLevel);
		public abstract void changeCity(int cityId);
		public abstract void changeMigrateItemCount(int itemId, int count);
		public abstract void changeRallyMarchItem(PBMsgMarchInfo.PBMsgMarchInfo march);
		public abstract void checkData();
		public abstract void checkGDSReload(HashObject gdsVer);
		public abstract void checkGDSVersion();
		public abstract void checkMySelfRallyMarchIsReturn(List<PBMsgMarchInfo.PBMsgMarchInfo> marchs);
		public abstract void checkUpdateSeed(HashObject result);
		public abstract void dealyCallUpdateSeed(int delay);
		public abstract void delaySearchMap();
		public abstract void forceRepaintWorldMap();
		public abstract void forceRepaintWorldMap2();
		public abstract void getMarchesInfo();
		public abstract void getMarchesInfoSuccess(HashObject result);
		public abstract void getSeedError(string errorMsg, string errorCode);
		public abstract void getSeedOk(HashObject result);
		public abstract void gotoMap(int x, int y);
		public abstract void gotoMap2(int x, int y);
		public abstract void hideTileInfoPopup();
		public abstract void hideTileInfoPopup2();
		public abstract void invokeUpdateSeedInTime(int seconds);
		public abstract void loadLevel(int level);
		public abstract void moveCityTo(int x, int y);
		public abstract void nextLevel();
		public abstract void onBuildingFinish(int slotId, int buildingTypeId, int newLevel, int lastLevel);
		public abstract void onBuildingStart(int slotId, int buildingTypeId, int newLevel);
		public abstract void onBuildingStart(int slotId, int buildingTypeId, int newLevel, QueueItem qItem);
		public abstract void onHitSlot(int slotId);
		public abstract void onInitialAssetBundleListAcquire();
		public abstract void onPveResultMenuPopUp();
		public abstract void onReqWorldMap(UnityScript.Lang.Array blockNames, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc);
		public abstract void paymentOkForGATA(string msg);
		public abstract void paymentOkForGATAHash(HashObject @params);
		public abstract void preInit(object fteSeed);
		public abstract void reloadData();
		public abstract void reloadStrings();
		public abstract void repaintWorldMap();
		public abstract void reqWorldMapOk();
		public abstract void resetSecondUpdate();
		public abstract void restartGame();
		public abstract void searchWorldMap(int x, int y);
		public abstract void searchWorldMap2(int x, int y);
		public abstract void seedUpdate(bool marchForceUpdateFlag);
		public abstract void seedUpdateAfterQueue(bool marchForceUpdateFlag);
		public abstract void seedUpdateSocket(bool marchForceUpdateFlag);
		public abstract void sendDeviceToken(string deviceToken);
		public abstract void sendPushBI(string msg);
		public abstract void sendPushSettings();
		public abstract void sendRemotePushToken();
		public abstract void setCityController(CityController cc);
		public abstract void setCloudMaskEnabled( bool enabled);
		public abstract void setCurMusicName(string name, string ota);
		public abstract void setFieldController(FieldsController fc);
		public abstract void setLastMusicName(string name,string ota);
		public abstract void setLoopCntOfCurMusic(int cnt);
		public abstract void setMapController(MapController mc);
		public abstract void setScenceLevel(int lv);
		public abstract void setSearchedTileToHighlight(int x, int y);
		public abstract void setSearchedTileToHighlight2(int x, int y);
		public abstract void shareLoginFailed(string str);
		public abstract void shareSendOk(string str);
		public abstract void signupError(string errorMsg, string errorCode);
		public abstract void syncSeedMarch(int cityId,int marchId);
		public abstract void toggleShowAVAMarchLineInfo();
		public abstract void toggleShowTileLevel();
		public abstract void toggleShowTournamentInfo();
		public abstract void updateAni();
		public abstract void updateSeed();
		public abstract void update_queue();
	}
}
