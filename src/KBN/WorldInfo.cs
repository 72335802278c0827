using System;

namespace KBN
{
	// One world (server) of the world list: its name, when it opened, how full it is
	// (population 0 low, 1 medium, 2 high) and the player's name there, if the player has a city in it.
	[Serializable]
	public class WorldInfo
	{
		public int worldId;
		public string worldName;
		public string worldDate;
		public string playerName;
		public int population;
		public bool isMerging;
		public bool isTest;
	}
}
