using System;

namespace KBN
{
	// The start's steps on the game-data tables.
	public class GdsManagerHelper
	{
		// Sends the local versions of the tables (gdsVersion.php); done(result) gets the server's
		// versions (null when the request failed: the tables then load as they are).
		public static void CheckGdsVersion(GdsManager manager, Action<HashObject> done)
		{
			UnityScript.Lang.Array versions = new UnityScript.Lang.Array();
			for (int i = 0; i < GdsManager.VersionOrder.Length; i++)
			{
				versions.Add(manager.GetVersion(GdsManager.VersionOrder[i]));
			}
			UnityNet.checkGDSVersion(versions, new Action<HashObject>(delegate(HashObject result)
			{
				manager.SetServerVersions(result);
				done(result);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				_Global.LogWarning("gdsVersion: " + errorCode + " " + msg);
				done(null);
			}));
		}

		// Makes every known table (empty until loaded).
		public static void RegisterAll(GdsManager manager)
		{
			manager.CreateAll();
		}

		public static void LoadGdsesOfCategory(GdsManager manager, GdsCategory category)
		{
			manager.LoadGdsesOfCategory(category, false);
		}

		public static void LoadGdsesOfCategoryFromLocal(GdsManager manager, GdsCategory category)
		{
			manager.LoadGdsesOfCategory(category, true);
		}

		public static bool GdsesOfCategoryAreLoaded(GdsManager manager, GdsCategory category)
		{
			return manager.GdsesOfCategoryAreLoaded(category);
		}

		public static void CheckGdsReloadFromServer(GdsManager manager, HashObject gdsVer)
		{
			manager.CheckGdsReloadFromServer(gdsVer);
		}

		public static bool GdsesAreAllReloaded(GdsManager manager)
		{
			return manager.GdsesAreAllReloaded();
		}
	}
}
