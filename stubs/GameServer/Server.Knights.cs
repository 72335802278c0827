// The knights' experience items of the game-server stand-in (the knight screens' "Experience" list,
// GenExpBoostMenu): an item (data/knightExp.json "expItems": item id -> experience) adds experience
// to a knight of the seed (knights.city<cid>.knt<kid>), whose level follows the client's rule
// (General.calcExpLvl): level L takes 20 * L experience, so level L starts at 10 * L * (L - 1);
// a knight never goes down a level. The knights' posts (seed leaders.city<cid>: <job>KnightId by the
// client's General.POS_* 11..15) and their names (knightRemark; empty for the base name).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject knightExpRules;

		// experienceKnight.php (iid, cid, kid, g): uses one of the item, or pays its price g in gems
		// when the player holds none; answers the knight's experience and level.
		private string Php_experienceKnight(Dictionary<string, string> form)
		{
			if (knightExpRules == null)
			{
				knightExpRules = (JsonObject)ReadData("knightExp.json");
			}
			int itemId = IntField(form, "iid");
			int cid = CityIdOf(form);
			JsonObject knight = Obj(Obj(seed["knights"], "city" + cid), "knt" + IntField(form, "kid"));
			JsonNode exp = Obj(knightExpRules, "expItems")[itemId.ToString()];
			if (knight == null)
			{
				return Error("No such knight.", 4101);
			}
			if (exp == null)
			{
				return Error("This item gives no experience.", 4102);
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
			long experience = Num(knight["experience"]) + Num(exp);
			long level = System.Math.Max(1, Num(knight["knightLevel"]));
			while (10 * (level + 1) * level <= experience)
			{
				level++;
			}
			knight["experience"] = experience;
			knight["knightLevel"] = level;
			JsonObject answer = new JsonObject();
			answer["experience"] = experience;
			answer["newlevel"] = level;
			return Ok(answer);
		}
			private static readonly string[] KnightPosts = new string[] { "resourcefulnessKnightId", "politicsKnightId", "combatKnightId", "intelligenceKnightId", "defenseKnightId" };

		private JsonObject KnightOf(Dictionary<string, string> form)
		{
			return Obj(Obj(seed["knights"], "city" + CityIdOf(form)), "knt" + IntField(form, "kid"));
		}

		// assignknight.php (cid, kid, pos 11..15): the knight takes the post; one post a knight.
		private string Php_assignknight(Dictionary<string, string> form)
		{
			JsonObject knight = KnightOf(form);
			int pos = IntField(form, "pos");
			if (knight == null)
			{
				return Error("No such knight.", 4101);
			}
			if (pos < 11 || pos > 15)
			{
				return Error("No such post.", 4103);
			}
			JsonObject leaders = Need(Need(seed, "leaders"), "city" + CityIdOf(form));
			long kid = Num(knight["knightId"]);
			foreach (string post in KnightPosts)
			{
				if (Num(leaders[post]) == kid)
				{
					return Error("The knight already holds a post.", 4104);
				}
			}
			if (Num(knight["knightStatus"]) != 1)
			{
				return Error("The knight is away from the city.", 4105);
			}
			leaders[KnightPosts[pos - 11]] = kid;
			knight["knightEnergy"] = Math.Max(0, Num(knight["knightEnergy"]) - 1);
			return Ok(new JsonObject());
		}

		// unassignKnight.php (kid, cid): the knight leaves its post.
		private string Php_unassignKnight(Dictionary<string, string> form)
		{
			JsonObject leaders = Need(Need(seed, "leaders"), "city" + CityIdOf(form));
			long kid = IntField(form, "kid");
			bool held = false;
			foreach (string post in KnightPosts)
			{
				if (kid != 0 && Num(leaders[post]) == kid)
				{
					leaders[post] = 0;
					held = true;
				}
			}
			if (!held)
			{
				return Error("The knight holds no post.", 4106);
			}
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = new JsonObject();
			return Ok(answer);
		}

		// changeKnightRemark.php (kid, knightRemark): the knight's name (empty: its base name again),
		// at most the seed's maxPlayerNameCharactor letters.
		private string Php_changeKnightRemark(Dictionary<string, string> form)
		{
			string remark = Field(form, "knightRemark").Trim();
			JsonObject knight = null;
			foreach (KeyValuePair<string, JsonNode> city in (JsonObject)seed["knights"])
			{
				knight = knight ?? Obj(city.Value, "knt" + IntField(form, "kid"));
			}
			if (knight == null)
			{
				return Error("No such knight.", 4101);
			}
			if (remark.Length > Num(Obj(seed, "serverSetting")?["maxPlayerNameCharactor"]))
			{
				return Error("The name is too long.", 4107);
			}
			knight["knightRemark"] = remark;
			JsonObject answer = new JsonObject();
			answer["newKnightRemark"] = remark;
			answer["knightId"] = Num(knight["knightId"]);
			return Ok(answer);
		}
	}
}
