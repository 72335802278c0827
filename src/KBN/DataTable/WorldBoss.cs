namespace KBN.DataTable
{
	// A world boss type (section "WorldBoss", key: boss type id).
	public class WorldBoss : IDataItem
	{
		public int ID;
		public string Boss_name;
		public string drama_normal;
		public string drama_angry;
		public string drama_weak;
		public string show_reward;
	}
}
