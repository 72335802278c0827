using System;
using UnityEngine;

namespace KBN
{
	// Pop-up transition: the new menu grows from a small size to its own size over the menu
	// under it (which stays shown); popping shrinks it away.
	[Serializable]
	public class Transition_ZoomPop : Transition
	{
		protected const float ZOOM_STEP = 0.2f;
		protected const float MIN_SCALE = 0.05f;
		protected float m_scale = 1.0f;

		public override void StartTrans(UIObject curMenu, UIObject nextMenu)
		{
			base.StartTrans(curMenu, nextMenu);
			// the direction is known at the first update
			m_scale = -1.0f;
		}

		public override void FadeinUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_scale < 0)
			{
				m_scale = MIN_SCALE;
			}
			m_scale += ZOOM_STEP;
			if (m_scale >= 1.0f || m_nextMenu == null)
			{
				m_scale = 1.0f;
				priv_apply(m_nextMenu, rectNextMenu, 1.0f);
				if (m_nextMenu != null)
				{
					m_nextMenu.SetDisabled(false);
				}
				m_curMenu = null;
				m_nextMenu = null;
				m_bFin = true;
				return;
			}
			priv_apply(m_nextMenu, rectNextMenu, m_scale);
		}

		public override void FadeoutUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_scale < 0)
			{
				m_scale = 1.0f;
			}
			m_scale -= ZOOM_STEP;
			if (m_scale <= MIN_SCALE || m_curMenu == null)
			{
				FadeOut2End();
				return;
			}
			priv_apply(m_curMenu, rectCurMenu, m_scale);
		}

		// Ends a running pop at once.
		public void FadeOut2End()
		{
			if (m_curMenu != null)
			{
				priv_apply(m_curMenu, rectCurMenu, 1.0f);
				m_curMenu.SetVisible(false);
			}
			if (m_nextMenu != null)
			{
				m_nextMenu.SetDisabled(false);
			}
			m_scale = 1.0f;
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}

		// Places obj at the given scale, centred on where it will end (or on the start
		// position given by the caller, while it moves there).
		protected virtual void priv_apply(UIObject obj, Rect target, float scale)
		{
			if (obj == null)
			{
				return;
			}
			Menu menu = obj as Menu;
			if (menu != null)
			{
				menu.SetScale(scale);
				obj.rect.x = (target.x + (1 - scale) * target.width / 2) / scale;
				obj.rect.y = (target.y + (1 - scale) * target.height / 2) / scale;
			}
			if (scale >= 1.0f)
			{
				obj.rect.x = target.x;
				obj.rect.y = target.y;
			}
		}
	}
}
