namespace KBN.DataTable
{
	// A hero (section "HeroBasic", key: hero id).
	public class HeroBasic : IDataItem
	{
		public int ID;
		public string NAME;
		public string HEAD_ICON;
		public string HEADBACKGROUND_ICON;
	}
}
