using System;

namespace KBN
{
	// A knight as the gear screens see it: who, which city, its level and the gear it wears
	// (Arms[category - 1], categories 1..6). From seed knights.city<id>.knt<kid>.
	[Serializable]
	public class Knight
	{
		public const int ARM_SLOTS = 6;

		// Levels above this one show as stars (serverSetting.KnightDefaultStartLevel); 0: no stars.
		private static int starStartLevel;

		public int KnightID;
		public string Name = "";
		public int CityID;
		public int Level;
		public int Locked;
		public bool isMyKnight = true;
		public Arm[] Arms = new Arm[ARM_SLOTS];

		[NonSerialized]
		public HashObject source;

		public static void SetStarStartLevel(int level)
		{
			starStartLevel = level;
		}

		public static bool IsStarLevel(int level)
		{
			return starStartLevel > 0 && level > starStartLevel;
		}

		// The level as shown: above the star start level the count of stars.
		public static string GetShowerLevel(int level)
		{
			if (IsStarLevel(level))
			{
				return (level - starStartLevel).ToString();
			}
			return level.ToString();
		}

		public bool IsHaveStar
		{
			get
			{
				return IsStarLevel(Level);
			}
		}

		public string ShowerLevel
		{
			get
			{
				return GetShowerLevel(Level);
			}
		}

		// Ids of knights the player can own are positive; NPC knights in reports are not.
		public bool IsIDValid()
		{
			return KnightID > 0;
		}

		public Arm GetArm(int category)
		{
			if (category < 1 || category > Arms.Length)
			{
				return null;
			}
			return Arms[category - 1];
		}

		public void SetArm(int category, Arm arm)
		{
			if (category >= 1 && category <= Arms.Length)
			{
				Arms[category - 1] = arm;
			}
		}

		// Writes the lock state back into the seed's knight record.
		public void SynLocked()
		{
			if (source != null)
			{
				source["locked"] = new HashObject(Locked);
			}
		}

		// Reads the knight again from its seed record (after the seed changed it).
		public void Parse()
		{
			if (source != null)
			{
				Parse(source, CityID);
			}
		}

		public void Parse(HashObject src, int cityId)
		{
			source = src;
			KnightID = _Global.INT32(src["knightId"]);
			Name = _Global.GetString(src["knightName"]);
			CityID = src["cityId"] == null ? cityId : _Global.INT32(src["cityId"]);
			Level = _Global.INT32(src["knightLevel"]);
			Locked = _Global.INT32(src["locked"]);
		}
	}
}
