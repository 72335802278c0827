using System.Collections.Generic;

namespace KBN
{
	// Which alliance officer types may do what. The seed (allianceRights) may set the table;
	// otherwise the chancellor (1) and vice chancellor (2) may do all, officers (3) the common
	// duties, members nothing.
	public class AllianceRights
	{
		public enum RightsType
		{
			SENDEMAIL = 1,
			MailSendSingle = 2,
			LISTALLREQUEST = 3,
			MANAGESTATE = 4,
			ALLIANCE_KICK_MEMBER = 5,
			ALLIANCE_VIEW_COORD = 6,
			MVP = 7,
			Alliance_Boss_Edit = 8
		}

		// officer type -> the rights it holds.
		public static Dictionary<int, List<RightsType>> Rights = DefaultRights();

		private static Dictionary<int, List<RightsType>> DefaultRights()
		{
			Dictionary<int, List<RightsType>> d = new Dictionary<int, List<RightsType>>();
			List<RightsType> all = new List<RightsType>();
			foreach (RightsType r in System.Enum.GetValues(typeof(RightsType)))
				all.Add(r);
			d[1] = all;
			d[2] = new List<RightsType>(all);
			List<RightsType> officer = new List<RightsType>();
			officer.Add(RightsType.SENDEMAIL);
			officer.Add(RightsType.MailSendSingle);
			officer.Add(RightsType.LISTALLREQUEST);
			officer.Add(RightsType.ALLIANCE_VIEW_COORD);
			d[3] = officer;
			return d;
		}

		public static bool IsHaveRights(int officerType, RightsType right)
		{
			List<RightsType> list;
			return Rights.TryGetValue(officerType, out list) && list.Contains(right);
		}

		// seed["allianceRights"]["oN"] = list of right ids of officer type N.
		public static void UpdateBySeed(HashObject seed)
		{
			if (seed == null || seed["allianceRights"] == null || seed["allianceRights"].Table == null)
				return;
			Dictionary<int, List<RightsType>> d = new Dictionary<int, List<RightsType>>();
			foreach (System.Collections.DictionaryEntry e in seed["allianceRights"].Table)
			{
				string key = e.Key.ToString();
				int officer = _Global.INT32(key.StartsWith("o") ? key.Substring(1) : key);
				List<RightsType> list = new List<RightsType>();
				object[] ids = _Global.GetObjectValues(e.Value);
				for (int i = 0; i < ids.Length; i++)
					list.Add((RightsType)_Global.INT32(ids[i]));
				d[officer] = list;
			}
			Rights = d;
		}
	}
}
