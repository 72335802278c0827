/*
 * Adds chapter lookups to the generic chapter table: by chapter id through GetItemById, and by
 * slot through a scan of the loaded rows.
 */
namespace KBN
{
	// Campaign chapters (section "PveChapter", key: chapter id).
	public class GDS_PveChapter : GdsTable<DataTable.PveChapter>
	{
		/// <summary>
		/// -1 marks a missing chapter here and in GetChapterIdFromSlotId, so a real slot or id 0
		/// stays distinct.
		/// </summary>
		public int GetChapterSlotId(int chapterId)
		{
			DataTable.PveChapter chapter = GetItemById(chapterId);
			return chapter == null ? -1 : chapter.SLOT_ID;
		}

		/// <summary>
		/// Returns the first chapter met in items.Values whose SLOT_ID matches; null when none
		/// does.
		/// </summary>
		public DataTable.PveChapter GetChapterItemFromSlotId(int slotId)
		{
			foreach (DataTable.IDataItem item in items.Values)
			{
				DataTable.PveChapter chapter = item as DataTable.PveChapter;
				if (chapter != null && chapter.SLOT_ID == slotId)
				{
					return chapter;
				}
			}
			return null;
		}

		public int GetChapterIdFromSlotId(int slotId)
		{
			DataTable.PveChapter chapter = GetChapterItemFromSlotId(slotId);
			return chapter == null ? -1 : chapter.ID;
		}

		// Seconds the chapter stays open once started.
		public int GetChapterActiveDuration(int chapterId)
		{
			DataTable.PveChapter chapter = GetItemById(chapterId);
			return chapter == null ? 0 : chapter.ACTIVE_DURATION;
		}
	}
}
