namespace KBN
{
	// A page of the alliance boss damage board (this round's or last round's, alliances' or
	// players'), and whether the player's alliance or the player has this round's or last
	// round's reward still to take.
	public class AllianceBossDamageLeaderBoard : LeaderBoardInfoBase
	{
		public bool curAlReward;
		public bool curPerReward;
		public bool lastAlReward;
		public bool lastPerReward;

		// The board as LeaderBoardInfoBase reads it, plus the reward flags
		// {curAlReward, curPerReward, lastAlReward, lastPerReward}.
		public void ParseDamageJson(HashObject result)
		{
			ParseJson(result);
			curAlReward = _Global.GetBoolean(result["curAlReward"]);
			curPerReward = _Global.GetBoolean(result["curPerReward"]);
			lastAlReward = _Global.GetBoolean(result["lastAlReward"]);
			lastPerReward = _Global.GetBoolean(result["lastPerReward"]);
		}
	}
}
