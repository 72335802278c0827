// Stand-in for the game server: the social parts beside chat and the alliances. The alliance
// channels of getChat.php carry the lines of the player's own alliance only, with its officers'
// ranks (allianceOfficer {"<userId>": officerType}) and its MVPs (mvp {dat: [userIds]}), as the
// chat reads them; getUserInformation.php answers a player's profile (PlayerProfile) from the
// players the server knows: the player, the alliances' members and mail.json's players.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The alliance channels (2 alliance, 4 help, 5 officers) of getChat.php's newChats keep the
		// lines of the player's alliance; data gets the alliance's officers and MVPs.
		private void AllianceChatData(JsonObject data, JsonObject newChats)
		{
			JsonObject alliance = MyAllianceOrNull();
			long allianceId = alliance == null ? -1 : Num(alliance["allianceId"]);
			foreach (string ch in new string[] { "2", "4", "5" })
			{
				JsonArray kept = new JsonArray();
				foreach (JsonNode line in (JsonArray)newChats[ch])
				{
					if (Num(line[8]) == allianceId)
					{
						kept.Add(line.DeepClone());
					}
				}
				newChats[ch] = kept;
			}
			JsonObject officers = new JsonObject();
			JsonArray mvps = new JsonArray();
			if (alliance != null)
			{
				foreach (JsonNode m in (JsonArray)alliance["members"])
				{
					officers[Num(m["userId"]).ToString()] = Num(m["officerType"]);
					if (Num(m["isMVP"]) != 0)
					{
						mvps.Add(Num(m["userId"]));
					}
				}
			}
			data["allianceOfficer"] = officers;
			data["mvp"] = new JsonObject { ["dat"] = mvps };
		}

		// sendChat.php's allianceOfficer: the player's rank in the alliance and whether an MVP.
		private JsonObject MyOfficerInfo()
		{
			JsonObject officer = new JsonObject();
			JsonObject alliance = MyAllianceOrNull();
			JsonObject me = alliance == null ? null : MemberOf(alliance, PlayerId());
			if (me != null)
			{
				officer[PlayerId().ToString()] = Num(me["officerType"]);
			}
			officer["mvp"] = me == null ? 0 : Num(me["isMVP"]);
			return officer;
		}

		// getUserInformation.php: uid -> userInfo {a0: {userId, name, title (level), might,
		// allianceId, allianceName, portraitname, mightKilled, rankKilled, maxkinghtlevel}} and the
		// player's own rank in its alliance (userOfficerType).
		private string Php_getUserInformation(Dictionary<string, string> form)
		{
			long uid = IntField(form, "uid");
			JsonObject info = null;
			JsonObject player = (JsonObject)seed["player"];
			if (uid == PlayerId())
			{
				JsonObject mine = MyAllianceOrNull();
				info = ProfileOf(uid, player, mine);
				info["portraitname"] = player["portraitname"] == null ? "" : (string)player["portraitname"];
			}
			foreach (JsonNode a in Alliances())
			{
				SyncPlayerMember((JsonObject)a);
				JsonObject m = MemberOf((JsonObject)a, uid);
				if (info == null && m != null)
				{
					info = ProfileOf(uid, m, (JsonObject)a);
				}
			}
			LoadMail();
			foreach (JsonNode p in (JsonArray)mailData["players"])
			{
				if (info == null && Num(p["userId"]) == uid)
				{
					info = ProfileOf(uid, p, null);
					info["allianceId"] = Num(p["allianceId"]);
					info["allianceName"] = (string)p["allianceName"];
				}
			}
			if (info == null)
			{
				return Error("There is no such player.", 414);
			}
			JsonObject answer = new JsonObject();
			answer["userInfo"] = new JsonObject { ["a0"] = info };
			answer["userOfficerType"] = Num(player["officerType"]);
			return Ok(answer);
		}

		// A profile from the data's row of the player (name, title, might, mightKilled, rankKilled,
		// maxKnightLevel) and its alliance.
		private static JsonObject ProfileOf(long uid, JsonNode row, JsonObject alliance)
		{
			JsonObject info = new JsonObject();
			info["userId"] = uid;
			info["name"] = (string)row["name"];
			info["title"] = Num(row["title"]);
			info["might"] = Num(row["might"]);
			info["allianceId"] = alliance == null ? 0 : Num(alliance["allianceId"]);
			info["allianceName"] = alliance == null ? "" : (string)alliance["name"];
			info["portraitname"] = "";
			info["mightKilled"] = Num(row["mightKilled"]);
			info["rankKilled"] = Num(row["rankKilled"]);
			info["maxkinghtlevel"] = Num(row["maxKnightLevel"]);
			return info;
		}
	}
}
