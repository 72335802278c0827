// Stand-in for the game server: renaming the player (changename.php, with a Name Change, item 922)
// and a city (changeCityName.php, with a City Rename, item 923). A name is 3 to 15 characters and
// differs from the one it replaces; the item is taken and the seed keeps the new name (also as the
// displayName the leaderboards list).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// changename.php: iid, cid, displayname.
		private string Php_changename(Dictionary<string, string> form)
		{
			string name = Field(form, "displayname").Trim();
			JsonObject player = (JsonObject)seed["player"];
			if (name.Length < 3 || name.Length > 15)
			{
				return Error("That name is not allowed.", 100);
			}
			if (name == (string)player["name"])
			{
				return Error("That is your name already.", 100);
			}
			string error = TakeRenameItem(922);
			if (error != null)
			{
				return error;
			}
			player["name"] = name;
			// the name the boards and the other lords see
			player["displayName"] = name;
			JsonObject players = Obj(seed, "players");
			if (players != null && players["u" + Num(player["userId"])] is JsonObject)
			{
				players["u" + Num(player["userId"])]["n"] = name;
			}
			return Ok(new JsonObject());
		}

		// changeCityName.php: iid, cid, cityname.
		private string Php_changeCityName(Dictionary<string, string> form)
		{
			string name = Field(form, "cityname").Trim();
			int cid = CityIdOf(form);
			if (name.Length < 3 || name.Length > 15)
			{
				return Error("That name is not allowed.", 100);
			}
			JsonArray city = null;
			foreach (JsonNode node in (JsonArray)seed["cities"])
			{
				if (Num(node[0]) == cid)
				{
					city = (JsonArray)node;
				}
			}
			if (city == null)
			{
				return Error("No such city.", 100);
			}
			string error = TakeRenameItem(923);
			if (error != null)
			{
				return error;
			}
			city[1] = name;
			return Ok(new JsonObject());
		}

		// Takes one of the item; an error answer when the player has none.
		private string TakeRenameItem(int itemId)
		{
			JsonObject items = Need(seed, "items");
			if (Num(items["i" + itemId]) < 1)
			{
				return Error("You do not have the item.", 100);
			}
			items["i" + itemId] = Num(items["i" + itemId]) - 1;
			return null;
		}
	}
}
