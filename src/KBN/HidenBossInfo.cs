namespace KBN
{
	// A hidden boss of the campaign map: where it stands, how long it stays and its health.
	public class HidenBossInfo
	{
		public enum BOSS_TYHP
		{
			Star_Boss = 1,
			Special_Boss = 2
		}

		public int chapterID;
		public int slotID;
		public int type;
		public int curLevelID;
		public int lastLevelID;
		public int needStars;
		public long endTime;
		public long curHP;
		public long totalHP;
		public string bossName;
		public string bossIcon;
		public string bigBossIcon;
		public string chapterIcon;
	}
}
