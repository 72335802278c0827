/*
 * Turns game actions into form posts for the game server. Nearly every static method fills a
 * WWWForm with named or positional fields and hands it, with success and error callbacks, to
 * shortRequest, shortDownload or baseRequest. Setup state lives in shared static members: init
 * picks platformId, adopts the device id, stores the MonoBehaviour, hashes STATIC_KEY and builds
 * baseUrl from the debugServers entry at selectedServer, and setWorldId later rewrites baseUrl
 * with a world number. Calls that can run before a world is chosen build the full address and use
 * baseRequest, while the rest pass only a script name. Many methods index a UnityScript array by
 * position, so each caller must match that method's layout exactly.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Boo.Lang;

/// <summary>
/// Every member is static. Most request methods are declared new, so they hide the base members
/// rather than override them: which body runs depends on whether the call is written against this
/// class or against KBN.UnityNet.
/// </summary>
[System.Serializable]
public class UnityNet : KBN.UnityNet
{
    /// <summary>
    /// Builds the query-style string persisted as AUTH_VAR from mobileId, platformId and the game
    /// and resource versions, as they stand at call time. Values are concatenated as is. Because
    /// platformId is read here, it must already be set; init ensures this by calling initPlatform
    /// before changeMobileId.
    /// </summary>
    public static void InitPlayerPrefs()
    {
        var var = "mobileid="
                  + mobileId
                  + "&platformid=" + platformId
                  + "&gver=" + KBN._Global.getGameVersion()
                  + "&vcs=" + KBN._Global.getGameResourceVersion();

        // The privetor pair is appended only for a nonzero id. With id 0 the string ends after the
        // vcs pair; with id 42 it gains a trailing privetor_id=42 pair.
        if (Datas.instance().getPrivetorId() != 0)
        {
            var = var + "&privetor_id=" + Datas.instance().getPrivetorId();
        }

        // FB_TOKEN is overwritten with the fixed literal on every call, whatever was stored
        // before, and AUTH_VAR replaces any earlier value.
        PlayerPrefs.SetString("FB_TOKEN", "access_token");
        PlayerPrefs.SetString("AUTH_VAR", var);
    }

    /// <summary>
    /// Maps the store reported by Datas.GetPlatform to one of the platform id constants and stores
    /// it in platformId. InitPlayerPrefs and reqGetMaintenanceChat later read that value.
    /// </summary>
    public static void initPlatform()
    {
        Datas.AppStore store = Datas.GetPlatform();

        switch (store)
        {
            case Datas.AppStore.APP_STORE:
                platformId = IPHONE_PLATFORM_ID;
                break;
            case Datas.AppStore.GOOGLE_PLAY:
                platformId = GOOGLEPLAY_PLATFORM_ID;
                break;
            case Datas.AppStore.AMAZON:
                platformId = AMAZON_PLATFORM_ID;
                break;
            // Any store not listed above falls back to the Google Play id, so platformId is set
            // whichever store is reported.
            default:
                platformId = GOOGLEPLAY_PLATFORM_ID;
                break;
        }
        
        KBN._Global.Log("platformId="+platformId);
        KBN._Global.Log("store="+store);
    }
    
    /// <summary>
    /// Reports a payment failure to paymentError.php. Both callbacks are null, so the outcome is
    /// not observed by the caller.
    /// </summary>
    public static void reportPaymentErrorToServer(int error_code, string errorMsg)
    {
        WWWForm form = new WWWForm();
        // productid and currency are taken from errorMsg by getStringParam, given the marker that
        // precedes each value and ';' as the terminator. The full message still goes out in
        // detail, so the raw text reaches the server even if a marker is absent.
        form.AddField("productid", getStringParam(errorMsg, ";productid:", ";"));
        form.AddField("currency", getStringParam(errorMsg, ";currency:", ";"));
        form.AddField("detail", errorMsg);
        form.AddField("errorcode", error_code.ToString());

        shortRequest("paymentError.php", form, null, null);
    }
    
    /// <summary>
    /// Sends tracking event type 1403 with the caller's position string. It passes no callbacks, so
    /// it is fire-and-forget.
    /// </summary>
    public static void SendAllianceInvitationClickBI(string pos)
    {
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1403);
        reqData.AddField("pos", pos);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Must run before any request. It sets the platform, adopts deviceId as mobileId (an empty id
    /// is ignored), keeps moBehaviour in the shared monoBehaviour member, sets constMdValue to the
    /// MD5 of STATIC_KEY, and points baseUrl at the selected server without a world number.
    /// </summary>
    public static void init(string deviceId, MonoBehaviour moBehaviour)
    {
        KBN._Global.Log("[UnityNet init]");

        // initPlatform comes first because changeMobileId may call InitPlayerPrefs, which embeds
        // platformId in AUTH_VAR. Reversing these two calls would persist a stale platform id.
        initPlatform();
        changeMobileId(deviceId);

        monoBehaviour = moBehaviour;
        constMdValue = getMD5Hash(STATIC_KEY);

        // baseUrl here is subDomain + mainDomain + "ajax/" with no world id; setWorldId replaces
        // it once a world is known. The casts assume the selected debugServers entry is a
        // Hashtable; any other entry makes "as" yield null, and indexing it then throws
        // NullReferenceException.
        baseUrl = (debugServers[selectedServer] as Hashtable)["subDomain"] as string + (debugServers[selectedServer] as Hashtable)["mainDomain"] as string + "ajax/";

        // The return value is discarded; the call is made only for its effect on the PopupMgr
        // singleton.
        PopupMgr.getInstance();
        onHookResult = null;
    }

    /// <summary>
    /// A null or empty id is ignored, which keeps the previous mobileId and the stored AUTH_VAR.
    /// Any other id replaces mobileId and rewrites both stored preferences through InitPlayerPrefs.
    /// </summary>
    public static void changeMobileId(string mid)
    {
        if (string.IsNullOrEmpty(mid) == false && mid.Length > 0)
        {
            mobileId = mid;
            InitPlayerPrefs();
        }
    }

    /// <summary>
    /// Inserts the world number between subDomain and mainDomain. For example, subDomain "S", id 12
    /// and mainDomain "M/" give "S12M/". baseUrl becomes "S12M/ajax/", while WORLD_URL stores
    /// "S12M/" without the ajax suffix.
    /// </summary>
    public new static void setWorldId(int id)
    {
        var subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        var mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;

        var url = subDomain + id + mainDomain;

        baseUrl = url + "ajax/";
        PlayerPrefs.SetString("WORLD_URL", url);
    }

    /// <summary>
    /// Can run before a world is chosen. It builds the absolute address on the selected server with
    /// no world number and sends through baseRequest, unlike the world-scoped methods that give
    /// shortRequest only a script name.
    /// </summary>
    public static new void reqLoadingTips(ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = null;
        WWWForm reqData = new WWWForm();
        string subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        string mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain + "ajax/getGameTip.php";

        // The tips request is keyed by the device's tvuid, its udid and the current game language,
        // all read from the Datas singleton at call time.
        int tvuid = Datas.instance().tvuid();
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        string lang = Datas.instance().getGameLanguageAb();      
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("tvuid", tvuid);
        reqData.AddField("lang", lang);

        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends the caller's config version to getServerTime.php on the world-less address. The
    /// version string is forwarded unchanged.
    /// </summary>
    public static new void reqServerTime(ICallable okFunc, ICallable errorFunc, string gameConfigVersion)
    {
        string reqUrl = null;

        string subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        string mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain + "ajax/getServerTime.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("gameConfigVersion", gameConfigVersion);
        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Convenience overload that passes null for both the player id and the alias. The full
    /// overload then leaves out both auth fields.
    /// </summary>
    public static new void signup(int worldId, ICallable okFunc, ICallable errorFunc)
    {
        signup(worldId, okFunc, errorFunc, null, null);
    }

    /// <summary>
    /// Signs this device up through the world-less signup.php address. The form carries a broad
    /// device description from Datas.getDeviceInfo and SystemInfo, and is posted through
    /// baseRequest with the absolute address built near the end.
    /// </summary>
    public static new void signup(int worldId, ICallable okFunc, ICallable errorFunc, string gcplayerId,
        string gcplayerAlias)
    {
        string reqUrl = null;
        WWWForm reqData = new WWWForm();
        string lang = Datas.instance().getGameLanguageAb();

        // A worldId of -1 means no world. In that case the worldid field is left out rather than
        // sent as -1.
        if (worldId != -1)
        {
            reqData.AddField("worldid", worldId);
        }
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("unityDevId", SystemInfo.deviceUniqueIdentifier);
        reqData.AddField("m_mac", deviceInfo.macAll);
        reqData.AddField("m_iso", deviceInfo.osName);
        reqData.AddField("m_osVer", deviceInfo.osVersion);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);
        KBN._Global.Log("SignUp IFV : " + deviceInfo.IFV);
        // testData is a diagnostic string that combines the first MAC value and the IFV. It is
        // sent alongside the separate fields that carry the same values.
        string s =
            string.Format("info:deviceinfo.mac0 is {0} , ifv is {1}", deviceInfo.mac0,
                deviceInfo.IFV);
        reqData.AddField("testData", s);
        // limit_ad is 0 only when LimitAdTracking is exactly the string "false". Values such as
        // "true", "False" or null all send 1. getSeed, loginSuccess, reqPaymentList and UpdateSeed
        // apply the same rule.
        reqData.AddField("limit_ad", (deviceInfo.LimitAdTracking == "false")
                                         ? 0
                                         : 1);
        reqData.AddField("m_manufacturer", deviceInfo.manufactor);
        reqData.AddField("m_model", deviceInfo.model);
        reqData.AddField("m_language", deviceInfo.GetAndroidSystemLanguage());
        // wifi is 1 only when reachability is over WiFi; a carrier connection and no connection
        // both send 0. GetHelp uses the same test.
        reqData.AddField("wifi",
            iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork
                ? 1
                : 0);
        reqData.AddField("carrierName", deviceInfo.carrierName);
        reqData.AddField("mnc", deviceInfo.MNC);
        reqData.AddField("mcc", deviceInfo.MCC);
        reqData.AddField("openUDID", deviceInfo.OpenUDID);
        reqData.AddField("client_lang", lang);

        // Each optional auth field is added only when it is non-empty, which is how the nulls from
        // the three-argument overload drop them.
        if (!string.IsNullOrEmpty(gcplayerId))
        {
            reqData.AddField("gcUidAuth", gcplayerId);
        }

        if (!string.IsNullOrEmpty(gcplayerAlias))
        {
            reqData.AddField("gcNickAuth", gcplayerAlias);
        }

        // Android-only extras: adid when it is non-null, u4 as the MD5 of a fixed prefix string
        // joined to Unity's device identifier, and the IMEI obtained through NativeCaller.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (deviceInfo.ADID != null)
                reqData.AddField("adid", deviceInfo.ADID);
            reqData.AddField("u4", getMD5Hash("DEVICE_HASH_SALT_PLACEHOLDER" + SystemInfo.deviceUniqueIdentifier));
            reqData.AddField("imei", NativeCaller.GetIMEI());
        }

        string subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        string mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;

        reqUrl = subDomain + mainDomain + "ajax/signup.php";
        // lang carries the same game-language value already sent as client_lang, read from Datas
        // again. Both keys are posted.
        var reqLang = Datas.instance().getGameLanguageAb().ToString();
        reqData.AddField("lang", reqLang);
        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Requests the seed for the given tvuid. The form carries device identifiers, the game
    /// language and hardware figures, and is posted by script name through shortRequest.
    /// </summary>
    public static new void getSeed(int tvuid, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "getSeed.php";
        string lang = Datas.instance().getGameLanguageAb();
        WWWForm reqData = new WWWForm();
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);
        	reqData.AddField("limit_ad", (deviceInfo.LimitAdTracking == "false")
		                             		? 0
		                                    : 1);
        reqData.AddField("openUDID", deviceInfo.OpenUDID);
        reqData.AddField("tvuid", tvuid);
        reqData.AddField("lang", lang);

        // initTime is sent only on iPhone. It holds the real application init time unless the
        // isRestart preference is nonzero, in which case it is "0". An absent preference reads as
        // 0, so a fresh install sends the real time.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var initTime = GameMain.instance().GetApplicationInitTime() + "";
            if (PlayerPrefs.GetInt("isRestart", 0) == 0)
            {
                reqData.AddField("initTime", initTime);
            }
            else
            {
                reqData.AddField("initTime", "0");
            }
        }

        // Hardware figures come straight from Unity's SystemInfo; the memory sizes are in
        // megabytes as Unity reports them.
        string deviceModel = SystemInfo.deviceModel;
        reqData.AddField("deviceModel", deviceModel);
        int systemMemorySize = SystemInfo.systemMemorySize;
        reqData.AddField("systemMemorySize", systemMemorySize);
        int graphicsMemorySize = SystemInfo.graphicsMemorySize;
        reqData.AddField("graphicsMemorySize", graphicsMemorySize);
        int processorCount = SystemInfo.processorCount;
        reqData.AddField("processorCount", processorCount);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Asks upgrade.php for the data of type params[0] at version params[1] in the current world.
    /// It uses shortDownload rather than shortRequest, as do checkString and the gds.php checks.
    /// Joining onto string.Empty turns a null element into an empty value instead of throwing.
    /// </summary>
    public static new void checkData(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "upgrade.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("version", string.Empty + @params[1]);
        reqData.AddField("worldId", Datas.instance().worldid());

        shortDownload(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same upgrade.php request as checkData, but with the language at index 1, the version moved
    /// to index 2 and a fixed format=text. The array needs at least three elements.
    /// </summary>
    public static new void checkString(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "upgrade.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("language", string.Empty + @params[1]);
        reqData.AddField("version", string.Empty + @params[2]);
        reqData.AddField("worldId", Datas.instance().worldid());
        reqData.AddField("format", "text");

        shortDownload(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends the client's version of each of 24 data tables, read from indexes 0 through 23, in one
    /// request. The array must hold at least 24 elements in exactly this order. A shifted array
    /// sends every version under the wrong table name without any error here.
    /// </summary>
    public static new void checkGDSVersion(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "gdsVersion.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("building", string.Empty + @params[0]);
        reqData.AddField("troop", string.Empty + @params[1]);
        reqData.AddField("gear", string.Empty + @params[2]);
        reqData.AddField("gearLevelUp", string.Empty + @params[3]);
        reqData.AddField("sysConfig", string.Empty + @params[4]);
        reqData.AddField("gearItemChest", string.Empty + @params[5]);
        reqData.AddField("gearSkill", string.Empty + @params[6]);
        reqData.AddField("d", string.Empty + @params[7]);
        reqData.AddField("Vip", string.Empty + @params[8]);
        reqData.AddField("PveBoss", string.Empty + @params[9]);
        reqData.AddField("PveChapter", string.Empty + @params[10]);
        reqData.AddField("PveDrop", string.Empty + @params[11]);
        reqData.AddField("PveLevel", string.Empty + @params[12]);
        reqData.AddField("PveMap", string.Empty + @params[13]);
        reqData.AddField("PveStory", string.Empty + @params[14]);
        reqData.AddField("HeroBasic", string.Empty + @params[15]);
        reqData.AddField("HeroCommon", string.Empty + @params[16]);
        reqData.AddField("HeroLevel", string.Empty + @params[17]);
        reqData.AddField("HeroRenownItem", string.Empty + @params[18]);
        reqData.AddField("HeroSkillFate", string.Empty + @params[19]);
        reqData.AddField("HeroSkillLevel", string.Empty + @params[20]);
        reqData.AddField("WorldMap", string.Empty + @params[21]);
        reqData.AddField("GearTierSkill", string.Empty + @params[22]);
        reqData.AddField("HeroLevelUpItems", string.Empty + @params[23]);
        reqData.AddField("worldId", Datas.instance().worldid());

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Building, troop and gear tables are fetched through identical gds.php forms; only the type
    /// value at params[0] tells them apart.
    /// </summary>
    public static new void checkGDS_Building(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "gds.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("version", string.Empty + @params[1]);
        reqData.AddField("worldId", Datas.instance().worldid());

        shortDownload(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Identical body to checkGDS_Building. The table is selected only by the type the caller puts
    /// at index 0.
    /// </summary>
    public static new void checkGDS_Troop(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "gds.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("version", string.Empty + @params[1]);
        reqData.AddField("worldId", Datas.instance().worldid());

        shortDownload(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Identical body to checkGDS_Building. The table is selected only by the type the caller puts
    /// at index 0.
    /// </summary>
    public static new void checkGDS_Gear(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "gds.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("version", string.Empty + @params[1]);
        reqData.AddField("worldId", Datas.instance().worldid());

        shortDownload(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Posts to warmStartTracking.php with a null form, so the request adds no fields of its own.
    /// </summary>
    public static new void reqWarmStart(ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "warmStartTracking.php";
        shortRequest(reqUrl, null, okFunc, errorFunc);
    }

    /// <summary>
    /// Reports a successful login. params must hold loginCount, loadTime, firstTimeUser and wifi at
    /// indexes 0 to 3. The device identifiers and the limit_ad flag are added from Datas, using the
    /// same rule as signup.
    /// </summary>
    public static new void loginSuccess(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "successLoginTracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("loginCount", string.Empty + @params[0]);
        reqData.AddField("loadTime", string.Empty + @params[1]);
        reqData.AddField("firstTimeUser", string.Empty + @params[2]);
        reqData.AddField("wifi", string.Empty + @params[3]);

        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("openUDID", deviceInfo.OpenUDID);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);
        reqData.AddField("limit_ad", (deviceInfo.LimitAdTracking == "false")
		                             		? 0
		                                    : 1);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends a gameLiveSession record to the tracking script. params supply live time, the
    /// first-session flag, the cold-start flag and the waiting time at indexes 0 to 3.
    /// </summary>
    public static new void sessionTime(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "datameerTracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("dmType", "gameLiveSession");
        reqData.AddField("liveTimes", string.Empty + @params[0]);
        reqData.AddField("firstSession", string.Empty + @params[1]);
        reqData.AddField("coldStart", string.Empty + @params[2]);
        reqData.AddField("waitingTime", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same construct.php call as reqBuild, but it adds a gem cost, an item list and a fixed
    /// instant=1. The positional layout also differs: cid, gems, ilist, lv, pos and type sit at
    /// indexes 0 to 5.
    /// </summary>
    public static new void reqInstantBuild(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "construct.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("gems", string.Empty + @params[1]);
        reqData.AddField("ilist", string.Empty + @params[2]);
        reqData.AddField("lv", string.Empty + @params[3]);
        reqData.AddField("pos", string.Empty + @params[4]);
        reqData.AddField("type", string.Empty + @params[5]);
        reqData.AddField("instant", 1);

        // A seventh element, when present, is sent as bid. With exactly six elements the field is
        // absent.
        if (@params.length > 6)
            reqData.AddField("bid", string.Empty + @params[6]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Non-instant construction. cid, pos, lv and type come from indexes 0 to 3, and a fifth
    /// element is sent as bid. pos and lv are in a different order than in reqInstantBuild, so the
    /// two arrays are not interchangeable.
    /// </summary>
    public static new void reqBuild(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "construct.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("pos", string.Empty + @params[1]);
        reqData.AddField("lv", string.Empty + @params[2]);
        reqData.AddField("type", string.Empty + @params[3]);

        if (@params.length > 4)
            reqData.AddField("bid", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Uses reqBuild's layout, including the optional bid at index 4, but posts to destruct.php.
    /// </summary>
    public static new void reqDelete(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "destruct.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("pos", string.Empty + @params[1]);
        reqData.AddField("lv", string.Empty + @params[2]);
        reqData.AddField("type", string.Empty + @params[3]);

        if (@params.length > 4)
            reqData.AddField("bid", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Cancellation uses descriptive field names: requestType, cityId, buildingPosition and
    /// buildingId, taken from indexes 0 to 3.
    /// </summary>
    public static new void reqCancelBuild(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        var reqUrl = "cancelConstruction.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("cityId", string.Empty + @params[1]);
        reqData.AddField("buildingPosition", string.Empty + @params[2]);
        reqData.AddField("buildingId", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Differs from reqDelete: it targets destroyBuilding.php and expects requestType, cityId,
    /// buildingId and pos at indexes 0 to 3, so the building id comes before the position here.
    /// </summary>
    public static new void reqDestruct(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "destroyBuilding.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("cityId", string.Empty + @params[1]);
        reqData.AddField("buildingId", string.Empty + @params[2]);
        reqData.AddField("pos", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// Same research.php endpoint as reqUpgradeResearch. The extra gems and ilist values at indexes
    /// 3 and 4 mark the instant variant.
    /// </summary>
    public static new void reqInstantResearch(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "research.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("lv", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);
        reqData.AddField("gems", string.Empty + @params[3]);
        reqData.AddField("ilist", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Plain research upgrade. cid, lv and tid come from indexes 0 to 2, with no payment fields.
    /// </summary>
    public static new void reqUpgradeResearch(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "research.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("lv", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Asks checkPopUp.php about the popup for type params[0] in city params[1].
    /// </summary>
    public static new void reqCheckTechPopUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "checkPopUp.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", string.Empty + @params[0]);
        reqData.AddField("cityId", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// Technology upgrade with the same cid, lv, tid layout as reqUpgradeResearch, posted to
    /// technology.php.
    /// </summary>
    public static new void reqUpgradeTechnology(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "technology.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("lv", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// Instant variant of reqUpgradeTechnology. gems and ilist come from indexes 3 and 4, mirroring
    /// reqInstantResearch.
    /// </summary>
    public static new void reqInstantTechnology(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "technology.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("lv", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);
        reqData.AddField("gems", string.Empty + @params[3]);
        reqData.AddField("ilist", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The layout depends on length. With seven or more elements, indexes 4 to 6 are mid,
    /// directBuyflag and dollar. Otherwise mid is omitted and the flag and dollar come from indexes
    /// 4 and 5, so six elements is the minimum. Example: [cid, act, gems, ilist, 1, 0.99] sends
    /// directBuyflag=1 and dollar=0.99 with no mid.
    /// </summary>
    public static new void reqGemsInstantSpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "speedupUseGems.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("act", string.Empty + @params[1]);
        reqData.AddField("gems", string.Empty + @params[2]);
        reqData.AddField("ilist", string.Empty + @params[3]);

        if (@params.length > 6)
        {
            reqData.AddField("mid", string.Empty + @params[4]);
            reqData.AddField("directBuyflag", string.Empty + @params[5]);
            reqData.AddField("dollar", string.Empty + @params[6]);
        }
        else
        {
            reqData.AddField("directBuyflag", string.Empty + @params[4]);
            reqData.AddField("dollar", string.Empty + @params[5]);
        }


        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// Applies a speed-up item, with cid and iid at indexes 0 and 1 and the building id at 2. The
    /// sibling speed-up methods share this cid/iid/target layout and differ only in the script and
    /// in the name of the third field.
    /// </summary>
    public static new void reqConstructionApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc,
        ICallable errorFunc)
    {
        string reqUrl = "speedupConstruction.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("bid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The third element is the research id and is sent as tid.
    /// </summary>
    public static new void reqResearchApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "speedupResearch.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// The third element is the technology id and is sent as tid.
    /// </summary>
    public static new void reqTechnologyApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "speedupTechnology.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The third element is the training entry id and is sent as tid.
    /// </summary>
    public static new void reqTrainingApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "speedupTraining.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("tid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The third element is the fortification id and is sent as fid.
    /// </summary>
    public static new void reqFortifyingApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc,
        ICallable errorFunc)
    {
        string reqUrl = "speedupFortifying.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("fid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Unlike its siblings, the scouting speed-up carries no target id, so only indexes 0 and 1 are
    /// read.
    /// </summary>
    public static new void reqScoutApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc,
        ICallable errorFunc)
    {        
        string reqUrl = "speedupScout.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The third element is the march id and is sent as mid. The two collect-march variants and
    /// reqTileApplySpeedUp use the same layout.
    /// </summary>
    public static new void reqMarchApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "speedupMarch.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("mid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    public static new void reqMarchApplyCollectSpeedUp(UnityScript.Lang.Array @params, ICallable okFunc,
        ICallable errorFunc)
    {
        string reqUrl = "speedupCollectMarch.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("mid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }


    /// <summary>
    /// iid is added to the form before cid, but the values still come from index 1 for iid and
    /// index 0 for cid, matching the other speed-up methods.
    /// </summary>
    public static new void reqMarchApplyCollectResourceSpeedUp(UnityScript.Lang.Array @params, ICallable okFunc,
        ICallable errorFunc)
    {
        string reqUrl = "speedupMineMarch.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("mid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    public static new void reqTileApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "speedupTileFreeze.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("mid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same cid/iid/mid layout as the march speed-ups, posted to the sleeping-hero script.
    /// </summary>
    public static new void reqHeroApplySpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "speedupSleepingHero.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("iid", string.Empty + @params[1]);
        reqData.AddField("mid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Dismisses units: cid, unit type and quantity come from indexes 0 to 2.
    /// </summary>
    public static new void reqDismissUnits(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "dismissUnits.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("type", string.Empty + @params[1]);
        reqData.AddField("quant", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Trains units. cid, type, quantity, the item list and tid come from indexes 0 to 4.
    /// reqTrainDefense mirrors this layout with fid in place of tid.
    /// </summary>
    public static new void reqTrainUnit(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "train.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("type", string.Empty + @params[1]);
        reqData.AddField("quant", string.Empty + @params[2]);
        reqData.AddField("items", string.Empty + @params[3]);
        reqData.AddField("tid", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Fetches the magical box settings for the current game language.
    /// </summary>
    public static new void reqSeniorGambleSetting(ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "getMagicalBox.php";
        WWWForm reqData = new WWWForm();

        reqData.AddField("lang", Datas.instance().getGameLanguageAb());
        shortRequest(reqUrl, reqData, okFunc, errorFunc);    
    }
    
	/// <summary>
	/// Same script as reqArtifactDetail. The absence of a type field is what separates this request
	/// from the artifact one, which adds type=artifact.
	/// </summary>
	public static new void reqEventDetail (ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "getRoundTowerEvents.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	public static new void reqArtifactDetail (ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "getRoundTowerEvents.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("type", "artifact");
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// chestId, itemId, marchId and cityId come from indexes 0 to 3. Each is appended to
	/// string.Empty, so a null element becomes an empty value.
	/// </summary>
	public static new void reqOpenTreasureChest (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
		string reqUrl = "treasureChest.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("chestId", @params[0] + string.Empty);
		reqData.AddField("itemId", @params[1] + string.Empty);
		reqData.AddField("marchId", @params[2] + string.Empty);
		reqData.AddField("cityId", @params[3] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
	
	/// <summary>
	/// Posts the chest and item ids to treasureCrest.php, a different script from the
	/// treasureChest.php used by reqOpenTreasureChest.
	/// </summary>
	public static new void reqGetStakeDescription(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "treasureCrest.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("chestId", @params[0] + string.Empty);
        reqData.AddField("itemId", @params[1] + string.Empty);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Form order differs from index order: dstype is read from index 5 and added before did (index
    /// 3) and dlv (index 4). The array therefore needs six elements even though the form lists them
    /// out of sequence.
    /// </summary>
    public static new void reqGiveHelp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "allianceHelp.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("htype", "giveHelp");
        reqData.AddField("inviterId", @params[0] + string.Empty);
        reqData.AddField("cid", @params[1] + string.Empty);
        reqData.AddField("dtype", @params[2] + string.Empty);
        reqData.AddField("dstype", @params[5] + string.Empty);
        reqData.AddField("did", @params[3] + string.Empty);
        reqData.AddField("dlv", @params[4] + string.Empty);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);    
	}

	/// <summary>
	/// Lists blocked users through emailBlock.php with act=list. reqUnblockUser posts to the same
	/// script with act=delete.
	/// </summary>
	public static new void reqBlockUserList (ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "emailBlock.php";
		WWWForm reqData = new WWWForm ();
		reqData.AddField("act", "list");
		shortRequest (reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Lists ignored users through ignore.php with act=list. reqIgnoreUser posts to the same script
	/// without an act field, sending ignoreId and set instead.
	/// </summary>
	public static new void reqIgnoreUserList (ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "ignore.php";
		WWWForm reqData = new WWWForm ();
		reqData.AddField("act", "list");
		shortRequest (reqUrl, reqData, okFunc, errorFunc);
	}


	public static new void reqUnblockUser (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "emailBlock.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("act", "delete");
		reqData.AddField("targetId", @params[0] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	public static new void reqIgnoreUser (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "ignore.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("ignoreId", @params[0] + string.Empty);
		reqData.AddField("set", @params[1] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	public static new void reqPopupMessage (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "broadcast.php";
		shortRequest(reqUrl, null, okFunc, errorFunc);
	}

	/// <summary>
	/// Reports a user: the target user id, the chat type and the chat id come from indexes 0 to 2.
	/// </summary>
	public static new void reqReportUser (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "reportUserComments.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("userId", @params[0] + string.Empty);
		reqData.AddField("ctype", @params[1] + string.Empty);
		reqData.AddField("chatId", @params[2] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
    
    /// <summary>
    /// Uses ToString on each element instead of concatenation. A null element at index 0, 1 or 2
    /// therefore throws NullReferenceException before any request is made.
    /// </summary>
    public static new void reqChangeAvatar(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{        
		string reqUrl = "changeportrait.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("type", @params[0].ToString());
		reqData.AddField("kid", @params[1].ToString());
		reqData.AddField("corder", @params[2].ToString());
		shortRequest(reqUrl, reqData, okFunc, errorFunc);    
	}
    
	/// <summary>
	/// Polls chat. It sends the channel type and id, then newest-message markers under the keys
	/// curNewest1, 2, 3 and 5 from indexes 2 to 5, then sid from index 6.
	/// </summary>
	public static new void reqGetChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "getChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("ctype", @params[0] + string.Empty);
		reqData.AddField("ctypeId", @params[1] + string.Empty);
		reqData.AddField("curNewest1", @params[2] + string.Empty);
		reqData.AddField("curNewest2", @params[3] + string.Empty);
		reqData.AddField("curNewest3", @params[4] + string.Empty);
		reqData.AddField("curNewest5", @params[5] + string.Empty);
		reqData.AddField("sid", @params[6] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Same avaChat.php script as reqAvaSendChat, with opt=get and the two newest-message markers
	/// from indexes 0 and 1.
	/// </summary>
	public static new void reqAvaGetChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "avaChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("opt", "get");
		reqData.AddField("curNewest1", @params[0] + string.Empty);
		reqData.AddField("curNewest2", @params[1] + string.Empty);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Delegates to the full overload with an empty additionalInfo.
	/// </summary>
	public static new void reqSendChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		reqSendChat(@params, okFunc, errorFunc, string.Empty);
	}
    
	/// <summary>
	/// params[1] selects the layout. A value of -3 sends comment, ctypeId, nm and sid from indexes
	/// 2 to 5 with no recipient. A value of -5 sends params[2] as name, and any other value is
	/// itself sent as the recipient. In both non -3 cases, comment, ctypeId, nm and sid come from
	/// indexes 3 to 6.
	/// </summary>
	public static new void reqSendChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc, string addition)
	{
		string reqUrl = "sendChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("ctype", (@params[0]).ToString());
		reqData.AddField("additionalInfo", addition);

		// The language comes from GetLanguageAb, not from the getGameLanguageAb used by most other
		// requests.
		reqData.AddField("lang", Datas.instance().GetLanguageAb());


		// Example: [t, -3, "hi", 7, "N", 9] sends comment=hi, ctypeId=7, nm=N and sid=9. [t, 55,
		// x, "hi", 7, "N", 9] sends recipient=55 and the same four values, each one slot later.
		if (KBN._Global.INT32 (@params [1]) == -3) 
		{
			reqData.AddField ("comment", (@params [2]).ToString ());
			reqData.AddField ("ctypeId", (@params [3]).ToString ());
			reqData.AddField ("nm", (@params [4]).ToString ());
			reqData.AddField ("sid", (@params [5]).ToString ());
		} 
		else 
		{
			if (KBN._Global.INT32 (@params [1]) == -5) 
				reqData.AddField ("name", (@params [2]).ToString ());
			else
				reqData.AddField ("recipient", (@params [1]).ToString ());
			reqData.AddField ("comment", (@params [3]).ToString ());
			reqData.AddField ("ctypeId", (@params [4]).ToString ());
			reqData.AddField ("nm", (@params [5]).ToString ());
			reqData.AddField ("sid", (@params [6]).ToString ());


			//是否自定义答案回调
			if (@params.length == 11) {
				// Only an array of exactly eleven elements carries this block: answertype,
				// requestName and difftime from indexes 7 to 9. Index 10 is sent as troopcount
				// when answertype is 0 and as rescount when it is 1; any other answertype drops
				// index 10.
				reqData.AddField ("answertype", (@params [7]).ToString ());
				reqData.AddField ("requestName", (@params [8]).ToString ());
				reqData.AddField ("difftime", (@params [9]).ToString ());
				if (KBN._Global.INT32 (@params [7]) == 0) {
					reqData.AddField ("troopcount", (@params [10]).ToString ());
				} else if (KBN._Global.INT32 (@params [7]) == 1) {
					reqData.AddField ("rescount", (@params [10]).ToString ());
				}
			}
		}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
    
	/// <summary>
	/// If params[1] is -3 the message is taken from index 2, otherwise from index 3. This is the
	/// same one-slot shift that reqSendChat uses.
	/// </summary>
	public static new void reqAvaSendChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc, string addition)
	{
		string reqUrl = "avaChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("opt", "send");
		reqData.AddField("chatType",(@params[0]).ToString());

		if (KBN._Global.INT32 (@params [1]) == -3) 
		{
			reqData.AddField ("msg", (@params [2]).ToString ());
		} 
		else 
		{
			reqData.AddField ("msg", (@params [3]).ToString ());
		}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// The action at index 0 selects the operation on maintenanceChat.php. This get variant also
	/// sends the static platformId, which reqSendMaintenanceChat does not.
	/// </summary>
	public static new void reqGetMaintenanceChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "maintenanceChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("action", (@params[0]).ToString());
		reqData.AddField("author", (@params[1]).ToString());
		reqData.AddField("serverId", (@params[2]).ToString());
		reqData.AddField("chatId", (@params[3]).ToString());
		reqData.AddField ("portraitname", (@params [4]).ToString ());
		reqData.AddField ("badge", (@params [5]).ToString ());
		reqData.AddField ("platformId", platformId);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Same maintenanceChat.php script and first three fields as the get variant. Index 3 carries
	/// the content to post, followed by the portrait name and badge.
	/// </summary>
	public static new void reqSendMaintenanceChat (UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "maintenanceChat.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("action", (@params[0]).ToString());
		reqData.AddField("author", (@params[1]).ToString());
		reqData.AddField("serverId", (@params[2]).ToString());
		reqData.AddField("content", (@params[3]).ToString());
		reqData.AddField("portraitname", (@params[4]).ToString ());
		reqData.AddField("badge", (@params[5]).ToString ());
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	/// <summary>
	/// Forwards every Hashtable entry as a form field named by its key's ToString. A null value
	/// throws on ToString. Field order follows Hashtable enumeration, not insertion order. The four
	/// privatechat.php methods share this body and differ only in the keys their callers put in the
	/// table.
	/// </summary>
	public static new void reqGetConversationDatas(System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "privatechat.php";
		WWWForm reqData = new WWWForm();
			foreach(System.Collections.DictionaryEntry de in @params)
			{
				reqData.AddField(de.Key.ToString(),de.Value.ToString());
			}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	public static new void reqDeleteConversationDatas(System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "privatechat.php";
		WWWForm reqData = new WWWForm();
		foreach(System.Collections.DictionaryEntry de in @params)
		{
			reqData.AddField(de.Key.ToString(),de.Value.ToString());
		}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	public static new void reqGetOne2OneChat (System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "privatechat.php";
		WWWForm reqData = new WWWForm();
		foreach(System.Collections.DictionaryEntry de in @params)
		{
			reqData.AddField(de.Key.ToString(),de.Value.ToString());
		}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	public static new void reqSendOne2OneChat (System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
	{	
		string reqUrl = "privatechat.php";
		WWWForm reqData = new WWWForm();
		foreach(System.Collections.DictionaryEntry de in @params)
		{
			reqData.AddField(de.Key.ToString(),de.Value.ToString());
		}
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
    
    /// <summary>
    /// quest.php with cid, rcid and qid from indexes 0 to 2, plus chrome from index 3.
    /// reqClaimLevelUp posts the same script without chrome.
    /// </summary>
    public static new void reqQuestRewards(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "quest.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("rcid", string.Empty + @params[1]);
        reqData.AddField("qid", string.Empty + @params[2]);
		reqData.AddField("chrome", @params[3] + string.Empty);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sets the tax rate for the city at index 0 to the rate given at index 1.
    /// </summary>
    public static new void reqChangeTaxModal(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "changeTax.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("rate", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Only the city id is sent; the levy request has no other fields.
    /// </summary>
    public static new void reqraiseGoldModal(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "levyGold.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Abandons a city: cid, x and y coordinates, and tile id come from indexes 0 to 3.
    /// </summary>
    public static new void reqCityActionAbandon(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "abandonCity.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("xCoord", string.Empty + @params[1]);
        reqData.AddField("yCoord", string.Empty + @params[2]);
        reqData.AddField("tid", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// reqIncreaseHappinessModal and reqChariotRaceModal post identical coliseumEvent.php forms.
    /// The eventid at index 1 selects which event runs.
    /// </summary>
    public static new void reqIncreaseHappinessModal(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "coliseumEvent.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("eventid", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Requests the wilds for the city given at index 0.
    /// </summary>
    public static new void reqCityWilds(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "getCityWilds.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    public static new void reqChariotRaceModal(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "coliseumEvent.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("eventid", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Changes the gate state of city params[0] to params[1].
    /// </summary>
    public static new void reqSanctuaryChange(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "gate.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("state", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The report ids for the two report groups are passed through as strings the caller has
    /// already prepared, in s0rids and s1rids.
    /// </summary>
    public static new void reqDeleteCheckedReports(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "deleteCheckedReports.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("s0rids", string.Empty + @params[0]);
        reqData.AddField("s1rids", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends mail: recipient, subject, message body and requestType come from indexes 0 to 3.
    /// </summary>
    public static new void reqSend(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "sendeEmail.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("emailTo", string.Empty + @params[0]);
        reqData.AddField("subject", string.Empty + @params[1]);
        reqData.AddField("message", string.Empty + @params[2]);
        reqData.AddField("requestType", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Lists a mailbox. requestType and boxType come from indexes 0 and 1, and the caller's max and
    /// min mail ids from indexes 2 and 3.
    /// </summary>
    public static new void reqNewShowList(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "getEmail.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("boxType", string.Empty + @params[1]);
        reqData.AddField("maxmailid", string.Empty + @params[2]);
        reqData.AddField("minmailid", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Deletion goes to getEmail.php with a fixed ACTION_ON_MESSAGES request and a delete action.
    /// reqAction sends the same request type to blockUser.php with the action chosen by params[0].
    /// </summary>
    public static new void reqDeleteMessage(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "getEmail.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", "ACTION_ON_MESSAGES");
        reqData.AddField("selectedAction", "delete");
        reqData.AddField("selectedMessageIds", string.Empty + @params[0]);
        reqData.AddField("boxType", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    public static new void reqAction(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "blockUser.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", "ACTION_ON_MESSAGES");
        reqData.AddField("selectedAction", string.Empty + @params[0]);
        reqData.AddField("selectedMessageIds", string.Empty + @params[1]);
        reqData.AddField("boxType", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends one user setting as an id/value pair of strings, unchanged.
    /// </summary>
    public new static void ChangeUserSetting(string SettingId, string Value, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "changeUserSettings.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("settingid", SettingId);
        reqData.AddField("settingvalue", Value);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends eight positional values, indexes 0 to 7, that describe the training entry being
    /// cancelled. reqRemoveFortifications uses the same shape with frt-prefixed names.
    /// </summary>
    public static new void reqRemoveTraining(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "cancelTraining.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("cityId", string.Empty + @params[1]);
        reqData.AddField("typetrn", string.Empty + @params[2]);
        reqData.AddField("numtrptrn", string.Empty + @params[3]);
        reqData.AddField("trnETA", string.Empty + @params[4]);
        reqData.AddField("trnTmp", string.Empty + @params[5]);
        reqData.AddField("trnNeeded", string.Empty + @params[6]);
        reqData.AddField("trainingId", string.Empty + @params[7]);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same quest.php request as reqQuestRewards without the chrome field, so only three elements
    /// are read.
    /// </summary>
    public static new void reqClaimLevelUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "quest.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("rcid", string.Empty + @params[1]);
        reqData.AddField("qid", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Trains defenses: cid, type, quantity, the item list and fid come from indexes 0 to 4.
    /// </summary>
    public static new void reqTrainDefense(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "fortify.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("type", string.Empty + @params[1]);
        reqData.AddField("quant", string.Empty + @params[2]);
        reqData.AddField("items", string.Empty + @params[3]);
        reqData.AddField("fid", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Eight positional values, indexes 0 to 7, describe the fortification entry being cancelled.
    /// frtid comes last.
    /// </summary>
    public static new void reqRemoveFortifications(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "cancelFortifications.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("cityId", string.Empty + @params[1]);
        reqData.AddField("typefrt", string.Empty + @params[2]);
        reqData.AddField("numtrpfrt", string.Empty + @params[3]);
        reqData.AddField("frtETA", string.Empty + @params[4]);
        reqData.AddField("frtTmp", string.Empty + @params[5]);
        reqData.AddField("frtNeeded", string.Empty + @params[6]);
        reqData.AddField("frtid", string.Empty + @params[7]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Views the tile whose id is at index 0.
    /// </summary>
    public static new void reqWildernessView(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "viewTile.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("tid", string.Empty + @params[0]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Abandons a wilderness tile: tid, x, y and the owning city id come from indexes 0 to 3.
    /// </summary>
    public static new void reqWildernessAbandon(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "abandonWilderness.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("tid", string.Empty + @params[0]);
        reqData.AddField("x", string.Empty + @params[1]);
        reqData.AddField("y", string.Empty + @params[2]);
        reqData.AddField("cid", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends an empty form; the request carries no parameters.
    /// </summary>
    public static new void reqGameCenterLeaderBoardData(ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "getGCLeaderboard.php";
        WWWForm reqData = new WWWForm();

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// keyword (index 2) is added only when action is not 1, but type and date are always read from
    /// indexes 3 and 4. The array therefore needs five elements in every case; with action 1, index
    /// 2 is simply skipped.
    /// </summary>
    public static new void reqLeaderboardInfo(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "getLeaderboard.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("action", string.Empty + @params[0]);
        reqData.AddField("page", string.Empty + @params[1]);
        if (KBN._Global.INT32(@params[0]) != 1)
            reqData.AddField("keyword", string.Empty + @params[2]);
        reqData.AddField("type", string.Empty + @params[3]);
        reqData.AddField("date", string.Empty + @params[4]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// tileBookmark.php handles set, list and delete. requestType at index 0 selects which one, and
    /// the remaining indexes differ per method: here tileId, bookmarkName and type come from 1 to
    /// 3.
    /// </summary>
    public static new void reqSetBookmarkLocation(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "tileBookmark.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("tileId", string.Empty + @params[1]);
        reqData.AddField("bookmarkName", string.Empty + @params[2]);
        reqData.AddField("type", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The list variant reads only the requestType at index 0.
    /// </summary>
    public static new void reqBookmarkInfo(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "tileBookmark.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// The delete variant reads requestType and bookmarkId from indexes 0 and 1.
    /// </summary>
    public static new void reqDelBookmark(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "tileBookmark.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("requestType", string.Empty + @params[0]);
        reqData.AddField("bookmarkId", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Boost and level-up post to different scripts with the same iid, cid, kid, g layout at
    /// indexes 0 to 3.
    /// </summary>
    public static new void reqGeneralExpBoost(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        var reqUrl = "experienceKnight.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("iid", string.Empty + @params[0]);
        reqData.AddField("cid", string.Empty + @params[1]);
        reqData.AddField("kid", string.Empty + @params[2]);
        reqData.AddField("g", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Same layout as reqGeneralExpBoost, posted to the level-up script.
    /// </summary>
    public static new void reqGeneralExpLevelUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        var reqUrl = "experienceKnightLevel.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("iid", string.Empty + @params[0]);
        reqData.AddField("cid", string.Empty + @params[1]);
        reqData.AddField("kid", string.Empty + @params[2]);
        reqData.AddField("g", string.Empty + @params[3]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Assigns a knight: cid, kid and pos come from indexes 0 to 2.
    /// </summary>
    public static new void reqGeneralAssignJob(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "assignknight.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("kid", string.Empty + @params[1]);
        reqData.AddField("pos", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Unassigning puts kid before cid in the array, the reverse of reqGeneralAssignJob.
    /// </summary>
    public static new void reqUnassignKnight(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "unassignKnight.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("kid", string.Empty + @params[0]);
        reqData.AddField("cid", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends the advanced flag, the nine-play flag and the advanced gamble amount from indexes 0 to
    /// 2.
    /// </summary>
    public static new void reqChooseMmbCard(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "magicalboxPick.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("advanced", string.Empty + @params[0]);
        reqData.AddField("isNinePlay", string.Empty + @params[1]);
        reqData.AddField("advancedGambleAmount", string.Empty + @params[2]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Splits a dictionary-like object. Keys starting with "h" are hero entries: the rest of the
    /// key is appended to userHeroIds followed by a comma. Every other key becomes its own field.
    /// Example: {cid:"5", h12:…, h7:…} sends cid=5 and userHeroIds "12,7," or "7,12," depending on
    /// enumeration order. With no hero keys, userHeroIds is empty.
    /// </summary>
    public static new void reqExecuteMarch(object reqVAR, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "march.php";
        WWWForm reqData = new WWWForm();
        string userHeroIds = string.Empty;
        foreach (System.Collections.DictionaryEntry keyValue in (System.Collections.IEnumerable)reqVAR)
        {
            // Keys must be non-empty strings. A non-string key becomes null through "as string"
            // and Substring then throws, and an empty key throws ArgumentOutOfRangeException.
            // Values that are not strings become null through "as string".
            if ((keyValue.Key as string).Substring(0, 1) != "h")
            {
                reqData.AddField(keyValue.Key as string, keyValue.Value as string);
            }
            else
            {
                userHeroIds += (keyValue.Key as string).Substring(1) + ",";
            }
        }

        reqData.AddField("userHeroIds", userHeroIds);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// The unboxing cast requires params[0] to hold a boxed int. A boxed long, double or string
    /// throws InvalidCastException, unlike the string concatenation used by the neighbouring
    /// methods.
    /// </summary>
    public static new void reqUseHide(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "antiscouting.php";
        WWWForm reqData = new WWWForm();
        int id = (int) @params[0];
        reqData.AddField("cid", id);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Scouting reads seven values: cid, target x and y, the instant flag, the item-use flag, gems
    /// and the item list.
    /// </summary>
    public static new void reqScout(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "scouting.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("txcoord", string.Empty + @params[1]);
        reqData.AddField("tycoord", string.Empty + @params[2]);
        reqData.AddField("instant", string.Empty + @params[3]);
        reqData.AddField("useitem", string.Empty + @params[4]);
        reqData.AddField("gems", string.Empty + @params[5]);
        reqData.AddField("ilist", string.Empty + @params[6]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Recalls defending troops using the city at index 0 and the march at index 1.
    /// </summary>
    public static new void reqUndefend(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "undefend.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", string.Empty + @params[0]);
        reqData.AddField("mid", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Copies every entry of a dictionary-like object into the form. Each enumerated item must be a
    /// DictionaryEntry, so a plain list throws InvalidCastException inside the loop.
    /// </summary>
    public static new void reqSurvey(object reqVAR, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "survey.php";
        WWWForm reqData = new WWWForm();
        foreach (System.Collections.DictionaryEntry keyValue in (System.Collections.IEnumerable)reqVAR)
        {
            reqData.AddField(keyValue.Key as string, keyValue.Value as string);
        }

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same copying loop as reqSurvey, posted to the treasureChest.php script that
    /// reqOpenTreasureChest also uses.
    /// </summary>
    public static new void reqOpenSurveyReward(object reqVAR, ICallable okFunc, ICallable errorFunc) 
    {        
        string reqUrl = "treasureChest.php";
        WWWForm reqData = new WWWForm();
        foreach (System.Collections.DictionaryEntry keyValue in (System.Collections.IEnumerable)reqVAR)
        {
            reqData.AddField(keyValue.Key as string, keyValue.Value as string);
        }

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Same copying loop as reqSurvey, posted to cancelsurvey.php.
    /// </summary>
    public static new void reqCancelSurvey(object reqVAR, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "cancelsurvey.php";
        WWWForm reqData = new WWWForm();
        foreach (System.Collections.DictionaryEntry keyValue in (System.Collections.IEnumerable)reqVAR)
        {
            reqData.AddField(keyValue.Key as string, keyValue.Value as string);
        }

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Fetches the march given by the id at index 0.
    /// </summary>
    public static new void reqFetchMarch(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {
        string reqUrl = "fetchMarch.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("rid", string.Empty + @params[0]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// blocks and changed are sent as strings the caller has already formatted.
    /// </summary>
    public static new void fetchMapTilesForPlayer(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "fetchMapTilesForPlayer.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("blocks", string.Empty + @params[0]);
        reqData.AddField("changed", string.Empty + @params[1]);

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Asks payments.php for type=payouts, identifying the device with the same identifier set and
    /// limit_ad rule as getSeed.
    /// </summary>
    public static new void reqPaymentList(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {        
        string reqUrl = "payments.php";
        WWWForm reqData = new WWWForm();
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);
        	reqData.AddField("limit_ad", (deviceInfo.LimitAdTracking == "false")
		                             		? 0
		                                    : 1);
        reqData.AddField("openUDID", deviceInfo.OpenUDID);
        reqData.AddField("type", "payouts");

        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same script with type=orders and no device fields.
    /// </summary>
    public static new void reqAmazonOrderList(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc) 
    {        
        string reqUrl = "payments.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", "orders");
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Uses the shorter shortRequest overload; the three-argument form below forwards
    /// forceNoConnectMenu.
    /// </summary>
    public static new void GetInventoryList(ICallable okFunc, ICallable errorFunc)
    {        
		string reqUrl = "showShop.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);    
	}
    
    public static new void GetInventoryList(ICallable okFunc, ICallable errorFunc,bool forceNoConnectMenu)
    {        
		string reqUrl = "showShop.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc, forceNoConnectMenu);    
	}
    
    /// <summary>
    /// Buys buyCnt units of item id in one batch call.
    /// </summary>
    public static new void BuyInventory(int id, int buyCnt, ICallable okFunc, ICallable errorFunc)
    {        
		string reqUrl = "buyItemBatch.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("iid", id);
		reqData.AddField("buyitemamount",buyCnt);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);    
	}

    /// <summary>
    /// Requests a refreshed seed; forceUpdate is sent as 1 or 0. The four max ids come from the
    /// Message statistics when they exist; before that, all four are sent as 0.
    /// </summary>
    public static new void UpdateSeed(bool forceUpdate, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "updateSeed.php";
        var reqLang = Datas.instance().getGameLanguageAb().ToString();
        WWWForm reqData = new WWWForm();
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);
        	reqData.AddField("limit_ad", (deviceInfo.LimitAdTracking == "false")
		                             		? 0
		                                    : 1);
        reqData.AddField("openUDID", deviceInfo.OpenUDID);
        reqData.AddField("forceUpdate", (forceUpdate ? 1 : 0));
        if (Message.getInstance().MessageStatistics != null)
        {
            reqData.AddField("maxInboxId", Message.getInstance().MessageStatistics.InboxMaxId);
            reqData.AddField("maxReportId", Message.getInstance().MessageStatistics.ReportMaxId);
            reqData.AddField("maxAVAReportId", Message.getInstance().MessageStatistics.AvaReportMaxId);
            reqData.AddField("maxSendId", Message.getInstance().MessageStatistics.OutboxMaxId);
        }
        else
        {
            reqData.AddField("maxInboxId", 0);
            reqData.AddField("maxReportId", 0);
            reqData.AddField("maxAVAReportId", 0);
            reqData.AddField("maxSendId", 0);
        }
        reqData.AddField("lang",reqLang);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Besides item, city and count, sends the current user id read from GameMain at call time.
    /// </summary>
    public static new void UseResourceItem(int itemId, int itemCnt, int cityId, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "resourceCrate.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);
        form.AddField("cnt", itemCnt);
        form.AddField("userid", GameMain.instance().getUserId());
        
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// A count of exactly 1 uses addTroops.php without a count field. Any other count, including 0
    /// or a negative value, goes to the batch script with itemcount. For example, 1 goes to
    /// addTroops.php and 5 goes to addTroopsBatchItem.php with itemcount=5.
    /// </summary>
    public static new void UseTroopItem(int itemId, int cityId, int itemCnt, ICallable okFunc, ICallable errorFunc)
    {        
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);
        string reqUrl = null;
        if (itemCnt == 1)
            reqUrl = "addTroops.php";
        else
        {
            reqUrl = "addTroopsBatchItem.php";
            form.AddField("itemcount", itemCnt);
        }

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Item and city id only; the VIP effect is applied by the script.
    /// </summary>
    public static new void UseVipItem(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "useVipItem.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Applies a production boost item to the given city.
    /// </summary>
    public static new void BoostProduction(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "boostProduction.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Applies a combat boost item to the given city.
    /// </summary>
    public static new void BoostCombat(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "boostCombat.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Carries no city id, only the item.
    /// </summary>
    public static new void BoostCollectCarmot(int itemId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "boostCollectCarmot.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Item and city id, posted to the volunteee.php script.
    /// </summary>
    public static new void Volunteer(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "volunteee.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// The item key here is itemid, not the iid used by the other item methods.
    /// </summary>
    public static new void FertilizePeople(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {
	    string reqUrl = "fertilizePeople.php";
        WWWForm form = new WWWForm();
        form.AddField("itemid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Uses an item to add gems, with the same iid and cid pair as the other item methods.
    /// </summary>
    public static new void UseItem2AddGems(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "depositGems.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends only the city id; no item is named.
    /// </summary>
    public static new void Hypnotize(int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "hypnotize.php";
        WWWForm form = new WWWForm();
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// The key is itemId rather than iid.
    /// </summary>
    public static new void UseSRMap(int itemId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "useSRMap.php";
        WWWForm form = new WWWForm();
        form.AddField("itemId", itemId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// medals.php with a fixed requestType of DRAW_ITEM.
    /// </summary>
    public static new void UseRandomChest(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "medals.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);
        form.AddField("requestType", "DRAW_ITEM");
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// This overload sends the count as boxnum. The two-argument overload below omits boxnum.
    /// </summary>
    public static new void UseItemChest(int itemId, int itemCnt, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "itemChest.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("boxnum", itemCnt);
        form.AddField("userid", GameMain.instance().getUserId());
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    public static new void UseItemChest(int itemId,ICallable okFunc,ICallable errorFunc)
    {        
        string reqUrl = "itemChest.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("userid", GameMain.instance().getUserId());
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends only the item id.
    /// </summary>
    public static new void UsePeaceDove(int itemId, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "doveOut.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// The new display name is sent as given, together with the item and city that authorise the
    /// change.
    /// </summary>
    public static new void ChangeName(int itemId, int cityId, string newName, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "changename.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);
        form.AddField("displayname", newName);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends an empty form to list this account's servers.
    /// </summary>
    public static new void GetWorldsInfo(ICallable okFunc, ICallable errorFunc)
    {        
		string reqUrl = "myServers.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);    
	}
    

	/// <summary>
	/// Sends an empty form to worlds.php.
	/// </summary>
	public static new void GetNewWorld(ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "worlds.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
    
	/// <summary>
	/// relocate.php with explicit coordinates. RadomRelocate posts the same script with pid in
	/// place of the coordinates.
	/// </summary>
	public static new void Relocate(int itemId, int cid, int xcoord, int ycoord, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "relocate.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cid);
        form.AddField("xcoord", xcoord);
        form.AddField("ycoord", ycoord);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    public static new void RadomRelocate(int itemId, int cid, int pid, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "relocate.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cid);
        form.AddField("pid", pid);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// The new city name is sent as given, with the item and city id.
    /// </summary>
    public static new void RnameCity(int itemId, int cid, string cityname, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "changeCityName.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cid);
        form.AddField("cityname", cityname);
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }
    
    /// <summary>
    /// noConnectMenu is forwarded to shortRequest's five-argument overload.
    /// </summary>
    public static new void GetAllianceInfo(int allianceId, ICallable okFunc, ICallable errorFunc, bool noConnectMenu)
    {        
        string reqUrl = "getAllianceInfo.php";
        WWWForm form = new WWWForm();
        form.AddField("allianceId", allianceId);
        shortRequest(reqUrl, form, okFunc, errorFunc,
            noConnectMenu);
    }

    /// <summary>
    /// The description type is sent under the key strtype. There is no error callback; null is
    /// passed in its place.
    /// </summary>
    public static new void UpdateAllianceDes(int allianceId, int descType, string des, ICallable okFunc)
    {        
        string reqUrl = "changeAllianceDescription.php";
        WWWForm form = new WWWForm();
        form.AddField("allianceId", allianceId);
        form.AddField("description", des);
        form.AddField("strtype", descType);
        shortRequest(reqUrl, form, okFunc, null);
    }

    /// <summary>
    /// Account creation on the world-less privetorId.php address with act=signup. Unlike Login and
    /// ResetPassword it sends no udid; only Android adds adid.
    /// </summary>
    public static new void Register(string email, string password, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = null;
        var subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        var mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain +
                 "ajax/privetorId.php";
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();

        WWWForm reqData = new WWWForm();

        reqData.AddField("act", "signup");
        reqData.AddField("email", email);
        reqData.AddField("password", password);
        reqData.AddField("m_iso", deviceInfo.osName);
        reqData.AddField("m_osVer", deviceInfo.osVersion);
        reqData.AddField("m_manufacturer", deviceInfo.manufactor);
        reqData.AddField("m_model", deviceInfo.model);
        reqData.AddField("m_language", deviceInfo.systemLanguage);


        if (Application.platform == RuntimePlatform.Android)
            reqData.AddField("adid", deviceInfo.ADID);

        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Same address and device fields as Register with act=login. It also sends the udid.
    /// </summary>
    public static new void Login(string email, string password, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = null;
        var subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        var mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain + "ajax/privetorId.php";

        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();

        KBN._Global.Log
        ("[UnityNet.Login  udid : "
         + deviceInfo.udid
         + " osName : "
         + deviceInfo.osName
         + " osVersion : "
         + deviceInfo.osVersion
         + " manufactor : "
         + deviceInfo.manufactor
         + " model : "
         + deviceInfo.model
         + " systemLanguage : "
         + deviceInfo.systemLanguage
         + " ADID : "
         + deviceInfo.ADID
         + " email : "
         + email);

        WWWForm reqData = new WWWForm();

        reqData.AddField("act", "login");
        reqData.AddField("email", email);
        reqData.AddField("password", password);
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("m_iso", deviceInfo.osName);
        reqData.AddField("m_osVer", deviceInfo.osVersion);
        reqData.AddField("m_manufacturer", deviceInfo.manufactor);
        reqData.AddField("m_model", deviceInfo.model);
        reqData.AddField("m_language", deviceInfo.systemLanguage);

        if (Application.platform == RuntimePlatform.Android)
            reqData.AddField("adid", deviceInfo.ADID);

        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// act=resetpwd sends only the email and device fields, without a password.
    /// </summary>
    public static new void ResetPassword(string email, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = null;
        string subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        string mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain + "ajax/privetorId.php";

        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();

        WWWForm reqData = new WWWForm();

        reqData.AddField("act", "resetpwd");
        reqData.AddField("email", email);
        reqData.AddField("udid", deviceInfo.udid);
        reqData.AddField("m_iso", deviceInfo.osName);
        reqData.AddField("m_osVer", deviceInfo.osVersion);
        reqData.AddField("m_manufacturer", deviceInfo.manufactor);
        reqData.AddField("m_model", deviceInfo.model);
        reqData.AddField("m_language", deviceInfo.systemLanguage);

        if (Application.platform == RuntimePlatform.Android)
            reqData.AddField("adid", deviceInfo.ADID);

        baseRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// os is sent as osName and osVersion joined by a hyphen. wifi uses the same reachability test
    /// as signup.
    /// </summary>
    public static new void GetHelp(int type, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "help.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", type);
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("device", deviceInfo.model);
        reqData.AddField("os", deviceInfo.osName + "-" + deviceInfo.osVersion);
        reqData.AddField("wifi",
            iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork
                ? 1
                : 0);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Tracking type 1500. subType is omitted when subtype is -1. The gem and dollar figures are
    /// added only when params holds exactly four elements; a null array or any other length sends
    /// just type and pos.
    /// </summary>
    public static new void SendDirectPaymentBI(int pos, int subtype, UnityScript.Lang.Array @params)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1500);
        reqData.AddField("pos", pos + string.Empty);
        if (subtype != -1)
        {
            reqData.AddField("subType", subtype + string.Empty);
        }

        if (@params != null && @params.length == 4)
        {
            reqData.AddField("oldGems", @params[0] + string.Empty);
            reqData.AddField("spendGems", @params[1] + string.Empty);
            reqData.AddField("spendDollars", @params[2] + string.Empty);
            reqData.AddField("directbuyflag", @params[3] + string.Empty);
        }

        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Tracking type 400 with the position as an integer field.
    /// </summary>
    public static new void SendPaymentBI(int pos)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 400);
        reqData.AddField("pos", pos);
        shortRequest(reqUrl, reqData, null, null);
    }
    
	/// <summary>
	/// Like signup, builds the absolute address on the selected server and uses baseRequest, so it
	/// works before setWorldId. Both callbacks are null.
	/// </summary>
	public static new void SendPreLoadBI(int type, int firstTimeUser, int step, int slice)
    {
        string reqUrl = null;
        var subDomain = (debugServers[selectedServer] as Hashtable)["subDomain"] as string;
        var mainDomain = (debugServers[selectedServer] as Hashtable)["mainDomain"] as string;
        reqUrl = subDomain + mainDomain + "ajax/preLoading.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", type);
        reqData.AddField("firstTimeUser", firstTimeUser);
        reqData.AddField("step", step);
        reqData.AddField("slice", slice);
        baseRequest(reqUrl, reqData, null, null); 
    }

    /// <summary>
    /// Type 1401, with enterType as mainClass and the string bi as subClass. SendTypedBIInternal
    /// sends the same shape for integer bi values and a caller-chosen type.
    /// </summary>
    public static new void SendPushBI(string bi, int enterType)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1401);
        reqData.AddField("mainClass", enterType);
        reqData.AddField("subClass", bi);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Shared body for SendPrivetorBI (type 1400) and SendNoticeBI (type 1402). It is
    /// fire-and-forget.
    /// </summary>
    private static void SendTypedBIInternal(int biType, int bi, int enterType)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", biType);
        reqData.AddField("mainClass", enterType);
        reqData.AddField("subClass", bi);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Tracking type 1800, with the status converted to a string.
    /// </summary>
    public static new void SendQuestBalloonStatusBI(int status)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1800);
        reqData.AddField("status", status + string.Empty);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Tracking type 1801, with the quest id converted to a string.
    /// </summary>
    public static new void SendQuestCompleteBI(int questId)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1801);
        reqData.AddField("questid", questId + string.Empty);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// Tracking type 1600. SendRaterOpenBI uses 1601 and has no action field.
    /// </summary>
    public static new void SendRaterBI(string action, string id, string place)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1600);
        reqData.AddField("action", action);
        reqData.AddField("id", id);
        reqData.AddField("place", place);
        shortRequest(reqUrl, reqData, null, null);
    }

    public static new void SendRaterOpenBI(string id, string place)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1601);
        reqData.AddField("id", id);
        reqData.AddField("place", place);
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// subType is 1 for a COLD start and 2 for any other mode. Times use the custom format ".0",
    /// which keeps one decimal and drops a zero integer part: 12.34 becomes "12.3" and 0.5 becomes
    /// ".5".
    /// </summary>
    public static new void SendLoadingTimeBI(KBN.LoadingTimeTracker.StartMode startMode, float fullTime,
        float afterConnectTime, bool interrupted, bool hasPaused)
    {        
        var reqUrl = "tracking.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 1700);
        int subType = (startMode == KBN.LoadingTimeTracker.StartMode.COLD) ? 1 : 2;
        reqData.AddField("subType", subType);
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        reqData.AddField("device", deviceInfo.model);
        reqData.AddField("manufactor", deviceInfo.manufactor);
        // firstTimeLoading is 0 only when the FTE manager exists and reports a completed FTE. In
        // every other case, including a missing manager, it is 1.
        reqData.AddField("firstTimeLoading", (FTEMgr.getInstance() != null && FTEMgr.isCurrentCompleteFTE()) ? 0 : 1);
        reqData.AddField("osName", deviceInfo.osName);
        reqData.AddField("osVersion", deviceInfo.osVersion);
        reqData.AddField("interrupted", (!interrupted) ? "0" : "1");
        reqData.AddField("paused", (!hasPaused) ? "0" : "1");
        reqData.AddField("fullTime", fullTime.ToString(".0"));
        reqData.AddField("afterConnectTime", afterConnectTime.ToString(".0"));
        shortRequest(reqUrl, reqData, null, null);
    }

    /// <summary>
    /// The arguments swap roles on the way in: subPosition becomes subClass and position becomes
    /// mainClass.
    /// </summary>
    public static new void SendPrivetorBI(int position, int subPosition)
    {
        SendTypedBIInternal(1400, subPosition, position);
    }

    /// <summary>
    /// Always reports enterType 1 as mainClass.
    /// </summary>
    public static new void SendNoticeBI(int bi)
    {
        const int enterType = 1;
        SendTypedBIInternal(1402, bi, enterType);
    }
    
    /// <summary>
    /// getUserGeneralInfo.php and getUserInformation.php take the same uid and noConnectMenu
    /// arguments; only the script differs.
    /// </summary>
    public static new void GetUserInfo(int userId, ICallable okFunc, ICallable errorFunc, bool noConnectMenu)
    {        
        string reqUrl = "getUserGeneralInfo.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("uid", userId);
        shortRequest(reqUrl, reqData, okFunc, errorFunc,
            noConnectMenu);
    }
    
    public static new void GetUserInformation(int userId, ICallable okFunc, ICallable errorFunc, bool noConnectMenu)
    {        
        string reqUrl = "getUserInformation.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("uid", userId);
        shortRequest(reqUrl, reqData, okFunc, errorFunc, noConnectMenu);
    }

    /// <summary>
    /// The callbacks are typed object rather than ICallable and are passed on unchanged.
    /// </summary>
    public static new void GetIgnoredUsers(object okFunc, object errorFunc)
    {        
        string reqUrl = "getUserIgnore.php";
        WWWForm reqData = new WWWForm();
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// The token starts as the stored KMP_DEVICE_TOKEN. On Android it is replaced by the native
    /// registration id and global_set is 15. On iPhone the preference is read and then deleted with
    /// global_set 1, so a second call sends an empty string until it is written again. Other
    /// platforms keep the stored value and send 0.
    /// </summary>
    public static new void SendPushToKen(ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "pushNotification.php";
        WWWForm reqData = new WWWForm();
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        string keyToken = PlayerPrefs.GetString("KMP_DEVICE_TOKEN");
        int global_set;
        global_set = 0;

        if (Application.platform == RuntimePlatform.Android)
        {
            keyToken = NativeCaller.GetGCMRegistrationId();
            global_set = 15;

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            keyToken = PlayerPrefs.GetString("KMP_DEVICE_TOKEN");
            PlayerPrefs.DeleteKey("KMP_DEVICE_TOKEN");

            global_set = 1;
        }

        reqData.AddField("token", keyToken);
        reqData.AddField("global_set", global_set);
        reqData.AddField("m_deviceIFA", deviceInfo.IFA);
        reqData.AddField("m_deviceIFV", deviceInfo.IFV);

        // updateLimitedTracking runs before the LIMITADTRACKING preference is read, so the value
        // sent reflects that update. A missing preference defaults to "false", which gives
        // limit_ad 0.
        Datas.instance().updateLimitedTracking();
        var limit = PlayerPrefs.GetString("LIMITADTRACKING", "false");
        reqData.AddField("limit_ad", limit=="false" ? 0 : 1);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
        KBN._Global.Log
            ("UnityNet.SendPushToKen   token : " + keyToken + " global_set : " + global_set);
    }

    /// <summary>
    /// Posts only the three content switches to the same pushNotification.php script that
    /// SendPushToKen uses.
    /// </summary>
    public static new void UpdateContentPushSetting(int city_set, int march_set, int mail_set, ICallable okFunc,
        ICallable errorFunc)
    {        
        var reqUrl = "pushNotification.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("city_set", city_set);
        reqData.AddField("march_set", march_set);
        reqData.AddField("mail_set", mail_set);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Builds a city with the tid.
    /// </summary>
    /// <param name="cityId">City identifier.</param>
    /// <param name="tid">Tid.</param>
    public static new void BuildCity(int cityId, int tid, string cityName, int cityType, ICallable okFunc, ICallable errorFunc)
    {        
        // The city name and type are sent as given; nothing is checked here before the request.
        var reqUrl = "buildCity.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", cityId);
        reqData.AddField("tid", tid);
        reqData.AddField("cname", cityName);
        reqData.AddField("cityType", cityType);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
	/// <summary>
	/// The version comes from a preference key that includes the world id, defaulting to "0" when
	/// nothing has been saved for this world. A first request for each world therefore sends 0.
	/// </summary>
	public static new void ReqMystryChestConfig(ICallable okFunc, ICallable errorFunc)
	{        
		string reqUrl = "getMysteryChestList.php";
		string lang = Datas.instance().getGameLanguageAb();

		WWWForm reqData = new WWWForm();
		reqData.AddField("lang", lang);
        reqData.AddField("version", PlayerPrefs.GetString("MystryChestData_version_" + KBN.Datas.singleton.worldid(), "0"));

		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	
	/// <summary>
	/// Claims an event reward of type artifact; the artifact id is sent as eventId.
	/// </summary>
	public static new void ClaimArtifact(int artifactId, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "claimEventReward.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("type", "artifact");
		reqData.AddField("eventId", artifactId);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	
	/// <summary>
	/// Forwards the signed purchase data and signature to payments.php with type=verifyresponse.
	/// Price details are added when the payout is known locally.
	/// </summary>
	public static new void GooglePlayBuyProduct(string signedData, string signature, string trkid, string payoutid, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "payments.php";   
		WWWForm reqData = new WWWForm();
		reqData.AddField("type", "verifyresponse");
		reqData.AddField("response-data", signedData);
		reqData.AddField("response-signature", signature); 
		reqData.AddField("externalTrkid", trkid);
		reqData.AddField("payoutid", payoutid);
		// The order is looked up by payoutid parsed through INT32. When no local entry exists,
		// cents and currency are omitted and only a log line records the miss.
		KBN.Payment.PaymentElement info = Payment.instance().GetOrderInfo(KBN._Global.INT32(payoutid));
		if(info != null)
		{
			string iosCentsString = null;
			// cents is the price multiplied by 100. On Android the price comes from NativeCaller
			// per payout id; elsewhere it comes from the stored info.cents text. For example, a
			// price of 2.5 gives "250".
			if( Application.platform == RuntimePlatform.Android )
			{
				double cents = NativeCaller.GetCents(payoutid);
				cents *= 100; 
				iosCentsString = cents.ToString();
			}
			else
			{
				float cents = KBN._Global.FLOAT(info.cents);
				cents *= 100; 
				iosCentsString = cents.ToString();
			}
			reqData.AddField("cents", iosCentsString);
			reqData.AddField("currency", info.currencyCode);
			KBN._Global.Log("payment cents : "+info.cents + "");
			KBN._Global.Log("payment currency : "+info.currencyCode + "");
		}
		else
		{
			KBN._Global.Log("UnityNet GooglePlayBuyProduct : No payment in paymentlists  : " + payoutid);	
		}
		// offerId carries the current offer id while a buy-offer flow is active, and -2 otherwise.
		if(Payment.instance().IsBuyOffer())
		{
			int offerId = Payment.instance().GetPaymentOfferID();
			reqData.AddField("offerId", offerId);
		}
		else
		{
			reqData.AddField("offerId", -2);
		}
		KBN._Global.Log("payment trkid : "+trkid + "");
		KBN._Global.Log("payment payoutid : "+payoutid + "");
		shortRequest(reqUrl, reqData, okFunc, errorFunc); 
	}

    /// <summary>
    /// The caller builds the whole form; this method only chooses payments.php.
    /// </summary>
    public static new void AmazonVerifyProduct(WWWForm form, ICallable okFunc, ICallable errorFunc)
    {        
        string reqUrl = "payments.php";
        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Slot event request: type=slot with the caller's event id.
    /// </summary>
    public static new void SlotRequest(string eventid, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "eventcenter.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", "slot");
        reqData.AddField("eventId", eventid);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
	
	/// <summary>
	/// res[0] is sent as gold and each later element i as r{i}; for example, {100, 20, 30} sends
	/// gold=100, r1=20 and r2=30. Each long is cast to int, so amounts are expected to fit in int.
	/// An empty array throws IndexOutOfRangeException on res[0].
	/// </summary>
	public static new void AllianceResourceRequest(int cityid, long[] res, ICallable okFunc)
	{
		var reqUrl = "allianceRequest.php";
		var data = new WWWForm();
		data.AddField("action", "sent");
		data.AddField("fromCityId", cityid);
		data.AddField("requestType", "1");
		data.AddField("gold", (int)res[0]);
		for(var i = 1; i < res.Length; i++)
		{
			data.AddField("r"+i, (int)res[i]);
		}
		shortRequest(reqUrl, data, okFunc, null);
	}

	/// <summary>
	/// requestType "0" marks a reinforcement request; there are no amounts, only the source city.
	/// </summary>
	public static new void AllianceReinforceRequest(int cityid, ICallable okFunc)
	{
		var reqUrl = "allianceRequest.php";
		var data = new WWWForm();
		data.AddField("action", "sent");
		data.AddField("fromCityId", cityid);
		data.AddField("requestType", "0");
		shortRequest(reqUrl, data, okFunc, null);
	}
	
	/// <summary>
	/// requestType "2" marks a march speed-up request and adds the march id.
	/// </summary>
	public static new void AllianceWorldMapSpeedUpRequest(int cityID, int marchID, ICallable okFunc)
	{
		string reqUrl = "allianceRequest.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("action", "sent");
		reqData.AddField("requestType", "2");
		reqData.AddField("fromCityId", cityID);
		reqData.AddField("marchId", marchID);
		shortRequest(reqUrl, reqData, okFunc, null);    
	}

    /// <summary>
    /// A null knight returns before any request, so neither callback runs. Each Arms slot i is sent
    /// as p{i+1}: an empty slot as "0", otherwise the gear's PlayerID. For example, slots [g, null,
    /// h] send p1, p2=0 and p3.
    /// </summary>
    public static new void KnightGearSave(Knight knight,ICallable okFunc,ICallable errFunc)
    {
        var reqUrl = "knightGearSave.php";
        WWWForm reqData = new WWWForm();
        if(knight == null)
            return;
        reqData.AddField("knight",knight.KnightID);
        for(int i=0;i<knight.Arms.Length;++i)
        {
            if( knight.Arms[i] == null )
                reqData.AddField("p"+(i+1),"0");
            else
                reqData.AddField("p"+(i+1),knight.Arms[i].PlayerID);
        }
        shortRequest(reqUrl, reqData, okFunc, errFunc);
    }
    
    /// <summary>
    /// Sends an empty form with no error callback.
    /// </summary>
    public static new void knightGearList(ICallable okFunc)
	{        
        string reqUrl = "knightGears.php";
        WWWForm reqData = new WWWForm();
        shortRequest(reqUrl, reqData, okFunc, null);    
    }
    
    /// <summary>
    /// Private helper that turns each Hashtable entry into a string field, in Hashtable enumeration
    /// order, then posts it. A null value throws on ToString.
    /// </summary>
    private static new void shortRequestByHashtable(string url, System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
    {
        WWWForm reqData = new WWWForm();
        foreach(System.Collections.DictionaryEntry de in @params)
        {
            reqData.AddField(de.Key.ToString(),de.Value.ToString());
        }
        shortRequest(url, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Delegates to shortRequestByHashtable, so the caller's table defines every field.
    /// </summary>
    public static new void ReqGearLockEquip(System.Collections.Hashtable @params, ICallable okFunc,ICallable errorFunc)
    {
        string reqUrl = "knightGearLock.php";
        shortRequestByHashtable (reqUrl, @params, okFunc, errorFunc);
    }

    /// <summary>
    /// Delegates to shortRequestByHashtable, so the caller's table defines every field.
    /// </summary>
    public static new void ReqGearStrengthen(System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "gearStrengthen.php";
        shortRequestByHashtable(reqUrl, @params, okFunc, errorFunc);
    }

    /// <summary>
    /// Null or empty ids return without sending anything, so the callbacks are not invoked.
    /// Otherwise the ids are joined with commas: {3, 8, 11} becomes uniqIdList "3,8,11".
    /// </summary>
    public static new void knightGearUnlockSkill(int uniqId,int[] ids,ICallable okFunc, ICallable errorFunc)
    {
        if( ids == null)
            return;
        if( ids.Length <= 0)
            return;
        var reqUrl = "knightGearUnlockSkill.php";
        var reqData = new WWWForm();
        var uniqIds = ids[0].ToString();
        for(int i=1;i<ids.Length;++i)
        {
            uniqIds += ",";
            uniqIds += ids[i].ToString();
        }
        reqData.AddField("uniqId",uniqId.ToString());
        reqData.AddField("uniqIdList",uniqIds);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Returns without sending for null or empty stones. Each stone is checked by GearManager, and
    /// ids it rejects are skipped while the slot index still advances, so {5, bad, 9} sends
    /// slot_0=5 and slot_2=9 only. The request is still sent when every stone was skipped, carrying
    /// just uniqId.
    /// </summary>
    public new static void knightGearMount(int uniqId, int[] stones, ICallable okFunc, ICallable errorFunc)
    {                
        if (stones == null || stones.Length <= 0)
            return;
        var reqUrl = "knightGearMount.php";
        var reqData = new WWWForm();
        reqData.AddField("uniqId", uniqId.ToString());
        for (int i = 0; i < stones.Length; ++i)
        {
            if (GearManager.Instance().IsStoneIDLegal(stones[i]) == false)
                continue;
            reqData.AddField("slot_" + i, stones[i].ToString());
        }
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Delegates to shortRequestByHashtable, so the caller's table defines every field.
    /// </summary>
    public static new void ReqNewFteData(System.Collections.Hashtable @params, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "knightGearFte.php";
        shortRequestByHashtable(reqUrl, @params, okFunc, errorFunc);
    }

    /// <summary>
    /// Fetches details for a single wheel id.
    /// </summary>
    public static new void WheelGamesGetDetailInfo(int wheelid, ICallable okFunc, ICallable errFunc)
    {
        var reqUrl = "wheelGameInfo.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("wheelid", wheelid);
        shortRequest(reqUrl, reqData, okFunc, errFunc);
    }

    /// <summary>
    /// wheeltype is the GEMS or TOKEN start type depending on isGems; the cost goes in wheelprice
    /// either way.
    /// </summary>
    public new static void WheelGameBeginRoll(int wheelid, bool isGems, int cost, ICallable okFunc, ICallable errFunc)
    {
        var reqUrl = "wheelGameStart.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("wheelid", wheelid);
        reqData.AddField("wheeltype", isGems ? (int)WheelGameMgr.START_TYPE.GEMS : (int)WheelGameMgr.START_TYPE.TOKEN);
        reqData.AddField("wheelprice", cost);
        shortRequest(reqUrl, reqData, okFunc, errFunc);
    }

    /// <summary>
    /// Nine-roll mode always uses NINE_GEMS and sends both the gem cost and the token price.
    /// </summary>
    public new static void WheelGameBeginNineRoll(int wheelid, int gemsCost, int tokenCost, ICallable okFunc, ICallable errFunc)
    {
        var reqUrl = "wheelGameStart.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("wheelid", wheelid);
        reqData.AddField("wheeltype", (int)WheelGameMgr.START_TYPE.NINE_GEMS);
        reqData.AddField("gems", gemsCost);
        reqData.AddField("wheelprice", tokenCost);
        shortRequest(reqUrl, reqData, okFunc, errFunc);
    }

    /// <summary>
    /// Passes true as the fifth shortRequest argument, the slot other methods fill with their
    /// noConnectMenu flag.
    /// </summary>
    public new static void WheelGameReward(int wheelid, int wheelCount, ICallable okFunc, ICallable errFunc)
    {
        var reqUrl = "wheelGameReward.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("wheelid", wheelid);
        reqData.AddField("wheelCount", wheelCount);
        shortRequest(reqUrl, reqData, okFunc, errFunc, true);
    }

    /// <summary>
    /// Same iid and cid pair as the other item methods, posted to trainBonus.php.
    /// </summary>
    public new static void UseBonusTroopItem(int itemId, int cityId, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "trainBonus.php";
        WWWForm form = new WWWForm();
        form.AddField("iid", itemId);
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends only the city id.
    /// </summary>
    public new static void GetCarmotIntroEmail(int cityId, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "sendCarmotInstructions.php";
        var form = new WWWForm();
        form.AddField("cid", cityId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends only the march id.
    /// </summary>
    public new static void GetCarmotDropLoot(int marchId, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "getCarmotLoot.php";
        var form = new WWWForm();
        form.AddField("marchId", marchId);

        shortRequest(reqUrl, form, okFunc, errorFunc);
    }

    /// <summary>
    /// Requests knight status for the given city.
    /// </summary>
    public static new void GetGeneralStatues(int cityId, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "getKnightsStaus.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", cityId);
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends an empty form to list migration target servers.
    /// </summary>
    public static new void GetMigrateWords(ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "migrateServers.php";
        WWWForm reqData = new WWWForm();
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends the selected target server id.
    /// </summary>
    public static new void GetMigrateConditions(int selectServer, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "migrateConditions.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("selectServerId",selectServer);
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// GetComparedMigrateRoleInfo and GetMigrateRoleInfo share migrateRoleInfo.php; only this one
    /// adds type=2.
    /// </summary>
    public static new void GetComparedMigrateRoleInfo(int selectServer,ICallable okFunc, ICallable errorFunc)
     {
        string reqUrl = "migrateRoleInfo.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type",2);
        reqData.AddField("selectServerId",selectServer);
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Same script as GetComparedMigrateRoleInfo without the type field.
    /// </summary>
    public static new void GetMigrateRoleInfo(int selectServer,ICallable okFunc, ICallable errorFunc)
     {
        string reqUrl = "migrateRoleInfo.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("selectServerId",selectServer);
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends an empty form.
    /// </summary>
    public static new void GetMigrateTroopLimit(ICallable okFunc, ICallable errorFunc)
     {
        string reqUrl = "migrateAercenaryLimit.php";
        WWWForm reqData = new WWWForm();
        shortRequest (reqUrl, reqData, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends the migration time string, the target server, the item count and the account
    /// credentials as given.
    /// </summary>
    public new static void Migrate(string migrateTime, int selectServer, int itemCount, string account,  string password, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "migrateExcute.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("migrateTime",migrateTime);
        reqData.AddField("selectServerId",selectServer);
        reqData.AddField("itemCount",itemCount);
        reqData.AddField("account",account);
        reqData.AddField("password",password);        
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// Sends the account credentials to migrateConfirm.php.
    /// </summary>
    public new static void MigrateMailBox(string account, string password, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "migrateConfirm.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("account",account);
        reqData.AddField("password",password);      
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }  
    
    /// <summary>
    /// The cancel type is forwarded as given.
    /// </summary>
    public new static void MigrateCancel(string type, ICallable okFunc, ICallable errorFunc)
    {
        string reqUrl = "migrateCancel.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("type",type);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

	/// <summary>
	/// Sends the tile id as tid.
	/// </summary>
	public static new void getPictCampResource(int tileId, ICallable okFunc, ICallable errorFunc)
    {
		string reqUrl = "getPictCampResource.php";
		WWWForm reqData = new WWWForm();
        reqData.AddField("tid", tileId);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

	/// <summary>
	/// cityId is the current city from GameMain at call time.
	/// </summary>
	public static new void GetShowSkills (ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "showSkill.php";
		var data = new WWWForm();
		data.AddField("cityId", GameMain.instance().getCurCityId());
		shortRequest(reqUrl, data, okFunc, errorFunc);
	}

	/// <summary>
	/// Search parameters are type, level and the starting x and y coordinates.
	/// </summary>
	public static new void GetMapSearchPoint(int type, int level,int x,int y, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getTargetTile.php";
		var data = new WWWForm();
		data.AddField("type", type);
		data.AddField("level", level);
		data.AddField("xCoord", x);
		data.AddField("yCoord", y);
		shortRequest(reqUrl, data, okFunc, errorFunc);
	}

    /// <summary>
    /// Sends the language id for the alliance.
    /// </summary>
    public static new void SetAllianceLanguage(int id, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "allianceSetLanguage.php";
        var data = new WWWForm();
        data.AddField("language", id);
        shortRequest(reqUrl, data, okFunc, errorFunc);
    }

    /// <summary>
    /// Sends an empty form.
    /// </summary>
    public static new void AddImpeachChancellor(ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "addInpeachChancellor.php";
        var data = new WWWForm();
        shortRequest(reqUrl, data, okFunc, errorFunc);
    }	
    
    /// <summary>
    /// rally.php with type 3. The city is the current one read from KBN.GameMain.singleton at call
    /// time.
    /// </summary>
    public static new void rallyCancel(int rallyId, ICallable okFunc, ICallable errorFunc) 
    {
        var reqUrl = "rally.php";
        int cityId = KBN.GameMain.singleton.getCurCityId();
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 3);
        reqData.AddField("rallyId", rallyId);
        reqData.AddField("cityId", cityId);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
    
    /// <summary>
    /// rally.php with type 4 for the speed-up, adding the item, march and rally ids together with
    /// the current city.
    /// </summary>
    public static new void rallySpeedUp(int itemId, int marchId, int rallyId, ICallable okFunc, ICallable errorFunc) 
    {
        var reqUrl = "rally.php";
        int cityId = KBN.GameMain.singleton.getCurCityId();
        WWWForm reqData = new WWWForm();
        reqData.AddField("type", 4);
        reqData.AddField("itemId", itemId);
        reqData.AddField("marchId", marchId);
        reqData.AddField("rallyId", rallyId);
        reqData.AddField("cityId", cityId);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

	/// <summary>
	/// Same cid, iid, mid layout as the march speed-ups, posted to the world boss script.
	/// </summary>
	public static new void worldBossSpeedUp(UnityScript.Lang.Array @params, ICallable okFunc, ICallable errorFunc)
	{
		string reqUrl = "speedupWorldBossMarch.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("cid", string.Empty + @params[0]);
		reqData.AddField("iid", string.Empty + @params[1]);
		reqData.AddField("mid", string.Empty + @params[2]);
		
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	
	/// <summary>
	/// Sends the list type as an integer field.
	/// </summary>
	public static new void getWorldBossList (int type, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getWorldBossList.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("type", type);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Sends an empty form.
	/// </summary>
	public static new void getMonthlyCardReward (ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getMonthlyCardReward.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// The current city id is converted to a string before it is added as cid.
	/// </summary>
	public static new void dismissCityHideTroop(ICallable okFunc, ICallable errorFunc)
	{
        string reqUrl = "dismissCityHideTroop.php";
        string cid = GameMain.instance().getCurCityId().ToString();
        WWWForm reqData = new WWWForm();
        reqData.AddField("cid", cid);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }
	
	/// <summary>
	/// The remark text is sent as given, with the knight id.
	/// </summary>
	public static new void renameKnightName (string knightRemark, int kid, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "changeKnightRemark.php";
		var reqData = new WWWForm();
		reqData.AddField("knightRemark", knightRemark);
		reqData.AddField("kid", kid);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Sends an empty form.
	/// </summary>
	public static new void getBaseMapInfo (ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getBaseMapInfo.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// getReportLog.php with the ava flag and the report id.
	/// </summary>
	public static new void getReportLog (int ava, int reportId, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getReportLog.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("ava", ava);
		reqData.AddField("reportId", reportId);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	
    /// <summary>
    /// Shared-report lookup by player and report id. getAvaReportData posts the same script with
    /// ava=1 and adds server and event ids.
    /// </summary>
    public static new void getReportData (int userId, int reportId, ICallable okFunc, ICallable errorFunc)
    {
        var reqUrl = "getShareReport.php";
        WWWForm reqData = new WWWForm();
        reqData.AddField("sharePlayerId", userId);
        reqData.AddField("reportId", reportId);
        shortRequest(reqUrl, reqData, okFunc, errorFunc);
    }

	/// <summary>
	/// Fixes ava to 1 and adds the sharing server and event ids to the getReportData fields.
	/// </summary>
	public static new void getAvaReportData (int userId, int reportId, int serverId, int eventId, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getShareReport.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("sharePlayerId", userId);
		reqData.AddField("reportId", reportId);
		reqData.AddField("ava", 1);
		reqData.AddField("shareServerId", serverId);
		reqData.AddField("eventId", eventId);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	
	/// <summary>
	/// Sends the gear id and the remark text as given.
	/// </summary>
	public static new void renameEquip (int gearId, string remark, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "changeGearRemark.php";
		WWWForm reqData = new WWWForm();
		reqData.AddField("gearId", gearId);
		reqData.AddField("remark", remark);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}

	/// <summary>
	/// Sends the caller's FPS data string together with manufacturer, model and OS fields from the
	/// device info.
	/// </summary>
	public static new void sendFPSDate (string fpsdate, ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "fpsLog.php";
		WWWForm reqData = new WWWForm();
		Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
		reqData.AddField("m_manufacturer", deviceInfo.manufactor);
		reqData.AddField("m_model", deviceInfo.model);
		reqData.AddField("m_iso", deviceInfo.osName);
		reqData.AddField("m_osVer", deviceInfo.osVersion);
		reqData.AddField("fpsData", fpsdate);
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
	
	/// <summary>
	/// Sends an empty form to fetch march information.
	/// </summary>
	public static new void getMarchesInfo (ICallable okFunc, ICallable errorFunc)
	{
		var reqUrl = "getMarchesInfo.php";
		WWWForm reqData = new WWWForm();
		shortRequest(reqUrl, reqData, okFunc, errorFunc);
	}
}
