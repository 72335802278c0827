// Stand-in for the game server's campaign battle (part of GameServer.Server): the campaign march
// (pveMarch.php) and, once it arrives, the battle against the level's boss that pveInfo.php
// answers as "result".
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// pveMarch.php: cid, levelId, kid, u<id> = count. The level must be open (a hidden boss's on
		// the map), attacks left (maxAttackTimes, 0 no limit), no campaign march out, the stamina the
		// level costs there, the troops in the city. The troops leave, the
		// stamina is spent; the march travels by its slowest troop. Answer: march {marchId, cityId,
		// knightId, levelId, marchTime, marchEndTime, isAllianceBoss, units [count of type 1..]}, stamina.
		private string Php_pveMarch(Dictionary<string, string> form)
		{
			if (pveData == null)
			{
				Php_pveInfo(form);
			}
			int cid = CityIdOf(form);
			int levelId = IntField(form, "levelId");
			JsonObject level = PveLevelOf(levelId);
			if (level == null || Num(level["unlocked"]) == 0)
			{
				return Error("This level is not open yet.", 3101);
			}
			JsonObject hidden = HiddenBossAt(levelId);
			if (hidden != null && (Num(hidden["endTime"]) <= Now() || Num(hidden["curHP"]) <= 0))
			{
				return Error("This boss has left.", 3104);
			}
			if (Num(level["maxAttackTimes"]) > 0 && Num(level["curAttackTimes"]) >= Num(level["maxAttackTimes"]))
			{
				return Error("No attacks left at this level.", 3105);
			}
			JsonObject out_ = pveData["march"] as JsonObject;
			if (out_ != null && Num(out_["marchId"]) != 0)
			{
				return Error("Your troops are already out on the campaign.", 3102);
			}
			JsonObject total = (JsonObject)pveData["total"];
			if (Num(total["stamina"]) < Num(level["energy"]))
			{
				return Error("Not enough stamina.", 3103);
			}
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
			total["stamina"] = Num(total["stamina"]) - Num(level["energy"]);
			level["curAttackTimes"] = Num(level["curAttackTimes"]) + 1;
			long now = Now();
			JsonObject march = new JsonObject();
			march["marchId"] = nextMarchId++;
			march["cityId"] = cid;
			march["knightId"] = IntField(form, "kid");
			march["levelId"] = levelId;
			march["marchTime"] = now;
			march["marchEndTime"] = now + Math.Max(2, 360 / slowest);
			march["isAllianceBoss"] = 0;
			march["units"] = sent;
			pveData["march"] = march;
			// the last battle's result is told; this march's comes when it arrives
			pveData.Remove("result");
			JsonObject answer = new JsonObject();
			answer["march"] = march.DeepClone();
			answer["stamina"] = Num(total["stamina"]);
			return Ok(answer);
		}

		private JsonObject PveLevelOf(long levelId)
		{
			foreach (JsonNode l in (JsonArray)pveData["levels"])
			{
				if (Num(l["levelId"]) == levelId)
				{
					return (JsonObject)l;
				}
			}
			return null;
		}

		// The campaign march that has arrived fights the level's boss (PveBoss UINT "unitId*count"):
		// the attack of the troops sent against the boss troops'. Won when at least as strong: stars
		// 1..3 by the ratio (1, 1.5, 2), score 1000 a ratio (at most 3000), the level's resources and
		// items to the city, the best stars and score kept. A hidden boss loses the share of its
		// health the troops match (all when beaten, and it leaves). The troops lose the share the boss
		// strikes down (all when lost) and the rest come home.
		// The battle's records as ReportMenu reads them: efficiency ("tactics") the boss troops defeated
		// for the troops lost, defeated / (defeated + lost) in percent (lost, the share of the boss
		// troops matched); vitality the troops sent that come home, in percent; time ("speed") the
		// seconds the battle took: the march's way there and a second a round, the troops striking the boss
		// troops' life with their attack each round (lost, the boss striking theirs). Kept as the
		// level's last battle, and as its best record with a new best score.
		private void ResolvePveMarch()
		{
			JsonObject march = pveData["march"] as JsonObject;
			if (march == null || Num(march["marchId"]) == 0 || Num(march["marchEndTime"]) > Now())
			{
				return;
			}
			int cid = (int)Num(march["cityId"]);
			long levelId = Num(march["levelId"]);
			JsonObject level = PveLevelOf(levelId);
			JsonObject troops = TroopData();
			JsonArray sent = (JsonArray)march["units"];
			double power = 0;
			double life = 0;
			long sentCount = 0;
			for (int i = 0; i < sent.Count; i++)
			{
				power += Num(sent[i]) * Num(troops[(i + 1).ToString()]["ATTACK"]);
				life += Num(sent[i]) * Num(troops[(i + 1).ToString()]["LIFE"]);
				sentCount += Num(sent[i]);
			}
			double bossPower = 0;
			double bossLife = 0;
			long bossCount = 0;
			JsonNode boss = ((JsonObject)ReadData("gds/PveBoss.json"))[levelId.ToString()];
			foreach (string part in ((string)boss["UINT"]).Split(','))
			{
				string[] pair = part.Split('*');
				bossPower += long.Parse(pair[1]) * Num(troops[pair[0]]["ATTACK"]);
				bossLife += long.Parse(pair[1]) * Num(troops[pair[0]]["LIFE"]);
				bossCount += long.Parse(pair[1]);
			}
			double ratio = bossPower > 0 ? power / bossPower : 3;
			bool won = ratio >= 1;
			int star = !won ? 0 : ratio >= 2 ? 3 : ratio >= 1.5 ? 2 : 1;
			long score = won ? (long)(Math.Min(ratio, 3) * 1000) : 0;
			double lost = won ? bossPower / power / 2 : 1;
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			long fallen = 0;
			JsonObject s1 = new JsonObject();
			for (int i = 0; i < sent.Count; i++)
			{
				long n = Num(sent[i]);
				long fell = (long)Math.Ceiling(n * lost);
				fallen += fell;
				units["unt" + (i + 1)] = Num(units["unt" + (i + 1)]) + n - fell;
				if (n > 0)
				{
					s1["u" + (i + 1)] = new JsonArray(n, n - fell);
				}
			}
			JsonObject s0 = new JsonObject();
			foreach (string part in ((string)boss["UINT"]).Split(','))
			{
				string[] pair = part.Split('*');
				long n = long.Parse(pair[1]);
				s0["u" + pair[0]] = new JsonArray(n, won ? 0 : n - (long)Math.Round(n * ratio));
			}
			long defeated = won ? bossCount : (long)Math.Round(bossCount * ratio);
			long efficiency = defeated + fallen > 0 ? (long)Math.Round(100.0 * defeated / (defeated + fallen)) : 0;
			long vitality = sentCount > 0 ? (long)Math.Round(100.0 * (sentCount - fallen) / sentCount) : 0;
			double rounds = won ? bossLife / Math.Max(power, 1) : life / Math.Max(bossPower, 1);
			long time = Num(march["marchEndTime"]) - Num(march["marchTime"]) + (long)Math.Ceiling(rounds);
			JsonObject result = new JsonObject();
			result["levelId"] = levelId;
			result["type"] = Num(level["type"]);
			result["score"] = score;
			result["star"] = star;
			result["firstWin"] = won && Num(level["highestStar"]) == 0 ? 1 : 0;
			result["newRecord"] = score > Num(level["highestScore"]) ? 1 : 0;
			JsonArray items = new JsonArray();
			JsonObject reward = null;
			if (won)
			{
				reward = new JsonObject();
				string[] kinds = new string[] { "gold", "food", "wood", "stone", "ore" };
				for (int i = 0; i < kinds.Length; i++)
				{
					result[kinds[i]] = Num(level[kinds[i]]);
					reward["a" + i] = Num(level[kinds[i]]);
				}
				Refund(cid, reward, 1, 1);
				JsonObject owned = Need(seed, "items");
				foreach (JsonNode item in (JsonArray)level["items"])
				{
					owned["i" + Num(item)] = Num(owned["i" + Num(item)]) + 1;
					items.Add(Num(item));
				}
				long gained = star - Num(level["highestStar"]);
				if (gained > 0)
				{
					level["highestStar"] = star;
					pveData["total"]["totalStar"] = Num(pveData["total"]["totalStar"]) + gained;
					foreach (JsonNode c in (JsonArray)pveData["chapters"])
					{
						if (Num(c["chapterId"]) == levelId / 1000000)
						{
							c["curStar"] = Num(c["curStar"]) + gained;
						}
					}
				}
				if (score > Num(level["highestScore"]))
				{
					level["highestSpeed"] = time;
					level["highestTactics"] = efficiency;
					level["highestVitality"] = vitality;
				}
				level["highestScore"] = Math.Max(score, Num(level["highestScore"]));
			}
			result["items"] = items;
			JsonObject hidden = HiddenBossAt(levelId);
			if (hidden != null)
			{
				long hp = Num(hidden["curHP"]) - (long)(Num(hidden["totalHP"]) * Math.Min(ratio, 1));
				hidden["curHP"] = won ? 0 : Math.Max(hp, 0);
				if (won)
				{
					hidden["endTime"] = Now();
				}
			}
			level["lastScore"] = score;
			level["lastSpeed"] = time;
			level["lastTactics"] = efficiency;
			level["lastVitality"] = vitality;
			pveData["result"] = result;
			march["marchId"] = 0;
			PveReport(march, level, s1, s0, (long)Math.Ceiling(rounds), won, reward);
		}

		// The campaign battle's report (Server.March.cs AddReport) in the player's reports, which the
		// campaign map's mail icon opens: march type 10, the player's troops sent and come home (s1),
		// the boss's troops and those left standing (s0), the boss's name as the defender and the
		// level's boss name key (side0LevelName, the report's title); the log spreads each side's
		// losses over the battle's rounds.
		private void PveReport(JsonObject march, JsonObject level, JsonObject s1, JsonObject s0, long roundCount, bool won, JsonObject loot)
		{
			int cid = (int)Num(march["cityId"]);
			JsonObject from = CityOf(cid);
			JsonObject player = (JsonObject)seed["player"];
			string bossName = TextOf((string)level["bossName"]);
			JsonObject header = new JsonObject();
			header["marchtype"] = 10;
			header["side"] = 1;
			header["atknm"] = (string)player["name"];
			header["atkxcoord"] = Num(from["x"]);
			header["atkycoord"] = Num(from["y"]);
			header["atkCityId"] = cid;
			// no tile is fought: the report reads the defender's place as none (0,0)
			header["xcoord"] = 0;
			header["ycoord"] = 0;
			header["defnm"] = bossName;
			// the defender is the level's boss (PveBoss ID, the level's id): the report reads as an
			// attack on it (Message.GetAttackReportType), not on barbarians (defid 0)
			header["defid"] = Num(level["levelId"]);
			header["defCityId"] = 0;
			header["side0LevelName"] = (string)level["bossName"];
			header["subject"] = TextOf("ModalMessagesViewReports.BattleAt") + " " + bossName;
			JsonObject fght = new JsonObject();
			fght["s1"] = s1;
			fght["s0"] = s0;
			JsonObject detail = new JsonObject();
			detail["fght"] = fght;
			detail["winner"] = won ? 1 : 0;
			detail["success"] = won;
			if (won)
			{
				// the level's resources the win brought the city: the report's loot row (a0 gold .. a4 ore)
				detail["loot"] = loot;
			}
			JsonArray rounds = new JsonArray();
			long count = Math.Max(1, roundCount);
			for (long r = 1; r <= count; r++)
			{
				JsonObject round = new JsonObject();
				round["rnd"] = r;
				round["s1"] = RoundLosses(s1, r, count);
				round["s0"] = RoundLosses(s0, r, count);
				rounds.Add(round);
			}
			AddReport(header, detail, rounds, Num(march["marchEndTime"]));
			seed["hasNewReport"] = true;
		}

		// A side's losses in round r of count: its troops that fell, spread evenly over the rounds.
		private static JsonObject RoundLosses(JsonObject side, long r, long count)
		{
			JsonObject lost = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> u in side)
			{
				long fell = Num(((JsonArray)u.Value)[0]) - Num(((JsonArray)u.Value)[1]);
				lost[u.Key] = fell * r / count - fell * (r - 1) / count;
			}
			return lost;
		}

		// The text of a string key ("Part.Name") from the strings the client reads.
		private string TextOf(string key)
		{
			string[] parts = key.Split('.');
			JsonNode texts = parts.Length == 2 ? ReadData("strings.json")[parts[0]] : null;
			return texts == null || texts[parts[1]] == null ? key : (string)texts[parts[1]];
		}
	}
}
