using System;
using UnityEngine;

namespace KBN
{
	// Horizontal move: on a push the next menu comes in from the right while the current one
	// leaves to the left; on a pop the current one leaves to the right and the next one comes
	// back from the left. Used between the sub menus of a ComposedMenu and as "trans_horiz".
	[Serializable]
	public class TransHorMove : Transition
	{
		protected const int SCREEN_WIDTH = 640;
		private float speed;

		public override void StartTrans(UIObject curMenu, UIObject nextMenu)
		{
			base.StartTrans(curMenu, nextMenu);
			offSet = SCREEN_WIDTH;
			speed = 0;
			if (nextMenu != null)
			{
				nextMenu.SetVisible(true);
			}
		}

		public override void FadeinUpdate()
		{
			if (IsFin())
			{
				return;
			}
			offSet = (int)Mathf.SmoothDamp(offSet, 0, ref speed, 0.12f, Mathf.Infinity, StepTime());
			if (m_nextMenu != null)
			{
				m_nextMenu.rect.x = rectNextMenu.x + offSet;
			}
			if (m_curMenu != null)
			{
				m_curMenu.rect.x = rectCurMenu.x + offSet - SCREEN_WIDTH;
			}
			if (offSet < 2)
			{
				instantFinishTrans(true);
			}
		}

		public override void FadeoutUpdate()
		{
			if (IsFin())
			{
				return;
			}
			offSet = (int)Mathf.SmoothDamp(offSet, 0, ref speed, 0.12f, Mathf.Infinity, StepTime());
			if (m_curMenu != null)
			{
				m_curMenu.rect.x = rectCurMenu.x + SCREEN_WIDTH - offSet;
			}
			if (m_nextMenu != null)
			{
				m_nextMenu.rect.x = rectNextMenu.x - offSet;
			}
			if (offSet < 2)
			{
				instantFinishTrans(false);
			}
		}

		// Puts both menus where the move ends: after a push the next menu shows and the
		// current one hides; after a pop the current one hides and the next one shows.
		public void instantFinishTrans(bool isPush)
		{
			if (m_bFin)
			{
				return;
			}
			if (m_curMenu != null)
			{
				m_curMenu.rect.x = rectCurMenu.x;
				if (m_curMenu != m_nextMenu)
				{
					m_curMenu.SetVisible(false);
				}
			}
			if (m_nextMenu != null)
			{
				m_nextMenu.rect.x = rectNextMenu.x;
				m_nextMenu.SetVisible(true);
				m_nextMenu.SetDisabled(false);
			}
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}
	}
}
