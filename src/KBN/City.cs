using System;

namespace KBN
{
	// One of the player's city slots (CityQueue): the city built there, or when it opens.
	public class City
	{
		// One thing a new city needs: an item (need = item id), a player level (need = level) or
		// a conquered plain (need = 1).
		public class BuildRequirement
		{
			public string title = string.Empty;
			public bool isMet;
			public bool needItem;
			public int need;
		}

		public const int STATE_LOCKED = 0;
		public const int STATE_BUILDABLE = 1;
		public const int STATE_VALID = 2;

		public int cityId;
		public string cityName = string.Empty;
		public int citySequence;
		public int x;
		public int y;
		public int provinceId;
		public int state = STATE_LOCKED;
		public bool bCreat;
		public bool bAttacked;
		public bool flash;
		public long UnblockedTime;
		public bool isOpenedByServer;
		public int dependencyCityId;
		public long closeDependTimeStart = -1;
		public long closeDependTimeEnd = -1;
		public BuildRequirement reqItem;
		public BuildRequirement reqLevel;
		public BuildRequirement reqPlain;

		// All the requirements are met (a missing one counts as met).
		public bool RequirementsMet()
		{
			return (reqItem == null || reqItem.isMet) && (reqLevel == null || reqLevel.isMet) && (reqPlain == null || reqPlain.isMet);
		}
	}
}
