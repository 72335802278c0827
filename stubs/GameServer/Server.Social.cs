// Stand-in for the game server: the social parts beside chat and the alliances. The alliance
// channels of getChat.php carry the lines of the player's own alliance only, with its officers'
// ranks (allianceOfficer {"<userId>": officerType}) and its MVPs (mvp {dat: [userIds]}), as the
// chat reads them; getUserInformation.php answers a player's profile (PlayerProfile) from the
// players the server knows: the player, the alliances' members, mail.json's players and the
// leaderboards' lords (leaderboard.json).
// privatechat.php holds the one-to-one conversations: the lines other players sent the player
// (data/chat.json "private", by sender) and the player's own, a conversation deleted up to its
// newest line. allianceRequest.php keeps the player's requests to its alliance (resources,
// reinforcements). ignore.php keeps the players whose chat lines the player ignores,
// blockUser.php and emailBlock.php the senders whose mail the player blocks, and
// changeUserSettings.php the user settings (the seed's ignoreList and playerSettings).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// The alliance channels (2 alliance, 4 help, 5 officers) of getChat.php's newChats keep the
		// lines of the player's alliance (their newest id the client's next curNewest, so that lines
		// of an alliance joined later still come; 0 if it has none, as getChat.php's empty
		// channel); data gets the alliance's officers and MVPs.
		private void AllianceChatData(JsonObject data, Dictionary<string, string> form)
		{
			JsonObject newChats = (JsonObject)data["newChats"];
			JsonObject alliance = MyAllianceOrNull();
			long allianceId = alliance == null ? -1 : Num(alliance["allianceId"]);
			foreach (string ch in new string[] { "2", "4", "5" })
			{
				JsonArray kept = new JsonArray();
				long newest = Math.Max(IntField(form, "curNewest" + ch), 0);
				foreach (JsonNode line in (JsonArray)newChats[ch])
				{
					if (Num(line[8]) == allianceId)
					{
						kept.Add(line.DeepClone());
						newest = Math.Max(newest, Num(line[6]));
					}
				}
				newChats[ch] = kept;
				data["nextNewests"][ch] = newest;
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
				// the player's best knight: the highest level of its knights in the seed
				foreach (KeyValuePair<string, JsonNode> city in (JsonObject)seed["knights"])
				{
					foreach (KeyValuePair<string, JsonNode> knight in (JsonObject)city.Value)
					{
						info["maxkinghtlevel"] = Math.Max(Num(info["maxkinghtlevel"]), Num(knight.Value["knightLevel"]));
					}
				}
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
			foreach (JsonNode l in (JsonArray)((JsonObject)ReadData("leaderboard.json"))["players"])
			{
				if (info == null && Num(l["userId"]) == uid)
				{
					info = ProfileOf(uid, l, null);
					info["allianceId"] = Num(l["allianceId"]);
					info["allianceName"] = (string)l["allianceName"];
				}
			}
			if (info == null)
			{
				return Error("There is no such player.", 414);
			}
			BoardProfile(uid, info);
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

		// one-to-one lines: {chatId, fromUserId, toUserId, message, time}
		private JsonArray privateLines;
		// the other player's id -> the newest of the player's lines deleted with the conversation
		private Dictionary<long, long> deletedUpTo = new Dictionary<long, long>();
		// the other player's id -> the newest of its lines handed to the client (each older one was too)
		private Dictionary<long, long> givenUpTo = new Dictionary<long, long>();

		private JsonArray PrivateLines()
		{
			if (privateLines == null)
			{
				LoadChat();
				privateLines = new JsonArray();
				long now = Now();
				foreach (JsonNode c in (JsonArray)((JsonObject)ReadData("chat.json"))["private"])
				{
					AddPrivateLine(Num(c["fromUserId"]), PlayerId(), (string)c["message"], now - Num(c["secondsAgo"]));
				}
			}
			return privateLines;
		}

		private JsonObject AddPrivateLine(long from, long to, string message, long time)
		{
			JsonObject line = new JsonObject { ["chatId"] = nextChatId++, ["fromUserId"] = from, ["toUserId"] = to, ["message"] = message, ["time"] = time };
			privateLines.Add(line);
			return line;
		}

		// The name and alliance of a player the server knows (null if none).
		private JsonObject PlayerCard(long uid)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["uid"] = uid.ToString();
			JsonObject answer = (JsonObject)JsonNode.Parse(Php_getUserInformation(form));
			if (!(bool)answer["ok"])
			{
				return null;
			}
			JsonObject info = (JsonObject)answer["userInfo"]["a0"];
			return new JsonObject { ["playerName"] = (string)info["name"], ["allianceName"] = (string)info["allianceName"] };
		}

		// The lines uid sent the player after chatId (and after the conversation was deleted), and
		// those not handed yet: the client's chatId is its conversation's newest line, also one it
		// sent itself (a whisper from the chat bar) before it had asked for uid's older lines.
		private JsonObject LinesFrom(long uid, long chatId)
		{
			long deleted;
			deletedUpTo.TryGetValue(uid, out deleted);
			long given;
			givenUpTo.TryGetValue(uid, out given);
			JsonObject lines = new JsonObject();
			foreach (JsonNode l in PrivateLines())
			{
				long id = Num(l["chatId"]);
				if (Num(l["fromUserId"]) == uid && Num(l["toUserId"]) == PlayerId() && id > Math.Min(chatId, given) && id > deleted)
				{
					lines[id.ToString()] = new JsonObject { ["a0"] = (string)l["message"], ["a1"] = Num(l["time"]), ["a2"] = "", ["a3"] = "" };
					givenUpTo[uid] = Math.Max(given, id);
				}
			}
			return lines;
		}

		// privatechat.php: type list (conversationCount, recipient<i>, chatId<i>: the client's
		// conversations and their newest line) -> players {uid: {playerName, allianceName}}, data
		// {uid: {newChats {chatId: {a0 text, a1 time}}}} of the newer lines; type delete
		// (deleteCount, recipient<i>) forgets those conversations; type detail (userId, lastChatId)
		// -> {userId, displayName, allianceName, data}; type send (recipient, comment) ->
		// {recipient, chatId}.
		private string Php_privatechat(Dictionary<string, string> form)
		{
			PrivateLines();
			string type = Field(form, "type");
			JsonObject answer = new JsonObject();
			if (type == "delete")
			{
				for (int i = 0; i < IntField(form, "deleteCount"); i++)
				{
					deletedUpTo[IntField(form, "recipient" + i)] = nextChatId;
				}
				return Ok(answer);
			}
			if (type == "detail")
			{
				long uid = IntField(form, "userId");
				JsonObject card = PlayerCard(uid);
				if (card == null)
				{
					return Error("There is no such player.", 414);
				}
				answer["userId"] = uid;
				answer["displayName"] = (string)card["playerName"];
				answer["allianceName"] = (string)card["allianceName"];
				answer["data"] = LinesFrom(uid, IntField(form, "lastChatId"));
				return Ok(answer);
			}
			if (type == "send")
			{
				long to = IntField(form, "recipient");
				string comment = Field(form, "comment");
				if (PlayerCard(to) == null)
				{
					return Error("There is no such player.", 414);
				}
				if (comment.Trim() == "")
				{
					return Error("Say something.", 401);
				}
				answer["recipient"] = to;
				answer["chatId"] = Num(AddPrivateLine(PlayerId(), to, comment, Now())["chatId"]);
				return Ok(answer);
			}
			Dictionary<long, long> have = new Dictionary<long, long>();
			for (int i = 0; i < IntField(form, "conversationCount"); i++)
			{
				have[IntField(form, "recipient" + i)] = IntField(form, "chatId" + i);
			}
			JsonObject players = new JsonObject();
			JsonObject data = new JsonObject();
			foreach (JsonNode l in privateLines)
			{
				long from = Num(l["fromUserId"]);
				if (Num(l["toUserId"]) != PlayerId() || data.ContainsKey(from.ToString()))
				{
					continue;
				}
				long chatId;
				have.TryGetValue(from, out chatId);
				JsonObject lines = LinesFrom(from, chatId);
				JsonObject card = PlayerCard(from);
				if (lines.Count > 0 && card != null)
				{
					players[from.ToString()] = card;
					data[from.ToString()] = new JsonObject { ["newChats"] = lines };
				}
			}
			answer["players"] = players;
			answer["data"] = data;
			return Ok(answer);
		}

		// ignore.php: act list -> list {a<i>: {ignoredUserId, displayName}}, the players whose chat
		// lines the player ignores; else ignoreId, set (1 ignore, 0 no more). The seed's ignoreList
		// {"<uid>": {ignoreUserId, displayName}} keeps them for the next start
		// (UserSetting.initIgnoredUsers).
		private string Php_ignore(Dictionary<string, string> form)
		{
			JsonObject ignored = Need(seed, "ignoreList");
			JsonObject answer = new JsonObject();
			if (Field(form, "act") == "list")
			{
				JsonObject list = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> i in ignored)
				{
					list["a" + list.Count] = new JsonObject { ["ignoredUserId"] = Num(i.Value["ignoreUserId"]), ["displayName"] = (string)i.Value["displayName"] };
				}
				answer["list"] = list;
				return Ok(answer);
			}
			long uid = IntField(form, "ignoreId");
			if (IntField(form, "set") == 0)
			{
				ignored.Remove(uid.ToString());
				return Ok(answer);
			}
			JsonObject card = uid == PlayerId() ? null : PlayerCard(uid);
			if (card == null)
			{
				return Error("There is no such player.", 414);
			}
			ignored[uid.ToString()] = new JsonObject { ["ignoreUserId"] = uid, ["displayName"] = (string)card["playerName"] };
			return Ok(answer);
		}

		// the senders whose mail the player blocks: user id -> name
		private JsonObject blockedUsers = new JsonObject();

		// blockUser.php: selectedAction blockUser, selectedMessageIds (a mail of boxType): its
		// sender is blocked.
		private string Php_blockUser(Dictionary<string, string> form)
		{
			LoadMail();
			List<int> ids = Ids(Field(form, "selectedMessageIds"));
			foreach (JsonNode m in Box(Field(form, "boxType")))
			{
				long from = Num(m["fromUserId"]);
				if (ids.Contains((int)Num(m["messageId"])) && from != 0 && from != PlayerId())
				{
					blockedUsers[from.ToString()] = (string)m["displayName"];
					return Ok(new JsonObject());
				}
			}
			return Error("The message is gone.", 301);
		}

		// emailBlock.php: act list -> list {a<i>: {blockedUserId, displayName}}; act delete,
		// targetId: that sender is no more blocked.
		private string Php_emailBlock(Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			if (Field(form, "act") == "delete")
			{
				blockedUsers.Remove(IntField(form, "targetId").ToString());
				return Ok(answer);
			}
			JsonObject list = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> b in blockedUsers)
			{
				list["a" + list.Count] = new JsonObject { ["blockedUserId"] = long.Parse(b.Key), ["displayName"] = (string)b.Value };
			}
			answer["list"] = list;
			return Ok(answer);
		}

		// changeUserSettings.php: settingid, settingvalue -> the seed's playerSettings["s<id>"]
		// (s2: 1 when the player takes no alliance invitations, UserSettingMenu's switch).
		private string Php_changeUserSettings(Dictionary<string, string> form)
		{
			Need(seed, "playerSettings")["s" + IntField(form, "settingid")] = IntField(form, "settingvalue");
			return Ok(new JsonObject());
		}

		// The players who ask to join an alliance the player creates (alliances.json
		// newAllianceApplicants), asked the given seconds ago.
		private JsonArray NewAllianceApplicants()
		{
			Alliances();
			JsonArray applicants = new JsonArray();
			JsonArray data = allianceData["newAllianceApplicants"] as JsonArray;
			if (data == null)
			{
				return applicants;
			}
			foreach (JsonNode a in data)
			{
				JsonObject r = (JsonObject)a.DeepClone();
				r["requestTime"] = Now() - Num(a["requestedSecondsAgo"]);
				applicants.Add(r);
			}
			return applicants;
		}

		// The seed's tournament {startTime, endTime} (TournamentManager: whether it runs), the
		// times tournamentInfo.php answers.
		private void TournamentSeed()
		{
			JsonObject data = TournamentData();
			long start = tournamentBase + Num(data["startIn"]);
			seed["tournament"] = new JsonObject { ["startTime"] = start, ["endTime"] = start + Num(data["duration"]) };
		}

		// the player's requests to the alliance: {requestType, fromCityId, resources [gold, r1..r4], time}
		private JsonArray allianceRequests = new JsonArray();

		// allianceRequest.php: action sent, requestType (1 resources: gold, r1..r4; 0
		// reinforcements; 2 a march's speed-up: marchId), fromCityId: the request waits for the
		// alliance's members (the chat's help line tells them).
		private string Php_allianceRequest(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			if (Field(form, "action") != "sent")
			{
				return Error("Unknown alliance request action " + Field(form, "action") + ".", 413);
			}
			if (CityOf(IntField(form, "fromCityId")) == null)
			{
				return Error("There is no such city.", 415);
			}
			int type = IntField(form, "requestType");
			JsonArray resources = new JsonArray();
			long total = 0;
			for (int i = 0; i < 5; i++)
			{
				long n = IntField(form, i == 0 ? "gold" : "r" + i);
				resources.Add(n);
				total += n;
			}
			if (type == 1 && total <= 0)
			{
				return Error("Ask for some resources.", 1408);
			}
			JsonObject request = new JsonObject();
			request["requestType"] = type;
			request["fromCityId"] = IntField(form, "fromCityId");
			request["resources"] = resources;
			request["marchId"] = IntField(form, "marchId");
			request["time"] = Now();
			allianceRequests.Add(request);
			JsonObject answer = new JsonObject();
			answer["requestCount"] = allianceRequests.Count;
			return Ok(answer);
		}
	}
}
