using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	// A piece of a layout: it is given a rectangle to fill and places what it holds in it.
	public abstract class UILayoutItem
	{
		public string Name = string.Empty;
		public Rect LayoutRect;

		// Places the item (and what it holds) in area.
		public virtual void Arrange(Rect area)
		{
			LayoutRect = area;
		}

		// Adds the game's UI objects this item places to list.
		public virtual void Collect(List<KBN.UIObject> list)
		{
		}

		public virtual UILayoutItem FindItem(string name)
		{
			return Name == name ? this : null;
		}
	}
}
