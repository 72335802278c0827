using System.Collections.Generic;

namespace KBN
{
	// The one campaign march the player may have out (to a level or to the alliance boss).
	public class PveMarchData
	{
		public int marchID;
		public int cityID;
		public int knightId;
		public int levelID;
		public long marchTime;
		public long marchEndTime;
		public bool isAllianceBoss;
		public List<int> units = new List<int>();
	}
}
