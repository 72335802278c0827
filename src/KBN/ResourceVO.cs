using System;

namespace KBN
{
	// A resource as the transport and resource lists show it: what it is, how much the city owns
	// and how much the player picked.
	[Serializable]
	public class ResourceVO
	{
		public int id;
		public string name = "";
		public long owned;
		public long selectNum;
	}
}
