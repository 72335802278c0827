namespace KBN
{
	// What a leaderboard request (getLeaderboard.php "action") asks for: a page of the board,
	// or a search by keyword (only a search sends the keyword).
	public enum ActionType
	{
		Browse = 1,
		Search = 2
	}
}
