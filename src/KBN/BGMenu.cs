using System;
using UnityEngine;

namespace KBN
{
	// The dark veil drawn over the screen behind a pop-up: black (or its background texture)
	// at the alpha of m_color, which the fade transition moves.
	[Serializable]
	public class BGMenu : Menu
	{
		public override void Init()
		{
			base.Init();
			rect = new Rect(0, 0, 640, 960);
			canBeBottom = false;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color oldColor = GUI.color;
			Texture tex = background != null ? (Texture)background : Texture2D.whiteTexture;
			GUI.color = background != null ? m_color : new Color(0, 0, 0, m_color.a);
			GUI.DrawTexture(new Rect(0, 0, Mathf.Max(rect.width, Screen.width), Mathf.Max(rect.height, Screen.height)), tex);
			GUI.color = oldColor;
			return 0;
		}
	}
}
