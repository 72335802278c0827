using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// A stack of pages inside a menu: push shows a page over the current one (moving in from
	// the right), pop goes back (moving out to the right). Only the top page is updated and
	// drawn, both while they move. pushedFunc is told when a pushed page has arrived (at once
	// for the first page, else when its move ends), popedFunc when a page is taken off.
	[Serializable]
	public class NavigatorController
	{
		public Action<NavigatorController, UIObject> pushedFunc;
		public Action<NavigatorController, UIObject> popedFunc;
		public bool soundOn = true;

		protected List<UIObject> uiStack = new List<UIObject>();
		protected TransHorMove trans = new TransHorMove();
		protected bool pushing;
		protected UIObject leaving;
		// the page under the one moving in, until pushedFunc has been told
		protected UIObject pushedOver;
		protected bool pushPending;

		public UIObject topUI
		{
			get
			{
				return uiStack.Count > 0 ? uiStack[uiStack.Count - 1] : null;
			}
		}

		public int uiNumbers
		{
			get
			{
				return uiStack.Count;
			}
		}

		public void Init()
		{
			uiStack = new List<UIObject>();
			trans = new TransHorMove();
			leaving = null;
		}

		public void push(UIObject ui)
		{
			if (ui == null)
			{
				return;
			}
			priv_finishTrans();
			UIObject prev = topUI;
			uiStack.Add(ui);
			ui.SetVisible(true);
			if (prev != null)
			{
				pushing = true;
				trans.StartTrans(prev, ui);
				if (soundOn)
				{
					SoundMgr.instance().PlayEffect("on_tap", "Audio/");
				}
			}
			pushedOver = prev;
			pushPending = true;
			if (prev == null || trans.IsFin())
			{
				priv_pushed();
			}
		}

		private void priv_pushed()
		{
			if (!pushPending)
			{
				return;
			}
			pushPending = false;
			UIObject prev = pushedOver;
			pushedOver = null;
			if (pushedFunc != null)
			{
				pushedFunc(this, prev);
			}
		}

		public void pop()
		{
			if (uiStack.Count <= 1)
			{
				return;
			}
			priv_finishTrans();
			UIObject prev = uiStack[uiStack.Count - 1];
			uiStack.RemoveAt(uiStack.Count - 1);
			UIObject top = topUI;
			top.SetVisible(true);
			pushing = false;
			leaving = prev;
			trans.StartTrans(prev, top);
			if (soundOn)
			{
				SoundMgr.instance().PlayEffect("on_tap", "Audio/");
			}
			if (popedFunc != null)
			{
				popedFunc(this, prev);
			}
		}

		// Leaves the page ui (and those above it) for the page under it; nothing when ui is not on
		// the stack or is the first page.
		public void pop(UIObject ui)
		{
			int index = uiStack.IndexOf(ui);
			if (index < 1)
			{
				return;
			}
			priv_finishTrans();
			while (uiStack.Count - 1 > index)
			{
				UIObject above = uiStack[uiStack.Count - 1];
				uiStack.RemoveAt(uiStack.Count - 1);
				if (popedFunc != null)
				{
					popedFunc(this, above);
				}
			}
			pop();
		}

		// Back to the first page at once.
		public void pop2Root()
		{
			priv_finishTrans();
			while (uiStack.Count > 1)
			{
				UIObject prev = uiStack[uiStack.Count - 1];
				uiStack.RemoveAt(uiStack.Count - 1);
				if (popedFunc != null)
				{
					popedFunc(this, prev);
				}
			}
			if (topUI != null)
			{
				topUI.SetVisible(true);
			}
		}

		// Makes ui the only page.
		public void switchRootUI(UIObject ui)
		{
			priv_finishTrans();
			uiStack.Clear();
			if (ui != null)
			{
				uiStack.Add(ui);
				ui.SetVisible(true);
			}
		}

		public void clear()
		{
			priv_finishTrans();
			uiStack.Clear();
		}

		private void priv_finishTrans()
		{
			if (!trans.IsFin())
			{
				trans.instantFinishTrans(pushing);
			}
			leaving = null;
			priv_pushed();
		}

		public void u_Update()
		{
			if (!trans.IsFin())
			{
				if (pushing)
				{
					trans.FadeinUpdate();
				}
				else
				{
					trans.FadeoutUpdate();
				}
				if (trans.IsFin())
				{
					leaving = null;
					priv_pushed();
				}
				return;
			}
			if (topUI != null)
			{
				topUI.Update();
			}
		}

		public void u_FixedUpdate()
		{
			if (trans.IsFin() && topUI != null)
			{
				topUI.FixedUpdate();
			}
		}

		public void DrawItems()
		{
			if (!trans.IsFin())
			{
				UIObject under = pushing ? (uiStack.Count > 1 ? uiStack[uiStack.Count - 2] : null) : topUI;
				UIObject over = pushing ? topUI : leaving;
				if (under != null)
				{
					under.Draw();
				}
				if (over != null)
				{
					over.Draw();
				}
				return;
			}
			if (topUI != null)
			{
				topUI.Draw();
			}
		}
	}
}
