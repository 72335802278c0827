/*
 * Keeps one selected ToggleButton among those added: each button is told its group through
 * tb.group, and getSelectedButton reads the selection back.
 */
using System;
using System.Collections.Generic;

namespace KBN
{
	// Toggle buttons of which one is selected: selecting one clears the others and calls buttonChangedFunc.
	[Serializable]
	public class RadioGroup
	{
		public Action<ToggleButton> buttonChangedFunc;

		private List<ToggleButton> buttons = new List<ToggleButton>();
		private ToggleButton current;

		public void addButton(ToggleButton tb)
		{
			if (tb == null || buttons.Contains(tb))
			{
				return;
			}
			buttons.Add(tb);
			tb.group = this;
			// A button added while already selected becomes current, and the one current before is
			// deselected without a notification.
			if (tb.selected)
			{
				if (current != null && current != tb)
				{
					current.SetSelected(false, false);
				}
				current = tb;
			}
		}

		public ToggleButton getSelectedButton()
		{
			return current;
		}

		public void setSelectedButton(ToggleButton tb, bool notify)
		{
			for (int i = 0; i < buttons.Count; i++)
			{
				if (buttons[i] != tb)
				{
					buttons[i].SetSelected(false, false);
				}
			}
			// Passing null deselects every button and leaves none current; buttonChangedFunc fires
			// only when notify is set and the current button really changed.
			bool changed = current != tb;
			current = tb;
			if (tb != null)
			{
				tb.SetSelected(true, notify);
			}
			if (notify && changed && buttonChangedFunc != null)
			{
				buttonChangedFunc(tb);
			}
		}
	}
}
