// The knights' experience items of the game-server stand-in (the knight screens' "Experience" list,
// GenExpBoostMenu): an item (data/knightExp.json "expItems": item id -> experience) adds experience
// to a knight of the seed (knights.city<cid>.knt<kid>), whose level follows the client's rule
// (General.calcExpLvl): level L takes 20 * L experience, so level L starts at 10 * L * (L - 1);
// a knight never goes down a level.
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
	}
}
