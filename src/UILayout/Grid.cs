/*
 * Lays pieces out on a table of row heights and column widths. AddItem records each piece's cell
 * and span, and grows the size lists so the span fits. Arrange turns the sizes into running
 * offsets and gives each piece the rectangle from its first cell's corner to the far edge of its
 * last cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	// Rows and columns of fixed or shared sizes; each piece fills the cells it spans.
	public class Grid : UILayoutItem
	{
		private class Cell
		{
			public UILayoutItem item;
			public int row;
			public int col;
			public int rowSpan = 1;
			public int colSpan = 1;
		}

		private List<UISize> rows = new List<UISize>();
		private List<UISize> cols = new List<UISize>();
		private List<Cell> cells = new List<Cell>();

		/// <summary>
		/// Missing entries are added as shares, so Row(3) on an empty grid makes four rows that
		/// split the height equally.
		/// </summary>
		private static UISize At(List<UISize> list, int index)
		{
			while (list.Count <= index)
				list.Add(new UISize());
			return list[index];
		}

		public UISize Row(int index)
		{
			return At(rows, index);
		}

		public UISize Col(int index)
		{
			return At(cols, index);
		}

		public void AddRow(UISize size)
		{
			rows.Add(size);
		}

		public void AddCol(UISize size)
		{
			cols.Add(size);
		}

		// Puts item in column index of the first row, spanning span columns.
		public void AddItem(UILayoutItem item, uint index, uint span)
		{
			AddItem(item, 0, (int)index, 1, (int)span);
		}

		public void AddItem(UILayoutItem item, int row, int col, int rowSpan, int colSpan)
		{
			// Makes sure the span's last row and column exist. A span below 1 counts as 1, so an
			// item at row 2 with rowSpan 2 grows the rows to four.
			Row(row + Mathf.Max(1, rowSpan) - 1);
			Col(col + Mathf.Max(1, colSpan) - 1);
			Cell c = new Cell();
			c.item = item;
			c.row = row;
			c.col = col;
			c.rowSpan = Mathf.Max(1, rowSpan);
			c.colSpan = Mathf.Max(1, colSpan);
			cells.Add(c);
		}

		// The offsets of the sizes in total: fixed ones take their value, shares split the rest.
		private static float[] Offsets(List<UISize> sizes, float total)
		{
			if (sizes.Count == 0)
				sizes.Add(new UISize());
			float fixedSum = 0;
			int stars = 0;
			for (int i = 0; i < sizes.Count; i++)
			{
				if (sizes[i].IsStar)
					stars++;
				else
					fixedSum += sizes[i].Value;
			}
			// With Rows "170,*" and a height of 960, fixedSum is 170 and the share is 790, giving
			// offsets 0, 170, 960. Fixed sizes larger than total leave each share at 0, and the
			// offsets run past the edge.
			float share = stars > 0 ? Mathf.Max(0, total - fixedSum) / stars : 0;
			float[] offsets = new float[sizes.Count + 1];
			for (int i = 0; i < sizes.Count; i++)
				offsets[i + 1] = offsets[i] + (sizes[i].IsStar ? share : sizes[i].Value);
			return offsets;
		}

		public override void Arrange(Rect area)
		{
			base.Arrange(area);
			float[] ys = Offsets(rows, area.height);
			float[] xs = Offsets(cols, area.width);
			for (int i = 0; i < cells.Count; i++)
			{
				Cell c = cells[i];
				int r0 = Mathf.Min(c.row, rows.Count - 1);
				int r1 = Mathf.Min(c.row + c.rowSpan, rows.Count);
				int c0 = Mathf.Min(c.col, cols.Count - 1);
				int c1 = Mathf.Min(c.col + c.colSpan, cols.Count);
				c.item.Arrange(new Rect(area.x + xs[c0], area.y + ys[r0], xs[c1] - xs[c0], ys[r1] - ys[r0]));
			}
		}

		public override void Collect(List<KBN.UIObject> list)
		{
			for (int i = 0; i < cells.Count; i++)
				cells[i].item.Collect(list);
		}

		public override UILayoutItem FindItem(string name)
		{
			UILayoutItem found = base.FindItem(name);
			// The grid's own name is checked first, then the cells in the order they were added;
			// the first match wins.
			for (int i = 0; found == null && i < cells.Count; i++)
				found = cells[i].item.FindItem(name);
			return found;
		}
	}
}
