/*
 * Keeps one registry entry per game-data table, indexed by list, type and name, which holds the
 * table object, its local and server versions and its load state. At the start, GdsManagerHelper
 * sends the local versions and feeds the server's answer to SetServerVersions; LoadGdsesOfCategory
 * then fills each table of a category from its cache file and downloads the ones that are missing
 * or outdated. During the game, CheckGdsReloadFromServer downloads any table whose server version
 * changed. A download that applies is written back to the cache, and a failing one retries before
 * asking the player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace KBN
{
	// The game-data tables (GDS): which tables there are, their category, their version, and their
	// loading, from the local cache (<data path>/gds/<name>.txt) or from the server (gds.php).
	// A table file is JSON: { "ok": true, "version": "<v>", "data": { ...the table's rows... } }.
	// A table is any class with a public parameterless constructor and a public
	// "void Load(HashObject section)" that takes the file's "data"; GetGds<T>() gives the one table of T.
	public class GdsManager
	{
		private class Entry
		{
			public string name;
			public Type type;
			public GdsCategory category;
			public object table;
			/// <summary>
			/// "0" is also what GetVersion gives for an unknown name, so an unloaded table and an
			/// unregistered one report the same version.
			/// </summary>
			public string version = "0";
			public string serverVersion;
			/// <summary>
			/// Set once by apply and never cleared, so a table stays loaded while it is downloaded
			/// again; reloads are tracked through loading.
			/// </summary>
			public bool loaded;
			public bool loading;
			public int retries;
		}

		// the tables in the order gdsVersion.php takes their versions
		public static readonly string[] VersionOrder = new string[] {
			"building", "troop", "gear", "gearLevelUp", "sysConfig", "gearItemChest", "gearSkill", "d", "Vip",
			"PveBoss", "PveChapter", "PveDrop", "PveLevel", "PveMap", "PveStory", "HeroBasic", "HeroCommon",
			"HeroLevel", "HeroRenownItem", "HeroSkillFate", "HeroSkillLevel", "WorldMap", "GearTierSkill", "HeroLevelUpItems" };

		/// <summary>
		/// Counts attempts: failures 1 and 2 download again, and the third shows the retry popup.
		/// </summary>
		private const int MaxRetries = 3;

		private List<Entry> entries = new List<Entry>();
		private Dictionary<Type, Entry> byType = new Dictionary<Type, Entry>();
		private Dictionary<string, Entry> byName = new Dictionary<string, Entry>();

		public GdsManager()
		{
			Register("building", typeof(GDS_Building), GdsCategory.Json);
			Register("troop", typeof(GDS_Troop), GdsCategory.Json);
			Register("sysConfig", typeof(GDS_GearSysUnlock), GdsCategory.Json);
			Register("Vip", typeof(GDS_Vip), GdsCategory.Json);
			Register("HeroBasic", typeof(GDS_HeroBasic), GdsCategory.Json);
			Register("HeroCommon", typeof(GDS_HeroCommon), GdsCategory.Json);
			Register("WorldBoss", typeof(GDS_WorldBoss), GdsCategory.Json);
			Register("gear", typeof(GDS_Gear), GdsCategory.Json);
			Register("gearLevelUp", typeof(GDS_GearLevelUp), GdsCategory.Json);
			Register("gearSkill", typeof(GDS_GearSkill), GdsCategory.Json);
			Register("gearItemChest", typeof(GDS_GearItemChestList), GdsCategory.Json);
			Register("GearTierSkill", typeof(GDS_GearTierSkill), GdsCategory.Json);
			Register("HeroLevel", typeof(GDS_HeroLevel), GdsCategory.Json);
			Register("technology", typeof(GDS_Technology), GdsCategory.Json);
			Register("technologyShow", typeof(GDS_TechnologyShow), GdsCategory.Json);
			Register("allianceLanguage", typeof(GDS_Alliancelanguage), GdsCategory.Json);
			Register("PveBoss", typeof(GDS_PveBoss), GdsCategory.PVE);
			Register("PveChapter", typeof(GDS_PveChapter), GdsCategory.PVE);
			Register("PveLevel", typeof(GDS_PveLevel), GdsCategory.PVE);
			Register("PveMap", typeof(GDS_PveMap), GdsCategory.PVE);
			Register("PveStory", typeof(GDS_PveStory), GdsCategory.PVE);
		}

		/// <summary>
		/// A repeated name or type takes over the dictionary slot, but the old entry stays in
		/// entries and is still loaded.
		/// </summary>
		private void Register(string name, Type type, GdsCategory category)
		{
			Entry e = new Entry();
			e.name = name;
			e.type = type;
			e.category = category;
			entries.Add(e);
			byType[type] = e;
			byName[name] = e;
		}

		public T GetGds<T>() where T : class, new()
		{
			Entry e;
			if (!byType.TryGetValue(typeof(T), out e))
			{
				// A type that was never registered joins the Json category under its class name,
				// so later Json loads fetch it by that name too.
				Register(typeof(T).Name, typeof(T), GdsCategory.Json);
				e = byType[typeof(T)];
			}
			if (e.table == null)
			{
				// Shares its instance with tableOf, so the object returned here is the one later
				// loads fill.
				e.table = new T();
			}
			return (T)e.table;
		}

		public void CreateAll()
		{
			for (int i = 0; i < entries.Count; i++)
			{
				tableOf(entries[i]);
			}
		}

		private object tableOf(Entry e)
		{
			if (e.table == null)
			{
				e.table = Activator.CreateInstance(e.type);
			}
			return e.table;
		}

		// ---- state ----

		public bool GdsesOfCategoryAreLoaded(GdsCategory category)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				if (entries[i].category == category && !entries[i].loaded)
				{
					return false;
				}
			}
			// A category with no entries counts as loaded.
			return true;
		}

		public bool GdsesAreAllReloaded()
		{
			for (int i = 0; i < entries.Count; i++)
			{
				if (entries[i].loading)
				{
					return false;
				}
			}
			return true;
		}

		public string GetVersion(string name)
		{
			Entry e;
			return byName.TryGetValue(name, out e) ? e.version : "0";
		}

		// The server's versions (gdsVersion.php answer: name -> version).
		public void SetServerVersions(HashObject versions)
		{
			if (object.ReferenceEquals(versions, null))
			{
				return;
			}
			for (int i = 0; i < entries.Count; i++)
			{
				// Names missing from the answer keep their earlier server version.
				HashObject v = versions[entries[i].name];
				if (v != null)
				{
					entries[i].serverVersion = _Global.GetString(v);
				}
			}
		}

		// ---- loading ----

		private static string cacheDir()
		{
			return GameMain.GetApplicationDataSavePath() + "/gds";
		}

		private static string cachePath(string name)
		{
			return cacheDir() + "/" + name + Datas.FILE_SUFFIX;
		}

		// Loads the tables of a category: from the cache when it holds the server's version, else from the server.
		public void LoadGdsesOfCategory(GdsCategory category, bool localFirst)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				Entry e = entries[i];
				if (e.category != category || e.loaded || e.loading)
				{
					continue;
				}
				// The cache is applied even when outdated, so the table is usable while a newer
				// copy downloads. With cache "5", server "6" and localFirst false, the table loads
				// 5 and then downloads; with localFirst true it stays at 5.
				bool cached = loadFromCache(e);
				// A null server version (failed version check) never counts as outdated.
				bool outdated = e.serverVersion != null && e.serverVersion != e.version;
				if (!cached || (outdated && !localFirst))
				{
					download(e);
				}
			}
		}

		// Reloads the tables whose version on the server (gdsVer: name -> version) differs.
		public void CheckGdsReloadFromServer(HashObject gdsVer)
		{
			SetServerVersions(gdsVer);
			for (int i = 0; i < entries.Count; i++)
			{
				Entry e = entries[i];
				// Takes every category and already-loaded tables too, skipping only those already
				// downloading.
				if (e.serverVersion != null && e.serverVersion != e.version && !e.loading)
				{
					download(e);
				}
			}
		}

		private bool loadFromCache(Entry e)
		{
			string path = cachePath(e.name);
			if (!File.Exists(path))
			{
				return false;
			}
			try
			{
				// Reflection errors from apply, such as a table whose Load throws, end here as a
				// warning and a false result.
				return apply(e, File.ReadAllText(path, Encoding.UTF8));
			}
			catch (Exception ex)
			{
				_Global.LogWarning("GDS cache " + e.name + ": " + ex.Message);
				return false;
			}
		}

		private bool apply(Entry e, string text)
		{
			HashObject file = new JSONParse().Parse(text);
			if (object.ReferenceEquals(file, null) || !_Global.GetBoolean(file["ok"]))
			{
				return false;
			}
			MethodInfo load = e.type.GetMethod("Load", new Type[] { typeof(HashObject) });
			// A type with no matching Load leaves load null, and the Invoke throws to the caller's
			// catch.
			load.Invoke(tableOf(e), new object[] { file["data"] });
			// The version is set only after Load returns, so a failed Load keeps the old version.
			e.version = _Global.GetString(file["version"]);
			e.loaded = true;
			return true;
		}

		private void download(Entry e)
		{
			// Set before the request, so GdsesAreAllReloaded stays false until a callback clears
			// it; a retry from downloadFailed sets it again at once.
			e.loading = true;
			WWWForm form = new WWWForm();
			form.AddField("type", e.name);
			form.AddField("version", e.version);
			// Without Datas.singleton the request sends world 0.
			form.AddField("worldId", Datas.singleton == null ? 0 : Datas.singleton.worldid());
			UnityNet.shortDownload("gds.php", form, new Action<byte[], string>(delegate(byte[] bytes, string text)
			{
				e.loading = false;
				bool applied;
				try
				{
					applied = apply(e, text);
				}
				catch (Exception ex)
				{
					_Global.LogWarning("GDS " + e.name + ": " + ex.Message);
					applied = false;
				}
				if (applied)
				{
					// Only text that applied is cached, so a bad answer never replaces a good
					// cache file.
					Directory.CreateDirectory(cacheDir());
					File.WriteAllText(cachePath(e.name), text, Encoding.UTF8);
					e.retries = 0;
					return;
				}
				downloadFailed(e, "bad table file");
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				e.loading = false;
				downloadFailed(e, msg);
			}));
		}

		private void downloadFailed(Entry e, string msg)
		{
			_Global.LogWarning("GDS " + e.name + " download failed: " + msg);
			e.retries++;
			if (e.retries < MaxRetries)
			{
				download(e);
				return;
			}
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.Network_error"), false, Datas.getArString("FTE.Retry"), delegate()
			{
				// The popup's retry button starts a fresh series of three attempts.
				e.retries = 0;
				download(e);
			});
		}
	}
}
