// Stand-in for UnityEngine.GUIStyle (Unity engine): the look of a GUI control. Nothing renders,
// so CalcSize/CalcHeight use a plain text metric: a character is fontSize * 0.55 wide (fontSize
// for CJK and other wide characters), a line fontSize * 1.2 high (fontSize 0 means 14), rich text
// tags take no room, and word wrap breaks at spaces (or anywhere in a word wider than the line).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	[Serializable]
	public sealed class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public GUIStyleState onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			focused = other.focused.Copy();
			onNormal = other.onNormal.Copy();
			onHover = other.onHover.Copy();
			onActive = other.onActive.Copy();
			onFocused = other.onFocused.Copy();
			border = other.border.Copy();
			margin = other.margin.Copy();
			padding = other.padding.Copy();
			overflow = other.overflow.Copy();
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			clipping = other.clipping;
			imagePosition = other.imagePosition;
			contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
		}

		public static GUIStyle none
		{
			get { return new GUIStyle(); }
		}

		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}

		float Size
		{
			get { return fontSize > 0 ? fontSize : 14f; }
		}

		public float lineHeight
		{
			get { return Mathf.Round(Size * 1.2f); }
		}

		float CharWidth(char c)
		{
			if (c >= 0x2E80 || (c >= 0x1100 && c <= 0x11FF))
				return Size;
			return Size * 0.55f;
		}

		internal string Plain(string text)
		{
			if (text == null)
				return "";
			if (!richText || text.IndexOf('<') < 0)
				return text;
			StringBuilder sb = new StringBuilder();
			int i = 0;
			while (i < text.Length)
			{
				if (text[i] == '<')
				{
					int close = text.IndexOf('>', i);
					string tag = close > i ? text.Substring(i + 1, close - i - 1).TrimStart('/') : "";
					if (close > i && (tag.StartsWith("color") || tag.StartsWith("size") || tag == "b" || tag == "i" || tag.StartsWith("material") || tag.StartsWith("quad")))
					{
						i = close + 1;
						continue;
					}
				}
				sb.Append(text[i]);
				i++;
			}
			return sb.ToString();
		}

		float LineWidth(string line)
		{
			float w = 0f;
			foreach (char c in line)
				w += CharWidth(c);
			return w;
		}

		List<string> WrapLines(string text, float width)
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
			{
				if (!wordWrap || width <= 0f)
				{
					lines.Add(paragraph);
					continue;
				}
				StringBuilder line = new StringBuilder();
				float lineW = 0f;
				int i = 0;
				while (i < paragraph.Length)
				{
					int end = i;
					if (paragraph[i] == ' ' || paragraph[i] >= 0x2E80)
						end = i + 1;
					else
					{
						while (end < paragraph.Length && paragraph[end] != ' ' && paragraph[end] < 0x2E80)
							end++;
					}
					string word = paragraph.Substring(i, end - i);
					float wordW = LineWidth(word);
					if (lineW + wordW > width && line.Length > 0)
					{
						lines.Add(line.ToString().TrimEnd());
						line.Length = 0;
						lineW = 0f;
						if (word == " ")
						{
							i = end;
							continue;
						}
					}
					if (wordW > width && line.Length == 0)
					{
						foreach (char c in word)
						{
							float cw = CharWidth(c);
							if (lineW + cw > width && line.Length > 0)
							{
								lines.Add(line.ToString());
								line.Length = 0;
								lineW = 0f;
							}
							line.Append(c);
							lineW += cw;
						}
					}
					else
					{
						line.Append(word);
						lineW += wordW;
					}
					i = end;
				}
				lines.Add(line.ToString().TrimEnd());
			}
			return lines;
		}

		public Vector2 CalcSize(GUIContent content)
		{
			float w = 0f;
			float h = 0f;
			string text = Plain(content == null ? "" : content.text);
			if (text.Length > 0)
			{
				List<string> lines = WrapLines(text, 0f);
				foreach (string line in lines)
					w = Mathf.Max(w, LineWidth(line));
				h = lines.Count * lineHeight;
			}
			if (content != null && content.image != null && imagePosition != ImagePosition.TextOnly)
			{
				if (imagePosition == ImagePosition.ImageAbove)
				{
					w = Mathf.Max(w, content.image.width);
					h += content.image.height;
				}
				else
				{
					w += content.image.width;
					h = Mathf.Max(h, content.image.height);
				}
			}
			if (fixedWidth > 0f)
				w = fixedWidth - padding.horizontal;
			if (fixedHeight > 0f)
				h = fixedHeight - padding.vertical;
			return new Vector2(Mathf.Ceil(w) + padding.horizontal, Mathf.Ceil(h) + padding.vertical);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
				return fixedHeight;
			string text = Plain(content == null ? "" : content.text);
			float h = 0f;
			if (text.Length > 0)
				h = WrapLines(text, width - padding.horizontal).Count * lineHeight;
			if (content != null && content.image != null && imagePosition != ImagePosition.TextOnly)
			{
				if (imagePosition == ImagePosition.ImageAbove)
					h += content.image.height;
				else
					h = Mathf.Max(h, content.image.height);
			}
			return Mathf.Ceil(h) + padding.vertical;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			maxWidth = CalcSize(content).x;
			minWidth = maxWidth;
			if (wordWrap)
			{
				float longest = 0f;
				foreach (string word in Plain(content == null ? "" : content.text).Split(' ', '\n'))
					longest = Mathf.Max(longest, LineWidth(word));
				minWidth = Mathf.Ceil(longest) + padding.horizontal;
			}
		}

		/// <summary>
		/// Nothing is drawn: each Draw overload only adds a "Style" entry to the GUI draw list. It
		/// ignores the hover, active, on, keyboard focus and control ID arguments, whereas Unity
		/// renders the style's background and content for that state.
		/// </summary>
		public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUI.Record("Style", position, null, this, false);
		}

		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUI.Record("Style", position, content, this, false);
		}

		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUI.Record("Style", position, new GUIContent(text), this, false);
		}

		public void Draw(Rect position, GUIContent content, int controlID)
		{
			GUI.Record("Style", position, content, this, false);
		}

		public void Draw(Rect position, GUIContent content, int controlID, bool on)
		{
			GUI.Record("Style", position, content, this, false);
		}

		public override string ToString()
		{
			return "GUIStyle '" + name + "'";
		}
	}
}
