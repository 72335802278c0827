namespace KBN
{
	// The scene levels by name, as the scene controllers tell GameMain which level has loaded.
	public class LevelInfo
	{
		public enum GAME_LEVEL
		{
			GAME_LEVEL_LOADING = 0,
			GAME_LEVEL_MAIN = 1,
			GAME_LEVEL_CITY = 2,
			GAME_LEVEL_FIELDS = 3,
			GAME_LEVEL_WORLD = 4,
			GAME_LEVEL_CAMPAIGN = 5,
			GAME_LEVEL_CHAPTER = 6,
			GAME_LEVEL_HERO_EXPLORE = 7,
			GAME_LEVEL_ALLIANCE_BOSS = 8,
			GAME_LEVEL_AVA_WORLD = 9
		}
	}
}
