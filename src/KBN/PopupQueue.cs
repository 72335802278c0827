using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Lets the pop-ups that open by themselves (pushed with needCoolDown) show one at a time:
	// a second one waits until the first is popped, and a pop-up that was shown shortly
	// before is not shown again until its cool-down has passed. Menus pushed by the player
	// (needCoolDown false) are never held back.
	public class PopupQueue
	{
		// Seconds before the same pop-up may open again.
		public const double COOL_DOWN_SECONDS = 300.0;

		private static PopupQueue s_singleton;

		private string activePopup;
		private List<string> waiting = new List<string>();
		private Dictionary<string, DateTime> lastShown = new Dictionary<string, DateTime>();

		public static PopupQueue singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new PopupQueue();
				}
				return s_singleton;
			}
		}

		// The queue stands aside while the new player tutorial leads the player through the menus.
		public bool IsDisabled()
		{
			NewFteMgr fte = NewFteMgr.Instance();
			return fte != null && fte.IsDoingFte;
		}

		public bool IsCooledDown(string menuName)
		{
			DateTime shown;
			if (menuName == null || !lastShown.TryGetValue(menuName, out shown))
			{
				return true;
			}
			return (DateTime.Now - shown).TotalSeconds >= COOL_DOWN_SECONDS;
		}

		// True when the pop-up may show now; false when it has to wait (WaitForPopup).
		public bool TryPopup(string menuName, bool needCoolDown)
		{
			if (!needCoolDown)
			{
				return true;
			}
			if (activePopup == null || activePopup == menuName)
			{
				activePopup = menuName;
				return true;
			}
			if (!waiting.Contains(menuName))
			{
				waiting.Add(menuName);
			}
			return false;
		}

		// Coroutine: returns once the pop-up is first in line.
		public IEnumerator WaitForPopup(string menuName, bool needCoolDown)
		{
			if (!needCoolDown)
			{
				yield break;
			}
			while (activePopup != null && activePopup != menuName || (waiting.Count > 0 && waiting[0] != menuName && activePopup == null))
			{
				yield return null;
			}
			waiting.Remove(menuName);
			activePopup = menuName;
		}

		// The menu left the screen (or could not be shown): the next one may come.
		public void Dequeue(string menuName)
		{
			if (menuName == null)
			{
				return;
			}
			waiting.Remove(menuName);
			if (activePopup == menuName)
			{
				activePopup = null;
				lastShown[menuName] = DateTime.Now;
			}
		}
	}
}
