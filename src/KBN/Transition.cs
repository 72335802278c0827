using System;
using UnityEngine;

namespace KBN
{
	// Moves a menu in and out when MenuMgr pushes or pops it. The plain transition
	// ("trans_up") slides the new menu up from the bottom of the screen and hides the
	// menu under it once it is in place; popping slides the top menu down.
	[Serializable]
	public class Transition
	{
		protected const int SCREEN_HEIGHT = 960;

		// Set before popping the monster menu: its pop finishes at once.
		private static bool s_monsterMenuPop;

		public UIObject m_curMenu;
		public UIObject m_nextMenu;
		public Rect rectCurMenu;
		public Rect rectNextMenu;
		public int offSet;
		public bool m_bFin = true;
		protected Vector2 startPos;
		private float moveSpeed;

		// The frame time, never 0, so that a move always ends (also when run several times in
		// one frame).
		protected static float StepTime()
		{
			return Time.deltaTime > 0 ? Time.deltaTime : 1.0f / 60.0f;
		}

		public static void SetMonsterMenuBool()
		{
			s_monsterMenuPop = true;
		}

		public virtual void StartTrans(UIObject curMenu, UIObject nextMenu)
		{
			m_curMenu = curMenu;
			m_nextMenu = nextMenu;
			if (curMenu != null)
			{
				rectCurMenu = curMenu.rect;
			}
			if (nextMenu != null)
			{
				rectNextMenu = nextMenu.rect;
			}
			offSet = SCREEN_HEIGHT;
			moveSpeed = 0;
			m_bFin = false;
		}

		public virtual void StartTrans()
		{
			m_bFin = false;
		}

		public virtual void SetStartPos(Vector2 _pos)
		{
			startPos = _pos;
		}

		public virtual void SetFadeObject(UIObject obj)
		{
			m_curMenu = obj;
		}

		public virtual void SetEndAlpha(float _endAlpha)
		{
		}

		public virtual bool IsFin()
		{
			return m_bFin;
		}

		// Push: the next menu comes up from the bottom.
		public virtual void FadeinUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_nextMenu == null)
			{
				priv_finishIn();
				return;
			}
			offSet = (int)Mathf.SmoothDamp(offSet, 0, ref moveSpeed, 0.15f, Mathf.Infinity, StepTime());
			m_nextMenu.rect.y = rectNextMenu.y + offSet;
			if (offSet < 2)
			{
				priv_finishIn();
			}
		}

		// Pop: the current menu goes down out of the screen.
		public virtual void FadeoutUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_curMenu == null || s_monsterMenuPop)
			{
				s_monsterMenuPop = false;
				priv_finishOut();
				return;
			}
			offSet = (int)Mathf.SmoothDamp(offSet, -2, ref moveSpeed, 0.15f, Mathf.Infinity, StepTime());
			m_curMenu.rect.y = rectCurMenu.y + SCREEN_HEIGHT - offSet;
			if (m_curMenu.rect.y >= rectCurMenu.y + SCREEN_HEIGHT - 2)
			{
				priv_finishOut();
			}
		}

		private void priv_finishIn()
		{
			if (m_nextMenu != null)
			{
				m_nextMenu.rect.y = rectNextMenu.y;
				m_nextMenu.SetDisabled(false);
			}
			if (m_curMenu != null && m_curMenu != m_nextMenu)
			{
				m_curMenu.SetVisible(false);
			}
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}

		private void priv_finishOut()
		{
			if (m_curMenu != null)
			{
				m_curMenu.rect.y = rectCurMenu.y;
				m_curMenu.SetVisible(false);
			}
			if (m_nextMenu != null)
			{
				m_nextMenu.SetVisible(true);
				m_nextMenu.SetDisabled(false);
			}
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}
	}
}
