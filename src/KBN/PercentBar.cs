/*
 * Draws a progress bar as a background label and a thumb label whose width is shownValue/maxValue
 * of ThumbOuterRect. curValue holds the clamped target and shownValue the value drawn. In NORMAL
 * state the two match at once. updateWithAnimation switches to PROCESSBAR, and Update then moves
 * shownValue toward the target over animationTime before returning to NORMAL.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A bar filled to cur/max: a background and a thumb whose width is the fraction; it can run
	// to a new value (or to full) as an animation, and tells whether it is still running.
	[Serializable]
	public class PercentBar : UIObject
	{
		public enum PercentBarState
		{
			NORMAL = 0,
			/// <summary>
			/// Same value as NORMAL, so either name tests the idle state.
			/// </summary>
			NOTPROCESSBAR = NORMAL,
			PROCESSBAR = 1
		}

		public Label bg;
		public Label thumb;
		public Rect ThumbOuterRect;
		public float animationTime = 0.5f;

		protected float curValue;
		protected float maxValue = 1.0f;
		protected float shownValue;
		protected float animFrom;
		protected float animTo;
		protected float animElapsed;
		protected PercentBarState state = PercentBarState.NORMAL;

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
			bg.rect = new Rect(0, 0, rect.width, rect.height);
			// A thumb rect with no positive width defaults to the whole bar.
			if (ThumbOuterRect.width <= 0)
			{
				ThumbOuterRect = new Rect(0, 0, rect.width, rect.height);
			}
			thumb.rect = ThumbOuterRect;
			FocusRecalcPercentBarWidth();
		}

		public void Init(float cur, float max)
		{
			Init();
			SetValues(cur, max);
		}

		// resetState: also ends a running animation and shows the value at once.
		public void Init(float cur, float max, bool resetState)
		{
			Init();
			if (resetState)
			{
				state = PercentBarState.NORMAL;
			}
			SetValues(cur, max);
		}

		protected void SetValues(float cur, float max)
		{
			maxValue = max;
			// Clamped to 0..max; a max of 0 or less pins the value at 0.
			curValue = Mathf.Clamp(cur, 0, max > 0 ? max : 0);
			if (state == PercentBarState.NORMAL)
			{
				shownValue = curValue;
			}
			FocusRecalcPercentBarWidth();
		}

		public void changeBG(string name, string type)
		{
			bg.setBackground(name, type);
		}

		public void changeThumbBG(string name, string type)
		{
			thumb.setBackground(name, type);
		}

		public PercentBarState GetCurstate()
		{
			return state;
		}

		public PercentBarState getCurBarState()
		{
			return state;
		}

		public void update(float cur)
		{
			curValue = Mathf.Clamp(cur, 0, maxValue > 0 ? maxValue : 0);
			if (state == PercentBarState.NORMAL)
			{
				shownValue = curValue;
			}
			FocusRecalcPercentBarWidth();
		}

		public void updateWithAnimation(float target)
		{
			// Starting from shownValue lets a new target taken mid-run continue from the drawn
			// width rather than jump.
			animFrom = shownValue;
			animTo = Mathf.Clamp(target, 0, maxValue > 0 ? maxValue : 0);
			curValue = animTo;
			animElapsed = 0;
			state = PercentBarState.PROCESSBAR;
		}

		public void updateWithCompleteAnimation()
		{
			updateWithAnimation(maxValue);
		}

		// Sets the thumb's width from the value shown now.
		public void FocusRecalcPercentBarWidth()
		{
			if (thumb == null)
			{
				return;
			}
			// For example shownValue 30, maxValue 120 and a 200-wide thumb rect give f 0.25 and a
			// thumb 50 wide; f 0 hides the thumb.
			float f = maxValue > 0 ? Mathf.Clamp01(shownValue / maxValue) : 0;
			thumb.rect = new Rect(ThumbOuterRect.x, ThumbOuterRect.y, ThumbOuterRect.width * f, ThumbOuterRect.height);
			thumb.SetVisible(f > 0);
		}

		public override void Update()
		{
			if (state != PercentBarState.PROCESSBAR)
			{
				return;
			}
			animElapsed += Time.deltaTime;
			// With 0.5 s set and 0.25 s elapsed, p is 0.5, so a run from 20 to 80 shows 50; an
			// animationTime of 0 or less ends on the first Update.
			float p = animationTime > 0 ? Mathf.Clamp01(animElapsed / animationTime) : 1.0f;
			shownValue = Mathf.Lerp(animFrom, animTo, p);
			if (p >= 1.0f)
			{
				shownValue = animTo;
				state = PercentBarState.NORMAL;
			}
			FocusRecalcPercentBarWidth();
		}

		protected override void prot_drawItems()
		{
			bg.Draw();
			thumb.Draw();
		}
	}
}
