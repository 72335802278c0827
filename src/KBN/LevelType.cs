namespace KBN
{
	// The scene levels by kind (GameMain.onLevelLoaded).
	public enum LevelType
	{
		LEVEL_TYPE_CITY = 2,
		LEVEL_TYPE_FIELD = 3,
		LEVEL_TYPE_WORLD_MAP = 4,
		LEVEL_TYPE_CAMPAIGN_MAP = 5,
		LEVEL_TYPE_CHAPTER_MAP = 6,
		LEVEL_TYPE_HERO_EXPLORE = 7,
		LEVEL_TYPE_ALLIANCE_BOSS = 8,
		LEVEL_TYPE_AVA_MAP = 9
	}
}
