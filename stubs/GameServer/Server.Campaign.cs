// Stand-in for the game server's campaign requests (part of GameServer.Server): the campaign's
// leader board.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// pveLeaderboard.php: type (0 score, 1 stars; 2 and 3 the same in a chapter's map), chapterId,
		// page (from 1), pageSize. The lords' campaign score or stars ("pve" of data/leaderboard.json)
		// and the player's (the best scores of its levels and its stars in the campaign data)
		// ranked highest first: data [{ rank, userId, displayName, allianceId, allianceName, score }]
		// of the page, total, the player's position and score.
		private string Php_pveLeaderboard(Dictionary<string, string> form)
		{
			JsonObject board = (JsonObject)ReadData("leaderboard.json");
			string key = IntField(form, "type") % 2 == 0 ? "score" : "stars";
			if (pveData == null)
			{
				Php_pveInfo(form);
			}
			long selfScore = 0;
			if (key == "stars")
			{
				selfScore = Num(pveData["total"]["totalStar"]);
			}
			else
			{
				foreach (JsonNode level in (JsonArray)pveData["levels"])
				{
					selfScore += Num(level["highestScore"]);
				}
			}
			List<JsonObject> lords = new List<JsonObject>();
			List<long> scores = new List<long>();
			foreach (JsonNode node in (JsonArray)board["players"])
			{
				JsonObject lord = (JsonObject)node;
				lords.Add(lord);
				scores.Add(Obj(lord, "pve") == null ? 0 : Num(Obj(lord, "pve")[key]));
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			lords.Add(self);
			scores.Add(selfScore);
			List<int> order = new List<int>();
			for (int i = 0; i < lords.Count; i++)
			{
				if (scores[i] <= 0)
				{
					continue;
				}
				int at = order.Count;
				while (at > 0 && scores[order[at - 1]] < scores[i])
				{
					at--;
				}
				order.Insert(at, i);
			}
			int pageSize = Math.Max(IntField(form, "pageSize"), 1);
			int first = (Math.Max(IntField(form, "page"), 1) - 1) * pageSize;
			JsonArray data = new JsonArray();
			for (int r = first; r < first + pageSize && r < order.Count; r++)
			{
				JsonObject lord = lords[order[r]];
				JsonObject row = new JsonObject();
				row["rank"] = r + 1;
				row["userId"] = Num(lord["userId"]);
				row["displayName"] = (string)lord["name"];
				row["allianceId"] = Num(lord["allianceId"]);
				row["allianceName"] = Num(lord["allianceId"]) > 0 ? (string)lord["allianceName"] : "";
				row["score"] = scores[order[r]];
				data.Add(row);
			}
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			answer["total"] = order.Count;
			answer["position"] = order.IndexOf(lords.Count - 1) + 1;
			answer["score"] = selfScore;
			return Ok(answer);
		}
	}
}
