namespace KBN
{
	// Campaign story lines (section "PveStory", key: line id). A story's lines are numbered
	// story * 100 + 1, + 2, ... (at most 99 lines).
	public class GDS_PveStory : GdsTable<DataTable.PveStory>
	{
	}
}
