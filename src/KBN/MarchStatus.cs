namespace KBN
{
	// Where a march stands (seed and server "marchStatus").
	public enum MarchStatus
	{
		Inactive = 0,
		Marching = 1,
		AtDestination = 2,
		STATION = 2,
		Resource = 2,
		WaitForReport = 5,
		Rallying = 6,
		Retreated = 8,
		Aborting = 9,
		Waiting = 10
	}
}
