namespace KBN.DataTable
{
	// A troop or fortification of the troop table (section "troop", key: type id; fortifications from 50).
	public class Troop : IDataItem
	{
		public int LIFE;
		public int ATTACK;
		public int SPEED;
		public int LOAD;
		public int UPKEEP;
		public int MIGHT;
		public int TIER;
		public int LIFE_RATE;
		public int ATTACK_RATE;
		public int TRAINABLE;
		public int Type;
		public string CITY;
		public int TAP;
	}
}
