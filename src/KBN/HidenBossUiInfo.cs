namespace KBN
{
	// Where the boss menu stands among the unlocked hidden bosses: the position (1-based) of the one
	// shown, how many there are, and the chapters of the one before and after it.
	public class HidenBossUiInfo
	{
		public int curHidenBossIndex;
		public int unlockHidenBossNum;
		public int lastChapterID;
		public int nextChapterID;
	}
}
