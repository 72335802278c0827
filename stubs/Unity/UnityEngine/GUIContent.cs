// Stand-in for UnityEngine.GUIContent (Unity engine): what a GUI control shows.
using System;

namespace UnityEngine
{
	/// <summary>
	/// What a control shows; none makes a fresh empty content per read, not Unity's shared one.
	/// </summary>
	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public static GUIContent none
		{
			get { return new GUIContent(""); }
		}

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(Texture image, string tooltip)
		{
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(GUIContent src)
		{
			text = src.text;
			image = src.image;
			tooltip = src.tooltip;
		}
	}
}
