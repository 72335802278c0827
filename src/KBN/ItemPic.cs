using System;
using UnityEngine;

namespace KBN
{
	// The picture of an item by its id: the item's tile of the item sprite.
	[Serializable]
	public class ItemPic : Label
	{
		protected int itemId;

		public override void Init()
		{
			base.Init();
			useTile = true;
			if (tile == null)
			{
				tile = TextureMgr.instance().ItemSpt().GetTile(null);
			}
		}

		public void SetId(int id)
		{
			itemId = id;
			useTile = true;
			tile = TextureMgr.instance().LoadTileOfItem(id);
		}

		public void SetId(long id)
		{
			SetId((int)id);
		}
	}
}
