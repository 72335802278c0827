namespace KBN
{
	// Groups of game-data tables that load together: the common tables before the game starts, the
	// campaign (PVE) tables when the campaign is first entered.
	public enum GdsCategory
	{
		Json = 1,
		GdsCategoryCommon = 1,
		PVE = 2
	}
}
