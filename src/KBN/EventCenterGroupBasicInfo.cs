namespace KBN
{
	// One player group of an event (event "groups" entry): its title, the player levels it takes
	// (MaxLevel int.MaxValue: no upper bound) and the item its first place wins.
	public class EventCenterGroupBasicInfo
	{
		public string Title = string.Empty;
		public int MinLevel;
		public int MaxLevel = int.MaxValue;
		public int TopRewardItemId;

		// {title, minLevel, maxLevel (0 or absent: none), topRewardItemId}
		public static EventCenterGroupBasicInfo Create(HashObject group)
		{
			EventCenterGroupBasicInfo info = new EventCenterGroupBasicInfo();
			if (group == null)
				return info;
			info.Title = _Global.GetString(group["title"]);
			info.MinLevel = _Global.INT32(group["minLevel"]);
			int max = _Global.INT32(group["maxLevel"]);
			info.MaxLevel = max > 0 ? max : int.MaxValue;
			info.TopRewardItemId = _Global.INT32(group["topRewardItemId"]);
			return info;
		}
	}
}
