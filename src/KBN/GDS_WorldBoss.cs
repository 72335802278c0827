namespace KBN
{
	// World boss types (section "WorldBoss", key: boss type id).
	public class GDS_WorldBoss : GdsTable<DataTable.WorldBoss>
	{
	}
}
