namespace KBN
{
	// The alliance leagues of the season (seed "seasonLeague": { buffs: { "<league>": trainBuff } }):
	// each league's icon and the troop training bonus it gives.
	public class SeasonLeagueMgr
	{
		private static SeasonLeagueMgr singleton;

		public static SeasonLeagueMgr instance()
		{
			if (singleton == null)
				singleton = new SeasonLeagueMgr();
			return singleton;
		}

		public string GetLeagueIconName(int league)
		{
			return "league_icon_" + (league < 0 ? 0 : league);
		}

		public float GetTrainTroopBuff(int league)
		{
			HashObject seed = GameMain.instance().getSeed();
			HashObject buffs = seed == null || seed["seasonLeague"] == null ? null : seed["seasonLeague"]["buffs"];
			if (buffs == null || buffs[league.ToString()] == null)
				return 0f;
			return _Global.FLOAT(buffs[league.ToString()]);
		}
	}
}
