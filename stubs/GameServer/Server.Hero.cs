// The hero house of the game-server stand-in: the player's heroes (seed "heroHouse.heroes", by
// "h<heroId>": type, level, total renown, elevation, status, the city and place it serves, its
// sleep, its skills' levels by skill type) and the places of each city (one per player level of
// data/heroes.json "slotUnlockLevels"). The heroes' rules are game data: gds/HeroBasic.json (name),
// gds/HeroLevel.json (per type and level: attack, life, troops, the total renown that ends the
// level), gds/HeroCommon.json (renown of each renown item, by item id % 10) and data/heroes.json
// (per type: elevations, skills, fates; the items of a skill's next level).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject heroRules;
		private JsonObject heroLevels;
		private JsonObject heroBasics;
		private string[] renownValues;

		private void LoadHeroRules()
		{
			if (heroRules != null)
			{
				return;
			}
			heroRules = (JsonObject)ReadData("heroes.json");
			heroLevels = (JsonObject)ReadData("gds/HeroLevel.json");
			heroBasics = (JsonObject)ReadData("gds/HeroBasic.json");
			JsonObject common = (JsonObject)ReadData("gds/HeroCommon.json");
			renownValues = ((string)Obj(common, "1")["RENOWN_VALUE_"]).Split('*');
		}

		private JsonObject HeroStates()
		{
			return Need(Need(seed, "heroHouse"), "heroes");
		}

		private JsonObject HeroState(Dictionary<string, string> form)
		{
			return HeroStates()["h" + IntField(form, "heroId")] as JsonObject;
		}

		private JsonObject HeroType(JsonObject hero)
		{
			return Obj(Obj(heroRules, "types"), Num(hero["type"]).ToString());
		}

		private JsonObject HeroLevelRow(JsonObject hero, long level)
		{
			return Obj(Obj(heroLevels, Num(hero["type"]).ToString()), level.ToString());
		}

		// The total renown that ends a level (0 for level 0).
		private long RenownOfLevel(JsonObject hero, long level)
		{
			return level <= 0 ? 0 : Num(HeroLevelRow(hero, level)?["RENOWN"]);
		}

		private JsonArray HeroElevates(JsonObject hero)
		{
			return (JsonArray)HeroType(hero)["elevates"];
		}

		private long HeroMaxLevel(JsonObject hero)
		{
			JsonArray steps = HeroElevates(hero);
			int e = (int)Math.Min(Num(hero["elevate"]), steps.Count - 1);
			return Num(steps[e]["maxLevel"]);
		}

		private long HeroMaxSkillLevel(JsonObject hero)
		{
			JsonArray steps = HeroElevates(hero);
			int e = (int)Math.Min(Num(hero["elevate"]), steps.Count - 1);
			return Num(steps[e]["maxSkillLevel"]);
		}

		private static long PlayerLevel(JsonObject state)
		{
			return Num(Obj(state, "xp")?["lvl"]);
		}

		// Whether the player owns (has unlocked) a hero of the type.
		private bool OwnsHeroType(long type)
		{
			foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
			{
				if (Num(pair.Value["type"]) == type && Num(pair.Value["status"]) != 0)
				{
					return true;
				}
			}
			return false;
		}

		// Status: 0 locked, 1 idle, 2 marching, 3 asleep (till sleepEndTime), 4 exploring.
		private static long HeroStatusNow(JsonObject hero)
		{
			long status = Num(hero["status"]);
			if (status == 3 && Num(hero["sleepEndTime"]) <= Now())
			{
				hero["status"] = 1;
				status = 1;
			}
			return status;
		}

		// A locked hero's skills are all off; else the skill's condition decides.
		private bool SkillActive(JsonObject hero, JsonObject rule)
		{
			if (Num(hero["status"]) == 0)
			{
				return false;
			}
			long value = Num(rule["conditionValue"]);
			switch (Num(rule["conditionType"]))
			{
				case 1:
					return Num(hero["level"]) >= value;
				case 2:
					return Num(hero["elevate"]) >= value;
				case 3:
					return OwnsHeroType(value);
			}
			return true;
		}

		private JsonArray SkillsJson(JsonObject hero, string kind)
		{
			JsonArray list = new JsonArray();
			JsonObject levels = Need(hero, "skills");
			JsonObject upRule = Obj(heroRules, "skillLevelUp");
			foreach (JsonNode node in (JsonArray)HeroType(hero)[kind])
			{
				JsonObject rule = (JsonObject)node;
				long type = Num(hero["type"]) * 100 + Num(rule["index"]);
				long level = Math.Max(1, Num(levels[type.ToString()]));
				JsonObject skill = new JsonObject();
				skill["type"] = type;
				skill["level"] = level;
				skill["maxLevel"] = Num(rule["maxLevel"]);
				skill["actived"] = SkillActive(hero, rule) ? 1 : 0;
				skill["conditionType"] = Num(rule["conditionType"]);
				skill["conditionValue"] = Num(rule["conditionValue"]);
				skill["affectLevel"] = Num(rule["affectLevel"]);
				skill["affectAttack"] = Num(rule["affectAttack"]);
				skill["affectHealth"] = Num(rule["affectHealth"]);
				skill["affectLoad"] = Num(rule["affectLoad"]);
				skill["property"] = Num(rule["property"]);
				skill["value"] = Num(rule["base"]) + Num(rule["perLevel"]) * (level - 1);
				skill["nextValue"] = Num(rule["base"]) + Num(rule["perLevel"]) * level;
				JsonArray req = new JsonArray();
				req.Add(new JsonObject { ["type"] = 1, ["id"] = Num(upRule["itemId"]), ["num"] = Num(upRule["itemsPerLevel"]) * level });
				req.Add(new JsonObject { ["type"] = 2, ["num"] = Num(upRule["heroLevelsPerLevel"]) * level });
				skill["levelUpReq"] = req;
				list.Add(skill);
			}
			return list;
		}

		// A hero as heroHouse.php and the hero actions answer it.
		private JsonObject HeroJson(JsonObject hero)
		{
			JsonObject type = HeroType(hero);
			long level = Num(hero["level"]);
			JsonObject row = HeroLevelRow(hero, level);
			long attack = Num(row?["ATTACK"]);
			long health = Num(row?["LIFE"]);
			long load = Num(row?["TROOP_NUM"]);
			JsonObject h = new JsonObject();
			h["heroId"] = Num(hero["heroId"]);
			h["type"] = Num(hero["type"]);
			h["name"] = (string)Obj(heroBasics, Num(hero["type"]).ToString())?["NAME"];
			h["legend"] = (string)type["legend"];
			h["unlockDesc"] = (string)type["unlockDesc"];
			h["level"] = level;
			h["status"] = HeroStatusNow(hero);
			h["cityId"] = Num(hero["cityId"]);
			h["slot"] = Num(hero["slot"]);
			h["attack"] = attack;
			h["health"] = health;
			h["load"] = load;
			h["might"] = 20 * (attack + health + load);
			h["sleepEndTime"] = Num(hero["sleepEndTime"]);
			h["totalSleepTime"] = Num(hero["totalSleepTime"]);
			h["elevate"] = Num(hero["elevate"]);
			h["renown"] = Num(hero["renown"]);
			h["explored"] = Num(hero["explored"]);
			h["maxExplore"] = Num(type["maxExplore"]);
			JsonArray renown = new JsonArray();
			JsonArray steps = HeroElevates(hero);
			long top = Num(steps[steps.Count - 1]["maxLevel"]);
			for (long l = 0; l <= top; l++)
			{
				renown.Add(RenownOfLevel(hero, l));
			}
			h["renownOfLevel"] = renown;
			h["elevates"] = steps.DeepClone();
			h["skills"] = SkillsJson(hero, "skills");
			h["fates"] = SkillsJson(hero, "fates");
			return h;
		}

		private string HeroAnswer(JsonObject hero)
		{
			JsonObject answer = new JsonObject();
			answer["hero"] = HeroJson(hero);
			return Ok(answer);
		}

		// heroHouse.php (cid): the heroes, and the places of each city with the hero that holds each.
		private string Php_heroHouse(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject answer = new JsonObject();
			JsonArray heroes = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
			{
				heroes.Add(HeroJson((JsonObject)pair.Value));
			}
			answer["heroes"] = heroes;
			JsonObject slots = new JsonObject();
			foreach (JsonNode cityNode in (JsonArray)seed["cities"])
			{
				long cityId = Num(cityNode[0]);
				JsonArray list = new JsonArray();
				JsonArray unlock = (JsonArray)heroRules["slotUnlockLevels"];
				for (int i = 0; i < unlock.Count; i++)
				{
					long heroId = 0;
					foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
					{
						if (Num(pair.Value["cityId"]) == cityId && Num(pair.Value["slot"]) == i)
						{
							heroId = Num(pair.Value["heroId"]);
						}
					}
					list.Add(new JsonObject { ["index"] = i, ["locked"] = PlayerLevel(seed) < Num(unlock[i]) ? 1 : 0, ["unlockLevel"] = Num(unlock[i]), ["heroId"] = heroId });
				}
				slots["city" + cityId] = list;
			}
			answer["slots"] = slots;
			return Ok(answer);
		}

		// heroAssign.php (heroId, cid, slot): an unlocked hero serving no city takes an open, empty place.
		private string Php_heroAssign(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject hero = HeroState(form);
			int cid = CityIdOf(form);
			int slot = IntField(form, "slot");
			JsonArray unlock = (JsonArray)heroRules["slotUnlockLevels"];
			if (hero == null || HeroStatusNow(hero) == 0)
			{
				return Error("No such hero.", 4001);
			}
			if (Num(hero["cityId"]) != 0)
			{
				return Error("The hero already serves a city.", 4002);
			}
			if (slot < 0 || slot >= unlock.Count || PlayerLevel(seed) < Num(unlock[slot]))
			{
				return Error("This place of the hero house is locked.", 4004);
			}
			foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
			{
				if (Num(pair.Value["cityId"]) == cid && Num(pair.Value["slot"]) == slot)
				{
					return Error("This place of the hero house is taken.", 4005);
				}
			}
			hero["cityId"] = cid;
			hero["slot"] = slot;
			return HeroAnswer(hero);
		}

		// heroAdd.php (itemId, cid): a hero chest (data/heroes.json "heroChests": item id -> hero type)
		// is used up and its hero, locked until now, is met: it waits for a place.
		private string Php_heroAdd(Dictionary<string, string> form)
		{
			LoadHeroRules();
			int itemId = IntField(form, "itemId");
			JsonNode type = Obj(heroRules, "heroChests")?[itemId.ToString()];
			if (type == null)
			{
				return Error("This item brings no hero.", 4030);
			}
			JsonObject hero = null;
			foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
			{
				if (Num(pair.Value["type"]) == Num(type))
				{
					hero = (JsonObject)pair.Value;
				}
			}
			if (hero == null || HeroStatusNow(hero) != 0)
			{
				return Error("You have met this hero already.", 4031);
			}
			if (!UseItem(itemId))
			{
				return Error("You have no such item.", 4032);
			}
			hero["status"] = 1;
			return HeroAnswer(hero);
		}

		// heroUnassign.php (heroId, cid): an idle hero leaves its place.
		private string Php_heroUnassign(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject hero = HeroState(form);
			if (hero == null || Num(hero["cityId"]) == 0)
			{
				return Error("The hero serves no city.", 4006);
			}
			if (HeroStatusNow(hero) != 1)
			{
				return Error("Only an idle hero can leave the hero house.", 4007);
			}
			hero["cityId"] = 0;
			hero["slot"] = 0;
			return HeroAnswer(hero);
		}

		// heroBoost.php (heroId, itemId, count): renown items add their renown (up to the end of the
		// highest level of the hero's elevation) and the level follows; a level-up item adds a level.
		private string Php_heroBoost(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject hero = HeroState(form);
			int itemId = IntField(form, "itemId");
			int count = Math.Max(1, IntField(form, "count"));
			if (hero == null || HeroStatusNow(hero) == 0)
			{
				return Error("No such hero.", 4001);
			}
			JsonObject items = Need(seed, "items");
			if (Num(items["i" + itemId]) < count)
			{
				return Error("You do not have enough of this item.", 26);
			}
			long level = Num(hero["level"]);
			long maxLevel = HeroMaxLevel(hero);
			if (level >= maxLevel)
			{
				return Error("The hero has reached the highest level of its elevation.", 4008);
			}
			long cap = RenownOfLevel(hero, maxLevel - 1);
			long renown = Num(hero["renown"]);
			bool levelUpItem = false;
			foreach (JsonNode id in (JsonArray)heroRules["levelUpItems"])
			{
				levelUpItem = levelUpItem || Num(id) == itemId;
			}
			if (levelUpItem)
			{
				level = Math.Min(maxLevel, level + count);
				renown = Math.Max(renown, RenownOfLevel(hero, level - 1));
			}
			else
			{
				JsonNode index = Obj(heroRules, "renownItems")[itemId.ToString()];
				if (index == null)
				{
					return Error("This item gives no renown.", 4009);
				}
				renown = Math.Min(cap, renown + count * long.Parse(renownValues[Num(index)]));
				while (level < maxLevel && renown >= RenownOfLevel(hero, level))
				{
					level++;
				}
			}
			items["i" + itemId] = Num(items["i" + itemId]) - count;
			hero["renown"] = renown;
			hero["level"] = level;
			return HeroAnswer(hero);
		}

		// heroElevate.php (heroId): at the highest level of its elevation a hero takes the next one,
		// for the items that elevation asks.
		private string Php_heroElevate(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject hero = HeroState(form);
			if (hero == null || HeroStatusNow(hero) == 0)
			{
				return Error("No such hero.", 4001);
			}
			JsonArray steps = HeroElevates(hero);
			long next = Num(hero["elevate"]) + 1;
			if (next >= steps.Count)
			{
				return Error("The hero has no further elevation.", 4010);
			}
			if (Num(hero["level"]) < HeroMaxLevel(hero))
			{
				return Error("The hero must first reach the highest level of its elevation.", 4011);
			}
			JsonObject items = Need(seed, "items");
			JsonArray need = (JsonArray)steps[(int)next]["items"];
			foreach (JsonNode item in need)
			{
				if (Num(items["i" + Num(item["id"])]) < Num(item["num"]))
				{
					return Error("You do not have the items this elevation asks for.", 4012);
				}
			}
			foreach (JsonNode item in need)
			{
				string key = "i" + Num(item["id"]);
				items[key] = Num(items[key]) - Num(item["num"]);
			}
			hero["elevate"] = next;
			return HeroAnswer(hero);
		}

		// heroSkillLevelUp.php (heroId, skillType): a skill or fate goes up a level when the hero's
		// elevation allows it, for the skill books and hero level its next level asks.
		private string Php_heroSkillLevelUp(Dictionary<string, string> form)
		{
			LoadHeroRules();
			JsonObject hero = HeroState(form);
			int skillType = IntField(form, "skillType");
			if (hero == null || HeroStatusNow(hero) == 0)
			{
				return Error("No such hero.", 4001);
			}
			JsonObject rule = null;
			foreach (string kind in new string[] { "skills", "fates" })
			{
				foreach (JsonNode node in (JsonArray)HeroType(hero)[kind])
				{
					if (Num(hero["type"]) * 100 + Num(node["index"]) == skillType)
					{
						rule = (JsonObject)node;
					}
				}
			}
			if (rule == null)
			{
				return Error("The hero has no such skill.", 4013);
			}
			JsonObject levels = Need(hero, "skills");
			long level = Math.Max(1, Num(levels[skillType.ToString()]));
			if (level >= Num(rule["maxLevel"]) || level >= HeroMaxSkillLevel(hero))
			{
				return Error("The skill has reached its highest level.", 4014);
			}
			JsonObject upRule = Obj(heroRules, "skillLevelUp");
			string book = "i" + Num(upRule["itemId"]);
			long books = Num(upRule["itemsPerLevel"]) * level;
			JsonObject items = Need(seed, "items");
			if (Num(items[book]) < books || Num(hero["level"]) < Num(upRule["heroLevelsPerLevel"]) * level)
			{
				return Error("The skill's next level asks for more.", 4015);
			}
			items[book] = Num(items[book]) - books;
			levels[skillType.ToString()] = level + 1;
			return HeroAnswer(hero);
		}
	}
}
