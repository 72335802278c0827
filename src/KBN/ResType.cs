namespace KBN
{
	// Resource ids, as the seed keys them (citystats gold = 0, resources rec<id>).
	public static class ResType
	{
		public const int GOLD = 0;
		public const int FOOD = 1;
		public const int WOOD = 2;
		public const int STONE = 3;
		public const int ORE = 4;
		public const int CARMOT = 7;
	}
}
