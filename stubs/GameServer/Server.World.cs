// Stand-in for the game server: the world map's bookmarks (tileBookmark.php), kept for the player
// in memory from the tiles the player bookmarked; the teleport items (relocate.php: the city moves
// to an empty wild tile) and the peace doves (doveOut.php: a truce of the item's hours, data.json's
// itemlist truceHours).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// bookmark id -> { bookmarkId, tileId, xCoord, yCoord, name, isFavorite, isFriendly, isHostile }
		private readonly JsonObject bookmarks = new JsonObject();
		private int nextBookmarkId = 1;

		// tileBookmark.php: requestType GET_BOOKMARK_INFO -> bookmarkInfo; BOOKMARK_LOCATION: tileId,
		// bookmarkName, type (favorite, friendly, hostile flags a tile; lists of the same length for
		// several tiles) -> bid (a tile already bookmarked has its name and flags changed);
		// REMOVE_BOOKMARK: bookmarkId (a list) -> the bookmarks are gone.
		private string Php_tileBookmark(Dictionary<string, string> form)
		{
			string request = Field(form, "requestType");
			JsonObject answer = new JsonObject();
			if (request == "GET_BOOKMARK_INFO")
			{
				answer["bookmarkInfo"] = bookmarks.DeepClone();
				return Ok(answer);
			}
			if (request == "REMOVE_BOOKMARK")
			{
				foreach (int id in Ids(Field(form, "bookmarkId")))
				{
					bookmarks.Remove("b" + id);
				}
				return Ok(answer);
			}
			if (request != "BOOKMARK_LOCATION")
			{
				return Error("Unknown bookmark request.", 501);
			}
			string[] tiles = Field(form, "tileId").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			string[] names = Field(form, "bookmarkName").Split(',');
			string[] flags = Field(form, "type").Split(',');
			int size = MapSize();
			int bid = 0;
			for (int i = 0; i < tiles.Length; i++)
			{
				int tileId;
				if (!int.TryParse(tiles[i], out tileId) || tileId < 1 || tileId > size * size)
				{
					return Error("There is no such tile.", 502);
				}
				JsonObject mark = null;
				foreach (KeyValuePair<string, JsonNode> b in bookmarks)
				{
					if ((string)b.Value["tileId"] == tileId.ToString())
					{
						mark = (JsonObject)b.Value;
					}
				}
				if (mark == null)
				{
					mark = new JsonObject();
					mark["bookmarkId"] = nextBookmarkId++;
					mark["tileId"] = tileId.ToString();
					mark["xCoord"] = ((tileId - 1) % size + 1).ToString();
					mark["yCoord"] = ((tileId - 1) / size + 1).ToString();
					bookmarks["b" + Num(mark["bookmarkId"])] = mark;
				}
				mark["name"] = i < names.Length ? names[i] : "";
				mark["isFavorite"] = 3 * i < flags.Length && flags[3 * i] == "1" ? "1" : "0";
				mark["isFriendly"] = 3 * i + 1 < flags.Length && flags[3 * i + 1] == "1" ? "1" : "0";
				mark["isHostile"] = 3 * i + 2 < flags.Length && flags[3 * i + 2] == "1" ? "1" : "0";
				bid = (int)Num(mark["bookmarkId"]);
			}
			answer["bid"] = bid;
			return Ok(answer);
		}
	
		// Takes one of the player's item iid; false when the player has none.
		private bool TakeItem(int iid)
		{
			JsonObject items = Need(seed, "items");
			long have = Num(items["i" + iid]);
			if (have <= 0)
			{
				return false;
			}
			items["i" + iid] = have - 1;
			return true;
		}

		// relocate.php: iid (a teleport: 912, 915, 916 to xcoord, ycoord; 911 to a random tile of
		// province pid), cid. The target must be an empty wild tile on the map, no march of the city
		// out. Answer: x, y, itemNum (what is left of the item).
		private string Php_relocate(Dictionary<string, string> form)
		{
			int iid = IntField(form, "iid");
			int cid = CityIdOf(form);
			int size = MapSize();
			int x = IntField(form, "xcoord");
			int y = IntField(form, "ycoord");
			if (iid != 911 && iid != 912 && iid != 915 && iid != 916)
			{
				return Error("That item does not teleport a city.", 601);
			}
			if (iid == 911)
			{
				// the province's tiles: a band of the map a province (provinceNames)
				int pid = Math.Max(1, IntField(form, "pid"));
				Random random = new Random();
				x = random.Next(1, size + 1);
				y = Math.Min(size, (pid - 1) * 50 + random.Next(1, 51));
			}
			if (x < 1 || y < 1 || x > size || y > size)
			{
				return Error("Those coordinates are off the map.", 103);
			}
			JsonObject tile = TileAt(x, y);
			if (Num(tile["tileUserId"]) != 0 || Num(tile["tileType"]) >= 50 && Num(tile["tileType"]) != 50)
			{
				return Error("That tile is taken. Choose an empty wild tile.", 602);
			}
			foreach (KeyValuePair<string, JsonNode> m in Need(Need(seed, "outgoing_marches"), "c" + cid))
			{
				if (Num(m.Value["marchStatus"]) != 0)
				{
					return Error("Your troops must be home before the city can move.", 603);
				}
			}
			if (iid != 916 && !TakeItem(iid))
			{
				return Error("You have no such item.", 604);
			}
			foreach (JsonNode c in (JsonArray)seed["cities"])
			{
				JsonArray city = (JsonArray)c;
				if (Num(city[0]) == cid)
				{
					city[2] = x;
					city[3] = y;
				}
			}
			JsonObject answer = new JsonObject();
			answer["x"] = x;
			answer["y"] = y;
			answer["itemNum"] = Num(Need(seed, "items")["i" + iid]);
			return Ok(answer);
		}

		// doveOut.php: iid (a peace dove, 901-905) -> truceExpireUnixTime: the truce runs the item's
		// hours from now (or from the end of a truce still running).
		private string Php_doveOut(Dictionary<string, string> form)
		{
			int iid = IntField(form, "iid");
			JsonNode item = GameData("itemlist")["i" + iid];
			long hours = item != null ? Num(item["truceHours"]) : 0;
			if (hours <= 0)
			{
				return Error("That item is not a peace dove.", 605);
			}
			if (!TakeItem(iid))
			{
				return Error("You have no such item.", 604);
			}
			JsonObject player = (JsonObject)seed["player"];
			long from = Math.Max(Now(), Num(player["truceExpireUnixTime"]));
			player["truceExpireUnixTime"] = from + hours * 3600;
			// a truce: the player is at peace (war status 3) until it ends
			player["warStatus"] = 3;
			JsonObject answer = new JsonObject();
			answer["truceExpireUnixTime"] = Num(player["truceExpireUnixTime"]);
			return Ok(answer);
		}
	}
}
