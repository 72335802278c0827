// Stand-in for UnityEngine.GUISkin (Unity engine): the styles GUI controls use by default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds one default GUIStyle per control kind, built with only a name, alignment, word wrap,
	/// white text and padding (none for label, 4/4/3/3 otherwise). Lookup by name ignores case and
	/// searches the built-in styles before customStyles.
	/// </summary>
	public sealed class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = Make("box", TextAnchor.UpperCenter, false);
		public GUIStyle button = Make("button", TextAnchor.MiddleCenter, false);
		public GUIStyle toggle = Make("toggle", TextAnchor.UpperLeft, false);
		public GUIStyle label = Make("label", TextAnchor.UpperLeft, true);
		public GUIStyle textField = Make("textfield", TextAnchor.UpperLeft, false);
		public GUIStyle textArea = Make("textarea", TextAnchor.UpperLeft, true);
		public GUIStyle window = Make("window", TextAnchor.UpperCenter, false);
		public GUIStyle horizontalSlider = Make("horizontalslider", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalSliderThumb = Make("horizontalsliderthumb", TextAnchor.UpperLeft, false);
		public GUIStyle verticalSlider = Make("verticalslider", TextAnchor.UpperLeft, false);
		public GUIStyle verticalSliderThumb = Make("verticalsliderthumb", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalScrollbar = Make("horizontalscrollbar", TextAnchor.UpperLeft, false);
		public GUIStyle verticalScrollbar = Make("verticalscrollbar", TextAnchor.UpperLeft, false);
		public GUIStyle scrollView = Make("scrollview", TextAnchor.UpperLeft, false);
		public GUIStyle[] customStyles = new GUIStyle[0];

		static GUIStyle Make(string name, TextAnchor alignment, bool wordWrap)
		{
			GUIStyle s = new GUIStyle();
			s.name = name;
			s.alignment = alignment;
			s.wordWrap = wordWrap;
			s.normal.textColor = Color.white;
			s.padding = name == "label" ? new RectOffset(0, 0, 0, 0) : new RectOffset(4, 4, 3, 3);
			return s;
		}

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView })
			{
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			}
			foreach (GUIStyle s in customStyles)
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			}
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
			{
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
				return GUIStyle.none;
			}
			return s;
		}
	}
}
