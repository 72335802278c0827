using System;

namespace KBN
{
	// What the march-collect boost menu (MarchCarmotBuffMenu) is opened for: the resource type
	// the player's collecting marches gather (7: Carmot, else a common resource).
	[Serializable]
	public class CollectResourcesInfo
	{
		public const int CARMOT = 7;

		public int resourcesType;

		public CollectResourcesInfo()
		{
		}

		public CollectResourcesInfo(int resourcesType)
		{
			this.resourcesType = resourcesType;
		}
	}
}
