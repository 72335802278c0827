using System.Collections.Generic;
using System.IO;
using System.Text;

namespace KBN
{
	// A file cache of the world map's tile motifs, one data set for each world map (the main map and
	// the second map); the motifs are kept when the game closes.
	public class GhostMap
	{
		private static GhostMap instance;

		private Dictionary<string, string>[] dataSets = new Dictionary<string, string>[] { new Dictionary<string, string>(), new Dictionary<string, string>() };
		private int current;

		public static GhostMap getInstance()
		{
			if (instance == null)
			{
				instance = new GhostMap();
			}
			return instance;
		}

		// true: the second map's data set.
		public void switchDataSet(bool second)
		{
			current = second ? 1 : 0;
		}

		public void WriteToFile()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in dataSets[current])
			{
				sb.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
			}
			File.WriteAllText(GameMain.GetApplicationDataSavePath() + "/ghostmap" + current + ".txt", sb.ToString());
		}
	}
}
