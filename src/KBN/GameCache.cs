using System.IO;

namespace KBN
{
	// The client's file caches under the data path: downloaded binaries (ota/) and cached answers
	// (cache/). A failed sign-up clears them before it retries.
	public class GameCache
	{
		private static GameCache singleton;

		public static GameCache instance()
		{
			if (singleton == null)
			{
				singleton = new GameCache();
			}
			return singleton;
		}

		private static void clearDir(string dir)
		{
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			Directory.CreateDirectory(dir);
		}

		public void clearBinary()
		{
			clearDir(GameMain.GetApplicationDataSavePath() + "/ota");
		}

		public void clearAll()
		{
			clearDir(GameMain.GetApplicationDataSavePath() + "/cache");
			clearDir(GameMain.GetApplicationDataSavePath() + "/gds");
		}
	}
}
