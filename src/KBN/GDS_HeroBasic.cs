namespace KBN
{
	// Heroes (section "HeroBasic", key: hero id).
	public class GDS_HeroBasic : GdsTable<DataTable.HeroBasic>
	{
	}
}
