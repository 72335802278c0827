namespace KBN
{
	// Campaign bosses (section "PveBoss", key: level id).
	public class GDS_PveBoss : GdsTable<DataTable.PveBoss>
	{
	}
}
