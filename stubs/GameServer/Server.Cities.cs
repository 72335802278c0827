// Part of the game-server stand-in: the Cities menu's requests (see Server.cs). showSkill.php
// answers the player's stats as Cities.okFunction reads them, from the seed: the player's might,
// the troops at home in the city asked, the marches its rally point allows; no boost is active in
// the seed, so every bonus percentage is 0. buildCity.php founds a new city on one of the player's
// plains (data/cities.json: what a new city starts with).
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

		private string Php_showSkill(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			long might = Num(Obj(seed, "player")["might"]);
			long units = 0;
			JsonObject cityUnits = Obj(Obj(seed, "units"), "city" + cid);
			if (cityUnits != null)
			{
				foreach (KeyValuePair<string, JsonNode> unit in cityUnits)
				{
					units += Num(unit.Value);
				}
			}
			// the marches the city may send at once: its rally point's (type 12) effect 15 at its level,
			// as Building.getMaxMarchCount counts it (the seed's technology holds no march skill)
			long rallyLevel = 0;
			JsonObject buildings = Obj(Obj(seed, "buildings"), "city" + cid);
			if (buildings != null)
			{
				foreach (KeyValuePair<string, JsonNode> pos in buildings)
				{
					JsonArray b = (JsonArray)pos.Value;
					if (Num(b[0]) == 12 && Num(b[1]) > rallyLevel)
					{
						rallyLevel = Num(b[1]);
					}
				}
			}
			JsonObject rallyEffect = Obj(Obj(Obj(Table("building"), "b12"), "l" + rallyLevel), "effect");
			long marchLimit = rallyEffect == null ? 0 : Num(rallyEffect["15"]);
			JsonObject skill = new JsonObject();
			skill["stableMight"] = 0;
			skill["kills"] = 0;
			skill["gearMight"] = 0;
			skill["technologyMight"] = 0;
			skill["might"] = might;
			skill["totalMight"] = might;
			skill["hospital"] = Percents("cureSpeed", "cureCost", "hospitalCap", "hospitalCount", "hospitalCapFactor");
			skill["economy"] = Percents("foodProductivity", "woodProductivity", "stoneProductivity", "oreProductivity",
				"campaignResource", "pictResource", "technologySpeedup", "techSpeedup", "constructSpeedup");
			JsonObject defense = Percents("knightName", "mashalName", "defenseCapacity");
			defense["units"] = units;
			skill["defense"] = defense;
			JsonObject train = Percents("trainTroopNumber", "trainCostDecrease", "fortifySpeedUp", "troopLoadPercent",
				"troopLoadNumber", "troopCostFood", "pictBoost", "campaignAttack");
			train["trainSpeedUp"] = Percents("supply", "cavalry", "infantry", "archer");
			skill["train"] = train;
			JsonObject attack = Percents("marchSpeedup");
			attack["marchLimit"] = marchLimit;
			attack["infantry"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			attack["cavalry"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			attack["archer"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			skill["attack"] = attack;
			JsonObject answer = new JsonObject();
			answer["showSkill"] = skill;
			return Ok(answer);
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
