using System;

namespace KBN
{
	// A transition that is over as soon as it starts: the new menu shows at once, a popped
	// menu hides at once.
	[Serializable]
	public class Transition_immediate : Transition
	{
		public override void FadeinUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_nextMenu != null)
			{
				m_nextMenu.SetVisible(true);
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

		public override void FadeoutUpdate()
		{
			if (IsFin())
			{
				return;
			}
			if (m_curMenu != null)
			{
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
