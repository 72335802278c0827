namespace KBN.DataTable
{
	// A campaign chapter (section "PveChapter", key: chapter id).
	public class PveChapter : IDataItem
	{
		public int ID;
		public string NAME;
		public int TYPE;
		public int ENABLED;
		public int SLOT_ID;
		public int MAP_ID;
		public int ACTIVE_DURATION;
	}
}
