using System.Collections.Generic;

namespace KBN
{
	// One layer of the alliance boss map: its number (0-based), the boss levels the alliance has
	// opened on it, the strength factor of its bosses (percent), and what each boss says (message and
	// speaker's avatar, by level index) when the menu shows it.
	public class AllianceBossLayerInfo
	{
		public int layer;
		public int factor = 100;
		public List<int> levelList = new List<int>();
		public List<string> leaveMsg = new List<string>();
		public List<string> avatar = new List<string>();
	}
}
