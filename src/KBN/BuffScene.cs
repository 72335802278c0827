namespace KBN
{
	// Where a buff works.
	public enum BuffScene
	{
		HOME = 1,
		Home = 1,
		SPEED_Up = 2,
		AVA = 3
	}
}
