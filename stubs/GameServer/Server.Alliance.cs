// Stand-in for the game server: the alliances. The world's alliances are data/alliances.json (each
// with its members, the players asking to join, its wall and its friendly / hostile alliances),
// held in memory from the first alliance request on. The player joins (at once, or by a request
// the alliance answers), creates (with an embassy), leaves, manages members, sets diplomacy and
// posts on the wall; the seed follows what the client reads of it: player.allianceId,
// player.officerType, players.u<id>.a, allianceNames and allianceDiplomacies {allianceId,
// allianceName, friendly: {a<id>: {allianceId, allianceName}}, hostile: {...}}.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject allianceData;

		private JsonArray Alliances()
		{
			if (allianceData == null)
			{
				// the data's times are relative to now: how long ago each member was last seen, a
				// request was made, a post was written
				allianceData = (JsonObject)ReadData("alliances.json");
				long now = Now();
				foreach (JsonNode a in (JsonArray)allianceData["alliances"])
				{
					foreach (JsonNode m in (JsonArray)a["members"])
					{
						m["lastLoginTime"] = now - Num(m["idleSeconds"]);
					}
					foreach (JsonNode r in (JsonArray)a["applicants"])
					{
						r["requestTime"] = now - Num(r["requestedSecondsAgo"]);
					}
					foreach (JsonNode w in (JsonArray)a["wall"])
					{
						w["time"] = now - Num(w["postedSecondsAgo"]);
					}
				}
			}
			return (JsonArray)allianceData["alliances"];
		}

		private int AlliancePageSize()
		{
			Alliances();
			int size = (int)Num(allianceData["pageSize"]);
			return size > 0 ? size : 10;
		}

		private JsonObject AllianceById(long allianceId)
		{
			foreach (JsonNode a in Alliances())
			{
				if (Num(a["allianceId"]) == allianceId)
				{
					return (JsonObject)a;
				}
			}
			return null;
		}

		private long PlayerId()
		{
			return Num(seed["player"]["userId"]);
		}

		private long PlayerAllianceId()
		{
			return Num(seed["player"]["allianceId"]);
		}

		private static JsonObject MemberOf(JsonObject alliance, long userId)
		{
			foreach (JsonNode m in (JsonArray)alliance["members"])
			{
				if (Num(m["userId"]) == userId)
				{
					return (JsonObject)m;
				}
			}
			return null;
		}

		// The player's own row keeps the player's might of the seed.
		private void SyncPlayerMember(JsonObject alliance)
		{
			JsonObject me = MemberOf(alliance, PlayerId());
			if (me != null)
			{
				me["might"] = Num(seed["player"]["might"]);
				me["lastLoginTime"] = Now();
			}
		}

		private static long AllianceMight(JsonObject alliance)
		{
			long might = 0;
			foreach (JsonNode m in (JsonArray)alliance["members"])
			{
				might += Num(m["might"]);
			}
			return might;
		}

		private static JsonObject Chancellor(JsonObject alliance)
		{
			foreach (JsonNode m in (JsonArray)alliance["members"])
			{
				if (Num(m["officerType"]) == 1)
				{
					return (JsonObject)m;
				}
			}
			return null;
		}

		// The alliances ordered by rankType ("level", "league", else might), highest first.
		private List<JsonObject> RankedAlliances(string rankType)
		{
			List<JsonObject> list = new List<JsonObject>();
			foreach (JsonNode a in Alliances())
			{
				SyncPlayerMember((JsonObject)a);
				list.Add((JsonObject)a);
			}
			list.Sort(delegate(JsonObject x, JsonObject y)
			{
				long vx = rankType == "level" ? Num(x["level"]) : rankType == "league" ? Num(x["league"]) : AllianceMight(x);
				long vy = rankType == "level" ? Num(y["level"]) : rankType == "league" ? Num(y["league"]) : AllianceMight(y);
				if (vx != vy)
				{
					return vy.CompareTo(vx);
				}
				return AllianceMight(y).CompareTo(AllianceMight(x));
			});
			return list;
		}

		// An alliance as the client's AllianceVO reads it (ranking: its place by might).
		private JsonObject AllianceInfo(JsonObject alliance)
		{
			JsonObject leader = Chancellor(alliance);
			List<JsonObject> ranked = RankedAlliances("might");
			JsonObject info = new JsonObject();
			info["allianceId"] = Num(alliance["allianceId"]);
			info["allianceName"] = alliance["name"].ToString();
			info["description"] = alliance["description"] == null ? "" : alliance["description"].ToString();
			info["leaderName"] = leader == null ? "" : leader["name"].ToString();
			info["hostUserId"] = leader == null ? 0 : Num(leader["userId"]);
			info["hostGenderAndName"] = leader == null ? "" : leader["name"].ToString();
			info["level"] = Num(alliance["level"]);
			info["might"] = AllianceMight(alliance);
			info["ranking"] = ranked.IndexOf(alliance) + 1;
			info["league"] = Num(alliance["league"]);
			info["membersCount"] = ((JsonArray)alliance["members"]).Count;
			info["languageId"] = Num(alliance["languageId"]);
			info["joinCheckMode"] = alliance["joinCheckMode"] != null && alliance["joinCheckMode"].GetValue<bool>();
			info["minLevelCanJoin"] = Num(alliance["minLevelCanJoin"]);
			info["minMightCanJoin"] = Num(alliance["minMightCanJoin"]);
			return info;
		}

		// The seed's view of the player's alliance after joining, creating or leaving one.
		private void SetPlayerAlliance(JsonObject alliance, int officerType)
		{
			JsonObject player = (JsonObject)seed["player"];
			long id = alliance == null ? 0 : Num(alliance["allianceId"]);
			player["allianceId"] = id;
			player["officerType"] = alliance == null ? 0 : officerType;
			JsonObject me = Obj(Need(seed, "players"), "u" + PlayerId());
			if (me != null)
			{
				me["a"] = id;
			}
			JsonObject dip = new JsonObject();
			if (alliance != null)
			{
				Need(seed, "allianceNames")["a" + id] = alliance["name"].ToString();
				dip["allianceId"] = id;
				dip["allianceName"] = alliance["name"].ToString();
				dip["friendly"] = DiplomacyGroup(alliance, "friendly");
				dip["hostile"] = DiplomacyGroup(alliance, "hostile");
			}
			seed["allianceDiplomacies"] = dip;
		}

		private JsonObject DiplomacyGroup(JsonObject alliance, string relation)
		{
			JsonObject group = new JsonObject();
			JsonArray ids = alliance[relation] as JsonArray;
			if (ids == null)
			{
				return group;
			}
			foreach (JsonNode idNode in ids)
			{
				JsonObject other = AllianceById(Num(idNode));
				if (other != null)
				{
					group["a" + Num(idNode)] = new JsonObject { ["allianceId"] = Num(idNode), ["allianceName"] = other["name"].ToString() };
				}
			}
			return group;
		}

		private JsonObject MyAllianceOrNull()
		{
			long id = PlayerAllianceId();
			return id == 0 ? null : AllianceById(id);
		}

		private static bool HasEmbassy(JsonObject seedBuildings)
		{
			if (seedBuildings == null)
			{
				return false;
			}
			foreach (KeyValuePair<string, JsonNode> city in seedBuildings)
			{
				foreach (KeyValuePair<string, JsonNode> pos in (JsonObject)city.Value)
				{
					JsonArray b = pos.Value as JsonArray;
					if (b != null && b.Count > 1 && Num(b[0]) == 8 && Num(b[1]) > 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		// getAllianceInfo.php: allianceId (0: the player's) -> {allianceInfo: {..., officerType: the
		// player's rank in it}}; no allianceInfo when the player is in none. About the player's own
		// alliance (or none) it carries the seed's allianceDiplomacies too.
		private string Php_getAllianceInfo(Dictionary<string, string> form)
		{
			long id = IntField(form, "allianceId");
			if (id == 0 && PlayerAllianceId() == 0)
			{
				JsonObject none = new JsonObject();
				none["allianceDiplomacies"] = Need(seed, "allianceDiplomacies").DeepClone();
				return Ok(none);
			}
			JsonObject alliance = AllianceById(id == 0 ? PlayerAllianceId() : id);
			if (alliance == null)
			{
				return Error("There is no such alliance.", 401);
			}
			SyncPlayerMember(alliance);
			JsonObject info = AllianceInfo(alliance);
			JsonObject me = MemberOf(alliance, PlayerId());
			if (me != null)
			{
				info["officerType"] = Num(me["officerType"]);
			}
			JsonObject answer = new JsonObject();
			answer["allianceInfo"] = info;
			if (Num(alliance["allianceId"]) == PlayerAllianceId())
			{
				answer["allianceDiplomacies"] = Need(seed, "allianceDiplomacies").DeepClone();
			}
			return Ok(answer);
		}

		// allianceList.php: rankType, page, search (part of the name) -> {alliances: [...],
		// currentPage, noOfPages}.
		private string Php_allianceList(Dictionary<string, string> form)
		{
			string search = Field(form, "search").Trim().ToLowerInvariant();
			List<JsonObject> found = new List<JsonObject>();
			foreach (JsonObject a in RankedAlliances(Field(form, "rankType")))
			{
				if (search.Length == 0 || a["name"].ToString().ToLowerInvariant().Contains(search))
				{
					found.Add(a);
				}
			}
			int size = AlliancePageSize();
			int pages = Math.Max(1, (found.Count + size - 1) / size);
			int page = Math.Min(Math.Max(1, IntField(form, "page")), pages);
			JsonArray list = new JsonArray();
			for (int i = (page - 1) * size; i < found.Count && i < page * size; i++)
			{
				list.Add(AllianceInfo(found[i]));
			}
			JsonObject answer = new JsonObject();
			answer["alliances"] = list;
			answer["currentPage"] = page;
			answer["noOfPages"] = pages;
			return Ok(answer);
		}

		// allianceCreate.php: name, description, cid, language -> {allianceId}; the player is its chancellor.
		private string Php_allianceCreate(Dictionary<string, string> form)
		{
			string name = Field(form, "name").Trim();
			if (PlayerAllianceId() != 0)
			{
				return Error("You are already in an alliance.", 402);
			}
			if (!HasEmbassy(Obj(seed, "buildings")))
			{
				return Error("An embassy is needed to create an alliance.", 403);
			}
			if (name.Length < 3)
			{
				return Error("The alliance name is too short.", 404);
			}
			long maxId = 100;
			foreach (JsonNode a in Alliances())
			{
				if (a["name"].ToString().Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return Error("An alliance of that name exists.", 405);
				}
				maxId = Math.Max(maxId, Num(a["allianceId"]));
			}
			JsonObject player = (JsonObject)seed["player"];
			JsonObject alliance = new JsonObject();
			alliance["allianceId"] = maxId + 1;
			alliance["name"] = name;
			alliance["description"] = Field(form, "description");
			alliance["level"] = 1;
			alliance["league"] = 0;
			alliance["languageId"] = IntField(form, "language") > 0 ? IntField(form, "language") : 1;
			alliance["joinCheckMode"] = false;
			alliance["minLevelCanJoin"] = 1;
			alliance["minMightCanJoin"] = 0;
			alliance["members"] = new JsonArray(new JsonObject { ["userId"] = PlayerId(), ["name"] = player["name"].ToString(), ["might"] = Num(player["might"]), ["officerType"] = 1, ["lastLoginTime"] = Now() });
			alliance["applicants"] = NewAllianceApplicants();
			alliance["wall"] = new JsonArray();
			alliance["friendly"] = new JsonArray();
			alliance["hostile"] = new JsonArray();
			Alliances().Add(alliance);
			SetPlayerAlliance(alliance, 1);
			JsonObject answer = new JsonObject();
			answer["allianceId"] = maxId + 1;
			return Ok(answer);
		}

		// allianceJoinRequest.php: allianceId, subject, message -> {joined}: an alliance that does
		// not check requests takes the player at once (joined true); else the request waits.
		private string Php_allianceJoinRequest(Dictionary<string, string> form)
		{
			JsonObject alliance = AllianceById(IntField(form, "allianceId"));
			if (alliance == null)
			{
				return Error("There is no such alliance.", 401);
			}
			if (PlayerAllianceId() != 0)
			{
				return Error("You are already in an alliance.", 402);
			}
			JsonObject player = (JsonObject)seed["player"];
			bool check = alliance["joinCheckMode"] != null && alliance["joinCheckMode"].GetValue<bool>();
			JsonObject answer = new JsonObject();
			if (!check)
			{
				((JsonArray)alliance["members"]).Add(new JsonObject { ["userId"] = PlayerId(), ["name"] = player["name"].ToString(), ["might"] = Num(player["might"]), ["officerType"] = 4, ["lastLoginTime"] = Now() });
				SetPlayerAlliance(alliance, 4);
				answer["joined"] = true;
				return Ok(answer);
			}
			long level = Num(Obj(seed, "xp") == null ? null : seed["xp"]["lvl"]);
			if (level < Num(alliance["minLevelCanJoin"]) || Num(player["might"]) < Num(alliance["minMightCanJoin"]))
			{
				return Error("You do not meet the alliance's conditions to join.", 406);
			}
			JsonArray applicants = (JsonArray)alliance["applicants"];
			foreach (JsonNode a in applicants)
			{
				if (Num(a["userId"]) == PlayerId())
				{
					return Error("You have already asked to join this alliance.", 407);
				}
			}
			applicants.Add(new JsonObject { ["userId"] = PlayerId(), ["name"] = player["name"].ToString(), ["might"] = Num(player["might"]), ["requestTime"] = Now() });
			answer["joined"] = false;
			return Ok(answer);
		}

		// The player's alliance and the player's rank in it, or an error answer.
		private JsonObject MyAllianceFor(out string error)
		{
			error = null;
			JsonObject alliance = MyAllianceOrNull();
			if (alliance == null)
			{
				error = Error("You are not in an alliance.", 408);
			}
			return alliance;
		}

		private long MyRank(JsonObject alliance)
		{
			JsonObject me = MemberOf(alliance, PlayerId());
			return me == null ? 0 : Num(me["officerType"]);
		}

		// allianceApplicants.php -> {applicants: [{userId, name, might, requestTime}]} (chancellor,
		// vice chancellors and officers).
		private string Php_allianceApplicants(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			long rank = MyRank(alliance);
			if (rank < 1 || rank > 3)
			{
				return Error("Your rank may not see the requests to join.", 409);
			}
			JsonObject answer = new JsonObject();
			answer["applicants"] = alliance["applicants"].DeepClone();
			return Ok(answer);
		}

		// allianceMembers.php: allianceId, page (or all=1) -> {members: [{userId, name, might,
		// officerType, isMVP, lastLogin: seconds since last seen}], page, totalPages, viceChancellorMax}.
		private string Php_allianceMembers(Dictionary<string, string> form)
		{
			long id = IntField(form, "allianceId");
			JsonObject alliance = AllianceById(id == 0 ? PlayerAllianceId() : id);
			if (alliance == null)
			{
				return Error("There is no such alliance.", 401);
			}
			SyncPlayerMember(alliance);
			JsonArray members = (JsonArray)alliance["members"];
			List<JsonNode> sorted = new List<JsonNode>(members);
			sorted.Sort(delegate(JsonNode x, JsonNode y)
			{
				long rx = Num(x["officerType"]);
				long ry = Num(y["officerType"]);
				return rx != ry ? rx.CompareTo(ry) : Num(y["might"]).CompareTo(Num(x["might"]));
			});
			int size = Field(form, "all") == "1" ? Math.Max(1, sorted.Count) : AlliancePageSize();
			int pages = Math.Max(1, (sorted.Count + size - 1) / size);
			int page = Math.Min(Math.Max(1, IntField(form, "page")), pages);
			JsonArray list = new JsonArray();
			long now = Now();
			for (int i = (page - 1) * size; i < sorted.Count && i < page * size; i++)
			{
				JsonObject m = new JsonObject();
				m["userId"] = Num(sorted[i]["userId"]);
				m["name"] = sorted[i]["name"].ToString();
				m["might"] = Num(sorted[i]["might"]);
				m["officerType"] = Num(sorted[i]["officerType"]);
				m["isMVP"] = Num(sorted[i]["isMVP"]);
				// seconds since the member was last seen
				m["lastLogin"] = Math.Max(0, now - Num(sorted[i]["lastLoginTime"]));
				list.Add(m);
			}
			JsonObject answer = new JsonObject();
			answer["members"] = list;
			answer["page"] = page;
			answer["totalPages"] = pages;
			answer["viceChancellorMax"] = Num(allianceData["viceChancellorMax"]);
			return Ok(answer);
		}

		// allianceMemberPerformance.php: allianceId, page -> members (each as allianceMembers.php
		// gives it) ranked by might, page, totalPages.
		private string Php_allianceMemberPerformance(Dictionary<string, string> form)
		{
			Dictionary<string, string> all = new Dictionary<string, string>(form);
			all["all"] = "1";
			string text = Php_allianceMembers(all);
			JsonObject members = (JsonObject)JsonNode.Parse(text);
			if (!(bool)members["ok"])
			{
				return text;
			}
			List<JsonNode> sorted = new List<JsonNode>();
			foreach (JsonNode m in (JsonArray)members["members"])
			{
				sorted.Add(m.DeepClone());
			}
			sorted.Sort(delegate(JsonNode x, JsonNode y)
			{
				return Num(y["might"]).CompareTo(Num(x["might"]));
			});
			int size = AlliancePageSize();
			int pages = Math.Max(1, (sorted.Count + size - 1) / size);
			int page = Math.Min(Math.Max(1, IntField(form, "page")), pages);
			JsonArray list = new JsonArray();
			for (int i = (page - 1) * size; i < sorted.Count && i < page * size; i++)
			{
				list.Add(sorted[i]);
			}
			JsonObject answer = new JsonObject();
			answer["members"] = list;
			answer["page"] = page;
			answer["totalPages"] = pages;
			return Ok(answer);
		}

		// allianceManage.php: action leave | pending (userIds "1,2", op approve/reject) |
		// setPosition (userId, officerType) | setMVP (userId) | removeMember (userId) |
		// newChancellor (userId, type: the player's rank after).
		private string Php_allianceManage(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			long rank = MyRank(alliance);
			JsonArray members = (JsonArray)alliance["members"];
			JsonObject answer = new JsonObject();
			string action = Field(form, "action");
			if (action == "leave")
			{
				if (rank == 1 && members.Count > 1)
				{
					return Error("Name a new chancellor before you leave.", 410);
				}
				members.Remove(MemberOf(alliance, PlayerId()));
				if (members.Count == 0)
				{
					Alliances().Remove(alliance);
				}
				SetPlayerAlliance(null, 0);
				return Ok(answer);
			}
			if (action == "pending")
			{
				if (rank < 1 || rank > 3)
				{
					return Error("Your rank may not answer requests to join.", 409);
				}
				JsonArray applicants = (JsonArray)alliance["applicants"];
				foreach (string idText in Field(form, "userIds").Split(','))
				{
					long uid;
					if (!long.TryParse(idText, out uid))
					{
						continue;
					}
					for (int i = applicants.Count - 1; i >= 0; i--)
					{
						JsonNode a = applicants[i];
						if (Num(a["userId"]) != uid)
						{
							continue;
						}
						applicants.RemoveAt(i);
						if (Field(form, "op") == "approve")
						{
							members.Add(new JsonObject { ["userId"] = uid, ["name"] = a["name"].ToString(), ["title"] = Num(a["title"]), ["might"] = Num(a["might"]), ["officerType"] = 4, ["lastLoginTime"] = Now(), ["cities"] = a["cities"] == null ? new JsonArray() : a["cities"].DeepClone() });
						}
					}
				}
				answer["membersCount"] = members.Count;
				return Ok(answer);
			}
			JsonObject target = MemberOf(alliance, IntField(form, "userId"));
			if (target == null)
			{
				return Error("That player is not a member.", 411);
			}
			long targetRank = Num(target["officerType"]);
			if (rank < 1 || rank > 2 || (targetRank != 0 && targetRank <= rank && action != "setMVP"))
			{
				return Error("Your rank may not do that.", 412);
			}
			if (action == "setPosition")
			{
				int officer = IntField(form, "officerType");
				if (officer <= rank || officer > 5)
				{
					return Error("Your rank may not give that position.", 412);
				}
				target["officerType"] = officer;
				answer["officerType"] = officer;
				return Ok(answer);
			}
			if (action == "setMVP")
			{
				foreach (JsonNode m in members)
				{
					m["isMVP"] = 0;
				}
				target["isMVP"] = 1;
				answer["officerType"] = targetRank;
				return Ok(answer);
			}
			if (action == "removeMember")
			{
				members.Remove(target);
				answer["membersCount"] = members.Count;
				return Ok(answer);
			}
			if (action == "newChancellor")
			{
				if (rank != 1)
				{
					return Error("Only the chancellor may hand over the alliance.", 412);
				}
				int after = IntField(form, "type");
				target["officerType"] = 1;
				MemberOf(alliance, PlayerId())["officerType"] = after < 2 ? 4 : after;
				((JsonObject)seed["player"])["officerType"] = after < 2 ? 4 : after;
				return Ok(answer);
			}
			return Error("Unknown alliance action " + action + ".", 413);
		}

		// allianceDiplomacy.php: otherAllianceId, relation friendly | hostile | neutral (chancellor
		// and vice chancellors); the seed's allianceDiplomacies follows.
		private string Php_allianceDiplomacy(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			long rank = MyRank(alliance);
			if (rank < 1 || rank > 2)
			{
				return Error("Your rank may not set diplomacy.", 412);
			}
			long otherId = IntField(form, "otherAllianceId");
			JsonObject other = AllianceById(otherId);
			if (other == null || other == alliance)
			{
				return Error("There is no such alliance.", 401);
			}
			string relation = Field(form, "relation");
			string[] groups = new string[] { "friendly", "hostile" };
			foreach (string g in groups)
			{
				JsonArray ids = alliance[g] as JsonArray;
				if (ids == null)
				{
					ids = new JsonArray();
					alliance[g] = ids;
				}
				for (int i = ids.Count - 1; i >= 0; i--)
				{
					if (Num(ids[i]) == otherId)
					{
						ids.RemoveAt(i);
					}
				}
				if (g == relation)
				{
					ids.Add(otherId);
				}
			}
			SetPlayerAlliance(alliance, (int)rank);
			JsonObject answer = new JsonObject();
			answer["relation"] = relation;
			return Ok(answer);
		}

		// allianceWall.php: action list | post (message) | delete (postId, admins) -> {posts: newest first}.
		private string Php_allianceWall(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			JsonArray wall = alliance["wall"] as JsonArray;
			if (wall == null)
			{
				wall = new JsonArray();
				alliance["wall"] = wall;
			}
			string action = Field(form, "action");
			if (action == "post")
			{
				string message = Field(form, "message").Trim();
				if (message.Length == 0)
				{
					return Error("The message is empty.", 105);
				}
				long maxId = 0;
				foreach (JsonNode p in wall)
				{
					maxId = Math.Max(maxId, Num(p["postId"]));
				}
				wall.Add(new JsonObject { ["postId"] = maxId + 1, ["userId"] = PlayerId(), ["name"] = seed["player"]["name"].ToString(), ["message"] = message, ["time"] = Now() });
			}
			else if (action == "delete")
			{
				long rank = MyRank(alliance);
				if (rank < 1 || rank > 2)
				{
					return Error("Your rank may not delete posts.", 412);
				}
				for (int i = wall.Count - 1; i >= 0; i--)
				{
					if (Num(wall[i]["postId"]) == IntField(form, "postId"))
					{
						wall.RemoveAt(i);
					}
				}
			}
			JsonArray posts = new JsonArray();
			for (int i = wall.Count - 1; i >= 0; i--)
			{
				posts.Add(wall[i].DeepClone());
			}
			JsonObject answer = new JsonObject();
			answer["posts"] = posts;
			return Ok(answer);
		}

		// allianceJoinLimit.php: minMight, minLevel, checkMode (the chancellor after creating).
		private string Php_allianceJoinLimit(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			if (MyRank(alliance) < 1 || MyRank(alliance) > 2)
			{
				return Error("Your rank may not set the join conditions.", 412);
			}
			long minMight;
			long.TryParse(Field(form, "minMight"), out minMight);
			alliance["minMightCanJoin"] = minMight;
			alliance["minLevelCanJoin"] = IntField(form, "minLevel");
			alliance["joinCheckMode"] = IntField(form, "checkMode") != 0;
			return Ok(new JsonObject());
		}

		// getUserGeneralInfo.php: uid -> {userInfo: {userId, name, might, allianceName, officerType,
		// isMVP, lastLogin: when last seen, cities {a<i>: {xCoord, yCoord}}}} for the player and the
		// alliances' members.
		private string Php_getUserGeneralInfo(Dictionary<string, string> form)
		{
			long uid = IntField(form, "uid");
			foreach (JsonNode a in Alliances())
			{
				SyncPlayerMember((JsonObject)a);
				JsonObject m = MemberOf((JsonObject)a, uid);
				if (m == null)
				{
					continue;
				}
				JsonObject info = new JsonObject();
				info["userId"] = uid;
				info["name"] = m["name"].ToString();
				info["might"] = Num(m["might"]);
				info["allianceName"] = a["name"].ToString();
				info["officerType"] = Num(m["officerType"]);
				info["isMVP"] = Num(m["isMVP"]);
				info["lastLogin"] = Num(m["lastLoginTime"]);
				info["cities"] = MemberCities(uid, m);
				JsonObject answer = new JsonObject();
				answer["userInfo"] = info;
				return Ok(answer);
			}
			if (uid == PlayerId())
			{
				JsonObject player = (JsonObject)seed["player"];
				JsonObject answer = new JsonObject();
				answer["userInfo"] = new JsonObject { ["userId"] = uid, ["name"] = player["name"].ToString(), ["might"] = Num(player["might"]), ["allianceName"] = "", ["officerType"] = 0, ["cities"] = MemberCities(uid, null) };
				return Ok(answer);
			}
			return Error("There is no such player.", 414);
		}

		// A player's cities as the profile reads them, {a<i>: {xCoord, yCoord}}: the player's own
		// from the seed, a member's from the alliance data (alliances.json "cities" [{x, y}]).
		private JsonObject MemberCities(long uid, JsonNode member)
		{
			JsonObject cities = new JsonObject();
			if (uid == PlayerId())
			{
				foreach (JsonNode c in (JsonArray)seed["cities"])
				{
					cities["a" + cities.Count] = new JsonObject { ["xCoord"] = Num(c[2]), ["yCoord"] = Num(c[3]) };
				}
			}
			else if (member != null && member["cities"] is JsonArray)
			{
				foreach (JsonNode c in (JsonArray)member["cities"])
				{
					cities["a" + cities.Count] = new JsonObject { ["xCoord"] = Num(c["x"]), ["yCoord"] = Num(c["y"]) };
				}
			}
			return cities;
		}

		// allianceMessage.php: toIds (a member, 0: all), subject, message, type -> {sent: the
		// number of members it went to}.
		private string Php_allianceMessage(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			if (Field(form, "subject").Trim().Length == 0 || Field(form, "message").Trim().Length == 0)
			{
				return Error("The mail needs a subject and a message.", 105);
			}
			long to = IntField(form, "toIds");
			int sent = 0;
			foreach (JsonNode m in (JsonArray)alliance["members"])
			{
				long uid = Num(m["userId"]);
				if (uid != PlayerId() && (to == 0 || to == Num(alliance["allianceId"]) || to == uid))
				{
					sent++;
				}
			}
			JsonObject answer = new JsonObject();
			answer["sent"] = sent;
			return Ok(answer);
		}

		// allianceSetLanguage.php: language -> {languageId}.
		private string Php_allianceSetLanguage(Dictionary<string, string> form)
		{
			string error;
			JsonObject alliance = MyAllianceFor(out error);
			if (alliance == null)
			{
				return error;
			}
			alliance["languageId"] = IntField(form, "language");
			JsonObject answer = new JsonObject();
			answer["languageId"] = IntField(form, "language");
			return Ok(answer);
		}
	}
}
