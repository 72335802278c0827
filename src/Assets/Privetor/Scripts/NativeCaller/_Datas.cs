/*
 * Keeps the client's per-device and per-account settings in Unity PlayerPrefs and mirrors them in
 * private fields. It also loads and stores the game's data and string tables as files under a txt
 * folder in the app's save path. A single instance, held in the base class's singleton field,
 * comes from instance(); init() must run next, since it fills the fields, picks the language and
 * sets applicationTxtDir, which every file path here builds on. Server replies go through setData
 * and setStrings, which decrypt, parse, swap the in-memory tables and write the decoded text to
 * disk. loadDataFromLocal and loadStringsFromLocal read those files back, falling back to bundled
 * assets.
 */
using System;
using System.IO;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Datas : KBN.Datas
{
    /// <summary>
    /// Folder for the downloaded data, string and error-log files; it stays null until init() sets
    /// it, so file methods called before init() build paths from a null prefix.
    /// </summary>
    private string applicationTxtDir;
    private int uid;
    private int worldId;
    private int scenceLevel;
    private float cityScale;
    private float fieldScale;
    private int pushNotification;
    private string naid;
    private string privetorId;
    /// <summary>
    /// A non-empty value makes IsBecomeUser() true; clear() and the constructor reset it to empty.
    /// </summary>
    private string become_user_id;
    private string become_password;
    private string accessToken;
    private string email;
    private int gameLanguage;
    private string gameLanguageAb;
    private string loginTime;
    private string fteEndTime;
    private string lastPrivetorIdTime;
    private int loginCnt;
    private int sessionCnt;
    private int shareCnt;
    private int lastShareInWhichSessions;
    private int last2ShareInWhichSessions;
    private int last3ShareInWhichSessions;
    private int lastPopupShareSession;
    /// <summary>
    /// Session counts and share counters are loaded in init() and written back to PlayerPrefs by
    /// their setters.
    /// </summary>
    private int popupShareMenuInterval;
    private string privetorGamesLink;
    private string ignoreUsers;
    private int gameTheme;
    /// <summary>
    /// Kept only in memory: no PlayerPrefs key is read or written for it, so it starts at 0 on each
    /// new instance.
    /// </summary>
    private int picCampRemainTimes;

    /// <summary>
    /// PlayerPrefs key names for the game center identities and the server-assigned mobile id;
    /// clearClientUserData blanks all four game center keys.
    /// </summary>
    [NonSerialized] private static string GAMECENTER_PLAYERID = "gamecenter_playerid";

    [NonSerialized] private static string GAMECENTER_ALIAS = "gamecenter_alias";

    [NonSerialized]
    private static string GAMECENTER_PLAYERID_BINDED = "gamecenter_playerid_binded";

    [NonSerialized]
    private static string GAMECENTER_ALIAS_BINDED = "gamecenter_alias_binded";

    [NonSerialized]
    private static string SERVER_MOBILEID = "server_mobileId";

    /// <summary>
    /// Suffix appended to the naid before hashing in getHashedNaid; it is used only as a fixed
    /// string.
    /// </summary>
    [NonSerialized] private const string HASH_APPEND_FOR_NAID = "PlayerPrefs.SetInt(LAST3SHARE_INWHICHSESSIONS, last3ShareInWhichSessions);**_";

    /// <summary>
    /// The "_binded" pair holds the identity the server reports in SaveServerDataForClient, while
    /// the other pair holds the one set locally; each has its own PlayerPrefs key.
    /// </summary>
    private string gc_playerId_binded;
    private string gc_alias_binded;
    private string gc_playerId;
    private string gc_alias;

    /// <summary>
    /// Gives only a few fields defaults; everything else stays zero or null until init() loads
    /// PlayerPrefs.
    /// </summary>
    public Datas()
    {
        this.privetorId = string.Empty;
        this.become_user_id = string.Empty;
        this.become_password = string.Empty;
        this.privetorGamesLink = string.Empty;
        this.gameTheme = 1;
    }

    /// <summary>
    /// Lazily creates the shared instance in the base class's singleton field. If that field
    /// already holds a different KBN.Datas subclass, the as-cast returns null. After free(), the
    /// next call builds a fresh object that still needs init().
    /// </summary>
    public static Datas instance()
    {
        if (KBN.Datas.singleton == null)
        {
            KBN.Datas.singleton = new Datas();
        }

        return (KBN.Datas.singleton as Datas);
    }

    public override string GetUserCode(string place)
    {
        return string.Concat(new object [] {
            place,
            "@=>@",
            this.deviceInfo.mobileId,
            Time.time
        });
    }

    public override string GetLanguageAb()
    {
        return this.gameLanguageAb;
    }

    public override string GetPrivetorGamesLink()
    {
        return this.privetorGamesLink;
    }

    public override void SetPrivetorGamesLink(string link)
    {
        this.privetorGamesLink = link;
    }

    /// <summary>
    /// Drops the shared instance so the next instance() call creates a new one; fields are not
    /// saved here.
    /// </summary>
    public static void free()
    {
        KBN.Datas.singleton = null;
    }

    public override void SetBecomeUserId(string idStr)
    {
        this.become_user_id = idStr;
    }

    public override void SetBecomeUserPassword(string idStr)
    {
        this.become_password = idStr;
    }

    public override string GetBecomeUserPassword()
    {
        return this.become_password;
    }

    public override string GetBecomeUserId()
    {
        return this.become_user_id;
    }

    /// <summary>
    /// True only when become_user_id is neither null nor empty.
    /// </summary>
    public override bool IsBecomeUser()
    {
        bool bFlag = this.become_user_id != null;
        if (bFlag)
        {
            bFlag = this.become_user_id.Length > 0;
        }

        return bFlag;
    }

    /// <summary>
    /// Stores the key in the CLIENT_PUBLIC_KEY member that GetDecodeKey returns.
    /// </summary>
    public override void SetDecodeKey(string key)
    {
        CLIENT_PUBLIC_KEY = key;
    }

    public override string GetDecodeKey()
    {
        return CLIENT_PUBLIC_KEY;
    }

    /// <summary>
    /// Looks up the localized text and replaces each "{i}" marker with the i-th parameter. For
    /// example, "Need {0} of {1}" with [5, "wood"] becomes "Need 5 of wood". Markers with no
    /// matching parameter stay as they are.
    /// </summary>
    public static string getArString(string keyPath, UnityScript.Lang.Array @params)
    {
        string st = getArString(keyPath);
        int i = 0;
        int len = @params.length;
        for (i = 0; i < len; i++)
        {
            st = st.Replace("{" + i + "}", string.Empty + @params[i]);
        }

        return st;
    }

    /// <summary>
    /// Returns true until SetNanigansInstallFlag has stored 1 under the install key; any other
    /// stored value also counts as a first install.
    /// </summary>
    public static bool IsFirstNanigansInstall()
    {
        return !(PlayerPrefs.GetInt(KBN.Datas.NANIGANS, 0) == 1);
    }

    public static void SetNanigansInstallFlag()
    {
        PlayerPrefs.SetInt(KBN.Datas.NANIGANS, 1);
    }

    /// <summary>
    /// On the first call, asks the native side once and caches the answer as 1 or 0 in PlayerPrefs;
    /// later calls return the cached value without calling native code.
    /// </summary>
    public static int getISALLOW24FPS()
    {
        int flag;
        if (PlayerPrefs.HasKey(KBN.Datas.ISALLOW24FPS))
        {
            flag = PlayerPrefs.GetInt(KBN.Datas.ISALLOW24FPS);
        }
        else
        {
            if (NativeCaller.IsAllow24FPS())
            {
                PlayerPrefs.SetInt(KBN.Datas.ISALLOW24FPS, 1);
            }
            else
            {
                PlayerPrefs.SetInt(KBN.Datas.ISALLOW24FPS, 0);
            }

            flag = PlayerPrefs.GetInt(KBN.Datas.ISALLOW24FPS);
        }

        return flag;
    }

    /// <summary>
    /// Skips the native call when device info has not been built yet.
    /// </summary>
    public override void updateLimitedTracking()
    {
        if (null != this.deviceInfo) NativeCaller.UpdateLimitedTracking();
    }

    /// <summary>
    /// Builds the device info once and caches it in the field, so later calls return the same
    /// object. Missing PlayerPrefs entries read as "UNKNOWN".
    /// </summary>
    public override KBN.Datas.DeviceInfo getDeviceInfo()
    {
        KBN.Datas.DeviceInfo deviceInfo;
        if ((null != this.deviceInfo))
        {
            deviceInfo = this.deviceInfo;
        }
        else
        {
            string str1 = "UNKNOWN";
            string str2 = NativeCaller.GetDeviceInfo();
            this.deviceInfo = new KBN.Datas.DeviceInfo();
            this.deviceInfo.mac0 = PlayerPrefs.GetString(KBN.Datas.DEV_MAC0, str1);
            this.deviceInfo.macAll = PlayerPrefs.GetString(KBN.Datas.DEV_MAC_ALL, str1);
            this.deviceInfo.manufactor = PlayerPrefs.GetString(KBN.Datas.DEV_MANUFACTOR, str1);
            this.deviceInfo.model = PlayerPrefs.GetString(KBN.Datas.DEV_MODEL, str1);
            // On iPhone the advertising id is not read from PlayerPrefs and starts as "UNKNOWN";
            // UpdateIFAForIOS fills it from native code later.
            this.deviceInfo.IFA = RuntimePlatform.IPhonePlayer != Application.platform
                ? PlayerPrefs.GetString(KBN.Datas.DEV_KOSIFA, str1)
                : str1;
            this.deviceInfo.IFV = PlayerPrefs.GetString(KBN.Datas.DEV_KOSIFV, str1);
            this.deviceInfo.osName = PlayerPrefs.GetString(KBN.Datas.DEV_OSNAME, str1);
            this.deviceInfo.osVersion = PlayerPrefs.GetString(KBN.Datas.DEV_OSVERSION, str1);
            this.deviceInfo.udid = PlayerPrefs.GetString(KBN.Datas.DEV_UDID, str1);
            this.deviceInfo.systemLanguage = PlayerPrefs.GetString(KBN.Datas.DEV_LANGUAGE, str1);
            // Turns the Chinese script tags into the short codes the language table expects:
            // "zh-Hans" becomes "zs" and "zh-Hant" becomes "zt".
            if (this.deviceInfo.systemLanguage == "zh-Hans")
            {
                this.deviceInfo.systemLanguage = "zs";
            }
            else if (this.deviceInfo.systemLanguage == "zh-Hant")
            {
                this.deviceInfo.systemLanguage = "zt";
            }

            this.deviceInfo.carrierName = PlayerPrefs.GetString(KBN.Datas.DEV_CARRIER_NAME, str1);
            this.deviceInfo.MNC = PlayerPrefs.GetString(KBN.Datas.DEV_MNC, str1);
            this.deviceInfo.MCC = PlayerPrefs.GetString(KBN.Datas.DEV_MCC, str1);
            this.deviceInfo.OpenUDID = PlayerPrefs.GetString(KBN.Datas.DEV_OPENUDID, str1);
            this.deviceInfo.LimitAdTracking = PlayerPrefs.GetString(KBN.Datas.LIMITAD_TRACKING, str1);
            // Initialize receives the native device string after the PlayerPrefs values are set,
            // so its results can override them.
            this.deviceInfo.Initialize(str2);
            // On Android and iPhone a server-assigned mobile id saved by SetServerMobileId wins.
            // Otherwise the id is an MD5 of a fixed prefix plus the native unique id on Android,
            // or plus mac0 on iPhone. Other platforms always use the mac0 hash and ignore the
            // saved server id.
            if (RuntimePlatform.Android == Application.platform)
            {
                this.deviceInfo.mobileId = PlayerPrefs.GetString(SERVER_MOBILEID,
                    KBN.UnityNet.getMD5Hash("59a1cc5e4b7af16131a80973739b783f" + NativeCaller.GetUniqueId()));
            }
            else if (RuntimePlatform.IPhonePlayer == Application.platform)
            {
                this.deviceInfo.mobileId = PlayerPrefs.GetString(SERVER_MOBILEID,
                    KBN.UnityNet.getMD5Hash("59a1cc5e4b7af16131a80973739b783f" + this.deviceInfo.mac0));
            }
            else
            {
                this.deviceInfo.mobileId =
                    KBN.UnityNet.getMD5Hash("59a1cc5e4b7af16131a80973739b783f" + this.deviceInfo.mac0);
            }

            deviceInfo = this.deviceInfo;
        }

        return deviceInfo;
    }

    /// <summary>
    /// Calls getDeviceInfo() first so the cached object exists before its IFA is replaced.
    /// </summary>
    public override void UpdateIFAForIOS()
    {
        this.getDeviceInfo().IFA = NativeCaller.GetIFAForIOS();
    }

    /// <summary>
    /// Maps the numeric language id to the file-name code used in string file names, such as the
    /// "_en" fallback.
    /// </summary>
    public override string getGameLanguageAb()
    {
        return LocaleUtil.getInstance().getLang(gameLanguage).fileName;
    }

    /// <summary>
    /// Loads every persisted setting into the fields, using defaults of scene level 2, scales 14
    /// and push on. The order matters: gameLanguage must be set before gameLanguageAb is derived,
    /// and applicationTxtDir must exist before the version check below deletes files in it.
    /// </summary>
    public override void init()
    {
        KBN._Global.Log(" Unity iphone udid:" + iPhoneSettings.uniqueIdentifier + " System udid:" +
                    SystemInfo.deviceUniqueIdentifier);
        scenceLevel = PlayerPrefs.GetInt(KBN.Datas.SCENCE_LEVEL_KEY, 2);
        cityScale = PlayerPrefs.GetFloat(KBN.Datas.CITY_SCALE, 14f);
        fieldScale = PlayerPrefs.GetFloat(KBN.Datas.FIELD_SCALE, 14f);
        pushNotification = PlayerPrefs.GetInt(KBN.Datas.PUSH_NOTIFICATION, 1);
        dataVersion = PlayerPrefs.GetString(KBN.Datas.DATAVERSION + worldid(), KBN.Datas.defaultDataVersion);
        uid = PlayerPrefs.GetInt(KBN.Datas.TVUID);
        worldId = PlayerPrefs.GetInt(KBN.Datas.WORLDID);
        privetorId = PlayerPrefs.GetString(KBN.Datas.PRIVETOR_ID);
        naid = PlayerPrefs.GetString(KBN.Datas.NAID);
        accessToken = PlayerPrefs.GetString(KBN.Datas.ACCESS_TOKEN);
        email = PlayerPrefs.GetString(KBN.Datas.EMAIL);
        gc_playerId = PlayerPrefs.GetString(GAMECENTER_PLAYERID, string.Empty);
        gc_alias = PlayerPrefs.GetString(GAMECENTER_ALIAS, string.Empty);
        gc_playerId_binded = PlayerPrefs.GetString(GAMECENTER_PLAYERID_BINDED, string.Empty);
        gc_alias_binded = PlayerPrefs.GetString(GAMECENTER_ALIAS_BINDED, string.Empty);
        loginTime = PlayerPrefs.GetString(KBN.Datas.LOGIN_TIME, "0");
        loginCnt = PlayerPrefs.GetInt(KBN.Datas.LOGIN_CNT, 0);
        sessionCnt = PlayerPrefs.GetInt(KBN.Datas.SESSION_COUNT, 0);
        shareCnt = PlayerPrefs.GetInt(KBN.Datas.SHARE_COUNT, 0);
        lastShareInWhichSessions = PlayerPrefs.GetInt(KBN.Datas.LASTSHARE_INWHICHSESSIONS, 0);
        last2ShareInWhichSessions = PlayerPrefs.GetInt(KBN.Datas.LAST2SHARE_INWHICHSESSIONS, 0);
        last3ShareInWhichSessions = PlayerPrefs.GetInt(KBN.Datas.LAST3SHARE_INWHICHSESSIONS, 0);
        lastPopupShareSession = PlayerPrefs.GetInt(KBN.Datas.LASTPOPUPSHARESESSION, 0);
        popupShareMenuInterval = PlayerPrefs.GetInt(KBN.Datas.POPUPSHAREMENUINTERVAL, 0);
        lastTimeToShowPaymentOffer = PlayerPrefs.GetString("LastTimeToShowPaymentOffer", "0");
        ignoreUsers = PlayerPrefs.GetString(KBN.Datas.IGNORE_USERS, "{}");
        fteEndTime = PlayerPrefs.GetString(KBN.Datas.FTEEND_TIME, "0");
        lastPrivetorIdTime = PlayerPrefs.GetString(KBN.Datas.LASTKABAMID_TIME, "0");
        gameTheme = PlayerPrefs.GetInt(KBN.Datas.GAME_THEME, 1);
        // Once a language is saved it is always used. Otherwise the device language is matched
        // (with the country code on Android) and saved through setGameLanguage, so later launches
        // take the first branch.
        if (PlayerPrefs.HasKey(KBN.Datas.LANGUAGE))
        {
            gameLanguage = PlayerPrefs.GetInt(KBN.Datas.LANGUAGE, LocaleUtil.defaultID);
            KBN._Global.Log("game language:" + gameLanguage);
        }
        else
        {
            getDeviceInfo();
            KBN._Global.Log("system language:" + deviceInfo.systemLanguage);
            if (RuntimePlatform.Android == Application.platform)
            {
                gameLanguage = LocaleUtil.getInstance()
                    .getLangIdByFN(deviceInfo.systemLanguage, deviceInfo.systemCountryCode);
            }
            else
            {
                gameLanguage = LocaleUtil.getInstance().getLangIdByFN(deviceInfo.systemLanguage);
            }

            setGameLanguage(gameLanguage);
        }

        gameLanguageAb = getGameLanguageAb();
        applicationTxtDir = KBN.GameMain.GetApplicationDataSavePath() + "/txt";
        DirectoryInfo di = new DirectoryInfo(applicationTxtDir);
        if (!di.Exists)
        {
            di.Create();
        }

        // When the stored client version differs from the literal on a phone, OTA is marked not
        // downloaded, downloaded files in the top level of the txt folder are deleted, scales are
        // reset and the data version goes back to default. This forces fresh downloads.
        // DirectoryInfo.GetFiles() does not recurse, so theme subfolders are left alone. On other
        // platforms a mismatch changes nothing, including the stored version.
        if (PlayerPrefs.HasKey(KBN.Datas.CLIENT_VERSION_KEY))
        {
            string cv = PlayerPrefs.GetString(KBN.Datas.CLIENT_VERSION_KEY);
            if (cv != "20.5.4")
            {
                if (RuntimePlatform.IPhonePlayer == Application.platform ||
                    RuntimePlatform.Android == Application.platform)
                {
                    setOtaHasDownloaded(false);
                    FileInfo[] files = di.GetFiles();
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (files[i].Name.EndsWith(KBN.Datas.FILE_SUFFIX))
                        {
                            files[i].Delete();
                        }
                    }

                    PlayerPrefs.SetString(KBN.Datas.CLIENT_VERSION_KEY, "20.5.4");
                    PlayerPrefs.SetFloat(KBN.Datas.CITY_SCALE, 14f);
                    PlayerPrefs.SetFloat(KBN.Datas.FIELD_SCALE, 14f);
                    cityScale = PlayerPrefs.GetFloat(KBN.Datas.CITY_SCALE, 14f);
                    fieldScale = PlayerPrefs.GetFloat(KBN.Datas.FIELD_SCALE, 14f);
                    PlayerPrefs.SetString(KBN.Datas.DATAVERSION + worldid(),
                        KBN.Datas.defaultDataVersion);
                    dataVersion = PlayerPrefs.GetString(KBN.Datas.DATAVERSION + worldid(),
                        KBN.Datas.defaultDataVersion);
                }
            }
        }
        else
        {
            PlayerPrefs.SetString(KBN.Datas.CLIENT_VERSION_KEY, "20.5.4");
        }
    }

    /// <summary>
    /// Logs the account out locally. It blanks the identity keys, resets the data version to "1",
    /// the uid to 0 and both VIP flags, and clears the chapter map unlocks. It then calls init() so
    /// the fields reload from the reset PlayerPrefs.
    /// </summary>
    public override void clearClientUserData()
    {
        string[] keyClear = new[]
        {
            KBN.Datas.NAID,
            KBN.Datas.PRIVETOR_ID,
            KBN.Datas.EMAIL,
            GAMECENTER_PLAYERID,
            GAMECENTER_ALIAS,
            GAMECENTER_PLAYERID_BINDED,
            GAMECENTER_ALIAS_BINDED
        };
        int i = 0;
        for (int j = keyClear.Length; i < j; i++)
        {
            PlayerPrefs.SetString(keyClear[i], string.Empty);
        }

        PlayerPrefs.SetString(KBN.Datas.DATAVERSION + worldid(), "1");
        PlayerPrefs.SetInt(KBN.Datas.TVUID, 0);
        PlayerPrefs.SetInt(KBN.Datas.VIPLEVELUPFLAG1, 0);
        PlayerPrefs.SetInt(KBN.Datas.VIPLEVELUPFLAG2, 0);
        ChapterMapController.ClearUnlockMapData();
        init();
    }

    /// <summary>
    /// Wipes all PlayerPrefs and recreates empty txt and ota folders, then passes the save path and
    /// the "user_" prefix to ClearDirsFiles. The fields are not reloaded. If any file step throws,
    /// the error is logged and rethrown, so the become-user fields and asset bundles are not
    /// cleared in that case.
    /// </summary>
    public override void clear()
    {
        PlayerPrefs.DeleteAll();
        try
        {
            var txtDir = Path.Combine(KBN.GameMain.GetApplicationDataSavePath(), "txt");
            if (Directory.Exists(txtDir))
            {
                Directory.Delete(txtDir, true);
            }

            Directory.CreateDirectory(txtDir);
            var otaDir = Path.Combine(KBN.GameMain.GetApplicationDataSavePath(), "ota");
            if (Directory.Exists(otaDir))
            {
                Directory.Delete(otaDir, true);
            }

            Directory.CreateDirectory(otaDir);
            ClearDirsFiles(KBN.GameMain.GetApplicationDataSavePath(), "user_");
        }
        catch (Exception)
        {
            KBN._Global.Log(" Clear error ");
            throw;
        }

        become_user_id = string.Empty;
        become_password = string.Empty;
        AssetBundleManager.Instance().ClearAll();
    }

    /// <summary>
    /// Same prefix-based clearing as in clear(), applied to the documents path; failures are logged
    /// and rethrown.
    /// </summary>
    public override void clearMailAndReport()
    {
        try
        {
            ClearDirsFiles(SerializationUtils.GetiPhoneDocumentsPath(), "user_");
        }
        catch (Exception)
        {
            KBN._Global.Log(" Clear mail And Report error ");
            throw;
        }
    }

    public override string getStringVersion()
    {
        return strVersion;
    }

    public override string getLastLoadDataVersion()
    {
        return lastLoadDataVersion;
    }

    public override string getLastLoadStrVersion()
    {
        return lastLoadStrVersion;
    }

    /// <summary>
    /// Prefers the downloaded data file for the current world. It falls back to the bundled DATA
    /// asset when the file is missing, cannot be read, or does not parse as JSON. A missing "data"
    /// node or item list is reported to the server, but loading goes on. The "version" node then
    /// sets both dataVersion and lastLoadDataVersion, and the loaded flag is raised.
    /// </summary>
    public override void loadDataFromLocal()
    {
        TextAsset textAsset = null;
        string result = null;
        string fileContent = null;
        bool isLoadFromFile = false;
        HashObject instance = null;
        // Same path as getFullDataFilePath; e.g. world 7 gives txt/DATA_FILE_NAME_7 plus
        // FILE_SUFFIX.
        string fullDataFileName = applicationTxtDir + "/" + KBN.Datas.DATA_FILE_NAME + "_" + this.worldId +
                                  KBN.Datas.FILE_SUFFIX;
        FileInfo fileInfo = new FileInfo(fullDataFileName);
        DateTime ptime = default(DateTime);
        DateTime ftime = default(DateTime);
        if (!fileInfo.Exists)
        {
            ptime = DateTime.Now;
            textAsset = TextureMgr.instance().LoadText(KBN.Datas.DATA_FILE_NAME, TextureType.DATA);
            ftime = DateTime.Now;
            KBN._Global.Log("$$$$$ Data readfile : " + (ftime - ptime).TotalMilliseconds);
            result = textAsset.text;
            isLoadFromFile = false;
        }
        else
        {
            try
            {
                fileContent = readFromFile(fullDataFileName, (int) fileInfo.Length);
                isLoadFromFile = true;
            }
            catch (Exception e)
            {
                textAsset = TextureMgr.instance().LoadText(KBN.Datas.DATA_FILE_NAME, TextureType.DATA);
                result = textAsset.text;
                isLoadFromFile = false;
            }
        }

        if (isLoadFromFile)
        {
            try
            {
                instance = new JSONParse().Parse(fileContent);
            }
            catch (Exception e)
            {
                textAsset = TextureMgr.instance().LoadText(KBN.Datas.DATA_FILE_NAME, TextureType.DATA);
                result = textAsset.text;
                instance = new JSONParse().Parse(result);
            }
        }
        else
        {
            ptime = DateTime.Now;
            instance = new JSONParse().Parse(result);
            ftime = DateTime.Now;
            KBN._Global.Log("$$$$$ Data JSONParse : " + (ftime - ptime).TotalMilliseconds);
        }

        this.gameData = instance["data"];
        string errorInfo = null;
        if (null == this.gameData)
        {
            GameMain.instance().checkData();
            errorInfo = "UserId : " + KBN.GameMain.singleton.getUserId() + " CurMenu : " +
                       KBN.MenuMgr.instance.GetCurMenuName() + " gameData == NULL ";
            KBN.UnityNet.reportErrorToServer("Data  loadDataFromLocal : ", null, null, errorInfo, false);
        }
        else if (null == this.itemlist())
        {
            GameMain.instance().checkData();
            errorInfo = "UserId : " + KBN.GameMain.singleton.getUserId() + " CurMenu : " +
                       KBN.MenuMgr.instance.GetCurMenuName() + " itemlist() == NULL " + gameData.ToString();
            KBN.UnityNet.reportErrorToServer("Data  loadDataFromLocal : ", null, null, errorInfo, false);
        }

        this.lastLoadDataVersion = this.dataVersion = instance["version"].Value as string;
        Flags.instance().GM_DATA_LOADED = true;
    }

    /// <summary>
    /// Loads the string table for the current theme and language. The downloaded file under
    /// txt/&lt;theme&gt;/ is tried first. If it is missing or fails to load, the bundled asset for
    /// the language is used, then the bundled English one. The version is read from the JSON stored
    /// under the "config" entry.
    /// </summary>
    public override void loadStringsFromLocal()
    {
        DateTime ptime = DateTime.Now;
        KBN._Global.Log("$$$$$  After loadStringsFromLocal---1 : " + (DateTime.Now - ptime).TotalMilliseconds);
        String filename = KBN.Datas.STRING_FILE_NAME + "_" + this.gameLanguageAb;
        String filenameen = KBN.Datas.STRING_FILE_NAME + "_en";
        string fullStrFileName = applicationTxtDir + "/" + this.gameTheme + "/" + filename + KBN.Datas.FILE_SUFFIX;
        TextAsset textAsset = null;
        FileInfo fileInfo = new FileInfo(fullStrFileName);

        KBN._Global.Log("$$$$$  After loadStringsFromLocal---2 : " + (DateTime.Now - ptime).TotalMilliseconds);
        if (!fileInfo.Exists)
        {
            textAsset = TextureMgr.instance().LoadText(filename, TextureType.DATA);
            KBN._Global.Log("$$$$$  After loadStringsFromLocal---3 : " + (DateTime.Now - ptime).TotalMilliseconds);
            if (null == textAsset)
            {
                textAsset = TextureMgr.instance().LoadText(filenameen, TextureType.DATA);
                KBN._Global.Log("$$$$$  After loadStringsFromLocal---4 : " + (DateTime.Now - ptime).TotalMilliseconds);
            }

            arString.Init(textAsset.bytes);
        }
        else
        {
            try
            {
                arString.Init(fileInfo);
                KBN._Global.Log("$$$$$  After loadStringsFromLocal---5 : " + (DateTime.Now - ptime).TotalMilliseconds);
            }
            catch (Exception e)
            {
                textAsset = TextureMgr.instance().LoadText(filename, TextureType.DATA);
                KBN._Global.Log("$$$$$  After loadStringsFromLocal---6 : " + (DateTime.Now - ptime).TotalMilliseconds);
                if (null == textAsset)
                {
                    textAsset = TextureMgr.instance().LoadText(filenameen, TextureType.DATA);
                    KBN._Global.Log("$$$$$  After loadStringsFromLocal---7 : " + (DateTime.Now - ptime).TotalMilliseconds);
                }

                arString.Init(textAsset.bytes);
                KBN._Global.Log("$$$$$  After loadStringsFromLocal---8 : " + (DateTime.Now - ptime).TotalMilliseconds);
            }
        }

        KBN._Global.Log("$$$$$  After loadStringsFromLocal---9 : " + (DateTime.Now - ptime).TotalMilliseconds);
        JSONParse parse = new JSONParse();
        string configStr = arString["config"];
        HashObject instance = parse.Parse(configStr);
        this.lastLoadStrVersion = this.strVersion = instance["version"].Value as string;
        KBN._Global.Log("$$$$$  After loadStringsFromLocal---10 : " + (DateTime.Now - ptime).TotalMilliseconds);
    }

    /// <summary>
    /// Writes the bytes to path/fileName plus FILE_SUFFIX and creates the folder if needed.
    /// FileMode.Create replaces any old file. On failure the partly written file is deleted and
    /// false is returned, so readers fall back to bundled assets. The stream is closed in every
    /// case.
    /// </summary>
    public override bool writeToFile(byte[] result, String fileName, String path)
    {
        bool retB = false;
        FileStream fs = null;
        var fullFileName = path + "/" + fileName + KBN.Datas.FILE_SUFFIX;
        try
        {
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }

            fs = new FileStream(fullFileName, FileMode.Create);
            fs.Write(result, 0, result.Length);
            retB = true;
        }
        catch (Exception e)
        {
            FileInfo fileInfo = new FileInfo(fullFileName);
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }
        }
        finally
        {
            if (null != fs)
            {
                fs.Close();
            }
        }

        return retB;
    }

    /// <summary>
    /// Reads up to needLen bytes with one Read call and decodes the bytes actually read as UTF-8.
    /// Exceptions reach the caller; loadDataFromLocal relies on this to switch to the bundled data.
    /// </summary>
    public override string readFromFile(String fileName, int needLen)
    {
        string data = string.Empty;
        byte[] content = new byte[needLen];
        FileStream fs = null;
        try
        {
            fs = new FileStream(fileName, FileMode.Open);
            int availableLen = fs.Read(content, 0, needLen);
            data = System.Text.Encoding.UTF8.GetString(content, 0, availableLen);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            if (null != fs)
            {
                fs.Close();
            }
        }

        return data;
    }

    //服务器返回新的data数据
    [Boo.Lang.DuckTyped]
    public override object setData(byte[] bytes, string texts, object load2RAM, bool bReload)
    {
        // The incoming bytes are replaced by the decrypted text in the system default encoding;
        // these bytes are what gets written to disk below.
        bytes = System.Text.Encoding.Default.GetBytes(KBN.UnityNet.DESDeCode_AES(texts, null));
        // GetTotalMemory(true) forces a collection so the logged difference reflects the parsed
        // tree's size.
        long startmem = GC.GetTotalMemory(true);
        DateTime ptime = DateTime.Now;
        HashObject resultData = new JSONParse().Parse(KBN.UnityNet.DESDeCode_AES(texts, null));
        KBN._Global.Log("$$$$$  Json Parse Data: " + (DateTime.Now - ptime).TotalMilliseconds);
        long endmem = GC.GetTotalMemory(true);
        KBN._Global.Log("$$$$$  Data Memory: " + (endmem - startmem));
        // Returns null without changing any state when "ok" is false or the version is missing.
        // lastLoadDataVersion is set before the "data" check, so a reply without data still
        // updates it.
        if (!KBN._Global.GetBoolean(resultData["ok"]))
        {
            return null;
        }

        HashObject versionData = resultData["version"];
        if (null == versionData)
        {
            return null;
        }

        this.lastLoadDataVersion = versionData.Value as string;
        //解析是否需要重新启动游戏
        bool bNeedRestartGame = false;

        if (KBN._Global.INT32(resultData["restartGame"]) != 0)
        {
            bNeedRestartGame = true;
        }

        HashObject dataInfo = resultData["data"];
        if (null == dataInfo)
        {
            return null;
        }

        HashObject instance = null;
        // The live table and dataVersion change only when load2RAM is truthy. The file is still
        // written either way, so the new data is used on the next loadDataFromLocal.
        if (RuntimeServices.ToBool(load2RAM))
        {
            instance = dataInfo;
        }

        if (null != instance)
        {
            this.gameData = instance;
            dataVersion = lastLoadDataVersion;
        }

        // Uses the same name and folder that loadDataFromLocal reads for the current world.
        if (writeToFile(bytes, KBN.Datas.DATA_FILE_NAME + "_" + worldId, applicationTxtDir))
        {
            Flags.instance().SetValue(KBN.Datas.DATA_FILE_NAME, true);
        }

        // A restart is requested only for a reload and only when the server's restartGame value is
        // non-zero.
        if (bReload)
        {
            if (bNeedRestartGame)
            {
                Flags.instance().NeedRestartForData = true;
            }
        }

        KBN._Global.Log("Set Data RestartGame:" + bNeedRestartGame);
        return resultData;
    }

    //服务器返回新的String数据
    public override HashObject setStrings(byte[] bytes, string texts, bool load2RAM, bool bReload)
    {
        bytes = System.Text.Encoding.Default.GetBytes(KBN.UnityNet.DESDeCode_AES(texts, null));
        KBNString kBNString = new KBNString();
        kBNString.Init(bytes);
        string configStr = kBNString["config"];
        long startmem = GC.GetTotalMemory(true);
        DateTime ptime = DateTime.Now;
        HashObject resultData = new JSONParse().Parse(configStr);
        KBN._Global.Log("$$$$$  Json Parse String: " + (DateTime.Now - ptime).TotalMilliseconds);
        long endmem = GC.GetTotalMemory(true);
        KBN._Global.Log("$$$$$  Memory String: " + (endmem - startmem));
        if (RuntimeServices.EqualityOperator(resultData["ok"].Value, true))
        {
            this.lastLoadStrVersion = this.strVersion = resultData["version"].Value as string;
            arString = kBNString;
            if (null != resultData["restartGame"] && RuntimeServices.EqualityOperator(resultData["restartGame"].Value, true))
            {
                if (bReload)
                {
                    Flags.instance().NeedRestartForStrings = true;
                }
            }

            // Written under the theme subfolder so it matches the path that getFullStrFilePath and
            // loadStringsFromLocal use.
            if (writeToFile(bytes, KBN.Datas.STRING_FILE_NAME + "_" + this.gameLanguageAb,
                applicationTxtDir + "/" + this.gameTheme))
            {
                Flags.instance().SetValue(KBN.Datas.STRING_FILE_NAME + "_" + this.gameLanguageAb, true);
            }
        }

        return null;
    }

    public override void PermanentCacheFile(string filePath)
    {
        NativeCaller.PermanentCacheFiles(filePath);
    }

    /// <summary>
    /// Appends one line per call and ignores empty input. Once the file has reached
    /// ERROR_LOG_MAX_SIZE, further entries are dropped; the size is checked before writing, so the
    /// last entry can push it past the limit. Write errors are swallowed.
    /// </summary>
    public override void saveErrorLog(string e)
    {
        if (string.IsNullOrEmpty(e) || e.Length <= 0)
        {
            return;
        }

        string fileName = applicationTxtDir + "/" + KBN.Datas.ERROR_LOG_FILE_NAME;
        FileInfo fileInfo = new FileInfo(fileName);
        if (fileInfo.Exists && fileInfo.Length >= KBN.Datas.ERROR_LOG_MAX_SIZE)
        {
            return;
        }

        FileStream fs = null;
        try
        {
            fs = new FileStream(fileName, FileMode.Append);
            byte[] content = System.Text.Encoding.UTF8.GetBytes(e + "\n");
            fs.Write(content, 0, content.Length);
        }
        catch (Exception ex)
        {
            return;
        }
        finally
        {
            if (null != fs)
            {
                fs.Close();
            }
        }
    }

    /// <summary>
    /// Returns null when the log file is missing or empty, otherwise its whole text.
    /// </summary>
    public override string getErrorLog()
    {
        string fileName = applicationTxtDir + "/" + KBN.Datas.ERROR_LOG_FILE_NAME;
        FileInfo fileInfo = new FileInfo(fileName);
        if (fileInfo.Exists && fileInfo.Length > 0)
        {
            return readFromFile(fileName, (int) fileInfo.Length);
        }

        return null;
    }

    /// <summary>
    /// FileInfo.Delete does nothing when the file is missing, so this can be called with no log
    /// present.
    /// </summary>
    public override void delErroLog()
    {
        string fileName = applicationTxtDir + "/" + KBN.Datas.ERROR_LOG_FILE_NAME;
        FileInfo fileInfo = new FileInfo(fileName);
        fileInfo.Delete();
    }

    public override string getFullDataFilePath()
    {
        return applicationTxtDir + "/" + KBN.Datas.DATA_FILE_NAME + "_" + worldId + KBN.Datas.FILE_SUFFIX;
    }

    public override string getFullStrFilePath()
    {
        return applicationTxtDir + "/" + gameTheme + "/" + KBN.Datas.STRING_FILE_NAME + "_" + gameLanguageAb +
               KBN.Datas.FILE_SUFFIX;
    }

    public override int getMobileLoadBI()
    {
        return PlayerPrefs.GetInt(KBN.Datas.LOADING_MOBILE_BI, 0);
    }

    public override void setMobileLoadBI(int bi)
    {
        PlayerPrefs.SetInt(KBN.Datas.LOADING_MOBILE_BI, bi);
    }

    /// <summary>
    /// The key is per user and world; e.g. uid 42 in world 7 uses "U_42_W_7_BI".
    /// </summary>
    public override int getUserLoadBI()
    {
        return PlayerPrefs.GetInt("U_" + uid + "_W_" + worldId + "_BI", 0);
    }

    public override void setUserLoadBI(int bi)
    {
        PlayerPrefs.SetInt("U_" + uid + "_W_" + worldId + "_BI", bi);
    }

    /// <summary>
    /// Returns the flag only if it was saved with the current version prefix. For example,
    /// "20.5.4_yes" gives "yes", while a value saved under another version gives an empty string,
    /// so the flag resets on upgrade.
    /// </summary>
    public override String getRaterFlag()
    {
        String str = PlayerPrefs.GetString(KBN.Datas.RATER_FLAG, String.Empty);
        return str.StartsWith("20.5.4" + "_") ? str.Substring(("20.5.4" + "_").Length) : String.Empty;
    }

    public override void setRaterFlag(string flag)
    {
        PlayerPrefs.SetString(KBN.Datas.RATER_FLAG, "20.5.4" + "_" + flag);
    }

    public override int tvuid()
    {
        return this.uid;
    }

    public override int worldid()
    {
        return this.worldId;
    }

    public override float getCityScale()
    {
        return cityScale;
    }

    public override float getFieldScale()
    {
        return fieldScale;
    }

    public override void setScenceLevelWithOutSave(int scence)
    {
        scenceLevel = scence;
    }

    public override int scencelevel()
    {
        return scenceLevel;
    }

    public override bool getPushNotification()
    {
        return pushNotification == 1 ? true : false;
    }

    public override string getEmail()
    {
        return email;
    }

    /// <summary>
    /// The id is kept as a decimal string; the constructor's empty default goes through INT64
    /// unchanged.
    /// </summary>
    public override long getPrivetorId()
    {
        return KBN._Global.INT64(privetorId);
    }

    public override string getNaid()
    {
        return naid;
    }

    public override void setPicCampRemainTimes(int remainTimes)
    {
        this.picCampRemainTimes = remainTimes;
    }

    /// <summary>
    /// No lower bound is applied, so the count can go below zero.
    /// </summary>
    public override void reducePicCampRemainTimes(int times)
    {
        this.picCampRemainTimes -= times;
    }

    public override int getPicCampRemainTimes()
    {
        return this.picCampRemainTimes;
    }

    /// <summary>
    /// A null or empty naid is hashed as an empty string plus the fixed suffix, so a hash is always
    /// returned.
    /// </summary>
    public override string getHashedNaid()
    {
        string finalStr = this.naid;
        if (String.IsNullOrEmpty(finalStr))
        {
            finalStr = String.Empty;
        }

        return UtilityTools.ComputeSHA1HexStringFromString(String.Format("{0}{1}",
            finalStr, HASH_APPEND_FOR_NAID), null);
    }

    public override string getAccessToken()
    {
        return accessToken;
    }

    public override void setTvuid(int id)
    {
        uid = id;
        PlayerPrefs.SetInt(KBN.Datas.TVUID, id);
    }

    public override void setWorldid(int id)
    {
        worldId = id;
        PlayerPrefs.SetInt(KBN.Datas.WORLDID, id);
    }

    public override void saveCityId(int id)
    {
        PlayerPrefs.SetInt(KBN.Datas.CITYID, id);
    }

    public override int getCityId()
    {
        return PlayerPrefs.GetInt(KBN.Datas.CITYID);
    }

    public override void setScenceLevel(int newLv)
    {
        scenceLevel = newLv;
        PlayerPrefs.SetInt(KBN.Datas.SCENCE_LEVEL_KEY, newLv);
    }

    public override void setCityScale(float scale)
    {
        cityScale = scale;
        PlayerPrefs.SetFloat(KBN.Datas.CITY_SCALE, cityScale);
    }

    public override void setFieldScale(float scale)
    {
        fieldScale = scale;
        PlayerPrefs.SetFloat(KBN.Datas.FIELD_SCALE, fieldScale);
    }

    public override int getGameTheme()
    {
        return this.gameTheme;
    }

    /// <summary>
    /// Like the share and session setters below, it always returns 0.
    /// </summary>
    public override int setGameTheme(int theme)
    {
        this.gameTheme = theme;
        PlayerPrefs.SetInt(KBN.Datas.GAME_THEME, theme);
        return 0;
    }

    public override void setPushNotification(bool push)
    {
        if (push)
            pushNotification = 1;
        else
            pushNotification = 0;
        PlayerPrefs.SetInt(KBN.Datas.PUSH_NOTIFICATION, pushNotification);
    }

    public override void setNaid(string id)
    {
        naid = id;
        PlayerPrefs.SetString(KBN.Datas.NAID, naid);
    }

    /// <summary>
    /// Saves the id as a decimal string, then has UnityNet re-read its PlayerPrefs so it sees the
    /// new value.
    /// </summary>
    public override void setPrivetorId(Int64 id)
    {
        privetorId = string.Empty + id;
        PlayerPrefs.SetString(KBN.Datas.PRIVETOR_ID, privetorId);
        UnityNet.InitPlayerPrefs();
    }

    public override void setAccessToken(string token)
    {
        accessToken = token;
        PlayerPrefs.SetString(KBN.Datas.ACCESS_TOKEN, accessToken);
    }

    public override void setEmail(string userEmail)
    {
        email = userEmail;
        PlayerPrefs.SetString(KBN.Datas.EMAIL, email);
    }

    public override void setGameLanguage(int lang)
    {
        gameLanguage = lang;
        PlayerPrefs.SetInt(KBN.Datas.LANGUAGE, gameLanguage);
    }

    public override int getGameLanguage()
    {
        return gameLanguage;
    }

    public override void setLoginTime(long time)
    {
        loginTime = string.Empty + time;
        PlayerPrefs.SetString(KBN.Datas.LOGIN_TIME, loginTime);
    }

    /// <summary>
    /// The time is saved as a string, "0" by default, and parsed back with parseTime; the FTE-end
    /// and last-id times work the same way.
    /// </summary>
    public override long getLoginTime()
    {
        return (long) KBN._Global.parseTime(loginTime);
    }

    public override void setIgnoreUsers(string users)
    {
        ignoreUsers = users;
        PlayerPrefs.SetString(KBN.Datas.IGNORE_USERS, ignoreUsers);
    }

    public override string getIgnoreUsers()
    {
        return ignoreUsers;
    }

    public override void setFteEndTime(long time)
    {
        fteEndTime = string.Empty + time;
        PlayerPrefs.SetString(KBN.Datas.FTEEND_TIME, fteEndTime);
    }

    public override long getFteEndTime()
    {
        return (long) KBN._Global.parseTime(fteEndTime);
    }

    public override void setLastPrivetorIdTime(long time)
    {
        lastPrivetorIdTime = string.Empty + time;
        PlayerPrefs.SetString(KBN.Datas.LASTKABAMID_TIME, lastPrivetorIdTime);
    }

    public override long getLastPrivetorIdTime()
    {
        return (long) KBN._Global.parseTime(lastPrivetorIdTime);
    }

    public override int getLoginCnt()
    {
        return loginCnt;
    }

    public override void setLoginCnt(int cnt)
    {
        loginCnt = cnt;
        PlayerPrefs.SetInt(KBN.Datas.LOGIN_CNT, loginCnt);
    }

    public override int getSessionCnt()
    {
        return sessionCnt;
    }

    public override int setSessionCnt(int cnt)
    {
        sessionCnt = cnt;
        PlayerPrefs.SetInt(KBN.Datas.SESSION_COUNT, sessionCnt);
        return 0;
    }

    public override int setShareCnt(int cnt)
    {
        shareCnt = cnt;
        PlayerPrefs.SetInt(KBN.Datas.SHARE_COUNT, shareCnt);
        return 0;
    }

    public override int getShareCnt()
    {
        return shareCnt;
    }

    public override int setLastShareSessions(int session)
    {
        lastShareInWhichSessions = session;
        PlayerPrefs.SetInt(KBN.Datas.LASTSHARE_INWHICHSESSIONS, lastShareInWhichSessions);
        return 0;
    }

    public override int getLastShareSessions()
    {
        return lastShareInWhichSessions;
    }

    public override int setLast2ShareSessions(int session)
    {
        last2ShareInWhichSessions = session;
        PlayerPrefs.SetInt(KBN.Datas.LAST2SHARE_INWHICHSESSIONS, last2ShareInWhichSessions);
        return 0;
    }

    public override int getLast2ShareSessions()
    {
        return last2ShareInWhichSessions;
    }

    public override int setLast3ShareSessions(int session)
    {
        last3ShareInWhichSessions = session;
        PlayerPrefs.SetInt(KBN.Datas.LAST3SHARE_INWHICHSESSIONS, last3ShareInWhichSessions);
        return 0;
    }

    public override int getLast3ShareSessions()
    {
        return last3ShareInWhichSessions;
    }

    public override int setLastPopupShareSession(int session)
    {
        lastPopupShareSession = session;
        PlayerPrefs.SetInt(KBN.Datas.LASTPOPUPSHARESESSION, lastPopupShareSession);
        return 0;
    }

    public override int getLastPopupShareSession()
    {
        return lastPopupShareSession;
    }

    public override int setPopupShareMenuInterval(int session)
    {
        popupShareMenuInterval = session;
        PlayerPrefs.SetInt(KBN.Datas.POPUPSHAREMENUINTERVAL, popupShareMenuInterval);
        return 0;
    }

    public override int getPopupShareMenuInterval()
    {
        return popupShareMenuInterval;
    }

    /// <summary>
    /// Both range getters read subtrees of the loaded game data, so data must have been loaded
    /// first.
    /// </summary>
    public override KBN.IntIntervalUnion GetUnusableItemRanges()
    {
        return KBN.IntIntervalUnion.CreateFromHashObject(gameData["unusableItems"]);
    }

    public override KBN.IntIntervalUnion GetShadowGemItemRanges()
    {
        return KBN.IntIntervalUnion.CreateFromHashObject(gameData["shadowGemItems"]);
    }

    /// <summary>
    /// Walks imageResourceData["i" + itemId]["a1"]; e.g. item 1001 reads node "i1001", then "a1".
    /// If any level is missing, the tile name from TextureMgr is used, or an empty string when
    /// TextureMgr has no instance.
    /// </summary>
    public override string getImageName(int itemId)
    {
        HashObject imageResourceData = gameData["imageResourceData"];
        do
        {
            if (null == imageResourceData) break;
            imageResourceData = imageResourceData["i" + itemId];
            if (null == imageResourceData) break;
            imageResourceData = imageResourceData["a" + "1"];
            if (null == imageResourceData) break;
            return imageResourceData.Value as string;
        } while (false);

        var texMgr = TextureMgr.instance();
        return null != texMgr ? TextureMgr.instance().LoadTileNameOfItem(itemId) : String.Empty;
    }

    public override void SetGameCenterPlayerId_Binded(string playerId)
    {
        this.gc_playerId_binded = playerId;
        PlayerPrefs.SetString(GAMECENTER_PLAYERID_BINDED, playerId);
    }

    public override string GetGameCenterPlayerId_Binded()
    {
        return this.gc_playerId_binded;
    }

    public override void SetGameCenterAlias_Binded(string alias)
    {
        this.gc_alias_binded = alias;
        PlayerPrefs.SetString(GAMECENTER_ALIAS_BINDED, alias);
    }

    public override string GetGameCenterAlias_Binded()
    {
        return this.gc_alias_binded;
    }

    public override void SetGameCenterPlayerId(string playerId)
    {
        this.gc_playerId = playerId;
        PlayerPrefs.SetString(GAMECENTER_PLAYERID, playerId);
    }

    public override string GetGameCenterPlayerId()
    {
        return this.gc_playerId;
    }

    public override void SetGameCenterAlias(string alias)
    {
        this.gc_alias = alias;
        PlayerPrefs.SetString(GAMECENTER_ALIAS, alias);
    }

    public override string GetGameCenterAlias()
    {
        return this.gc_alias;
    }

    /// <summary>
    /// Looks up the achievement id for a quest by store platform. The Apple branch returns the id
    /// only when it parses to an integer above 0. The Google branch returns the stored value as
    /// text without checks. Anything else gives an empty string.
    /// </summary>
    public override string GetArchiveMentId(int questId)
    {
        HashObject gameCenter = this.gameData["gameCenter"];
        if (null != gameCenter)
        {
            if (Datas.AppStore.AppStore_AppleNews == Datas.GetPlatform() &&
                null != gameCenter["questAchievementIds"])
            {
                int idInt = KBN._Global.INT32(gameCenter["questAchievementIds"][questId + string.Empty]);
                if (idInt > 0)
                {
                    return idInt + string.Empty;
                }
            }
            else if (Datas.AppStore.AppStore_GooglePlay == Datas.GetPlatform() &&
                     null != gameCenter["androidQuestAchievementIds"] &&
                     null != gameCenter["androidQuestAchievementIds"][questId + string.Empty])
            {
                return gameCenter["androidQuestAchievementIds"][questId + string.Empty].Value + string.Empty;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// The bound game center id and nickname are always copied from clientData. The naid, mobile
    /// id, account id and email are copied only when the server sends them, and each goes through
    /// its setter so PlayerPrefs and dependent state update too.
    /// </summary>
    public override void SaveServerDataForClient(HashObject serverData)
    {
        String gc_playerIdTemp = serverData["clientData"]["gcuid"].Value as string;
        SetGameCenterPlayerId_Binded(gc_playerIdTemp);
        String gc_aliasTemp = serverData["clientData"]["gcunick"].Value as string;
        SetGameCenterAlias_Binded(gc_aliasTemp);
        if (null != serverData["clientData"]["naid"])
        {
            String naidTemp = KBN._Global.GetString(serverData["clientData"]["naid"]);
            setNaid(naidTemp);
        }

        if (null != serverData["clientData"]["mobileid"])
        {
            SetServerMobileId(serverData["clientData"]["mobileid"].Value as string);
        }

        if (null != serverData["clientData"]["kabamid"])
        {
            setPrivetorId(KBN._Global.INT64(serverData["clientData"]["kabamid"]));
        }

        if (null != serverData["clientData"]["email"])
        {
            setEmail(serverData["clientData"]["email"].Value as string);
        }
    }

    /// <summary>
    /// Overrides the cached mobile id, saves it so getDeviceInfo prefers it on later launches on
    /// Android and iPhone, and tells UnityNet about the change.
    /// </summary>
    public override void SetServerMobileId(string serverMobileId)
    {
        var localDevice = getDeviceInfo();
        localDevice.mobileId = serverMobileId;
        PlayerPrefs.SetString(SERVER_MOBILEID, serverMobileId);
        UnityNet.changeMobileId(serverMobileId);
    }

    /// <summary>
    /// These three methods keep the per-world data version in sync: the first saves the in-memory
    /// value, the second reloads it from PlayerPrefs, and the third returns the saved value without
    /// touching the field.
    /// </summary>
    public override void setPlayerPrefs_DATAVERSION()
    {
        PlayerPrefs.SetString(KBN.Datas.DATAVERSION + worldid(), dataVersion);
    }

    public override void SycDataVersionFromPlayerPrefs()
    {
        dataVersion = PlayerPrefs.GetString(KBN.Datas.DATAVERSION + worldid(), KBN.Datas.defaultDataVersion);
    }

    public override string getPlayerPrefs_DATAVERSION()
    {
        return PlayerPrefs.GetString(KBN.Datas.DATAVERSION + worldid(), KBN.Datas.defaultDataVersion);
    }
}
