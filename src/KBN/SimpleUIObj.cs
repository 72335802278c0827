using System;
using UnityEngine;

namespace KBN
{
	// A widget that shows a text in its GUIStyle: font size, face and colour of that text.
	[Serializable]
	public class SimpleUIObj : UIObject
	{
		public FontSize font = FontSize.Font_20;
		public FontType fontType = FontType.TimesNRegular;

		[SerializeField]
		protected FontColor m_normalTxtColor = FontColor.White;

		public FontColor normalTxtColor
		{
			get
			{
				return m_normalTxtColor;
			}
			set
			{
				SetNormalTxtColor(value);
			}
		}

		public virtual void SetFont()
		{
			SetFont(font, fontType);
		}

		public virtual void SetFont(FontSize size)
		{
			SetFont(size, fontType);
		}

		public virtual void SetFont(FontSize size, FontType type)
		{
			font = size;
			fontType = type;
			FontMgr.SetStyleFont(mystyle, size, type);
		}

		public virtual void SetNormalTxtColor()
		{
			SetNormalTxtColor(m_normalTxtColor);
		}

		public override void SetNormalTxtColor(FontColor color)
		{
			m_normalTxtColor = color;
			mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(color);
		}

		// A text entry's part (InputBox): the text, the focus, the native box where there is one.
		public virtual bool OnFocus
		{
			get
			{
				return false;
			}
		}

		public virtual string GetText()
		{
			return txt;
		}

		public virtual void SetText(string txt)
		{
			this.txt = txt;
		}

		public virtual void SetFocus()
		{
		}

		public virtual void Done()
		{
		}

		public virtual void ChangeInputBoxAt(float x, float y, float width, float height)
		{
			rect = new Rect(x, y, width, height);
		}

		public virtual void SetInputBoxMaxChars(int max)
		{
		}

		public int GetWidth()
		{
			return (int)mystyle.CalcSize(new GUIContent(txt)).x;
		}

		public int GetTxtHeight()
		{
			return (int)mystyle.CalcHeight(new GUIContent(txt), rect.width);
		}

		// Shortens the text with "..." until it fits the rect's width.
		public void ClipText()
		{
			string s = txt;
			if (string.IsNullOrEmpty(s) || rect.width <= 0 || mystyle.CalcSize(new GUIContent(s)).x <= rect.width)
			{
				return;
			}
			while (s.Length > 0 && mystyle.CalcSize(new GUIContent(s + "...")).x > rect.width)
			{
				s = s.Substring(0, s.Length - 1);
			}
			txt = s + "...";
		}
	}
}
