namespace KBN
{
	// Settings of the game server that the seed carries (seed "serverSetting").
	public static class ServerSettingUtils
	{
		private static HashObject Setting(string key)
		{
			HashObject seed = GameMain.instance().getSeed();
			HashObject s = seed == null ? null : seed["serverSetting"];
			return s == null ? null : s[key];
		}

		// The item that keeps a city's items from being stolen (0 when the server has none).
		public static int GetItemToDefendId()
		{
			return _Global.INT32(Setting("itemToDefendId"));
		}
	}
}
