using System;
using UnityEngine;

namespace KBN
{
	// A bar of a value between min and max (a time in progress, an experience): its thumb is
	// the part done, its text the value or the time remaining.
	[Serializable]
	public class ProgressBar : UIObject
	{
		public Label thumb;
		public Label lblText;

		protected object data;
		protected float minValue;
		protected float maxValue = 1.0f;
		protected float curValue;
		protected float remaining = -1;

		public override void Init()
		{
			if (thumb == null)
			{
				thumb = new Label();
			}
			if (lblText == null)
			{
				lblText = new Label();
				lblText.mystyle.alignment = TextAnchor.MiddleCenter;
			}
			Layout();
		}

		public void Init(object data, float min, float max)
		{
			this.data = data;
			minValue = min;
			maxValue = max;
			curValue = min;
			remaining = -1;
			Init();
		}

		public object GetData()
		{
			return data;
		}

		public void setBackground(string name, string type)
		{
			mystyle.normal.background = TextureMgr.instance().LoadTexture(name, type);
		}

		public void SetCurValue(float v)
		{
			curValue = v;
			Layout();
		}

		public float GetCurValue()
		{
			return curValue;
		}

		public void SetMaxValue(float v)
		{
			maxValue = v;
			Layout();
		}

		// Time left, shown as the bar's text.
		public void SetRemainingValue(float v)
		{
			remaining = v;
			Layout();
		}

		protected void Layout()
		{
			if (thumb == null)
			{
				return;
			}
			float range = maxValue - minValue;
			float f = range > 0 ? Mathf.Clamp01((curValue - minValue) / range) : 0;
			thumb.rect = new Rect(0, 0, rect.width * f, rect.height);
			if (lblText != null)
			{
				lblText.rect = new Rect(0, 0, rect.width, rect.height);
				lblText.txt = remaining >= 0 ? _Global.timeFormatStr((long)remaining) : string.Empty;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = prot_beginAlpha();
			GUI.Label(rect, string.Empty, mystyle);
			GUI.BeginGroup(rect);
			thumb.Draw();
			lblText.Draw();
			GUI.EndGroup();
			prot_endAlpha(old);
			return 0;
		}
	}
}
