using System;
using UnityEngine;

namespace KBN
{
	// A bar of a value between min and max (a time in progress, an experience): its thumb is
	// the part done (the owner writes the time left beside it, e.g. ProgressSlot's title).
	[Serializable]
	public class ProgressBar : UIObject
	{
		public Label thumb;
		public Label lblText;

		protected object data;
		protected float minValue;
		protected float maxValue = 1.0f;
		protected float curValue;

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

		// Time left: the bar shows the part of the range done.
		public void SetRemainingValue(float v)
		{
			curValue = maxValue - v;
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
