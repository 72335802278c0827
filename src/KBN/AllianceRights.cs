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

		// The rights of one officer type: haveRights[(int)RightsType] (the rights menu lists 17 slots).
		public class AllianceRight
		{
			public const int SLOTS = 17;
			public bool[] haveRights = new bool[SLOTS];

			public void Set(RightsType right, bool have)
			{
				int i = (int)right;
				if (i >= 0 && i < haveRights.Length)
					haveRights[i] = have;
			}

			public bool Has(RightsType right)
			{
				int i = (int)right;
				return i >= 0 && i < haveRights.Length && haveRights[i];
			}
		}

		// officer type -> the rights it holds.
		public static Dictionary<int, AllianceRight> Rights = DefaultRights();

		private static Dictionary<int, AllianceRight> DefaultRights()
		{
			Dictionary<int, AllianceRight> d = new Dictionary<int, AllianceRight>();
			AllianceRight all = new AllianceRight();
			AllianceRight vice = new AllianceRight();
			foreach (RightsType r in System.Enum.GetValues(typeof(RightsType)))
			{
				all.Set(r, true);
				vice.Set(r, true);
			}
			d[1] = all;
			d[2] = vice;
			AllianceRight officer = new AllianceRight();
			officer.Set(RightsType.SENDEMAIL, true);
			officer.Set(RightsType.MailSendSingle, true);
			officer.Set(RightsType.LISTALLREQUEST, true);
			officer.Set(RightsType.ALLIANCE_VIEW_COORD, true);
			d[3] = officer;
			d[4] = new AllianceRight();
			return d;
		}

		public static bool IsHaveRights(int officerType, RightsType right)
		{
			AllianceRight rights;
			return Rights.TryGetValue(officerType, out rights) && rights.Has(right);
		}

		// seed["allianceRights"]["oN"] = list of right ids of officer type N.
		public static void UpdateBySeed(HashObject seed)
		{
			// an empty table (a seed without an alliance) leaves the ranks' usual rights
			if (seed == null || seed["allianceRights"] == null || seed["allianceRights"].Table == null || seed["allianceRights"].Table.Count == 0)
				return;
			Dictionary<int, AllianceRight> d = new Dictionary<int, AllianceRight>();
			foreach (System.Collections.DictionaryEntry e in seed["allianceRights"].Table)
			{
				string key = e.Key.ToString();
				int officer = _Global.INT32(key.StartsWith("o") ? key.Substring(1) : key);
				AllianceRight rights = new AllianceRight();
				object[] ids = _Global.GetObjectValues(e.Value);
				for (int i = 0; i < ids.Length; i++)
					rights.Set((RightsType)_Global.INT32(ids[i]), true);
				d[officer] = rights;
			}
			Rights = d;
		}
	}
}
