namespace KBN
{
	// Reading an event's data (event center, world boss events): its rank and score rewards and
	// the player groups (players are ranked within the group of their level).
	public class EventCenterUtils
	{
		// How an event's rewards are given: by score reached, or by place in the ranking.
		public static class RankType
		{
			public const string ScoreType = "score";
			public const string RankingType = "ranking";
		}

		// Where the event center menu's frame top sits on its ranking pages.
		public const float EventCenterMenuRankFrameTopY = 130f;

		// rankReward: [{fromRank, toRank, items: [{itemId, count}]}] -> the same bands, copied so
		// that the menus never change the event's data.
		public static HashObject GetGroupRewardsFromRewardConfig(HashObject rankReward)
		{
			HashObject result = new HashObject();
			for (int i = 0; rankReward != null && rankReward["a" + i] != null; i++)
			{
				HashObject src = rankReward["a" + i];
				HashObject band = new HashObject();
				band["fromRank"] = new HashObject(_Global.INT32(src["fromRank"]));
				band["toRank"] = new HashObject(src["toRank"] != null ? _Global.INT32(src["toRank"]) : _Global.INT32(src["fromRank"]));
				band["items"] = CopyItems(src["items"]);
				result["a" + i] = band;
			}
			return result;
		}

		// scoreReward: [{score, items}] -> one band per score step (fromRank = toRank = score).
		public static HashObject GetGroupRewardsFromScoreRewards(HashObject scoreReward)
		{
			HashObject result = new HashObject();
			for (int i = 0; scoreReward != null && scoreReward["a" + i] != null; i++)
			{
				HashObject src = scoreReward["a" + i];
				HashObject band = new HashObject();
				int score = _Global.INT32(src["score"]);
				band["fromRank"] = new HashObject(score);
				band["toRank"] = new HashObject(score);
				band["items"] = CopyItems(src["items"]);
				result["a" + i] = band;
			}
			return result;
		}

		// The index of the player's group in event["groups"] (event "userGroupIndex").
		public static int GetUserGroupIndexFromEvent(HashObject eventData)
		{
			if (eventData == null || eventData["userGroupIndex"] == null)
				return 0;
			return _Global.INT32(eventData["userGroupIndex"]);
		}

		// event["groups"]: [{title, minLevel, maxLevel, topRewardItemId, rewards}, ...]
		public static HashObject GetAllGroupInfoFromEvent(HashObject eventData)
		{
			return eventData == null ? null : eventData["groups"];
		}

		// The player's own group of the event.
		public static HashObject GetUserGroupInfoFromEvent(HashObject eventData)
		{
			HashObject groups = GetAllGroupInfoFromEvent(eventData);
			if (groups == null)
				return null;
			return groups["a" + GetUserGroupIndexFromEvent(eventData)];
		}

		// A group's rank rewards, as GetGroupRewardsFromRewardConfig gives them.
		public static HashObject GetGroupRewardsFromGroupInfo(HashObject groupInfo)
		{
			return GetGroupRewardsFromRewardConfig(groupInfo == null ? null : groupInfo["rewards"]);
		}

		private static HashObject CopyItems(HashObject items)
		{
			HashObject result = new HashObject();
			for (int i = 0; items != null && items["a" + i] != null; i++)
			{
				HashObject item = new HashObject();
				item["itemId"] = new HashObject(_Global.INT32(items["a" + i]["itemId"]));
				item["count"] = new HashObject(_Global.INT32(items["a" + i]["count"]));
				result["a" + i] = item;
			}
			return result;
		}
	}
}
