using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A plain list: each added item goes under the one before it; with growDown the list's
	// rect grows to hold them all.
	[Serializable]
	public class UIList : UIObject
	{
		public bool growDown;
		public int gap;

		protected List<UIObject> items = new List<UIObject>();
		protected float baseHeight = -1;

		public override void Init()
		{
			base.Init();
			if (baseHeight < 0)
			{
				baseHeight = rect.height;
			}
		}

		public void AddItem(UIObject item)
		{
			if (item == null)
			{
				return;
			}
			float y = 0;
			if (items.Count > 0)
			{
				UIObject last = items[items.Count - 1];
				y = last.rect.yMax + gap;
			}
			item.rect.y = y;
			items.Add(item);
			if (growDown && item.rect.yMax > rect.height)
			{
				rect.height = item.rect.yMax;
			}
		}

		public override void Clear()
		{
			Clear(false);
		}

		// Empties the list; with destroy the items (copies made for it) are destroyed too.
		public void Clear(bool destroy)
		{
			if (destroy)
			{
				for (int i = 0; i < items.Count; i++)
				{
					UIObject.TryDestroy(items[i]);
				}
			}
			items.Clear();
			if (growDown && baseHeight >= 0)
			{
				rect.height = baseHeight;
			}
		}

		public override void Update()
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					items[i].Update();
				}
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					items[i].Draw();
				}
			}
			GUI.EndGroup();
			return 0;
		}
	}
}
