/*
 * Turns a collection of data into rows copied from a hidden template and lays them out on a grid.
 * The grid is one column unless the width holds at least two colDist steps, or one row when only
 * colDist is set. The scroll position m_nOffSet stays between -m_nMaxOffset and 0. Update follows
 * the mouse: a drag near the list's direction moves it, and after release the last drag speed
 * carries it on and decays. Draw shifts each row by the offset, skips rows outside the view and
 * then draws the page label and page buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A list made from data: SetData makes one row a datum from the template item given to
	// Init (copied, SetRowData, handlerDelegate = itemDelegate when set) and lays the rows out in a
	// grid, colDist apart across and rowDist apart down. With no rowDist and a colDist the
	// list runs across instead of down. The player drags it; it reads as pages of its own
	// size (PageNum, CurrentPage, SetToPage), with optional page buttons.
	[Serializable]
	public class ScrollList : UIObject, ITouchable
	{
		public int rowDist;
		public int colDist;
		public int rowPerPage;
		public Button btnNextPage;
		public Button btnPrevPage;
		public bool drawPageNum;
		public bool updateable = true;
		public bool bindActRectToRect = true;
		public Rect actRect;

		[NonSerialized]
		public IEventHandler itemDelegate;
		[NonSerialized]
		public int m_nOffSet;
		[NonSerialized]
		public int m_nMaxOffset;

		protected ListItem itemTemplate;
		protected List<object> dataList = new List<object>();
		protected List<ListItem> items = new List<ListItem>();
		protected float responseAngle = 45;
		protected int zOrder;

		protected bool touching;
		protected bool moved;
		protected Vector2 touchStart;
		protected Vector2 lastTouch;
		protected float speed;
		protected bool movedRight;

		public static void UpdateItem(ListItem item)
		{
			if (item != null)
			{
				item.UpdateData();
			}
		}

		protected bool priv_horizontal()
		{
			// Only colDist with no rowDist makes the list run across; any rowDist keeps it running
			// down.
			return rowDist <= 0 && colDist > 0;
		}

		protected float priv_viewSize()
		{
			// The view's length along the scroll direction, which sets the page size and the
			// largest offset.
			return priv_horizontal() ? rect.width : rect.height;
		}

		public void Init(ListItem template)
		{
			Init();
			itemTemplate = template;
			if (template != null)
			{
				// The template only serves as a source to copy; each copy is made visible again in
				// priv_newItem.
				template.SetVisible(false);
			}
			NeedScreenRect = true;
			if (btnNextPage != null)
			{
				btnNextPage.OnClick = new OnClickHandle(priv_nextPage);
			}
			if (btnPrevPage != null)
			{
				btnPrevPage.OnClick = new OnClickHandle(priv_prevPage);
			}
		}

		private void priv_nextPage(object param)
		{
			SetToPage(CurrentPage() + 1);
		}

		private void priv_prevPage(object param)
		{
			SetToPage(CurrentPage() - 1);
		}

		// data: an Array, a list, or any other collection of the rows' data.
		public override void SetData(object data)
		{
			// ClearData keeps m_nOffSet, so the list's position survives new data, clamped later
			// by priv_layout.
			ClearData();
			// Data that is not a collection, including null, leaves the list empty.
			IEnumerable list = data as IEnumerable;
			if (list == null)
			{
				return;
			}
			foreach (object datum in list)
			{
				dataList.Add(datum);
			}
			for (int i = 0; i < dataList.Count; i++)
			{
				ListItem item = priv_newItem();
				if (item == null)
				{
					// With no template no rows are made, but dataList still holds every datum, so
					// GetDataLength counts data and not rows.
					break;
				}
				item.SetIndexInList(i);
				// Each row is told its index and the total count before SetRowData fills it.
				item.SetListCount(dataList.Count);
				// a row that found its handler itself in Init (e.g. its menu) keeps it when the list has none
				if (itemDelegate != null)
				{
					item.handlerDelegate = itemDelegate;
				}
				item.SetRowData(dataList[i]);
				items.Add(item);
			}
			priv_layout();
		}

		private ListItem priv_newItem()
		{
			if (itemTemplate == null)
			{
				return null;
			}
			// Copies are made from the template with Unity's Instantiate, and each copy gets its
			// own Init.
			ListItem item = UnityEngine.Object.Instantiate(itemTemplate) as ListItem;
			if (item == null)
			{
				return null;
			}
			item.SetVisible(true);
			item.Init();
			return item;
		}

		private void priv_layout()
		{
			int count = items.Count;
			float itemW = 0;
			float itemH = 0;
			if (itemTemplate != null)
			{
				// A positive DistNormal on the template gives the step; otherwise the template's
				// own size is used.
				itemW = itemTemplate.DistNormal.x > 0 ? itemTemplate.DistNormal.x : itemTemplate.rect.width;
				itemH = itemTemplate.DistNormal.y > 0 ? itemTemplate.DistNormal.y : itemTemplate.rect.height;
			}
			// rowDist and colDist override the item size as steps, so rows can overlap or leave
			// gaps.
			float stepX = colDist > 0 ? colDist : itemW;
			float stepY = rowDist > 0 ? rowDist : itemH;
			float content;
			if (priv_horizontal())
			{
				for (int i = 0; i < count; i++)
				{
					items[i].rect.x = i * stepX;
					items[i].rect.y = 0;
				}
				content = count * stepX;
			}
			else
			{
				int cols = 1;
				// Example: width 600 and colDist 200 gives 600 >= 400, so 3 columns; width 300
				// gives 1 column even though one step fits.
				if (colDist > 0 && rect.width >= colDist * 2)
				{
					cols = Mathf.Max(1, (int)(rect.width / colDist));
				}
				for (int i = 0; i < count; i++)
				{
					items[i].rect.x = (i % cols) * stepX;
					items[i].rect.y = (i / cols) * stepY;
				}
				// Rows round up: 7 items in 3 columns with stepY 100 take 3 rows, so content is
				// 300.
				content = ((count + cols - 1) / cols) * stepY;
			}
			// With content 300 and a view of 250, the largest offset is 50; content shorter than
			// the view gives 0, so the list cannot scroll.
			m_nMaxOffset = (int)Mathf.Max(0, content - priv_viewSize());
			priv_clamp();
		}

		private void priv_clamp()
		{
			// Offsets are zero or negative: -50 moves the content 50 pixels up or left.
			m_nOffSet = Mathf.Clamp(m_nOffSet, -m_nMaxOffset, 0);
		}

		// Lays the rows out again (after the list's rect changed).
		public void AutoLayout()
		{
			priv_layout();
		}

		public void ForEachItem(Action<ListItem> func)
		{
			if (func == null)
			{
				return;
			}
			for (int i = 0; i < items.Count; i++)
			{
				func(items[i]);
			}
		}

		// Visits the rows until func returns false.
		public void ForEachItem(Func<ListItem, bool> func)
		{
			if (func == null)
			{
				return;
			}
			for (int i = 0; i < items.Count; i++)
			{
				if (!func(items[i]))
				{
					break;
				}
			}
		}

		public ListItem GetItem(int index)
		{
			if (index < 0 || index >= items.Count)
			{
				return null;
			}
			return items[index];
		}

		public List<ListItem> GetItemLists()
		{
			return items;
		}

		public int GetDataLength()
		{
			return dataList.Count;
		}

		public void UpdateData()
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].UpdateData();
			}
		}

		// Drops the rows (destroying the copies) and the data.
		public override void Clear()
		{
			ClearData();
			m_nOffSet = 0;
		}

		public override void ClearData()
		{
			for (int i = 0; i < items.Count; i++)
			{
				// Rows are destroyed as well as dropped, so references kept from GetItem or
				// GetItemLists become stale.
				UIObject.TryDestroy(items[i]);
			}
			items.Clear();
			dataList.Clear();
			m_nMaxOffset = 0;
		}

		// Drops the rows and data but keeps the scroll position.
		public void ClearData2()
		{
			int offset = m_nOffSet;
			ClearData();
			m_nOffSet = offset;
		}

		public void ResetPos()
		{
			m_nOffSet = 0;
			speed = 0;
		}

		public void MoveToTop()
		{
			ResetPos();
		}

		public void SetOffSet(int offset)
		{
			// Out-of-range values are pinned to the nearest end.
			m_nOffSet = offset;
			priv_clamp();
		}

		// Angle from the list's direction within which a drag moves the list.
		public void SetResposeAngle(float angle)
		{
			responseAngle = angle;
		}

		public void SetZOrder(int z)
		{
			zOrder = z;
		}

		public int PageNum()
		{
			float view = priv_viewSize();
			if (view <= 0)
			{
				return 1;
			}
			// Example: max offset 50 and view 250 gives 300/250 = 1.2, ceil to 2 pages; the 0.001
			// keeps an exact fit such as max 0 (1.0) from rounding to 2.
			return Mathf.Max(1, Mathf.CeilToInt((m_nMaxOffset + view) / view - 0.001f));
		}

		public int CurrentPage()
		{
			float view = priv_viewSize();
			if (view <= 0)
			{
				return 0;
			}
			// Example: offset -250 with a view of 250 gives page 1, shown as "2/…".
			return Mathf.Clamp(Mathf.RoundToInt(-m_nOffSet / view), 0, PageNum() - 1);
		}

		public void SetToPage(int page)
		{
			page = Mathf.Clamp(page, 0, PageNum() - 1);
			// Page 1 of a 250 view asks for -250, which the clamp pins to -m_nMaxOffset when less
			// content remains.
			m_nOffSet = -(int)(page * priv_viewSize());
			priv_clamp();
			// Setting a page stops any coasting left over from a drag.
			speed = 0;
		}

		// True when the last drag went right (or down).
		public bool bIsMoveRight()
		{
			return movedRight;
		}

		public bool IsMoved()
		{
			// Only true while the button is still held after the drag was accepted.
			return touching && moved;
		}

		public override void Update()
		{
			if (bindActRectToRect)
			{
				// Once Draw has computed the screen rect, touches are tested against it; before
				// that the local rect is used.
				actRect = ScreenRect.width > 0 ? ScreenRect : rect;
			}
			if (updateable)
			{
				for (int i = 0; i < items.Count; i++)
				{
					items[i].Update();
				}
			}
			priv_updateTouch();
		}

		private void priv_updateTouch()
		{
			Vector3 mouse = Input.mousePosition;
			// Input.mousePosition counts y from the bottom, GUI rects from the top, so y is
			// flipped.
			Vector2 pos = new Vector2(mouse.x, Screen.height - mouse.y);
			if (!touching)
			{
				if (Input.GetMouseButtonDown(0) && actRect.Contains(pos))
				{
					touching = true;
					moved = false;
					touchStart = pos;
					lastTouch = pos;
					speed = 0;
				}
				else if (speed != 0)
				{
					// Coasting: the last frame's drag delta is applied and shrinks by 0.9 each
					// frame, so 20 goes 18, 16.2 and so on, stopping under 1 after about 29 frames
					// or at either end.
					m_nOffSet += (int)speed;
					speed *= 0.9f;
					if (Mathf.Abs(speed) < 1 || m_nOffSet > 0 || m_nOffSet < -m_nMaxOffset)
					{
						speed = 0;
					}
					priv_clamp();
				}
				return;
			}
			if (!Input.GetMouseButton(0))
			{
				touching = false;
				// While held the offset is not clamped, so the list can be pulled past its ends;
				// letting go pins it back.
				priv_clamp();
				return;
			}
			Vector2 delta = pos - lastTouch;
			lastTouch = pos;
			Vector2 total = pos - touchStart;
			float along = priv_horizontal() ? delta.x : delta.y;
			float across = priv_horizontal() ? total.y : total.x;
			float alongTotal = priv_horizontal() ? total.x : total.y;
			// A drag counts only after it passes 8 pixels; while it stays outside the response
			// angle this test repeats each frame.
			if (!moved && total.magnitude > 8)
			{
				// Example on a list running down: a total of 3 across and 10 along gives about 17
				// degrees, within the default 45, so the list moves.
				float angle = Mathf.Atan2(Mathf.Abs(across), Mathf.Abs(alongTotal)) * Mathf.Rad2Deg;
				moved = angle <= responseAngle;
			}
			if (moved)
			{
				m_nOffSet += (int)along;
				// The last frame's delta becomes the speed used for coasting after release.
				speed = along;
				// The direction is taken from the whole drag since touch start, not from the last
				// frame.
				movedRight = alongTotal > 0;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			bool horizontal = priv_horizontal();
			float view = priv_viewSize();
			for (int i = 0; i < items.Count; i++)
			{
				ListItem item = items[i];
				Rect r = item.rect;
				// Rows are placed by the offset only while drawn; item.rect is restored afterwards
				// so layout positions stay unshifted.
				float start = horizontal ? r.x + m_nOffSet : r.y + m_nOffSet;
				float size = horizontal ? r.width : r.height;
				// Rows wholly before 0 or past the view's length are skipped; rows that overlap an
				// edge are drawn and cut by the group.
				if (start + size < 0 || start > view)
				{
					continue;
				}
				if (horizontal)
				{
					item.rect.x = start;
				}
				else
				{
					item.rect.y = start;
				}
				item.Draw();
				item.rect = r;
			}
			GUI.EndGroup();
			if (drawPageNum && PageNum() > 1)
			{
				GUI.Label(new Rect(rect.x, rect.yMax, rect.width, 30), (CurrentPage() + 1) + "/" + PageNum());
				if (btnPrevPage != null)
				{
					btnPrevPage.Draw();
				}
				if (btnNextPage != null)
				{
					btnNextPage.Draw();
				}
			}
			// The screen rect computed here is what Update uses as the touch area in the next
			// frame.
			prot_calcScreenRect();
			return 0;
		}
	}
}
