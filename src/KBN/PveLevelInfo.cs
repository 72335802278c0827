using System.Collections.Generic;

namespace KBN
{
	// What the boss menu and the result menu show of one campaign level: its boss (name, level,
	// icons, description), the stamina an attack costs, the score and stars reached, the attacks
	// made and allowed, the stories told before and after, and the rewards it gives.
	public class PveLevelInfo
	{
		public int levelID;
		public int type;
		public string bossName = string.Empty;
		public string desc = string.Empty;
		public string bossIcon = string.Empty;
		public string bossBackImg = string.Empty;
		public int bossLevel;
		public int enery;
		public int score;
		public int star;
		public int curAttackTimes;
		public int maxAttackTimes;
		public int startStoryID;
		public int successStoryID;
		public int failStoryID;
		public long gold;
		public long food;
		public long wood;
		public long stone;
		public long ore;
		public List<int> itemIDList = new List<int>();
	}
}
