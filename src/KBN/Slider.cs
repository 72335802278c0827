/*
 * Keeps a whole value between m_min and m_max and draws it as a Unity horizontal slider on each
 * GUI pass. Init fixes the range and resets the value to the minimum. Draw rounds the slider's
 * float to the nearest whole value and, when that differs, stores it and calls valueChangedFunc.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A horizontal slider of whole values between min and max; a change calls valueChangedFunc,
	// and (when asked) pressing and releasing it calls onMouseFunc(true/false).
	[Serializable]
	public class Slider : UIObject
	{
		public GUIStyle sliderStyle = new GUIStyle();
		public GUIStyle thumbStyle = new GUIStyle();
		public Rect actRect;
		public Action<long> valueChangedFunc;
		public Action<bool> onMouseFunc;

		protected long m_min;
		protected long m_max = 1;
		protected long m_curValue;
		protected long tmpV;
		protected bool isDown;
		protected bool reportMouse;

		public long MaxValue
		{
			get
			{
				return m_max;
			}
		}

		public void Init(long max)
		{
			Init(0, max, false);
		}

		public void Init(long min, long max)
		{
			Init(min, max, false);
		}

		public void Init(long min, long max, bool reportMouse)
		{
			m_min = min;
			// A max below min is raised to min, so Init(5, 2) gives the range 5..5.
			m_max = max < min ? min : max;
			m_curValue = m_min;
			tmpV = m_min;
			this.reportMouse = reportMouse;
			if (actRect.width <= 0)
			{
				actRect = rect;
			}
			Init();
		}

		public virtual void SetCurValue(long v)
		{
			// Clamps without calling valueChangedFunc: SetCurValue(12) on a 0..10 range stores 10.
			m_curValue = v < m_min ? m_min : (v > m_max ? m_max : v);
			tmpV = m_curValue;
		}

		public long GetCurValue()
		{
			return m_curValue;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Event e = Event.current;
			// isDown remembers a press that started inside rect, so only that press's release,
			// wherever it happens, reports false.
			if (e.type == EventType.MouseDown && rect.Contains(e.mousePosition))
			{
				isDown = true;
				if (reportMouse && onMouseFunc != null)
				{
					onMouseFunc(true);
				}
			}
			else if (e.type == EventType.MouseUp && isDown)
			{
				isDown = false;
				if (reportMouse && onMouseFunc != null)
				{
					onMouseFunc(false);
				}
			}
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			float v = GUI.HorizontalSlider(rect, m_curValue, m_min, m_max, sliderStyle, thumbStyle);
			GUI.enabled = wasEnabled;
			// Rounding turns the thumb's float into a whole value (3.4 gives 3, 3.6 gives 4); a
			// return of 1 tells the caller the value changed on this pass.
			tmpV = (long)Mathf.Round(v);
			if (tmpV != m_curValue && !disabled)
			{
				m_curValue = tmpV;
				if (valueChangedFunc != null)
				{
					valueChangedFunc(m_curValue);
				}
				return 1;
			}
			return 0;
		}
	}
}
