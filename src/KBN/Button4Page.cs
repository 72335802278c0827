/*
 * Draws a pager whose two arrow buttons are squares sized to the control's height, with a centred
 * page label filling the space between them. A click steps the page by one through GoToPage, which
 * ignores out-of-range or unchanged pages, refreshes the label and the buttons' disabled states,
 * and then raises pageChangedHandler. setPages sets the page from code without raising the
 * handler. Init lays out the children from rect, so rect must be set before Init runs.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A pager: previous and next buttons around a "page / pages" label; a change of page calls
	// pageChangedHandler(page).
	[Serializable]
	public class Button4Page : UIObject
	{
		public delegate void _PageChanged(int page);

		public Button btnPrev;
		public Button btnNext;
		public Label l_label;
		public MulticastDelegate pageChangedHandler;

		protected int curPage = 1;
		protected int totalPage = 1;

		public override void Init()
		{
			if (btnPrev == null)
			{
				btnPrev = new Button();
			}
			if (btnNext == null)
			{
				btnNext = new Button();
			}
			if (l_label == null)
			{
				l_label = new Label();
			}
			// For a 300x40 rect, each button is 40 wide, placed at x 0 and x 260, and the label
			// takes the 220 between them.
			float w = rect.height;
			btnPrev.rect = new Rect(0, 0, w, rect.height);
			btnNext.rect = new Rect(rect.width - w, 0, w, rect.height);
			l_label.rect = new Rect(w, 0, rect.width - 2 * w, rect.height);
			l_label.mystyle.alignment = TextAnchor.MiddleCenter;
			btnPrev.setNorAndActBG("button_flip_left_normal", "button_flip_left_down");
			btnNext.setNorAndActBG("button_flip_right_normal", "button_flip_right_down");
			btnPrev.OnClick = new Action<object>(OnPrev);
			btnNext.OnClick = new Action<object>(OnNext);
			UpdateLabel();
		}

		public void setPages(int cur, int total)
		{
			totalPage = total < 1 ? 1 : total;
			// Clamps the values: total 0 becomes 1, and cur 5 with total 3 becomes 3. Together
			// with GoToPage's range check, this keeps curPage within 1..totalPage.
			curPage = cur < 1 ? 1 : (cur > totalPage ? totalPage : cur);
			UpdateLabel();
		}

		public int getCurPage()
		{
			return curPage;
		}

		protected virtual void UpdateLabel()
		{
			if (l_label != null)
			{
				l_label.txt = curPage + "/" + totalPage;
			}
			if (btnPrev != null)
			{
				btnPrev.SetDisabled(curPage <= 1);
			}
			if (btnNext != null)
			{
				btnNext.SetDisabled(curPage >= totalPage);
			}
		}

		protected void GoToPage(int page)
		{
			if (page < 1 || page > totalPage || page == curPage)
			{
				return;
			}
			curPage = page;
			UpdateLabel();
			if (pageChangedHandler != null)
			{
				InvokeClick(pageChangedHandler, curPage);
			}
		}

		private void OnPrev(object param)
		{
			GoToPage(curPage - 1);
		}

		private void OnNext(object param)
		{
			GoToPage(curPage + 1);
		}

		protected override void prot_drawItems()
		{
			btnPrev.Draw();
			l_label.Draw();
			btnNext.Draw();
		}
	}
}
