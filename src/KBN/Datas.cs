/*
 * Declares the client's local data store as an abstract base reached through one static singleton;
 * the static helpers fall back to the key or null while singleton is unset. Localized strings live
 * in arString and are read from local files the first time a key is looked up while the table is
 * still empty. Game data lives in gameData, whose sections the virtual accessors read by name and
 * return as null before it is loaded. DeviceInfo parses the native device string and fills gaps
 * from Unity's SystemInfo. The PlayerPrefs keys and file names are static fields shared with the
 * subclass.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace KBN
{
	// Local data of the client: the settings kept in PlayerPrefs, the game data table (data file
	// from the server), the localized strings (getArString) and the device information. The
	// global Datas (src/Assets/Privetor/Scripts/NativeCaller/_Datas.cs) fills in the behaviour.
	[Serializable]
	public abstract class Datas
	{
		/// <summary>
		/// Several names share each number, so IOS, GameCenter and APP_STORE compare equal, as do
		/// the Google Play names and the Amazon names.
		/// </summary>
		public enum AppStore
		{
			UNKNOWN = 0,
			APP_STORE = 1,
			APPSTORE = 1,
			IOS = 1,
			GameCenter = 1,
			AppStore_AppleNews = 1,
			GOOGLE_PLAY = 2,
			GooglePlay = 2,
			AppStore_GooglePlay = 2,
			AMAZON = 3,
			Amazon = 3,
			AmazonStore = 3,
			amazonStore = 3
		}

		[Serializable]
		public class DeviceInfo
		{
			public string mac0;
			public string macAll;
			public string manufactor;
			public string model;
			public string IFA;
			public string IFV;
			public string osName;
			public string osVersion;
			public string udid;
			public string systemLanguage;
			public string systemCountryCode;
			public string carrierName;
			public string MNC;
			public string MCC;
			public string OpenUDID;
			public string LimitAdTracking;
			public string ADID;
			/// <summary>
			/// Set has no case for mobileId, so the native string never fills it.
			/// </summary>
			public string mobileId;

			// Fills what the native side reported ("key=value" pairs split by ';' or '&'); the
			// device's own values stand where the native side reports nothing.
			public void Initialize(string nativeInfo)
			{
				if (!string.IsNullOrEmpty(nativeInfo))
				{
					// Both separators are accepted and empty pieces dropped: "a=1;;b=2&c=3" gives
					// three pairs.
					string[] pairs = nativeInfo.Split(new char[] { ';', '&' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string pair in pairs)
					{
						int eq = pair.IndexOf('=');
						// A piece with no '=' or with nothing before it, such as "=x", is skipped;
						// "a=" still sets a to an empty value.
						if (eq <= 0)
						{
							continue;
						}
						// Only the first '=' splits, so "udid=ab=c" sets udid to "ab=c"; key and
						// value are trimmed.
						Set(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim());
					}
				}
				// These fallbacks run even when the native string is empty, so a value counts as
				// reported only if it is neither empty nor "UNKNOWN".
				if (IsUnknown(udid))
				{
					udid = SystemInfo.deviceUniqueIdentifier;
				}
				if (IsUnknown(mac0))
				{
					// mac0 falls back to the same device identifier as udid, not to a hardware
					// address.
					mac0 = SystemInfo.deviceUniqueIdentifier;
				}
				if (IsUnknown(model))
				{
					model = SystemInfo.deviceModel;
				}
				if (IsUnknown(osName))
				{
					osName = SystemInfo.operatingSystem;
				}
				if (IsUnknown(systemLanguage))
				{
					systemLanguage = Application.systemLanguage.ToString();
				}
			}

			private static bool IsUnknown(string s)
			{
				return string.IsNullOrEmpty(s) || s == "UNKNOWN";
			}

			private void Set(string key, string value)
			{
				// Keys match case-sensitively; any key not listed is ignored.
				switch (key)
				{
					case "mac0": mac0 = value; break;
					case "macAll": macAll = value; break;
					case "manufactor": manufactor = value; break;
					case "model": model = value; break;
					case "IFA": IFA = value; break;
					case "IFV": IFV = value; break;
					case "osName": osName = value; break;
					case "osVersion": osVersion = value; break;
					case "udid": udid = value; break;
					case "systemLanguage": systemLanguage = value; break;
					case "systemCountryCode": systemCountryCode = value; break;
					case "carrierName": carrierName = value; break;
					case "MNC": MNC = value; break;
					case "MCC": MCC = value; break;
					case "OpenUDID": OpenUDID = value; break;
					case "LimitAdTracking": LimitAdTracking = value; break;
					case "ADID": ADID = value; break;
				}
			}

			public string GetAndroidSystemLanguage()
			{
				if (string.IsNullOrEmpty(systemCountryCode))
				{
					return systemLanguage;
				}
				// Language "en" with country "US" gives "en_US"; with no country code only "en" is
				// returned.
				return systemLanguage + "_" + systemCountryCode;
			}

			public bool IsSupportGameCenterV6()
			{
				if (Application.platform != RuntimePlatform.IPhonePlayer || string.IsNullOrEmpty(osVersion))
				{
					return false;
				}
				// The major version is the part before the first dot: "6.1.3" gives 6, which
				// passes. Off the iPhone player the answer is false whatever the version.
				return _Global.INT32(osVersion.Split('.')[0]) >= 6;
			}
		}

		// PlayerPrefs keys
		public static string SCENCE_LEVEL_KEY = "SCENCE_LEVEL";
		public static string CITY_SCALE = "CITY_SCALE";
		public static string FIELD_SCALE = "FIELD_SCALE";
		public static string PUSH_NOTIFICATION = "PUSH_NOTIFICATION";
		public static string DATAVERSION = "DATAVERSION";
		public static string TVUID = "TVUID";
		public static string WORLDID = "WORLDID";
		public static string CITYID = "CITYID";
		public static string PRIVETOR_ID = "PRIVETOR_ID";
		public static string NAID = "NAID";
		public static string ACCESS_TOKEN = "ACCESS_TOKEN";
		public static string EMAIL = "EMAIL";
		public static string LOGIN_TIME = "LOGIN_TIME";
		public static string LOGIN_CNT = "LOGIN_CNT";
		public static string SESSION_COUNT = "SESSION_COUNT";
		public static string SHARE_COUNT = "SHARE_COUNT";
		public static string LASTSHARE_INWHICHSESSIONS = "LASTSHARE_INWHICHSESSIONS";
		public static string LAST2SHARE_INWHICHSESSIONS = "LAST2SHARE_INWHICHSESSIONS";
		public static string LAST3SHARE_INWHICHSESSIONS = "LAST3SHARE_INWHICHSESSIONS";
		public static string LASTPOPUPSHARESESSION = "LASTPOPUPSHARESESSION";
		public static string POPUPSHAREMENUINTERVAL = "POPUPSHAREMENUINTERVAL";
		public static string IGNORE_USERS = "IGNORE_USERS";
		public static string FTEEND_TIME = "FTEEND_TIME";
		public static string LASTKABAMID_TIME = "LASTKABAMID_TIME";
		public static string GAME_THEME = "GAME_THEME";
		public static string LANGUAGE = "LANGUAGE";
		public static string CLIENT_VERSION_KEY = "CLIENT_VERSION";
		public static string NANIGANS = "NANIGANS";
		public static string ISALLOW24FPS = "ISALLOW24FPS";
		public static string LOADING_MOBILE_BI = "LOADING_MOBILE_BI";
		public static string RATER_FLAG = "RATER_FLAG";
		public static string VIPLEVELUPFLAG1 = "VIPLEVELUPFLAG1";
		public static string VIPLEVELUPFLAG2 = "VIPLEVELUPFLAG2";
		public static string LIMITAD_TRACKING = "LIMITAD_TRACKING";
		public static string DEV_MAC0 = "DEV_MAC0";
		public static string DEV_MAC_ALL = "DEV_MAC_ALL";
		public static string DEV_MANUFACTOR = "DEV_MANUFACTOR";
		public static string DEV_MODEL = "DEV_MODEL";
		public static string DEV_KOSIFA = "DEV_KOSIFA";
		public static string DEV_KOSIFV = "DEV_KOSIFV";
		public static string DEV_OSNAME = "DEV_OSNAME";
		public static string DEV_OSVERSION = "DEV_OSVERSION";
		public static string DEV_UDID = "DEV_UDID";
		public static string DEV_LANGUAGE = "DEV_LANGUAGE";
		public static string DEV_CARRIER_NAME = "DEV_CARRIER_NAME";
		public static string DEV_MNC = "DEV_MNC";
		public static string DEV_MCC = "DEV_MCC";
		public static string DEV_OPENUDID = "DEV_OPENUDID";
		public static string OTA_DOWNLOADED = "OTA_DOWNLOADED";

		// local files
		public static string DATA_FILE_NAME = "data";
		public static string STRING_FILE_NAME = "string";
		public static string FILE_SUFFIX = ".txt";
		public static string ERROR_LOG_FILE_NAME = "errorlog.txt";
		/// <summary>
		/// 64 * 1024 = 65536.
		/// </summary>
		public static int ERROR_LOG_MAX_SIZE = 64 * 1024;
		public static string defaultDataVersion = "1";

		/// <summary>
		/// Set by the subclass; instance() and every static helper below read it.
		/// </summary>
		public static Datas singleton;

		// the key that decodes the data and strings files the server sends (see UnityNet.DESDeCode_AES)
		public static string CLIENT_PUBLIC_KEY = string.Empty;

		protected DeviceInfo deviceInfo;
		protected KBNString arString = new KBNString();
		/// <summary>
		/// Marks that the one automatic local load was tried, so a load that leaves the table empty
		/// is not repeated on every lookup.
		/// </summary>
		private bool localStringsRead;
		protected HashObject gameData;
		protected string dataVersion;
		protected string strVersion;
		protected string lastLoadDataVersion;
		protected string lastLoadStrVersion;
		/// <summary>
		/// Kept as text so it can go to PlayerPrefs as a string; "0" reads as 0 through the
		/// property.
		/// </summary>
		protected string lastTimeToShowPaymentOffer = "0";

		public static Datas instance()
		{
			return singleton;
		}

		public static AppStore GetPlatform()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return AppStore.APP_STORE;
			}
			// Every other platform, the editor included, counts as Google Play.
			return AppStore.GOOGLE_PLAY;
		}

		// ---- localized strings ----

		public static bool IsStringReady()
		{
			// Strings count as ready once the table holds at least one entry.
			return singleton != null && singleton.arString != null && singleton.arString.Count > 0;
		}

		public static bool IsExistString(string keyPath)
		{
			return IsStringReady() && singleton.arString.Contains(keyPath);
		}

		// The text of a key ("Category.Key") in the current language; the key itself when missing.
		public static string getArString(string keyPath)
		{
			// With no store yet, the key itself is shown.
			if (singleton == null || singleton.arString == null)
			{
				return keyPath;
			}
			// before the server's strings come: the strings the game ships (its last download, else
			// Resources/Data/string_<language>)
			if (singleton.arString.Count == 0 && !singleton.localStringsRead)
			{
				// The flag is set before the load, so it is not attempted again even if the load
				// fails.
				singleton.localStringsRead = true;
				singleton.loadStringsFromLocal();
			}
			// A key the table lacks comes back as null and is answered with the key.
			string s = singleton.arString[keyPath];
			if (s == null)
			{
				return keyPath;
			}
			return s;
		}

		// {0}, {1}, ... in the text are replaced by the parameters.
		public static string getArString(string keyPath, object[] parameters)
		{
			string st = getArString(keyPath);
			if (parameters == null)
			{
				return st;
			}
			// Placeholders are replaced in index order, and a null parameter becomes empty text:
			// "Lv {0} of {1}" with [3, 10] gives "Lv 3 of 10". Parameters with no placeholder are
			// ignored, and a "{1}" inside parameter 0 is itself replaced in the next round.
			for (int i = 0; i < parameters.Length; i++)
			{
				st = st.Replace("{" + i + "}", string.Empty + parameters[i]);
			}
			return st;
		}

		// ---- data tree helpers ----

		// The node at a dotted path ("map.xCoord") of a tree.
		public static object getValue(HashObject root, string path)
		{
			HashObject node = root;
			// "map.xCoord" reads root["map"]["xCoord"]; the walk stops at the first missing part
			// and returns null.
			string[] parts = path.Split('.');
			for (int i = 0; i < parts.Length && node != null; i++)
			{
				node = node[parts[i]];
			}
			return node;
		}

		// The leaf value at a dotted path, null when the path is missing.
		public static object getHashObjectValue(HashObject root, string path)
		{
			// Anything that is not a table, or a missing path, gives null; otherwise the leaf's
			// Value.
			HashObject node = getValue(root, path) as HashObject;
			return node == null ? null : node.Value;
		}

		public virtual HashObject getGameData()
		{
			return gameData;
		}

		private HashObject GameDataSection(string name)
		{
			// Null until gameData is loaded, so every section accessor below returns null until
			// then.
			return gameData == null ? null : gameData[name];
		}

		public virtual HashObject itemlist()
		{
			return GameDataSection("itemlist");
		}

		public virtual HashObject chestlist()
		{
			return GameDataSection("chestlist");
		}

		public virtual HashObject questlist()
		{
			return GameDataSection("questlist");
		}

		public virtual HashObject researchData()
		{
			return GameDataSection("research");
		}

		public virtual HashObject provinceNames()
		{
			return GameDataSection("provinceNames");
		}

		public virtual HashObject surveyTileType()
		{
			return GameDataSection("surveyTileType");
		}

		public virtual HashObject sharePopSetting()
		{
			return GameDataSection("sharePopSetting");
		}

		public virtual HashObject getOneRecipe(string recipeId)
		{
			HashObject recipes = GameDataSection("recipes");
			// The recipe id is looked up inside the "recipes" section; null when either is
			// missing.
			return recipes == null ? null : recipes[recipeId];
		}

		public long LastTimeToShowPaymentOffer
		{
			get
			{
				// The getter parses the field only; PlayerPrefs is written by the setter and not
				// read back here.
				return _Global.INT64(lastTimeToShowPaymentOffer);
			}
			set
			{
				lastTimeToShowPaymentOffer = value.ToString();
				// This PlayerPrefs key is a literal, not one of the key fields above.
				PlayerPrefs.SetString("LastTimeToShowPaymentOffer", lastTimeToShowPaymentOffer);
			}
		}

		public virtual void SetVipLevelUpFlag1(int flag)
		{
			PlayerPrefs.SetInt(VIPLEVELUPFLAG1, flag);
		}

		public virtual void SetVipLevelUpFlag2(int flag)
		{
			PlayerPrefs.SetInt(VIPLEVELUPFLAG2, flag);
		}

		public virtual void forceReloadString()
		{
			// Unlike the one-time load in getArString, this loads every time it is called and
			// leaves localStringsRead unchanged.
			loadStringsFromLocal();
		}

		protected void setOtaHasDownloaded(bool downloaded)
		{
			// Stored as 1 or 0, since PlayerPrefs keeps no booleans.
			PlayerPrefs.SetInt(OTA_DOWNLOADED, downloaded ? 1 : 0);
		}

		// Deletes the files of dir (not sub folders) whose names start with prefix.
		protected void ClearDirsFiles(string dir, string prefix)
		{
			if (!Directory.Exists(dir))
			{
				return;
			}
			// Directory.GetFiles returns only the top-level files, so sub folders and their
			// contents are kept.
			string[] files = Directory.GetFiles(dir);
			for (int i = 0; i < files.Length; i++)
			{
				// The prefix is matched against the file name alone, case-sensitively.
				if (Path.GetFileName(files[i]).StartsWith(prefix))
				{
					File.Delete(files[i]);
				}
			}
		}

		/// <summary>
		/// The subclass supplies the storage, file access and platform calls behind these members;
		/// loadStringsFromLocal is the one the string lookup above calls.
		/// </summary>
		public abstract HashObject setStrings(byte[] bytes, string texts, bool load2RAM, bool bReload);
		public abstract KBN.Datas.DeviceInfo getDeviceInfo();
		public abstract KBN.IntIntervalUnion GetShadowGemItemRanges();
		public abstract KBN.IntIntervalUnion GetUnusableItemRanges();
		public abstract String getRaterFlag();
		public abstract bool IsBecomeUser();
		public abstract bool getPushNotification();
		public abstract bool writeToFile(byte[] result, String fileName, String path);
		public abstract float getCityScale();
		public abstract float getFieldScale();
		public abstract int getCityId();
		public abstract int getGameLanguage();
		public abstract int getGameTheme();
		public abstract int getLast2ShareSessions();
		public abstract int getLast3ShareSessions();
		public abstract int getLastPopupShareSession();
		public abstract int getLastShareSessions();
		public abstract int getLoginCnt();
		public abstract int getMobileLoadBI();
		public abstract int getPicCampRemainTimes();
		public abstract int getPopupShareMenuInterval();
		public abstract int getSessionCnt();
		public abstract int getShareCnt();
		public abstract int getUserLoadBI();
		public abstract int scencelevel();
		public abstract int setGameTheme(int theme);
		public abstract int setLast2ShareSessions(int session);
		public abstract int setLast3ShareSessions(int session);
		public abstract int setLastPopupShareSession(int session);
		public abstract int setLastShareSessions(int session);
		public abstract int setPopupShareMenuInterval(int session);
		public abstract int setSessionCnt(int cnt);
		public abstract int setShareCnt(int cnt);
		public abstract int tvuid();
		public abstract int worldid();
		public abstract long getFteEndTime();
		public abstract long getLastPrivetorIdTime();
		public abstract long getLoginTime();
		public abstract long getPrivetorId();
		public abstract object setData(byte[] bytes, string texts, object load2RAM, bool bReload);
		public abstract string GetArchiveMentId(int questId);
		public abstract string GetBecomeUserId();
		public abstract string GetBecomeUserPassword();
		public abstract string GetDecodeKey();
		public abstract string GetGameCenterAlias();
		public abstract string GetGameCenterAlias_Binded();
		public abstract string GetGameCenterPlayerId();
		public abstract string GetGameCenterPlayerId_Binded();
		public abstract string GetLanguageAb();
		public abstract string GetPrivetorGamesLink();
		public abstract string GetUserCode(string place);
		public abstract string getAccessToken();
		public abstract string getEmail();
		public abstract string getErrorLog();
		public abstract string getFullDataFilePath();
		public abstract string getFullStrFilePath();
		public abstract string getGameLanguageAb();
		public abstract string getHashedNaid();
		public abstract string getIgnoreUsers();
		public abstract string getImageName(int itemId);
		public abstract string getLastLoadDataVersion();
		public abstract string getLastLoadStrVersion();
		public abstract string getNaid();
		public abstract string getPlayerPrefs_DATAVERSION();
		public abstract string getStringVersion();
		public abstract string readFromFile(String fileName, int needLen);
		public abstract void PermanentCacheFile(string filePath);
		public abstract void SaveServerDataForClient(HashObject serverData);
		public abstract void SetBecomeUserId(string idStr);
		public abstract void SetBecomeUserPassword(string idStr);
		public abstract void SetDecodeKey(string key);
		public abstract void SetGameCenterAlias(string alias);
		public abstract void SetGameCenterAlias_Binded(string alias);
		public abstract void SetGameCenterPlayerId(string playerId);
		public abstract void SetGameCenterPlayerId_Binded(string playerId);
		public abstract void SetPrivetorGamesLink(string link);
		public abstract void SetServerMobileId(string serverMobileId);
		public abstract void SycDataVersionFromPlayerPrefs();
		public abstract void UpdateIFAForIOS();
		public abstract void clear();
		public abstract void clearClientUserData();
		public abstract void clearMailAndReport();
		public abstract void delErroLog();
		public abstract void init();
		public abstract void loadDataFromLocal();
		public abstract void loadStringsFromLocal();
		public abstract void reducePicCampRemainTimes(int times);
		public abstract void saveCityId(int id);
		public abstract void saveErrorLog(string e);
		public abstract void setAccessToken(string token);
		public abstract void setCityScale(float scale);
		public abstract void setEmail(string userEmail);
		public abstract void setFieldScale(float scale);
		public abstract void setFteEndTime(long time);
		public abstract void setGameLanguage(int lang);
		public abstract void setIgnoreUsers(string users);
		public abstract void setLastPrivetorIdTime(long time);
		public abstract void setLoginCnt(int cnt);
		public abstract void setLoginTime(long time);
		public abstract void setMobileLoadBI(int bi);
		public abstract void setNaid(string id);
		public abstract void setPicCampRemainTimes(int remainTimes);
		public abstract void setPlayerPrefs_DATAVERSION();
		public abstract void setPrivetorId(Int64 id);
		public abstract void setPushNotification(bool push);
		public abstract void setRaterFlag(string flag);
		public abstract void setScenceLevel(int newLv);
		public abstract void setScenceLevelWithOutSave(int scence);
		public abstract void setTvuid(int id);
		public abstract void setUserLoadBI(int bi);
		public abstract void setWorldid(int id);
		public abstract void updateLimitedTracking();
	}
}
