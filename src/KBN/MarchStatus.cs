namespace KBN
{
	// Where a march stands (seed and server "marchStatus"), as the int numbers it is.
	public static class MarchStatus
	{
		public const int Inactive = 0;
		public const int Marching = 1;
		public const int AtDestination = 2;
		public const int STATION = 2;
		public const int Resource = 2;
		public const int WaitForReport = 5;
		public const int Rallying = 6;
		public const int Retreated = 8;
		public const int Aborting = 9;
		public const int Waiting = 10;
	}
}
