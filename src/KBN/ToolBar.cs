using System;
using UnityEngine;

namespace KBN
{
	// A row of tabs (toolbarStrings) laid out across its rect; a click selects a tab and calls
	// indexChangedFunc (with the new index when it takes one), and so does a selectedIndex the
	// menu's code set since the last Draw (a menu opened on another tab). Draw returns the
	// selected index.
	[Serializable]
	public class ToolBar : UIObject
	{
		public delegate void _IndexChanged_V();
		public delegate void _IndexChanged(int index);

		[SerializeField]
		protected string[] m_toolbarStrings = new string[0];
		public int selectedIndex;
		// One style a tab; tabs past its end use mystyle.
		public GUIStyle[] styles = new GUIStyle[0];
		public bool inScreenAspect;
		public bool lockWidthInAspect;
		public bool lockHeightInAspect;

		[NonSerialized]
		public new MulticastDelegate indexChangedFunc;

		// The index the last Draw left selected.
		protected int drawnIndex;

		protected FontColor defaultNormalTxtColor = FontColor.White;
		protected FontColor defaultOnNormalTxtColor = FontColor.White;

		// Flashing text colour of one tab (setColorChangedValue / changeColorByIndex).
		protected int flashIndex = -1;
		protected Color flashDelta;
		protected Color flashBase;
		protected int flashFrames;
		protected int flashTimes;
		protected int flashFrame;
		protected int flashDone;

		public override void Init()
		{
			base.Init();
			flashIndex = -1;
			// a bar set up anew shows its first tab
			drawnIndex = 0;
			// a style a tab, and at least two (screens set styles[0] and styles[1] after Init)
			priv_ensureStyles(Mathf.Max(2, m_toolbarStrings != null ? m_toolbarStrings.Length : 0));
		}

		// The tabs' texts; each tab gets a style of its own (a copy of mystyle) when it has none.
		public string[] toolbarStrings
		{
			get
			{
				return m_toolbarStrings;
			}
			set
			{
				m_toolbarStrings = value != null ? value : new string[0];
				priv_ensureStyles(m_toolbarStrings.Length);
			}
		}

		private void priv_ensureStyles(int count)
		{
			if (styles == null)
			{
				styles = new GUIStyle[0];
			}
			if (styles.Length >= count)
			{
				return;
			}
			GUIStyle[] grown = new GUIStyle[count];
			for (int i = 0; i < count; i++)
			{
				grown[i] = i < styles.Length && styles[i] != null ? styles[i] : new GUIStyle(mystyle);
			}
			styles = grown;
		}

		public GUIStyle GetStyle(int index)
		{
			if (styles != null && index >= 0 && index < styles.Length && styles[index] != null)
			{
				return styles[index];
			}
			return mystyle;
		}

		// Selects a tab as if the player had clicked it.
		public virtual void SelectTab(int index)
		{
			if (index < 0)
			{
				return;
			}
			selectedIndex = index;
			if (indexChangedFunc != null)
			{
				InvokeClick(indexChangedFunc, index);
			}
			drawnIndex = selectedIndex;
		}

		public override void SetNormalTxtColor(FontColor color)
		{
			Color c = FontMgr.GetColorFromTextColorEnum(color);
			mystyle.normal.textColor = c;
			for (int i = 0; i < styles.Length; i++)
			{
				if (styles[i] != null)
				{
					styles[i].normal.textColor = c;
				}
			}
		}

		public void SetOnNormalTxtColor(FontColor color)
		{
			Color c = FontMgr.GetColorFromTextColorEnum(color);
			mystyle.onNormal.textColor = c;
			mystyle.active.textColor = c;
			for (int i = 0; i < styles.Length; i++)
			{
				if (styles[i] != null)
				{
					styles[i].onNormal.textColor = c;
					styles[i].active.textColor = c;
				}
			}
		}

		public void SetDefaultNormalTxtColor(FontColor color)
		{
			defaultNormalTxtColor = color;
			SetNormalTxtColor(color);
		}

		public void SetDefaultOnNormalTxtColor(FontColor color)
		{
			defaultOnNormalTxtColor = color;
			SetOnNormalTxtColor(color);
		}

		// The big tabs at the top of a menu.
		public void ToMainTabTexture()
		{
			priv_setTabTextures("tab_big_normal", "tab_big_down");
		}

		// The small tabs inside a page.
		public void ToSubTabTexture()
		{
			priv_setTabTextures("tab_small_normal", "tab_small_down");
		}

		private void priv_setTabTextures(string normal, string down)
		{
			TextureMgr tm = TextureMgr.instance();
			Texture2D normalTex = tm.LoadTexture(normal, TextureType.BUTTON);
			Texture2D downTex = tm.LoadTexture(down, TextureType.BUTTON);
			mystyle.normal.background = normalTex;
			mystyle.onNormal.background = downTex;
			for (int i = 0; i < styles.Length; i++)
			{
				if (styles[i] != null)
				{
					styles[i].normal.background = normalTex;
					styles[i].onNormal.background = downTex;
				}
			}
		}

		// The text of one tab will flash: delta added each frame for frames frames, then
		// taken back, times times, ending on baseColor.
		public void setColorChangedValue(Color delta, int frames, int times, Color baseColor)
		{
			flashDelta = delta;
			flashFrames = Mathf.Max(1, frames);
			flashTimes = times;
			flashBase = baseColor;
		}

		public void changeColorByIndex(int index)
		{
			flashIndex = index;
			flashFrame = 0;
			flashDone = 0;
			GetStyle(index).normal.textColor = flashBase;
		}

		public void resetColorByIndex(int index)
		{
			GetStyle(index).normal.textColor = FontMgr.GetColorFromTextColorEnum(defaultNormalTxtColor);
			if (flashIndex == index)
			{
				flashIndex = -1;
			}
		}

		public void clearColorOperation()
		{
			if (flashIndex >= 0)
			{
				GetStyle(flashIndex).normal.textColor = flashBase;
			}
			flashIndex = -1;
		}

		public override void Update()
		{
			if (flashIndex < 0)
			{
				return;
			}
			GUIStyle style = GetStyle(flashIndex);
			bool back = (flashFrame / flashFrames) % 2 == 1;
			style.normal.textColor = back ? style.normal.textColor - flashDelta : style.normal.textColor + flashDelta;
			flashFrame++;
			if (flashFrame % (flashFrames * 2) == 0)
			{
				style.normal.textColor = flashBase;
				flashDone++;
				if (flashTimes > 0 && flashDone >= flashTimes)
				{
					flashIndex = -1;
				}
			}
		}

		public override int Draw()
		{
			if (!visible || toolbarStrings == null || toolbarStrings.Length == 0)
			{
				drawnIndex = selectedIndex;
				return selectedIndex;
			}
			if (selectedIndex != drawnIndex)
			{
				SelectTab(selectedIndex);
			}
			int count = toolbarStrings.Length;
			float width = rect.width / count;
			for (int i = 0; i < count; i++)
			{
				Rect tab = new Rect(rect.x + i * width, rect.y, width, rect.height);
				bool on = GUI.Toggle(tab, i == selectedIndex, toolbarStrings[i], GetStyle(i));
				if (on && i != selectedIndex && !disabled)
				{
					SelectTab(i);
				}
			}
			drawnIndex = selectedIndex;
			return selectedIndex;
		}
	}
}
