using System;
using UnityEngine;

namespace KBN
{
	// A button that stays on or off: GUI.Toggle in its rect; a change calls valueChangedFunc(selected)
	// and valueChangedFunc2(this, selected), and, in a RadioGroup, selects it there.
	[Serializable]
	public class ToggleButton : Button
	{
		public bool selected;
		public Action<bool> valueChangedFunc;
		public Action<ToggleButton, bool> valueChangedFunc2;

		[NonSerialized]
		public RadioGroup group;


		public void SetSelected(bool value, bool notify)
		{
			if (selected == value)
			{
				return;
			}
			selected = value;
			if (notify)
			{
				if (valueChangedFunc != null)
				{
					valueChangedFunc(selected);
				}
				if (valueChangedFunc2 != null)
				{
					valueChangedFunc2(this, selected);
				}
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = prot_beginAlpha();
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			bool now = GUI.Toggle(rect, selected, txt, mystyle);
			GUI.enabled = wasEnabled;
			prot_endAlpha(old);
			prot_calcScreenRect();
			if (now != selected && !disabled)
			{
				if (group != null)
				{
					if (now)
					{
						group.setSelectedButton(this, true);
					}
					return 1;
				}
				SetSelected(now, true);
				Click();
				return 1;
			}
			return 0;
		}
	}
}
