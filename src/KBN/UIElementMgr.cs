using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Draws the UI objects a layout grid places: CatchElement collects them, Reorder lays the
	// grid out on the logical screen, Draw draws the visible ones in order.
	public class UIElementMgr
	{
		private List<UIObject> elements = new List<UIObject>();

		public List<UIObject> Elements
		{
			get { return elements; }
		}

		public void CatchElement(UILayout.Grid grid)
		{
			elements.Clear();
			if (grid != null)
				grid.Collect(elements);
		}

		public void Reorder(UILayout.Grid grid)
		{
			if (grid != null)
				grid.Arrange(new Rect(0, 0, _Global.LogicScreenWidth, _Global.LogicScreenHeight));
		}

		public void Draw()
		{
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] != null && elements[i].isVisible())
					elements[i].Draw();
			}
		}

		public bool IsHitUI(Vector2 pos)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				UIObject e = elements[i];
				if (e != null && e.isVisible() && e.rect.Contains(pos))
					return true;
			}
			return false;
		}
	}
}
