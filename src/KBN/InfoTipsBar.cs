/*
 * Shows a text on a dark background for StopTime seconds, fades it out over fadeTime seconds, then
 * hides it. Show restarts the clock at full opacity, and Update, called each frame, advances the
 * clock, lowers alpha during the fade and calls Hide at the end.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A bar of information shown for StopTime seconds (fading out at the end) and then hidden.
	[Serializable]
	public class InfoTipsBar : UIObject
	{
		public Label lblBack;
		public Label lblContent;
		public float StopTime = 3.0f;
		public float fadeTime = 0.5f;

		protected float shownTime;
		protected bool showing;

		public override void Init()
		{
			if (lblBack == null)
			{
				lblBack = new Label();
			}
			if (lblContent == null)
			{
				lblContent = new Label();
			}
			// With no width set, a default rect is used; the labels below are sized from rect, so
			// this has to come first.
			if (rect.width <= 0)
			{
				rect = new Rect(20, 400, 600, 80);
			}
			lblBack.rect = new Rect(0, 0, rect.width, rect.height);
			if (lblBack.mystyle.normal.background == null)
			{
				lblBack.setBackground("square_black2", TextureType.DECORATION);
			}
			lblContent.rect = new Rect(10, 0, rect.width - 20, rect.height);
			lblContent.mystyle.alignment = TextAnchor.MiddleCenter;
			lblContent.mystyle.wordWrap = true;
			lblContent.SetNormalTxtColor(FontColor.White);
			alphaEnable = true;
			showing = false;
			visible = false;
		}

		public void setInfoContent(string content)
		{
			lblContent.txt = content;
		}

		public void Show()
		{
			showing = true;
			visible = true;
			shownTime = 0;
			alpha = 1.0f;
		}

		public override void Hide()
		{
			showing = false;
			visible = false;
		}

		public bool IsShow()
		{
			return showing;
		}

		public override void Update()
		{
			if (!showing)
			{
				return;
			}
			shownTime += Time.deltaTime;
			// With the defaults, at 3.25 s alpha is 1 - 0.25 / 0.5 = 0.5. A fadeTime of 0 hides
			// the bar in this branch, so the division below never gets 0.
			if (shownTime >= StopTime + fadeTime)
			{
				Hide();
			}
			else if (shownTime > StopTime)
			{
				alpha = 1.0f - (shownTime - StopTime) / fadeTime;
			}
		}

		protected override void prot_drawItems()
		{
			lblBack.Draw();
			lblContent.Draw();
		}
	}
}
