// Stand-in for the game server: the leaderboards (might, might gained, troops killed, campaign
// troop kills), the settings menu's invite-code entrance and the Privetor ID account (sign up,
// sign in).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// getLeaderboard.php: action (1 browse, 2 search), page (from 0), keyword (search), type
		// (might / gained / killed), date (all / thisweek / lastweek). The other lords of
		// data/leaderboard.json and the player (might from the seed) ranked by the type's score, the
		// page's rows as leaderboard.a0..aN { rank, userId, displayName, allianceId, allianceName,
		// might (the score) }, totalPlayer (of the search), pageSize, lastUpdate (when the might
		// board was counted).
		private string Php_getLeaderboard(Dictionary<string, string> form)
		{
			JsonObject board = (JsonObject)ReadData("leaderboard.json");
			string type = Field(form, "type");
			string date = Field(form, "date");
			if (type != "might" && type != "gained" && type != "killed")
			{
				return Error("Unknown leaderboard.", 100);
			}
			if (type == "might" || (date != "thisweek" && date != "lastweek"))
			{
				date = "all";
			}
			List<JsonObject> lords = new List<JsonObject>();
			foreach (JsonNode node in (JsonArray)board["players"])
			{
				lords.Add((JsonObject)node);
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			self["might"] = Num(player["might"]);
			JsonObject selfStats = Obj(seed, "leaderboard");
			self["gained"] = selfStats == null || selfStats["gained"] == null ? new JsonObject() : selfStats["gained"].DeepClone();
			self["killed"] = selfStats == null || selfStats["killed"] == null ? new JsonObject() : selfStats["killed"].DeepClone();
			// all time: the kills of the battle reports, as the Cities stats and the profile count them
			((JsonObject)self["killed"])["all"] = PlayerKills();
			lords.Add(self);

			List<long> scores = new List<long>();
			for (int i = 0; i < lords.Count; i++)
			{
				scores.Add(type == "might" ? Num(lords[i]["might"]) : Num(Obj(lords[i], type) == null ? null : Obj(lords[i], type)[date]));
			}
			// rank by score (highest first; equal scores keep the file's order)
			List<int> order = new List<int>();
			for (int i = 0; i < lords.Count; i++)
			{
				int at = order.Count;
				while (at > 0 && scores[order[at - 1]] < scores[i])
				{
					at--;
				}
				order.Insert(at, i);
			}

			string keyword = Field(form, "keyword").ToLowerInvariant();
			bool search = IntField(form, "action") == 2 && keyword != "";
			List<int> rows = new List<int>();
			for (int r = 0; r < order.Count; r++)
			{
				if (!search || ((string)lords[order[r]]["name"]).ToLowerInvariant().Contains(keyword))
				{
					rows.Add(r);
				}
			}

			int pageSize = (int)Num(board["pageSize"]);
			int first = Math.Max(IntField(form, "page"), 0) * pageSize;
			JsonObject page = new JsonObject();
			for (int i = 0; i < pageSize && first + i < rows.Count; i++)
			{
				int r = rows[first + i];
				JsonObject lord = lords[order[r]];
				JsonObject row = new JsonObject();
				row["rank"] = r + 1;
				row["userId"] = Num(lord["userId"]);
				row["displayName"] = (string)lord["name"];
				row["allianceId"] = Num(lord["allianceId"]);
				if (Num(lord["allianceId"]) > 0)
				{
					row["allianceName"] = (string)lord["allianceName"];
				}
				row["might"] = scores[order[r]];
				page["a" + i] = row;
			}
			JsonObject answer = new JsonObject();
			answer["leaderboard"] = page;
			answer["totalPlayer"] = rows.Count;
			answer["pageSize"] = pageSize;
			answer["lastUpdate"] = Now() - Num(board["countedSecondsAgo"]);
			return Ok(answer);
		}

		// pveTroopKillLeaderboard.php: dateType (0 all time, 1 this week, 2 last week), page (from 1),
		// pageSize. The campaign troop kills ("campaign" of data/leaderboard.json; the player's from
		// seed.leaderboard.campaign) ranked highest first: data [{ rank, userId, displayName,
		// allianceId, allianceName, score }] of the page, total, the player's position (0 without
		// kills) and score.
		private string Php_pveTroopKillLeaderboard(Dictionary<string, string> form)
		{
			JsonObject board = (JsonObject)ReadData("leaderboard.json");
			string[] dates = new string[] { "all", "thisweek", "lastweek" };
			int dateType = IntField(form, "dateType");
			string date = dateType >= 0 && dateType < dates.Length ? dates[dateType] : "all";
			List<JsonObject> lords = new List<JsonObject>();
			List<long> scores = new List<long>();
			foreach (JsonNode node in (JsonArray)board["players"])
			{
				JsonObject lord = (JsonObject)node;
				lords.Add(lord);
				scores.Add(Num(Obj(lord, "campaign") == null ? null : Obj(lord, "campaign")[date]));
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			JsonObject selfStats = Obj(Obj(seed, "leaderboard"), "campaign");
			long selfScore = selfStats == null ? 0 : Num(selfStats[date]);
			return RankedPage(lords, scores, self, selfScore, form);
		}

		// The player (self, selfScore) ranked among the lords by score, highest first (no score, no
		// rank): data [{ rank, userId, displayName, allianceId, allianceName, score }] of the form's page
		// (page from 1, pageSize), total, the player's position (0 unranked) and score.
		private string RankedPage(List<JsonObject> lords, List<long> scores, JsonObject self, long selfScore, Dictionary<string, string> form)
		{
			lords.Add(self);
			scores.Add(selfScore);
			List<int> order = new List<int>();
			for (int i = 0; i < lords.Count; i++)
			{
				if (scores[i] <= 0)
				{
					continue;
				}
				int at = order.Count;
				while (at > 0 && scores[order[at - 1]] < scores[i])
				{
					at--;
				}
				order.Insert(at, i);
			}
			int pageSize = Math.Max(IntField(form, "pageSize"), 1);
			int first = (Math.Max(IntField(form, "page"), 1) - 1) * pageSize;
			JsonArray data = new JsonArray();
			for (int r = first; r < first + pageSize && r < order.Count; r++)
			{
				JsonObject lord = lords[order[r]];
				JsonObject row = new JsonObject();
				row["rank"] = r + 1;
				row["userId"] = Num(lord["userId"]);
				row["displayName"] = (string)lord["name"];
				row["allianceId"] = Num(lord["allianceId"]);
				row["allianceName"] = Num(lord["allianceId"]) > 0 ? (string)lord["allianceName"] : "";
				row["score"] = scores[order[r]];
				data.Add(row);
			}
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			answer["total"] = order.Count;
			answer["position"] = order.IndexOf(lords.Count - 1) + 1;
			answer["score"] = selfScore;
			return Ok(answer);
		}

		private string AllianceNameOf(long allianceId)
		{
			if (allianceId <= 0)
			{
				return "";
			}
			JsonObject alliances = (JsonObject)ReadData("alliances.json");
			foreach (JsonNode node in (JsonArray)alliances["alliances"])
			{
				if (Num(node["allianceId"]) == allianceId)
				{
					return (string)node["name"];
				}
			}
			return "";
		}

		// inviteCode.php, op check_redeem_entrance: whether the settings menu shows the "redeem an
		// invite code" entry (data/settings.json "redeemInviteCode"; the player has not redeemed one).
		// Op check_has_awarded: canInput (no code redeemed yet), else whoInvitedMe. Op
		// active_invite_code, invite_code: the code of another lord (data/settings.json "inviteCodes":
		// code -> name) is redeemed once; answers toast.msgParams.a0, the lord's name. Op
		// get_invite_code (the share menu) is answered in Server.Share.cs.
		private string Php_inviteCode(Dictionary<string, string> form)
		{
			string op = Field(form, "op");
			if (op == "get_invite_code")
			{
				return InviteCodeOfPlayer();
			}
			JsonObject settings = (JsonObject)ReadData("settings.json");
			JsonObject player = (JsonObject)seed["player"];
			string invitedBy = (string)player["invitedBy"];
			JsonObject answer = new JsonObject();
			if (op == "check_redeem_entrance")
			{
				answer["canOpenRedeemUI"] = settings["redeemInviteCode"] != null && settings["redeemInviteCode"].GetValue<bool>();
				return Ok(answer);
			}
			if (op == "check_has_awarded")
			{
				answer["canInput"] = string.IsNullOrEmpty(invitedBy);
				answer["whoInvitedMe"] = invitedBy == null ? "" : invitedBy;
				return Ok(answer);
			}
			if (op != "active_invite_code")
			{
				return Error("Unknown invite code request.", 100);
			}
			if (!string.IsNullOrEmpty(invitedBy))
			{
				return Error("You have redeemed an invite code already.", 100);
			}
			string code = Field(form, "invite_code").Trim().ToUpperInvariant();
			JsonObject codes = Obj(settings, "inviteCodes");
			if (code == ((string)player["inviteCode"] ?? "").ToUpperInvariant())
			{
				return Error("This is your own invite code.", 100);
			}
			if (codes == null || codes[code] == null)
			{
				return Error("No lord has this invite code.", 100);
			}
			player["invitedBy"] = (string)codes[code];
			JsonObject toast = new JsonObject();
			toast["msgParams"] = new JsonObject { ["a0"] = (string)codes[code] };
			answer["toast"] = toast;
			return Ok(answer);
		}

		// privetorId.php: the player's Privetor ID account (seed["privetorAccount"]: privetorId,
		// email, password, naid).
		//   act signup (email, password): makes the account once; its first-time rewards (data/
		//   settings.json "registerRewards": gems, items, chests) go to the player. Answers naid,
		//   privetor_id, access_token, rewards.
		//   act login (email, password): the account's naid, privetor_id, access_token, the world
		//   and player it plays (lastServerId, tvuid), clientData (naid, kabamid, email).
		private string Php_privetorId(Dictionary<string, string> form)
		{
			string email = Field(form, "email").Trim();
			string password = Field(form, "password");
			JsonObject account = Obj(seed, "privetorAccount");
			JsonObject player = (JsonObject)seed["player"];
			JsonObject answer = new JsonObject();
			switch (Field(form, "act"))
			{
				case "signup":
					if (email.IndexOf('@') <= 0 || email.IndexOf('.', email.IndexOf('@')) < 0)
					{
						return Error("Please enter a valid email address.", 1601);
					}
					if (password.Length < 6)
					{
						return Error("The password needs at least 6 characters.", 1602);
					}
					if (account != null)
					{
						return Error("This player already has a Privetor ID.", 1603);
					}
					account = new JsonObject();
					account["privetorId"] = 500000 + Num(player["userId"]);
					account["email"] = email;
					account["password"] = password;
					account["naid"] = "naid" + Num(player["userId"]);
					seed["privetorAccount"] = account;
					JsonObject settings = (JsonObject)ReadData("settings.json");
					JsonObject rewards = settings["registerRewards"] == null ? new JsonObject() : (JsonObject)settings["registerRewards"].DeepClone();
					player["gems"] = Num(player["gems"]) + Num(rewards["gems"]);
					JsonObject items = Need(seed, "items");
					foreach (string kind in new string[] { "items", "chests" })
					{
						JsonObject given = rewards[kind] as JsonObject;
						if (given == null)
						{
							rewards[kind] = new JsonObject();
							continue;
						}
						foreach (KeyValuePair<string, JsonNode> pair in given)
						{
							items["i" + pair.Key] = Num(items["i" + pair.Key]) + Num(pair.Value);
						}
					}
					answer["rewards"] = rewards;
					break;
				case "login":
					if (account == null || (string)account["email"] != email || (string)account["password"] != password)
					{
						return Error("The email or the password is wrong.", 1604);
					}
					answer["lastServerId"] = Num(player["worldId"]);
					answer["tvuid"] = Num(player["userId"]);
					// the account's data the client keeps (Datas.SaveServerDataForClient)
					JsonObject clientData = new JsonObject();
					clientData["gcuid"] = "";
					clientData["gcunick"] = "";
					clientData["naid"] = (string)account["naid"];
					clientData["kabamid"] = Num(account["privetorId"]);
					clientData["email"] = (string)account["email"];
					answer["clientData"] = clientData;
					break;
				default:
					return Error("Unknown account request.", 100);
			}
			answer["naid"] = (string)account["naid"];
			answer["privetor_id"] = Num(account["privetorId"]);
			answer["access_token"] = "token" + Num(account["privetorId"]);
			return Ok(answer);
		}
	}
}
