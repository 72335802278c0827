// Stand-in for the game server: the quests' and level-up rewards (quest.php) and the daily quests
// (dailyQuest.php). The level-up rewards are the quests of the game data's questlist whose objective
// is the player's level (type 999); the daily quests are the seed's "dailyQuests" (id, type, count
// asked, done, claimed, rewards [{itemId, count}]). Claimed rewards go into the seed.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// quest.php: cid, rcid, qid, chrome: a finished quest's reward (Quests.claim, ClaimQuest), or
		// the reward of a level the player reached (LevelUp.claim): its resources to the city, its
		// items; the quest marked done. A level not reached or one already claimed is refused with
		// error 1701, as the client expects.
		private string Php_quest(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			string key = "q" + IntField(form, "qid");
			JsonObject quest = Obj(GameData("questlist"), key);
			JsonArray objective = quest != null ? quest["objective"] as JsonArray : null;
			if (objective == null || objective.Count < 3 || Num(objective[0]) != 999)
			{
				return ClaimQuest(form);
			}
			JsonObject quests = Need(seed, "quests");
			if (Num(quests[key]) == 1)
			{
				return Error("This level's reward was claimed already.", 1701);
			}
			if (!QuestMet(cid, objective))
			{
				return Error("The level is not reached yet.", 1701);
			}
			return ClaimQuest(form);
		}

		// The player did amount of what daily quests of type ask (1: buildings upgraded, 2: troops
		// trained, 4: marches sent, as the client's DailyQuestType counts them).
		private void CountDailyQuest(int type, long amount)
		{
			JsonArray dailyQuests = seed["dailyQuests"] as JsonArray;
			for (int i = 0; dailyQuests != null && i < dailyQuests.Count; i++)
			{
				JsonObject quest = (JsonObject)dailyQuests[i];
				if (Num(quest["type"]) == type)
				{
					quest["done"] = Math.Min(Math.Max(1, Num(quest["count"])), Num(quest["done"]) + amount);
				}
			}
		}

		// dailyQuest.php: action list -> dailyQuests (the seed's); action claim, questId: a quest
		// done and not claimed gives its rewards (items) and is marked claimed.
		private string Php_dailyQuest(Dictionary<string, string> form)
		{
			JsonArray dailyQuests = seed["dailyQuests"] as JsonArray;
			if (dailyQuests == null)
			{
				dailyQuests = new JsonArray();
				seed["dailyQuests"] = dailyQuests;
			}
			JsonObject answer = new JsonObject();
			string action = Field(form, "action");
			if (action == "list")
			{
				answer["dailyQuests"] = dailyQuests.DeepClone();
				return Ok(answer);
			}
			if (action != "claim")
			{
				return Error("Unknown daily quest request.", 100);
			}
			int id = IntField(form, "questId");
			JsonObject quest = null;
			foreach (JsonNode node in dailyQuests)
			{
				if (Num(node["id"]) == id)
				{
					quest = (JsonObject)node;
				}
			}
			if (quest == null)
			{
				return Error("No such daily quest.", 100);
			}
			if (Num(quest["claimed"]) == 1)
			{
				return Error("This daily quest's reward was claimed already.", 100);
			}
			if (Num(quest["done"]) < Math.Max(1, Num(quest["count"])))
			{
				return Error("This daily quest is not done yet.", 100);
			}
			quest["claimed"] = 1;
			JsonObject owned = Need(seed, "items");
			JsonArray rewards = quest["rewards"] as JsonArray;
			for (int i = 0; rewards != null && i < rewards.Count; i++)
			{
				string item = "i" + Num(rewards[i]["itemId"]);
				owned[item] = Num(owned[item]) + Num(rewards[i]["count"]);
			}
			answer["dailyQuests"] = dailyQuests.DeepClone();
			return Ok(answer);
		}
	}
}
