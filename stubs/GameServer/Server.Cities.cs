// Part of the game-server stand-in: the Cities menu's requests (see Server.cs). showSkill.php
// answers the player's stats as Cities.okFunction reads them, computed from the seed, the game data
// and data/cityStats.json (see Php_showSkill). buildCity.php founds a new city on one of the
// player's plains (data/cities.json: what a new city starts with).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private static JsonObject Percents(params string[] names)
		{
			JsonObject o = new JsonObject();
			foreach (string name in names)
			{
				o[name] = 0;
			}
			return o;
		}

		// The percent the seed's research gives (cityStats.json researchBonus a level).
		private long ResearchPercent(JsonObject rules, string tch)
		{
			return Num(Need(seed, "tech")[tch]) * Num(Obj(rules, "researchBonus")[tch]);
		}

		// The might of troops { u<id>|unt<id>|fort<id>: count } (troop.json MIGHT).
		private static long TroopMight(JsonObject units, JsonObject troops, string prefix)
		{
			long might = 0;
			foreach (KeyValuePair<string, JsonNode> unit in units)
			{
				JsonObject t = Obj(troops, unit.Key.Substring(prefix.Length));
				might += Num(unit.Value) * (t == null ? 0 : Num(t["MIGHT"]));
			}
			return might;
		}

		// The player's might by its sources: the troops' (home in every city and out on marches),
		// the walls' defences, the gear pieces' (gear.json might of each star reached,
		// gearLevelUp.json Might of the strengthen level), the research levels' (cityStats.json
		// researchMight a level) and the buildings'. The seed gives no might of its own a building
		// level (building.json has none): the buildings' might is what the seed's might holds
		// beyond the other sources, counted once at the server's first request. The player's
		// might is their sum, counted again as troops train, die or come home and research ends.
		private long buildingMight = -1;

		private long[] MightBySource()
		{
			JsonObject troops = Table("troop");
			long troopMight = 0;
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "units"))
			{
				troopMight += TroopMight((JsonObject)city.Value, troops, "unt");
			}
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "outgoing_marches"))
			{
				foreach (KeyValuePair<string, JsonNode> m in (JsonObject)city.Value)
				{
					JsonObject march = m.Value as JsonObject;
					for (int i = 1; march != null && i < 34; i++)
					{
						JsonObject t = Obj(troops, i.ToString());
						// a march that is over (status 0) has its troops home, counted in the city
						long status = Num(march["marchStatus"]);
						long count = status == 0 ? 0 : status == 8 || status == 2 ? Num(march["unit" + i + "Return"]) : Num(march["unit" + i + "Count"]);
						troopMight += count * (t == null ? 0 : Num(t["MIGHT"]));
					}
				}
			}
			long wallMight = 0;
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "fortifications"))
			{
				wallMight += TroopMight((JsonObject)city.Value, troops, "fort");
			}
			long gearMight = 0;
			if (gearLevelUpData == null)
			{
				gearLevelUpData = (JsonObject)ReadData(System.IO.Path.Combine("gds", "gearLevelUp.json"));
			}
			foreach (KeyValuePair<string, JsonNode> a in GearArms())
			{
				JsonObject arm = (JsonObject)a.Value;
				JsonObject type = GearType(Num(arm["gearId"]));
				for (long star = 1; type != null && star <= Num(arm["starLevel"]); star++)
				{
					gearMight += Num(Obj(type, "might")["s" + star]);
				}
				JsonObject levels = Obj(Obj(gearLevelUpData, Num(arm["gearId"]).ToString()), "levels");
				gearMight += Num(Obj(levels, "l" + Num(arm["skillLevel"]))?["Might"]);
			}
			long researchMight = 0;
			JsonObject rules = (JsonObject)ReadData("cityStats.json");
			foreach (KeyValuePair<string, JsonNode> tch in Need(seed, "tech"))
			{
				researchMight += Num(tch.Value) * Num(rules["researchMight"]);
			}
			if (buildingMight < 0)
			{
				buildingMight = Math.Max(0, Num(Obj(seed, "player")["might"]) - troopMight - wallMight - gearMight - researchMight);
			}
			return new long[] { troopMight, wallMight, gearMight, researchMight, buildingMight };
		}

		// Sets the player's might to the sum of its sources.
		private void CountMight()
		{
			long[] might = MightBySource();
			Obj(seed, "player")["might"] = might[0] + might[1] + might[2] + might[3] + might[4];
		}

		// The troops the player's battles defeated, from the battle reports the server holds (the
		// defender's losses where the player attacked, the attacker's where the player defended).
		private long PlayerKills()
		{
			long kills = 0;
			LoadMail();
			foreach (JsonNode r in reports)
			{
				JsonObject fght = Obj(r["detail"], "fght");
				JsonObject foe = Obj(fght, Num(r["header"]["side"]) == 1 ? "s0" : "s1");
				foreach (KeyValuePair<string, JsonNode> u in foe ?? new JsonObject())
				{
					JsonArray pair = u.Value as JsonArray;
					kills += pair == null ? 0 : Num(pair[0]) - Num(pair[1]);
				}
			}
			return kills;
		}

		// showSkill.php: cityId. From the seed and the tables:
		// - might by its sources (MightBySource): totalMight their sum; might the troops', the
		//   walls' defences apart (the client counts their might itself); gearMight the gear's,
		//   technologyMight the research's, stableMight the buildings';
		// - kills (PlayerKills);
		// - the percents as the client's formulas count them: production (research 1-4 and the VIP
		//   level), construction (research 16, the knight leading politics 0.5% a level, VIP),
		//   research speed (the knight leading intelligence, VIP), training (research 5, the knight
		//   leading combat), fortifying (research 16, the politics knight); the gear worn by the
		//   city's knights (the best knight for each figure): each skill opened by the piece's stars
		//   at its skill level (gearSkill.json), on the troops its target icon names (life, attack,
		//   speed, load, enemy life, enemy attack);
		// - the city's hospitals (type 22: their count and effect 19, the wounded they hold), the
		//   troops at home (defense units) and the marches its rally point allows (type 12, effect 15).
		// Healing, technology tree, campaign and picture boosts, training costs, upkeep and the
		// defence capacity have nothing in the seed that raises them: 0.
		private string Php_showSkill(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			JsonObject rules = (JsonObject)ReadData("cityStats.json");
			long[] might = MightBySource();

			long units = 0;
			JsonObject cityUnits = Obj(Obj(seed, "units"), "city" + cid);
			if (cityUnits != null)
			{
				foreach (KeyValuePair<string, JsonNode> unit in cityUnits)
				{
					units += Num(unit.Value);
				}
			}
			// the city's rally point (type 12) and hospitals (type 22), by the building table's effects
			long rallyLevel = BuildingLevels(cid, 12)[0];
			JsonObject rallyEffect = Obj(Obj(Obj(Table("building"), "b12"), "l" + rallyLevel), "effect");
			long marchLimit = rallyEffect == null ? 0 : Num(rallyEffect["15"]);
			long hospitals = 0;
			long hospitalCap = 0;
			foreach (KeyValuePair<string, JsonNode> pos in Need(Need(seed, "buildings"), "city" + cid))
			{
				JsonArray b = (JsonArray)pos.Value;
				if (Num(b[0]) == 22)
				{
					hospitals++;
					hospitalCap += Num(Obj(Obj(Obj(Table("building"), "b22"), "l" + Num(b[1])), "effect")?["19"]);
				}
			}

			JsonObject skill = new JsonObject();
			skill["totalMight"] = might[0] + might[1] + might[2] + might[3] + might[4];
			skill["might"] = might[0];
			skill["gearMight"] = might[2];
			skill["technologyMight"] = might[3];
			skill["stableMight"] = might[4];
			skill["kills"] = PlayerKills();
			JsonObject hospital = Percents("cureSpeed", "cureCost", "hospitalCapFactor");
			hospital["hospitalCap"] = hospitalCap;
			hospital["hospitalCount"] = hospitals;
			skill["hospital"] = hospital;
			JsonObject economy = Percents("campaignResource", "pictResource", "technologySpeedup");
			economy["foodProductivity"] = ResearchPercent(rules, "tch1") + VipPercent("FOOD");
			economy["woodProductivity"] = ResearchPercent(rules, "tch2") + VipPercent("WOOD");
			economy["stoneProductivity"] = ResearchPercent(rules, "tch3") + VipPercent("STONE");
			economy["oreProductivity"] = ResearchPercent(rules, "tch4") + VipPercent("ORE");
			economy["constructSpeedup"] = (long)Math.Round(LeaderLevel(cid, "politicsKnightId") * 0.5 + ResearchPercent(rules, "tch16") + VipPercent("CONSTRUCT"));
			economy["techSpeedup"] = (long)Math.Round(LeaderLevel(cid, "intelligenceKnightId") * 0.5 + VipPercent("TECH"));
			skill["economy"] = economy;
			JsonObject defense = Percents("knightName", "mashalName", "defenseCapacity");
			defense["units"] = units;
			skill["defense"] = defense;
			JsonObject train = Percents("trainTroopNumber", "trainCostDecrease", "troopLoadNumber", "troopCostFood", "pictBoost", "campaignAttack");
			long trainSpeed = (long)Math.Round(LeaderLevel(cid, "combatKnightId") * 0.5 + ResearchPercent(rules, "tch5"));
			JsonObject trainSpeedUp = new JsonObject();
			foreach (string kind in new string[] { "supply", "cavalry", "infantry", "archer" })
			{
				trainSpeedUp[kind] = trainSpeed;
			}
			train["trainSpeedUp"] = trainSpeedUp;
			train["fortifySpeedUp"] = (long)Math.Round(LeaderLevel(cid, "politicsKnightId") * 0.5 + ResearchPercent(rules, "tch16"));
			JsonObject attack = new JsonObject();
			attack["marchLimit"] = marchLimit;
			string[] kinds = new string[] { "infantry", "cavalry", "archer" };
			foreach (string kind in kinds)
			{
				attack[kind] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			}
			long speed = 0;
			long load = 0;
			foreach (KeyValuePair<string, JsonNode> k in Obj(Obj(seed, "knights"), "city" + cid) ?? new JsonObject())
			{
				long knightId = Num(((JsonObject)k.Value)["knightId"]);
				Dictionary<string, long> worn = GearSkillPercents(knightId);
				foreach (KeyValuePair<string, long> figure in worn)
				{
					string[] parts = figure.Key.Split('.');
					if (parts[1] == "speed")
					{
						speed = Math.Max(speed, figure.Value);
					}
					else if (parts[1] == "load")
					{
						load = Math.Max(load, figure.Value);
					}
					else if (Array.IndexOf(kinds, parts[0]) >= 0)
					{
						JsonObject target = (JsonObject)attack[parts[0]];
						target[parts[1]] = Math.Max(Num(target[parts[1]]), figure.Value);
					}
				}
			}
			attack["marchSpeedup"] = speed;
			train["troopLoadPercent"] = load;
			skill["train"] = train;
			skill["attack"] = attack;
			JsonObject answer = new JsonObject();
			answer["showSkill"] = skill;
			return Ok(answer);
		}

		// The percents the gear a knight wears adds: "<troops>.<column>" (the skill's target icon
		// gear_target_<troops>; column life, attack, speed, load, foeEnemyLife, foeEnemyAttack by its
		// type 1-6), each skill slot opened by the piece's stars, at the piece's skill level.
		private Dictionary<string, long> GearSkillPercents(long knightId)
		{
			string[] columns = new string[] { "", "life", "attack", "speed", "load", "foeEnemyLife", "foeEnemyAttack" };
			JsonObject skillData = (JsonObject)ReadData(System.IO.Path.Combine("gds", "gearSkill.json"));
			Dictionary<string, long> sums = new Dictionary<string, long>();
			foreach (KeyValuePair<string, JsonNode> a in GearArms())
			{
				JsonObject arm = (JsonObject)a.Value;
				JsonObject skills = arm["skills"] as JsonObject;
				if (Num(arm["knightId"]) != knightId || knightId == 0 || skills == null)
				{
					continue;
				}
				for (int i = 0; i < Num(arm["starLevel"]) && skills["a" + i] != null; i++)
				{
					JsonObject s = Obj(skillData, Num(skills["a" + i]["id"]).ToString());
					long type = s == null ? 0 : Num(s["type"]);
					if (type < 1 || type >= columns.Length)
					{
						continue;
					}
					string troops = ((string)s["iconTarget"]).Replace("gear_target_", "");
					string key = troops + "." + columns[type];
					long value = Num(Obj(s, "levels")["l" + Math.Max(1, Num(arm["skillLevel"]))]);
					sums[key] = (sums.ContainsKey(key) ? sums[key] : 0) + value;
				}
			}
			return sums;
		}

		// buildCity.php: cid (the city the player is in), tid (one of the player's plains), cname,
		// cityType (the new city's place in the city order). The slot must be open and empty, the
		// player meet its newCityRequirement (level), the tile be a plain the player holds and the
		// name 3 to 15 letters. The plain becomes the city: it leaves the wilds, and the city joins
		// the seed's cities with what data/cities.json gives a new city.
		private string Php_buildCity(Dictionary<string, string> form)
		{
			JsonObject rules = (JsonObject)ReadData("cities.json");
			int order = IntField(form, "cityType");
			int tileId = IntField(form, "tid");
			string name = Field(form, "cname").Trim();
			JsonArray cities = (JsonArray)seed["cities"];
			if (name.Length < Num(rules["nameMin"]) || name.Length > Num(rules["nameMax"]))
			{
				return Error("That name is not allowed.", 405);
			}
			long released = seed["maxReleasedCityCnt"] == null ? 4 : Num(seed["maxReleasedCityCnt"]);
			if (order < 2 || order > released || order != cities.Count + 1)
			{
				return Error("That city cannot be built yet.", 51);
			}
			JsonObject req = Obj(Obj(seed, "newCityRequirement"), "city" + order);
			if (req != null && Num(Obj(seed, "xp")["lvl"]) < Num(req["level"]))
			{
				return Error("Requirements not met.", 51);
			}
			// the plain among the wilds of the player's cities
			JsonObject wilds = null;
			JsonObject plain = null;
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "wilderness"))
			{
				JsonObject tile = Obj(city.Value, "t" + tileId);
				if (tile != null && Num(tile["tileType"]) == 50)
				{
					wilds = (JsonObject)city.Value;
					plain = tile;
				}
			}
			if (plain == null)
			{
				return Error("Requirements not met.", 51);
			}
			foreach (JsonNode c in cities)
			{
				if ((string)((JsonArray)c)[1] == name)
				{
					return Error("That name or place is already taken.", 405);
				}
			}
			wilds.Remove("t" + tileId);
			long newId = 0;
			foreach (JsonNode c in cities)
			{
				newId = Math.Max(newId, Num(((JsonArray)c)[0]) + 1);
			}
			// [id, name, x, y, province, type, order]
			cities.Add(new JsonArray(newId, name, Num(plain["xCoord"]), Num(plain["yCoord"]), Num(plain["tileProvinceId"]), order, order));
			string firstKey = "city" + Num(((JsonArray)cities[0])[0]);
			JsonObject start = (JsonObject)rules["newCity"];
			JsonObject buildings = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> pos in (JsonObject)start["buildings"])
			{
				JsonArray b = (JsonArray)pos.Value.DeepClone();
				// [type, level, slot, building id]
				b.Add(newId * 10 + Num(b[2]));
				buildings[pos.Key] = b;
			}
			Need(seed, "buildings")["city" + newId] = buildings;
			foreach (string part in new string[] { "resources", "citystats", "leaders" })
			{
				Need(seed, part)["city" + newId] = start[part].DeepClone();
			}
			foreach (string part in new string[] { "units", "fortifications", "knights", "wilderness" })
			{
				Need(seed, part)["city" + newId] = new JsonObject();
			}
			foreach (string part in new string[] { "queue_con", "queue_tch" })
			{
				Need(seed, part)["city" + newId] = new JsonArray();
			}
			Need(seed, "antiscouting")["city" + newId] = 0;
			// the training and wall slots as the first city's, empty
			foreach (string part in new string[] { "training_queue", "fortify_queue" })
			{
				JsonObject slots = (JsonObject)Obj(seed, part)["c" + firstKey.Substring(4)].DeepClone();
				foreach (KeyValuePair<string, JsonNode> slot in slots)
				{
					foreach (KeyValuePair<string, JsonNode> f in (JsonObject)slot.Value)
					{
						if (f.Key != "id")
						{
							((JsonObject)slot.Value)[f.Key] = 0;
						}
					}
				}
				Need(seed, part)["c" + newId] = slots;
			}
			foreach (string part in new string[] { "hospital_data", "selective_defense", "hideTroop", "outgoing_marches" })
			{
				Need(seed, part)["c" + newId] = new JsonObject();
			}
			Need(seed, "selective_defense_capacity")["c" + newId] = 0;
			JsonObject answer = new JsonObject();
			answer["cityId"] = newId;
			return Ok(answer);
		}
	}
}
