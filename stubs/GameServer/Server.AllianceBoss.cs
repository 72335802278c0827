// Stand-in for the game server's alliance boss (part of GameServer.Server): the seed's
// pveAllianceBoss event and allianceBoss.php. The boss is game data (data/allianceBoss.json: the
// event's times, its layers of boss levels with their health and strength factor, the attacks the
// alliance has at a level, the rewards by place); the alliance's progress against it (layer, level,
// the boss's health, attacks left, the officers' messages), the player's march against it and the
// battle's outcome are kept here.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject allianceBossData;
		private JsonObject allianceBossState;
		// The player's march against the boss (marchId 0: none out), and the outcome of its battle
		// that the client has not been told.
		private JsonObject allianceBossMarch;
		private JsonObject allianceBossBattle;
		// The player has fought the boss (counts among the players who joined), the damage the
		// player has done in the event and the buff (tenths of a percent) the player's kills added.
		private bool allianceBossJoined;
		private long allianceBossDamageDone;
		private long allianceBossBuffRaised;
		// The battle reports of the alliance's boss fights, newest last: {header, data} as the report
		// view reads them.
		private readonly JsonArray allianceBossReports = new JsonArray();

		private JsonObject AllianceBossData()
		{
			if (allianceBossData == null)
			{
				allianceBossData = (JsonObject)ReadData("allianceBoss.json");
			}
			return allianceBossData;
		}

		// seed["pveAllianceBoss"]: { startTime, endTime, rewardEndTime } of the event, relative to
		// the server's start (data: startIn, duration, rewardDuration in seconds).
		private void AllianceBossSeed()
		{
			JsonObject info = AllianceBossInfo();
			JsonObject e = new JsonObject();
			e["startTime"] = Num(info["startTime"]);
			e["endTime"] = Num(info["endTime"]);
			e["rewardEndTime"] = Num(info["rewardEndTime"]);
			seed["pveAllianceBoss"] = e;
		}

		// The alliance's progress: layer and level index reached, the boss's health, the attacks
		// the alliance has left at the level, the damage of the last attack, its strength buff (tenths
		// of a percent), whether the level was failed, the messages left at each level.
		private JsonObject AllianceBossState()
		{
			if (allianceBossState == null)
			{
				JsonObject data = AllianceBossData();
				allianceBossState = new JsonObject();
				allianceBossState["layer"] = 0;
				allianceBossState["levelIndex"] = 0;
				allianceBossState["curHp"] = BossLevelHp(0, 0);
				allianceBossState["damage"] = 0;
				allianceBossState["leftAttackNum"] = Num(data["attackNum"]);
				allianceBossState["buff"] = Num(data["buff"]);
				allianceBossState["increbuff"] = 0;
				allianceBossState["fail"] = 0;
				allianceBossState["attackerName"] = "";
				allianceBossState["messages"] = new JsonObject();
			}
			return allianceBossState;
		}

		private JsonArray BossLayers()
		{
			return AllianceBossData()["layers"] as JsonArray ?? new JsonArray();
		}

		private long BossLevelHp(int layer, int index)
		{
			JsonArray layers = BossLayers();
			if (layer >= layers.Count)
			{
				return 0;
			}
			JsonArray hps = layers[layer]["hp"] as JsonArray;
			return hps == null || index >= hps.Count ? 0 : Num(hps[index]);
		}

		private long BossLevelId(int layer, int index)
		{
			JsonArray layers = BossLayers();
			if (layer >= layers.Count)
			{
				return 0;
			}
			JsonArray levels = layers[layer]["levels"] as JsonArray;
			return levels == null || index >= levels.Count ? 0 : Num(levels[index]);
		}

		// A boss level of the event (data "levels": its boss, resources and items), or null.
		private JsonObject AllianceBossLevel(long levelId)
		{
			foreach (JsonNode l in AllianceBossData()["levels"] as JsonArray ?? new JsonArray())
			{
				if (Num(l["levelId"]) == levelId)
				{
					return (JsonObject)l;
				}
			}
			return null;
		}

		// The boss levels as pveInfo.php's "levels" give them (the boss menu and the result menu read
		// a level's boss and rewards there): open, no stars, no stamina.
		private void AllianceBossLevels(JsonArray levels)
		{
			foreach (JsonNode l in AllianceBossData()["levels"] as JsonArray ?? new JsonArray())
			{
				JsonObject level = (JsonObject)l.DeepClone();
				level["unlocked"] = 1;
				level["highestStar"] = 0;
				level["highestScore"] = 0;
				level["type"] = 1;
				level["energy"] = 0;
				level["curAttackTimes"] = 0;
				level["maxAttackTimes"] = 0;
				levels.Add(level);
			}
		}

		// The event's times: relative to the server's start (data: startIn, duration, rewardDuration
		// in seconds).
		private long bossEventBase;

		private JsonObject AllianceBossInfo()
		{
			JsonObject data = AllianceBossData();
			JsonObject state = AllianceBossState();
			if (bossEventBase == 0)
			{
				bossEventBase = Now();
			}
			long start = bossEventBase + Num(data["startIn"]);
			long end = start + Num(data["duration"]);
			JsonObject info = new JsonObject();
			info["startTime"] = start;
			info["endTime"] = end;
			info["rewardEndTime"] = end + Num(data["rewardDuration"]);
			int layer = (int)Num(state["layer"]);
			int index = (int)Num(state["levelIndex"]);
			JsonArray layers = BossLayers();
			JsonObject messages = (JsonObject)state["messages"];
			JsonArray opened = new JsonArray();
			for (int l = 0; l <= layer && l < layers.Count; l++)
			{
				JsonArray levels = layers[l]["levels"] as JsonArray ?? new JsonArray();
				JsonObject o = new JsonObject();
				o["layer"] = l;
				o["factor"] = Num(layers[l]["factor"]);
				JsonArray ids = new JsonArray();
				JsonArray msgs = new JsonArray();
				JsonArray avatars = new JsonArray();
				for (int i = 0; i < levels.Count; i++)
				{
					long levelId = Num(levels[i]);
					ids.Add(levelId);
					JsonObject m = messages[l + "_" + levelId] as JsonObject;
					msgs.Add(m == null ? "" : (string)m["msg"]);
					avatars.Add(m == null ? "" : (string)m["avatar"]);
				}
				o["levels"] = ids;
				o["leaveMsg"] = msgs;
				o["avatar"] = avatars;
				opened.Add(o);
			}
			JsonArray curLevels = layer < layers.Count ? layers[layer]["levels"] as JsonArray : null;
			info["layer"] = layer;
			info["levelIndex"] = index;
			info["level"] = BossLevelId(layer, index);
			info["layerCount"] = layers.Count;
			info["levelCount"] = curLevels == null ? 0 : curLevels.Count;
			info["curHp"] = Num(state["curHp"]);
			info["totalHp"] = BossLevelHp(layer, index);
			info["damage"] = Num(state["damage"]);
			info["joinNum"] = Num(data["joinNum"]) + (allianceBossJoined ? 1 : 0);
			info["leftAttackNum"] = Num(state["leftAttackNum"]);
			info["disappearTime"] = end;
			info["buff"] = Num(state["buff"]);
			info["increbuff"] = Num(state["increbuff"]);
			info["fail"] = Num(state["fail"]);
			info["attackerName"] = (string)state["attackerName"];
			info["layers"] = opened;
			return info;
		}

		// allianceBoss.php (for a member of an alliance): act info (the alliance's progress, with the
		// outcome of the player's battle once its march has arrived), march (the player's troops
		// leave for the boss), reset (a failed level again, for a Dungeon Retry Scroll), reward (the
		// rewards by alliance and player place), msg (an officer's message at a boss: msg, level,
		// layer 1-based), report (the alliance's latest count boss battle reports).
		private string Php_allianceBoss(Dictionary<string, string> form)
		{
			string act = Field(form, "act");
			JsonObject answer = new JsonObject();
			if (Num(seed["player"]["allianceId"]) == 0)
			{
				return Error("You are not in an alliance.", 3201);
			}
			if (act == "march")
			{
				return AllianceBossMarch(form);
			}
			if (act == "reset")
			{
				// a failed level is fought again: a Dungeon Retry Scroll (item 999) gives the boss its
				// health and the alliance its attacks back
				JsonObject state = AllianceBossState();
				JsonObject items = Need(seed, "items");
				if (Num(state["fail"]) == 0)
				{
					return Error("The boss has not beaten the alliance.", 3205);
				}
				if (Num(items["i999"]) <= 0)
				{
					return Error("No Dungeon Retry Scroll.", 3206);
				}
				items["i999"] = Num(items["i999"]) - 1;
				state["fail"] = 0;
				state["curHp"] = BossLevelHp((int)Num(state["layer"]), (int)Num(state["levelIndex"]));
				state["leftAttackNum"] = Num(AllianceBossData()["attackNum"]);
				answer["data"] = AllianceBossInfo();
				return Ok(answer);
			}
			if (act == "reward")
			{
				JsonObject rewards = AllianceBossData()["rewards"] as JsonObject ?? new JsonObject();
				answer["alliance"] = (rewards["alliance"] ?? new JsonArray()).DeepClone();
				answer["player"] = (rewards["player"] ?? new JsonArray()).DeepClone();
				return Ok(answer);
			}
			if (act == "msg")
			{
				string msg = Field(form, "msg");
				if (msg.Length == 0)
				{
					return Error("The message is empty.", 105);
				}
				JsonObject player = (JsonObject)seed["player"];
				JsonObject m = new JsonObject();
				m["msg"] = msg;
				m["avatar"] = player["avatar"] == null ? "" : player["avatar"].ToString();
				((JsonObject)AllianceBossState()["messages"])[(IntField(form, "layer") - 1) + "_" + IntField(form, "level")] = m;
				return Ok(answer);
			}
			if (act == "report")
			{
				ResolveAllianceBossMarch();
				JsonArray reports = new JsonArray();
				int count = Math.Max(1, IntField(form, "count"));
				for (int i = allianceBossReports.Count - 1; i >= 0 && reports.Count < count; i--)
				{
					reports.Add(allianceBossReports[i].DeepClone());
				}
				answer["reports"] = reports;
				return Ok(answer);
			}
			ResolveAllianceBossMarch();
			JsonObject info = AllianceBossInfo();
			if (allianceBossBattle != null)
			{
				foreach (KeyValuePair<string, JsonNode> p in allianceBossBattle)
				{
					info[p.Key] = p.Value == null ? null : p.Value.DeepClone();
				}
				allianceBossBattle = null;
			}
			JsonObject march = allianceBossMarch == null ? new JsonObject { ["marchId"] = 0 } : (JsonObject)allianceBossMarch.DeepClone();
			info["march"] = march;
			answer["data"] = info;
			return Ok(answer);
		}

		// act march: cid, kid, u<n> (the troops of MarchMenu). Only while the event runs, when the
		// alliance has not failed the level and has attacks left, and no campaign march is out; the
		// troops leave the city and march (slowest troop's speed) to the boss the alliance faces.
		private string AllianceBossMarch(Dictionary<string, string> form)
		{
			JsonObject info = AllianceBossInfo();
			JsonObject state = AllianceBossState();
			long now = Now();
			if (now < Num(info["startTime"]) || now >= Num(info["endTime"]))
			{
				return Error("The alliance boss event is not running.", 3202);
			}
			if (Num(state["fail"]) != 0 || Num(state["curHp"]) <= 0)
			{
				return Error("The boss cannot be attacked now.", 3203);
			}
			if (Num(state["leftAttackNum"]) <= 0)
			{
				return Error("No attacks left against this boss.", 3204);
			}
			JsonObject campaign = pveData == null ? null : pveData["march"] as JsonObject;
			if ((allianceBossMarch != null && Num(allianceBossMarch["marchId"]) != 0) || (campaign != null && Num(campaign["marchId"]) != 0))
			{
				return Error("Your troops are already out on the campaign.", 3102);
			}
			int cid = CityIdOf(form);
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			JsonObject troops = TroopData();
			JsonArray sent = new JsonArray();
			long count = 0;
			long slowest = long.MaxValue;
			for (int id = 1; troops[id.ToString()] != null; id++)
			{
				long n = IntField(form, "u" + id);
				if (n > 0 && Num(units["unt" + id]) < n)
				{
					return Error("Not enough troops.", 104);
				}
				sent.Add(Math.Max(n, 0));
				if (n > 0)
				{
					count += n;
					slowest = Math.Min(slowest, Math.Max(1, Num(troops[id.ToString()]["SPEED"])));
				}
			}
			if (count == 0)
			{
				return Error("Choose the troops to send.", 105);
			}
			for (int i = 0; i < sent.Count; i++)
			{
				units["unt" + (i + 1)] = Num(units["unt" + (i + 1)]) - Num(sent[i]);
			}
			JsonObject march = new JsonObject();
			march["marchId"] = nextMarchId++;
			march["cityId"] = cid;
			march["knightId"] = IntField(form, "kid");
			march["levelId"] = Num(info["level"]);
			march["layer"] = Num(info["layer"]);
			march["levelIndex"] = Num(info["levelIndex"]);
			march["marchTime"] = now;
			march["marchEndTime"] = now + Math.Max(2, 360 / slowest);
			march["isAllianceBoss"] = 1;
			march["units"] = sent;
			allianceBossMarch = march;
			JsonObject answer = new JsonObject();
			answer["march"] = march.DeepClone();
			answer["stamina"] = pveData == null ? 0 : Num(pveData["total"]["stamina"]);
			return Ok(answer);
		}

		// The march that has arrived fights the boss: its damage is the attack of the troops sent
		// (troop ATTACK) raised by the alliance's buff (tenths of a percent); the boss (PveBoss UINT
		// "unitId*count", times the layer's factor in percent) strikes down the share
		// boss / (boss + march) of each troop, the rest come home. One of the alliance's attacks at
		// the level is used. A boss brought to 0 gives the level's items (pve data) and the alliance
		// faces the next boss (the next layer after the last of a layer), its buff 0.5% higher; with
		// no attacks left and the boss alive the level is failed. Unless failed, the city gets the
		// level's resources raised by the factor ((factor + 100) / 100, as the result menu shows).
		private void ResolveAllianceBossMarch()
		{
			JsonObject march = allianceBossMarch;
			if (march == null || Num(march["marchId"]) == 0 || Num(march["marchEndTime"]) > Now())
			{
				return;
			}
			JsonObject state = AllianceBossState();
			int cid = (int)Num(march["cityId"]);
			int layer = (int)Num(march["layer"]);
			int index = (int)Num(march["levelIndex"]);
			long levelId = Num(march["levelId"]);
			long factor = Num(BossLayers()[layer]["factor"]);
			JsonObject troops = TroopData();
			JsonArray sent = (JsonArray)march["units"];
			double power = 0;
			for (int i = 0; i < sent.Count; i++)
			{
				power += Num(sent[i]) * Num(troops[(i + 1).ToString()]["ATTACK"]);
			}
			double bossPower = 0;
			JsonNode boss = ((JsonObject)ReadData("gds/PveBoss.json"))[levelId.ToString()];
			if (boss != null)
			{
				foreach (string part in ((string)boss["UINT"]).Split(','))
				{
					string[] pair = part.Split('*');
					bossPower += long.Parse(pair[1]) * Num(troops[pair[0]]["ATTACK"]) * factor / 100.0;
				}
			}
			long damage = (long)(power * (1000 + Num(state["buff"])) / 1000);
			double lost = power + bossPower > 0 ? bossPower / (power + bossPower) : 0;
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			JsonObject side1 = new JsonObject();
			for (int i = 0; i < sent.Count; i++)
			{
				long n = Num(sent[i]);
				long back = n - (long)Math.Ceiling(n * lost);
				units["unt" + (i + 1)] = Num(units["unt" + (i + 1)]) + back;
				if (n > 0)
				{
					side1["u" + (i + 1)] = new JsonArray(n, back);
				}
			}
			march["marchId"] = 0;
			allianceBossJoined = true;
			JsonObject battle = new JsonObject();
			battle["battle"] = 1;
			JsonObject pre = new JsonObject();
			pre["layer"] = layer;
			pre["levelId"] = levelId;
			pre["levelIndex"] = index;
			pre["factor"] = factor;
			battle["preLevel"] = pre;
			// the boss moved on while the march was out: the march finds no boss to fight
			if (layer != (int)Num(state["layer"]) || index != (int)Num(state["levelIndex"]) || Num(state["fail"]) != 0)
			{
				allianceBossBattle = battle;
				return;
			}
			JsonObject player = (JsonObject)seed["player"];
			AllianceBossReport(levelId, factor, side1, damage, damage >= Num(state["curHp"]));
			state["attackerName"] = (string)player["name"];
			state["damage"] = damage;
			state["increbuff"] = 0;
			state["leftAttackNum"] = Num(state["leftAttackNum"]) - 1;
			allianceBossDamageDone += damage;
			long hp = Math.Max(0, Num(state["curHp"]) - damage);
			state["curHp"] = hp;
			JsonObject level = AllianceBossLevel(levelId);
			if (hp == 0)
			{
				JsonObject rewardItem = new JsonObject();
				JsonObject owned = Need(seed, "items");
				JsonArray levelItems = level == null ? null : level["items"] as JsonArray;
				if (levelItems != null)
				{
					foreach (JsonNode item in levelItems)
					{
						owned["i" + Num(item)] = Num(owned["i" + Num(item)]) + 1;
						rewardItem[Num(item).ToString()] = Num(rewardItem[Num(item).ToString()]) + 1;
					}
				}
				battle["rewardItem"] = rewardItem;
				state["increbuff"] = 5;
				state["buff"] = Num(state["buff"]) + 5;
				allianceBossBuffRaised += 5;
				JsonArray layers = BossLayers();
				JsonArray levels = layers[layer]["levels"] as JsonArray;
				bool last = layer == layers.Count - 1 && index == levels.Count - 1;
				if (!last)
				{
					index++;
					if (index >= levels.Count)
					{
						layer++;
						index = 0;
					}
					state["layer"] = layer;
					state["levelIndex"] = index;
					state["curHp"] = BossLevelHp(layer, index);
					state["leftAttackNum"] = Num(AllianceBossData()["attackNum"]);
				}
			}
			else if (Num(state["leftAttackNum"]) <= 0)
			{
				state["fail"] = 1;
			}
			if (Num(state["fail"]) == 0 && level != null)
			{
				JsonObject reward = new JsonObject();
				string[] kinds = new string[] { "gold", "food", "wood", "stone", "ore" };
				for (int i = 0; i < kinds.Length; i++)
				{
					reward["a" + i] = Num(level[kinds[i]]) * (factor + 100) / 100;
				}
				Refund(cid, reward, 1, 1);
			}
			allianceBossBattle = battle;
		}

		// A battle report: the player's troops sent and come back (side 1), the boss's troops (side 0,
		// the layer's factor applied; they stand unless the boss falls), the boss's name.
		private void AllianceBossReport(long levelId, long factor, JsonObject side1, long damage, bool killed)
		{
			JsonObject side0 = new JsonObject();
			JsonNode boss = ((JsonObject)ReadData("gds/PveBoss.json"))[levelId.ToString()];
			if (boss != null)
			{
				foreach (string part in ((string)boss["UINT"]).Split(','))
				{
					string[] pair = part.Split('*');
					long n = long.Parse(pair[1]) * factor / 100;
					side0["u" + pair[0]] = new JsonArray(n, killed ? 0 : n);
				}
			}
			JsonObject fght = new JsonObject();
			fght["s1"] = side1;
			fght["s0"] = side0;
			JsonObject data = new JsonObject();
			data["fght"] = fght;
			data["winner"] = killed ? 1 : 0;
			data["success"] = killed;
			data["damage"] = damage;
			JsonObject level = AllianceBossLevel(levelId);
			JsonObject player = (JsonObject)seed["player"];
			JsonObject header = new JsonObject();
			header["rid"] = nextReportId++;
			header["marchtype"] = 12;
			header["side"] = 1;
			header["atknm"] = (string)player["name"];
			header["side0LevelName"] = level == null ? "" : (string)level["bossName"];
			// the boss's name as the report's defender (the name key's text)
			header["defnm"] = TextOf(level == null ? "" : (string)level["bossName"]);
			header["reportUnixTime"] = Now();
			JsonObject report = new JsonObject();
			report["header"] = header;
			report["data"] = data;
			allianceBossReports.Add(report);
		}

		// allianceBossLeaderboard.php: type (LeaderBoardInfoBase.LEADERBOARD_TYPE: 1 this event's
		// alliances, 2 its players, 3 the last event's alliances, 4 its players), page, pageSize ->
		// {total, position, score, hasReward, data: [{rank, userId, displayName, allianceId,
		// allianceName, score, reward}], curAlReward, curPerReward, lastAlReward, lastPerReward}: the
		// damage by alliance or player (data "ranking"), this event's with the player's own damage
		// added to the player and the player's alliance; reward the items of the place's band (data
		// "rewards"). No event has ended here: no rewards to take.
		private string Php_allianceBossLeaderboard(Dictionary<string, string> form)
		{
			int type = IntField(form, "type");
			bool alliances = type == 1 || type == 3;
			bool current = type == 1 || type == 2;
			JsonObject ranking = AllianceBossData()["ranking"] as JsonObject ?? new JsonObject();
			JsonObject player = (JsonObject)seed["player"];
			long allianceId = Num(player["allianceId"]);
			long me = alliances ? allianceId : Num(player["userId"]);
			string key = alliances ? "allianceId" : "userId";
			List<JsonObject> rows = new List<JsonObject>();
			bool mine = false;
			foreach (JsonNode r in ranking[alliances ? "alliances" : "players"] as JsonArray ?? new JsonArray())
			{
				JsonObject row = (JsonObject)r.DeepClone();
				row["score"] = Num(r[current ? "cur" : "last"]);
				if (current && Num(row[key]) == me && me != 0)
				{
					row["score"] = Num(row["score"]) + allianceBossDamageDone;
					mine = true;
				}
				rows.Add(row);
			}
			if (current && !mine && allianceBossDamageDone > 0)
			{
				JsonObject row = new JsonObject();
				row["userId"] = Num(player["userId"]);
				row["displayName"] = (string)player["displayName"];
				row["allianceId"] = allianceId;
				row["allianceName"] = AllianceNameOf(allianceId);
				row["score"] = allianceBossDamageDone;
				rows.Add(row);
			}
			JsonObject rewards = AllianceBossData()["rewards"] as JsonObject ?? new JsonObject();
			return Ok(BossBoardPage(rows, key, me, form, rewards[alliances ? "alliance" : "player"] as JsonArray));
		}

		// allianceBossBuffLeaderboard.php: page, pageSize -> the members of the player's alliance by
		// the buff their kills added (tenths of a percent; data "ranking" "buff", and the player's).
		private string Php_allianceBossBuffLeaderboard(Dictionary<string, string> form)
		{
			JsonObject ranking = AllianceBossData()["ranking"] as JsonObject ?? new JsonObject();
			JsonObject player = (JsonObject)seed["player"];
			long allianceId = Num(player["allianceId"]);
			List<JsonObject> rows = new List<JsonObject>();
			foreach (JsonNode r in ranking["buff"] as JsonArray ?? new JsonArray())
			{
				if (Num(r["allianceId"]) == allianceId)
				{
					rows.Add((JsonObject)r.DeepClone());
				}
			}
			if (allianceBossBuffRaised > 0)
			{
				JsonObject row = new JsonObject();
				row["userId"] = Num(player["userId"]);
				row["displayName"] = (string)player["displayName"];
				row["allianceId"] = allianceId;
				row["allianceName"] = AllianceNameOf(allianceId);
				row["score"] = allianceBossBuffRaised;
				rows.Add(row);
			}
			return Ok(BossBoardPage(rows, "userId", Num(player["userId"]), form, null));
		}

		// A page of a board: the rows by score, highest first, ranked, each with the items of the
		// band (fromRank-toRank) holding its place; the place and score of the row whose key is me.
		private JsonObject BossBoardPage(List<JsonObject> rows, string key, long me, Dictionary<string, string> form, JsonArray bands)
		{
			rows.Sort(delegate(JsonObject a, JsonObject b) { return Num(b["score"]).CompareTo(Num(a["score"])); });
			int page = Math.Max(1, IntField(form, "page"));
			int size = Math.Max(1, IntField(form, "pageSize"));
			JsonObject answer = new JsonObject();
			JsonArray data = new JsonArray();
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i]["rank"] = i + 1;
				foreach (JsonNode b in bands ?? new JsonArray())
				{
					if (i + 1 >= Num(b["fromRank"]) && i + 1 <= Num(b["toRank"]))
					{
						rows[i]["reward"] = b["items"].DeepClone();
					}
				}
				if (Num(rows[i][key]) == me && me != 0)
				{
					answer["position"] = i + 1;
					answer["score"] = Num(rows[i]["score"]);
				}
				if (i >= (page - 1) * size && i < page * size)
				{
					data.Add(rows[i]);
				}
			}
			answer["total"] = rows.Count;
			answer["hasReward"] = false;
			answer["data"] = data;
			answer["curAlReward"] = false;
			answer["curPerReward"] = false;
			answer["lastAlReward"] = false;
			answer["lastPerReward"] = false;
			return answer;
		}
	}
}
