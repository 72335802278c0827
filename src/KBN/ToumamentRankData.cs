namespace KBN
{
	// One row of the tournament leaderboard: place, player or alliance name, points, the
	// player's alliance, the rewards of that place (bonus) and whether they can be claimed
	// (status 1).
	public class ToumamentRankData
	{
		public int r_position;
		public string r_Name = string.Empty;
		public long r_Integration;
		public string r_AllianceOfPlayer = string.Empty;
		public int r_AllianceIdOfPlayer;
		public int status;
		public HashObject m_bonus;
	}
}
