/*
 * Names the server's integer march-kind codes as constants. Several names share a value (3, 9 and
 * 23), so they are aliases that compare equal and cannot both appear as case labels in one switch.
 */
namespace KBN
{
	// The kinds of march (seed and server "marchType"), as the int numbers they are.
	public static class MarchType
	{
		public const int MARCH_TYPE_TRANSPORT = 1;
		public const int MARCH_TYPE_REINFORCE = 2;
		public const int MARCH_TYPE_SCOUT = 3;
		/// <summary>
		/// Scout and Detective are plain aliases of MARCH_TYPE_SCOUT; a value of 3 matches all
		/// three.
		/// </summary>
		public const int Scout = 3;
		public const int Detective = 3;
		public const int MARCH_TYPE_ATTACK = 4;
		public const int MARCH_TYPE_REASSIGN = 5;
		public const int Research = 9;
		public const int MARCH_TYPE_SURVEY = 9;
		public const int MARCH_TYPE_PVE = 10;
		public const int MARCH_TYPE_AVA = 11;
		public const int MARCH_TYPE_ALLIANCE_BOSS = 12;
		public const int MARCH_TYPE_RALLY_JOIN = 13;
		public const int BMT_COLLECT = 20;
		public const int MARCH_TYPE_RALLY_ATTACK = 21;
		public const int MARCH_TYPE_RALLY_MISS = 22;
		public const int BMT_CARMOT = 23;
		public const int CARMOT = 23;
		public const int MARCH_TYPE_COLLECTION_KILLED = 24;
		public const int MARCH_OUTPOST_RETURN = 25;
		public const int MARCH_TYPE_WORLDBOSS = 101;
	}
}
