// Stand-in for the game server: the world map's bookmarks (tileBookmark.php), kept for the player
// in memory from the tiles the player bookmarked.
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
	}
}
