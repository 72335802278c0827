// Stand-in for the game server's world boss event (part of GameServer.Server): the seed's
// worldBoss event and its detail and ranking pages, the bosses on the world map
// (getWorldBossList.php) and a march's fight against one (data/worldBoss.json).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The player's damage to the world bosses of the event (its score).
		private long worldBossScore;
		// boss id -> the life it has left (data: each boss's life)
		private Dictionary<long, long> worldBossLife;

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
			JsonArray ids = new JsonArray();
			worldBossLife = new Dictionary<long, long>();
			foreach (JsonNode b in (JsonArray)data["bosses"])
			{
				ids.Add(Num(b["bossId"]));
				worldBossLife[Num(b["bossId"])] = Num(b["life"]);
			}
			e["bosses"] = ids;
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
	
		// ---- the bosses on the world map ----

		private bool WorldBossEventRuns()
		{
			JsonObject e = (JsonObject)seed["worldBoss"];
			return Num(e["eventId"]) != 0 && Num(e["startTime"]) <= Now() && Num(e["endTime"]) > Now();
		}

		// The boss (data) standing at (x, y) while the event runs, else null.
		private JsonObject WorldBossAt(int x, int y)
		{
			if (!WorldBossEventRuns())
			{
				return null;
			}
			foreach (JsonNode b in (JsonArray)WorldBossData()["bosses"])
			{
				if (Num(b["x"]) == x && Num(b["y"]) == y)
				{
					return (JsonObject)b;
				}
			}
			return null;
		}

		// Its blood in hundredths of a percent of its life (10000: unhurt).
		private long WorldBossBlood(JsonObject boss)
		{
			long life = Math.Max(1, Num(boss["life"]));
			return (worldBossLife[Num(boss["bossId"])] * 10000 + life - 1) / life;
		}

		// Its status as the client reads it: 0 dead, 1 normal, 2 enraged (below the data's
		// enrageBelow blood), 3 weak (below weakBelow).
		private long WorldBossStatus(JsonObject boss)
		{
			JsonObject data = WorldBossData();
			long blood = WorldBossBlood(boss);
			if (blood <= 0)
			{
				return 0;
			}
			if (blood < Num(data["weakBelow"]))
			{
				return 3;
			}
			if (blood < Num(data["enrageBelow"]))
			{
				return 2;
			}
			return 1;
		}

		// getWorldBossList.php: type (0: the bosses of the world map) -> bosses [{ bossId, bossTypeId,
		// status, blood, xCoord, yCoord }] of the running event (none when it does not run).
		private string Php_getWorldBossList(Dictionary<string, string> form)
		{
			ResolveMarches();
			JsonArray list = new JsonArray();
			if (WorldBossEventRuns())
			{
				foreach (JsonNode node in (JsonArray)WorldBossData()["bosses"])
				{
					JsonObject b = (JsonObject)node;
					JsonObject boss = new JsonObject();
					boss["bossId"] = Num(b["bossId"]);
					boss["bossTypeId"] = Num(b["bossTypeId"]);
					boss["status"] = WorldBossStatus(b);
					boss["blood"] = WorldBossBlood(b);
					boss["xCoord"] = Num(b["x"]);
					boss["yCoord"] = Num(b["y"]);
					list.Add(boss);
				}
			}
			JsonObject answer = new JsonObject();
			answer["type"] = IntField(form, "type");
			answer["bosses"] = list;
			return Ok(answer);
		}

		// A march to (x, y) where a boss stands: only an attack on a living boss (null: allowed, or
		// no boss there).
		private string WorldBossMarchError(int type, int x, int y)
		{
			JsonObject boss = WorldBossAt(x, y);
			if (boss == null)
			{
				return null;
			}
			if (type != 4)
			{
				return Error("Only an attack can go against a world boss.", 1554);
			}
			if (worldBossLife[Num(boss["bossId"])] <= 0)
			{
				return Error("This world boss has been defeated.", 1555);
			}
			return null;
		}

		private long WorldBossIdAt(int x, int y)
		{
			JsonObject boss = WorldBossAt(x, y);
			return boss == null ? 0 : Num(boss["bossId"]);
		}

		// The guard that fights for the boss at (x, y) (its type's troops), null where none stands.
		private JsonObject WorldBossGuardAt(int x, int y)
		{
			JsonObject boss = WorldBossAt(x, y);
			if (boss == null)
			{
				return null;
			}
			return (JsonObject)WorldBossData()["guards"][Num(boss["bossTypeId"]).ToString()].DeepClone();
		}

		// A march fought the boss it went to: its damage is the attack of its troops in each round
		// (those left at the round's start), taken from the boss's life and added to the player's
		// score; the report is a world boss report (march type 101) with the score it gained.
		private void WorldBossHit(JsonObject march, JsonObject atk, JsonArray rounds, JsonObject header, JsonObject detail)
		{
			long bossId = Num(march["worldBossId"]);
			if (bossId == 0 || !worldBossLife.ContainsKey(bossId))
			{
				return;
			}
			JsonObject troops = TroopData();
			JsonObject left = (JsonObject)atk.DeepClone();
			double damage = 0;
			foreach (JsonNode r in rounds)
			{
				double attack;
				double life;
				Power(left, troops, out attack, out life);
				damage += attack;
				foreach (KeyValuePair<string, JsonNode> lost in (JsonObject)r["s1"])
				{
					left[lost.Key] = Num(left[lost.Key]) - Num(lost.Value);
				}
			}
			long hit = Math.Min(worldBossLife[bossId], (long)damage);
			worldBossLife[bossId] -= hit;
			worldBossScore += hit;
			header["marchtype"] = 101;
			detail["worldBossScore"] = hit;
		}
	}
}
