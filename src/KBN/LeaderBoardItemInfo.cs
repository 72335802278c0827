namespace KBN
{
	// A row of a leaderboard: the player (or alliance) in that place and the score.
	public class LeaderBoardItemInfo
	{
		public int rank;
		public int userID;
		public string displayName = string.Empty;
		public int allianceId;
		public string allianceName = string.Empty;
		public long score;
		public object reward;
	}
}
