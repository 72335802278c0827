/*
 * Builds a daily quest from one server table and supplies the icon and the "go" destination that
 * its type calls for.
 */
using System;

namespace KBN
{
	// A daily quest as the server sends it (seed "dailyQuests" and dailyQuest.php):
	// { "id", "type" (DailyQuestType), "count" (requested), "done", "claimed", "rewards": [ { "itemId", "count" } ] }.
	public class DailyQuestData : DailyQuestDataAbstract
	{
		public DailyQuestData(HashObject data)
		{
			id = _Global.INT32(data["id"]);
			type = (DailyQuestType)_Global.INT32(data["type"]);
			// A count of 0 or less becomes 1, so a quest is never complete before anything is
			// done.
			requestedCount = Math.Max(1, _Global.INT32(data["count"]));
			doneCount = _Global.INT32(data["done"]);
			claimed = _Global.GetBoolean(data["claimed"]);
			// The text key is chosen by the type number and {0} takes the requested count: type 3
			// with count 50 reads "DailyQuest.Desc_3" with 50 in place of {0}.
			desc = Datas.getArString("DailyQuest.Desc_" + (int)type).Replace("{0}", requestedCount.ToString());
			HashObject list = data["rewards"];
			int n = 0;
			// Rewards are counted by probing consecutive keys from _Global.ap; the first missing
			// key ends the list, so entries after a gap are ignored.
			while (list != null && list[_Global.ap + n] != null)
			{
				n++;
			}
			rewards = new Reward[n];
			for (int i = 0; i < n; i++)
			{
				HashObject r = list[_Global.ap + i];
				rewards[i] = new Reward(_Global.INT32(r["itemId"]), _Global.INT32(r["count"]));
			}
		}

		public override void PopulateImageInfo(Label icon)
		{
			icon.useTile = true;
			icon.tile = TextureMgr.instance().IconSpt().GetTile("dailyquest_" + (int)type);
		}

		// "Go": the menu where the quest is done.
		public override void RunLink()
		{
			// Types without a case here, such as None, FightWorldMap and ForgeGear, do nothing on
			// "go".
			switch (type)
			{
				case DailyQuestType.QUEST_TYPE_UPGRADE_BUILDING:
					GameMain.instance().loadLevel(SceneLev.City);
					break;
				case DailyQuestType.TRAIN_UNITS:
				case DailyQuestType.TRAIN_TROOP:
					MenuMgr.getInstance().PushMenu("BarrackMenu", null);
					break;
				case DailyQuestType.UseMarch:
					GameMain.instance().loadLevel(SceneLev.World);
					break;
				case DailyQuestType.Heal:
				case DailyQuestType.HE:
					MenuMgr.getInstance().PushMenu("HospitalMenu", null);
					break;
			}
		}
	}
}
