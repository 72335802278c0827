namespace KBN.DataTable
{
	// A VIP level (section "vip", key: level): the points it takes and the bonuses it gives.
	public class Vip : IDataItem
	{
		public int LEVEL;
		public int POINT;
		public int CONSTRUCT;
		public int TECH;
		public int FOOD;
		public int WOOD;
		public int STONE;
		public int ORE;
		public int GOLD;
		public int MERLINS_CHANCE;
		public int HERO_EXPLORE_DAY;
		public int HERO_EXPLORE_TIMES;
		public int HERO_RENOWN;
		public int HERO_SLEEP;
		public int PVE_ENERGY;
		public int PVE_LOGIN_ENERGY;
		public int PVE_MARCH_SPEEDUP;
		public int PVE_TROOP_RETURN;
	}
}
