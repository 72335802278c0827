/*
 * Bridges native platform callbacks (sharing, store purchases, Android messages, screen locking)
 * into menu notifications and payment handlers, and runs the client's start-up and session life
 * cycle. getSeedOk takes the server seed, stores it and hands its sections to many managers, then
 * picks the current city from the stored city id. The init coroutine polls until strings, data and
 * JSON GDS are flagged loaded by the checkString, checkData and checkGDSVersion callbacks, then
 * initializes every subsystem from the stored seed, loads the saved scene and opens sockets. After
 * that, secondUpdate ticks once a second, seedUpdate refreshes the seed on a timer or socket
 * event, changeCity re-targets per-city state, and OnApplicationPause tracks session and
 * background time.
 */
using System;
using KBN;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

public partial class GameMain : KBN.GameMain {

    /// <summary>
    /// Each share callback forwards its string payload unchanged as a MenuMgr notification; menus
    /// listen by the notification name, so renaming a name here means listeners keyed on the old
    /// name no longer receive it.
    /// </summary>
    public override void shareLoginFailed(string str) {
        MenuMgr.getInstance().sendNotification("ShareLogInFailed", str);
    }

    public override void shareSendOk(string str) {
        MenuMgr.getInstance().sendNotification("ShareSendOK", str);
    }

    public override void FBInviteSended(string str) {
        MenuMgr.getInstance().sendNotification("ShareSendInvite", str);
    }

    public override void ShareSendFBPostOK(string str) {
        MenuMgr.getInstance().sendNotification("ShareSendFBPostOK", str);
    }

    public override void ShareSendFBPostFailed(string str) {
        MenuMgr.getInstance().sendNotification("ShareSendFBPostFailed", str);
    }

    /// <summary>
    /// Non-Android platforms ignore every flag. Each recognized flag shows a forced error and then
    /// calls LockScreen("false"), so a purchase that ended here does not leave netBlock set; any
    /// unrecognized flag is only reported to the server and leaves the lock state as it was.
    /// </summary>
    public override void ShowMessage(string flag) {
        if (Application.platform != RuntimePlatform.Android) {
            return;
        }
        switch (flag) {
            case "not supported":
                ErrorMgr.instance().ForcePushError(string.Empty, Datas.getArString("Error.Google_play_purchase"));
                instance().LockScreen("false");
                break;
            case "already purchased":
                // Skips pushing the restart-purchase message when an ErrorDialog is already the
                // current menu, so repeated callbacks do not stack dialogs, but the screen is
                // unlocked either way.
                if (KBN.MenuMgr.instance.GetCurMenuName() != "ErrorDialog") {
                    ErrorMgr.instance().ForcePushError(string.Empty, Datas.getArString("MessagesModal.GoogleRestartPurchase"));
                }
                instance().LockScreen("false");
                break;
            case "googlelinkfailed":
                ErrorMgr.instance().ForcePushError(string.Empty, Datas.getArString("Google.linkfailed"));
                instance().LockScreen("false");
                break;
            default:
                UnityNet.reportErrorToServer("CLIENT_ERROR", null, null);
                break;
        }
    }

    public override void VerifyPayment(string information) {
        GooglePlayPayment.VerifyPayment(information);
    }

    public override void AmazonVerifyPayment(string userId, AmazonReceipt receipt) {
        // Amazon receipts are verified only when the app's store platform is Amazon; on any other
        // platform the receipt is dropped without a message.
        if (KBN.Datas.AppStore.AMAZON == Datas.GetPlatform()) {
            AmazonPayment.getInstance().VerifyPayment(userId, receipt);
        }
    }

    /// <summary>
    /// Comparison is trimmed and case-insensitive, so " TRUE " blocks input and "False" unblocks
    /// it; any other value, such as "yes", leaves netBlock unchanged.
    /// </summary>
    public override void LockScreen(string isLock) {
        if (isLock.Trim().ToLower() == "true") {
            MenuMgr.getInstance().netBlock = true;
        } else if (isLock.Trim().ToLower() == "false") {
            MenuMgr.getInstance().netBlock = false;
        }
    }

    public override void OnBackButtonClicked(string message) {
        MenuMgr.getInstance().UpdateAndroidBackKey();
    }

    /// <summary>
    /// On retry, both the binary cache and the general cache are cleared before Login runs again,
    /// so the next sign-up does not reuse cached data; the instance is captured in self for the
    /// delegate.
    /// </summary>
    public override void signupError(string errorMsg, string errorCode) {
        GameMain self = this;
        retryDlg(errorMsg, errorCode, delegate() {
            GameCache.instance().clearBinary();
            GameCache.instance().clearAll();
            self.Login();
        });
    }

    /// <summary>
    /// The limit is global and static; -1 is stored whenever the seed lacks serverSetting or
    /// gearMaxLevel, so a stale value from an earlier seed never survives.
    /// </summary>
    public static void UpdateGearMaxLevel(HashObject seed) {
        if (seed["serverSetting"] != null && seed["serverSetting"]["gearMaxLevel"] != null) {
            GearLevelUpData.GearLevelUpItem.GlobalMaxLevel = _Global.INT32(seed["serverSetting"]["gearMaxLevel"]);
        } else {
            GearLevelUpData.GearLevelUpItem.GlobalMaxLevel = -1;
        }
    }

    void UpdateShouldShowChartboostInterstitial(HashObject seed) {
        // Any nonzero value turns the interstitial on.
        shouldShowChartboostInterstitial = 0 != _Global.INT32(seed["shouldShowChartboostInterstitial"]);
    }

    public override void getSeedOk(HashObject result) {
        GameMain self = this;
        // Loading progress moves to 80 here; init later raises it to 85 and 90.
        loading.setLoadPercent(80);
        Datas datas = Datas.instance();
        // Because the same marker value is stored right after sending, this BI event goes out
        // once; later seeds see a stored value that is no longer below it and skip the send.
        if (datas.getUserLoadBI() < 10001004) {
            UnityNet.SendBI(100, 100, 10001004);
            datas.setUserLoadBI(10001004);
        }
        // gameTime is the server time and is later advanced by secondUpdate and on resume;
        // deltaTime records the real-time moment it was set so OnApplicationPause can add elapsed
        // background time.
        KBN.GameMain.gameTime = _Global.parseTime(result["restime"]);
        datas.setLoginTime(System.DateTime.Now.Ticks);
        deltaTime = Time.realtimeSinceStartup;
        seed = result["seed"];
        // Guarantees a shadowGems entry of 0 so readers of the player block always find a value.
        if (seed["player"]["shadowGems"] == null) {
            seed["player"]["shadowGems"] = new HashObject(0);
        }
        datas.setPicCampRemainTimes(_Global.INT32(seed["restAttackNpcNum"]));
        UpdateGearMaxLevel(seed);
        UpdateShouldShowChartboostInterstitial(seed);
        Quests.instance().UpdateMainRecommendLevel(seed);
        DailyLoginRewardMgr.Instance.UpdateBySeed(seed);
        DailyLoginRewardMgr.Instance.InitDataFromGetSeed(seed);
        // The activity and dailyQuests sections are handed to their managers and then removed from
        // the seed, so the stored seed no longer carries them; the removal must stay after the
        // hand-over or the managers receive nothing.
        PaymentOfferManager.Instance.UpdateDataWithHashObject(seed["activity"]);
        seed.Remove("activity");
        DailyQuestManager.Instance.InitDataWithHashObject(seed["dailyQuests"]);
        seed.Remove("dailyQuests");
        self.GetRater(seed["rater"]);
        MenuMgr.getInstance().MainChrom.SetWheelGameInfo(seed["wheelgame"]);
        // Cleared before parsing so knights from a previous seed do not remain alongside the new
        // ones.
        GearManager.Instance().GearKnights.Clear();
        GearManager.Instance().GearKnights.Parse(seed);
        MyItems.instance().SetBatchConfig(seed);
        // Each serverSetting entry is optional; absent keys leave the existing link, tier and
        // color scheme untouched.
        if (seed["serverSetting"] != null) {
            if (seed["serverSetting"]["privetorGamesLink"] != null) {
                datas.SetPrivetorGamesLink(_Global.GetString(seed["serverSetting"]["privetorGamesLink"]));
            }
            if (seed["serverSetting"]["gearMaxTier"] != null) {
                GearData.Instance().GachaLevelUpMaxTier = _Global.INT32(seed["serverSetting"]["gearMaxTier"]);
            }
            if (null != MaterialColorScheme.instance) {
                // The seasonal color scheme is enabled only when the setting is exactly 1.
                MaterialColorScheme.instance.useScheme = 1 == _Global.INT32(seed["serverSetting"]["halloweenColorScheme"]);
            }
        }
        self.fix_hackSeed(seed);
        HashObject city = null;
        int cityId = datas.getCityId();
        HashObject cities = seed["cities"];
        // Scans cities under keys a0, a1, a2 and so on until a key is missing, matching each
        // city's a0 field against the stored city id. Example: stored id 5, a0 has id 3 and a1 has
        // id 5, so i reaches 1 and a1 becomes current. If no city matches, the first city a0 is
        // used and its id is saved, replacing the stored id.
        int i = 0;
        while (true) {
            city = cities["a" + i];
            if (city == null) {
                currentcityinfo = cities["a0"];
                datas.saveCityId(_Global.INT32(currentcityinfo["a0"]));
                curCityOrder = _Global.INT32(currentcityinfo["a6"]);
                break;
            }
            if (_Global.INT32(city["a0"]) == cityId) {
                currentcityinfo = city;
                curCityOrder = _Global.INT32(city["a6"]);
                break;
            }
            i++;
        }
        // The map starts centered on the current city's a2 and a3 fields.
        curCityId = _Global.INT32(currentcityinfo["a0"]);
        mapInitCenterX = _Global.INT32(currentcityinfo["a2"]);
        mapInitCenterY = _Global.INT32(currentcityinfo["a3"]);
        HashObject alliancePermission = seed["alliancePermission"];
        if (alliancePermission != null) {
            AllianceRights.UpdateBySeed(alliancePermission);
        }
        allianceEmblemMgr.UpdateBySeed(seed);
        GearSysController.UpdateFromSettingSeed(seed["serverSetting"]);
        GearManager.Instance().UpdateBySeed(seed);
        GearManager.Instance().GearWeaponry.Clear();
        // CheckMigrate either opens the migration dialog or starts the FTE check, so it runs only
        // after the city and alliance state above are in place.
        CheckMigrate(seed);
        SyncPlayerData();
        MyCitiesController.Init(seed);
        Message.getInstance().UpdateEventCenterTabel(seed);
        if (seed["heroOpened"] != null) {
            HeroManager.Instance().SetHeroEnable(_Global.INT32(seed["heroOpened"]) > 0);
        }
        if (seed["serverSetting"] != null) {
            int startLevel = _Global.INT32(seed["serverSetting"]["KnightDefaultStartLevel"]);
            if (startLevel > 0) {
                Knight.SetStarStartLevel(startLevel);
            }
        }
        if (seed["monsterEvent"] != null) {
            MonsterController.instance().UpdateSeed(seed["monsterEvent"]);
        }
        // Base tile data is fetched only when the hash saved for this world id differs from the
        // current map hash; GetBaseTileDataOk stores the reply.
        if (PlayerPrefs.GetString("mapMD5" + KBN.Datas.singleton.worldid(), string.Empty) != KBN.GameMain.singleton.GetMapMD5()) {
            UnityNet.getBaseMapInfo(self.GetBaseTileDataOk, null);
        }
        WorldBossController.instance().Init();
        KBN.RallyController.instance().Init();
        birdMgr.init();
        // Resets the restart marker once a seed has been fully processed.
        PlayerPrefs.SetInt("isRestart", 0);
    }

    public override void GetBaseTileDataOk(HashObject result) {
        // A reply without an ok key is ignored and the cached tiles stay as they were.
        if (result["ok"] != null) {
            MapMemCache.instance().SetBaseTileDatas(result);
        }
    }

    /// <summary>
    /// Adds count to the item's stored amount under key "i" plus the id, creating the entry if
    /// missing. Example: item 301 holding 2 with count 3 becomes 5; a negative count subtracts.
    /// seed["items"] must already exist.
    /// </summary>
    public override void changeMigrateItemCount(int itemId, int count) {
        string itemKey = "i" + itemId.ToString();
        HashObject item = seed["items"][itemKey];
        if (item != null) {
            int oldCount = _Global.INT32(seed["items"][itemKey]);
            item.Value = count + oldCount;
        } else {
            seed["items"][itemKey] = new HashObject(count);
        }
    }

    /// <summary>
    /// Status 1 opens the migration dialog with the formatted migrate time, type 0 and fromLoading
    /// 1; in that case fte_checkFTE does not run. Any other status, or no status block, runs the
    /// FTE check. migrateSwitch changes only when the seed carries it, and is true only for exactly
    /// 1.
    /// </summary>
    public override void CheckMigrate(HashObject seed) {
        if (seed["playerMigrateStatus"] != null) {
            playerMigrateStatus = _Global.INT32(seed["playerMigrateStatus"]["status"]);
            if (playerMigrateStatus == 1) {
                string str = _Global.DateTimeChatFormat2(_Global.INT64(seed["playerMigrateStatus"]["migrateTime"]));
                Hashtable hashtable = new Hashtable();
                hashtable["type"] = 0;
                hashtable["time"] = str;
                hashtable["fromLoading"] = 1;
                MenuMgr.getInstance().PushMenu("MigrateDialog", hashtable, "trans_zoomComp");
            } else {
                fte_checkFTE();
            }
        } else {
            fte_checkFTE();
        }
        if (seed["migrateSwitch"] != null) {
            migrateSwitch = _Global.INT32(seed["migrateSwitch"]) == 1;
        }
    }

    public override void SetMigrateSwitch(bool mgSwitch) {
        migrateSwitch = mgSwitch;
    }

    public override bool GetmMigrateSwitch() {
        return migrateSwitch;
    }

    public override int getPlayerMigrateStatus() {
        return playerMigrateStatus;
    }

    public override int getUserId() {
        // Returns 0 before any seed has been received.
        return seed == null ? 0 : _Global.INT32(seed["player"]["userId"].Value);
    }

    public override bool isSkipFTE() {
        // True only when isNewplayer is present and exactly 1.
        return seed["isNewplayer"] != null && _Global.INT32(seed["isNewplayer"].Value) == 1;
    }

    /// <summary>
    /// Fetches a new seed only when isUpdateSeed is set; the flag is cleared as soon as the request
    /// is sent, not when it returns, so another call before the reply does not issue a second
    /// request. The reply replaces the whole stored seed and rebuilds the item lists and counts
    /// from it.
    /// </summary>
    public override void updateSeed() {
        System.Action<HashObject> action = delegate(HashObject result) {
            seed = result["seed"];
            MyItems.instance().checkItemCount();
            MyItems.instance().UpdateAllItemList(seed);
            MyItems.instance().IsShowItemChangeMsg = true;
            MyItems.instance().saveItemCoutDic();
        };
        if (KBN.GameMain.isUpdateSeed) {
            UnityNet.getSeed(getUserId(), action, null);
            KBN.GameMain.isUpdateSeed = false;
        }
    }

    /// <summary>
    /// Retry requests the seed again without clearing caches, unlike signupError.
    /// </summary>
    public override void getSeedError(string errorMsg, string errorCode) {
        GameMain self = this;
        retryDlg(errorMsg, errorCode, delegate() {
            self.getSeed();
        });
    }

    private void retryDlg(string msg, string errorCode, System.Action retryFunc) {
        // A network error shows the generic network string; other codes are mapped by localError.
        // When that mapping yields null no dialog appears and retryFunc never runs.
        string text = (!(errorCode == KBN.UnityNet.NET_ERROR)) ? KBN.UnityNet.localError(errorCode, msg, null) : Datas.getArString("Error.Network_error");
        if (text != null) {
            ErrorMgr.instance().PushError(string.Empty, text, false, Datas.getArString("FTE.Retry"), retryFunc);
        }
    }

    public override void preInit(object fteSeed) {
    }

    /// <summary>
    /// Polls every half second until strings, data and JSON GDS are loaded, plus the mystery chest
    /// config when the chest loads in the foreground. checkString and checkData set their flags on
    /// error as well as success, so a failed download still lets this loop end.
    /// </summary>
    public override IEnumerator init() {
        Flags flags = Flags.instance();
        LoadingProfiler.Instance.StartTimer("GameMain Init Wait GDS");
        while (!flags.GM_STR_LOADED || !flags.GM_DATA_LOADED || !GdsManagerHelper.GdsesOfCategoryAreLoaded(gdsManager, GdsCategory.Json) || MystryChest.instance().LoadType == MystryChest.EnumLoadType.FOREGROUND && !flags.MYSTRY_CHEST_CONFIG) {
            yield return new WaitForSeconds(0.5f);
        }
        LoadingProfiler.Instance.EndTimer("GameMain Init Wait GDS");
        LoadingProfiler.Instance.StartTimer("GameMain Init Other");
        Datas.instance().setPlayerPrefs_DATAVERSION();
        cityScaleFactor = Datas.instance().getCityScale();
        fieldScaleFactor = Datas.instance().getFieldScale();
        // The city queue is set up from the seed before initComponents initializes the other
        // managers.
        CityQueue.instance().init(seed);

        initComponents();
        NewFteMgr.Instance().InitDatas();
        // AVA
        m_AvaManager.Init();

        m_PlayerBuff.InitHomeBuffs(seed);

        BuildingDecMgr.getInstance().checkForGearSys();
        BuildingDecMgr.getInstance().checkForHospitalHaveWounded();
        fteMgr.firstInitStep();
        loading.setLoadPercent(85);
        // Each bare yield hands control back for a frame between heavy steps, letting the loading
        // bar redraw.
        yield return null;
        Quests.instance().initQuestData();
        MenuMgr.getInstance().InitInGameMenu();
        loading.setLoadPercent(90);
        yield return null;
        Payment.instance().reqPaymentData();
        yield return null;
        // Saved scene levels outside 2 to 4 fall back to 2. Example: 1 or 5 become 2; 3 stays 3.
        int lastSaveLevel = Datas.instance().scencelevel();
        if (((lastSaveLevel <= 1 || lastSaveLevel >= 5) ? true : false)) {
            lastSaveLevel = 2;
        }
        // Waits until the menu stack is empty before loading the scene.
        while (MenuMgr.getInstance().getStackNum() > 0) {
            yield return null;
        }
        // Marks the level as loading before the asynchronous additive load starts.
        loadingLevel[lastSaveLevel] = true;
        Application.LoadLevelAdditiveAsync(lastSaveLevel);
        MystryChest.instance().InitWithAsync();
        // The player counts as logged in only when a nonzero account id is stored.
        bLogin = (Datas.instance().getPrivetorId() != 0);
        UserSetting.getInstance().initIgnoredUsers(seed);
        ChatNotices.instance().InitChatNotices();
        saleNotices.instance().InitsaleNotices();
        initSocketConnection();
        int sessionCnt = Datas.instance().getSessionCnt();
        Datas.instance().setSessionCnt(sessionCnt + 1);
        // Reports, then one inbox, then the other are downloaded in sequence through nested
        // callbacks, and only when there is no FTE manager or its tutorial has finished.
        if (null == KBN.FTEMgr.getInstance() || KBN.FTEMgr.getInstance().isFinished) {
            Message.getInstance().DownLoadReports(() => Message.getInstance().DownLoadInboxs(true, () => Message.getInstance().DownLoadInboxs(false, () => {
            })));
        }
        NativeCaller.GetPurchase();
        // initOver gates the save and time catch-up work in OnApplicationPause.
        initOver = true;
        GearNet.Instance().knightGearList();
        // The newer socket is disabled by default and enabled only when the seed has a non-empty
        // newSocket block whose active value is the string "1". Missing heartbeat and reconnect
        // settings default to interval 30 with count 3, and interval 10 with count 3; player
        // details are set before Creat is called.
        NewSocketNet.GetInstance().SetEnable(false);
        if (seed["newSocket"] != null && seed["newSocket"].ToString() != string.Empty && "1".Equals(seed["newSocket"]["active"].Value)) {
            NewSocketNet.GetInstance().SetEnable(true);
            NewSocketNet.GetInstance().SetNewSocketIpAndPort(_Global.String(seed["newSocket"]["ip"].Value), (_Global.INT32(seed["newSocket"]["port"].Value)));
            NewSocketNet.GetInstance().SetOtherData((seed["newSocket"]["heartbeatinterval"] == null) ? 30 : (_Global.INT32(seed["newSocket"]["heartbeatinterval"].Value)), (seed["newSocket"]["heartbeatcount"] == null) ? 3 : (_Global.INT32(seed["newSocket"]["heartbeatcount"].Value)), (seed["newSocket"]["reconnectinterval"] == null) ? 10
                : (_Global.INT32(seed["newSocket"]["reconnectinterval"].Value)), (seed["newSocket"]["reconnectcount"] == null) ? 3 : (_Global.INT32(seed["newSocket"]["reconnectcount"].Value)));
            NewSocketNet.GetInstance().SetSignUpInformation(_Global.INT32(seed["player"]["worldId"].Value), _Global.INT32(seed["player"]["userId"].Value), _Global.String(seed["player"]["name"].Value), _Global.INT32(seed["player"]["allianceId"].Value));
            NewSocketNet.GetInstance().Creat();
        }
        LoadingProfiler.Instance.EndTimer("GameMain Init Other");
        _Global.LogWarning("GameMain.Init()");
    }

    private void initSocketConnection() {
        // Only test-world players connect. The payload joins world id and tvuid, e.g. world 12 and
        // tvuid 345 give {"player_id": "12_345"}; each job_completed message then triggers a
        // forced seed update.
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(seed["player"]["inTestWorld"].Value)) {
            string ip = (string)((seed["player"]["socketIp"] == null) ? null : seed["player"]["socketIp"].Value);
            int port = _Global.INT32(seed["player"]["socketPort"]);
            string data = "{\"player_id\": \"" + Datas.instance().worldid() + "_" + Datas.instance().tvuid() + "\"}";
            SocketAdapter.Connect(ip, port, data);
            var callback = new SocketCallBack();
            callback.Operation = "job_completed";
            callback.Method = new Boo.Lang.Runtime.DelegateCallable(new System.Action<object>((result) => instance().seedUpdateSocket(true)));
            SocketAdapter.RegisterHandler(callback);
        }
    }

    /// <summary>
    /// Every listed manager initializes itself from the same stored seed, so each call must come
    /// after getSeedOk has set it.
    /// </summary>
    private void initComponents() {
        Utility.instance().init(seed);
        General.instance().init(seed);
        SpeedUp.instance().init(seed);
        LevelUp.instance().init(seed);
        Quests.instance().init(seed);
        Building.instance().init(seed);
        Research.instance().init(seed);
        HealQueue.instance().init(seed);
        SelectiveDefenseQueueMgr.instance().init(seed);
        Resource.instance().init(seed);
        Barracks.instance().init(seed);
        BuildingQueueMgr.instance().init(seed);
        UpdateSeed.instance().init(seed);
        MyItems.instance().init(seed);
        Prop.getInstance().init(seed);
        RallyPoint.instance().init(seed);
        Walls.instance().init(seed);
        Embassy.instance().init(seed);
        Bookmark.instance().init(seed);
        Attack.instance().init(seed);
        Scout.instance().init(seed);
        WildernessMgr.instance().init(seed);
        Castle.instance().init(seed);
        Player.getInstance().init(seed);
        March.instance().init(seed);
        Watchtower.instance().init(seed);
        Alliance.getInstance().init(seed);
        Museum.instance().init(seed);
        WorkShop.instance().init(seed);
        AvatarMgr.instance().init(seed);
        Technology.instance().init(seed);
    }

    public override MapController getMapController() {
        return mapController;
    }

    public override MapController getMapController2() {
        return mapController2;
    }

    /// <summary>
    /// AllForceUpdate is switched on only around this one repaint and then off again, so later
    /// repaints are not forced.
    /// </summary>
    public override void forceRepaintWorldMap2() {
        if (mapController2) {
            MapView.instance().AllForceUpdate =  true;

            mapController2.repaint(true);
            MapView.instance().AllForceUpdate =  false;
        }
    }

    public override void forceRepaintWorldMap() {
        // The main world map is force-repainted only while scene level 9 is current.
        if (mapController && 9 == curScenceLevel) {
            MapView.instance().AllForceUpdate =  true;

            mapController.repaint(true);
            MapView.instance().AllForceUpdate =  false;
        }
    }

    public override void repaintWorldMap() {
        // Unlike the forced version, this repaints regardless of the current scene level.
        if ((bool)mapController) {
            mapController.repaint(true);
        }
    }

    /// <summary>
    /// Does nothing for the current city or for an id not found in the a0, a1 and onward scan; in
    /// both cases no state changes. Otherwise it saves the id, swaps the city info and map center,
    /// re-initializes per-city managers and menus, notifies ChangeCity, and re-initializes
    /// whichever controllers exist.
    /// </summary>
    public override void changeCity(int cityId) {
        GameMain self = this;
        if (cityId == curCityId) {
            return;
        }
        HashObject city = null;
        HashObject cities = seed["cities"];
        int i = 0;
        while (true) {
            city = cities["a" + i];
            if (city == null) {
                return;
            }
            if (_Global.INT32(city["a0"]) == cityId) {
                curCityOrder = _Global.INT32(city["a6"]);
                break;
            }
            i++;
        }
        Datas.instance().saveCityId(cityId);
        currentcityinfo = city;
        curCityId = cityId;
        mapInitCenterX = _Global.INT32(currentcityinfo["a2"]);
        mapInitCenterY = _Global.INT32(currentcityinfo["a3"]);
        self.initComponentsAfterChangeCity();
        MenuMgr.getInstance().InitInGameMenuAfterChangeCity();
        MenuMgr.getInstance().sendNotification("ChangeCity", null);
        BuildingDecMgr.getInstance().resetDecoForGear();
        if ((bool)cityController) {
            cityController.init();
        }
        if ((bool)fieldController) {
            fieldController.init();
        }
        if ((bool)mapController) {
            mapController.repaint(true);
        }
        // Building decorations and hospital state are re-checked after the controllers re-init, so
        // they reflect the new city.
        BuildingDecMgr.getInstance().checkForGearSys();
        BuildingDecMgr.getInstance().checkForHospitalHaveWounded();
        HealQueue.instance().checkAnimationState();
        Quests.instance().updateQuestData();
        Technology.instance().checkAnimationState();
    }

    /// <summary>
    /// Four managers are reset in place for the new city; scouting, marches, wilderness and the
    /// watchtower are rebuilt fully from the seed.
    /// </summary>
    private void initComponentsAfterChangeCity() {
        Research.instance().resetAfterChangeCity();
        Resource.instance().InitAfterChangeCity();
        Barracks.instance().InitAfterChangeCity();
        Walls.instance().InitAfterChangeCity();
        Scout.instance().init(seed);
        March.instance().init(seed);
        WildernessMgr.instance().init(seed);
        Watchtower.instance().init(seed);
    }

    /// <summary>
    /// Requests the data table for the stored data version. GM_DATA_LOADED is cleared first and set
    /// again on both success and error, so init's wait loop cannot stall on a failed request.
    /// </summary>
    public override void checkData() {
        string playerPrefs_DATAVERSION = Datas.instance().getPlayerPrefs_DATAVERSION();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add("data");
        array.Add(playerPrefs_DATAVERSION);
        Flags.instance().GM_DATA_LOADED = false;
        System.Action<byte[], string> onDataOk = delegate(byte[] bytes, string texts) {
            Datas.instance().setData(bytes, texts, true, false);
            Flags.instance().GM_DATA_LOADED = true;
        };
        System.Action<string, string> onDataError = (error, e) => Flags.instance().GM_DATA_LOADED = true;
        UnityNet.checkData(array, onDataOk, onDataError);
    }

    public override void checkGDSReload(HashObject gdsVer) {
        GameMain self = this;
        // When the version check is disabled, a reload request is ignored.
        if (!m_bNeedCheckGDSVersion) {
            return;
        }
        StartCoroutine(self.priv_chkGDSReload(gdsVer));
    }

    public override void checkGDSVersion() {
        // After the version check, game data is checked remotely or loaded locally, and the JSON
        // GDS category that init waits on is loaded.
        GdsManagerHelper.CheckGdsVersion(gdsManager, delegate(HashObject result) {
            GameMain self = this;
            self.checkGDS();
            GdsManagerHelper.LoadGdsesOfCategory(gdsManager, GdsCategory.Json);
        });
    }

    private void checkGDS() {
        if (m_bNeedCheckData) {
            checkData();
        } else {
            Datas.instance().loadDataFromLocal();
        }
    }

    /// <summary>
    /// Requests the string table for the current language and stored string version; like
    /// checkData, the loaded flag is set on both success and error.
    /// </summary>
    private void checkString() {
        string stringVersion = Datas.instance().getStringVersion();
        string gameLanguageAb = Datas.instance().getGameLanguageAb();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add("string");
        array.Add(gameLanguageAb);
        array.Add(stringVersion);
        Flags.instance().GM_STR_LOADED = false;
        System.Action<byte[], string> onStringOk = delegate(byte[] bytes, string texts) {
            _Global.Log("str check OK");
            Datas.instance().setStrings(bytes, texts, true, false);
            Flags.instance().GM_STR_LOADED = true;
            _Global.Log("str ok get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);
        };
        System.Action<string, string> onStringError = delegate (string msg, string errorCode) {
            Flags.instance().GM_STR_LOADED = true;
            _Global.Log("str check Error:" + msg);
            _Global.Log("str error get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);
        };
        UnityNet.checkString(array, onStringOk, onStringError);
    }

    /// <summary>
    /// Runs once a second through resetSecondUpdate. gameTime advances by one so server time keeps
    /// moving locally between seeds, and queues update before the other per-second systems. The
    /// main chrome only updates while both MenuMgr and MainChrom exist.
    /// </summary>
    private void secondUpdate() {
        KBN.GameMain.gameTime++;
        update_queue();
        Barracks.instance().Update();
        Walls.instance().Update();
        Watchtower.instance().Update();
        Resource.instance().Update();
        MyItems.instance().Update();
        MystryChest.instance();
        HeroManager.Instance().Update();
        KBN.PveController.instance().Update();
        KBN.AllianceBossController.instance().Update();
        m_AvaManager.Update();
        Technology.instance().Update();
        Payment.instance().Update();
        if ((bool)MenuMgr.getInstance() && (bool)MenuMgr.getInstance().MainChrom) {
            MenuMgr.getInstance().MainChrom.SecondUpdate();
        }
    }

    public override void resetSecondUpdate() {
        // Any running repetition is cancelled first so repeated calls never stack; the new one
        // starts after one second and repeats every second.
        if (IsInvoking("secondUpdate")) {
            CancelInvoke("secondUpdate");
        }
        InvokeRepeating("secondUpdate", 1, 1);
    }

    public override void invokeUpdateSeedInTime(int seconds) {
        // Only one pending seed update exists; each call replaces the earlier timer with a new
        // delay.
        if (IsInvoking("seedUpdate")) {
            CancelInvoke("seedUpdate");
        }
        Invoke("seedUpdate", seconds);
    }

    public override void CancelUpdateSeed() {
        if (IsInvoking("seedUpdate")) {
            CancelInvoke("seedUpdate");
        }
    }

    /// <summary>
    /// Invoke can only call methods without parameters by name, so this overload exists to run
    /// seedUpdate(false) from timers.
    /// </summary>
    private void seedUpdate() {
        seedUpdate(false);
    }

    public override void seedUpdate(bool marchForceUpdateFlag) {
        UpdateSeed.instance().update_seed_ajax(marchForceUpdateFlag, null);
    }

    public override void seedUpdateAfterQueue(bool marchForceUpdateFlag) {
        // Used when a queue finishes: it updates directly only while the socket is not ready;
        // otherwise the socket's job_completed handler starts the update.
        if (!SocketAdapter.Ready()) {
            _Global.Log("Update start by Local");
            seedUpdate(marchForceUpdateFlag);
        }
    }

    public override void seedUpdateSocket(bool marchForceUpdateFlag) {
        _Global.Log("Update start by Socket server");
        seedUpdate(marchForceUpdateFlag);
    }

    private void AccountOk(object result) {
        bLogin = true;
    }

    /// <summary>
    /// A required password change logs the player out and cancels any pending timed seed update.
    /// </summary>
    private void AccountUpdate(object result) {
        MenuMgr.getInstance().PushMenu("PasswordChange", null, "trans_zoomComp");
        bLogin = false;
        CancelInvoke("seedUpdate");
    }

    public override bool IsLogin() {
        return bLogin;
    }

    public override void LoginSucess() {
        bLogin = true;
        // The first timed seed refresh follows 30 seconds after login.
        invokeUpdateSeedInTime(30);
    }

    public override void update_queue() {
        BuildingQueueMgr.instance().update();
        Research.instance().updateQueue();
        HealQueue.instance().updateQueue();
        March.instance().updateQueue();
        Scout.instance().updateQueue();
        Payment.instance().updateQueue();
        WildernessMgr.instance().updateQueue();
        SelectiveDefenseQueueMgr.instance().updateQueue();
        Technology.instance().updateQueue();
    }

    public override void OnApplicationPause(bool pause) {
        GameMain self = this;
        // On pause, deltaTime marks when the app left the foreground; notifications and data are
        // saved only after init finished. sessionTime turns from its start stamp into a duration,
        // e.g. started at 100 s and paused at 160 s gives 60, and is reported only after signup
        // finished.
        if (pause) {
            cloudMgr.reset();
            birdMgr.reset();
            deltaTime = Time.realtimeSinceStartup;
            if (initOver) {
                string noticesStr = PushNotification.getInstance().noticesStr;
                PushPlugin.getInstance().ActivatePushNotification(noticesStr);
                self.saveData();
            }
            sessionTime = (long)(Time.realtimeSinceStartup - (float) sessionTime);
            if (signupOver) {
                UnityScript.Lang.Array array = new UnityScript.Lang.Array();
                double loadingTimeAndClear = RecorderWaitingTime.getLoadingTimeAndClear();
                array.Add(sessionTime + string.Empty);
                array.Add((isFirstSession ? 1 : 0));
                array.Add((coldStart ? 1 : 0));
                array.Add(loadingTimeAndClear);
                UnityNet.sessionTime(array, null, null);
                getMarchesInfo();
            }
        } else {
            MapController mapController = instance().getMapController();
            if ((bool)mapController) {
                mapController.getTilesResourceStatesInfoDic(false);
            }
            NewSocketNet.GetInstance().SendHeartBeat();
            coldStart = false;
            isFirstSession = false;
            RecorderWaitingTime.onRestart();
            sessionTime = (long)Time.realtimeSinceStartup;
            backgroundTime = (long)(backgroundTime + (Time.realtimeSinceStartup - deltaTime));
            int sessionCnt = Datas.instance().getSessionCnt();
            Datas.instance().setSessionCnt(sessionCnt + 1);
            NativeCaller.Chartboost(LocaleUtil.ChartboostHash);
            // Once init is over and the main chrome is shown, gameTime catches up by the time
            // spent in the background, e.g. paused at 200 s and resumed at 260 s adds 60. The game
            // restarts when needRestart says so; otherwise the share menu opens after one second
            // unless an FTE is running or menu events are forbidden.
            if (initOver && m_isPushedMainChrome) {
                KBN.GameMain.gameTime = (long)(KBN.GameMain.gameTime + (Time.realtimeSinceStartup - deltaTime));
                deltaTime = Time.realtimeSinceStartup;
                if (self.needRestart()) {
                    restartGame();
                } else {
                    self.trackWarmStart();
                    bool flag = KBN.FTEMgr.isFTERuning();
                    flag |= NewFteMgr.Instance().IsForbidMenuEvent;
                    if (!flag) {
                        _Global.Log("Warm restart**************");
                        Invoke("OpenShareMenu", 1);
                    }
                }
            }
            MenuMgr.getInstance().sendNotification("app_become_active", null);
            sendPushSettings();
            // Notifies menus, resends push settings and queues a seed update one second later on
            // every resume.
            instance().dealyCallUpdateSeed(1);
        }
    }
}
