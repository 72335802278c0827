namespace KBN
{
	// The states of a city slot (City.state) under the names the city menus use.
	public static class CityState
	{
		public const int LOCKED = City.STATE_LOCKED;
		public const int CANADD = City.STATE_BUILDABLE;
		public const int USED = City.STATE_VALID;
		// Open, but its requirements are not met yet.
		public const int NOTADD = 3;

		public const int kLocked = LOCKED;
		public const int kBuildable = CANADD;
		public const int kValid = USED;
	}
}
