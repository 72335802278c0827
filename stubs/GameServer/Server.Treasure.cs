// Stand-in for the game server: treasure chests and stakes (the storehouse's Treasure tab). A chest
// holds what the game data's chestlist lists; its first item is the chest's treasure. A stake (an
// item of data/treasure.json's "stakes") put on a chest adds its "num" more of that treasure.
// treasureCrest.php: chestId, itemId (the stake ids the client offers, comma separated) ->
// {crestMap: {"0": {itemId}, "<stake>": {itemId, num}}}.
// treasureChest.php: chestId, itemId (the stake used, 0 for none), marchId, cityId -> {items: [{itemId,
// count}]}: takes the chest and the stake from the player's items and gives what came out.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private string Php_treasureCrest(Dictionary<string, string> form)
		{
			string treasure = ChestTreasure(IntField(form, "chestId"));
			if (treasure == null)
			{
				return Error("This item is not a chest.", 100);
			}
			JsonObject stakes = (JsonObject)((JsonObject)ReadData("treasure.json"))["stakes"];
			JsonObject crests = new JsonObject();
			crests["0"] = new JsonObject { ["itemId"] = Num(treasure.Substring(1)) };
			foreach (string id in Field(form, "itemId").Split(','))
			{
				JsonObject stake = Obj(stakes, id.Trim());
				if (stake != null)
				{
					crests[id.Trim()] = new JsonObject { ["itemId"] = Num(treasure.Substring(1)), ["num"] = Num(stake["num"]) };
				}
			}
			JsonObject answer = new JsonObject();
			answer["crestMap"] = crests;
			return Ok(answer);
		}

		private string Php_treasureChest(Dictionary<string, string> form)
		{
			int chestId = IntField(form, "chestId");
			int stakeId = IntField(form, "itemId");
			JsonObject owned = Need(seed, "items");
			string treasure = ChestTreasure(chestId);
			if (treasure == null || Num(owned["i" + chestId]) < 1)
			{
				return Error("You do not have this chest.", 100);
			}
			JsonObject stake = null;
			if (stakeId != 0)
			{
				stake = Obj((JsonObject)((JsonObject)ReadData("treasure.json"))["stakes"], stakeId.ToString());
				if (stake == null || Num(owned["i" + stakeId]) < 1)
				{
					return Error("You do not have this stake.", 100);
				}
				owned["i" + stakeId] = Num(owned["i" + stakeId]) - 1;
			}
			owned["i" + chestId] = Num(owned["i" + chestId]) - 1;
			JsonArray items = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> pair in Obj(GameData("chestlist"), "i" + chestId))
			{
				long count = Num(pair.Value);
				if (pair.Key == treasure && stake != null)
				{
					count += Num(stake["num"]);
				}
				owned[pair.Key] = Num(owned[pair.Key]) + count;
				items.Add(new JsonObject { ["itemId"] = Num(pair.Key.Substring(1)), ["count"] = count });
			}
			JsonObject answer = new JsonObject();
			answer["items"] = items;
			return Ok(answer);
		}

		// The first item ("i<id>") that the chest holds, or null when the item is no chest.
		private string ChestTreasure(int chestId)
		{
			JsonObject contents = Obj(GameData("chestlist"), "i" + chestId);
			if (contents == null)
			{
				return null;
			}
			foreach (KeyValuePair<string, JsonNode> pair in contents)
			{
				return pair.Key;
			}
			return null;
		}
	}
}
