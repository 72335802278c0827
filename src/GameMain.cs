/*
 * Runs the client's startup and scene-load sequence as coroutines on the partial GameMain. Init
 * takes the login result and applies the server-merge, daily-login and filter flags. It then waits
 * for the asset bundle list and downloads, stores the world and user ids, loads or checks the data
 * tables, and requests the seed. InitAfterSeed waits for the string, data and common GDS flags,
 * initializes managers in stages while raising the loading percent, and starts an additive load of
 * a scene level. level_load_complete binds that scene's controller and, on the first load from the
 * loading screen, tears the loading screen down and reports the login; the remaining coroutines
 * handle version reloads and a daily offer popup.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using KBN;



public partial class GameMain : KBN.GameMain
{
    /// <summary>
    /// Runs when a scene finishes loading, with its index and its GestureController. Each branch
    /// casts the script to that level's controller type, so a script of another type throws
    /// InvalidCastException. Level 1 and any index outside 2 to 9 bind no controller.
    /// </summary>
    IEnumerator level_load_complete(int level_i, GestureController cur_ui_script)
    {
        LoadingProfiler.Instance.EndTimer("Load GameMain");

        // loadingLevel[level] is set to true in InitAfterSeed before the async load starts, and is
        // cleared here once the scene is up.
        loadedLevel[level_i] = true;
        loadingLevel[level_i] = false;

        int curLevel = level_i;
        if (curLevel == 2)
        {
            cityController = (CityController)cur_ui_script;
            HeroManager.Instance().Check(true);
        }
        else if (curLevel == 3)
        {
            fieldController = (FieldsController)cur_ui_script;
        }
        else if (curLevel == 4)
        {
            mapController = (MapController)cur_ui_script;
            // search current location;
            mapController.search(mapInitCenterX, mapInitCenterY);

            // GameObject.Find returns null when no object has this name, and GetComponent on null
            // then throws, so the InfoTipsBar object must exist before a map scene loads.
            mapController.setTipBar(GameObject.Find("InfoTipsBar").GetComponent<InfoTipsBar>(), 3f);
        }
        else if (curLevel == 9)
        {
            mapController2 = (MapController)cur_ui_script;
            // search current location;
            mapController2.search(40,40);

            mapController2.setTipBar(GameObject.Find("InfoTipsBar").GetComponent<InfoTipsBar>(), 3f);
        }
        else if (curLevel == 5) {
            campaignMapController = (CampaignMapController)cur_ui_script;
            campaignMapController.OnEnterScene();
        }
        else if (curLevel == 6) {
            chapterMapController = (ChapterMapController)cur_ui_script;
        }
        else if (curLevel == 7) {
            heroExploreController = (HeroExploreController)cur_ui_script;
        }
        else if (curLevel == 8) {
            allianceBossController = (AllianceBoss)cur_ui_script;
        }

        // comeFromLoading is cleared further down, so this block and the later one run only for
        // the first scene loaded from the loading screen.
        if (comeFromLoading)
        {
            // The percent goes to 100 before the wait, so the loading screen can finish its
            // animation before it is destroyed.
            loading.setLoadPercent(100);
            bCanGCAuth = true;
            // wait unit layer is ready
            while (!loading.finished())
            {
                yield return null;
            }



            PushPlugin.getInstance().ClearLocalNotification();

            // BI tracking begin end
            LoadingTimeTracker.Instance.EndTracking();

            GameObject.Destroy(this.loadingCameraObj);
            this.loadingCameraObj = null;
            // With loading cleared, no later code may call loading.setLoadPercent; Init and
            // InitAfterSeed make those calls before this point.
            this.loading = null;
            
            // The AmazonIAPManager object is kept only on the Amazon store build and is destroyed
            // on every other platform.
            if (Datas.GetPlatform() != Datas.AppStore.AmazonStore)
            {
                GameObject go = GameObject.Find("AmazonIAPManager");
                Destroy(go);
                go = null;
            }

            // Push Main Chrom;
            _Global.Log("[GameMain onLevelLoaded] Push MainChrom");
            MenuMgr.getInstance().PushMenu("MainChrom", null, "trans_immediate");
            // The main chrome menu is pushed before the FTE starts, and this flag records that it
            // is on the stack.
            m_isPushedMainChrome = true;
            fte_startFTE();

            LevelUp.instance().check();
            PlaySceneMusic(level_i);

            // Only the value 1 shows the impeachment prompt; any other number is ignored.
            if (_Global.INT32(seed["impeachNotice"].Value.ToString()) == 1)
            {
                string msg = Datas.getArString("Alliance.Impeachprompt");
                ErrorMgr.singleton.PushError(string.Empty, msg, true, Datas.getArString("Common.OK"));
            }
            if (isForceServerMerge() == 1)
                MenuMgr.getInstance().MainChrom.OpenServerMerge();
            if (seed["logBack"] != null && _Global.ToBool(seed["logBack"]))
                ErrorMgr.instance().PushError("", Datas.getArString("ClearingNotice.Email"));
            sendRemotePushToken();
            sendPushBI(null);
        }

        // This runs on every scene load, not only on the first one from the loading screen.
        setScenceLevel(level_i);
    
        // come from loading page
        if (comeFromLoading)
        {


            // BEGIN: Effect Switch

            ParticalEffectMgr.getInstance().init();
            // If effectOpen is missing, the manager keeps the state set by init(). If it is
            // present, 0 turns effects off and any other value turns them on.
            if (seed["serverSetting"]["effectOpen"] != null)
            {
                bool bEnableEffect = _Global.INT32(seed["serverSetting"]["effectOpen"]) == 0 ? false : true;
                ParticalEffectMgr.getInstance().setEffectEnable(bEnableEffect);
            }


            comeFromLoading = false;
            // Before this line deltaTime holds a start timestamp, and after it holds the elapsed
            // seconds. gameTime then grows by that amount, and the cast to long drops any
            // fraction.
            deltaTime = Time.realtimeSinceStartup - deltaTime;
            gameTime = (long)(gameTime + deltaTime);


            // Whole seconds since backgroundTime, cast to long and then sent as a string.
            long delta = (long)(Time.realtimeSinceStartup - backgroundTime);

            // The order of the login report is: login count, seconds since backgroundTime, 0 if
            // the user has started the FTE and 1 otherwise, and 1 only when reachable over a
            // local-area network (0 for carrier data or no network).
            UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
            parameters.Add(Datas.instance().getLoginCnt());
            parameters.Add("" + delta);
            parameters.Add(FTEMgr.isUserStartFTE(Datas.instance().tvuid(), Datas.instance().worldid()) ? 0 : 1);
            parameters.Add(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork ? 0 : 1);
            
            UnityNet.loginSuccess(parameters, null, null);
            // The count is reset after it is reported, so the next login reports only new logins.
            Datas.instance().setLoginCnt(0);


            // secondUpdate first runs one second from now and then every second. Error reporting
            // and buy recovery run once, after 10 and 15 seconds.
            InvokeRepeating("secondUpdate", 1, 1);
            Invoke("reportSavedErrorToServer", 10);
            Invoke("recoverBuyObserver", 15);

            FreeRAM();
        }
    }

    /// <summary>
    /// Takes the login result and runs until it requests the seed. The asset download wait in the
    /// middle holds the loading screen at its current percent until all bundles are in.
    /// </summary>
    IEnumerator Init(HashObject result)
    {
        {
            if (result["serverMergeMsg"] != null)
            {
                ServerMergeStep = _Global.INT32(result["serverMergeMsg"]["serverMergeStep"]);
                FromServerName = _Global.GetString(result["serverMergeMsg"]["fromServerName"]);
                // Merge step 0 shows a blocking popup whose only button restarts the game.
                if (ServerMergeStep == 0)
                    ErrorMgr.instance().PushError(string.Empty, Datas.getArString("MergeServer.Confirm_Wait"), false, Datas.getArString("FTE.Restart"), delegate()
                    {
                        restartGame();
                    });
            }
        }

        if (result["loginTime"] != null)
            DailyLoginRewardMgr.Instance.UpdateLogin(_Global.INT32(result["loginTime"]["dayInMonth"]), _Global.GetBoolean(result["loginTime"]["firstTimeToday"]), _Global.GetBoolean(result["loginTime"]["autoPopup"]));

        if (result["fteFilterGDS"] != null)
        {
            // A value of 0 means false and any other value means true. Both flags stay as they
            // were when fteFilterGDS is missing.
            m_bNeedCheckString = _Global.INT32(result["fteFilterGDS"]["stringUpgrade"]) == 0 ? false : true;
            m_bNeedCheckGDSVersion = _Global.INT32(result["fteFilterGDS"]["gdsVersion"]) == 0 ? false : true;
        }

        HashObject serverList = result["worldid"];
        // The world id comes from the "a0" entry of the worldid object, not from a plain number.
        int wId = _Global.INT32(serverList["a0"]);
        int tv_userId = _Global.INT32(result["tvuid"]);
        int serverTheme = _Global.INT32(result["theme"]);
        int mystryChestLoadType = _Global.INT32(result["mystryChestLoadType"]);
        int mystryChestDataType = _Global.INT32(result["mystryChestDataType"]);

        int protobuffswitch = _Global.INT32(result["protobuffswitch"]);
        // The switch is inverted: 0 turns m_protobuffSwitch on, and any other value turns it off.
        if (protobuffswitch == 0)
            m_protobuffSwitch = true;
        else
            m_protobuffSwitch = false;

        m_RaterParams = result["rateActive"];

        Datas datas = Datas.instance();

        // Local strings are reloaded only when the server's theme differs from the stored one.
        if (serverTheme != datas.getGameTheme())
        {
            datas.setGameTheme(_Global.INT32(result["theme"]));
            datas.loadStringsFromLocal();
        }

        {
            if (m_bNeedCheckString)
            {
                checkString();
            }
        }

        AssetBundleManager assetBundleManager = AssetBundleManager.Instance();

        // The failure handlers are registered before the list request, so failures during the
        // request are handled too.
        Game.Event.RegisterHandler(EventId.AssetCheckFailure, OnDownloadCheckFailure);
        Game.Event.RegisterHandler(EventId.AssetDownloadFailure, OnDownloadFailure);

        assetBundleManager.ReqResourceList();

        // The loop exits only when the list is ready and every bundle reports a successful
        // download. Until then it yields once per frame.
        while (!assetBundleManager.BundleListReady ||  !assetBundleManager.CheckAllAssetBundlesDownloadSuccess())
        {
            yield return null;
        }

        loading.setLoadPercent(75);

        TextureMgr.instance().ReInitSpt();


        UnityNet.setWorldId(wId);

        NativeCaller.RequestTapjoyConnect(LocaleUtil.TapjoyHash);

        AndroidChat.SetBackendHeight(_Global.INT32(result["androidHeight"]));

        datas.setTvuid(tv_userId);
        datas.setWorldid(wId);
        datas.SaveServerDataForClient(result);

        datas.SycDataVersionFromPlayerPrefs();
        MystryChest.instance().LoadType = (MystryChest.EnumLoadType)mystryChestLoadType;
        MystryChest.instance().DataType = mystryChestDataType;
        MystryChest.instance().InitWithSync();

        // With the GDS version check on, the data is checked against the server. Without it, data
        // and the common GDS category load straight from local storage.
        if (m_bNeedCheckGDSVersion)
        {
            checkGDSVersion();
        }
        else
        {
            datas.loadDataFromLocal();

            GdsManagerHelper.LoadGdsesOfCategoryFromLocal(gdsManager,GdsCategory.GdsCategoryCommon);
        }

        // If the SQL version check fails, stored mail and reports are cleared before messages are
        // marked ready.
        if(!Message.getInstance().CheckSqlVersion())
        {
             datas.clearMailAndReport();
        }

        Message.getInstance().SetMessageReady();
        // Reporting of normal errors defaults to on when logSwitcher is absent.
        UnityNet.setReportNormalErrorToServer(result["logSwitcher"] != null ? (bool)result["logSwitcher"].Value : true);

        signupOver = true;

        // The mobile id is changed only for a Become User.
        if (datas.IsBecomeUser() && result["mobileid"] != null)
        {
            UnityNet.changeMobileId(((string)result["mobileid"].Value));
        }

        // The BI event 10001003 is sent only while the stored value is lower. Storing the value
        // afterwards keeps it from being sent again.
        if (datas.getUserLoadBI() < 10001003)
        {
            UnityNet.SendBI(100, 100, 10001003);
            datas.setUserLoadBI(10001003);
        }

        UnityNet.getSeed((int)tv_userId, getSeedOk, getSeedError);
    }

    /// <summary>
    /// Polls every 0.5 seconds until strings, data and the common GDS are loaded. When the mystery
    /// chest loads asynchronously, it also waits for the chest config. The yields between groups of
    /// init calls spread the work over several frames.
    /// </summary>
    IEnumerator InitAfterSeed()
    {
        Flags flags = Flags.instance();

        LoadingProfiler.Instance.StartTimer("GameMain Init Wait GDS");
        while (!flags.GM_STR_LOADED || !flags.GM_DATA_LOADED
            || !GdsManagerHelper.GdsesOfCategoryAreLoaded(gdsManager, GdsCategory.GdsCategoryCommon)
            || (MystryChest.instance().LoadType == MystryChest.EnumLoadType.Async && !flags.MYSTRY_CHEST_CONFIG))
        {
            yield return new WaitForSeconds(0.5f);
        }
        LoadingProfiler.Instance.EndTimer("GameMain Init Wait GDS");

        LoadingProfiler.Instance.StartTimer("GameMain Init Other");
        Datas.instance().setPlayerPrefs_DATAVERSION();
        cityScaleFactor = Datas.instance().getCityScale();
        fieldScaleFactor = Datas.instance().getFieldScale();
        CityQueue.instance().init(seed);
        initComponents();
        NewFteMgr.Instance().InitDatas();
        m_AvaManager.Init();
        m_PlayerBuff.InitHomeBuffs(seed);
        BuildingDecMgr.getInstance().checkForGearSys();
        BuildingDecMgr.getInstance().checkForHospitalHaveWounded();
        fteMgr.firstInitStep();
        loading.setLoadPercent(85);
        yield return null;

        Quests.instance().initQuestData();
        MenuMgr.getInstance().InitInGameMenu();
        loading.setLoadPercent(90);
        yield return null;

        Payment.instance().reqPaymentData();
        yield return null;

        int sceneLevel = Datas.instance().scencelevel();
        // Only levels 2 to 4 are kept. For example, a stored 1 or 6 becomes 2, while a stored 3
        // stays 3.
        if (sceneLevel <= 1 || sceneLevel >= 5)
            sceneLevel = 2;

        // The scene load waits until no menu is left on the stack.
        while (MenuMgr.getInstance().getStackNum() > 0)
        {
            yield return null;
        }

        loadingLevel[sceneLevel] = true;
        Application.LoadLevelAdditiveAsync(sceneLevel);
        MystryChest.instance().InitWithAsync();
        bLogin = Datas.instance().getPrivetorId() != 0;
        UserSetting.getInstance().initIgnoredUsers(seed);
        ChatNotices.instance().InitChatNotices();
        saleNotices.instance().InitsaleNotices();
        initSocketConnection();

        int sessionCnt = Datas.instance().getSessionCnt();
        // The session count grows by one for each pass through this init.
        Datas.instance().setSessionCnt(sessionCnt + 1);

        // Reports are downloaded only when there is no FTE manager or the FTE has finished.
        if (FTEMgr.getInstance() == null || FTEMgr.getInstance().isFinished)
            Message.getInstance().DownLoadReports(onReportsDownloaded);

        NativeCaller.GetPurchase();
        initOver = true;
        GearNet.Instance().knightGearList();

        // The new socket is off by default. It is turned on only when seed has a non-empty
        // newSocket whose active value equals the string "1"; object.Equals does not match a
        // numeric 1.
        NewSocketNet.GetInstance().SetEnable(false);
        if (seed["newSocket"] != null && seed["newSocket"].ToString() != string.Empty && object.Equals(seed["newSocket"]["active"].Value, "1"))
        {
            NewSocketNet.GetInstance().SetEnable(true);
            NewSocketNet.GetInstance().SetNewSocketIpAndPort((string)seed["newSocket"]["ip"].Value, _Global.INT32(seed["newSocket"]["port"].Value));
            // A missing setting falls back to a 30-second heartbeat, 3 heartbeats, a 10-second
            // reconnect interval and 3 reconnects.
            NewSocketNet.GetInstance().SetOtherData(
                seed["newSocket"]["heartbeatinterval"] == null ? 30f : _Global.INT32(seed["newSocket"]["heartbeatinterval"].Value),
                seed["newSocket"]["heartbeatcount"] == null ? 3 : _Global.INT32(seed["newSocket"]["heartbeatcount"].Value),
                seed["newSocket"]["reconnectinterval"] == null ? 10f : _Global.INT32(seed["newSocket"]["reconnectinterval"].Value),
                seed["newSocket"]["reconnectcount"] == null ? 3 : _Global.INT32(seed["newSocket"]["reconnectcount"].Value));

            int worldId = _Global.INT32(seed["player"]["worldId"].Value);
            int userId = _Global.INT32(seed["player"]["userId"].Value);
            string playerName = (string)seed["player"]["name"].Value;
            NewSocketNet.GetInstance().SetSignUpInformation(worldId, userId, playerName, _Global.INT32(seed["player"]["allianceId"].Value));
            NewSocketNet.GetInstance().Creat();
        }

        LoadingProfiler.Instance.EndTimer("GameMain Init Other");
        _Global.LogWarning("GameMain.Init()");
    }


    /// <summary>
    /// A null gdsVer skips the reload and the wait. The hero check and the restart prompt run in
    /// either case.
    /// </summary>
    public IEnumerator OnGdsCheckSucceed(HashObject gdsVer)
    {
        if (gdsVer != null)
        {
            GdsManagerHelper.CheckGdsReloadFromServer(gdsManager,gdsVer);

            while (!GdsManagerHelper.GdsesAreAllReloaded(gdsManager))
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
        HeroManager.Instance().Check(true);

        if(Flags.instance().GetRestartGameFlag())
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("PopUpInfor.InGame_Restart_Content"), false, Datas.getArString("FTE.Restart"), delegate()
            {
                restartGame();
            });
        }
    }

    /// <summary>
    /// A reload starts when either the server's string version or its data version is newer than
    /// the local one. D_ALL_RELOAD blocks a second run while one is in progress.
    /// </summary>
    public IEnumerator checkString(HashObject result)
    {
        long localStrVersion = _Global.INT64(Datas.instance().getLastLoadStrVersion());
        long localDataVersion = _Global.INT64(Datas.instance().getLastLoadDataVersion());

        long serverStrVersion = _Global.INT64(result["strVersion"]);
        long serverDataVersion = _Global.INT64(result["dataVersion"]);

        {

            bool reload = serverStrVersion > localStrVersion ||
                          serverDataVersion > localDataVersion;

            if(reload == true)
            {
                Flags flags = Flags.instance();
                
                if (flags.D_ALL_RELOAD == false)
                {
                    #region // init flags;
                    flags.D_ALL_RELOAD = true;
                    flags.NeedRestartForData = false;
                    flags.NeedRestartForStrings = false;
                    #endregion

                    {
                        // The side whose version is not newer goes to loadedCheck instead of being
                        // reloaded.
                        if( serverDataVersion > localDataVersion)
                        {
                            reloadData();
                        }
                        else
                        {
                            loadedCheck("data", true);
                        }
                    }

                    {
                        if(serverStrVersion > localStrVersion)
                        {
                            reloadStrings();
                        }
                        else
                        {
                            loadedCheck("string", true);
                        }
                    }

                    // Both loaded flags must be set before the files are cached for good.
                    while(flags.D_DATA_LOADED == false || flags.D_STR_LOADED == false)
                    {
                        yield return null;
                    }

                    Datas.instance().PermanentCacheFile(Datas.instance().getFullStrFilePath());
                    Datas.instance().PermanentCacheFile(Datas.instance().getFullDataFilePath());

                    // Clearing the three flags lets the next version check run again.
                    flags.D_DATA_LOADED = false;
                    flags.D_STR_LOADED = false;
                    flags.D_ALL_RELOAD = false;
                    
                    if (flags.GetRestartGameFlag())
                    {
                        ErrorMgr.instance().PushError(string.Empty, Datas.getArString("PopUpInfor.InGame_Restart_Content"), false, Datas.getArString("FTE.Restart"), delegate()
                        {
                            restartGame();
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits three seconds, then shows the offer unless the offer menu is already open. It shows at
    /// most once per calendar day, judged by the stored time of the last offer.
    /// </summary>
    public System.Collections.IEnumerator DelayToShowPaymentOfferIfAny(PaymentOfferData offerToShow)
    {
        yield return new WaitForSeconds(3.0f);

        string strMenu = "OfferPopMenu";

        if(!MenuMgr.getInstance().hasMenuByName(strMenu))
        {
            long serverTimeNowInSeconds = GameMain.unixtime();
            // Unix seconds times 10,000,000 gives ticks, counted from year 1 instead of 1970. Both
            // values share that offset, which is a whole number of days, so .Date still splits at
            // UTC midnight. For example, a last offer at 86399 and a current time of 86400 fall on
            // different dates, so the offer shows. A last offer at 86400 and a current time of
            // 172799 fall on the same date, so it does not.
            System.DateTime serverTimeNow = new System.DateTime(serverTimeNowInSeconds*10000000);
            System.DateTime lastOfferShown = new System.DateTime(Datas.instance().LastTimeToShowPaymentOffer*10000000);
            if(serverTimeNow.Date > lastOfferShown.Date)
            {
                // The new time is stored before the menu is pushed, so a later call on the same
                // day skips the offer.
                Datas.instance().LastTimeToShowPaymentOffer = serverTimeNowInSeconds;
                KBN.Payment.setCurNoticeType(offerToShow.Type);
                MenuMgr.getInstance().PushMenu(strMenu,offerToShow, "trans_zoomComp");
            }
        }
    }
}
