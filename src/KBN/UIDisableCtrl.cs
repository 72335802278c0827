using System;
using UnityEngine;

namespace KBN
{
	// The look of a widget in its enabled and disabled state (set in the prefab): filling a style
	// with one state gives the widget that state's background and text colour.
	[Serializable]
	public class UIDisableCtrl
	{
		public Texture2D enableBackground;
		public Texture2D disableBackground;
		public Color enableTextColor = Color.white;
		public Color disableTextColor = Color.gray;

		public void FillStyleWithCtrlState(GUIStyle style, bool enabled)
		{
			if (style == null)
				return;
			Texture2D background = enabled ? enableBackground : disableBackground;
			if (background != null)
				style.normal.background = background;
			style.normal.textColor = enabled ? enableTextColor : disableTextColor;
		}
	}
}
