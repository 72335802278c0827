using System.Collections.Generic;

namespace KBN
{
	// What the player won in an event (the award menu): the rewards for the place reached and
	// those for the score reached.
	public class EventCenterAwardInfo
	{
		public List<EventCenterGroupRewardItem> rankRewardList = new List<EventCenterGroupRewardItem>();
		public List<EventCenterGroupRewardItem> scoreRewardList = new List<EventCenterGroupRewardItem>();

		// {rankRewards: [{itemId, count}], scoreRewards: [{itemId, count}]}
		public static EventCenterAwardInfo CreateFromHashObject(HashObject h)
		{
			EventCenterAwardInfo info = new EventCenterAwardInfo();
			priv_read(h == null ? null : h["rankRewards"], info.rankRewardList);
			priv_read(h == null ? null : h["scoreRewards"], info.scoreRewardList);
			return info;
		}

		private static void priv_read(HashObject list, List<EventCenterGroupRewardItem> into)
		{
			for (int i = 0; list != null && list["a" + i] != null; i++)
				into.Add(EventCenterGroupRewardItem.CreateFromHashObject(list["a" + i]));
		}
	}
}
