/*
 * Sends an item use with its target tile and the event's act id, and on the server's answer
 * updates the item stock and the AVA seed and tells menus.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Items used on the AVA map (avaUseItem.php), e.g. the outpost move to a tile.
	public class AvaInventory
	{
		private AvaManager manager;

		public AvaInventory(AvaManager manager)
		{
			this.manager = manager;
		}

		public void UseItem(int itemId, int x, int y)
		{
			WWWForm form = new WWWForm();
			form.AddField("itemId", itemId);
			form.AddField("x", x);
			form.AddField("y", y);
			form.AddField("actId", manager.Event.GetActId());
			UnityNet.shortRequest("avaUseItem.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// One item is taken per use, whatever the answer holds; the seed is replaced only
				// when the answer carries one, which may also change the event status.
				MyItems.instance().AddItem(itemId, -1);
				if (result["seed"] != null)
					manager.Seed.SetData(result["seed"]);
				MenuMgr.getInstance().sendNotification("ava_item_used", itemId);
			}), null);
		}
	}
}
