namespace KBN
{
	// How a buff's subtarget is named: every one, a building type, or the home city.
	public enum BuffSubtargetType
	{
		Universal = 0,
		BUILDING_ID = 1,
		Building = 1,
		Home = 2
	}
}
