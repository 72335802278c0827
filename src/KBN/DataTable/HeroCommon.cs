namespace KBN.DataTable
{
	// The heroes' common settings (section "HeroCommon", key 1).
	public class HeroCommon : IDataItem
	{
		public int EXPLORE_OFFSET;
		public string EXPLORE_FIRE;
		public string RENOWN_VALUE_;
	}
}
