namespace KBN
{
	// The daily login rewards of a month: one cell a day, laid out in rows of ColCnt cells.
	public class DailyLoginRewardData
	{
		public class CellData
		{
			public int ItemId;
			public int ItemCnt;
			public bool Special;
		}

		private CellData[] cells;
		private int colCnt;
		private int currentMonth;

		public DailyLoginRewardData(CellData[] cells, int colCnt, int currentMonth)
		{
			this.cells = cells;
			this.colCnt = colCnt > 0 ? colCnt : 1;
			this.currentMonth = currentMonth;
		}

		public CellData this[int index]
		{
			get
			{
				return cells[index];
			}
		}

		public int Length
		{
			get
			{
				return cells.Length;
			}
		}

		public int ColCnt
		{
			get
			{
				return colCnt;
			}
		}

		public int RowCnt
		{
			get
			{
				return (cells.Length + colCnt - 1) / colCnt;
			}
		}

		// 1..12, the month the cells are for.
		public int CurrentMonth
		{
			get
			{
				return currentMonth;
			}
		}
	}
}
