namespace KBN
{
	// A chat sender's rank in the alliance.
	public enum AlliancePosition
	{
		MEMBER = 0,
		MANAGER = 1,
		PRESIDENT = 2
	}
}
