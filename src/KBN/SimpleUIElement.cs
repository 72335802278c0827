using System;
using UnityEngine;

namespace KBN
{
	// A tutorial element that shows a text in its GUIStyle (font, colour), fading to a given alpha.
	[Serializable]
	public class SimpleUIElement : UIElement
	{
		public FontSize font = FontSize.Font_20;
		public FontType fontType = FontType.TimesNRegular;
		public FontColor normalTxtColor = FontColor.White;
		protected Rect holeRect;
		protected float fadeToAlpha = 1.0f;

		public virtual void SetFont()
		{
			FontMgr.SetStyleFont(mystyle, font, fontType);
		}

		public virtual void SetFont(FontSize size)
		{
			font = size;
			SetFont();
		}

		public virtual void SetFont(FontSize size, FontType type)
		{
			font = size;
			fontType = type;
			SetFont();
		}

		public virtual void SetNormalTxtColor()
		{
			mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(normalTxtColor);
		}

		public virtual void SetNormalTxtColor(FontColor color)
		{
			normalTxtColor = color;
			SetNormalTxtColor();
		}

		public virtual void startFadeInToAlpha(float dalpha)
		{
			fadeToAlpha = dalpha;
			startFadeIn();
		}

		protected override void fadeInStep(float cur, float total)
		{
			alpha = (total <= 0 ? 1.0f : Mathf.Clamp01(cur / total)) * fadeToAlpha;
			if (cur >= total)
			{
				fadeInEnd();
			}
		}

		protected override void fadeInEnd()
		{
			base.fadeInEnd();
			alpha = fadeToAlpha;
		}

		// A timed play of the element (FTEEndView): startPlay starts it, playPercent shows it at
		// a share 0..1 of its time (here: fading in to its alpha), endPlay shows its end at once.
		public virtual void startPlay()
		{
			SetVisible(true);
			playPercent(0.0f);
		}

		protected virtual void playPercent(float percent)
		{
			alpha = Mathf.Clamp01(percent) * fadeToAlpha;
		}

		public virtual void endPlay()
		{
			playPercent(1.0f);
		}

		// A rect left out of the drawing (the hole a mask leaves over the control to press).
		public virtual void drillRect(Rect rect)
		{
			holeRect = rect;
		}

		protected virtual void drawByRect(Rect rect)
		{
			GUI.Label(rect, txt, mystyle);
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = GUI.color;
			GUI.color = new Color(old.r * m_color.r, old.g * m_color.g, old.b * m_color.b, old.a * m_color.a * alpha);
			if (holeRect.width > 0 && holeRect.height > 0)
			{
				drawByRect(new Rect(rect.x, rect.y, rect.width, holeRect.y - rect.y));
				drawByRect(new Rect(rect.x, holeRect.y, holeRect.x - rect.x, holeRect.height));
				drawByRect(new Rect(holeRect.xMax, holeRect.y, rect.xMax - holeRect.xMax, holeRect.height));
				drawByRect(new Rect(rect.x, holeRect.yMax, rect.width, rect.yMax - holeRect.yMax));
			}
			else
			{
				drawByRect(rect);
			}
			GUI.color = old;
			return 0;
		}
	}
}
