namespace KBN
{
	// Kinds of campaign chapter (DataTable.PveChapter.TYPE).
	public class PveChapter
	{
		public enum PVE_CHAPTER_TYPE
		{
			NORMAL = 1,
			ELITE = 2,
			ALLIANCE = 3
		}
	}
}
