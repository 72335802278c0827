/*
 * Keeps a value and a maximum, and works out from them the thumb's width and the tips text again
 * on each SetValue.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A bar "value / max" over a background: its thumb the fraction, its text the two numbers.
	[Serializable]
	public class ProgressBarWithBg : UIObject
	{
		public Label bg;
		public Label thumb;
		public Label tips;

		protected float value;
		protected float maxValue = 1.0f;

		/// <summary>
		/// Must run before the setters: it creates any missing labels, and bg and tips take the
		/// bar's size only here.
		/// </summary>
		public override void Init()
		{
			if (bg == null)
			{
				bg = new Label();
			}
			if (thumb == null)
			{
				thumb = new Label();
			}
			if (tips == null)
			{
				tips = new Label();
			}
			bg.rect = new Rect(0, 0, rect.width, rect.height);
			tips.rect = new Rect(0, 0, rect.width, rect.height);
			tips.mystyle.alignment = TextAnchor.MiddleCenter;
			tips.SetVisible(true);
			Layout();
		}

		public void SetBg(string name, string type)
		{
			bg.setBackground(name, type);
		}

		public void SetColor(FontColor color)
		{
			tips.SetNormalTxtColor(color);
		}

		public void SetValue(float value, float maxValue)
		{
			this.value = value;
			this.maxValue = maxValue;
			Layout();
		}

		public void HideTips()
		{
			tips.SetVisible(false);
		}

		protected void Layout()
		{
			// A value of 30 with a maximum of 120 gives f = 0.25, a quarter-width thumb and the
			// text "30/120"; a maximum of zero or less gives an empty thumb, and the casts drop
			// fractions.
			float f = maxValue > 0 ? Mathf.Clamp01(value / maxValue) : 0;
			thumb.rect = new Rect(0, 0, rect.width * f, rect.height);
			tips.txt = (long)value + "/" + (long)maxValue;
		}

		protected override void prot_drawItems()
		{
			bg.Draw();
			thumb.Draw();
			tips.Draw();
		}
	}
}
