/*
 * Builds a player's profile value object from a parsed server hash with FromHash, and lets
 * changeOfficeType move that player to another officer rank afterwards. FromHash starts
 * officerType, oldOfficerType and positionType from the same value, and derives positionStr from
 * the localized "Alliance.Officer_<type>" string. changeOfficeType then keeps the previous rank in
 * oldOfficerType. City coordinates come from the entries of the "cities" table, read by index.
 */
using UnityEngine;

namespace KBN
{
	// A player's public profile (getUserGeneralInfo.php "userInfo"); rawData keeps the whole answer.
	public class GeneralUserInfoVO
	{
		public int userId;
		public string name = string.Empty;
		public string avatar = string.Empty;
		public string badge = string.Empty;
		public long might;
		public string allianceName = string.Empty;
		public int officerType;
		public int oldOfficerType;
		public int positionType;
		public string positionStr = string.Empty;
		public bool isMVP;
		public long impeachTime;
		public bool isCanBeImpeached;
		public int cities;
		public Vector2[] coords;
		public string lastLogin = string.Empty;
		public AllianceEmblemData allianceEmblem;
		public HashObject rawData;

		public void changeOfficeType(int newType)
		{
			// Keeps only the rank held just before this call; a second call overwrites it, so only
			// one step back is remembered.
			oldOfficerType = officerType;
			officerType = newType;
			positionType = newType;
			positionStr = Datas.getArString("Alliance.Officer_" + newType);
		}

		public static GeneralUserInfoVO FromHash(HashObject h)
		{
			GeneralUserInfoVO vo = new GeneralUserInfoVO();
			// rawData is set before the null check, so a null hash still yields an object: empty
			// strings, zero numbers, cities 0 and coords null.
			vo.rawData = h;
			if (h == null)
				return vo;
			vo.userId = _Global.INT32(h["userId"]);
			vo.name = _Global.GetString(h["name"]);
			vo.avatar = _Global.GetString(h["portraitname"]);
			vo.badge = _Global.GetString(h["badge"]);
			vo.might = _Global.INT64(h["might"]);
			vo.allianceName = _Global.GetString(h["allianceName"]);
			vo.officerType = _Global.INT32(h["officerType"]);
			vo.oldOfficerType = vo.officerType;
			vo.positionType = vo.officerType;
			vo.positionStr = Datas.getArString("Alliance.Officer_" + vo.officerType);
			// Any nonzero value counts as true, so 2 gives true as well as 1; the same holds for
			// canBeImpeached below.
			vo.isMVP = _Global.INT32(h["isMVP"]) != 0;
			vo.impeachTime = _Global.INT64(h["impeachTime"]);
			vo.isCanBeImpeached = _Global.INT32(h["canBeImpeached"]) != 0;
			vo.lastLogin = _Global.GetString(h["lastLogin"]);
			HashObject cityList = h["cities"];
			if (cityList != null && cityList.Table != null)
			{
				// The count is the number of table entries, and the entries are then fetched by
				// the key _Global.ap plus 0..count-1. An entry missing under that key becomes (-1,
				// -1); for example, three entries keyed some other way give three (-1, -1) points.
				vo.cities = cityList.Table.Count;
				vo.coords = new Vector2[vo.cities];
				for (int i = 0; i < vo.cities; i++)
				{
					HashObject c = cityList[_Global.ap + i];
					vo.coords[i] = c == null ? new Vector2(-1, -1) : new Vector2(_Global.INT32(c["xCoord"]), _Global.INT32(c["yCoord"]));
				}
			}
			// Without an "allianceEmblem" entry the field stays null.
			if (h["allianceEmblem"] != null)
				vo.allianceEmblem = AllianceEmblemData.FromHash(h["allianceEmblem"]);
			return vo;
		}
	}
}
