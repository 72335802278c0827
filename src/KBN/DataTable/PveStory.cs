namespace KBN.DataTable
{
	// A line of a campaign story (section "PveStory", key: line id).
	public class PveStory : IDataItem
	{
		public int ID;
		public string NAME;
		public string ICON;
		public string CONTENT;
		public int POSITION;
	}
}
