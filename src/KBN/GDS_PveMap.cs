namespace KBN
{
	// Campaign maps (section "PveMap", key: chapter * 1000 + map).
	public class GDS_PveMap : GdsTable<DataTable.PveMap>
	{
		public int GetUnlockStar(int mapId)
		{
			DataTable.PveMap map = GetItemById(mapId);
			return map == null ? 0 : map.UNLOCK_STAR;
		}
	}
}
