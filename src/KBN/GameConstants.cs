namespace KBN
{
	// Constants several screens share.
	public static class GameConstants
	{
		// WildernessVO.tileStatus: recovering after conquest, recovered (nothing to wait for),
		// available, abandoned.
		public enum WILDERNESS_TILE_STATUS
		{
			ABANDONED = -2,
			AVAILABLE = -1,
			RECOVERING = 0,
			EMPTY = 1
		}

		// Item ids of the speed-ups the march and gathering speed-up lists offer.
		public enum ItemType
		{
			STANDARD_MARCH_BOOK_ID = 55,
			HIGH_MARCH_BOOK_ID = 57,
			COLLECT_SPEED = 58,
			COLLECT_SPEED2 = 59
		}

		// Resource types as the castle overview pushes their detail pages (0 = gold, as Resource ids).
		public enum DataResourceType
		{
			GOLD_TYPE = 0,
			FOOD_TYPE = 1,
			WOOD_TYPE = 2,
			STONE_TYPE = 3,
			STEEL_TYPE = 4
		}

		// Indices into the castle overview's current-production list.
		public enum DataResourceInfo
		{
			GOLD_IDX = 0,
			NET_FOOD_IDX = 1,
			WOOD_IDX = 2,
			STONE_IDX = 3,
			STEEL_IDX = 4
		}
	}
}
