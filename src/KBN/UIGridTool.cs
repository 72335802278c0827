using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A row of list items under a menu head (the buff icons of the campaign chrome): one item
	// per datum, side by side from x, at y below the head, within width.
	public class UIGridTool
	{
		public const float ITEM_SIZE = 60f;

		private MenuHead head;
		private float y;
		private bool horizontal = true;
		private UIGrid grid;
		private ListItem prefab;
		private float width;
		private float x;
		private List<ListItem> items = new List<ListItem>();

		public void Init(MenuHead head, float y, bool horizontal, UIGrid grid, ListItem prefab, float width, float x)
		{
			this.head = head;
			this.y = y;
			this.horizontal = horizontal;
			this.grid = grid;
			this.prefab = prefab;
			this.width = width;
			this.x = x;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void Refresh(List<object> data)
		{
			Clear();
			if (prefab == null || data == null)
				return;
			float step = data.Count > 0 ? Mathf.Min(ITEM_SIZE, width / data.Count) : ITEM_SIZE;
			for (int i = 0; i < data.Count; i++)
			{
				ListItem item = Object.Instantiate(prefab) as ListItem;
				if (item == null)
					continue;
				item.Init();
				item.SetRowData(data[i]);
				if (horizontal)
					item.rect = new Rect(x + i * step, y, step, ITEM_SIZE);
				else
					item.rect = new Rect(x, y + i * step, ITEM_SIZE, step);
				// an item may keep its place on its transform (it reads it back each frame)
				item.transform.localPosition = new Vector3(item.rect.x, item.rect.y, 0f);
				items.Add(item);
			}
		}

		public void Draw()
		{
			if (head != null && !head.isVisible())
				return;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
					items[i].Draw();
			}
		}

		public void Clear()
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
					UIObject.TryDestroy(items[i]);
			}
			items.Clear();
		}
	}
}
