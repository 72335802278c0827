namespace KBN
{
	// One entry of the monster event's reward pool log: who won how many gems from which boss.
	public class MonsterPoolEventData
	{
		public int logId;
		public int playerId;
		public string playerName = string.Empty;
		public int serverId;
		public string serverName = string.Empty;
		public int bossType;
		public int gems;
		public string rewardTime = string.Empty;
	}
}
