// Stand-in for the game server: the chests. The chests' configuration (mystery, level and exchange
// chests: id, type, name, image, level, prices, the gear they may drop) is data/chests.json, with
// each mystery chest's prizes and their weights ("drops"); what an item chest or a level chest holds
// is the game data's chestlist ({i<item>: count}). Opening a chest takes it from the seed's items and
// puts in what it gives. Selling one (sellItem.php) gives the city the gold of chests.json's sellGold.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private readonly Random chestRandom = new Random();

		// mystryChest.php: the chests' configuration as MystryChest reads it: chests, order.
		private string Php_mystryChest(Dictionary<string, string> form)
		{
			JsonObject data = (JsonObject)ReadData("chests.json");
			JsonObject answer = new JsonObject();
			JsonArray chests = new JsonArray();
			foreach (JsonNode chest in (JsonArray)data["chests"])
			{
				JsonObject shown = (JsonObject)chest.DeepClone();
				shown.Remove("drops");
				chests.Add(shown);
			}
			answer["chests"] = chests;
			answer["order"] = data["order"].DeepClone();
			return Ok(answer);
		}

		// itemChest.php: iid, boxnum (chests opened, 1 when absent). A chest the player holds that
		// many of: a mystery chest gives one prize a chest drawn by the drops' weights, an item or
		// level chest what the chestlist lists; a level chest opens from its level on. Answers items
		// {i<item>: count} (what came out) and gearDrop.
		private string Php_itemChest(Dictionary<string, string> form)
		{
			int itemId = IntField(form, "iid");
			int boxes = Math.Max(1, IntField(form, "boxnum"));
			JsonObject owned = Need(seed, "items");
			string key = "i" + itemId;
			if (Num(owned[key]) < boxes)
			{
				return Error("You do not have this chest.", 100);
			}
			JsonObject chest = null;
			foreach (JsonNode node in (JsonArray)((JsonObject)ReadData("chests.json"))["chests"])
			{
				if (Num(node["ID"]) == itemId)
				{
					chest = (JsonObject)node;
				}
			}
			if (chest != null && (string)chest["type"] == "level" && Num(chest["level"]) > Num(((JsonObject)seed["player"])["title"]))
			{
				return Error("Your level is too low to open this chest.", 100);
			}
			JsonObject items = new JsonObject();
			if (chest != null && (string)chest["type"] == "mystery")
			{
				JsonArray drops = (JsonArray)chest["drops"];
				for (int b = 0; b < boxes; b++)
				{
					long total = 0;
					foreach (JsonNode drop in drops)
					{
						total += Num(drop["weight"]);
					}
					long pick = (long)(chestRandom.NextDouble() * total);
					foreach (JsonNode drop in drops)
					{
						pick -= Num(drop["weight"]);
						if (pick < 0)
						{
							string got = "i" + Num(drop["itemId"]);
							items[got] = Num(items[got]) + Num(drop["count"]);
							break;
						}
					}
				}
			}
			else
			{
				JsonObject contents = Obj(GameData("chestlist"), key);
				if (contents == null)
				{
					return Error("This item is not a chest.", 100);
				}
				foreach (KeyValuePair<string, JsonNode> pair in contents)
				{
					items[pair.Key] = Num(pair.Value) * boxes;
				}
			}
			owned[key] = Num(owned[key]) - boxes;
			foreach (KeyValuePair<string, JsonNode> pair in items)
			{
				owned[pair.Key] = Num(owned[pair.Key]) + Num(pair.Value);
			}
			JsonObject answer = new JsonObject();
			answer["items"] = items;
			answer["gearDrop"] = new JsonObject();
			return Ok(answer);
		}

		// sellItem.php: cid, iid, quant. Takes quant of the item from the player and gives the city
		// quant times the item's sellGold; answers quant, gold and the items left (count).
		private string Php_sellItem(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int itemId = IntField(form, "iid");
			int quant = IntField(form, "quant");
			JsonObject owned = Need(seed, "items");
			string key = "i" + itemId;
			long price = Num(Obj((JsonObject)ReadData("chests.json"), "sellGold")[key]);
			if (price <= 0)
			{
				return Error("This item cannot be sold.", 26);
			}
			if (quant < 1 || Num(owned[key]) < quant)
			{
				return Error("You do not have that many.", 100);
			}
			owned[key] = Num(owned[key]) - quant;
			JsonArray gold = (JsonArray)Obj(Obj(seed, "citystats"), "city" + cid)["gold"];
			gold[0] = Num(gold[0]) + price * quant;
			JsonObject answer = new JsonObject();
			answer["quant"] = quant;
			answer["gold"] = price * quant;
			answer["count"] = Num(owned[key]);
			return Ok(answer);
		}
	}
}
