// Part of the game-server stand-in: the barracks' requests besides training (see Server.cs).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// dismissUnits.php: cid, type (unit type), quant. The troops leave the city and the player's
		// might falls by theirs, as Barracks.dismissDo does on its side.
		private string Php_dismissUnits(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int type = IntField(form, "type");
			long quant = IntField(form, "quant");
			JsonObject units = Obj(Obj(seed, "units"), "city" + cid);
			if (units == null || quant <= 0 || Num(units["unt" + type]) < quant)
			{
				return Error("You do not have that many troops.", 100);
			}
			units["unt" + type] = Num(units["unt" + type]) - quant;
			JsonObject player = (JsonObject)seed["player"];
			JsonObject troop = Obj(Table("troop"), type.ToString());
			player["might"] = Num(player["might"]) - (troop == null ? 0 : Num(troop["MIGHT"]) * quant);
			return Ok(new JsonObject());
		}

		// The wall's room left for defences of the troop's tier, as Walls.trainMax counts it: the
		// wall level's effect 6_<tier> less the space (attr5 each) of the defences built and training.
		private long WallSpaceLeft(int cid, JsonObject troop)
		{
			long tier = Num(troop["TIER"]);
			JsonObject city = Obj(Obj(seed, "buildings"), "city" + cid);
			long level = 0;
			foreach (KeyValuePair<string, JsonNode> pos in city)
			{
				JsonArray building = (JsonArray)pos.Value;
				if (Num(building[0]) == 19)
				{
					level = Math.Max(level, Num(building[1]));
				}
			}
			JsonObject effect = Obj(Obj(Obj(Table("building"), "b19"), "l" + level), "effect");
			long space = effect == null ? 0 : Num(effect["6_" + Math.Min(3, Math.Max(1, tier))]);
			long now = Now();
			foreach (KeyValuePair<string, JsonNode> fort in Need(Need(seed, "fortifications"), "city" + cid))
			{
				space -= SpaceOf(fort.Key.Substring(4), tier) * Num(fort.Value);
			}
			foreach (KeyValuePair<string, JsonNode> slot in Need(Need(seed, "fortify_queue"), "c" + cid))
			{
				JsonObject s = (JsonObject)slot.Value;
				if (Num(s["eta"]) > now)
				{
					space -= SpaceOf(Num(s["type"]).ToString(), tier) * Num(s["quant"]);
				}
			}
			return space;
		}

		// The wall space one defence of that type takes when it is of the tier (else 0).
		private long SpaceOf(string type, long tier)
		{
			JsonObject fort = Obj(Table("troop"), type);
			if (fort == null || Num(fort["TIER"]) != tier)
			{
				return 0;
			}
			return Math.Max(1, Num(fort["attr5"]));
		}
	}
}
