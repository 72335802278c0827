// Stand-in for the game server: the museum's exchanges (events and artifacts), the campaign's state,
// the wheel game's and the exchanges' ends and the tournament's notice pad (the alliance boss: Server.AllianceBoss.cs).
// The exchanges are the seed's "museum" {artifacts, events}: each takes pieces (items) and gives an
// item; a claim takes the pieces from the seed's items, adds the reward and counts the claim.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// ---- wheel game ----

		// seed["wheelgame"]'s endTime, relative to the server's start (data/wheelgame.json endsIn,
		// in seconds).
		private void WheelGameSeed()
		{
			JsonObject wheel = seed["wheelgame"] as JsonObject;
			if (wheel != null)
			{
				wheel["endTime"] = Now() + Num(((JsonObject)ReadData("wheelgame.json"))["endsIn"]);
			}
		}

		// ---- museum ----

		// The museum's exchange events end endsIn seconds (the seed's) after the server's start.
		private void MuseumSeed()
		{
			foreach (JsonNode e in MuseumList("events"))
			{
				if (e["endsIn"] != null)
				{
					e["endTime"] = Now() + Num(e["endsIn"]);
				}
			}
		}

		private JsonArray MuseumList(string type)
		{
			JsonObject museum = Need(seed, "museum");
			JsonArray list = museum[type] as JsonArray;
			if (list == null)
			{
				list = new JsonArray();
				museum[type] = list;
			}
			return list;
		}

		// museumList.php: type "events" or "artifacts" -> {list: [{id, tab, itemId, itemNum, endTime,
		// limitQuantity, changedQuantity, batchReward, priority, pieces: [{id, needNum, or}]}]}
		// (events whose time is over are left out).
		private string Php_museumList(Dictionary<string, string> form)
		{
			string type = Field(form, "type") == "artifacts" ? "artifacts" : "events";
			JsonArray list = new JsonArray();
			long now = Now();
			foreach (JsonNode e in MuseumList(type))
			{
				long end = Num(e["endTime"]);
				if (type == "events" && end != 0 && end <= now)
				{
					continue;
				}
				list.Add(e.DeepClone());
			}
			JsonObject answer = new JsonObject();
			answer["list"] = list;
			return Ok(answer);
		}

		// claimEventReward.php: type ("event" / "artifact"), eventId. Takes the pieces of one
		// exchange (of an "or" group the first piece owned in full) and gives the item:
		// {reward: {"<itemId>": count}}.
		private string Php_claimEventReward(Dictionary<string, string> form)
		{
			string type = Field(form, "type") == "artifact" ? "artifacts" : "events";
			int id = IntField(form, "eventId");
			JsonObject exchange = null;
			foreach (JsonNode e in MuseumList(type))
			{
				if (Num(e["id"]) == id)
				{
					exchange = (JsonObject)e;
				}
			}
			if (exchange == null)
			{
				return Error("No such exchange.", 101);
			}
			long end = Num(exchange["endTime"]);
			if (type == "events" && end != 0 && end <= Now())
			{
				return Error("The event is over.", 102);
			}
			long limit = Num(exchange["limitQuantity"]);
			if (limit > 0 && Num(exchange["changedQuantity"]) >= limit)
			{
				return Error("The exchange has reached its limit.", 103);
			}
			JsonObject items = Need(seed, "items");
			List<string> take = new List<string>();
			List<long> counts = new List<long>();
			JsonArray pieces = exchange["pieces"] as JsonArray ?? new JsonArray();
			bool inOr = false;
			bool orFound = false;
			for (int i = 0; i < pieces.Count; i++)
			{
				string key = "i" + Num(pieces[i]["id"]);
				long need = Num(pieces[i]["needNum"]);
				bool orNext = Num(pieces[i]["or"]) != 0;
				bool owned = Num(items[key]) >= need;
				if (orNext || inOr)
				{
					if (!orFound && owned)
					{
						take.Add(key);
						counts.Add(need);
						orFound = true;
					}
					if (!orNext)
					{
						if (!orFound)
						{
							return Error("Not enough pieces.", 104);
						}
						orFound = false;
					}
					inOr = orNext;
					continue;
				}
				if (!owned)
				{
					return Error("Not enough pieces.", 104);
				}
				take.Add(key);
				counts.Add(need);
			}
			for (int i = 0; i < take.Count; i++)
			{
				items[take[i]] = Num(items[take[i]]) - counts[i];
			}
			string rewardKey = "i" + Num(exchange["itemId"]);
			long rewardNum = Math.Max(1, Num(exchange["itemNum"]));
			items[rewardKey] = Num(items[rewardKey]) + rewardNum;
			exchange["changedQuantity"] = Num(exchange["changedQuantity"]) + 1;
			JsonObject reward = new JsonObject();
			reward[Num(exchange["itemId"]).ToString()] = rewardNum;
			JsonObject answer = new JsonObject();
			answer["reward"] = reward;
			return Ok(answer);
		}

		// ---- campaign ----

		private JsonObject pveData;

		// pveInfo.php: the player's campaign as data/pve.json holds it: total {stamina, maxStamina,
		// totalStar, itemId, leftBuyNum, gem, recoverInterval}, chapters [{chapterId, curStar,
		// totalStar, unlocked, completed}], levels [{levelId, unlocked, highestStar, highestScore,
		// type, bossName, desc, bossIcon, bossLevel, energy, curAttackTimes, maxAttackTimes,
		// gold, food, wood, stone, ore, items}], hiddenBosses []. Stamina comes back one point each
		// recoverInterval seconds from the server's start (recoverTime: when the next point comes).
		private string Php_pveInfo(Dictionary<string, string> form)
		{
			if (pveData == null)
			{
				pveData = (JsonObject)ReadData("pve.json");
				pveData["total"]["recoverTime"] = Now() + Num(pveData["total"]["recoverInterval"]);
			}
			JsonObject total = (JsonObject)pveData["total"];
			long interval = Num(total["recoverInterval"]);
			long now = Now();
			while (interval > 0 && Num(total["recoverTime"]) <= now)
			{
				if (Num(total["stamina"]) < Num(total["maxStamina"]))
				{
					total["stamina"] = Num(total["stamina"]) + 1;
				}
				total["recoverTime"] = Num(total["recoverTime"]) + interval;
			}
			ResolvePveMarch();
			UpdateHiddenBosses();
			JsonObject answer = (JsonObject)pveData.DeepClone();
			AllianceBossLevels((JsonArray)answer["levels"]);
			return Ok(answer);
		}

		// ---- tournament ----

		private JsonObject tournamentData;
		private long tournamentBase;

		// data/tournament.json: startIn/duration (seconds from the server's start), introduction, items
		// and playerItems (the reward list's rows for the alliances and for the players, as
		// event.rewards and event.playerRewards give them), event / finishedEvent (rewards by place),
		// sharedTiles, rank {alliance, player} (rows by score) and the player's own places.
		private JsonObject TournamentData()
		{
			if (tournamentData == null)
			{
				tournamentData = (JsonObject)ReadData("tournament.json");
				tournamentBase = Now();
			}
			return tournamentData;
		}

		// tournamentInfo.php: tab (0 the alliances' rewards, 1 the players') -> the reward list, the
		// text, the times and the rewards by place.
		private string Php_tournamentInfo(Dictionary<string, string> form)
		{
			JsonObject data = TournamentData();
			long start = tournamentBase + Num(data["startIn"]);
			JsonObject answer = new JsonObject();
			answer["items"] = (data[IntField(form, "tab") == 1 ? "playerItems" : "items"] ?? new JsonArray()).DeepClone();
			answer["introduction"] = (string)data["introduction"];
			answer["startTime"] = start;
			answer["endTime"] = start + Num(data["duration"]);
			answer["event"] = data["event"] == null ? null : data["event"].DeepClone();
			answer["finishedEvent"] = data["finishedEvent"] == null ? null : data["finishedEvent"].DeepClone();
			return Ok(answer);
		}

		// tournamentShared.php: act list (type 3 the alliance's tiles, 2 the player's own; page,
		// pageSize), delete / top (tileIds "id,id"): {total, isLeader, tiles: [...]}.
		private string Php_tournamentShared(Dictionary<string, string> form)
		{
			JsonArray tiles = TournamentData()["sharedTiles"] as JsonArray ?? new JsonArray();
			string act = Field(form, "act");
			JsonObject player = (JsonObject)seed["player"];
			long me = Num(player["userId"]);
			if (act == "delete" || act == "top")
			{
				List<long> ids = new List<long>();
				foreach (string id in Field(form, "tileIds").Split(','))
				{
					long v;
					if (long.TryParse(id, out v))
					{
						ids.Add(v);
					}
				}
				List<JsonNode> picked = new List<JsonNode>();
				for (int i = tiles.Count - 1; i >= 0; i--)
				{
					if (ids.Contains(Num(tiles[i]["tileId"])))
					{
						JsonNode t = tiles[i];
						tiles.RemoveAt(i);
						picked.Insert(0, t);
					}
				}
				if (act == "top")
				{
					for (int i = picked.Count - 1; i >= 0; i--)
					{
						tiles.Insert(0, picked[i]);
					}
				}
				return Ok(new JsonObject());
			}
			bool own = IntField(form, "type") == 2;
			int page = Math.Max(1, IntField(form, "page"));
			int size = Math.Max(1, IntField(form, "pageSize"));
			List<JsonNode> list = new List<JsonNode>();
			foreach (JsonNode t in tiles)
			{
				if (!own || Num(t["sharerId"]) == me)
				{
					list.Add(t);
				}
			}
			JsonArray pageTiles = new JsonArray();
			for (int i = (page - 1) * size; i < list.Count && i < page * size; i++)
			{
				pageTiles.Add(list[i].DeepClone());
			}
			JsonObject answer = new JsonObject();
			answer["total"] = list.Count;
			answer["isLeader"] = Num(player["allianceRank"]) == 1 ? 1 : 0;
			answer["tiles"] = pageTiles;
			return Ok(answer);
		}

		// tournamentRank.php: type 1 alliances, 2 players; page, pageSize -> {status, total, position,
		// score, list: [{rank, userId, displayName, allianceId, allianceName, score}]} (by score).
		private string Php_tournamentRank(Dictionary<string, string> form)
		{
			JsonObject data = TournamentData();
			bool alliances = IntField(form, "type") != 2;
			JsonObject rank = data["rank"] as JsonObject ?? new JsonObject();
			JsonArray rows = rank[alliances ? "alliance" : "player"] as JsonArray ?? new JsonArray();
			List<JsonNode> sorted = new List<JsonNode>();
			foreach (JsonNode r in rows)
			{
				sorted.Add(r);
			}
			sorted.Sort(delegate(JsonNode a, JsonNode b) { return Num(b["score"]).CompareTo(Num(a["score"])); });
			int page = Math.Max(1, IntField(form, "page"));
			int size = Math.Max(1, IntField(form, "pageSize"));
			JsonArray list = new JsonArray();
			for (int i = (page - 1) * size; i < sorted.Count && i < page * size; i++)
			{
				JsonObject row = (JsonObject)sorted[i].DeepClone();
				row["rank"] = i + 1;
				list.Add(row);
			}
			JsonObject player = (JsonObject)seed["player"];
			long mine = alliances ? Num(player["allianceId"]) : Num(player["userId"]);
			int position = 0;
			long score = 0;
			for (int i = 0; i < sorted.Count; i++)
			{
				if (Num(sorted[i][alliances ? "allianceId" : "userId"]) == mine && mine != 0)
				{
					position = i + 1;
					score = Num(sorted[i]["score"]);
				}
			}
			JsonObject answer = new JsonObject();
			answer["status"] = Num(rank["status"]);
			answer["total"] = sorted.Count;
			answer["position"] = position;
			answer["score"] = score;
			answer["list"] = list;
			return Ok(answer);
		}
	}
}
