/*
 * Names the building type ids as int constants so code compares against names, not bare numbers.
 * The ids have gaps (6, 10, 17, 18 and 21 are unnamed), so code must not treat them as a dense
 * range.
 */
namespace KBN
{
	// Building type ids, as the seed (buildings.city<id>.pos<slot>.a0) and the building data key them.
	public static class BuildingType
	{
		public const int CASTLE = 0;
		public const int FARM = 1;
		public const int SAWMILL = 2;
		public const int QUARRY = 3;
		public const int MINE = 4;
		public const int COTTAGE = 5;
		public const int KNIGHTS_HALL = 7;
		public const int EMBASSY = 8;
		public const int STOREHOUSE = 9;
		public const int ACADEMY = 11;
		public const int RALLY_POINT = 12;
		public const int BARRACKS = 13;
		public const int WATCH_TOWER = 14;
		public const int BLACKSMITH = 15;
		public const int WORKSHOP = 16;
		public const int WALL = 19;
		public const int MUSEUM = 20;
		public const int HOSPITAL = 22;
		public const int TECHNOLOGY_TREE = 23;
		public const int WAR_HALL = 24;
	}
}
