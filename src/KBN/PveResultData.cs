using System.Collections.Generic;

namespace KBN
{
	// The outcome of a campaign battle (the march report): the level and its type, the score and
	// stars won, whether it is the first win or a new record, the hero it unlocks and the rewards (itemList: one item id per item won).
	public class PveResultData
	{
		public int levelID;
		public int type;
		public int score;
		public int star;
		public bool isFirstWin;
		public bool isNewrecord;
		public int unlockHeroID;
		public long gold;
		public long food;
		public long wood;
		public long stone;
		public long ore;
		public List<int> itemList = new List<int>();
	}
}
