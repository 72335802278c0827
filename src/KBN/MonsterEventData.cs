namespace KBN
{
	// The monster event (monsterEvent.php): its times, the common and elite bosses, what the
	// player may still do for free, and the result of the last attack.
	public class MonsterEventData
	{
		public int eventId;
		public string startTime = string.Empty;
		public long startUnixTime;
		public string endTime = string.Empty;
		public long endUnixTime;
		public string openTime = string.Empty;

		public int curCommonPool;
		public int curElitePool;
		public int dailyFree;

		public int curCommonBossId;
		public string commonName = string.Empty;
		public string commonBackground = string.Empty;
		public string commonPicture = string.Empty;
		public string commonDescription = string.Empty;
		public int commonCost;
		public int curCommonBossBlood;
		public int commonFree;
		public int commonFreeOnce;
		public int curCommonSort;

		public int curEliteBossId;
		public string eliteName = string.Empty;
		public string eliteBackground = string.Empty;
		public string elitePicture = string.Empty;
		public string eliteDescription = string.Empty;
		public int eliteCost;
		public int curEliteBossBlood;
		public int eliteFree;
		public int eliteFreeOnce;
		public int curEliteSort;

		public int getFreeTimes;
		public int isDead;
		public int isRun;
		public int crit;
		public object[] attackReward = new object[0];
		public object[] deadReward = new object[0];
		public int dropGems;

		// What the next attack on the common (1) or elite (2) boss costs in monster items (0 while free).
		public int GetCurCost(int bossType)
		{
			if (bossType == 2)
				return eliteFree > 0 ? 0 : eliteCost;
			return (dailyFree > 0 || commonFree > 0) ? 0 : commonCost;
		}

		// Forgets the result of the last attack before the next one's comes in.
		public void ClearAttackData()
		{
			getFreeTimes = 0;
			isDead = 0;
			isRun = 0;
			crit = 0;
			attackReward = new object[0];
			deadReward = new object[0];
			dropGems = 0;
			commonFreeOnce = 0;
			eliteFreeOnce = 0;
		}
	}
}
