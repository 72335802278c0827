/*
 * Keeps the player's alliance state and wraps the alliance requests to the server. init and
 * updateSeed read the alliance id, officer rank and MVP flag from the seed. reqAllianceInfo then
 * loads the alliance's details into myAlliance. Request answers rewrite the same fields
 * (myAllianceId, myOfficerType, myAlliance, hasGetAllianceInfo) when the player joins, creates,
 * leaves or hands over an alliance. Member pages fill members and leaders, which the officer-count
 * checks read. Diplomacy answers are written back into the kept seed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's alliance: membership and officer rank from the seed, the alliance's details
	// from getAllianceInfo.php, and the alliance actions (help, invitations, profiles) that go to
	// the server. The global Alliance (src/KBAssembly-CSharp.cs) is the one instance.
	[Serializable]
	public class Alliance : AllianceBase
	{
		public static Alliance singleton;
		// The language picked in the alliance language menu for the alliance being set up.
		public static int languageSet;

		/// <summary>
		/// Null until getAllianceInfo.php answers with an alliance. It is reset to null whenever
		/// the alliance id changes.
		/// </summary>
		public AllianceVO myAlliance;
		/// <summary>
		/// True once an answer has come, even one without an alliance.
		/// </summary>
		public bool hasGetAllianceInfo;
		/// <summary>
		/// The default matches the "might" ranking of reqAllianceGetOtherInfO.
		/// </summary>
		public string RankType = "might";
		public string clickMemberName = string.Empty;

		/// <summary>
		/// Kept so that diplomacy answers can be written back into the seed's allianceDiplomacies.
		/// </summary>
		protected HashObject seed;
		protected int myAllianceId;
		/// <summary>
		/// IsChancellor treats 1 as chancellor. The value is forced to 0 whenever there is no
		/// alliance.
		/// </summary>
		protected int myOfficerType;
		protected bool myIsMVP;
		protected int myAllianceLanguage;
		/// <summary>
		/// The last help entry seen for each key. updateAllianceHelpData compares its endTime to
		/// spot repeats.
		/// </summary>
		protected Hashtable helpData = new Hashtable();

		public bool MyIsMVP
		{
			get { return myIsMVP; }
			set { myIsMVP = value; }
		}

		public void init(HashObject seed)
		{
			// The cached details are dropped before the seed is read, so the next reqAllianceInfo
			// reloads them.
			this.seed = seed;
			myAlliance = null;
			hasGetAllianceInfo = false;
			readSeed(seed);
			AllianceRights.UpdateBySeed(seed);
		}

		// A seed update (updateSeed.php) may carry the player's alliance and rank again.
		public void updateSeed(HashObject result)
		{
			if (result == null)
				return;
			int oldId = myAllianceId;
			readSeed(result);
			AllianceRights.UpdateBySeed(result);
			// Only a change of id drops the cached details. A rank change under the same id keeps
			// myAlliance.
			if (oldId != myAllianceId)
			{
				myAlliance = null;
				hasGetAllianceInfo = false;
			}
		}

		private void readSeed(HashObject s)
		{
			if (s == null)
				return;
			// The diplomacy's allianceId takes precedence over the player's. If neither is
			// present, the previous id stays.
			HashObject dip = s["allianceDiplomacies"];
			if (dip != null && dip["allianceId"] != null)
				myAllianceId = _Global.INT32(dip["allianceId"]);
			else if (s["player"] != null && s["player"]["allianceId"] != null)
				myAllianceId = _Global.INT32(s["player"]["allianceId"]);
			if (s["player"] != null)
			{
				if (s["player"]["officerType"] != null)
					myOfficerType = _Global.INT32(s["player"]["officerType"]);
				if (s["player"]["isMVP"] != null)
					myIsMVP = _Global.INT32(s["player"]["isMVP"]) != 0;
			}
			// This keeps IsChancellor and IsHaveRights false for a player without an alliance.
			if (myAllianceId == 0)
				myOfficerType = 0;
		}

		public bool hasAllianceInSeed()
		{
			// Reflects the last seed or answer read, not a fresh server check.
			return myAllianceId > 0;
		}

		public int MyAllianceId()
		{
			return myAllianceId;
		}

		public int MyOfficerType()
		{
			return myOfficerType;
		}

		public void SetMyOfficerType(int officerType)
		{
			// The cached alliance is kept in step so that both sources give the same rank.
			myOfficerType = officerType;
			if (myAlliance != null)
				myAlliance.setUserOfficerType(officerType);
		}

		public bool IsChancellor()
		{
			return myAllianceId > 0 && myOfficerType == 1;
		}

		public bool IsHaveRights(AllianceRights.RightsType right)
		{
			return myAllianceId > 0 && AllianceRights.IsHaveRights(myOfficerType, right);
		}

		public void SetMyAllianceLanguage(int languageId)
		{
			myAllianceLanguage = languageId;
			if (myAlliance != null)
				myAlliance.languageId = languageId;
		}

		public void reqAllianceInfo()
		{
			reqAllianceInfo(null);
		}

		// Loads the player's alliance (getAllianceInfo.php; allianceId 0: whichever the player is in
		// now, as a request to join may have been accepted since the seed); okFunc runs when it is
		// known, and the open menus hear "alliance_info_loaded". Without an alliance myAlliance is null.
		public void reqAllianceInfo(Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			UnityNet.shortRequest("getAllianceInfo.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The details come under "allianceInfo", or under "data" when that key is absent.
				HashObject info = result["allianceInfo"] != null ? result["allianceInfo"] : result["data"];
				// the answer about the player's own alliance carries its diplomacy as the seed keeps it
				if (result["allianceDiplomacies"] != null && seed != null)
					seed["allianceDiplomacies"] = result["allianceDiplomacies"];
				AllianceVO vo = new AllianceVO();
				vo.readFrom(info);
				// A missing node or an alliance id of 0 means no alliance, and all cached
				// membership is cleared.
				if (info == null || vo.allianceId == 0)
				{
					myAllianceId = 0;
					myOfficerType = 0;
					myAlliance = null;
				}
				else
				{
					myAllianceId = vo.allianceId;
					// If the answer omits officerType, the local rank is kept and copied into the
					// details. Otherwise the answer's rank replaces the local one.
					if (info["officerType"] == null)
						vo.userOfficerType = myOfficerType;
					else
						myOfficerType = vo.userOfficerType;
					myAllianceLanguage = vo.languageId;
					myAlliance = vo;
				}
				// Set in both branches. okFunc runs before the menus are notified.
				hasGetAllianceInfo = true;
				if (okFunc != null)
					okFunc();
				MenuMgr.instance.sendNotification("alliance_info_loaded", null);
			}), null);
		}

		public void reqGetUserGeneralInfo(int userId, Action<GeneralUserInfoVO> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("uid", userId);
			UnityNet.shortRequest("getUserGeneralInfo.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject info = result["userInfo"] != null ? result["userInfo"] : result["data"];
				// The requested id is filled in when the answer leaves it out, so FromHash always
				// sees a userId.
				if (info != null && info["userId"] == null)
					info["userId"] = new HashObject(userId.ToString());
				if (okFunc != null)
					okFunc(GeneralUserInfoVO.FromHash(info));
			}), null);
		}

		// Asks the alliance to help with a building (type 1) or research (type 2) in city cid.
		public void reqAllianceHelp(int cid, int type, int itemType, int id, int level, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cid);
			form.AddField("type", type);
			form.AddField("itemType", itemType);
			form.AddField("id", id);
			form.AddField("level", level);
			UnityNet.shortRequest("allianceHelp.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// okFunc gets the raw answer as its only argument.
				UnityNet.invoke(okFunc, new object[] { result });
			}), null);
		}

		// helpObj: key "b<cityId>_<id>" (building) or "t<cityId>_<id>" (research) -> { cityId, endTime, helperName }.
		public void updateAllianceHelpData(HashObject helpObj)
		{
			if (helpObj == null || helpObj.Table == null)
				return;
			foreach (DictionaryEntry e in helpObj.Table)
			{
				string key = e.Key.ToString();
				HashObject tData = e.Value as HashObject;
				HashObject oldData = helpData[key] as HashObject;
				// A repeated entry with the same endTime is ignored. Only new or changed help
				// reaches the queues or the message.
				if (tData == null || (oldData != null && _Global.GetString(oldData["endTime"]) == _Global.GetString(tData["endTime"])))
					continue;
				helpData[key] = tData;
				// Without a cityId, the current city is assumed.
				int cid = tData["cityId"] != null ? _Global.INT32(tData["cityId"]) : GameMain.instance().getCurCityId();
				if (key.StartsWith("b"))
					global::BuildingQueueMgr.instance().updateBuildingQueueWithHelpData(cid, tData);
				else if (key.StartsWith("t"))
					global::Research.instance().updateSearchWithHelpData(cid, tData);
				else if (tData["helperName"] != null)
					MenuMgr.instance.PushMessage(_Global.GetString(tData["helperName"]) + " " + Datas.getArString("Alliance.HelpedYou"));
			}
		}

		public bool CanInviteUser(int userId, int allianceId)
		{
			// Both sides are checked: the player must be in an alliance with the SENDEMAIL right,
			// and the invited user must be in none.
			return myAllianceId > 0 && allianceId == 0 && userId != 0 && IsHaveRights(AllianceRights.RightsType.SENDEMAIL);
		}

		// Opens the mail composer with an invitation to the player.
		public void DoInviteUser(string userName, int userId)
		{
			Hashtable param = new Hashtable();
			param["subject"] = Datas.getArString("Alliance.InviteSubject");
			param["to"] = userName;
			param["type"] = global::ComposeObj.InviteMail;
			param["param"] = userId;
			global::EmailMenu.getInstance().clickCompose(param);
		}

		public void SendInvite(string to, string subject, string body, Action<HashObject> okFunc, object param)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			form.AddField("toName", to);
			// The user id goes as text. With no param, it is sent empty.
			form.AddField("toUserId", param == null ? string.Empty : param.ToString());
			form.AddField("subject", subject);
			form.AddField("message", body);
			UnityNet.shortRequest("allianceInvite.php", form, okFunc, null);
		}

		// The player accepts an invitation (mail) from allianceId.
		public void DoAccept(int userId, int allianceId, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("fromUserId", userId);
			form.AddField("allianceId", allianceId);
			form.AddField("answer", "accept");
			UnityNet.shortRequest("allianceInviteAnswer.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				myAllianceId = allianceId;
				// If the answer has no officerType, the rank falls back to 4.
				myOfficerType = result["officerType"] != null ? _Global.INT32(result["officerType"]) : 4;
				myAlliance = null;
				hasGetAllianceInfo = false;
				if (okFunc != null)
					okFunc();
				// The alliance details are reloaded after okFunc, so okFunc runs before myAlliance
				// is filled.
				reqAllianceInfo();
			}), null);
		}

		public void DoRefuse(int userId, int allianceId)
		{
			WWWForm form = new WWWForm();
			form.AddField("fromUserId", userId);
			form.AddField("allianceId", allianceId);
			form.AddField("answer", "refuse");
			// Sent without callbacks, so nothing local changes on the answer.
			UnityNet.shortRequest("allianceInviteAnswer.php", form, null, null);
		}

		// ---- members and officers (allianceMembers.php, allianceManage.php) ----

		public void reqAllianceMemberList(int page, Action<int, int, List<AllianceMemberVO>> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			form.AddField("page", page);
			UnityNet.shortRequest("allianceMembers.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				List<AllianceMemberVO> list = new List<AllianceMemberVO>();
				object[] members = _Global.GetObjectValues(result["members"]);
				for (int i = 0; i < members.Length; i++)
				{
					HashObject h = members[i] as HashObject;
					// Entries that are not tables are skipped.
					if (h != null)
						list.Add(AllianceMemberVO.FromHash(h));
				}
				priv_setMembers(list);
				if (result["viceChancellorMax"] != null)
					viceChancellorMax = _Global.INT32(result["viceChancellorMax"]);
				if (okFunc != null)
					okFunc(result["page"] != null ? _Global.INT32(result["page"]) : page, Math.Max(1, _Global.INT32(result["totalPages"])), list);
			}), null);
		}

		// The members of the page last loaded, and the officers among them (userId -> officer type),
		// which the profile menu keeps up to date as it promotes and demotes.
		protected List<AllianceMemberVO> members = new List<AllianceMemberVO>();
		/// <summary>
		/// Entries are updated only for the members on each loaded page and are never cleared.
		/// Officers from other pages stay counted.
		/// </summary>
		protected Dictionary<int, int> leaders = new Dictionary<int, int>();
		// How many vice chancellors the alliance may have (allianceMembers.php viceChancellorMax).
		protected int viceChancellorMax = 2;

		public List<AllianceMemberVO> Members
		{
			get { return members; }
		}

		private void priv_setMembers(List<AllianceMemberVO> list)
		{
			members = list;
			for (int i = 0; i < list.Count; i++)
			{
				int type = list[i].positionType;
				// Positions None, Member and 6 remove the user from leaders. Any other position
				// records the user with that rank.
				if (type == AllianceMemberVO.MemberPosition.None || type == AllianceMemberVO.MemberPosition.Member || type == 6)
					leaders.Remove(list[i].userId);
				else
					leaders[list[i].userId] = type;
			}
		}

		public int FindMemberCountByOfficer(int officerType)
		{
			int count = 0;
			foreach (KeyValuePair<int, int> leader in leaders)
			{
				if (leader.Value == officerType)
					count++;
			}
			return count;
		}

		public bool isAvailablePosForViceChancellor()
		{
			// Example: with viceChancellorMax 2 and two vice chancellors in leaders, this returns
			// false.
			return FindMemberCountByOfficer(AllianceMemberVO.MemberPosition.ViceChancellor) < viceChancellorMax;
		}

		public void removeLeaderByType(int officerType)
		{
			// The ids are gathered first because removing from a Dictionary while enumerating it
			// throws InvalidOperationException.
			List<int> ids = new List<int>();
			foreach (KeyValuePair<int, int> leader in leaders)
			{
				if (leader.Value == officerType)
					ids.Add(leader.Key);
			}
			for (int i = 0; i < ids.Count; i++)
				removeLeaderById(ids[i]);
		}

		public void removeLeaderById(int userId)
		{
			leaders.Remove(userId);
			for (int i = 0; i < members.Count; i++)
			{
				if (members[i].userId == userId)
					members[i].positionType = AllianceMemberVO.MemberPosition.Member;
			}
		}

		public void addLeaderbyId(int userId, int officerType)
		{
			leaders[userId] = officerType;
			for (int i = 0; i < members.Count; i++)
			{
				if (members[i].userId == userId)
				{
					members[i].positionType = officerType;
					members[i].positionStr = getPositionStr(officerType);
				}
			}
		}

		// The name of an officer rank.
		public static string getPositionStr(int officerType)
		{
			// Example: rank 3 reads the string "Alliance.Officer_3".
			return Datas.getArString("Alliance.Officer_" + officerType);
		}

		// The names of all members (for picking a new chancellor): okFunc gets the member list.
		public void reqAllianceMemberNames(Action<object[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			form.AddField("all", 1);
			UnityNet.shortRequest("allianceMembers.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				object[] members = _Global.GetObjectValues(result["members"]);
				// The result has the same length as the answer. An entry that is not a table stays
				// null.
				object[] list = new object[members.Length];
				for (int i = 0; i < members.Length; i++)
				{
					HashObject h = members[i] as HashObject;
					list[i] = h == null ? null : AllianceMemberVO.FromHash(h);
				}
				if (okFunc != null)
					okFunc(list);
			}), null);
		}

		private void manage(string action, WWWForm form, Action<HashObject> done)
		{
			// Every allianceManage.php call carries the alliance id and the action name. done gets
			// the raw answer.
			form.AddField("allianceId", myAllianceId);
			form.AddField("action", action);
			UnityNet.shortRequest("allianceManage.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (done != null)
					done(result);
			}), null);
		}

		// The chancellor hands over the alliance (type: how the old chancellor stays on, e.g. 6 member).
		public void reqAllianceNewChancellor(int userId, string userName, int type, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("userId", userId);
			form.AddField("name", userName);
			form.AddField("type", type);
			manage("newChancellor", form, delegate(HashObject result)
			{
				// After the handover, the player's own rank becomes type, in both the field and
				// the cached details.
				SetMyOfficerType(type);
				if (okFunc != null)
					okFunc();
			});
		}

		// The same for a user id as the member list gives it (text).
		public void reqAllianceNewChancellor(string userId, string userName, int type, Action okFunc)
		{
			reqAllianceNewChancellor(_Global.INT32(userId), userName, type, okFunc);
		}

		public void reqAllianceSetMembersPosition(int userId, int newOfficer, Action<int> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("userId", userId);
			form.AddField("officerType", newOfficer);
			manage("setPosition", form, delegate(HashObject result)
			{
				// The rank from the answer wins. Without it, the requested rank is reported.
				if (okFunc != null)
					okFunc(result["officerType"] != null ? _Global.INT32(result["officerType"]) : newOfficer);
			});
		}

		public void reqAllianceSetMVP(int userId, Action<int> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("userId", userId);
			manage("setMVP", form, delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc(_Global.INT32(result["officerType"]));
			});
		}

		public void reqAllianceRemoveMember(int userId, int oldOfficerType, int officerType, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("userId", userId);
			form.AddField("oldOfficerType", oldOfficerType);
			form.AddField("officerType", officerType);
			manage("removeMember", form, delegate(HashObject result)
			{
				// The cached member count is lowered but never taken below 0.
				if (myAlliance != null && myAlliance.membersCount > 0)
					myAlliance.membersCount--;
				if (okFunc != null)
					okFunc();
			});
		}

		// Accepts ("approve") or refuses ("reject") the players asking to join.
		public void reqPendingAction(int[] userIds, string op, Action okFunc)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// A null array sends an empty list. For example, { 5, 7 } is sent as "5,7".
			for (int i = 0; userIds != null && i < userIds.Length; i++)
			{
				if (i > 0)
					sb.Append(",");
				sb.Append(userIds[i]);
			}
			WWWForm form = new WWWForm();
			form.AddField("userIds", sb.ToString());
			form.AddField("op", op);
			manage("pending", form, delegate(HashObject result)
			{
				// Only approvals raise the cached count, by the number of ids sent.
				if (op == "approve" && myAlliance != null && userIds != null)
					myAlliance.membersCount += userIds.Length;
				if (okFunc != null)
					okFunc();
			});
		}

		public void reqCreateAlliance(string name, string description, int cityId, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("name", name);
			form.AddField("description", description);
			form.AddField("cid", cityId);
			// A language is sent only when one was picked in the language menu (non-zero).
			if (languageSet != 0)
				form.AddField("language", languageSet);
			UnityNet.shortRequest("allianceCreate.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				myAllianceId = _Global.INT32(result["allianceId"]);
				myOfficerType = AllianceMemberVO.MemberPosition.Chancellor;
				myAlliance = null;
				hasGetAllianceInfo = false;
				if (result["gold"] != null)
				{
					// The gold in the answer is added negated to the city's seed, and the resource
					// display is refreshed.
					Resource.instance().addToSeed(0, -_Global.INT32(result["gold"]), cityId);
					Resource.instance().UpdateRecInfo();
				}
				if (okFunc != null)
					okFunc();
				reqAllianceInfo();
			}), null);
		}

		public void reqLeaveAlliance(Action okFunc)
		{
			WWWForm form = new WWWForm();
			manage("leave", form, delegate(HashObject result)
			{
				myAllianceId = 0;
				myOfficerType = 0;
				myAlliance = null;
				// True because it is now known that there is no alliance, so no reload is needed.
				hasGetAllianceInfo = true;
				if (okFunc != null)
					okFunc();
			});
		}

		// Other alliances by ranking (rankType "might", "level" or "league"), page and name search.
		public void reqAllianceGetOtherInfO(string rankType, int page, string search, Action<HashObject, AllianceVO[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("rankType", rankType);
			form.AddField("page", page);
			// A null search is sent as an empty string.
			form.AddField("search", search == null ? string.Empty : search);
			UnityNet.shortRequest("allianceList.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				object[] list = _Global.GetObjectValues(result["alliances"]);
				AllianceVO[] vos = new AllianceVO[list.Length];
				for (int i = 0; i < list.Length; i++)
				{
					vos[i] = new AllianceVO();
					// An entry that is not a table reaches readFrom as null.
					vos[i].readFrom(list[i] as HashObject);
				}
				if (okFunc != null)
					okFunc(result, vos);
			}), null);
		}

		// The players asking to join the alliance (allianceApplicants.php "applicants").
		public void reqPendingList(Action<AllianceMemberVO[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			UnityNet.shortRequest("allianceApplicants.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				object[] list = _Global.GetObjectValues(result["applicants"]);
				AllianceMemberVO[] vos = new AllianceMemberVO[list.Length];
				for (int i = 0; i < list.Length; i++)
				{
					HashObject h = list[i] as HashObject;
					vos[i] = AllianceMemberVO.FromHash(h);
					// lastLoginTS is filled with the applicant's requestTime.
					vos[i].lastLoginTS = _Global.INT32(h["requestTime"]);
				}
				if (okFunc != null)
					okFunc(vos);
			}), null);
		}

		// Declares the alliance otherAllianceId "friendly", "hostile" or "neutral"
		// (allianceDiplomacy.php); the seed's allianceDiplomacies follows.
		public void reqSetDiplomacy(int otherAllianceId, string otherName, string relation, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", myAllianceId);
			form.AddField("otherAllianceId", otherAllianceId);
			form.AddField("relation", relation);
			UnityNet.shortRequest("allianceDiplomacy.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject dip = seed == null ? null : seed["allianceDiplomacies"];
				if (dip != null)
				{
					// Diplomacy entries are keyed "a" + id; for example, 42 gives "a42".
					string key = "a" + otherAllianceId;
					string[] groups = new string[] { "friendly", "hostile" };
					for (int i = 0; i < groups.Length; i++)
					{
						if (dip[groups[i]] == null)
							dip[groups[i]] = new HashObject(new Hashtable());
						// The key is removed from both groups first, so an alliance sits in at
						// most one of them. Missing groups are created empty.
						dip[groups[i]].Table.Remove(key);
					}
					// "neutral" ends here with the alliance removed from both groups.
					if (relation == "friendly" || relation == "hostile")
					{
						Hashtable other = new Hashtable();
						other["allianceId"] = new HashObject(otherAllianceId.ToString());
						other["allianceName"] = new HashObject(otherName);
						dip[relation][key] = new HashObject(other);
					}
				}
				if (okFunc != null)
					okFunc();
			}), null);
		}

		// ---- the alliance wall (allianceWall.php: action list, post, delete; answers the posts) ----

		public void reqWallPosts(Action<HashObject[]> okFunc)
		{
			// Each wall action answers with the post list, which okFunc gets.
			priv_wall("list", new WWWForm(), okFunc);
		}

		public void reqWallPost(string message, Action<HashObject[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("message", message);
			priv_wall("post", form, okFunc);
		}

		public void reqWallDelete(int postId, Action<HashObject[]> okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("postId", postId);
			priv_wall("delete", form, okFunc);
		}

		private void priv_wall(string action, WWWForm form, Action<HashObject[]> okFunc)
		{
			// The alliance id and action are added after the caller's fields.
			form.AddField("allianceId", myAllianceId);
			form.AddField("action", action);
			UnityNet.shortRequest("allianceWall.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				object[] list = _Global.GetObjectValues(result["posts"]);
				HashObject[] posts = new HashObject[list.Length];
				// An entry that is not a table becomes null.
				for (int i = 0; i < list.Length; i++)
					posts[i] = list[i] as HashObject;
				if (okFunc != null)
					okFunc(posts);
			}), null);
		}

		// Mail to alliance members: toIds one member (0: all), type "allianceall" or "alliancesys".
		public void reqAllianceSendMessage(int toIds, string tileId, string subject, string message, string type, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("toIds", toIds);
			// A null tile id is sent as an empty string.
			form.AddField("tileId", tileId == null ? string.Empty : tileId);
			form.AddField("subject", subject);
			form.AddField("message", message);
			form.AddField("type", type);
			UnityNet.shortRequest("allianceMessage.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc();
			}), null);
		}
	}
}
