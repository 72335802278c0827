namespace KBN
{
	// Tells the menus that game data changed (after a data reload during the game).
	public class GdsListManager
	{
		private static GdsListManager instance;

		public static GdsListManager getInstance()
		{
			if (instance == null)
			{
				instance = new GdsListManager();
			}
			return instance;
		}

		public void changedData()
		{
			changedData(false);
		}

		// onlyGds: only tables changed, not the data file.
		public void changedData(bool onlyGds)
		{
			MenuMgr.getInstance().sendNotification("gds_changed", onlyGds);
		}
	}
}
