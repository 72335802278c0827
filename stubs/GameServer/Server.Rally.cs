// Stand-in for the game server: the rallies of the war hall. A rally starts with the player's rally
// march (march.php type 21 with rallyTime, the minutes it gathers): a member of an alliance whose
// city has a war hall (building type 24) rallies on another lord's city. While it gathers, the march
// waits at home (marchStatus 6, "Rallying") and the rally is listed for the alliance (getRallyList.php,
// getRallyDetail.php in Server.World.cs; rallyStatus 1, waiting). When its time is up the march
// leaves (marchStatus 1; the rally attacks, rallyStatus 2) and fights on arrival like an attack;
// the rally is over when the march is home. rally.php type 3 (rallyId, cityId) stops a gathering
// rally: its troops are home at once.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private int nextRallyId = 1;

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
			JsonObject update = new JsonObject();
			update["marchStatus"] = 1;
			update["marchUnixTime"] = start;
			update["destinationUnixTime"] = start + travel;
			update["returnUnixTime"] = start + 2 * travel;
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

		// The marches in a rally (the initiator's): who, their state, when, their troops.
		private JsonObject RallyPartners(JsonObject rally)
		{
			JsonObject partners = new JsonObject();
			JsonObject march = Need(Need(seed, "outgoing_marches"), "c" + Num(rally["cityId"]))["m" + Num(rally["marchId"])] as JsonObject;
			if (march == null)
			{
				return partners;
			}
			JsonObject partner = new JsonObject();
			partner["fromUserId"] = Num(rally["fromUserId"]);
			partner["fromName"] = (string)rally["fromName"];
			partner["fromUserPhoto"] = (string)rally["fromUserPhoto"];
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
			partners["p" + Num(rally["fromUserId"])] = partner;
			return partners;
		}

		// The player's rally marches as the rally messages carry them (the war hall's list answer).
		private JsonArray RallyMarches()
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> r in rallies)
			{
				JsonObject march = Need(Need(seed, "outgoing_marches"), "c" + Num(r.Value["cityId"]))["m" + Num(r.Value["marchId"])] as JsonObject;
				if (march == null || Num(march["marchStatus"]) == 0)
				{
					continue;
				}
				JsonObject m = new JsonObject();
				m["marchId"] = Num(march["marchId"]);
				m["marchType"] = Num(march["marchType"]);
				m["marchStatus"] = Num(march["marchStatus"]);
				m["fromX"] = Num(march["fromXCoord"]);
				m["fromY"] = Num(march["fromYCoord"]);
				m["toX"] = Num(march["toXCoord"]);
				m["toY"] = Num(march["toYCoord"]);
				m["startTimeStamp"] = Num(march["marchUnixTime"]);
				m["endTimeStamp"] = Num(march["marchStatus"]) == 8 ? Num(march["returnUnixTime"]) : Num(march["destinationUnixTime"]);
				m["rallyId"] = Num(march["rallyId"]);
				list.Add(m);
			}
			return list;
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
