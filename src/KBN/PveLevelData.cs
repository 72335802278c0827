namespace KBN
{
	// The player's best and last results on one campaign level: the score and the battle's
	// records as ReportMenu reads them: speed its efficiency, vitality, tactics its time.
	public class PveLevelData
	{
		public int levelID;
		public int highestStar;
		public int highestScore;
		public int highestSpeed;
		public int highestTactics;
		public int highestVitality;
		public int lastScore;
		public int lastSpeed;
		public int lastTactics;
		public int lastVitality;
		public bool unlocked;
	}
}
