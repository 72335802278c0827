using System.Collections;
using UnityEngine;

namespace KBN
{
	// The main chrome's progress list: the queue items on show (QueueItem, as an Array), each row
	// with the game's ProgressSlot made for its item, whose button (btnSelect) opens the speed-up
	// menu for it (the tutorial's speed-up step points at the first row's).
	public class ProgressList : UnityScript.Lang.Array
	{
		private Hashtable slots = new Hashtable();

		// The row of the index-th queue item.
		public ProgressSlot getItem(int index)
		{
			QueueItem item = index >= 0 && index < length ? this[index] as QueueItem : null;
			if (item == null)
			{
				return null;
			}
			ProgressSlot slot = slots[item] as ProgressSlot;
			if (slot == null)
			{
				slot = UnityEngine.Object.Instantiate(Resources.Load("ProgressSlot", typeof(ProgressSlot))) as ProgressSlot;
				slot.Init(item);
				slot.btnSelect.NeedScreenRect = true;
				slots[item] = slot;
			}
			return slot;
		}
	}
}
