namespace KBN.DataTable
{
	// A campaign boss (section "PveBoss", key: level id): its troops ("id*count"), attacks and timers.
	public class PveBoss : IDataItem
	{
		public int ID;
		public int LEVEL;
		public string LEVEL_BOSS_ICON;
		public string UINT;
		public int ATTACK_NUM;
		public int DISPPEAR_TIME;
		public int RECOVER_TIME;
	}
}
