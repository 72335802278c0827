namespace KBN
{
	// The heroes' common settings (section "HeroCommon", one row, key 1).
	public class GDS_HeroCommon : GdsTable<DataTable.HeroCommon>
	{
	}
}
