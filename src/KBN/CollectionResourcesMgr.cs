using UnityEngine;

namespace KBN
{
	// The resources that collect marches gather on the world map, by type
	// (0 gold, 1 food, 2 wood, 3 stone, 4 ore, 5 carmot): their names and icons.
	public class CollectionResourcesMgr
	{
		private static CollectionResourcesMgr singleton;

		public static CollectionResourcesMgr instance()
		{
			if (singleton == null)
				singleton = new CollectionResourcesMgr();
			return singleton;
		}

		public string GetResourceName(int type)
		{
			return Datas.getArString("ResourceName.a" + type);
		}

		public Texture2D GetResourceIcon(int type)
		{
			return TextureMgr.instance().LoadTexture("resource_icon_" + type, TextureType.ICON);
		}
	}
}
