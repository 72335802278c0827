// Stand-in for the game server's world boss event (part of GameServer.Server): the seed's
// worldBoss event and its detail and ranking pages (data/worldBoss.json).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The player's damage to the world bosses of the event (its score).
		private long worldBossScore;

		private JsonObject WorldBossData()
		{
			return (JsonObject)ReadData("worldBoss.json");
		}

		// seed["worldBoss"]: { eventId, startTime, endTime, bosses }, its times relative to the
		// server's start (data: startIn, duration in seconds).
		private void WorldBossSeed()
		{
			JsonObject data = WorldBossData();
			JsonObject e = (JsonObject)seed["worldBoss"];
			long start = Now() + Num(data["startIn"]);
			e["eventId"] = Num(data["eventId"]);
			e["startTime"] = start;
			e["endTime"] = start + Num(data["duration"]);
		}

		// The lords of the event and the player (when it has a score), highest score first,
		// each { rank, userId, name, allianceName, score }.
		private List<JsonObject> WorldBossRanking(JsonObject data)
		{
			List<JsonObject> rows = new List<JsonObject>();
			foreach (JsonNode node in (JsonArray)data["players"])
			{
				rows.Add((JsonObject)node.DeepClone());
			}
			if (worldBossScore > 0)
			{
				rows.Add(WorldBossSelf());
			}
			rows.Sort(delegate(JsonObject a, JsonObject b) { return Num(b["score"]).CompareTo(Num(a["score"])); });
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i]["rank"] = i + 1;
			}
			return rows;
		}

		private JsonObject WorldBossSelf()
		{
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			self["score"] = worldBossScore;
			return self;
		}

		// A page (from 1) of the ranking: { page, total, totalPages, list, timestamp, myScore }.
		private JsonObject WorldBossPage(JsonObject data, int page)
		{
			List<JsonObject> rows = WorldBossRanking(data);
			int size = Math.Max(1, (int)Num(data["pageSize"]));
			int total = Math.Max(1, (rows.Count + size - 1) / size);
			page = Math.Min(Math.Max(1, page), total);
			JsonArray list = new JsonArray();
			for (int i = (page - 1) * size; i < rows.Count && i < page * size; i++)
			{
				list.Add(rows[i]);
			}
			JsonObject mine = WorldBossSelf();
			mine["rank"] = "-";
			foreach (JsonObject row in rows)
			{
				if (Num(row["userId"]) == Num(mine["userId"]))
				{
					mine["rank"] = Num(row["rank"]);
				}
			}
			JsonObject ranking = new JsonObject();
			ranking["page"] = page;
			ranking["total"] = total;
			ranking["totalPages"] = total;
			ranking["list"] = list;
			ranking["timestamp"] = Now();
			ranking["myScore"] = mine;
			return ranking;
		}

		private string WorldBossEventError(Dictionary<string, string> form)
		{
			JsonObject e = (JsonObject)seed["worldBoss"];
			if (IntField(form, "eventId") != Num(e["eventId"]) || Num(e["endTime"]) <= Now())
			{
				return Error("The world boss event is over.", 1);
			}
			return null;
		}

		// worldBossEventDetail.php: eventId -> { event: { eventId, startTime, endTime,
		// scoreReward [{score, items}], rankReward [{fromRank, toRank, items}], ranking (page 1) } }.
		private string Php_worldBossEventDetail(Dictionary<string, string> form)
		{
			string error = WorldBossEventError(form);
			if (error != null)
			{
				return error;
			}
			JsonObject data = WorldBossData();
			JsonObject e = (JsonObject)seed["worldBoss"].DeepClone();
			e["scoreReward"] = data["scoreReward"].DeepClone();
			e["rankReward"] = data["rankReward"].DeepClone();
			e["ranking"] = WorldBossPage(data, 1);
			JsonObject answer = new JsonObject();
			answer["event"] = e;
			return Ok(answer);
		}

		// worldBossEventRanking.php: eventId, page -> { page, totalPages, list }.
		private string Php_worldBossEventRanking(Dictionary<string, string> form)
		{
			string error = WorldBossEventError(form);
			if (error != null)
			{
				return error;
			}
			return Ok(WorldBossPage(WorldBossData(), IntField(form, "page")));
		}
	}
}
