// Stand-in for the game server: the rallies of the war hall. A rally starts with the player's rally
// march (march.php type 21 with rallyTime, the minutes it gathers): a member of an alliance whose
// city has a war hall (building type 24) rallies on another lord's city. While it gathers, the march
// waits at home (marchStatus 6, "Rallying") and the rally is listed for the alliance (getRallyList.php,
// getRallyDetail.php in Server.World.cs; rallyStatus 1, waiting). When its time is up the march
// leaves (marchStatus 1; the rally attacks, rallyStatus 2) and fights on arrival like an attack;
// the rally is over when the march is home. rally.php type 3 (rallyId, cityId) stops a gathering
// rally: its troops are home at once. Other lords' rallies come from data/map.json (rallies, made at
// the server's start): a member of their alliance joins one (march.php type 13 with rallyId) while
// the Alliance vs Alliance event runs (the client ends a type 13 march outside it) with a march to
// the initiator's city that must be there before the rally leaves; it waits there (marchStatus 6),
// leaves with the rally and fights on arrival like an attack.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private int nextRallyId = 1;
		// seconds a rally fights at its target before its survivors turn home
		private const long RallyFight = 6;
		private bool ralliesMade;

		// The rallies of data/map.json, once: gathering since startedMinutesAgo, leaving in minutesLeft.
		private void MakeRallies()
		{
			JsonArray list = MapData()["rallies"] as JsonArray;
			if (ralliesMade || list == null)
			{
				return;
			}
			ralliesMade = true;
			long now = Now();
			foreach (JsonNode r in list)
			{
				JsonObject from = TileAt((int)Num(r["fromX"]), (int)Num(r["fromY"]));
				JsonObject target = TileAt((int)Num(r["toX"]), (int)Num(r["toY"]));
				long troops = 0;
				foreach (KeyValuePair<string, JsonNode> u in (JsonObject)r["units"])
				{
					troops += Num(u.Value);
				}
				int rallyId = nextRallyId++;
				JsonObject rally = new JsonObject();
				rally["rallyId"] = rallyId;
				rally["rallyStatus"] = 1;
				rally["allianceId"] = Num(r["allianceId"]);
				rally["fromUserId"] = Num(r["fromUserId"]);
				rally["fromName"] = (string)from["userName"];
				rally["fromUserPhoto"] = "";
				rally["fromX"] = Num(r["fromX"]);
				rally["fromY"] = Num(r["fromY"]);
				rally["toName"] = (string)target["userName"];
				rally["toX"] = Num(r["toX"]);
				rally["toY"] = Num(r["toY"]);
				rally["curCount"] = 1;
				rally["maxCount"] = Num(r["maxCount"]);
				rally["curSize"] = troops;
				rally["maxSize"] = Num(r["maxCount"]) * Num(r["troopsPerMarch"]);
				rally["startTimeStamp"] = now - Num(r["startedMinutesAgo"]) * 60;
				rally["endTimeStamp"] = now + Num(r["minutesLeft"]) * 60;
				rally["units"] = r["units"].DeepClone();
				rally["travel"] = Travel(Num(r["fromX"]), Num(r["fromY"]), Num(r["toX"]), Num(r["toY"]), (JsonObject)r["units"]);
				rallies["r" + rallyId] = rally;
			}
		}

		// Seconds from one tile to another at the pace of the slowest of the troops.
		private long Travel(long x1, long y1, long x2, long y2, JsonObject units)
		{
			long slowest = long.MaxValue;
			foreach (KeyValuePair<string, JsonNode> u in units)
			{
				JsonNode t = TroopData()[u.Key.Substring(1)];
				slowest = Math.Min(slowest, Math.Max(1, t != null ? Num(t["SPEED"]) : 100));
			}
			return Math.Max(5, (long)Math.Ceiling(Distance(x1, y1, x2, y2) * 600.0 / slowest));
		}

		// The rallies of the data whose time has come: a gathering one leaves with the marches that
		// joined it, an attacking one is over once it has arrived.
		private void ResolveRallies()
		{
			MakeRallies();
			long now = Now();
			List<string> over = new List<string>();
			foreach (KeyValuePair<string, JsonNode> r in rallies)
			{
				JsonObject rally = (JsonObject)r.Value;
				if (rally["travel"] == null)
				{
					// the player's own rally: its march leads it
					continue;
				}
				if (Num(rally["rallyStatus"]) == 1 && Num(rally["endTimeStamp"]) <= now)
				{
					long start = Num(rally["endTimeStamp"]);
					rally["rallyStatus"] = 2;
					rally["startTimeStamp"] = start;
					rally["endTimeStamp"] = start + Num(rally["travel"]);
					foreach (KeyValuePair<string, JsonNode> c in Need(seed, "outgoing_marches"))
					{
						foreach (KeyValuePair<string, JsonNode> m in (JsonObject)c.Value)
						{
							JsonObject march = (JsonObject)m.Value;
							if (Num(march["rallyId"]) == Num(rally["rallyId"]) && Num(march["marchStatus"]) == 6)
							{
								JoinedLeaves(int.Parse(c.Key.Substring(1)), march, rally);
							}
						}
					}
				}
				else if (Num(rally["rallyStatus"]) == 2 && Num(rally["endTimeStamp"]) <= now)
				{
					over.Add(r.Key);
				}
			}
			foreach (string key in over)
			{
				rallies.Remove(key);
			}
		}

		// A march that joined a rally leaves with it for the rally's target.
		private void JoinedLeaves(int cid, JsonObject march, JsonObject rally)
		{
			long start = Num(rally["startTimeStamp"]);
			long travel = Num(rally["travel"]);
			march["marchStatus"] = 1;
			march["toXCoord"] = Num(rally["toX"]);
			march["toYCoord"] = Num(rally["toY"]);
			march["marchUnixTime"] = start;
			march["destinationUnixTime"] = start + travel;
			march["returnUnixTime"] = start + 2 * travel;
			JsonObject update = new JsonObject();
			update["marchStatus"] = 1;
			update["toXCoord"] = Num(rally["toX"]);
			update["toYCoord"] = Num(rally["toY"]);
			update["marchUnixTime"] = start;
			update["destinationUnixTime"] = start + travel;
			update["returnUnixTime"] = start + 2 * travel;
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
		}

		// Why the player's march of total troops cannot join rally rallyId at (x, y) (null: it can).
		private string JoinRefused(int rallyId, int x, int y, long total, long travel)
		{
			// the client keeps a march that joins a rally (type 13) only while the Alliance vs Alliance
			// event runs: from its sign-up to its combat (seed ava.status 1, 2, 3 or 7)
			JsonObject ava = seed["ava"] as JsonObject;
			long avaStatus = ava == null ? 0 : Num(ava["status"]);
			if (avaStatus != 1 && avaStatus != 2 && avaStatus != 3 && avaStatus != 7)
			{
				return "Rallies are joined during the Alliance vs Alliance event.";
			}
			JsonObject rally = rallies["r" + rallyId] as JsonObject;
			if (rally == null || Num(rally["allianceId"]) != Num(seed["player"]["allianceId"]) || Num(seed["player"]["allianceId"]) == 0)
			{
				return "That rally is over.";
			}
			if (Num(rally["fromUserId"]) == Num(seed["player"]["userId"]))
			{
				return "You lead that rally.";
			}
			if (Num(rally["rallyStatus"]) != 1 || x != Num(rally["fromX"]) || y != Num(rally["fromY"]))
			{
				return "That rally has left.";
			}
			if (Num(rally["curCount"]) >= Num(rally["maxCount"]) || Num(rally["curSize"]) + total > Num(rally["maxSize"]))
			{
				return "That rally is full.";
			}
			if (Now() + travel > Num(rally["endTimeStamp"]))
			{
				return "Your troops would arrive after the rally has left.";
			}
			return null;
		}

		// The march joins the rally: it is counted in it and goes to the initiator's city.
		private void StartJoin(JsonObject march, int rallyId, long total)
		{
			JsonObject rally = (JsonObject)rallies["r" + rallyId];
			march["rallyId"] = rallyId;
			rally["curCount"] = Num(rally["curCount"]) + 1;
			rally["curSize"] = Num(rally["curSize"]) + total;
		}

		// A march that joins a rally is at the initiator's city: it waits there until the rally leaves.
		private void JoinArrives(int cid, JsonObject march)
		{
			JsonObject rally = rallies["r" + Num(march["rallyId"])] as JsonObject;
			if (rally != null && Num(rally["rallyStatus"]) == 2)
			{
				// the rally left while no one asked the server: the march goes with it
				JoinedLeaves(cid, march, rally);
				return;
			}
			long end = rally != null ? Num(rally["endTimeStamp"]) : Now();
			march["marchStatus"] = 6;
			march["joined"] = 1;
			march["marchUnixTime"] = Num(march["destinationUnixTime"]);
			march["destinationUnixTime"] = end;
			JsonObject update = new JsonObject();
			update["marchStatus"] = 6;
			update["marchUnixTime"] = Num(march["marchUnixTime"]);
			update["destinationUnixTime"] = end;
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
		}

		// Why a rally on target from the city cannot start (null: it can).
		private string RallyRefused(int cid, JsonObject target, int minutes)
		{
			if (Num(seed["player"]["allianceId"]) == 0)
			{
				return "Only a member of an alliance can start a rally.";
			}
			if (BuildingLevelOf(cid, 24) <= 0)
			{
				return "A rally needs a war hall in the city.";
			}
			if (Num(target["tileType"]) != 51 || Num(target["tileUserId"]) == 0 || Num(target["tileUserId"]) == Num(seed["player"]["userId"]))
			{
				return "A rally goes against another lord's city.";
			}
			JsonObject mine = MyAllianceOrNull();
			if (mine != null && target["allianceName"] != null && (string)target["allianceName"] == (string)mine["name"])
			{
				return "A rally does not go against your own alliance.";
			}
			if (minutes < 1 || minutes > 60)
			{
				return "A rally gathers for 1 to 60 minutes.";
			}
			return null;
		}

		// The rally of the march just made: the march waits the rally's minutes at home, then goes
		// the way it would have gone. Up to one march a war hall level joins the initiator's; the
		// rally takes as many troops as those marches may (troopsPerMarch each).
		private void StartRally(int cid, JsonObject march, int minutes, long troops, long troopsPerMarch)
		{
			long now = Now();
			long travel = Num(march["destinationUnixTime"]) - Num(march["marchUnixTime"]);
			long end = now + minutes * 60L;
			int rallyId = nextRallyId++;
			march["rallyId"] = rallyId;
			march["marchStatus"] = 6;
			march["rallyTravel"] = travel;
			march["destinationUnixTime"] = end;
			march["returnUnixTime"] = end + 2 * travel;
			JsonObject player = (JsonObject)seed["player"];
			JsonObject target = TileAt((int)Num(march["toXCoord"]), (int)Num(march["toYCoord"]));
			long maxCount = 1 + BuildingLevelOf(cid, 24);
			JsonObject rally = new JsonObject();
			rally["rallyId"] = rallyId;
			rally["rallyStatus"] = 1;
			rally["allianceId"] = Num(player["allianceId"]);
			rally["fromUserId"] = Num(player["userId"]);
			rally["fromName"] = (string)player["name"];
			rally["fromUserPhoto"] = (string)player["portraitname"];
			rally["fromX"] = Num(march["fromXCoord"]);
			rally["fromY"] = Num(march["fromYCoord"]);
			rally["toName"] = (string)target["userName"];
			rally["toX"] = Num(march["toXCoord"]);
			rally["toY"] = Num(march["toYCoord"]);
			rally["curCount"] = 1;
			rally["maxCount"] = maxCount;
			rally["curSize"] = troops;
			rally["maxSize"] = maxCount * troopsPerMarch;
			rally["startTimeStamp"] = now;
			rally["endTimeStamp"] = end;
			rally["cityId"] = cid;
			rally["marchId"] = Num(march["marchId"]);
			rallies["r" + rallyId] = rally;
		}

		// A rally's time is up: its march leaves now and the rally attacks until it arrives.
		private void RallyLeaves(int cid, JsonObject march)
		{
			long start = Num(march["destinationUnixTime"]);
			long travel = Num(march["rallyTravel"]);
			march["marchStatus"] = 1;
			march["marchUnixTime"] = start;
			march["destinationUnixTime"] = start + travel;
			march["returnUnixTime"] = start + 2 * travel;
			JsonObject rally = rallies["r" + Num(march["rallyId"])] as JsonObject;
			if (rally != null)
			{
				rally["rallyStatus"] = 2;
				rally["startTimeStamp"] = start;
				rally["endTimeStamp"] = start + travel;
			}
			// the client takes a rally march's times from the rally messages (getRallyList.php): the
			// seed update tells its state only (times would make it merge the seed's older state)
			JsonObject update = new JsonObject();
			update["marchStatus"] = 1;
			Need(marchUpdates, "c" + cid)["m" + Num(march["marchId"])] = update;
		}

		// The lord a rally goes against, as the war hall's rally details show him.
		private JsonObject RallyTarget(JsonObject rally)
		{
			JsonObject tile = TileAt((int)Num(rally["toX"]), (int)Num(rally["toY"]));
			JsonObject target = new JsonObject();
			target["userName"] = (string)tile["userName"];
			target["userPhoto"] = tile["portraitname"] != null ? (string)tile["portraitname"] : "";
			target["allianceName"] = tile["allianceName"] != null ? (string)tile["allianceName"] : "";
			return target;
		}

		// The marches in a rally: the initiator's (the player's march, or the data's troops) and the
		// player's that joined it: who, their state, when, their troops.
		private JsonObject RallyPartners(JsonObject rally)
		{
			JsonObject partners = new JsonObject();
			if (rally["units"] != null)
			{
				JsonObject lead = new JsonObject();
				lead["fromUserId"] = Num(rally["fromUserId"]);
				lead["fromName"] = (string)rally["fromName"];
				lead["fromUserPhoto"] = (string)rally["fromUserPhoto"];
				lead["marchStatus"] = 6;
				lead["endTime"] = Num(rally["endTimeStamp"]);
				lead["units"] = rally["units"].DeepClone();
				partners["p" + Num(rally["fromUserId"])] = lead;
			}
			JsonObject player = (JsonObject)seed["player"];
			foreach (KeyValuePair<string, JsonNode> c in Need(seed, "outgoing_marches"))
			{
				foreach (KeyValuePair<string, JsonNode> m in (JsonObject)c.Value)
				{
					JsonObject march = (JsonObject)m.Value;
					if (Num(march["rallyId"]) != Num(rally["rallyId"]) || Num(march["marchStatus"]) == 0)
					{
						continue;
					}
					JsonObject partner = new JsonObject();
					partner["fromUserId"] = Num(player["userId"]);
					partner["fromName"] = (string)player["name"];
					partner["fromUserPhoto"] = (string)player["portraitname"];
					partner["marchStatus"] = Num(march["marchStatus"]);
					partner["endTime"] = Num(march["destinationUnixTime"]);
					JsonObject units = new JsonObject();
					for (int i = 1; i < 34; i++)
					{
						if (Num(march["unit" + i + "Count"]) > 0)
						{
							units["u" + i] = Num(march["unit" + i + "Count"]);
						}
					}
					partner["units"] = units;
					partners["p" + Num(player["userId"])] = partner;
				}
			}
			return partners;
		}

		// The player's rally marches as the rally messages carry them (the war hall's list answer).
		private JsonArray RallyMarches()
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> r in rallies)
			{
				if (r.Value["marchId"] == null)
				{
					continue;
				}
				JsonObject march = Need(Need(seed, "outgoing_marches"), "c" + Num(r.Value["cityId"]))["m" + Num(r.Value["marchId"])] as JsonObject;
				if (march == null || Num(march["marchStatus"]) == 0)
				{
					continue;
				}
				JsonObject m = new JsonObject();
				m["marchId"] = Num(march["marchId"]);
				m["marchType"] = Num(march["marchType"]);
				m["fromX"] = Num(march["fromXCoord"]);
				m["fromY"] = Num(march["fromYCoord"]);
				m["toX"] = Num(march["toXCoord"]);
				m["toY"] = Num(march["toYCoord"]);
				long status = Num(march["marchStatus"]);
				long start = Num(march["marchUnixTime"]);
				long end = Num(march["destinationUnixTime"]);
				if (status == 8)
				{
					// it fought on arrival (Server.March.cs Arrive): its survivors fight on the map for
					// RallyFight seconds (status 2, the client's fight animation, which March waits for
					// before it shows the way home), then turn home; one none of whose troops survived
					// is over at once (status 8 starting at its end, March.changeRallyMarchItem)
					start = Num(march["returnUnixTime"]) - (Survivors(march) > 0 ? Num(march["rallyTravel"]) : 0);
					end = Num(march["returnUnixTime"]);
					if (Survivors(march) > 0 && Now() < start)
					{
						status = 2;
						end = start;
						start = Num(march["destinationUnixTime"]);
					}
				}
				m["marchStatus"] = status;
				m["startTimeStamp"] = start;
				m["endTimeStamp"] = end;
				m["rallyId"] = Num(march["rallyId"]);
				list.Add(m);
			}
			return list;
		}

		// The troops of a march that turn home.
		private static long Survivors(JsonObject march)
		{
			long n = 0;
			for (int i = 1; i < 34; i++)
			{
				n += Num(march["unit" + i + "Return"]);
			}
			return n;
		}

		// rally.php: type 3 (rallyId, cityId) stops the player's gathering rally: the rally is over,
		// its march's troops are back in the city at once.
		private string Php_rally(Dictionary<string, string> form)
		{
			ResolveMarches();
			int type = IntField(form, "type");
			if (type != 3)
			{
				return Error("That rally request is not possible here.", 112);
			}
			JsonObject rally = rallies["r" + IntField(form, "rallyId")] as JsonObject;
			if (rally == null || Num(rally["fromUserId"]) != Num(seed["player"]["userId"]))
			{
				return Error("That rally is over.", 701);
			}
			int cid = (int)Num(rally["cityId"]);
			JsonObject march = Need(Need(seed, "outgoing_marches"), "c" + cid)["m" + Num(rally["marchId"])] as JsonObject;
			if (march == null || Num(march["marchStatus"]) != 6)
			{
				return Error("The rally's troops have left.", 113);
			}
			for (int i = 1; i < 34; i++)
			{
				march["unit" + i + "Return"] = Num(march["unit" + i + "Count"]);
			}
			ComeHome(cid, march);
			return Ok(new JsonObject());
		}
	}
}
