namespace KBN.DataTable
{
	// A campaign level (section "PveLevel", key: level id).
	public class PveLevel : IDataItem
	{
		public int ID;
		public int CHAPTER_ID;
		public int BOSS_ID;
		public int STAR;
	}
}
