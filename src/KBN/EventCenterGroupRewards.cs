using System.Collections.Generic;

namespace KBN
{
	// All rank bands (or score steps) of an event's rewards, in the order the event lists them.
	public class EventCenterGroupRewards
	{
		private List<EventCenterGroupRewardsPerRank> ranks = new List<EventCenterGroupRewardsPerRank>();

		public int Count
		{
			get { return ranks.Count; }
		}

		public EventCenterGroupRewardsPerRank this[int index]
		{
			get { return ranks[index]; }
		}

		// Group rewards as EventCenterUtils gives them: [{fromRank, toRank, items}, ...].
		public static EventCenterGroupRewards CreateFromHashObject(HashObject h)
		{
			EventCenterGroupRewards r = new EventCenterGroupRewards();
			for (int i = 0; h != null && h["a" + i] != null; i++)
				r.ranks.Add(EventCenterGroupRewardsPerRank.CreateFromHashObject(h["a" + i]));
			return r;
		}

		// An event's score reward config as the server sends it ([{score, items}, ...]).
		public static EventCenterGroupRewards CreateFromSourceHashObject(HashObject source)
		{
			return CreateFromHashObject(EventCenterUtils.GetGroupRewardsFromScoreRewards(source));
		}
	}
}
