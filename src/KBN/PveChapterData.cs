namespace KBN
{
	// The stars the player holds in one campaign chapter.
	public class PveChapterData
	{
		public int chapterID;
		public int curStar;
		public int totalStar;
		public bool unlocked;
		public bool completed;
	}
}
