using System.Collections.Generic;

namespace KBN
{
	// The rewards of one band of an event's ranking (places FromRank..ToRank), or of one score
	// step (FromRank = ToRank = the score to reach).
	public class EventCenterGroupRewardsPerRank
	{
		public int FromRank;
		public int ToRank;
		private List<EventCenterGroupRewardItem> items = new List<EventCenterGroupRewardItem>();

		public int Count
		{
			get { return items.Count; }
		}

		public EventCenterGroupRewardItem this[int index]
		{
			get { return items[index]; }
		}

		public List<EventCenterGroupRewardItem> Items
		{
			get { return items; }
		}

		// {fromRank, toRank, items: [{itemId, count}, ...]}
		public static EventCenterGroupRewardsPerRank CreateFromHashObject(HashObject h)
		{
			EventCenterGroupRewardsPerRank r = new EventCenterGroupRewardsPerRank();
			if (h == null)
				return r;
			r.FromRank = _Global.INT32(h["fromRank"]);
			r.ToRank = h["toRank"] != null ? _Global.INT32(h["toRank"]) : r.FromRank;
			HashObject list = h["items"];
			for (int i = 0; list != null && list["a" + i] != null; i++)
				r.items.Add(EventCenterGroupRewardItem.CreateFromHashObject(list["a" + i]));
			return r;
		}
	}
}
