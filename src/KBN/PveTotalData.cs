namespace KBN
{
	// The player's campaign totals (pveInfo.php "total"): stamina, stars and the stamina items.
	public class PveTotalData
	{
		public int samina;
		public int maxEnergy;
		public int totalStar;
		public int itemID;
		public int leftBuyNum;
		public int gem;
		public int advancedEnergy;
		public int advancedItemId;
		public int advancedItemLeftBuyNum;
		public int advancedItemPrice;
		public bool isNew;
		public long recoverTime;
		public long recoverInterval;
	}
}
