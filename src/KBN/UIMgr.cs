namespace KBN
{
	// The scene levels that GameMain loads additively over level 1 (its own level).
	public class UIMgr
	{
		public const int CITY = 2;
		public const int FIELD = 3;
		public const int WORLDMAP = 4;
		public const int CAMPAIGN_MAP = 5;
		public const int CHAPTER_MAP = 6;
		public const int HERO_EXPLORE = 7;
		public const int ALLIANCE_BOSS = 8;
		public const int WORLDMAP2 = 9;
	}
}
