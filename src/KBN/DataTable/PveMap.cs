namespace KBN.DataTable
{
	// A map of a campaign chapter (section "PveMap", key: chapter * 1000 + map): the stars that open it.
	public class PveMap : IDataItem
	{
		public int ID;
		public int UNLOCK_STAR;
	}
}
