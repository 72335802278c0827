namespace KBN
{
	// What a buff raises.
	public enum BuffTarget
	{
		TROOPS = 1,
		BUILDING = 2,
		Attack = 3,
		Defense = 4,
		TIME_REDUCE_BUILD = 5
	}
}
