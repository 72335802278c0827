using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	// The top of a layout: the logical screen (640 x 960 unless the layout says) and the
	// pieces in it. A frame read from no layout file gives an empty grid for any name asked
	// for, so a menu without its layout file still has one to fill.
	public class UIFrame : UILayoutItem
	{
		public float Width = 640f;
		public float Height = 960f;
		public bool CreateMissing;

		private List<UILayoutItem> items = new List<UILayoutItem>();

		public void AddItem(UILayoutItem item)
		{
			if (item != null)
				items.Add(item);
		}

		public override UILayoutItem FindItem(string name)
		{
			UILayoutItem found = base.FindItem(name);
			for (int i = 0; found == null && i < items.Count; i++)
				found = items[i].FindItem(name);
			if (found == null && CreateMissing)
			{
				Grid g = new Grid();
				g.Name = name;
				items.Add(g);
				found = g;
			}
			return found;
		}

		public void Arrange()
		{
			Arrange(new Rect(0, 0, Width, Height));
		}

		public override void Arrange(Rect area)
		{
			base.Arrange(area);
			for (int i = 0; i < items.Count; i++)
				items[i].Arrange(area);
		}

		public override void Collect(List<KBN.UIObject> list)
		{
			for (int i = 0; i < items.Count; i++)
				items[i].Collect(list);
		}
	}
}
