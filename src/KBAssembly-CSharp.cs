/// <summary>
/// Runs the startup loading screen plus two game-side classes. Loading.Start sets up locale, data,
/// asset bundles, textures and the camera. It then either schedules startLoad after 0.1 s or, when
/// showDebugServers is set, waits for a server button drawn by displayServer. Both paths reach
/// loadNextLevel, which calls InitNet and starts an additive async load of level 1. The progress
/// bar is shared state: setLoadPercent sets a target width, Update grows loadingBarLength toward
/// it, and OnGUI draws it with the LoadingMenu child. Alliance keeps a restart-resettable singleton
/// and routes help data, and AllianceBoss drives a boss head, health line, backgrounds and Animator
/// states.
/// </summary>
[System.SerializableAttribute()]
public class Loading : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Process-wide flag that stays true until InitMobileAppTracker first runs. The first Start in
    /// a process therefore reports ColdStart to the tracker, and later Starts report WarmStart.
    /// </summary>
    private static bool coldStart = true;
    public System.Threading.Thread loadStringThread;
    
    /// <summary>
    /// Layout defaults are in the 640-wide GUI space set by setGUIMatrix. The bar starts 30 wide
    /// and reaches 401, the width that setLoadPercent(100) targets and that finished() checks.
    /// </summary>
    public Loading() {
        this.flashTextures = new UnityScript.Lang.Array(5);
        this.loadingBarBgTop = 762f;
        this.loadingBarMaxLength = 401;
        this.loadingBarLength = 30;
        this.waitStr = new string[4];
        this.waitStr[0] = "";
        this.waitStr[1] = ".";
        this.waitStr[2] = "..";
        this.waitStr[3] = "...";
        this.buid = "1618";
        this.bpwd = "PASSWORD_PLACEHOLDER";
        this.showTextField = true;
    }
    private UnityScript.Lang.Array flashTextures;
    
    private UnityEngine.GameObject loadingAnimBg;
    
    private UnityEngine.Texture logoIcon;
    
    private UnityEngine.Texture flash;
    
    private UnityEngine.Texture loadingBarBg;
    
    private float loadingBarBgTop;
    
    private int loadingBarMaxLength;
    
    /// <summary>
    /// Target width written by setLoadPercent; Update moves loadingBarLength up toward it in steps
    /// of 10.
    /// </summary>
    private int loadingBarCurMaxLength;
    
    private int loadingBarLength;
    
    private UnityEngine.GUIStyle loadingBarStyle;
    
    private UnityEngine.Texture m_loadingBarHead;
    
    private bool loadStarted;
    
    private int maxPercent;
    
    public Label loadMessage;
    
    public Label updateMessage;
    
    /// <summary>
    /// The pre-load toggle and the post-load Error button in DisplayErrorTrigger share this rect,
    /// so the button takes the toggle's place once loading starts.
    /// </summary>
    private static readonly UnityEngine.Rect ErrorTriggerRect = new UnityEngine.Rect(440, 900, 200, 60);
    
    private static bool showErrorTrigger;
    
    private static bool showErrorLog;
    
    private int messageAlpha;
    
    private string[] waitStr;
    
    private int dotCnt;
    
    private float waitingTime;
    
    private string loadStr;
    
    /// <summary>
    /// Holds the debug MID text field's content; it is copied to midSetted only when SET MID is
    /// pressed.
    /// </summary>
    private static string midStr = "tester01";
    
    /// <summary>
    /// InitNet uses this in place of the device mobileId when it is non-empty and the server is not
    /// URL_US_OFFICIAL.
    /// </summary>
    private static string midSetted = "";
    
    /// <summary>
    /// Filled from getServers in Start; each key is both a button label and the server name passed
    /// to loadNextLevel.
    /// </summary>
    private System.Collections.Hashtable servers;
    
    /// <summary>
    /// 65 plus the 5 gap gives the 70-unit row pitch used literally in displayServer.
    /// </summary>
    private const int ServerButtonHeight = 65;
    
    private const int ServerButtonDistance = 5;
    
    private System.DateTime startTime;
    
    public LoadingMenu loadingMenu;
    
    public bool showDebugServers;
    
    private string buid;
    
    private string bpwd;
    
    private bool skipFTE;
    
    private bool fpsTrigger;
    
    private bool loadingProfile;
    
    private bool showTextField;
    
    public int mNum;
    
    public int mNewNum;
    
    /// <summary>
    /// Runs after every level load, including the additive load started here, to drop unreferenced
    /// assets and force a collection.
    /// </summary>
    public virtual void OnLevelWasLoaded(int lv) {
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    public virtual void Start() {
        this.startTime = System.DateTime.Now;
        // coldStart is read here before loadNextLevel can clear it through InitMobileAppTracker.
        KBN.LoadingTimeTracker.Instance.StartTracking(Loading.coldStart ? KBN.LoadingTimeTracker.StartMode.ColdStart : KBN.LoadingTimeTracker.StartMode.WarmStart, new KBN.LoadingTimeTracker.SendBIDelegate(UnityNet.SendLoadingTimeBI));
        KBN._Global.LOWENDPRODUCT = false;
        UnityEngine.Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;
        JSONParse.defaultInst();
        LocaleUtil.getInstance().Init();
        KBN._Global.Log("$$$$$  After load--localutilInit : " + (System.DateTime.Now - this.startTime).TotalMilliseconds);
        Datas data = Datas.instance();
        data.init();
        KBN._Global.Log("$$$$$  After loding--dataInit : " + (System.DateTime.Now - this.startTime).TotalMilliseconds);
        // Login count goes up once per Start, so once for each time this screen opens.
        data.setLoginCnt(data.getLoginCnt() + 1);
        AttackFlash.Instance.SetEnable(false);
        NativeCaller.Chartboost(LocaleUtil.ChartboostHash);
        KBN._Global.Log("$$$$$  After load nativeCaller.charboost : " + (System.DateTime.Now - this.startTime).TotalMilliseconds);
        AssetBundleManager bundleMgr = AssetBundleManager.Instance();
        // The bundle root must be set before the resource list and bundles below are loaded from
        // it.
        bundleMgr.Init(KBN.GameMain.GetApplicationDataSavePath() + "/ota/" + data.getGameTheme());
        bundleMgr.LoadResourceListFromLocal();
        bundleMgr.LoadAssetBundle("load");
        bundleMgr.LoadAssetBundle("loading");
        bundleMgr.LoadAssetBundle("Loading_new");
        TextureMgr texMgr = TextureMgr.instance();
        texMgr.InitSpt();
        KBN._Global.Log("$$$$$  After loding--texMgrInit : " + (System.DateTime.Now - this.startTime).TotalMilliseconds);
        LocaleUtil localeUtil = LocaleUtil.getInstance();
        LocaleUtil.LoadingInfo loadingInfo = localeUtil.TheLoadingInfo;
        this.logoIcon = texMgr.LoadTexture(("gamelogo_" + data.getGameLanguageAb()), TextureType.LOAD);
        // Falls back to the English logo when no logo exists for the current language.
        if (null == this.logoIcon) {
            this.logoIcon = texMgr.LoadTexture("gamelogo_en", TextureType.LOAD);
        }
        UnityEngine.Camera camObj = ((UnityEngine.Camera)(this.GetComponent("Camera")));
        if (null != camObj) {
            // Shrinks the view on screens wider than 640:960. At 640x960 the ratio is
            // (960*640/960)/640 = 1, giving size 14; at 768x1024 it is 682.67/768 ≈ 0.889, giving
            // about 12.44.
            camObj.orthographicSize = (14f * UnityEngine.Mathf.Min(1f, (((UnityEngine.Screen.height * 640f) / 960f) / UnityEngine.Screen.width)));
        }
        UnityEngine.GameObject loadingSprite = texMgr.loadAnimationSprite("Loading_2018", "Loading");
        this.loadingAnimBg = ((UnityEngine.GameObject)(UnityEngine.GameObject.Instantiate(loadingSprite)));
        this.loadingAnimBg.transform.parent = this.transform;
        // loadingMenu comes from the instantiated sprite; the Init call at the end of Start
        // depends on that.
        this.loadingMenu = ((LoadingMenu)(loadingAnimBg.GetComponent("LoadingMenu")));
        this.transform.localPosition = (this.transform.localPosition - (UnityEngine.Vector3.right * 100));
        this.loadingBarBg = texMgr.LoadTexture("loading_progressbar", TextureType.LOAD);
        this.loadingBarStyle = new UnityEngine.GUIStyle();
        this.loadingBarStyle.normal.background = texMgr.LoadTexture("loading_tiao2", TextureType.LOAD);
        // The 15-pixel borders keep the fill texture's ends unstretched while its width changes.
        this.loadingBarStyle.border.left = 15;
        this.loadingBarStyle.border.right = 15;
        if (!string.IsNullOrEmpty(loadingInfo.ScrollHeader)) {
            this.m_loadingBarHead = texMgr.LoadTexture(loadingInfo.ScrollHeader, TextureType.LOAD);
        }
        UnityEngine.Screen.autorotateToLandscapeLeft = false;
        UnityEngine.Screen.autorotateToLandscapeRight = false;
        UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
        UnityEngine.Application.runInBackground = true;
        this.loadMessage.txt = "";
        this.loadStr = "";
        this.dotCnt = 0;
        this.waitingTime = 0;
        // First target: 30% gives a width of 30 + 3.71*30 = 141.
        this.setLoadPercent(30);
        KBN._Global.Log("$$$$$  After loding--percent30 : " + (System.DateTime.Now - this.startTime).TotalMilliseconds);
        if (null != MenuMgr.getInstance()) {
            MenuMgr.free();
        }
        FontMgr.Init();
        this.loadMessage.txt = "";
        this.servers = KBN.UnityNet.getServers();
        // In debug-server mode no load is scheduled; loading waits until a server button in
        // displayServer is clicked.
        if (!this.showDebugServers) {
            this.Invoke("startLoad", 0.1f);
        }
        this.Invoke("PlaySplashMusic", 0.1f);
        tk2dSystem.CurrentPlatform = (KBN._Global.IsLowEndProduct() ? "1x" : "2x");
        this.loadingMenu.Init();
    }
    
    /// <summary>
    /// Normal path: loads against the release server id.
    /// </summary>
    private void startLoad() {
        this.loadNextLevel(KBN._Global.RELEASE_SERVER_ID);
    }
    
    private void reqLoadingTips() {
        UnityNet.reqLoadingTips(this.MessageOk, this.MessageErr);
    }
    
    /// <summary>
    /// Shows the tip only when the response carries a data entry.
    /// </summary>
    private void MessageOk(HashObject result) {
        if ((null != result["data"])) {
            this.SetMessage(KBN._Global.GetString(result["data"]));
        }
    }
    
    private void MessageErr(string msg, string errorCode) {
        this.loadMessage.txt = "";
    }
    
    private void PlaySplashMusic() {
        SoundMgr.instance().PlaySplashMusic();
    }
    
    private void InitMobileAppTracker() {
        // Runs once per process; clearing the flag here is what makes later Starts count as warm.
        if (Loading.coldStart) {
            Loading.coldStart = false;
            LocaleUtil.getInstance().MobileAppTrackerInstallToServer();
            NativeCaller.InitMobileAppTracker(LocaleUtil.ApptrackerHash);
        }
    }
    
    /// <summary>
    /// Caches the text in loadStr so Update can restore it every second.
    /// </summary>
    public virtual void SetMessage(string txt) {
        if ((txt != this.loadStr)) {
            this.loadStr = txt;
            this.loadMessage.txt = txt;
        }
    }
    
    public virtual void Update() {
        // Grows 10 per frame until the target is reached and may overshoot it. With a target of
        // 141, the width goes 30, 40, … 140, then 150.
        if ((this.loadingBarLength < this.loadingBarCurMaxLength)) {
            if (((this.loadingBarCurMaxLength == this.loadingBarMaxLength) 
                        || (this.maxPercent > 70))) {
                this.loadingBarLength += 10;
            }
            else {
                this.loadingBarLength += 10;
            }
        }
        this.waitingTime += UnityEngine.Time.deltaTime;
        // Once a second, the dot counter cycles 0–3, and a non-empty loadStr is written back over
        // any tip text MRandomMessageTips placed.
        if ((this.waitingTime >= 1)) {
            this.waitingTime = 0;
            this.dotCnt++;
            this.dotCnt = (this.dotCnt % 4);
            if ((this.loadStr != "")) {
                this.loadMessage.txt = this.loadStr;
            }
        }
        // While bundles are downloading, shows the OTA tip with a completed/total count such as "
        // (3/10)".
        if ((AssetBundleManager.Instance().DownloadTotalCount > 0)) {
            string loadingTipMsg = KBN.Datas.getArString("OTA.LoadingTips");
            loadingTipMsg += string.Format(" ({0}/{1})", AssetBundleManager.Instance().DownloadCompleteCount.ToString(), AssetBundleManager.Instance().DownloadTotalCount.ToString());
            this.updateMessage.txt = loadingTipMsg;
            this.updateMessage.SetVisible(true);
        }
        else {
            this.updateMessage.SetVisible(false);
        }
    }
    
    public virtual void OnGUI() {
        Loading self = this;
        UnityEngine.GUI.depth = 2;
        // The GUI matrix is saved and restored at the end so the global scaling does not leak into
        // other OnGUI callers.
        UnityEngine.Matrix4x4 temp = UnityEngine.GUI.matrix;
        KBN._Global.setGUIMatrix();
        this.loadingMenu.Draw();
        // Textures are drawn only on Repaint events; the label and menu draws run for every event
        // type.
        if ((UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)) {
            // The logo is centred on x 320, half of the 640-wide layout.
            UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((320 - (this.logoIcon.width / 2)), 70, this.logoIcon.width, this.logoIcon.height), this.logoIcon);
            UnityEngine.Rect loadingBarRect = new UnityEngine.Rect(((640 - this.loadingBarBg.width) 
                            * 0.5f), this.loadingBarBgTop, this.loadingBarBg.width, this.loadingBarBg.height);
            UnityEngine.GUI.DrawTexture(loadingBarRect, this.loadingBarBg);
            // The fill starts at (117, 792), and its width is the animated loadingBarLength.
            UnityEngine.Rect rt = new UnityEngine.Rect(117, 792, this.loadingBarLength, 32);
            UnityEngine.GUI.Label(rt, ((UnityEngine.Texture)(null)), this.loadingBarStyle);
            if ((null != this.m_loadingBarHead)) {
                // The head image is centred on the fill's right end and vertically on the fill.
                // With y spanning 792 to 824, its centre is at 808.
                UnityEngine.Rect rect_head = new UnityEngine.Rect((rt.xMax - (this.m_loadingBarHead.width / 2)), (((rt.yMax + rt.yMin) 
                                - this.m_loadingBarHead.height) / 2), this.m_loadingBarHead.width, this.m_loadingBarHead.height);
                UnityEngine.GUI.DrawTexture(rect_head, this.m_loadingBarHead);
            }
        }
        self.ShowLoadMessage();
        // The server menu disappears once loadNextLevel sets loadStarted.
        if (this.showDebugServers && !this.loadStarted) {
            self.displayServer();
        }
        UnityEngine.GUI.matrix = temp;
    }
    
    /// <summary>
    /// Maps percent to target width as 30 + 3.71*p. For example, 50 gives 215, 60 gives 252, and
    /// 100 gives 401.
    /// </summary>
    public virtual void setLoadPercent(int p) {
        this.loadingBarCurMaxLength = ((int)((30 
                        + (3.71f * p))));
        this.maxPercent = p;
        KBN._Global.Log(((("$$$$$  After loding--percent  : " + p) 
                        + "  :") 
                        + (System.DateTime.Now - this.startTime).TotalMilliseconds));
    }
    
    /// <summary>
    /// True only after a setLoadPercent(100) target has been reached or passed.
    /// </summary>
    public virtual bool finished() {
        return (this.loadingBarLength >= this.loadingBarMaxLength);
    }
    
    public virtual void Main() {
        // Once this is called, a tip shows immediately and then every 10 seconds.
        this.InvokeRepeating("MRandomMessageTips", 0f, 10f);
    }
    
    /// <summary>
    /// The debug toggles and network setup are applied before the level load starts. loadStarted is
    /// set so OnGUI stops drawing the server menu.
    /// </summary>
    private void loadNextLevel(string serverName) {
        KBN.LoadingTimeTracker.Instance.OnStartConnectingServer();
        LoadingProfiler.Instance.StartTimer("Load GameMain");
        this.setLoadPercent(50);
        this.InitNet(serverName);
        this.InitMobileAppTracker();
        if (this.skipFTE) {
            KBN.FTEMgr.skipFTE();
        }
        ShowFps.isNeedShowProfileInfo = this.fpsTrigger;
        LoadingProfiler.Instance.Active = this.loadingProfile;
        this.loadStarted = true;
        // The additive load keeps this scene alive, so the bar and messages keep drawing while
        // level 1 loads.
        UnityEngine.Application.LoadLevelAdditiveAsync(1);
        this.setLoadPercent(60);
    }
    
    private void MRandomMessageTips() {
        // The integer Range excludes 20, so picks fall in 0–19. The loop rerolls until the pick
        // differs from the previous one in mNewNum, which is 0 on the first call.
        this.mNum = UnityEngine.Random.Range(0, 20);
        while ((this.mNum == this.mNewNum)) {
            this.mNum = UnityEngine.Random.Range(0, 20);
        }
        this.loadMessage.txt = KBN.Datas.getArString(("randomMessageTipsNum.u" 
                        + this.mNum));
        // A result that still contains the key name means the localized string is missing, so the
        // message is cleared instead.
        if (this.loadMessage.txt.ToString().Contains("randomMessageTipsNum.u")) {
            this.loadMessage.txt = "";
        }
        this.mNewNum = this.mNum;
    }
    
    private void handleClick(string param) {
        Loading self = this;
        self.loadNextLevel(param);
    }
    
    /// <summary>
    /// Lays servers out in two columns, with halfCnt = (Count+1)/2 in the left column. For 5
    /// servers that is 3 on the left at x 50 and 2 on the right at x 350, with rows 70 apart from y
    /// 250.
    /// </summary>
    private void displayServer() {
        Loading self = this;
        int count = 0;
        int halfCnt = ((this.servers.Count + 1) 
                    / 2);
        // Button order follows the Hashtable's enumeration order, which the code does not control.
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.servers);
        while (enumerator.MoveNext()) {
            System.Collections.DictionaryEntry entry = ((System.Collections.DictionaryEntry)(enumerator.Current));
            if ((count < halfCnt)) {
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(50, (250 + (count * 70)), 200, Loading.ServerButtonHeight), ((string)(entry.Key)))) {
                    self.handleClick(((string)(entry.Key)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, entry);
                }
            }
            else {
                if (UnityEngine.GUI.Button(new UnityEngine.Rect(350, (250 + ((count - halfCnt) * 70)), 200, Loading.ServerButtonHeight), ((string)(entry.Key)))) {
                    self.handleClick(((string)(entry.Key)));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, entry);
                }
            }
            count++;
        }
        Loading.midStr = UnityEngine.GUI.TextField(new UnityEngine.Rect(20, 10, 400, 60), Loading.midStr);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(450, 10, 180, 60), "SET MID")) {
            // Stores the chosen MID and resets cached user data and the become-user id so the next
            // login uses it.
            Loading.midSetted = Loading.midStr;
            Datas.instance().clearClientUserData();
            Datas.instance().SetBecomeUserId("");
        }
        this.buid = UnityEngine.GUI.TextField(new UnityEngine.Rect(20, 80, 200, 60), this.buid);
        this.bpwd = UnityEngine.GUI.PasswordField(new UnityEngine.Rect(240, 80, 200, 60), this.bpwd, '*');
        // The id field is written to PlayerPrefs on every GUI pass while the menu shows, not only
        // when a button is pressed.
        UnityEngine.PlayerPrefs.SetString("test_Build", this.buid);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(440, 80, 200, 60), "Become User")) {
            Datas.instance().SetBecomeUserId(this.buid);
            Datas.instance().SetBecomeUserPassword(this.bpwd);
        }
        // Deletes the saved id, blanks both fields and rebuilds Datas from scratch.
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(20, 160, 400, 60), "Clear PlayerPrefs")) {
            UnityEngine.PlayerPrefs.DeleteKey("test_Build");
            this.buid = "";
            this.bpwd = "";
            Datas.instance().clear();
            Datas.instance().init();
        }
        this.skipFTE = UnityEngine.GUI.Toggle(new UnityEngine.Rect(450, 160, 200, 30), this.skipFTE, "skipFTE");
        this.fpsTrigger = UnityEngine.GUI.Toggle(new UnityEngine.Rect(450, 200, 150, 30), this.fpsTrigger, "show fps,memory");
        this.loadingProfile = UnityEngine.GUI.Toggle(new UnityEngine.Rect(450, 180, 200, 30), this.loadingProfile, "Show Loading Profile");
        this.showTextField = UnityEngine.GUI.Toggle(new UnityEngine.Rect(450, 230, 200, 30), this.showTextField, "Show TextField");
    }
    
    /// <summary>
    /// Before loading, this offers toggles; after loading, it shows an Error button that throws,
    /// but only if the trigger toggle was on.
    /// </summary>
    private void DisplayErrorTrigger() {
        if (!this.loadStarted) {
            Loading.showErrorTrigger = UnityEngine.GUI.Toggle(Loading.ErrorTriggerRect, Loading.showErrorTrigger, "Show error trigger?");
            Loading.showErrorLog = UnityEngine.GUI.Toggle(new UnityEngine.Rect(440, 870, 200, 30), Loading.showErrorLog, "Show log window?");
        }
        else {
            if ((Loading.showErrorTrigger && UnityEngine.GUI.Button(Loading.ErrorTriggerRect, "Error"))) {
                throw (new System.Exception("An exception for debug"));
            }
        }
    }
    
    private void ShowLoadMessage() {
        this.loadMessage.Draw();
        this.updateMessage.Draw();
    }
    
    /// <summary>
    /// Uses the device mobileId for the official US server or when no MID was set; otherwise it
    /// uses the debug MID. The server is selected before UnityNet.init runs.
    /// </summary>
    private void InitNet(string serverName) {
        string mid = null;
        KBN.Datas.DeviceInfo info = Datas.instance().getDeviceInfo();
        if (((serverName == KBN.UnityNet.URL_US_OFFICIAL) 
                    || string.IsNullOrEmpty(Loading.midSetted))) {
            mid = info.mobileId;
        }
        else {
            mid = Loading.midSetted;
        }
        KBN.UnityNet.selectServer(serverName);
        UnityNet.init(mid, SoundMgr.instance());
    }
    
    /// <summary>
    /// Only pauses are reported to the tracker; resume is not handled here.
    /// </summary>
    public virtual void OnApplicationPause(bool pause) {
        if (pause) {
            KBN.LoadingTimeTracker.Instance.OnAppPause();
        }
    }
}

/// <summary>
/// Holds AnimLabels that sit on the loading sprite and drives their Init and Draw in layer order.
/// </summary>
[System.SerializableAttribute()]
public class LoadingMenu : UIObject {
    public System.Collections.Generic.List<AnimLabel> itemList;
    
    public LoadingMenu() {
        this.itemList = new System.Collections.Generic.List<AnimLabel>();
    }
    
    public virtual void Init() {
        // The sort is in place, so Draw also runs in ascending layer order; lower layers draw
        // first and appear underneath.
        this.itemList.Sort(new System.Comparison<AnimLabel>(this.msort));
        int i;
        for (i = 0; (i < this.itemList.Count); i++) {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.itemList, null)) {
                continue;
            }
            if ((this.itemList[i] != null)) {
                this.itemList[i].Init();
            }
        }
    }
    
    public virtual int msort(AnimLabel a, AnimLabel b) {
        return a.layer.CompareTo(b.layer);
    }

    /// <summary>
    /// Returns -1 on both paths; null entries are skipped.
    /// </summary>
    public virtual int Draw() {
        if (!this.visible) {
            return -1;
        }
        int i;
        for (i = 0; (i < this.itemList.Count); i++) {
            if ((this.itemList[i] == null)) {
                continue;
            }
            this.itemList[i].Draw();
        }
        return -1;
    }
}

/// <summary>
/// Game-side subclass of KBN.Alliance that links the shared alliance logic to this assembly's
/// queues, menus and mail.
/// </summary>
[System.SerializableAttribute()]
public class Alliance : KBN.Alliance {
    public Alliance() {
    }

    /// <summary>
    /// Lazily creates the singleton and registers ResetSingleton with game restart, so the first
    /// call after a restart builds a fresh instance.
    /// </summary>
    public static Alliance getInstance() {
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(KBN.Alliance.singleton, null)) {
            KBN.Alliance.singleton = new Alliance();
            GameMain.instance().resgisterRestartFunc(new System.Func<object>(Alliance.ResetSingleton));
        }
        // The as-cast yields null if the shared singleton holds a KBN.Alliance that is not this
        // subclass.
        return (KBN.Alliance.singleton as Alliance);
    }

    /// <summary>
    /// Research items are sent as type 2 with their id in both id slots. Building items are sent as
    /// type 1 with their itemType. Any other QueueItem sends nothing.
    /// </summary>
    public  virtual void reqAllianceHelp(QueueItem qitem, Boo.Lang.ICallable okFunc) {
        Research.ResearchQueueElement reqs = (qitem as Research.ResearchQueueElement);
        BuildingQueueMgr.QueueElement qes = (qitem as BuildingQueueMgr.QueueElement);
        int cId = GameMain.instance().getCurCityId();
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(reqs, null)) {
            this.reqAllianceHelp(reqs.cityId, 2, reqs.id, reqs.id, reqs.level, ((System.MulticastDelegate)(okFunc)));
        }
        else {
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(qes, null)) {
                this.reqAllianceHelp(qes.cityId, 1, qes.itemType, qes.id, qes.level, ((System.MulticastDelegate)(okFunc)));
            }
        }
    }

    public  virtual bool CanInviteUser(UserDetailInfo userInfo) {
        return this.CanInviteUser(KBN._Global.INT32(userInfo.userId), KBN._Global.INT32(userInfo.allianceId));
    }

    public  virtual void DoInviteUser(UserDetailInfo userInfo) {
        this.DoInviteUser(KBN._Global.ToString(userInfo.userName), KBN._Global.INT32(userInfo.userId));
    }

    protected  virtual int GetInviteEmailType() {
        return ComposeObj.InviteMail;
    }

    protected  virtual void EmailMenuClickCompose(System.Collections.Hashtable _obj) {
        EmailMenu.getInstance().clickCompose(_obj);
    }

    /// <summary>
    /// Routing is by key prefix: "b" goes to building queues, "t" to research, and anything else
    /// just shows a helper message.
    /// </summary>
    protected  virtual void UpdateQueuesWithHelpData(string key, int cid, HashObject tData) {
        if (key.StartsWith("b")) {
            BuildingQueueMgr.instance().updateBuildingQueueWithHelpData(cid, tData);
        }
        else {
            if (key.StartsWith("t")) {
                Research.instance().updateSearchWithHelpData(cid, tData);
            }
            else {
                KBN.MenuMgr.instance.PushMessage((tData["helperName"].Value as string) + " Help you!!!!!");
            }
        }
    }

    /// <summary>
    /// Returns null only to fit the Func&lt;object&gt; signature that restart registration expects.
    /// </summary>
    internal static object ResetSingleton() {
        KBN.Alliance.singleton = null;
        return null;
    }
}

/// <summary>
/// Scene controller for the alliance boss view. It shows the boss head and level, a health line and
/// two background states, and plays named Animator states on bossAndHealthLabel.
/// </summary>
[System.SerializableAttribute()]
public class AllianceBoss : SlotBuildController {
    [UnityEngine.SerializeField()]
    private UnityEngine.Camera sceneCamera;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject bossAndHealthLabel;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject levelText;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject preBossHead;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject preAttackAnimation;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject effect;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject health;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.Vector3 healthPos1;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.Vector3 healthPos2;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject bgFirst;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject bgSecond1;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.GameObject bgSecond2;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.Color colorHealth1;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.Color colorHealth2;
    
    [UnityEngine.SerializeField()]
    private UnityEngine.Vector3[] attackPos;
    
    private UnityEngine.GameObject bossHead;
    
    public AllianceBoss() {
    }
    
    /// <summary>
    /// These are Animator state names on bossAndHealthLabel, passed to Animator.Play.
    /// </summary>
    private static string ANIMATION_DEFALT = "Idle";
    
    private static string ANIMATION_SHAKE = "pve-cave-bg-front_quxian";
    
    private static string ANIMATION_LEFT_IN = "pve-cave-bg-front_boss_left_in_quxi";
    
    private static string ANIMATION_LEFT_OUT = "pve-cave-bg-front_boss_left_out_quxi";
    
    private static string ANIMATION_RIGHT_IN = "pve-cave-bg-front_boss_in_quxian";
    
    private static string ANIMATION_RIGHT_OUT = "pve-cave-bg-front_boss_right_out_quxi";
    
    private static string ANIMATION_BOSS_DIE = "pve-cave-bg-front_boss_die_quxian";
    
    /// <summary>
    /// Registers with GameMain's level-8 loaded coroutine and uses the serialized scene camera. The
    /// label, attack template and effect start hidden, and the first background starts visible.
    /// </summary>
    public virtual void Awake() {
        base.Awake();
        base.StartCoroutine(GameMain.instance().onLevelLoaded(8, this));
        this.curCamera = this.sceneCamera;
        this.bossAndHealthLabel.SetActive(false);
        this.preAttackAnimation.SetActive(false);
        this.effect.SetActive(false);
        this.bgFirst.SetActive(true);
        this.bgSecond1.SetActive(false);
        this.bgSecond2.SetActive(false);
    }
    
    public virtual void Start() {
    }
    
    public virtual void Update() {
    }
    
    /// <summary>
    /// Returns silently if the level row or its boss row is missing; otherwise it shows the label,
    /// sets the level text and swaps in the boss icon.
    /// </summary>
    public virtual void ShowBoss(int curLevel, int factor, int curBossIndex) {
        AllianceBoss self = this;
        KBN.DataTable.PveLevel level_data = (KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveLevel>().GetItemById(curLevel) as KBN.DataTable.PveLevel);
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(level_data, null)) {
            return;
        }
        KBN.DataTable.PveBoss boss_data = (KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveBoss>().GetItemById(level_data.BOSS_ID) as KBN.DataTable.PveBoss);
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(boss_data, null)) {
            return;
        }
        this.bossAndHealthLabel.SetActive(true);
        UnityEngine.TextMesh levelTextMesh = (this.levelText.GetComponent(typeof(UnityEngine.TextMesh)) as UnityEngine.TextMesh);
        // The displayed level is scaled by factor percent; for example, LEVEL 40 with factor 150
        // shows 40*150/100 = 60.
        levelTextMesh.text = (boss_data.LEVEL * factor / 100) + "";
        self.InstantiateBoss(boss_data.LEVEL_BOSS_ICON);
    }
    
    public virtual void HideBoss() {
        this.bossAndHealthLabel.SetActive(false);
    }

    public virtual void ShowEffect() {
        this.effect.SetActive(true);
    }
    
    public virtual void HideEffect() {
        this.effect.SetActive(false);
    }

    /// <summary>
    /// A new head takes the previous head's transform and the old one is destroyed; the first head
    /// copies preBossHead's transform. If the sprite fails to load, the current head stays.
    /// </summary>
    private void InstantiateBoss(string iconNam) {
        UnityEngine.GameObject objDestroy = this.bossHead;
        UnityEngine.GameObject loadingSprite = TextureMgr.instance().loadAnimationSprite(iconNam, "AllianceBossHead");
        if ((loadingSprite != null)) {
            this.bossHead = ((UnityEngine.GameObject)(UnityEngine.GameObject.Instantiate(loadingSprite)));
            if ((objDestroy != null)) {
                this.bossHead.transform.position = objDestroy.transform.position;
                this.bossHead.transform.rotation = objDestroy.transform.rotation;
                this.bossHead.transform.localScale = objDestroy.transform.localScale;
                UnityEngine.Object.Destroy(objDestroy);
            }
            else {
                this.bossHead.transform.position = this.preBossHead.transform.position;
                this.bossHead.transform.rotation = this.preBossHead.transform.rotation;
                this.bossHead.transform.localScale = this.preBossHead.transform.localScale;
            }
            this.bossHead.name = iconNam;
            this.bossHead.transform.parent = this.bossAndHealthLabel.transform;
            // The added BoxCollider lets the head receive hits.
            this.bossHead.AddComponent(typeof(UnityEngine.BoxCollider));
        }
    }
    
    public virtual void OnHitSlot(int slotId) {
    }
    
    /// <summary>
    /// Zero total HP throws before any division. Only line point 0 moves, sliding from healthPos2.x
    /// at rate 0 to healthPos1.x at rate 1.
    /// </summary>
    public virtual void SetHp(double _curHp, double _totalHP) {
        if ((_totalHP == 0)) {
            throw new System.ApplicationException("SetHp Error.");
        }
        UnityEngine.LineRenderer healthLineRenderer = (this.health.GetComponent("LineRenderer") as UnityEngine.LineRenderer);
        float rate = ((float)((_curHp / _totalHP)));
        // For example, with healthPos2.x = -2, healthPos1.x = 4 and rate 0.5, startX is -2 + 6*0.5
        // = 1.
        float startX = (this.healthPos2.x + 
                    ((this.healthPos1.x - this.healthPos2.x) 
                        * rate));
        UnityEngine.Vector3 startPos = new UnityEngine.Vector3(startX, this.healthPos1.y, this.healthPos1.z);
        healthLineRenderer.SetPosition(0, startPos);
        // The colour blends from colorHealth1 at rate 0 to colorHealth2 at rate 1.
        UnityEngine.Color lineColor = UnityEngine.Color.Lerp(this.colorHealth1, this.colorHealth2, rate);
        healthLineRenderer.SetColors(lineColor, lineColor);
    }
    
    public virtual void ShowFirstBg() {
        this.bgFirst.SetActive(true);
        this.bgSecond1.SetActive(false);
        this.bgSecond2.SetActive(false);
    }
    
    /// <summary>
    /// The second background uses two objects, both shown together while the first is hidden.
    /// </summary>
    public virtual void ShowSecondBg() {
        this.bgFirst.SetActive(false);
        this.bgSecond1.SetActive(true);
        this.bgSecond2.SetActive(true);
    }

    /// <summary>
    /// Each animation method does nothing when bossAndHealthLabel has no Animator.
    /// </summary>
    public virtual void PlayAnimationLeftOut() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_LEFT_OUT);
        }
    }
    
    public virtual void PlayAnimationLeftIn() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_LEFT_IN);
        }
    }
    
    public virtual void PlayAnimationRightOut() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_RIGHT_OUT);
        }
    }
    
    public virtual void PlayAnimationRightIn() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_RIGHT_IN);
        }
    }

    /// <summary>
    /// Plays the boss-die state and the withdrawal sound; the sound plays only when an Animator
    /// exists.
    /// </summary>
    public virtual void PlayAnimationMiddleOut() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_BOSS_DIE);
            SoundMgr.instance().PlayEffect("kbn ally dungeon 3.3 boss withdrawal", "Audio/Pve/");
        }
    }
    
    public virtual void PlayAnimationShake() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_SHAKE);
        }
    }
    
    public virtual void PlayAnimationDefalt() {
        UnityEngine.Animator anim = ((UnityEngine.Animator)(this.bossAndHealthLabel.GetComponent(typeof(UnityEngine.Animator))));
        if ((anim != null)) {
            anim.Play(AllianceBoss.ANIMATION_DEFALT);
        }
    }
    
    public virtual void toFront() {
        MenuMgr.getInstance().PushMenu("AllianceBossListMenu", null, "trans_immediate_hide_bottom");
    }

    /// <summary>
    /// After the base class handles leaving, the boss head is cleared so re-entry starts without
    /// one.
    /// </summary>
    public virtual void toBack() {
        base.toBack();
        this.ClearBossHead();
    }
    
    /// <summary>
    /// Resets the label to the origin and the Idle state before destroying the head.
    /// </summary>
    public virtual void ClearBossHead() {
        this.bossAndHealthLabel.transform.position = new UnityEngine.Vector3(0, 0, 0);
        this.PlayAnimationDefalt();
        if ((this.bossHead != null)) {
            UnityEngine.Object.Destroy(this.bossHead);
        }
        this.bossHead = null;
    }
    
    public virtual void CreateAttackAnimation() {
        UnityEngine.GameObject attackAniGo = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(this.preAttackAnimation, this.preAttackAnimation.transform.position, this.preAttackAnimation.transform.rotation)));
        // Picks a random attackPos index using the integer Range.
        int rdPos = UnityEngine.Random.Range(0, (this.attackPos.Length - 1));
        attackAniGo.transform.position = this.attackPos[rdPos];
        // The random yaw is between 0 and 359 degrees.
        int rd = UnityEngine.Random.Range(0, 360);
        UnityEngine.Vector3 rotTemp = attackAniGo.transform.eulerAngles;
        rotTemp.y = rd;
        attackAniGo.transform.eulerAngles = rotTemp;
        attackAniGo.transform.parent = this.transform;
        // The template was deactivated in Awake and the clone copies that state, so it must be
        // activated here.
        attackAniGo.SetActive(true);
        SoundMgr.instance().PlayEffect("kbn ally dungeon 1.2 boss attack", "Audio/Pve/");
    }
}
