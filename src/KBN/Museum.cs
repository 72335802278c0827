using System.Collections.Generic;

namespace KBN
{
	// The museum: the artifacts the player may collect and the museum events running
	// (seed "museum": { artifacts: {..}, events: {..} }, seed updates "rtEvent").
	public class Museum
	{
		public static Museum singleton;

		private Dictionary<int, HashObject> artifacts = new Dictionary<int, HashObject>();
		private Dictionary<int, HashObject> events = new Dictionary<int, HashObject>();

		public static Museum instance()
		{
			if (singleton == null)
				singleton = new Museum();
			return singleton;
		}

		public int eventNum
		{
			get { return events.Count; }
		}

		public bool HasEvent()
		{
			return events.Count > 0;
		}

		public void init(HashObject seed)
		{
			artifacts.Clear();
			events.Clear();
			HashObject museum = seed == null ? null : seed["museum"];
			if (museum == null)
				return;
			readInto(artifacts, museum["artifacts"], "artifactId");
			updateEvent(museum["events"]);
		}

		public void updateEvent(HashObject eventList)
		{
			if (eventList == null)
				return;
			readInto(events, eventList, "eventId");
		}

		private static void readInto(Dictionary<int, HashObject> d, HashObject list, string idKey)
		{
			object[] values = _Global.GetObjectValues(list);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject h = values[i] as HashObject;
				if (h != null)
					d[_Global.INT32(h[idKey])] = h;
			}
		}

		public HashObject GetEventById(int eventId)
		{
			HashObject h;
			events.TryGetValue(eventId, out h);
			return h;
		}

		public HashObject GetArtById(int artifactId)
		{
			HashObject h;
			artifacts.TryGetValue(artifactId, out h);
			return h;
		}

		// An item (id) the game knows: one of the item list or a museum artifact.
		public bool isItemExist(int itemId)
		{
			if (artifacts.ContainsKey(itemId))
				return true;
			HashObject items = Datas.instance().itemlist();
			return items != null && items["i" + itemId] != null;
		}
	}
}
