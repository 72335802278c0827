using System.Collections.Generic;

namespace KBN
{
	// The hooks that the event widgets override: a reward cell or row (EventAllReward*) given
	// its reward items, a region or its title given a rank band, an event view given its events.
	// A plain widget shows no rewards and no events.
	public partial class UIObject
	{
		public virtual void Init(EventCenterGroupRewardItem cellData)
		{
		}

		public virtual void Init(EventCenterGroupRewardItem leftData, EventCenterGroupRewardItem rightData)
		{
		}

		public virtual void Init(EventCenterGroupRewardsPerRank data, int index, string prizeType)
		{
		}

		public virtual void InitAward(List<EventCenterGroupRewardItem> data, string titleText)
		{
		}

		// A season event's progress view is given the event's details.
		public virtual void SetData(GameEventDetailInfoSpendNGet data)
		{
		}

		// An event detail view shows the events it is given.
		public virtual void setDisplay(List<EventEntity> arr)
		{
		}
	}
}
