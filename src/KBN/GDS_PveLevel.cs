namespace KBN
{
	// Campaign levels (section "PveLevel", key: level id).
	public class GDS_PveLevel : GdsTable<DataTable.PveLevel>
	{
		// The chapter of a level: CHAPTER_ID, else the level id's millions (chapter * 1000000 + ...).
		public static int ChapterOf(DataTable.PveLevel level)
		{
			return level.CHAPTER_ID > 0 ? level.CHAPTER_ID : level.ID / 1000 / 1000;
		}

		// The stars all levels of a chapter give (STAR each, 3 when the data give none).
		public int GetChapterTotalStars(int chapterId)
		{
			int total = 0;
			foreach (DataTable.IDataItem item in items.Values)
			{
				DataTable.PveLevel level = item as DataTable.PveLevel;
				if (level != null && ChapterOf(level) == chapterId)
				{
					total += level.STAR > 0 ? level.STAR : 3;
				}
			}
			return total;
		}
	}
}
