// Stand-in for the game server: the gear (the knights' equipment). The pieces the player owns are the
// seed's gearArms { <uniqId>: gear record { uniqId, gearId, starLevel, tierLevel, skillLevel, exp,
// toExp, knightId, locked, status, skills { a<i>: { id, position, stone } } } }; the gear types are the
// game data gds/gear.json, the strengthening levels gds/gearLevelUp.json. Each request changes the
// pieces in the seed, which is where the client reads them again (knightGears.php).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject gearData;
		private JsonObject gearLevelUpData;
		private readonly Random gearRandom = new Random();

		private JsonObject GearType(long gearId)
		{
			if (gearData == null)
			{
				gearData = (JsonObject)ReadData(Path.Combine("gds", "gear.json"));
			}
			return gearData[gearId.ToString()] as JsonObject;
		}

		private JsonObject GearArms()
		{
			return Need(seed, "gearArms");
		}

		private JsonObject GearArm(int uniqId)
		{
			return GearArms()[uniqId.ToString()] as JsonObject;
		}

		// knightGears.php: every piece the player owns, arms { <uniqId>: gear record }.
		private string Php_knightGears(Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			answer["arms"] = GearArms().DeepClone();
			return Ok(answer);
		}

		// changeGearRemark.php (gearId, remark): the piece's name (empty: its gear type's name again), at
		// most the seed's maxPlayerNameCharactor letters.
		private string Php_changeGearRemark(Dictionary<string, string> form)
		{
			JsonObject arm = GearArm(IntField(form, "gearId"));
			string remark = Field(form, "remark").Trim();
			if (arm == null)
			{
				return Error("No such gear.", 3120);
			}
			if (remark.Length > Num(Obj(seed, "serverSetting")?["maxPlayerNameCharactor"]))
			{
				return Error("The name is too long.", 4107);
			}
			arm["remark"] = remark;
			JsonObject answer = new JsonObject();
			answer["newRemark"] = remark;
			return Ok(answer);
		}

		// knightGearSave.php: knight, p1..p6 (the uniqId worn in each slot, 0 for none). The knight
		// wears those pieces; what it wore besides goes back to the depot, and a piece another knight
		// wore leaves that knight.
		private string Php_knightGearSave(Dictionary<string, string> form)
		{
			int knightId = IntField(form, "knight");
			if (knightId == 0)
			{
				return Error("No knight.", 3121);
			}
			List<int> worn = new List<int>();
			for (int slot = 1; slot <= 6; slot++)
			{
				int uniqId = IntField(form, "p" + slot);
				if (uniqId == 0)
				{
					continue;
				}
				if (GearArm(uniqId) == null)
				{
					return Error("No such gear: " + uniqId, 3121);
				}
				worn.Add(uniqId);
			}
			foreach (KeyValuePair<string, JsonNode> kv in GearArms())
			{
				JsonObject arm = (JsonObject)kv.Value;
				int uniqId = (int)Num(arm["uniqId"]);
				if (worn.Contains(uniqId))
				{
					arm["knightId"] = knightId;
				}
				else if (Num(arm["knightId"]) == knightId)
				{
					arm["knightId"] = 0;
				}
			}
			return Ok(new JsonObject());
		}

		// knightGearLock.php: uniqId, lock (1/0). A locked piece cannot be fed to another.
		private string Php_knightGearLock(Dictionary<string, string> form)
		{
			JsonObject arm = GearArm(IntField(form, "uniqId"));
			if (arm == null)
			{
				return Error("No such gear.", 3122);
			}
			arm["locked"] = IntField(form, "lock") == 1 ? 1 : 0;
			JsonObject answer = new JsonObject();
			answer["uniqId"] = IntField(form, "uniqId");
			answer["locked"] = Num(arm["locked"]);
			return Ok(answer);
		}

		// knightGearUnlockSkill.php: uniqId, uniqIdList (the pieces fed to it, comma separated). The
		// pieces fed go away and give the piece their toExp; its star level becomes the highest whose
		// experience (gear type's exp { s<star> }) it has reached, up to its number of skills (each
		// star level opens one skill slot). Answers uniqId, currentExp, currentLevel, toExp.
		private string Php_knightGearUnlockSkill(Dictionary<string, string> form)
		{
			int uniqId = IntField(form, "uniqId");
			JsonObject arm = GearArm(uniqId);
			if (arm == null)
			{
				return Error("No such gear.", 3123);
			}
			long exp = Num(arm["exp"]);
			foreach (string part in Field(form, "uniqIdList").Split(','))
			{
				int fedId;
				if (!int.TryParse(part, out fedId) || fedId == uniqId)
				{
					continue;
				}
				JsonObject fed = GearArm(fedId);
				if (fed == null || Num(fed["locked"]) != 0 || Num(fed["knightId"]) != 0)
				{
					return Error("That gear cannot be fed.", 3124);
				}
				exp += Num(fed["toExp"]);
				GearArms().Remove(fedId.ToString());
			}
			JsonObject type = GearType(Num(arm["gearId"]));
			JsonObject exps = type == null ? null : type["exp"] as JsonObject;
			JsonObject skills = arm["skills"] as JsonObject;
			int maxStar = skills == null ? 0 : skills.Count;
			long star = Num(arm["starLevel"]);
			while (exps != null && star < maxStar && exps["s" + (star + 1)] != null && exp >= Num(exps["s" + (star + 1)]))
			{
				star++;
			}
			arm["exp"] = exp;
			arm["starLevel"] = star;
			JsonObject answer = new JsonObject();
			answer["uniqId"] = uniqId;
			answer["currentExp"] = exp;
			answer["currentLevel"] = star;
			answer["toExp"] = Num(arm["toExp"]);
			return Ok(answer);
		}

		// knightGearMount.php: uniqId, slot_<i> (the gem stone set into skill slot i; a slot not sent has
		// none). The stones set in come out of the player's items, the stones taken out go back.
		private string Php_knightGearMount(Dictionary<string, string> form)
		{
			JsonObject arm = GearArm(IntField(form, "uniqId"));
			JsonObject skills = arm == null ? null : arm["skills"] as JsonObject;
			if (skills == null)
			{
				return Error("No such gear.", 3125);
			}
			JsonObject items = Need(seed, "items");
			long star = Num(arm["starLevel"]);
			for (int i = 0; skills["a" + i] != null; i++)
			{
				JsonObject skill = (JsonObject)skills["a" + i];
				long stone = IntField(form, "slot_" + i);
				long old = Num(skill["stone"]);
				if (stone == old)
				{
					continue;
				}
				if (stone != 0 && i >= star)
				{
					return Error("That skill slot is not open yet.", 3126);
				}
				if (stone != 0 && Num(items["i" + stone]) <= 0)
				{
					return Error("You have no such stone.", 3127);
				}
				if (old != 0)
				{
					items["i" + old] = Num(items["i" + old]) + 1;
				}
				if (stone != 0)
				{
					items["i" + stone] = Num(items["i" + stone]) - 1;
				}
				skill["stone"] = stone;
			}
			return Ok(new JsonObject());
		}

		// gearStrengthen.php: uniqId, hammerItemId, costHammerCnt, costItemId, costItemCnt, gems. Raises
		// the piece's skill level by one with the level's chance (gearLevelUp ShowRate, or the hammer's
		// rate, in 1/10000), paying the hammers, the level's material (BaseItem) and the gems whether or
		// not it takes.
		// Answers currentLevel and what was paid.
		private string Php_gearStrengthen(Dictionary<string, string> form)
		{
			int uniqId = IntField(form, "uniqId");
			JsonObject arm = GearArm(uniqId);
			if (arm == null)
			{
				return Error("No such gear.", 3128);
			}
			if (gearLevelUpData == null)
			{
				gearLevelUpData = (JsonObject)ReadData(Path.Combine("gds", "gearLevelUp.json"));
			}
			JsonObject levels = gearLevelUpData[Num(arm["gearId"]).ToString()] as JsonObject;
			long level = Num(arm["skillLevel"]);
			JsonObject next = levels == null || levels["levels"] == null ? null : levels["levels"]["l" + (level + 1)] as JsonObject;
			if (next == null || level >= Num(levels["maxLevel"]))
			{
				return Error("The gear is at its top level.", 3129);
			}
			JsonObject items = Need(seed, "items");
			int hammer = IntField(form, "hammerItemId");
			int hammers = IntField(form, "costHammerCnt");
			int costItem = IntField(form, "costItemId");
			int costCount = IntField(form, "costItemCnt");
			int gems = IntField(form, "gems");
			if (hammer > 0 && hammers > 0 && Num(items["i" + hammer]) < hammers)
			{
				return Error("Not enough hammers.", 3130);
			}
			if (costItem > 0 && costCount > 0 && Num(items["i" + costItem]) < costCount)
			{
				return Error("Not enough items.", 3131);
			}
			// the level's material (BaseItem, BaseItemCount): brought, or its shortage paid in gems
			long material = Num(next["BaseItem"]);
			if (material > 0 && gems <= 0 && (costItem != material || costCount < Num(next["BaseItemCount"])))
			{
				return Error("Not enough materials.", 3131);
			}
			JsonObject player = (JsonObject)seed["player"];
			if (gems > 0 && Num(player["gems"]) < gems)
			{
				return Error("Not enough gems.", 3132);
			}
			if (hammer > 0 && hammers > 0)
			{
				items["i" + hammer] = Num(items["i" + hammer]) - hammers;
			}
			if (costItem > 0 && costCount > 0)
			{
				items["i" + costItem] = Num(items["i" + costItem]) - costCount;
			}
			if (gems > 0)
			{
				player["gems"] = Num(player["gems"]) - gems;
			}
			long rate = Num(next["ShowRate"]);
			JsonObject itemRates = next["itemRates"] as JsonObject;
			if (hammer > 0 && itemRates != null && itemRates["i" + hammer] != null)
			{
				rate = Num(itemRates["i" + hammer]);
			}
			if (gearRandom.Next(10000) < rate)
			{
				level++;
				arm["skillLevel"] = level;
			}
			JsonObject answer = new JsonObject();
			answer["uniqId"] = uniqId;
			answer["currentLevel"] = level;
			answer["costGems"] = gems;
			answer["hammerItemId"] = hammer;
			answer["costHammerCnt"] = hammers;
			answer["costItemId"] = costItem;
			answer["costItemCnt"] = costCount;
			return Ok(answer);
		}
	}
}
