using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	// Holds one piece in a grid cell: the piece keeps its own size unless told to fill the cell,
	// and stands at the side (or the middle) of the cell it is told.
	public class UIObjContainForLayout : UILayoutItem
	{
		public enum FillHorizon
		{
			NONE,
			LEFT,
			CENTER,
			RIGHT,
			FILL
		}

		public enum FillVertical
		{
			NONE,
			TOP,
			CENTER,
			BOTTOM,
			FILL
		}

		// Which of the piece's sizes the cell must keep to (the grid sizes the cell from it).
		public enum LockType
		{
			NONE,
			WIDTH,
			HEIGHT,
			BOTH
		}

		private UILayoutItem item;
		private FillHorizon horizon = FillHorizon.FILL;
		private FillVertical vertical = FillVertical.FILL;
		private LockType lockType = LockType.NONE;

		public UILayoutItem Item
		{
			get { return item; }
		}

		public LockType Lock
		{
			get { return lockType; }
		}

		public void AddItem(UILayoutItem item, uint index, FillHorizon horizon, FillVertical vertical, LockType lockType)
		{
			this.item = item;
			this.horizon = horizon;
			this.vertical = vertical;
			this.lockType = lockType;
		}

		private Rect ownRect()
		{
			ObjToUI o = item as ObjToUI;
			if (o != null && o.Obj != null)
				return o.Obj.rect;
			return item == null ? new Rect() : item.LayoutRect;
		}

		public override void Arrange(Rect area)
		{
			base.Arrange(area);
			if (item == null)
				return;
			Rect own = ownRect();
			Rect r = area;
			if (horizon != FillHorizon.FILL)
			{
				r.width = own.width;
				if (horizon == FillHorizon.CENTER)
					r.x = area.x + (area.width - own.width) / 2f;
				else if (horizon == FillHorizon.RIGHT)
					r.x = area.xMax - own.width;
			}
			if (vertical != FillVertical.FILL)
			{
				r.height = own.height;
				if (vertical == FillVertical.CENTER)
					r.y = area.y + (area.height - own.height) / 2f;
				else if (vertical == FillVertical.BOTTOM)
					r.y = area.yMax - own.height;
			}
			item.Arrange(r);
		}

		public override void Collect(List<KBN.UIObject> list)
		{
			if (item != null)
				item.Collect(list);
		}

		public override UILayoutItem FindItem(string name)
		{
			UILayoutItem found = base.FindItem(name);
			if (found == null && item != null)
				found = item.FindItem(name);
			return found;
		}
	}
}
