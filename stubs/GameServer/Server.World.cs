// Stand-in for the game server: the world map's bookmarks (tileBookmark.php), kept for the player
// in memory from the tiles the player bookmarked; the teleport items (relocate.php: the city moves
// to an empty wild tile) and the peace doves (doveOut.php: a truce of the item's hours, data.json's
// itemlist truceHours); the offer to extend the beginner's protection near its end (updateSeed.php's
// extendBeginnerProtection, a store package of data/payments.json; the --beginner option gives the
// player a protection in its last hours); the attacks on the player's city (data/map.json incoming: a city of the map
// sends its troops at the server's start; queue_atkinc tells the player as much as the watchtower's
// level shows; on arrival, at the city's tile then, the city's troops fight them and a report is
// written; one that arrives during a truce does not land and turns home); the war hall's
// rallies (getRallyList.php, getRallyDetail.php: the rallies of the player's alliance; a rally
// starts with the player's rally march, Server.Rally.cs).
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
			// an attack that has arrived lands before the city moves; one still coming finds it at
			// its new tile
			ResolveIncoming();
			foreach (JsonNode c in (JsonArray)seed["cities"])
			{
				JsonArray city = (JsonArray)c;
				if (Num(city[0]) == cid)
				{
					city[2] = x;
					city[3] = y;
				}
			}
			foreach (KeyValuePair<string, JsonNode> m in Need(seed, "queue_atkinc"))
			{
				if (m.Value["incoming"] != null && Num(m.Value["toCityId"]) == cid)
				{
					m.Value["toTileX"] = x;
					m.Value["toTileY"] = y;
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
			// an attack that has arrived lands before the truce starts
			ResolveIncoming();
			JsonObject player = (JsonObject)seed["player"];
			long from = Math.Max(Now(), Num(player["truceExpireUnixTime"]));
			player["truceExpireUnixTime"] = from + hours * 3600;
			// a truce: the player is at peace (war status 3) until it ends
			player["warStatus"] = 3;
			JsonObject answer = new JsonObject();
			answer["truceExpireUnixTime"] = Num(player["truceExpireUnixTime"]);
			return Ok(answer);
		}
	
		// Set before Start (--beginner): the player's beginner protection runs, its last 12 hours; it
		// lasts while the castle is under level 5 (the seed's castle is at level 4).
		public bool Beginner;
		// The offer to extend it is made once a sign-in (getSeed.php starts one).
		private bool protectionOffered;

		private void BeginnerSeed()
		{
			if (Beginner)
			{
				seed["player"]["beginnerProtectionExpireUnixTime"] = Now() + 12 * 3600;
				JsonArray castle = Need(Need(seed, "buildings"), "city" + CityIdOf(new Dictionary<string, string>()))["pos0"] as JsonArray;
				if (castle != null)
				{
					castle[1] = 4;
				}
			}
		}

		// The seconds left of the player's beginner protection (0: over). A castle at level 5 ends it.
		private long ProtectionLeft()
		{
			if (BuildingLevelOf(CityIdOf(new Dictionary<string, string>()), 0) >= 5)
			{
				seed["player"]["beginnerProtectionExpireUnixTime"] = 0;
			}
			return Math.Max(0, Num(seed["player"]["beginnerProtectionExpireUnixTime"]) - Now());
		}

		// getSeed.php: a new sign-in, which may get the offer again.
		private void ProtectionSignIn()
		{
			protectionOffered = false;
			ProtectionLeft();
		}

		// updateSeed.php: while the protection runs and ends within a package's offerHoursLeft (the
		// store's package with beginnerProtectionDays), the answer offers that package once a
		// sign-in (extendBeginnerProtection: Reason, Desc, ProductId, Discount, which BuyPeacePopMenu
		// shows) with the protection's end.
		private void ProtectionOffer(JsonObject answer)
		{
			long left = ProtectionLeft();
			if (protectionOffered || left <= 0)
			{
				return;
			}
			foreach (JsonNode package in PaymentPackages())
			{
				long days = Num(package["beginnerProtectionDays"]);
				if (days <= 0 || left > Num(package["offerHoursLeft"]) * 3600)
				{
					continue;
				}
				long hours = (left + 3599) / 3600;
				JsonObject offer = new JsonObject();
				offer["Reason"] = "Your beginner's protection ends in " + hours + (hours == 1 ? " hour" : " hours") + ". Extend it by " + days + " days and no one can attack your city.";
				offer["Desc"] = (string)package["bonusDescription"];
				offer["ProductId"] = (string)package["itunes_productid"];
				offer["Discount"] = (string)package["discount"];
				answer["extendBeginnerProtection"] = offer;
				answer["beginnerProtectionExpireUnixTime"] = Num(seed["player"]["beginnerProtectionExpireUnixTime"]);
				protectionOffered = true;
				return;
			}
		}

		// A seed flag: true, or a number other than 0 (the seed's data writes 0 and 1).
		private static bool IsOn(JsonNode flag)
		{
			if (flag == null)
			{
				return false;
			}
			bool b;
			if (flag is JsonValue && ((JsonValue)flag).TryGetValue<bool>(out b))
			{
				return b;
			}
			return Num(flag) != 0;
		}

		private bool incomingMade;
		private int nextIncomingId = 900001;

		// The city's highest level of a building type (0: none).
		private long BuildingLevelOf(int cid, long type)
		{
			long level = 0;
			foreach (KeyValuePair<string, JsonNode> b in Need(Need(seed, "buildings"), "city" + cid))
			{
				JsonArray building = b.Value as JsonArray;
				if (building != null && Num(building[0]) == type)
				{
					level = Math.Max(level, Num(building[1]));
				}
			}
			return level;
		}

		// Sends map.json's incoming attacks once, then keeps queue_atkinc as the watchtower (type 14)
		// of the attacked city sees it: its level is the score of what shows (2 the attacker, 3 the
		// general, 4 the alliance, 5 the army size, 6 the troop types, 7 their numbers). An attack
		// whose time has come is fought.
		private void ResolveIncoming()
		{
			JsonObject atkinc = Need(seed, "queue_atkinc");
			JsonArray incoming = MapData()["incoming"] as JsonArray;
			int cid = CityIdOf(new Dictionary<string, string>());
			if (!incomingMade && incoming != null)
			{
				incomingMade = true;
				JsonObject home = CityOf(cid);
				for (int i = 0; i < incoming.Count; i++)
				{
					JsonObject from = TileAt((int)Num(incoming[i]["x"]), (int)Num(incoming[i]["y"]));
					long slowest = long.MaxValue;
					long count = 0;
					foreach (KeyValuePair<string, JsonNode> u in (JsonObject)incoming[i]["units"])
					{
						JsonNode t = TroopData()[u.Key.Substring(1)];
						slowest = Math.Min(slowest, Math.Max(1, t != null ? Num(t["SPEED"]) : 100));
						count += Num(u.Value);
					}
					long travel = Math.Max(60, (long)Math.Ceiling(Distance(Num(incoming[i]["x"]), Num(incoming[i]["y"]), Num(home["x"]), Num(home["y"])) * 600.0 / slowest));
					JsonObject march = new JsonObject();
					march["marchId"] = nextIncomingId;
					march["marchType"] = 4;
					march["marchStatus"] = 1;
					march["incoming"] = (JsonObject)incoming[i].DeepClone();
					march["fromPlayerId"] = Num(from["tileUserId"]);
					march["fromName"] = (string)from["userName"];
					march["toCityId"] = cid;
					march["toTileX"] = Num(home["x"]);
					march["toTileY"] = Num(home["y"]);
					march["toTileType"] = 51;
					march["arrivalTime"] = Now() + travel;
					march["cnt"] = count;
					atkinc["m" + nextIncomingId] = march;
					nextIncomingId++;
				}
			}
			long level = BuildingLevelOf(cid, 14);
			List<string> arrived = new List<string>();
			foreach (KeyValuePair<string, JsonNode> m in atkinc)
			{
				JsonObject march = (JsonObject)m.Value;
				if (march["incoming"] == null)
				{
					continue;
				}
				if (Num(march["arrivalTime"]) <= Now())
				{
					arrived.Add(m.Key);
					continue;
				}
				JsonObject data = (JsonObject)march["incoming"];
				foreach (string k in new string[] { "score", "pid", "knt", "aid", "unts" })
				{
					march.Remove(k);
				}
				if (level <= 0)
				{
					continue;
				}
				march["score"] = level;
				if (level >= 2)
				{
					march["pid"] = Num(march["fromPlayerId"]);
					Need(seed, "players")["u" + Num(march["fromPlayerId"])] = new JsonObject { ["n"] = (string)march["fromName"] };
				}
				if (level >= 3)
				{
					march["knt"] = new JsonObject { ["cbt"] = Num(data["knightLevel"]) };
				}
				if (level >= 6)
				{
					JsonObject unts = new JsonObject();
					foreach (KeyValuePair<string, JsonNode> u in (JsonObject)data["units"])
					{
						unts[u.Key] = level >= 7 ? Num(u.Value).ToString() : "";
					}
					march["unts"] = unts;
				}
			}
			foreach (string key in arrived)
			{
				// during a truce no one can attack the city: the attack does not land, it turns home
				if (Num(seed["player"]["truceExpireUnixTime"]) <= Num(atkinc[key]["arrivalTime"]))
				{
					Defend(cid, (JsonObject)atkinc[key]);
				}
				atkinc.Remove(key);
			}
		}

		// An attack arrives: the city's troops fight it, each side keeps its survivors, and the
		// player gets the battle's report.
		private void Defend(int cid, JsonObject march)
		{
			JsonObject data = (JsonObject)march["incoming"];
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			JsonObject def = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> u in units)
			{
				if (Num(u.Value) > 0)
				{
					def["u" + u.Key.Substring(3)] = Num(u.Value);
				}
			}
			JsonObject fght = new JsonObject();
			JsonArray rounds = new JsonArray();
			bool attackerWon = Fight((JsonObject)data["units"].DeepClone(), def, TroopData(), fght, rounds);
			foreach (KeyValuePair<string, JsonNode> u in (JsonObject)fght["s0"])
			{
				units["unt" + u.Key.Substring(1)] = Num(((JsonArray)u.Value)[1]);
			}
			// the troops lost take their might from the player's
			CountMight();
			JsonObject player = (JsonObject)seed["player"];
			JsonObject header = new JsonObject();
			header["marchtype"] = 4;
			header["side"] = 0;
			header["xcoord"] = Num(march["toTileX"]);
			header["ycoord"] = Num(march["toTileY"]);
			header["tiletype"] = 51;
			header["tilelv"] = 1;
			header["atknm"] = (string)march["fromName"];
			header["atkxcoord"] = Num(data["x"]);
			header["atkycoord"] = Num(data["y"]);
			header["atkCityId"] = 0;
			header["side0PlayerId"] = Num(player["userId"]);
			header["defid"] = Num(player["userId"]);
			header["defnm"] = (string)player["name"];
			header["defCityId"] = cid;
			header["subject"] = "Defence report (" + Num(march["toTileX"]) + "," + Num(march["toTileY"]) + ")";
			JsonObject detail = new JsonObject();
			detail["fght"] = fght;
			detail["winner"] = attackerWon ? 1 : 0;
			detail["success"] = attackerWon ? 0 : 1;
			AddReport(header, detail, rounds, Num(march["arrivalTime"]));
			seed["hasNewReport"] = true;
		}
	
		// The rallies the player's alliance has started (rally id -> rally); a player without an
		// alliance has none.
		private readonly JsonObject rallies = new JsonObject();

		// getRallyList.php: cid -> rallies of the player's alliance.
		private string Php_getRallyList(Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			JsonObject list = new JsonObject();
			ResolveMarches();
			if (Num(seed["player"]["allianceId"]) != 0)
			{
				foreach (KeyValuePair<string, JsonNode> r in rallies)
				{
					if (Num(r.Value["allianceId"]) == Num(seed["player"]["allianceId"]))
					{
						list[r.Key] = r.Value.DeepClone();
					}
				}
			}
			answer["rallies"] = list;
			// the player's own rally marches, as the rally messages tell their state
			answer["marches"] = RallyMarches();
			return Ok(answer);
		}

		// getRallyDetail.php: rallyId -> the rally, its target and partners.
		private string Php_getRallyDetail(Dictionary<string, string> form)
		{
			ResolveMarches();
			JsonNode rally = rallies["r" + IntField(form, "rallyId")];
			if (rally == null || Num(seed["player"]["allianceId"]) == 0 || Num(rally["allianceId"]) != Num(seed["player"]["allianceId"]))
			{
				return Error("That rally is over.", 701);
			}
			JsonObject answer = new JsonObject();
			answer["rally"] = rally.DeepClone();
			answer["target"] = RallyTarget((JsonObject)rally);
			answer["partners"] = RallyPartners((JsonObject)rally);
			return Ok(answer);
		}
	}
}
