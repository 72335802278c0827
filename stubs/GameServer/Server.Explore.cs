// The hero exploration of the game-server stand-in (heroExplore.php) and the knight level items
// (experienceKnightLevel.php). An exploration (seed "heroHouse.explore": id, hero, strength left,
// steps taken, the rewards found) uses one of the hero's explorations of the day; its strength is
// data/heroExplore.json "strength" plus "strengthPerSpeed" per fire the player lit (up to
// "maxSpeed"). A step costs one strength (when none is left, the item "costItemId" or "costGems"
// gems refill "refillStrength") and finds the reward "steps"[n] of "rewards", added to the items.
// A knight level item (data/knightLevel.json, as the client's GenExpBoostMenu lists them):
// "oneLevel" items raise one level below level (id - compareMinus) * 5 + 200, "toLevel" items raise
// to level id - compareMinus; the experience becomes the start of the new level (the client's
// General.calcExpLvl: level L starts at 20 * (1 + .. + L-1)).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject exploreRules;
		private JsonObject knightLevelRules;

		// heroExplore.php: action "init" (heroId, cid, speed) or "process" (heroId, exploreId,
		// itemId, gems). Answer: exploreId, strength, costItemId, costGems, items, hero; a step also
		// "found" ({ type, count }).
		private string Php_heroExplore(Dictionary<string, string> form)
		{
			LoadHeroRules();
			if (exploreRules == null)
			{
				exploreRules = (JsonObject)ReadData("heroExplore.json");
			}
			JsonObject hero = HeroState(form);
			if (hero == null || HeroStatusNow(hero) == 0)
			{
				return Error("No such hero.", 4001);
			}
			if (Field(form, "action") == "init")
			{
				return ExploreInit(hero, IntField(form, "speed"));
			}
			if (Field(form, "action") == "process")
			{
				return ExploreStep(hero, form);
			}
			return Error("Unknown exploration action.", 4020);
		}

		private string ExploreInit(JsonObject hero, int speed)
		{
			if (Num(hero["cityId"]) == 0)
			{
				return Error("The hero serves no city.", 4006);
			}
			if (HeroStatusNow(hero) != 1)
			{
				return Error("Only an idle hero can explore.", 4021);
			}
			if (Num(hero["explored"]) >= Num(HeroType(hero)["maxExplore"]))
			{
				return Error("The hero has no explorations left today.", 4022);
			}
			speed = Math.Max(0, Math.Min(speed, (int)Num(exploreRules["maxSpeed"])));
			JsonObject house = Need(seed, "heroHouse");
			long id = Num(house["nextExploreId"]) + 1;
			house["nextExploreId"] = id;
			JsonObject explore = new JsonObject();
			explore["exploreId"] = id;
			explore["heroId"] = Num(hero["heroId"]);
			explore["strength"] = Num(exploreRules["strength"]) + speed * Num(exploreRules["strengthPerSpeed"]);
			explore["steps"] = 0;
			JsonArray items = new JsonArray();
			foreach (JsonNode reward in (JsonArray)exploreRules["rewards"])
			{
				items.Add(new JsonObject { ["type"] = Num(reward["type"]), ["count"] = 0 });
			}
			explore["items"] = items;
			house["explore"] = explore;
			hero["explored"] = Num(hero["explored"]) + 1;
			return ExploreAnswer(hero, explore, null);
		}

		private string ExploreStep(JsonObject hero, Dictionary<string, string> form)
		{
			JsonObject explore = Obj(seed["heroHouse"], "explore");
			if (explore == null || Num(explore["exploreId"]) != IntField(form, "exploreId") || Num(explore["heroId"]) != Num(hero["heroId"]))
			{
				return Error("No such exploration.", 4023);
			}
			if (Num(explore["strength"]) <= 0)
			{
				JsonObject items = Need(seed, "items");
				JsonObject player = (JsonObject)seed["player"];
				int itemId = IntField(form, "itemId");
				long costItem = Num(exploreRules["costItemId"]);
				long costGems = Num(exploreRules["costGems"]);
				if (IntField(form, "gems") > 0)
				{
					if (IntField(form, "gems") < costGems || Num(player["gems"]) < costGems)
					{
						return Error("Not enough gems.", 4024);
					}
					player["gems"] = Num(player["gems"]) - costGems;
				}
				else if (itemId != 0 && itemId == costItem && Num(items["i" + itemId]) > 0)
				{
					items["i" + itemId] = Num(items["i" + itemId]) - 1;
				}
				else
				{
					return Error("The hero has no strength left.", 4025);
				}
				explore["strength"] = Num(exploreRules["refillStrength"]);
			}
			JsonArray steps = (JsonArray)exploreRules["steps"];
			long step = Num(explore["steps"]);
			int index = (int)Num(steps[(int)(step % steps.Count)]);
			JsonObject slot = (JsonObject)((JsonArray)explore["items"])[index];
			long count = Num(((JsonArray)exploreRules["rewards"])[index]["count"]);
			slot["count"] = Num(slot["count"]) + count;
			JsonObject owned = Need(seed, "items");
			owned["i" + Num(slot["type"])] = Num(owned["i" + Num(slot["type"])]) + count;
			explore["steps"] = step + 1;
			explore["strength"] = Num(explore["strength"]) - 1;
			JsonObject found = new JsonObject { ["type"] = Num(slot["type"]), ["count"] = count };
			return ExploreAnswer(hero, explore, found);
		}

		private string ExploreAnswer(JsonObject hero, JsonObject explore, JsonObject found)
		{
			JsonObject answer = new JsonObject();
			answer["exploreId"] = Num(explore["exploreId"]);
			answer["strength"] = Num(explore["strength"]);
			answer["costItemId"] = Num(exploreRules["costItemId"]);
			answer["costGems"] = Num(exploreRules["costGems"]);
			answer["items"] = explore["items"].DeepClone();
			answer["hero"] = HeroJson(hero);
			if (found != null)
			{
				answer["found"] = found;
			}
			return Ok(answer);
		}

		// experienceKnightLevel.php (iid, cid, kid, g): a knight level item (or its price in gems)
		// raises the knight's level. Answer as experienceKnight.php: experience, newlevel.
		private string Php_experienceKnightLevel(Dictionary<string, string> form)
		{
			if (knightLevelRules == null)
			{
				knightLevelRules = (JsonObject)ReadData("knightLevel.json");
			}
			int itemId = IntField(form, "iid");
			JsonObject knight = Obj(Obj(seed["knights"], "city" + CityIdOf(form)), "knt" + IntField(form, "kid"));
			if (knight == null)
			{
				return Error("No such knight.", 4101);
			}
			long level = Math.Max(1, Num(knight["knightLevel"]));
			JsonObject one = Obj(knightLevelRules, "oneLevel");
			JsonObject to = Obj(knightLevelRules, "toLevel");
			long target;
			if (itemId >= Num(one["baseMin"]) && itemId <= Num(one["baseMax"]))
			{
				if (level >= (itemId - Num(one["compareMinus"])) * 5 + 200)
				{
					return Error("The knight's level is too high for this item.", 4103);
				}
				target = level + 1;
			}
			else if (itemId >= Num(to["baseMin"]) && itemId <= Num(to["baseMax"]))
			{
				target = itemId - Num(to["compareMinus"]);
				if (level >= target)
				{
					return Error("The knight already has this level.", 4103);
				}
			}
			else
			{
				return Error("This item raises no knight's level.", 4102);
			}
			JsonObject items = Need(seed, "items");
			JsonObject player = (JsonObject)seed["player"];
			int gems = IntField(form, "g");
			if (Num(items["i" + itemId]) > 0)
			{
				items["i" + itemId] = Num(items["i" + itemId]) - 1;
			}
			else if (gems > 0 && Num(player["gems"]) >= gems)
			{
				player["gems"] = Num(player["gems"]) - gems;
			}
			else
			{
				return Error("You do not have this item.", 26);
			}
			long experience = Math.Max(Num(knight["experience"]), 10 * target * (target - 1));
			knight["experience"] = experience;
			knight["knightLevel"] = target;
			JsonObject answer = new JsonObject();
			answer["experience"] = experience;
			answer["newlevel"] = target;
			return Ok(answer);
		}
	}
}
