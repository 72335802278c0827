// Part of the game-server stand-in: the Cities menu's requests (see Server.cs). showSkill.php
// answers the player's stats as Cities.okFunction reads them, from the seed: the player's might,
// the troops at home in the player's cities, the marches the seed allows; no boost is active in
// the seed, so every bonus percentage is 0.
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
			long might = Num(Obj(seed, "player")["might"]);
			long units = 0;
			JsonObject allUnits = Obj(seed, "units");
			if (allUnits != null)
			{
				foreach (KeyValuePair<string, JsonNode> city in allUnits)
				{
					foreach (KeyValuePair<string, JsonNode> unit in (JsonObject)city.Value)
					{
						units += Num(unit.Value);
					}
				}
			}
			JsonArray cities = seed["cities"] as JsonArray;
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
			attack["marchLimit"] = cities == null ? 0 : cities.Count;
			attack["infantry"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			attack["cavalry"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			attack["archer"] = Percents("attack", "life", "foeEnemyAttack", "foeEnemyLife");
			skill["attack"] = attack;
			JsonObject answer = new JsonObject();
			answer["showSkill"] = skill;
			return Ok(answer);
		}
	}
}
