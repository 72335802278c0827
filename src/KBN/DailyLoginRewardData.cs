namespace KBN
{
	// The daily login rewards of a month: one cell a day.
	public class DailyLoginRewardData
	{
		public class CellData
		{
			public int ItemId;
			public int ItemCnt;
			public bool Special;
		}
	}
}
