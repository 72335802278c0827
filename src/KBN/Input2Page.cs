/*
 * A pager whose page number can be typed. The input's done callback clamps the number and goes to
 * that page. Each draw copies the current page back into the input unless the input is being typed
 * in.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A pager whose page number can also be typed: previous/next buttons around an input of the
	// page and a "/ pages" label.
	[Serializable]
	public class Input2Page : Button4Page
	{
		public InputText input;

		public override void Init()
		{
			base.Init();
			if (input == null)
			{
				input = new InputText();
			}
			// A 300 x 60 rect puts the input at x 60 and the label at x 150, each 90 wide.
			float w = rect.height;
			float mid = rect.width - 2 * w;
			input.rect = new Rect(w, 0, mid / 2, rect.height);
			l_label.rect = new Rect(w + mid / 2, 0, mid / 2, rect.height);
			input.type = TouchScreenKeyboardType.NumberPad;
			input.filterInputFunc = InputText.FilterInputForNumber;
			input.inputDoneFunc = OnPageTyped;
			input.Init();
			UpdateLabel();
		}

		/// <summary>
		/// Typing 0 goes to page 1, and typing 99 with 5 pages goes to page 5. An empty or too long
		/// number fails TryParse and the page stays. The returned text becomes the input's text.
		/// </summary>
		private string OnPageTyped(string s)
		{
			int page;
			if (int.TryParse(s, out page))
			{
				GoToPage(page < 1 ? 1 : (page > totalPage ? totalPage : page));
			}
			return curPage.ToString();
		}

		protected override void UpdateLabel()
		{
			base.UpdateLabel();
			UpdateInput();
		}

		protected void UpdateInput()
		{
			if (l_label != null)
			{
				l_label.txt = "/" + totalPage;
			}
			if (input != null)
			{
				input.txt = curPage.ToString();
			}
		}

		protected override void prot_drawItems()
		{
			btnPrev.Draw();
			input.Draw();
			l_label.Draw();
			btnNext.Draw();
			if (input.txt != curPage.ToString() && InputText.activeTarget != input)
			{
				UpdateInput();
			}
		}
	}
}
