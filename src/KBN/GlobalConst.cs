namespace KBN
{
	// Constants of the whole game: the scene levels seen from the campaign, and PlayerPrefs keys.
	public class GlobalConst
	{
		// the scene the player was in before entering the campaign, and the campaign's own scenes
		public const int curScenceLevel_InMap = UIMgr.WORLDMAP;
		public const int curScenceLevel_InPveSceneBeforeCampaign = UIMgr.CAMPAIGN_MAP;
		public const int curScenceLevel_InPveSceneAfterChapter = UIMgr.CHAPTER_MAP;
		public const int curScenceLevel_InPveBossRaid = UIMgr.ALLIANCE_BOSS;

		// PlayerPrefs keys: the check strings of the last strings and data updates shown
		public const string STR_LOADING = "STR_LOADING_CHECK";
		public const string DATA_LOADING = "DATA_LOADING_CHECK";
	}
}
