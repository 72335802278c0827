using System.Collections;
using UnityEngine;

namespace KBN
{
	// The languages the client offers, the language picked from the device, and the settings of
	// the loading screen and of the tracking plug-ins.
	public class LocaleUtil
	{
		public class SysLang
		{
			public int id;
			public string fileName;
			public string strKey;
			public string systemName;

			public SysLang(int id, string fileName, string strKey, string systemName)
			{
				this.id = id;
				this.fileName = fileName;
				this.strKey = strKey;
				this.systemName = systemName;
			}
		}

		public class LoadingInfo
		{
			// texture drawn at the head of the loading bar; empty for none
			public string ScrollHeader = string.Empty;
		}

		public const int defaultID = 0;

		// keys of the plug-ins (ad and install tracking); the client sends them to the native side
		public static Hashtable ChartboostHash = new Hashtable();
		public static Hashtable TapjoyHash = new Hashtable();
		public static Hashtable ApptrackerHash = new Hashtable();

		private static LocaleUtil instance;

		private UnityScript.Lang.Array langList;
		private LoadingInfo loadingInfo = new LoadingInfo();

		public static LocaleUtil getInstance()
		{
			if (instance == null)
			{
				instance = new LocaleUtil();
			}
			return instance;
		}

		public LoadingInfo TheLoadingInfo
		{
			get
			{
				return loadingInfo;
			}
		}

		public void Init()
		{
			langList = new UnityScript.Lang.Array();
			langList.Add(new SysLang(0, "en", "English", "English"));
			langList.Add(new SysLang(1, "fr", "French", "French"));
			langList.Add(new SysLang(2, "de", "German", "German"));
			langList.Add(new SysLang(3, "es", "Spanish", "Spanish"));
			langList.Add(new SysLang(4, "it", "Italian", "Italian"));
			langList.Add(new SysLang(5, "pt", "Portuguese", "Portuguese"));
			langList.Add(new SysLang(6, "ru", "Russian", "Russian"));
			langList.Add(new SysLang(7, "tr", "Turkish", "Turkish"));
			langList.Add(new SysLang(8, "zs", "ChineseSimplified", "ChineseSimplified"));
			langList.Add(new SysLang(9, "zt", "ChineseTraditional", "ChineseTraditional"));
			langList.Add(new SysLang(10, "ja", "Japanese", "Japanese"));
			langList.Add(new SysLang(11, "ko", "Korean", "Korean"));
		}

		public UnityScript.Lang.Array getLangList()
		{
			if (langList == null)
			{
				Init();
			}
			return langList;
		}

		public SysLang getLang(int id)
		{
			UnityScript.Lang.Array list = getLangList();
			for (int i = 0; i < list.length; i++)
			{
				SysLang lang = list[i] as SysLang;
				if (lang.id == id)
				{
					return lang;
				}
			}
			return list[defaultID] as SysLang;
		}

		// The language of a device language name ("English", "en", "zh-Hans"...).
		public int getLangIdByFN(string systemLanguage)
		{
			if (string.IsNullOrEmpty(systemLanguage))
			{
				return defaultID;
			}
			UnityScript.Lang.Array list = getLangList();
			for (int i = 0; i < list.length; i++)
			{
				SysLang lang = list[i] as SysLang;
				if (string.Compare(lang.systemName, systemLanguage, true) == 0 || string.Compare(lang.fileName, systemLanguage, true) == 0)
				{
					return lang.id;
				}
			}
			if (systemLanguage.Length > 2)
			{
				return getLangIdByFN(systemLanguage.Substring(0, 2));
			}
			return defaultID;
		}

		public int getLangIdByFN(string systemLanguage, string countryCode)
		{
			if (systemLanguage == "zh")
			{
				return getLangIdByFN(countryCode == "CN" || countryCode == "SG" ? "zs" : "zt");
			}
			return getLangIdByFN(systemLanguage);
		}

		// Tells the server once that this install started (install tracking).
		public void MobileAppTrackerInstallToServer()
		{
			if (PlayerPrefs.GetInt("MAT_INSTALL_SENT", 0) == 1)
			{
				return;
			}
			PlayerPrefs.SetInt("MAT_INSTALL_SENT", 1);
			UnityNet.SendBI(100, 100, 10001001);
		}
	}
}
