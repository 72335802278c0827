namespace KBN
{
	// VIP levels (section "vip", key: level).
	public class GDS_Vip : GdsTable<DataTable.Vip>
	{
		public int GetVipMaxLevel()
		{
			int max = 0;
			foreach (string key in items.Keys)
			{
				int level = _Global.INT32(key);
				if (level > max)
				{
					max = level;
				}
			}
			return max;
		}
	}
}
