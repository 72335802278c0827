using System.Collections.Generic;

namespace KBN
{
	// A player who has joined a rally: the troops sent (unit type -> count) and the march's state.
	public class RallyPartnerInfo
	{
		public int rallyId;
		public int fromUserId;
		public string fromName = string.Empty;
		public string fromUserPhoto = string.Empty;
		public int rallyMarchStatus;
		public long endTime;
		public long troopTotal;
		public Dictionary<int, int> units = new Dictionary<int, int>();
		public bool isSelected;
	}
}
