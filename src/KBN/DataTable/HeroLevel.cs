namespace KBN.DataTable
{
	// A level of a hero type: its attack, life and troop count.
	public class HeroLevel : IDataItem
	{
		public int LEVEL;
		public int ATTACK;
		public int LIFE;
		public int TROOP_NUM;
	}
}
