/*
 * Draws a checkbox with Unity's immediate-mode GUI and flips its state when clicked. The whole
 * rect is an invisible button. A square icon as wide as rect.height sits at the left, and the text
 * follows 5 pixels after it.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A box with a text beside it that a click checks or unchecks (unless LockState holds it),
	// telling OnSelectChanged.
	[Serializable]
	public class CheckBox : SimpleUIObj
	{
		public Texture2D picOnSelected;
		public Texture2D picOnUnselected;
		public bool LockState;
		public Action<CheckBox, bool> OnSelectChanged;

		[SerializeField]
		protected bool m_select;

		public bool IsSelect
		{
			get
			{
				return m_select;
			}
			set
			{
				m_select = value;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = prot_beginAlpha();
			float box = rect.height;
			Texture2D pic = m_select ? picOnSelected : picOnUnselected;
			if (pic == null)
			{
				// When a picture is not assigned, it falls back to loading a built-in decoration
				// texture for each state.
				pic = TextureMgr.instance().LoadTexture(m_select ? "check_box_1" : "check_box_0", TextureType.DECORATION);
			}
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			bool clicked = GUI.Button(rect, GUIContent.none, GUIStyle.none);
			if (pic != null)
			{
				GUI.DrawTexture(new Rect(rect.x, rect.y, box, box), pic);
			}
			GUI.Label(new Rect(rect.x + box + 5, rect.y, rect.width - box - 5, rect.height), txt, mystyle);
			GUI.enabled = wasEnabled;
			prot_endAlpha(old);
			// Returns 1 only when the state flipped, 0 otherwise and -1 when hidden;
			// OnSelectChanged receives the new value, while the IsSelect setter changes the state
			// without calling it.
			if (clicked && !disabled && !LockState)
			{
				m_select = !m_select;
				if (OnSelectChanged != null)
				{
					OnSelectChanged(this, m_select);
				}
				return 1;
			}
			return 0;
		}
	}
}
