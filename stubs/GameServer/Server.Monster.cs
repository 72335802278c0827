// Stand-in for the game server: the monster event (the labyrinth). The event's level limit is the
// seed's "monsterEvent", its times set there from the server's clock at the start (data: startIn,
// duration in seconds); its bosses (common 1, elite 2), what an attack costs in
// the event's token item, the rewards and the token packs of the monster shop are game data
// (data/monster.json). The player's state (free attacks, each boss's blood in percent, the gem
// pools that attacks fill) is the seed's "monster".
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject monsterData;

		private JsonObject Monster()
		{
			if (monsterData == null)
			{
				monsterData = (JsonObject)ReadData("monster.json");
			}
			return monsterData;
		}

		// seed["monsterEvent"]'s startTime, startUnixTime, endTime, endUnixTime and openTime, relative
		// to the server's start.
		private void MonsterSeed()
		{
			JsonObject e = Obj(seed, "monsterEvent");
			if (e == null)
			{
				return;
			}
			long start = Now() + Num(Monster()["startIn"]);
			long end = start + Num(Monster()["duration"]);
			e["startTime"] = MonsterTimeText(start);
			e["startUnixTime"] = start;
			e["endTime"] = MonsterTimeText(end);
			e["endUnixTime"] = end;
			e["openTime"] = MonsterTimeText(start);
		}

		private static string MonsterTimeText(long unixTime)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime.ToString("yyyy-MM-dd HH:mm");
		}

		// The player's state of the event, begun when first asked: the daily free attack, and the
		// first boss of each kind at full blood.
		private JsonObject MonsterState()
		{
			JsonObject state = seed["monster"] as JsonObject;
			if (state == null || Num(state["eventId"]) != Num(Obj(seed, "monsterEvent")["eventId"]))
			{
				state = new JsonObject();
				state["eventId"] = Num(Obj(seed, "monsterEvent")["eventId"]);
				foreach (string kind in new string[] { "1", "2" })
				{
					JsonObject boss = new JsonObject();
					boss["sort"] = 1;
					boss["blood"] = 100;
					boss["free"] = 0;
					boss["pool"] = 0;
					state[kind] = boss;
				}
				seed["monster"] = state;
			}
			long day = Now() / 86400;
			if (Num(state["day"]) != day)
			{
				state["day"] = day;
				state["dailyFree"] = Num(Monster()["dailyFree"]);
			}
			return state;
		}

		// The boss of a kind that the player fights now (the bosses come in turn).
		private JsonObject MonsterBoss(JsonObject state, string kind)
		{
			JsonArray bosses = (JsonArray)((JsonObject)Monster()["bosses"])[kind];
			return (JsonObject)bosses[(int)((Num(Obj(state, kind)["sort"]) - 1) % bosses.Count)];
		}

		// The event as MonsterController reads playerInfo.
		private JsonObject MonsterPlayerInfo(JsonObject state)
		{
			JsonObject ev = Obj(seed, "monsterEvent");
			JsonObject info = new JsonObject();
			foreach (string key in new string[] { "eventId", "startTime", "startUnixTime", "endTime", "endUnixTime", "openTime" })
			{
				info[key] = ev[key].DeepClone();
			}
			info["dailyFree"] = Num(state["dailyFree"]);
			string[] kinds = { "1", "2" };
			string[] names = { "common", "elite" };
			for (int i = 0; i < 2; i++)
			{
				JsonObject mine = Obj(state, kinds[i]);
				JsonObject boss = MonsterBoss(state, kinds[i]);
				string n = names[i];
				string cap = n == "common" ? "Common" : "Elite";
				info["cur" + cap + "Pool"] = Num(mine["pool"]);
				info["cur" + cap + "BossId"] = Num(boss["id"]);
				info[n + "Name"] = (string)boss["name"];
				info[n + "Background"] = (string)boss["background"];
				info[n + "Picture"] = (string)boss["picture"];
				info[n + "Description"] = (string)boss["description"];
				info[n + "Cost"] = Num(boss["cost"]);
				info["cur" + cap + "BossBlood"] = Num(mine["blood"]);
				info[n + "Free"] = Num(mine["free"]);
				info["cur" + cap + "Sort"] = Num(mine["sort"]);
			}
			return info;
		}

		// An error of the event when the player may not take part: closed (9101) or below its
		// level (9104, msg the level), else null.
		private string MonsterClosed()
		{
			JsonObject ev = Obj(seed, "monsterEvent");
			if (ev == null || Now() < Num(ev["startUnixTime"]) || Now() > Num(ev["endUnixTime"]))
			{
				return Error("The monster event is closed.", 9101);
			}
			if (Num(Obj(seed, "xp")["lvl"]) < Num(ev["LvLimit"]))
			{
				return Error(Num(ev["LvLimit"]).ToString(), 9104);
			}
			return null;
		}

		// monsterEvent.php: requestType (0 the event, 1 an attack), eventType (the boss: 1 common,
		// 2 elite). An attack is free while the day's free attack or the boss's free attacks last,
		// else costs the boss's cost in tokens; it takes damage% of the boss's blood (twice on a
		// critical hit), fills the boss's gem pool, draws an attack reward and, when the boss dies,
		// gives its death reward and brings the next boss. Answers playerInfo and attackResult.
		private string Php_monsterEvent(Dictionary<string, string> form)
		{
			string closed = MonsterClosed();
			if (closed != null)
			{
				return closed;
			}
			JsonObject state = MonsterState();
			JsonObject answer = new JsonObject();
			if (IntField(form, "requestType") == 1)
			{
				int type = IntField(form, "eventType");
				if (type != 1 && type != 2)
				{
					return Error("No such monster.", 100);
				}
				string kind = type.ToString();
				JsonObject data = Monster();
				JsonObject mine = Obj(state, kind);
				JsonObject boss = MonsterBoss(state, kind);
				JsonObject items = Need(seed, "items");
				string tokenKey = "i" + Num(data["tokenItem"]);
				if (type == 1 && Num(state["dailyFree"]) > 0)
				{
					state["dailyFree"] = Num(state["dailyFree"]) - 1;
				}
				else if (Num(mine["free"]) > 0)
				{
					mine["free"] = Num(mine["free"]) - 1;
				}
				else if (Num(items[tokenKey]) >= Num(boss["cost"]))
				{
					items[tokenKey] = Num(items[tokenKey]) - Num(boss["cost"]);
					mine["pool"] = Num(mine["pool"]) + Num(boss["cost"]) * Num(data["poolShare"]);
				}
				else
				{
					return Error("Not enough tokens to attack.", 9102);
				}
				JsonArray range = (JsonArray)data["damage"];
				int crit = gambleRandom.Next(100) < Num(data["critChance"]) ? 2 : 1;
				long damage = gambleRandom.Next((int)Num(range[0]), (int)Num(range[1]) + 1) * crit;
				long blood = Math.Max(0, Num(mine["blood"]) - damage);
				JsonObject result = new JsonObject();
				int freeTimes = gambleRandom.Next(100) < Num(data["freeChance"]) ? 1 : 0;
				mine["free"] = Num(mine["free"]) + freeTimes;
				result["getFreeTimes"] = freeTimes;
				result["crit"] = crit;
				result["isRun"] = 0;
				result["dropGems"] = 0;
				JsonArray rewards = (JsonArray)boss["attackReward"];
				JsonObject won = (JsonObject)rewards[DrawIndex(rewards)];
				JsonObject attackReward = new JsonObject();
				attackReward["a0"] = MonsterReward(items, won);
				result["attackReward"] = attackReward;
				JsonObject deathReward = new JsonObject();
				if (blood == 0)
				{
					JsonArray onDeath = (JsonArray)boss["deathReward"];
					for (int i = 0; i < onDeath.Count; i++)
					{
						deathReward["a" + i] = MonsterReward(items, (JsonObject)onDeath[i]);
					}
					mine["sort"] = Num(mine["sort"]) + 1;
					blood = 100;
				}
				result["isDead"] = deathReward.Count > 0 ? 1 : 0;
				result["deathReward"] = deathReward;
				mine["blood"] = blood;
				answer["attackResult"] = result;
			}
			answer["playerInfo"] = MonsterPlayerInfo(state);
			return Ok(answer);
		}

		// Gives a reward of the data ({itemId, itemNum}) and answers it as the client reads it.
		private JsonObject MonsterReward(JsonObject items, JsonObject reward)
		{
			long id = Num(reward["itemId"]);
			long count = Num(reward["itemNum"]);
			items["i" + id] = Num(items["i" + id]) + count;
			JsonObject given = new JsonObject();
			given["itemId"] = id;
			given["itemNum"] = count;
			return given;
		}

		// getMonsterPool.php: eventId. The gem pools of the two bosses and the pool wins to announce
		// (none: the stand-in's player is alone in the event).
		private string Php_getMonsterPool(Dictionary<string, string> form)
		{
			string closed = MonsterClosed();
			if (closed != null)
			{
				return closed;
			}
			JsonObject state = MonsterState();
			JsonObject answer = new JsonObject();
			answer["curCommonPool"] = Num(Obj(state, "1")["pool"]);
			answer["curElitePool"] = Num(Obj(state, "2")["pool"]);
			answer["rewardList"] = new JsonObject();
			return Ok(answer);
		}

		// The tokens a pack of the monster shop holds (0 for any other item).
		private long MonsterPack(int itemId)
		{
			return Num(Obj(Monster(), "packs")["i" + itemId]);
		}
	}
}
