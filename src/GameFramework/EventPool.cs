/*
 * Keeps, for each event id, its own list of handlers with no duplicates, and Fire picks the list
 * by the arguments' Id. Clear drops every id's list at once, so anything registered before it must
 * register again.
 */
using System;
using System.Collections.Generic;

namespace GameFramework
{
	// Handlers of game events by event id. Fire calls, in the order they registered, the
	// handlers of the id that the arguments name.
	public class EventPool
	{
		private Dictionary<int, List<EventHandler<GameEventArgs>>> handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();

		public void RegisterHandler(int id, EventHandler<GameEventArgs> handler)
		{
			if (handler == null)
				return;
			List<EventHandler<GameEventArgs>> list;
			if (!handlers.TryGetValue(id, out list))
			{
				list = new List<EventHandler<GameEventArgs>>();
				handlers[id] = list;
			}
			// A delegate already in the list is not added again, so registering it twice still
			// calls it once per Fire, and one unregister removes it.
			if (!list.Contains(handler))
				list.Add(handler);
		}

		public void UnregisterHandler(int id, EventHandler<GameEventArgs> handler)
		{
			List<EventHandler<GameEventArgs>> list;
			// An id whose last handler is removed keeps an empty list.
			if (handler != null && handlers.TryGetValue(id, out list))
				list.Remove(handler);
		}

		public void Fire(object sender, GameEventArgs e)
		{
			if (e == null)
				return;
			List<EventHandler<GameEventArgs>> list;
			if (!handlers.TryGetValue(e.Id, out list))
				return;
			// Handlers run from a copy, so one that registers or unregisters during Fire changes
			// only later calls; a handler that throws stops the ones after it.
			EventHandler<GameEventArgs>[] copy = list.ToArray();
			for (int i = 0; i < copy.Length; i++)
				copy[i](sender, e);
		}

		public void Clear()
		{
			handlers.Clear();
		}
	}
}
