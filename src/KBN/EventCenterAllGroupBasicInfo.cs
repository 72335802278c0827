using System.Collections.Generic;

namespace KBN
{
	// All player groups of an event, in their order, and which of them holds the player.
	public class EventCenterAllGroupBasicInfo : List<EventCenterGroupBasicInfo>
	{
		public int UserGroupIndex;

		// groups: event["groups"] ([{title, minLevel, maxLevel, topRewardItemId, ...}, ...]).
		public static EventCenterAllGroupBasicInfo Create(HashObject groups, int userGroupIndex)
		{
			EventCenterAllGroupBasicInfo all = new EventCenterAllGroupBasicInfo();
			all.UserGroupIndex = userGroupIndex;
			for (int i = 0; groups != null && groups[_Global.ap + i] != null; i++)
				all.Add(EventCenterGroupBasicInfo.Create(groups[_Global.ap + i]));
			return all;
		}
	}
}
