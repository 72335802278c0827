// Stand-in for the game server's campaign requests (part of GameServer.Server): the campaign's
// leader board, the stamina refill and the hidden bosses.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// pveLeaderboard.php: type (0 score, 1 stars; 2 and 3 the same in a chapter's map), chapterId,
		// page (from 1), pageSize. The lords' campaign score or stars ("pve" of data/leaderboard.json;
		// a chapter's, its "chapters" row) and the player's (the best scores of its levels and its
		// stars in the campaign data; in a chapter, of the chapter's levels and the chapter's stars)
		// ranked highest first: data [{ rank, userId, displayName, allianceId, allianceName, score }]
		// of the page, total, the player's position and score.
		private string Php_pveLeaderboard(Dictionary<string, string> form)
		{
			JsonObject board = (JsonObject)ReadData("leaderboard.json");
			int type = IntField(form, "type");
			string key = type % 2 == 0 ? "score" : "stars";
			long chapter = type >= 2 ? IntField(form, "chapterId") : 0;
			if (pveData == null)
			{
				Php_pveInfo(form);
			}
			long selfScore = 0;
			if (key == "stars" && chapter == 0)
			{
				selfScore = Num(pveData["total"]["totalStar"]);
			}
			else if (key == "stars")
			{
				foreach (JsonNode c in (JsonArray)pveData["chapters"])
				{
					if (Num(c["chapterId"]) == chapter)
					{
						selfScore = Num(c["curStar"]);
					}
				}
			}
			else
			{
				foreach (JsonNode level in (JsonArray)pveData["levels"])
				{
					if (chapter == 0 || Num(level["levelId"]) / 1000000 == chapter)
					{
						selfScore += Num(level["highestScore"]);
					}
				}
			}
			List<JsonObject> lords = new List<JsonObject>();
			List<long> scores = new List<long>();
			foreach (JsonNode node in (JsonArray)board["players"])
			{
				JsonObject lord = (JsonObject)node;
				JsonObject pve = Obj(lord, "pve");
				if (chapter != 0)
				{
					pve = Obj(Obj(pve, "chapters"), chapter.ToString());
				}
				lords.Add(lord);
				scores.Add(pve == null ? 0 : Num(pve[key]));
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			return RankedPage(lords, scores, self, selfScore, form);
		}

		// pveRecoverStamina.php: type 2 (8 the advanced potion) uses one of the player's stamina
		// potions (total.itemId), type 3 (9) buys one for total.gem gems while total.leftBuyNum lasts;
		// either fills the stamina to its most. Answers stamina, leftBuyNum, and the gems spent or the
		// item used.
		private string Php_pveRecoverStamina(Dictionary<string, string> form)
		{
			if (pveData == null)
			{
				Php_pveInfo(form);
			}
			JsonObject total = (JsonObject)pveData["total"];
			int type = IntField(form, "type");
			JsonObject answer = new JsonObject();
			if (Num(total["stamina"]) >= Num(total["maxStamina"]))
			{
				return Error("Your stamina is full.", 3001);
			}
			if (type == 2 || type == 8)
			{
				int itemId = (int)Num(total[type == 2 ? "itemId" : "advancedItemId"]);
				if (!UseItem(itemId))
				{
					return Error("You have no stamina potion.", 3002);
				}
				answer["itemId"] = itemId;
			}
			else
			{
				JsonObject player = (JsonObject)seed["player"];
				long price = Num(total[type == 3 ? "gem" : "advancedItemPrice"]);
				string left = type == 3 ? "leftBuyNum" : "advancedItemLeftBuyNum";
				if (Num(total[left]) <= 0)
				{
					return Error("No more stamina potions can be bought today.", 3003);
				}
				if (Num(player["gems"]) < price)
				{
					return Error("Not enough gems.", 3004);
				}
				player["gems"] = Num(player["gems"]) - price;
				total[left] = Num(total[left]) - 1;
				answer["gems"] = price;
			}
			total["stamina"] = Num(total["maxStamina"]);
			answer["stamina"] = Num(total["stamina"]);
			answer["leftBuyNum"] = Num(total["leftBuyNum"]);
			return Ok(answer);
		}

		// The hidden bosses of pveInfo.php (pve.json hiddenBosses: chapterId, curLevelId, needStars,
		// duration, endTime, curHP, totalHP, names and icons): one shows on the campaign map once
		// the player's stars reach its needStars, and stays its duration (endTime); a boss beaten
		// leaves at once.
		private void UpdateHiddenBosses()
		{
			long stars = Num(pveData["total"]["totalStar"]);
			foreach (JsonNode node in (JsonArray)pveData["hiddenBosses"])
			{
				JsonObject boss = (JsonObject)node;
				if (Num(boss["endTime"]) == 0 && Num(boss["curHP"]) > 0 && stars >= Num(boss["needStars"]))
				{
					boss["endTime"] = Now() + Num(boss["duration"]);
				}
			}
		}

		private JsonObject HiddenBossAt(long levelId)
		{
			foreach (JsonNode node in (JsonArray)pveData["hiddenBosses"])
			{
				if (Num(node["curLevelId"]) == levelId)
				{
					return (JsonObject)node;
				}
			}
			return null;
		}
	}
}
