/*
 * Holds one alliance's fields, which readFrom fills from a server HashObject, plus the player's
 * officer type in it, which isAdmin and HaveRights test. The static getAllianceDiplomacy overloads
 * turn an alliance id into a localized relation string, read from the seed's allianceDiplomacies
 * record.
 */
namespace KBN
{
	// An alliance as the alliance requests return it (getAllianceInfo.php "allianceInfo").
	public class AllianceVO
	{
		public int allianceId;
		public string name = string.Empty;
		public string description = string.Empty;
		public string welcomeMessage = string.Empty;
		public string leaderName = string.Empty;
		public int hostUserId;
		public string hostGenderAndName = string.Empty;
		public int level;
		public long might;
		public int ranking;
		public int league;
		public int membersCount;
		public int languageId;
		public bool joinCheckMode;
		public int minLevelCanJoin;
		public long minMightCanJoin;
		/// <summary>
		/// The player's officer type in this alliance: isAdmin counts 1 and 2 as admin, and
		/// AllianceRights decides every other right from it.
		/// </summary>
		public int userOfficerType;

		public void setUserOfficerType(int officerType)
		{
			userOfficerType = officerType;
		}

		public bool isAdmin()
		{
			return userOfficerType == 1 || userOfficerType == 2;
		}

		public bool HaveRights(AllianceRights.RightsType right)
		{
			return AllianceRights.IsHaveRights(userOfficerType, right);
		}

		public void readFrom(HashObject h)
		{
			// A null record leaves every field as it was.
			if (h == null)
				return;
			allianceId = _Global.INT32(h["allianceId"]);
			// Prefers allianceName and falls back to name when allianceName is absent.
			name = _Global.GetString(h["allianceName"] != null ? h["allianceName"] : h["name"]);
			description = _Global.GetString(h["description"]);
			welcomeMessage = _Global.GetString(h["welcomeMessage"]);
			leaderName = _Global.GetString(h["leaderName"]);
			hostUserId = _Global.INT32(h["hostUserId"]);
			hostGenderAndName = _Global.GetString(h["hostGenderAndName"]);
			level = _Global.INT32(h["level"]);
			might = _Global.INT64(h["might"]);
			ranking = _Global.INT32(h["ranking"]);
			league = _Global.INT32(h["league"]);
			membersCount = _Global.INT32(h["membersCount"]);
			languageId = _Global.INT32(h["languageId"]);
			joinCheckMode = _Global.GetBoolean(h["joinCheckMode"]);
			minLevelCanJoin = _Global.INT32(h["minLevelCanJoin"]);
			minMightCanJoin = _Global.INT64(h["minMightCanJoin"]);
			// officerType is only overwritten when the record has it, so a record without it keeps
			// the value set by setUserOfficerType or an earlier read.
			if (h["officerType"] != null)
				userOfficerType = _Global.INT32(h["officerType"]);
		}

		// "Friendly", "Hostile" or "Neutral" as the player's alliance stands with allianceId
		// (seed allianceDiplomacies).
		// The relation of allianceId to the alliance myAllianceId (0: the player's own alliance,
		// as the seed holds it).
		public static string getAllianceDiplomacy(int myAllianceId, int allianceId)
		{
			// The same nonzero id on both sides gives the ally string before the seed is read: (5,
			// 5) gives relationAlly, while (0, 0) or (5, 7) go on to the seed lookup.
			if (myAllianceId != 0 && allianceId != 0 && myAllianceId == allianceId)
				return Datas.getArString("Alliance.relationAlly");
			return getAllianceDiplomacy(allianceId);
		}

		public static string getAllianceDiplomacy(int allianceId)
		{
			HashObject seed = GameMain.instance().getSeed();
			HashObject dip = seed == null ? null : seed["allianceDiplomacies"];
			// Without a seed or a diplomacy record, or for id 0, the answer is neutral.
			if (dip == null || allianceId == 0)
				return Datas.getArString("Alliance.relationNeutral");
			// The seed's own allianceId is checked first, so the player's alliance reads as ally
			// even if it is also listed as friendly or hostile.
			if (_Global.INT32(dip["allianceId"]) == allianceId)
				return Datas.getArString("Alliance.relationAlly");
			// The friendly and hostile lists are keyed "a" plus the id, e.g. a42 for alliance 42,
			// and friendly is checked before hostile.
			if (dip["friendly"] != null && dip["friendly"]["a" + allianceId] != null)
				return Datas.getArString("Alliance.relationFriendly");
			if (dip["hostile"] != null && dip["hostile"]["a" + allianceId] != null)
				return Datas.getArString("Alliance.relationHostile");
			return Datas.getArString("Alliance.relationNeutral");
		}
	}
}
