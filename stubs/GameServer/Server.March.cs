// Stand-in for the game server: the world map, marches, mail, reports and chat.
// The map: the tiles of data/map.json (other players' cities and their defenders) and the
// player's own cities from the seed; every other tile is a wild whose type and level follow from
// its coordinates. A march (march.php) takes its troops out of the city's units and goes into the
// seed's outgoing_marches; when it arrives, an attack or a scout is fought against the tile's
// defenders, a report is written and the march turns home; at home its survivors go back to the
// city's units and its slot is free again (the client learns it through updateMarch). Mail: the
// mailboxes start from data/mail.json; a mail sent to a name the server knows lands in that
// player's inbox (the player's own name: the player's own inbox), always in the sender's outbox.
// Chat: the channels start from data/chat.json; a line sent joins its channel for everyone.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private const int BLOCK_SIZE = 5;

		private JsonObject mapData;
		private JsonObject mailData;
		private Dictionary<string, JsonArray> mailboxes;
		private JsonArray reports;
		private int nextMailId = 1;
		private int nextReportId = 1;
		private int nextMarchId = 1;
		// march id -> the march's report and the changes the client has not been told yet
		private readonly JsonObject marchUpdates = new JsonObject();

		private JsonObject MapData()
		{
			if (mapData == null)
			{
				mapData = (JsonObject)ReadData("map.json");
			}
			return mapData;
		}

		private int MapSize()
		{
			return (int)Num(MapData()["mapSize"]);
		}

		// ---- the map ----

		// A wild tile's type (grassland 10, lake 11, woods 20, hills 30, mountain 40, plain 50) and
		// level (1..10) from its coordinates.
		private static JsonObject WildTile(int x, int y)
		{
			int h = (x * 73856093) ^ (y * 19349663);
			h = h & 0x7fffffff;
			int[] types = new int[] { 10, 11, 20, 30, 40, 50 };
			JsonObject tile = new JsonObject();
			tile["tileType"] = types[h % types.Length];
			tile["tileLevel"] = 1 + (h / 7) % 10;
			tile["tileUserId"] = 0;
			return tile;
		}

		private int TileId(int x, int y)
		{
			return (y - 1) * MapSize() + x;
		}

		// The tile at (x, y) as the client reads it: type, level, owner (user id, name, might,
		// alliance, city name) for cities.
		private JsonObject TileAt(int x, int y)
		{
			JsonObject tile = null;
			foreach (JsonNode n in (JsonArray)MapData()["tiles"])
			{
				if (Num(n["x"]) == x && Num(n["y"]) == y)
				{
					tile = (JsonObject)n.DeepClone();
					tile.Remove("defenders");
					tile.Remove("x");
					tile.Remove("y");
					break;
				}
			}
			if (tile == null)
			{
				foreach (JsonNode c in (JsonArray)seed["cities"])
				{
					JsonArray city = (JsonArray)c;
					if (Num(city[2]) == x && Num(city[3]) == y)
					{
						JsonObject player = (JsonObject)seed["player"];
						tile = new JsonObject();
						tile["tileType"] = 51;
						tile["tileLevel"] = Num(city[4]);
						tile["tileUserId"] = Num(player["userId"]);
						tile["userName"] = (string)player["name"];
						tile["cityName"] = (string)city[1];
						tile["cityId"] = Num(city[0]);
						tile["might"] = Num(player["might"]);
						tile["allianceName"] = "";
					}
				}
			}
			if (tile == null)
			{
				tile = WildTile(x, y);
			}
			tile["xCoord"] = x;
			tile["yCoord"] = y;
			tile["tileId"] = TileId(x, y);
			return tile;
		}

		// The troops that defend a tile: a city's from map.json, a wild's by its level.
		private JsonObject DefendersAt(int x, int y)
		{
			JsonObject guard = WorldBossGuardAt(x, y);
			if (guard != null)
			{
				return guard;
			}
			foreach (JsonNode n in (JsonArray)MapData()["tiles"])
			{
				if (Num(n["x"]) == x && Num(n["y"]) == y)
				{
					return (JsonObject)n["defenders"].DeepClone();
				}
			}
			long level = Num(WildTile(x, y)["tileLevel"]);
			JsonObject wild = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> u in (JsonObject)MapData()["wildDefenders"])
			{
				wild[u.Key] = Num(u.Value) * level;
			}
			return wild;
		}

		// fetchMapTilesForPlayer.php: blocks "bl_X_bt_Y,..." (X, Y: the block's first tile less one)
		// -> data { "l_<x>_t_<y>": tile } for every tile of those blocks.
		private string Php_fetchMapTilesForPlayer(Dictionary<string, string> form)
		{
			int size = MapSize();
			JsonObject data = new JsonObject();
			foreach (string block in Field(form, "blocks").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = block.Split('_');
				int bx;
				int by;
				if (parts.Length != 4 || !int.TryParse(parts[1], out bx) || !int.TryParse(parts[3], out by))
				{
					continue;
				}
				for (int i = 1; i <= BLOCK_SIZE; i++)
				{
					for (int j = 1; j <= BLOCK_SIZE; j++)
					{
						int x = (bx + i - 1) % size + 1;
						int y = (by + j - 1) % size + 1;
						data["l_" + x + "_t_" + y] = TileAt(x, y);
					}
				}
			}
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			return Ok(answer);
		}

		// ---- marches ----

		private JsonObject TroopData()
		{
			return (JsonObject)ReadData("gds/troop.json");
		}

		private JsonObject CityOf(int cid)
		{
			foreach (JsonNode c in (JsonArray)seed["cities"])
			{
				if (Num(((JsonArray)c)[0]) == cid)
				{
					JsonObject city = new JsonObject();
					city["x"] = Num(((JsonArray)c)[2]);
					city["y"] = Num(((JsonArray)c)[3]);
					return city;
				}
			}
			return null;
		}

		// Distance in tiles on the wrapping map.
		private double Distance(long x1, long y1, long x2, long y2)
		{
			long size = MapSize();
			long dx = Math.Abs(x1 - x2);
			long dy = Math.Abs(y1 - y2);
			dx = Math.Min(dx, size - dx);
			dy = Math.Min(dy, size - dy);
			return Math.Sqrt(dx * dx + dy * dy);
		}

		// march.php: cid, type (1 transport, 2 reinforce, 3 scout, 4 attack, 5 reassign, 21/13 rally),
		// kid, xcoord, ycoord, u<id> = count (the troops sent), for a transport gold and r1..r4 (the
		// resources carried). The troops leave the city; the march's travel time follows the distance and the
		// slowest troop's speed. Answer: marchId, eta, initTS and the march as the seed holds it.
		private string Php_march(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int type = IntField(form, "type");
			int x = IntField(form, "xcoord");
			int y = IntField(form, "ycoord");
			JsonObject from = CityOf(cid);
			if (from == null)
			{
				return Error("No such city.", 101);
			}
			if (type != 3 && type != 4 && type != 2 && type != 1 && type != 5 && type != 21 && type != 13)
			{
				return Error("This kind of march is not possible here.", 102);
			}
			int size = MapSize();
			if (x < 1 || y < 1 || x > size || y > size)
			{
				return Error("Those coordinates are off the map.", 103);
			}
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			JsonObject troops = TroopData();
			JsonObject sent = new JsonObject();
			long total = 0;
			long slowest = long.MaxValue;
			foreach (KeyValuePair<string, string> f in form)
			{
				if (!f.Key.StartsWith("u") || f.Key.Length < 2 || !char.IsDigit(f.Key[1]))
				{
					continue;
				}
				long n;
				if (!long.TryParse(f.Value, out n) || n <= 0)
				{
					continue;
				}
				string id = f.Key.Substring(1);
				if (Num(units["unt" + id]) < n)
				{
					return Error("Not enough troops.", 104);
				}
				sent["u" + id] = n;
				total += n;
				long speed = troops[id] != null ? Num(troops[id]["SPEED"]) : 100;
				slowest = Math.Min(slowest, Math.Max(1, speed));
			}
			if (total == 0)
			{
				return Error("Choose the troops to send.", 105);
			}
			// the city's rally point: how many marches may be out at once, how many troops one takes
			JsonObject rally = RallyPointLevelData(cid);
			int active = 0;
			foreach (KeyValuePair<string, JsonNode> m in Need(Need(seed, "outgoing_marches"), "c" + cid))
			{
				if (Num(m.Value["marchStatus"]) != 0)
				{
					active++;
				}
			}
			if (rally == null || active >= Num(rally["maxMarch"]))
			{
				return Error("All your march slots are in use.", 107);
			}
			if (total > Num(rally["effect"]["8"]))
			{
				return Error("A march from this Rally Point can take at most " + Num(rally["effect"]["8"]) + " troops.", 108);
			}
			JsonObject target = TileAt(x, y);
			if (type == 2 && Num(target["tileType"]) != 51)
			{
				return Error("Only a city can be reinforced.", 109);
			}
			if (type == 1 && Num(target["tileType"]) != 51)
			{
				return Error("Resources are transported only to a city.", 112);
			}
			// a transport goes to one of the player's cities or to a city of the player's alliance
			if (type == 1 && Num(target["tileUserId"]) != Num(seed["player"]["userId"]) && (target["allianceName"] == null || (string)target["allianceName"] == "" || (string)target["allianceName"] != AllianceNameOf(Num(seed["player"]["allianceId"]))))
			{
				return Error("Resources are transported only to your own cities and your alliance members' cities.", 116);
			}
			if (type == 5 && (target["cityId"] == null || Num(target["tileUserId"]) != Num(seed["player"]["userId"]) || Num(target["cityId"]) == cid))
			{
				return Error("Troops are reassigned only to another of your cities.", 113);
			}
			// a transport's load: gold and the four resources, no more than the city holds
			JsonObject load = new JsonObject();
			long carried = 0;
			if (type == 1)
			{
				load["a0"] = Math.Max(0, IntField(form, "gold"));
				carried += Num(load["a0"]);
				for (int i = 1; i <= 4; i++)
				{
					load["a" + i] = Math.Max(0, IntField(form, "r" + i));
					carried += Num(load["a" + i]);
				}
				if (carried == 0)
				{
					return Error("Enter the resources to transport.", 114);
				}
				// what the troops can carry: each troop its LOAD (gds/troop.json)
				long capacity = 0;
				foreach (KeyValuePair<string, JsonNode> s in sent)
				{
					JsonNode t = troops[s.Key.Substring(1)];
					capacity += (t != null ? Num(t["LOAD"]) : 0) * Num(s.Value);
				}
				if (carried > capacity)
				{
					return Error("These troops can carry " + capacity + " at most: send more troops or a smaller load.", 117);
				}
			}
			// a rally (Server.Rally.cs): its own conditions
			string refused = type == 21 ? RallyRefused(cid, target, IntField(form, "rallyTime")) : null;
			if (type == 13)
			{
				refused = JoinRefused(IntField(form, "rallyId"), x, y, total, Math.Max(5, (long)Math.Ceiling(Distance(Num(from["x"]), Num(from["y"]), x, y) * 600.0 / slowest)));
			}
			if (refused != null)
			{
				return Error(refused, 111);
			}
			string bossError = WorldBossMarchError(type, x, y);
			if (bossError != null)
			{
				return bossError;
			}
			if (type == 1 && !PayLoad(cid, load))
			{
				return Error("Not enough resources.", 115);
			}
			foreach (KeyValuePair<string, JsonNode> s in sent)
			{
				units["unt" + s.Key.Substring(1)] = Num(units["unt" + s.Key.Substring(1)]) - Num(s.Value);
			}
			JsonObject marches = Need(Need(seed, "outgoing_marches"), "c" + cid);
			// a new march gets a new id (the client's march list skips an id it already knows)
			int mid = nextMarchId++;
			long now = Now();
			long travel = Math.Max(5, (long)Math.Ceiling(Distance(Num(from["x"]), Num(from["y"]), x, y) * 600.0 / slowest));
			JsonObject tile = TileAt(x, y);
			JsonObject march = new JsonObject();
			march["marchId"] = mid;
			march["fromCityId"] = cid;
			march["fromPlayerId"] = Num(seed["player"]["userId"]);
			march["fromXCoord"] = Num(from["x"]);
			march["fromYCoord"] = Num(from["y"]);
			march["toXCoord"] = x;
			march["toYCoord"] = y;
			march["toTileId"] = Num(tile["tileId"]);
			march["toTileType"] = Num(tile["tileType"]);
			march["toTileLevel"] = Num(tile["tileLevel"]);
			march["toPlayerId"] = Num(tile["tileUserId"]);
			march["marchType"] = type;
			march["marchStatus"] = 1;
			march["knightId"] = IntField(form, "kid");
			march["worldBossId"] = WorldBossIdAt(x, y);
			// the general's name as the seed has it (the rally point shows who leads the march)
			JsonNode knight = Need(Need(seed, "knights"), "city" + cid)["knt" + IntField(form, "kid")];
			march["knightName"] = knight != null ? (string)knight["knightName"] : "";
			march["marchUnixTime"] = now;
			march["destinationUnixTime"] = now + travel;
			march["returnUnixTime"] = now + 2 * travel;
			for (int i = 1; i < 34; i++)
			{
				march["unit" + i + "Count"] = sent["u" + i] != null ? Num(sent["u" + i]) : 0;
				march["unit" + i + "Return"] = 0;
			}
			if (type == 1)
			{
				march["gold"] = Num(load["a0"]);
				for (int i = 1; i <= 4; i++)
				{
					march["resource" + i] = Num(load["a" + i]);
				}
			}
			marches["m" + mid] = march;
			CountDailyQuest(4, 1);
			if (type == 21)
			{
				StartRally(cid, march, IntField(form, "rallyTime"), total, Num(rally["effect"]["8"]));
			}
			if (type == 13)
			{
				StartJoin(march, IntField(form, "rallyId"), total);
			}
			JsonObject answer = new JsonObject();
			answer["marchId"] = mid;
			answer["eta"] = Num(march["destinationUnixTime"]);
			answer["initTS"] = now;
			answer["march"] = march.DeepClone();
			answer["buffItems"] = "";
			return Ok(answer);
		}

		// The building table's entry for the level of the city's rally point (type 12); null when
		// the city has none.
		private JsonObject RallyPointLevelData(int cid)
		{
			long level = 0;
			foreach (KeyValuePair<string, JsonNode> b in Need(Need(seed, "buildings"), "city" + cid))
			{
				JsonArray building = b.Value as JsonArray;
				if (building != null && Num(building[0]) == 12)
				{
					level = Math.Max(level, Num(building[1]));
				}
			}
			if (level == 0)
			{
				return null;
			}
			return (JsonObject)Table("building")["b12"]["l" + level];
		}

		// The power of a side: each troop's attack and life from the troop table.
		private static void Power(JsonObject side, JsonObject troops, out double attack, out double life)
		{
			attack = 0;
			life = 0;
			foreach (KeyValuePair<string, JsonNode> u in side)
			{
				JsonNode t = troops[u.Key.Substring(1)];
				long n = Num(u.Value);
				attack += n * (t != null ? Num(t["ATTACK"]) : 5);
				life += n * (t != null ? Num(t["LIFE"]) : 50);
			}
		}

		// Each side loses a share of its troops: the other side's attack against its life, over
		// two rounds; the side with more left wins. Answers fght {s1, s0: u<id> [fought, survived]}
		// and the rounds' losses.
		private static bool Fight(JsonObject atk, JsonObject def, JsonObject troops, JsonObject fght, JsonArray rounds)
		{
			Dictionary<string, long> a = new Dictionary<string, long>();
			Dictionary<string, long> d = new Dictionary<string, long>();
			foreach (KeyValuePair<string, JsonNode> u in atk) a[u.Key] = Num(u.Value);
			foreach (KeyValuePair<string, JsonNode> u in def) d[u.Key] = Num(u.Value);
			for (int r = 1; r <= 2; r++)
			{
				double aAtk, aLife, dAtk, dLife;
				Power(ToJson(a), troops, out aAtk, out aLife);
				Power(ToJson(d), troops, out dAtk, out dLife);
				double aLoss = aLife > 0 ? Math.Min(1.0, dAtk / aLife / 2) : 0;
				double dLoss = dLife > 0 ? Math.Min(1.0, aAtk / dLife / 2) : 0;
				JsonObject round = new JsonObject();
				round["rnd"] = r;
				round["s1"] = Lose(a, aLoss);
				round["s0"] = Lose(d, dLoss);
				rounds.Add(round);
			}
			JsonObject s1 = new JsonObject();
			JsonObject s0 = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> u in atk) s1[u.Key] = new JsonArray(Num(u.Value), a[u.Key]);
			foreach (KeyValuePair<string, JsonNode> u in def) s0[u.Key] = new JsonArray(Num(u.Value), d[u.Key]);
			fght["s1"] = s1;
			fght["s0"] = s0;
			double la, ll, da, dl;
			Power(ToJson(a), troops, out la, out ll);
			Power(ToJson(d), troops, out da, out dl);
			return ll > dl;
		}

		private static JsonObject ToJson(Dictionary<string, long> side)
		{
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, long> u in side) o[u.Key] = u.Value;
			return o;
		}

		private static JsonObject Lose(Dictionary<string, long> side, double share)
		{
			JsonObject lost = new JsonObject();
			foreach (string k in new List<string>(side.Keys))
			{
				long n = (long)Math.Round(side[k] * share);
				side[k] -= n;
				lost[k] = n;
			}
			return lost;
		}

		// Moves every march on whose time has come: an arrival fights (or scouts) and turns home,
		// a return gives the survivors back to the city and frees the slot.
		private void ResolveMarches()
		{
			ResolveIncoming();
			ResolveRallies();
			long now = Now();
			JsonObject all = Need(seed, "outgoing_marches");
			foreach (KeyValuePair<string, JsonNode> c in all)
			{
				int cid = int.Parse(c.Key.Substring(1));
				foreach (KeyValuePair<string, JsonNode> m in (JsonObject)c.Value)
				{
					JsonObject march = (JsonObject)m.Value;
					long status = Num(march["marchStatus"]);
					if (status == 6 && Num(march["destinationUnixTime"]) <= now)
					{
						// a rally's time is up: its march leaves (Server.Rally.cs)
						RallyLeaves(cid, march);
						status = Num(march["marchStatus"]);
					}
					if (status == 1 && Num(march["marchType"]) == 13 && Num(march["joined"]) == 0 && Num(march["destinationUnixTime"]) <= now)
					{
						// at the rally's city: it waits for the rally to leave (Server.Rally.cs)
						JoinArrives(cid, march);
						continue;
					}
					if (status == 1 && Num(march["destinationUnixTime"]) <= now)
					{
						Arrive(cid, march);
					}
					status = Num(march["marchStatus"]);
					if (status == 8 && Num(march["returnUnixTime"]) <= now)
					{
						ComeHome(cid, march);
					}
				}
			}
		}

		private void Arrive(int cid, JsonObject march)
		{
			int x = (int)Num(march["toXCoord"]);
			int y = (int)Num(march["toYCoord"]);
			int type = (int)Num(march["marchType"]);
			JsonObject tile = TileAt(x, y);
			JsonObject atk = new JsonObject();
			for (int i = 1; i < 34; i++)
			{
				if (Num(march["unit" + i + "Count"]) > 0)
				{
					atk["u" + i] = Num(march["unit" + i + "Count"]);
				}
			}
			if (type == 2)
			{
				// reinforcements encamp at the city they went to until they are recalled
				march["marchStatus"] = 2;
				JsonObject camp = new JsonObject();
				camp["marchStatus"] = 2;
				for (int i = 1; i < 34; i++)
				{
					march["unit" + i + "Return"] = Num(march["unit" + i + "Count"]);
					camp["unit" + i + "Return"] = Num(march["unit" + i + "Count"]);
				}
				Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = camp;
				return;
			}
			if (type == 1 || type == 5)
			{
				Deliver(cid, march, tile);
				return;
			}
			JsonObject defenders = DefendersAt(x, y);
			JsonObject fght = new JsonObject();
			JsonArray rounds = new JsonArray();
			bool won;
			JsonObject detail = new JsonObject();
			if (type == 3)
			{
				// scouts are not fought: the target's own scouts (u3) each stop one of them, and the
				// scouting's score (what the report shows, report.cs scoutReport) is the Eagle Eyes
				// research's level and one when a scout gets through, none when all are stopped
				long stopped = Num(defenders["u3"]);
				long through = 0;
				JsonObject s1 = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> u in atk)
				{
					long left = Num(u.Value);
					if (u.Key == "u3")
					{
						left = Math.Max(0, left - stopped);
						through = left;
					}
					s1[u.Key] = new JsonArray(Num(u.Value), left);
				}
				won = through > 0;
				fght["s1"] = s1;
				fght["s0"] = new JsonObject();
				detail["score"] = won ? Num(seed["tech"]["tch6"]) + 1 : 0;
				if (won)
				{
					detail["unts"] = defenders.DeepClone();
				}
			}
			else
			{
				won = Fight(atk, defenders, TroopData(), fght, rounds);
			}
			detail["fght"] = fght;
			if (type == 21)
			{
				// a rally's report (report.cs renderRallyBattleReport): the rally's troops (s1) and the
				// player's own among them (s2, the rally's march is the player's alone) with his name
				fght["s2"] = fght["s1"].DeepClone();
				JsonObject names = new JsonObject();
				names["s2"] = (string)seed["player"]["name"];
				detail["playerName"] = names;
			}
			detail["winner"] = won ? 1 : 0;
			detail["success"] = won;
			JsonObject header = ReportHeader(type, x, y, tile, march, cid);
			header["subject"] = (type == 3 ? "Scout report " : "Battle report ") + "(" + x + "," + y + ")";
			WorldBossHit(march, atk, rounds, header, detail);
			int rid = AddReport(header, detail, rounds, Now());
			// the survivors turn home
			JsonObject s1Fought = (JsonObject)fght["s1"];
			JsonObject updates = new JsonObject();
			JsonObject back = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> u in s1Fought)
			{
				long survived = Num(((JsonArray)u.Value)[1]);
				march["unit" + u.Key.Substring(1) + "Return"] = survived;
				JsonObject pair = new JsonObject();
				pair["a0"] = Num(((JsonArray)u.Value)[0]);
				pair["a1"] = survived;
				back[u.Key] = pair;
			}
			long travel = Num(march["destinationUnixTime"]) - Num(march["marchUnixTime"]);
			if (type == 21 && Survivors(march) == 0)
			{
				// a rally none of whose troops survived has no way home (Server.Rally.cs RallyMarches)
				travel = 0;
			}
			march["marchStatus"] = 8;
			march["returnUnixTime"] = Num(march["destinationUnixTime"]) + (type == 21 ? RallyFight : 0) + travel;
			march["reportId"] = rid;
			JsonObject update = new JsonObject();
			update["marchStatus"] = 8;
			if (type != 21)
			{
				// a rally march's times come with the rally messages (Server.Rally.cs)
				update["returnUnixTime"] = Num(march["returnUnixTime"]);
			}
			for (int i = 1; i < 34; i++)
			{
				update["unit" + i + "Return"] = Num(march["unit" + i + "Return"]);
			}
			JsonObject f = new JsonObject();
			f["s1"] = back;
			update["fght"] = f;
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
			seed["hasNewReport"] = true;
		}

		// The city's gold and resources (load a0 gold, a1..a4 food, wood, stone, ore, whole units) go
		// with a transport; false, and nothing taken, when the city has too little.
		private bool PayLoad(int cid, JsonObject load)
		{
			JsonArray gold = (JsonArray)Obj(Obj(seed, "citystats"), "city" + cid)["gold"];
			JsonObject recs = Obj(Obj(seed, "resources"), "city" + cid);
			if (Num(gold[0]) < Num(load["a0"]))
			{
				return false;
			}
			for (int i = 1; i <= 4; i++)
			{
				JsonArray r = recs["rec" + i] as JsonArray;
				if (Num(load["a" + i]) > 0 && (r == null || Num(r[0]) < Num(load["a" + i]) * 3600))
				{
					return false;
				}
			}
			gold[0] = Num(gold[0]) - Num(load["a0"]);
			for (int i = 1; i <= 4; i++)
			{
				JsonArray r = recs["rec" + i] as JsonArray;
				if (r != null)
				{
					r[0] = Num(r[0]) - Num(load["a" + i]) * 3600;
				}
			}
			return true;
		}

		// A report's header as report.cs reads it: the march's type, its target tile and the player's
		// city it left.
		private JsonObject ReportHeader(int type, int x, int y, JsonObject tile, JsonObject march, int cid)
		{
			JsonObject player = (JsonObject)seed["player"];
			JsonObject header = new JsonObject();
			header["marchtype"] = type;
			header["side"] = 1;
			header["xcoord"] = x;
			header["ycoord"] = y;
			header["tiletype"] = Num(tile["tileType"]);
			header["tilelv"] = Num(tile["tileLevel"]);
			header["atknm"] = (string)player["name"];
			header["atkxcoord"] = Num(march["fromXCoord"]);
			header["atkycoord"] = Num(march["fromYCoord"]);
			header["atkCityId"] = cid;
			header["side0PlayerId"] = Num(tile["tileUserId"]);
			header["defid"] = Num(tile["tileUserId"]);
			header["defnm"] = tile["userName"] != null ? (string)tile["userName"] : "(" + x + "," + y + ")";
			header["defCityId"] = tile["cityId"] != null ? Num(tile["cityId"]) : 0;
			return header;
		}

		// A transport (1) leaves its load at the city it reached and turns home; a reassignment (5)
		// hands its troops to the player's city it reached and is over. Each writes the report that
		// report.cs reads (transportReport, reassignReport: the load, a reassignment's troops).
		private void Deliver(int cid, JsonObject march, JsonObject tile)
		{
			int type = (int)Num(march["marchType"]);
			int x = (int)Num(march["toXCoord"]);
			int y = (int)Num(march["toYCoord"]);
			JsonObject detail = new JsonObject();
			if (type == 1)
			{
				detail["gold"] = Num(march["gold"]);
				for (int i = 1; i <= 4; i++)
				{
					detail["resource" + i] = Num(march["resource" + i]);
				}
				// to another of the player's cities: the load is that city's now (seed update's production)
				JsonObject recs = tile["cityId"] != null ? Obj(Obj(seed, "resources"), "city" + Num(tile["cityId"])) : null;
				if (recs != null && Num(tile["tileUserId"]) == Num(seed["player"]["userId"]))
				{
					JsonArray gold = (JsonArray)Obj(Obj(seed, "citystats"), "city" + Num(tile["cityId"]))["gold"];
					gold[0] = Num(gold[0]) + Num(march["gold"]);
					for (int i = 1; i <= 4; i++)
					{
						JsonArray r = recs["rec" + i] as JsonArray;
						if (r != null)
						{
							r[0] = Num(r[0]) + Num(march["resource" + i]) * 3600;
						}
					}
				}
			}
			JsonObject moved = new JsonObject();
			JsonObject update = new JsonObject();
			if (type == 5)
			{
				JsonObject to = Need(Need(seed, "units"), "city" + Num(tile["cityId"]));
				for (int i = 1; i < 34; i++)
				{
					long n = Num(march["unit" + i + "Count"]);
					if (n > 0)
					{
						to["unt" + i] = Num(to["unt" + i]) + n;
						moved["u" + i] = n;
					}
					march["unit" + i + "Return"] = 0;
				}
				detail["unit"] = moved;
				march["marchStatus"] = 0;
				update["marchStatus"] = 0;
			}
			else
			{
				long travel = Num(march["destinationUnixTime"]) - Num(march["marchUnixTime"]);
				march["marchStatus"] = 8;
				march["returnUnixTime"] = Num(march["destinationUnixTime"]) + travel;
				update["marchStatus"] = 8;
				update["returnUnixTime"] = Num(march["returnUnixTime"]);
				for (int i = 1; i < 34; i++)
				{
					march["unit" + i + "Return"] = Num(march["unit" + i + "Count"]);
				}
			}
			for (int i = 1; i < 34; i++)
			{
				update["unit" + i + "Return"] = Num(march["unit" + i + "Return"]);
			}
			JsonObject header = ReportHeader(type, x, y, tile, march, cid);
			header["subject"] = (type == 1 ? "Transport report " : "Reassign report ") + "(" + x + "," + y + ")";
			march["reportId"] = AddReport(header, detail, new JsonArray(), Now());
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
			seed["hasNewReport"] = true;
		}

		private void ComeHome(int cid, JsonObject march)
		{
			if (Num(march["marchType"]) == 21)
			{
				// the rally the march led is over
				rallies.Remove("r" + Num(march["rallyId"]));
			}
			JsonObject units = Need(Need(seed, "units"), "city" + cid);
			for (int i = 1; i < 34; i++)
			{
				long n = Num(march["unit" + i + "Return"]);
				if (n > 0)
				{
					units["unt" + i] = Num(units["unt" + i]) + n;
				}
			}
			march["marchStatus"] = 0;
			JsonObject update = new JsonObject();
			update["marchStatus"] = 0;
			for (int i = 1; i < 34; i++)
			{
				update["unit" + i + "Return"] = Num(march["unit" + i + "Return"]);
			}
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
		}

		// undefend.php: cid, mid -> the encamped march (a reinforcement) turns home now; it takes
		// as long to come back as it took to go.
		private string Php_undefend(Dictionary<string, string> form)
		{
			ResolveMarches();
			int cid = CityIdOf(form);
			int mid = IntField(form, "mid");
			JsonObject march = Need(Need(seed, "outgoing_marches"), "c" + cid)["m" + mid] as JsonObject;
			if (march == null)
			{
				return Error("No such march.", 106);
			}
			if (Num(march["marchStatus"]) != 2)
			{
				return Error("Only troops that have arrived can be recalled.", 110);
			}
			long now = Now();
			long travel = Num(march["destinationUnixTime"]) - Num(march["marchUnixTime"]);
			march["marchStatus"] = 8;
			march["marchUnixTime"] = now - travel;
			march["destinationUnixTime"] = now;
			march["returnUnixTime"] = now + travel;
			// the client turns its march home from returningTime and the way it knows (its return
			// less its arrival, UpdateSeed.updateMarchWithElse): the update gives no other times
			JsonObject update = new JsonObject();
			update["marchStatus"] = 8;
			update["returningTime"] = now;
			for (int i = 1; i < 34; i++)
			{
				update["unit" + i + "Return"] = Num(march["unit" + i + "Return"]);
			}
			Need(marchUpdates, "c" + cid)["m" + mid] = update;
			return Ok(new JsonObject());
		}

		// The march changes the client has not been told (updateSeed's "updateMarch"), then
		// forgotten. Called by the seed update.
		private JsonObject MarchUpdates()
		{
			ResolveMarches();
			JsonObject updates = (JsonObject)marchUpdates.DeepClone();
			marchUpdates.Clear();
			return updates;
		}

		// getMarchesInfo.php: the marches as they stand now.
		private string Php_getMarchesInfo(Dictionary<string, string> form)
		{
			ResolveMarches();
			JsonObject answer = new JsonObject();
			answer["marches"] = Need(seed, "outgoing_marches").DeepClone();
			return Ok(answer);
		}

		// fetchMarch.php: rid (the march id) -> the march.
		private string Php_fetchMarch(Dictionary<string, string> form)
		{
			ResolveMarches();
			int mid = IntField(form, "rid");
			if (mid == 0)
			{
				mid = IntField(form, "mid");
			}
			foreach (KeyValuePair<string, JsonNode> c in Need(seed, "outgoing_marches"))
			{
				JsonNode m = ((JsonObject)c.Value)["m" + mid];
				if (m != null)
				{
					JsonObject answer = new JsonObject();
					answer["march"] = m.DeepClone();
					return Ok(answer);
				}
			}
			return Error("No such march.", 106);
		}

		// ---- reports ----

		private void LoadMail()
		{
			if (mailboxes != null)
			{
				return;
			}
			mailData = (JsonObject)ReadData("mail.json");
			mailboxes = new Dictionary<string, JsonArray>();
			mailboxes["inbox"] = new JsonArray();
			mailboxes["sysInbox"] = new JsonArray();
			mailboxes["outbox"] = new JsonArray();
			reports = new JsonArray();
			long now = Now();
			foreach (string box in new string[] { "inbox", "sysInbox" })
			{
				JsonArray list = (JsonArray)mailData[box];
				for (int i = 0; list != null && i < list.Count; i++)
				{
					JsonObject m = (JsonObject)list[i];
					AddMail(box, (string)m["displayName"], Num(m["fromUserId"]), (string)m["subject"], (string)m["messageBody"], now - Num(m["secondsAgo"]), box == "sysInbox" ? 1 : 0);
				}
			}
			JsonArray rs = (JsonArray)mailData["reports"];
			for (int i = 0; rs != null && i < rs.Count; i++)
			{
				JsonObject r = (JsonObject)rs[i];
				JsonObject header = new JsonObject();
				foreach (string k in new string[] { "marchtype", "side", "xcoord", "ycoord", "tiletype", "tilelv", "atknm", "defnm", "defid", "subject" })
				{
					header[k] = r[k].DeepClone();
				}
				JsonObject city = (JsonObject)CityOf(CityIdOf(new Dictionary<string, string>()));
				header["atkxcoord"] = Num(city["x"]);
				header["atkycoord"] = Num(city["y"]);
				header["atkCityId"] = CityIdOf(new Dictionary<string, string>());
				header["defCityId"] = 0;
				header["side0PlayerId"] = Num(r["defid"]);
				JsonObject detail = new JsonObject();
				JsonObject fght = new JsonObject();
				fght["s1"] = r["s1"].DeepClone();
				fght["s0"] = r["s0"].DeepClone();
				detail["fght"] = fght;
				detail["winner"] = Num(r["winner"]);
				detail["success"] = Num(r["winner"]) != 0;
				detail["loot"] = r["loot"].DeepClone();
				if (r["unts"] != null)
				{
					// a scout report: what the scouts saw (score: how much they could tell)
					detail["unts"] = r["unts"].DeepClone();
					detail["score"] = Num(r["score"]);
				}
				JsonArray rounds = new JsonArray();
				JsonArray rr = (JsonArray)r["rounds"];
				for (int j = 0; j < rr.Count; j++)
				{
					JsonObject round = (JsonObject)rr[j].DeepClone();
					round["rnd"] = j + 1;
					rounds.Add(round);
				}
				AddReport(header, detail, rounds, now - Num(r["secondsAgo"]));
				if (r["read"] != null && r["read"].GetValue<bool>())
				{
					header["messageRead"] = 1;
					header["unread"] = 0;
				}
			}
		}

		private int AddReport(JsonObject header, JsonObject detail, JsonArray rounds, long time)
		{
			LoadMail();
			int rid = nextReportId++;
			header["rid"] = rid;
			// the report view reads a hero's Carmot mining speed from every header (0: none)
			header["heroCarmotSpeed"] = 0;
			header["reportUnixTime"] = time;
			header["date"] = DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime.ToString("yyyy-MM-dd HH:mm");
			header["messageRead"] = 0;
			header["unread"] = 1;
			JsonObject report = new JsonObject();
			report["header"] = header;
			report["detail"] = detail;
			report["log"] = rounds;
			AddBattleInfo(header, detail, rounds);
			reports.Add(report);
			return rid;
		}

		private JsonObject FindReport(int rid)
		{
			LoadMail();
			foreach (JsonNode r in reports)
			{
				if (Num(r["header"]["rid"]) == rid)
				{
					return (JsonObject)r;
				}
			}
			return null;
		}

		// listReports.php: maxReportId -> reports { a<i>: header } newer than it (ava reports: none).
		// With group (the alliance's reports): reports of the page, totalPages.
		private string Php_listReports(Dictionary<string, string> form)
		{
			LoadMail();
			ResolveMarches();
			JsonObject answer = new JsonObject();
			JsonArray list = new JsonArray();
			if (IntField(form, "ava") == 0 && Field(form, "group") == "")
			{
				int max = IntField(form, "maxReportId");
				foreach (JsonNode r in reports)
				{
					if (Num(r["header"]["rid"]) > max)
					{
						list.Add(r["header"].DeepClone());
					}
				}
			}
			answer["reports"] = list;
			answer["totalPages"] = 1;
			seed["hasNewReport"] = false;
			return Ok(answer);
		}

		// fetchReport.php: rid, side, setRead -> report (the battle's detail).
		private string Php_fetchReport(Dictionary<string, string> form)
		{
			JsonObject r = FindReport(IntField(form, "rid"));
			if (r == null)
			{
				return Error("The report is gone.", 201);
			}
			if (IntField(form, "setRead") == 1)
			{
				r["header"]["messageRead"] = 1;
				r["header"]["unread"] = 0;
			}
			JsonObject answer = new JsonObject();
			answer["report"] = r["detail"].DeepClone();
			return Ok(answer);
		}

		// getReportLog.php: reportId -> log (the rounds: rnd, s1 and s0 losses).
		private string Php_getReportLog(Dictionary<string, string> form)
		{
			JsonObject r = FindReport(IntField(form, "reportId"));
			if (r == null)
			{
				return Error("The report is gone.", 201);
			}
			JsonObject answer = new JsonObject();
			answer["log"] = r["log"].DeepClone();
			return Ok(answer);
		}

		private static List<int> Ids(string text)
		{
			List<int> ids = new List<int>();
			foreach (string s in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				if (int.TryParse(s, out id))
				{
					ids.Add(id);
				}
			}
			return ids;
		}

		// markReportsRead.php: rids.
		private string Php_markReportsRead(Dictionary<string, string> form)
		{
			foreach (int rid in Ids(Field(form, "rids")))
			{
				JsonObject r = FindReport(rid);
				if (r != null)
				{
					r["header"]["messageRead"] = 1;
					r["header"]["unread"] = 0;
				}
			}
			return Ok(new JsonObject());
		}

		// deleteCheckedReports.php: s0rids, s1rids.
		private string Php_deleteCheckedReports(Dictionary<string, string> form)
		{
			List<int> ids = Ids(Field(form, "s0rids"));
			ids.AddRange(Ids(Field(form, "s1rids")));
			foreach (int rid in ids)
			{
				JsonObject r = FindReport(rid);
				if (r != null)
				{
					reports.Remove(r);
				}
			}
			return Ok(new JsonObject());
		}

		// ---- mail ----

		private JsonObject AddMail(string box, string displayName, long fromUserId, string subject, string body, long time, int isSys)
		{
			JsonObject m = new JsonObject();
			m["messageId"] = (nextMailId++).ToString();
			m["messageType"] = 0;
			// the mail view casts isSys to a bool
			m["isSys"] = isSys == 1;
			m["fromUserId"] = fromUserId;
			m["displayName"] = displayName;
			m["subject"] = subject;
			m["unixTime"] = time;
			m["messageRead"] = 0;
			m["unread"] = 1;
			m["messageBody"] = body;
			mailboxes[box].Add(m);
			return m;
		}

		private static JsonObject Header(JsonObject mail)
		{
			JsonObject h = (JsonObject)mail.DeepClone();
			h.Remove("messageBody");
			return h;
		}

		private JsonArray Box(string name)
		{
			JsonArray box;
			return mailboxes.TryGetValue(name, out box) ? box : mailboxes["inbox"];
		}

		// getEmail.php: requestType GET_MESSAGE_HEADERS (boxType, maxmailid -> messages newer),
		// GET_MESSAGE_FOR_ID (boxType, messageId -> message with its body; it is read now),
		// ACTION_ON_MESSAGES (selectedAction delete / markAsRead / empty, selectedMessageIds).
		private string Php_getEmail(Dictionary<string, string> form)
		{
			LoadMail();
			JsonArray box = Box(Field(form, "boxType"));
			JsonObject answer = new JsonObject();
			string request = Field(form, "requestType");
			if (request == "GET_MESSAGE_FOR_ID")
			{
				int id = IntField(form, "messageId");
				foreach (JsonNode m in box)
				{
					if (Num(m["messageId"]) == id)
					{
						m["messageRead"] = 1;
						m["unread"] = 0;
						answer["message"] = m.DeepClone();
						return Ok(answer);
					}
				}
				return Error("The message is gone.", 301);
			}
			if (request == "ACTION_ON_MESSAGES")
			{
				string action = Field(form, "selectedAction");
				List<int> ids = Ids(Field(form, "selectedMessageIds"));
				for (int i = box.Count - 1; i >= 0; i--)
				{
					bool chosen = action == "empty" || ids.Contains((int)Num(box[i]["messageId"]));
					if (!chosen)
					{
						continue;
					}
					if (action == "markAsRead")
					{
						box[i]["messageRead"] = 1;
						box[i]["unread"] = 0;
					}
					else
					{
						box.RemoveAt(i);
					}
				}
				return Ok(answer);
			}
			int max = IntField(form, "maxmailid");
			JsonArray list = new JsonArray();
			foreach (JsonNode m in box)
			{
				if (Num(m["messageId"]) > max)
				{
					list.Add(Header((JsonObject)m));
				}
			}
			answer["messages"] = list;
			seed["hasNewReceiveMail"] = false;
			return Ok(answer);
		}

		// sendeEmail.php: emailTo (a player's name), subject, message. The mail goes into the
		// outbox and, to a player the server knows, into that player's inbox.
		private string Php_sendeEmail(Dictionary<string, string> form)
		{
			LoadMail();
			string to = Field(form, "emailTo").Trim();
			string subject = Field(form, "subject");
			string body = Field(form, "message");
			if (to == "")
			{
				return Error("Whom is the mail for?", 302);
			}
			JsonObject player = (JsonObject)seed["player"];
			string me = (string)player["name"];
			long toId = -1;
			if (string.Equals(to, me, StringComparison.OrdinalIgnoreCase))
			{
				toId = Num(player["userId"]);
			}
			foreach (JsonNode p in (JsonArray)mailData["players"])
			{
				if (string.Equals((string)p["name"], to, StringComparison.OrdinalIgnoreCase))
				{
					toId = Num(p["userId"]);
				}
			}
			if (toId < 0)
			{
				return Error("There is no player named " + to + ".", 303);
			}
			long now = Now();
			JsonObject sent = AddMail("outbox", to, Num(player["userId"]), subject, body, now, 0);
			sent["toUserId"] = toId;
			sent["messageRead"] = 1;
			sent["unread"] = 0;
			if (toId == Num(player["userId"]))
			{
				AddMail("inbox", me, toId, subject, body, now, 0);
				seed["hasNewReceiveMail"] = true;
			}
			JsonObject answer = new JsonObject();
			answer["message"] = Header(sent);
			return Ok(answer);
		}
	
		// ---- chat ----

		// chat channel (1 global, 2 alliance, 3 private, 4 alliance help, 5 officers) -> its lines
		private Dictionary<int, JsonArray> chats;
		private int nextChatId = 1;

		private void LoadChat()
		{
			if (chats != null)
			{
				return;
			}
			chats = new Dictionary<int, JsonArray>();
			for (int ch = 1; ch <= 5; ch++)
			{
				chats[ch] = new JsonArray();
			}
			long now = Now();
			foreach (JsonNode c in (JsonArray)((JsonObject)ReadData("chat.json"))["global"])
			{
				AddChat(1, Num(c["userId"]), (string)c["name"], (string)c["message"], Num(c["allianceId"]), (string)c["allianceName"], now - Num(c["secondsAgo"]));
			}
			foreach (JsonNode c in (JsonArray)((JsonObject)ReadData("chat.json"))["alliance"])
			{
				AddChat(2, Num(c["userId"]), (string)c["name"], (string)c["message"], Num(c["allianceId"]), (string)c["allianceName"], now - Num(c["secondsAgo"]));
			}
			// the seed's private lines take their ids with the others, before any line sent
			PrivateLines();
		}

		// A chat line as the client reads it: a0 name, a3 text, a4 user id, a6 chat id, a7 time,
		// a8/a9 alliance id and name.
		private JsonArray AddChat(int ch, long userId, string name, string message, long allianceId, string allianceName, long time)
		{
			JsonArray line = new JsonArray();
			line.Add(name);
			line.Add(null);
			line.Add(null);
			line.Add(message);
			line.Add(userId.ToString());
			line.Add(null);
			line.Add(nextChatId++);
			line.Add(time);
			line.Add(allianceId);
			line.Add(allianceName);
			chats[ch].Add(line);
			return line;
		}

		// getChat.php: curNewest1/2/3/5 (the newest chat id the client has of each channel) ->
		// data { newChats { "<ch>": [lines newer] }, nextNewests { "<ch>": newest id } }. The
		// asker's own lines (a4 its tvuid) newer than an answer it had are left out: the client
		// added them as it sent them. A channel it asks with -1 (a new start, a new alliance) it
		// shows none of, so its own lines come too; not its private lines, which the client reads
		// each as one it received (ChatMenu.getChat: "to" You). A channel with no line answers 0
		// as its newest (ids start at 1), so the next ask is no new start's and leaves out the
		// asker's first line there.
		private string Php_getChat(Dictionary<string, string> form)
		{
			LoadChat();
			string asker = Field(form, "tvuid");
			JsonObject newChats = new JsonObject();
			JsonObject next = new JsonObject();
			for (int ch = 1; ch <= 5; ch++)
			{
				int have = IntField(form, "curNewest" + ch);
				JsonArray list = new JsonArray();
				long newest = Math.Max(have, 0);
				foreach (JsonNode line in chats[ch])
				{
					long id = Num(line[6]);
					if (id > have)
					{
						if ((have < 0 && ch != 3) || (string)line[4] != asker)
						{
							list.Add(line.DeepClone());
						}
						newest = Math.Max(newest, id);
					}
				}
				newChats[ch.ToString()] = list;
				next[ch.ToString()] = newest;
			}
			JsonObject data = new JsonObject();
			data["newChats"] = newChats;
			data["nextNewests"] = next;
			AllianceChatData(data, form);
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			answer["resmicrotime"] = Now();
			return Ok(answer);
		}

		// sendChat.php: ctype (1 global, 2 alliance, 3 private to "name"), comment. The line joins
		// its channel (a private line: to a player the server knows; recipientId 0 if none).
		private string Php_sendChat(Dictionary<string, string> form)
		{
			LoadChat();
			int ch = IntField(form, "ctype");
			string comment = Field(form, "comment");
			if (comment.Trim() == "")
			{
				return Error("Say something.", 401);
			}
			if (!chats.ContainsKey(ch))
			{
				ch = 1;
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject answer = new JsonObject();
			JsonObject data = new JsonObject();
			if (ch == 3)
			{
				string to = Field(form, "name");
				long toId = 0;
				LoadMail();
				foreach (JsonNode p in (JsonArray)mailData["players"])
				{
					if (string.Equals((string)p["name"], to, StringComparison.OrdinalIgnoreCase))
					{
						toId = Num(p["userId"]);
					}
				}
				data["recipientId"] = toId;
				data["online"] = 0;
				if (toId == 0)
				{
					answer["data"] = data;
					return Ok(answer);
				}
			}
			JsonArray line = AddChat(ch, Num(player["userId"]), (string)player["name"], comment, Num(player["allianceId"]), "", Now());
			data["newChatId"] = Num(line[6]);
			answer["data"] = data;
			answer["allianceOfficer"] = MyOfficerInfo();
			return Ok(answer);
		}
}
}
