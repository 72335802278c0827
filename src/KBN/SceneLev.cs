/*
 * Gives each loadable scene a fixed integer id, from Loading at 0 to AvaWorld at 9, so scenes are
 * passed and compared as plain ints.
 */
namespace KBN
{
	// The scene levels that GameMain loads (GameMain.loadLevel, curSceneLev).
	public static class SceneLev
	{
		public const int Loading = 0;
		public const int Main = 1;
		public const int City = 2;
		public const int Fields = 3;
		public const int World = 4;
		public const int PveCampaign = 5;
		public const int PveChapter = 6;
		public const int HeroExplore = 7;
		public const int AllianceBoss = 8;
		public const int AvaWorld = 9;
	}
}
