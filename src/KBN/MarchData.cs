using System;

namespace KBN
{
	// A march as an outpost's deployment panel lists it: its ids, its general, the march's seed
	// entry, and the heroes' data once the detail is asked of the server.
	[Serializable]
	public class MarchData
	{
		public int marchId;
		public int marchType;
		public int cityId;
		public string knightShowName;
		public string knightTexName;
		public HashObject rawData;
		public HashObject heroData;
	}
}
