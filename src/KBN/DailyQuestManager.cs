using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's daily quests: filled from the seed ("dailyQuests") and from dailyQuest.php,
	// counted up as the game reports what the player did, claimed through the server.
	// The menus hear of changes by the notifications "DailyQuestDataUpdated",
	// "DailyQuestDataUpdateFailed", "DailyQuestProgressIncreased" and "DailyQuestRewardClaimed".
	public class DailyQuestManager
	{
		private static DailyQuestManager s_instance;

		private List<DailyQuestDataAbstract> quests = new List<DailyQuestDataAbstract>();

		public static DailyQuestManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new DailyQuestManager();
				}
				return s_instance;
			}
		}

		public static void ClearInstance()
		{
			s_instance = null;
		}

		public void InitDataWithHashObject(HashObject data)
		{
			quests.Clear();
			int i = 0;
			while (data != null && data[_Global.ap + i] != null)
			{
				quests.Add(new DailyQuestData(data[_Global.ap + i]));
				i++;
			}
		}

		public DailyQuestDataAbstract[] UnclaimedQuests
		{
			get
			{
				List<DailyQuestDataAbstract> list = new List<DailyQuestDataAbstract>();
				for (int i = 0; i < quests.Count; i++)
				{
					if (!quests[i].Claimed)
					{
						list.Add(quests[i]);
					}
				}
				return list.ToArray();
			}
		}

		public bool CanClaimAny
		{
			get
			{
				for (int i = 0; i < quests.Count; i++)
				{
					if (quests[i].CanClaim)
					{
						return true;
					}
				}
				return false;
			}
		}

		public DailyQuestDataAbstract GetQuest(int id)
		{
			for (int i = 0; i < quests.Count; i++)
			{
				if (quests[i].Id == id)
				{
					return quests[i];
				}
			}
			return null;
		}

		public void ReqUpdateData()
		{
			WWWForm form = new WWWForm();
			form.AddField("action", "list");
			UnityNet.shortRequest("dailyQuest.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				InitDataWithHashObject(result["dailyQuests"]);
				MenuMgr.getInstance().sendNotification("DailyQuestDataUpdated", null);
			}), new Action<string, string>(delegate(string msg, string code)
			{
				MenuMgr.getInstance().sendNotification("DailyQuestDataUpdateFailed", null);
			}));
		}

		public void ReqClaimQuestReward(int questId, Action<HashObject, DailyQuestDataAbstract> onClaimed)
		{
			DailyQuestDataAbstract quest = GetQuest(questId);
			if (quest == null || !quest.CanClaim)
			{
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("action", "claim");
			form.AddField("questId", questId);
			UnityNet.shortRequest("dailyQuest.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				quest.Claimed = true;
				DailyQuestDataAbstract.Reward[] rewards = quest.Rewards;
				for (int i = 0; i < rewards.Length; i++)
				{
					MyItems.instance().AddItem(rewards[i].ItemId, rewards[i].ItemCount);
				}
				MenuMgr.getInstance().PushDailyQuestRewardMessage(Datas.getArString("EventCenter.ClaimBtn"), quest);
				MenuMgr.getInstance().sendNotification("DailyQuestRewardClaimed", quest);
				if (onClaimed != null)
				{
					onClaimed(result, quest);
				}
			}), null);
		}

		// The game reports what the player did; matching quests count up. param: a count,
		// a table with "qty", a table or list of counts; for UseMarch the march's type (one march).
		public void CheckQuestProgress(DailyQuestType type, object param)
		{
			int amount = type == DailyQuestType.UseMarch ? 1 : AmountOf(param);
			bool changed = false;
			for (int i = 0; i < quests.Count; i++)
			{
				if (quests[i].Type == type && quests[i].AddProgress(amount))
				{
					changed = true;
				}
			}
			if (changed)
			{
				MenuMgr.getInstance().sendNotification("DailyQuestProgressIncreased", type);
			}
		}

		private static int AmountOf(object param)
		{
			IDictionary table = param as IDictionary;
			if (table != null)
			{
				if (table.Contains("qty"))
				{
					return _Global.INT32(table["qty"]);
				}
				// one building upgrade (its type and levels)
				if (table.Contains("buildingId"))
				{
					return 1;
				}
				int sum = 0;
				foreach (DictionaryEntry entry in table)
				{
					sum += _Global.INT32(entry.Value);
				}
				return sum;
			}
			// (troop type, count) pairs (the hospital's heal).
			IEnumerable<KeyValuePair<int, int>> pairs = param as IEnumerable<KeyValuePair<int, int>>;
			if (pairs != null)
			{
				int total = 0;
				foreach (KeyValuePair<int, int> pair in pairs)
				{
					total += pair.Value;
				}
				return total;
			}
			// A count.
			return _Global.INT32(param);
		}
	}
}
