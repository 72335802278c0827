/*
 * Builds one spend-gems-and-get event from two server hash objects: mainData fills the event's
 * entry fields and detailInfo the player's progress, milestones and their rewards. Either may be
 * null, leaving the defaults (empty strings, zeros, empty list). MaxGemsCount then gives the bar's
 * full length from the parsed milestones.
 */
using System.Collections.Generic;

namespace KBN
{
	// A "spend gems and get" season event: the event's entry (mainData: id, name, texts, icon,
	// times, status) and the player's progress (detailInfo: gems spent, prize status and the
	// milestones, each with its rewards and how many of them can still be claimed).
	public class GameEventDetailInfoSpendNGet
	{
		public class Reward
		{
			public int ItemId;
			public int Quantity;
			public int ClaimableNum;
		}

		public class Milestone
		{
			public int Index;
			public int GemsCount;
			public List<Reward> Rewards = new List<Reward>();
		}

		public int Id;
		public string Name = string.Empty;
		public string Desc1 = string.Empty;
		public string Desc2 = string.Empty;
		public string ImageName = string.Empty;
		public long StartTime;
		public long EndTime;
		public long RewardEndTime;
		public string Status = string.Empty;
		public string PrizeStatus = string.Empty;
		public int GemsSpent;
		public bool IsRepeatable;
		public List<Milestone> Milestones = new List<Milestone>();

		// The gems of the last milestone: a full bar.
		public int MaxGemsCount
		{
			get
			{
				// Takes the largest GemsCount of any milestone, wherever it sits in the list; e.g.
				// milestones of 100, 500 and 300 gems give 500.
				int max = 0;
				for (int i = 0; i < Milestones.Count; i++)
				{
					if (Milestones[i].GemsCount > max)
						max = Milestones[i].GemsCount;
				}
				// With no milestones, or all at 0 gems, this returns 1, so a progress ratio of
				// GemsSpent over it never divides by zero.
				return max > 0 ? max : 1;
			}
		}

		public GameEventDetailInfoSpendNGet(HashObject mainData, HashObject detailInfo)
		{
			if (mainData != null)
			{
				Id = _Global.INT32(mainData["eventId"]);
				Name = _Global.GetString(mainData["name"]);
				Desc1 = _Global.GetString(mainData["desc1"]);
				Desc2 = _Global.GetString(mainData["desc2"]);
				ImageName = _Global.GetString(mainData["image"]);
				StartTime = _Global.INT64(mainData["startTime"]);
				EndTime = _Global.INT64(mainData["endTime"]);
				RewardEndTime = _Global.INT64(mainData["rewardEndTime"]);
				Status = _Global.GetString(mainData["status"]);
			}
			// Without detailInfo only the entry fields are set, and Milestones stays empty.
			if (detailInfo == null)
				return;
			PrizeStatus = _Global.GetString(detailInfo["prizeStatus"]);
			GemsSpent = _Global.INT32(detailInfo["gemsSpent"]);
			IsRepeatable = _Global.GetBoolean(detailInfo["isRepeatable"]);
			HashObject list = detailInfo["milestones"];
			// Milestones are read from keys "a0", "a1", … in order and stop at the first missing
			// key, so a gap ends the list; a null list gives none.
			for (int i = 0; list != null && list["a" + i] != null; i++)
			{
				HashObject m = list["a" + i];
				Milestone milestone = new Milestone();
				// A milestone without "index" takes its position in the list.
				milestone.Index = m["index"] != null ? _Global.INT32(m["index"]) : i;
				milestone.GemsCount = _Global.INT32(m["gems"]);
				HashObject rewards = m["rewards"];
				// Rewards use the same "a0", "a1", … walk, stopping at the first missing key.
				for (int j = 0; rewards != null && rewards["a" + j] != null; j++)
				{
					Reward reward = new Reward();
					reward.ItemId = _Global.INT32(rewards["a" + j]["itemId"]);
					reward.Quantity = _Global.INT32(rewards["a" + j]["quantity"]);
					reward.ClaimableNum = _Global.INT32(rewards["a" + j]["claimable"]);
					milestone.Rewards.Add(reward);
				}
				Milestones.Add(milestone);
			}
		}
	}
}
