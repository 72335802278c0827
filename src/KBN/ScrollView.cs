using System;
using UnityEngine;

namespace KBN
{
	// A vertical list of widgets clipped to its rect. AutoLayout stacks the added items (with
	// IntervalSize between them); the player drags the list up and down; it slides on after a
	// drag and stops at the ends. m_nOffSet is the scroll offset (0 at the top, down to
	// -m_nMaxOffset at the bottom). A horizontal strip (the view sets horizontal) lays its items in
	// a row from the left and is dragged left and right.
	[Serializable]
	public class ScrollView : ComposedUIObj
	{
		public enum Panel_State
		{
			IDLE,
			DRAG,
			SLIDE,
			MOVE,
			DELETE_ITEM_ANIMATION
		}

		/// <summary>
		/// Pixels along the scroll axis from the touch start before a drag counts as moved. A tap
		/// that jitters less than this still clicks.
		/// </summary>
		protected const float DRAG_THRESHOLD = 8.0f;
		/// <summary>
		/// Speed is multiplied by this each Update and the slide ends below 1 px per frame: from 20
		/// it takes about 29 frames.
		/// </summary>
		protected const float SLIDE_DAMPING = 0.9f;

		public int IntervalSize;
		public bool scrollAble = true;
		public bool touchEnable = true;
		public bool IsDebug;
		// When true a drag anywhere on the screen moves the list, not only on its rect.
		public bool HoleScreenAct;
		// The window of the whole list (its height is the content's, set by AutoLayout).
		public Rect windowRect;
		// The list's rect on screen as last drawn: where it takes drags.
		public Rect actRect;
		public ScrollBar scrollBar;
		// The items stand in a row (a strip, e.g. the gear's hammers), not in a column.
		public bool horizontal;
		// Called when the player pulls the list up past its bottom.
		[NonSerialized]
		public Action OnDropDown;

		// The container the list fills (AspectContainer.Init), or null.
		[NonSerialized]
		public UIObject container;
		[NonSerialized]
		public float m_nOffSet;
		[NonSerialized]
		public int m_nMaxOffset;
		[NonSerialized]
		public Panel_State m_state = Panel_State.IDLE;
		[NonSerialized]
		public bool m_bTouch;

		protected float contentHeight;
		// The max offset as the list was at its last Update: the bottom the player saw before
		// items added since were laid out.
		protected int seenMaxOffset;
		protected float slideSpeed;
		protected float moveTarget;
		protected Vector2 touchStart;
		protected Vector2 lastTouch;
		protected float dragDistance;
		protected bool moved;

		public override void Init()
		{
			base.Init();
			// the fixed children (the prefab's own) are ready before the list is used
			if (component != null)
			{
				for (int i = 0; i < component.Length; i++)
				{
					if (component[i] != null)
						component[i].Init();
				}
			}
			NeedScreenRect = true;
			m_nOffSet = 0;
			m_state = Panel_State.IDLE;
			moved = false;
			// the list begins anew: the items added before go (the game destroys them, then calls
			// Init and adds the new ones, e.g. RallyPanel.updateRallyList)
			clearUIObject();
		}

		public override void clearUIObject()
		{
			base.clearUIObject();
			contentHeight = 0;
			m_nMaxOffset = 0;
			seenMaxOffset = 0;
			m_nOffSet = 0;
		}

		public override void AutoLayout()
		{
			if (horizontal)
			{
				priv_layoutRow();
				return;
			}
			if (container != null)
			{
				// The container's size wins over the prefab rect on every layout.
				rect = new Rect(0, 0, container.rect.width, container.rect.height);
			}
			float y = 0;
			int count = priv_count();
			for (int i = 0; i < count; i++)
			{
				UIObject obj = priv_item(i);
				if (obj == null || !obj.visible)
				{
					continue;
				}
				obj.rect.y = y;
				y += obj.rect.height + IntervalSize;
			}
			// Drops the gap after the last item: heights 100 and 50 with interval 10 put items at
			// y 0 and 110, giving content 160.
			if (y > 0 && IntervalSize > 0)
			{
				y -= IntervalSize;
			}
			contentHeight = y;
			windowRect = new Rect(0, 0, rect.width, contentHeight);
			// Content 160 in a rect 100 tall gives 60, so the offset runs from 0 to -60. Content
			// shorter than the rect gives 0 and no scrolling.
			m_nMaxOffset = (int)Mathf.Max(0, contentHeight - rect.height);
			priv_clamp();
		}

		// A strip: the items from the left, IntervalSize apart; contentHeight is the row's length.
		private void priv_layoutRow()
		{
			float x = 0;
			int count = priv_count();
			for (int i = 0; i < count; i++)
			{
				UIObject obj = priv_item(i);
				if (obj == null || !obj.visible)
				{
					continue;
				}
				obj.rect.x = x;
				x += obj.rect.width + IntervalSize;
			}
			if (x > 0 && IntervalSize > 0)
			{
				x -= IntervalSize;
			}
			contentHeight = x;
			// In a strip, contentHeight holds the row's width, and the max offset is measured
			// against rect.width.
			windowRect = new Rect(0, 0, contentHeight, rect.height);
			m_nMaxOffset = (int)Mathf.Max(0, contentHeight - rect.width);
			priv_clamp();
		}

		// The list's items: the prefab's fixed ones (component) first, then the added ones.
		private int priv_count()
		{
			return (component != null ? component.Length : 0) + newComponent.Count;
		}

		private UIObject priv_item(int index)
		{
			int fixedCount = component != null ? component.Length : 0;
			if (index < fixedCount)
			{
				return component[index];
			}
			return newComponent[index - fixedCount];
		}

		public override void reLayout()
		{
			AutoLayout();
		}

		// Calls action on each object added at run time, in order.
		public void forEachNewComponentObj(Action<UIObject> action)
		{
			for (int i = 0; i < newComponent.Count; i++)
				action(newComponent[i]);
		}

		public void MoveToTop()
		{
			m_nOffSet = 0;
			slideSpeed = 0;
			m_state = Panel_State.IDLE;
		}

		public void MoveToBottom()
		{
			m_nOffSet = -m_nMaxOffset;
			slideSpeed = 0;
			m_state = Panel_State.IDLE;
		}

		// Scales an item as the list is scaled for the screen's shape (GetScrollViewScale).
		public void SetItemAutoScale(UIObject item)
		{
			if (item == null)
			{
				return;
			}
			Vector2 scale = GetScrollViewScale();
			item.rect.width = item.rect.width * scale.x;
			item.rect.height = item.rect.height * scale.y;
		}

		// How the 640x960 layout is squeezed on this screen: the GUI matrix stretches it to the
		// screen, so on a screen taller (or wider) than 2:3 the list's items are made shorter
		// (or narrower) to keep their shape. (1, 1) on a 2:3 screen.
		public Vector2 GetScrollViewScale()
		{
			if (Screen.width <= 0 || Screen.height <= 0)
			{
				return Vector2.one;
			}
			// Screen shape relative to 2:3. 1080x2340 gives about 1.44, so the scale is (1, 0.69).
			// 768x1024 gives about 0.89, so it is (0.89, 1).
			float aspect = ((float)Screen.height / Screen.width) / (960.0f / 640.0f);
			if (aspect >= 1.0f)
			{
				return new Vector2(1.0f, 1.0f / aspect);
			}
			return new Vector2(aspect, 1.0f);
		}

		public void SetAllVisible(bool isVisible)
		{
			SetVisible(isVisible);
			int count = priv_count();
			for (int i = 0; i < count; i++)
			{
				UIObject obj = priv_item(i);
				if (obj != null)
				{
					obj.SetVisible(isVisible);
				}
			}
		}

		// True while the player's finger moved the list (a click then is not a click).
		public bool IsMoved()
		{
			// m_bTouch drops on release, so this is false while the list slides on, even though
			// moved stays set until the slide ends.
			return m_bTouch && moved;
		}

		// True when the player scrolled the list up from its bottom: the bottom as the list was at
		// its last Update, so a list at its bottom still counts as there once new items grew it.
		public bool IsOutScorllView()
		{
			// With the max offset grown from 60 to 200 and the offset still at -60, bottom is 60.
			// -60 is not greater than -58, so the list still counts as at its bottom. The 2 px
			// absorb rounding of the whole-pixel offset.
			int bottom = Mathf.Min(m_nMaxOffset, seenMaxOffset);
			return m_nMaxOffset > 0 && m_nOffSet > -bottom + 2;
		}

		// Acts as if the player had pulled the list once: puts it back in bounds and asks
		// for more items when it is at its bottom.
		public void DragOnce()
		{
			priv_clamp();
			// Fires only at the bottom (or past it); a list that fits its rect has max offset 0
			// and fires whenever the offset is 0.
			if (m_nOffSet <= -m_nMaxOffset && OnDropDown != null)
			{
				OnDropDown();
			}
		}

		public Vector2 GetTouchPos()
		{
			Vector3 pos = Input.mousePosition;
			// Input.mousePosition has its origin at the bottom left and GUI rects at the top left,
			// hence the flip.
			return new Vector2(pos.x, Screen.height - pos.y);
		}

		private void priv_clamp()
		{
			if (m_nOffSet > 0)
			{
				m_nOffSet = 0;
			}
			if (m_nOffSet < -m_nMaxOffset)
			{
				m_nOffSet = -m_nMaxOffset;
			}
		}

		public override void Update()
		{
			base.Update();
			// Taken before the touch handling and before any layout later in the frame, which is
			// what IsOutScorllView compares against.
			seenMaxOffset = m_nMaxOffset;
			if (scrollBar != null)
			{
				scrollBar.UpdateData();
			}
			// A hidden or locked list lets go of the touch, but m_state is left as it is and
			// resumes when allowed again.
			if (!visible || !scrollAble || !touchEnable)
			{
				m_bTouch = false;
				return;
			}
			switch (m_state)
			{
			case Panel_State.IDLE:
				UpdateIdl();
				break;
			case Panel_State.DRAG:
				UpdateDrag();
				break;
			case Panel_State.SLIDE:
				UpdateSlide();
				break;
			case Panel_State.MOVE:
				UpdateMove();
				break;
			}
		}

		protected void UpdateIdl()
		{
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}
			Vector2 pos = GetTouchPos();
			// actRect comes from the last Draw. Before the first draw, ScreenRect or the local
			// rect is used instead.
			Rect area = actRect.width > 0 ? actRect : (ScreenRect.width > 0 ? ScreenRect : rect);
			if (!HoleScreenAct && !area.Contains(pos))
			{
				return;
			}
			touchStart = pos;
			lastTouch = pos;
			dragDistance = 0;
			moved = false;
			m_bTouch = true;
			slideSpeed = 0;
			m_state = Panel_State.DRAG;
		}

		protected void UpdateDrag()
		{
			Vector2 pos = GetTouchPos();
			if (!Input.GetMouseButton(0))
			{
				m_bTouch = false;
				m_state = Panel_State.SLIDE;
				// The drag never clamps, so the offset can overshoot while held. A release more
				// than 40 px past the bottom counts as a pull for more.
				if (m_nOffSet < -m_nMaxOffset - 40 && OnDropDown != null)
				{
					OnDropDown();
				}
				return;
			}
			// Holds the x delta in a strip; the sign matches the offset, since a drag toward the
			// start raises the offset toward 0.
			float dy = horizontal ? pos.x - lastTouch.x : pos.y - lastTouch.y;
			lastTouch = pos;
			dragDistance = horizontal ? Mathf.Abs(pos.x - touchStart.x) : Mathf.Abs(pos.y - touchStart.y);
			if (dragDistance > DRAG_THRESHOLD)
			{
				moved = true;
			}
			// Truncated to whole pixels. slideSpeed keeps the fraction of the last frame's move
			// for the slide.
			m_nOffSet += (int)dy;
			slideSpeed = dy;
		}

		protected void UpdateSlide()
		{
			if (Mathf.Abs(slideSpeed) < 1.0f)
			{
				slideSpeed = 0;
				priv_clamp();
				moved = false;
				m_state = Panel_State.IDLE;
				return;
			}
			// The cast truncates toward zero, so a speed of 1.5 moves 1 px.
			m_nOffSet += (int)slideSpeed;
			slideSpeed *= SLIDE_DAMPING;
			// Hitting an end kills the speed; the clamp back into range happens on the next
			// Update, when the speed is below 1.
			if (m_nOffSet > 0 || m_nOffSet < -m_nMaxOffset)
			{
				slideSpeed = 0;
			}
		}

		// Eases toward the target offset set by a move.
		protected void UpdateMove()
		{
			// Covers 30% of the remaining distance each Update: 0 toward -100 goes to -30, then
			// -51, and so on, snapping once it is within 1 px.
			float next = Mathf.Lerp(m_nOffSet, moveTarget, 0.3f);
			if (Mathf.Abs(next - moveTarget) < 1.0f)
			{
				m_nOffSet = (int)moveTarget;
				m_state = Panel_State.IDLE;
				return;
			}
			m_nOffSet = (int)next;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color oldColor = prot_beginAlpha();
			GUI.BeginGroup(rect);
			if (horizontal)
			{
				// The inner group shifts the items by the offset, and it is widened by the same
				// amount so items scrolled in still fall inside it.
				GUI.BeginGroup(new Rect(m_nOffSet, 0, Mathf.Max(contentHeight, rect.width) - m_nOffSet, rect.height));
			}
			else
			{
				GUI.BeginGroup(new Rect(0, m_nOffSet, rect.width, Mathf.Max(contentHeight, rect.height) - m_nOffSet));
			}
			int count = priv_count();
			for (int i = 0; i < count; i++)
			{
				UIObject obj = priv_item(i);
				if (obj == null)
				{
					continue;
				}
				// only what shows in the window
				if (horizontal ? obj.rect.xMax + m_nOffSet < 0 || obj.rect.x + m_nOffSet > rect.width : obj.rect.yMax + m_nOffSet < 0 || obj.rect.y + m_nOffSet > rect.height)
				{
					continue;
				}
				obj.Draw();
			}
			GUI.EndGroup();
			if (scrollBar != null && m_nMaxOffset > 0 && !horizontal)
			{
				// The bar length follows the visible fraction, with a minimum of 20: a rect 100
				// tall over content 400 gives about 25.
				scrollBar.SetLength(Mathf.Max(20, rect.height * rect.height / (contentHeight + 1)));
				// Moves along the free track in proportion to the scroll: offset -30 of max 60
				// with bar length 25 puts it at 75 × 0.5 = 37.5.
				scrollBar.MoveTo(rect.width - scrollBar.width, (rect.height - scrollBar.GetLength()) * (-m_nOffSet) / m_nMaxOffset);
				scrollBar.Draw();
			}
			GUI.EndGroup();
			prot_endAlpha(oldColor);
			// Taken after drawing, so the next Update hit-tests the list where it was last drawn.
			prot_calcScreenRect();
			// where on screen the list takes drags
			if (ScreenRect.width > 0)
			{
				actRect = ScreenRect;
			}
			return 0;
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void deleteItemWithAnimation(UnityScript.Lang.Array _indexArr, UnityScript.Lang.Array _itemsArr, int _curPage, int _totalPage)
		{
		}
	}
}
