namespace KBN
{
	// One kind of troop a campaign boss fields: the unit id and how many.
	public class BossTroopInfo
	{
		public int troopID;
		public long troopAmount;
	}
}
