using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Client constants: colors, item and troop id groups, menu kinds.
	public class Constant
	{
		public class ColorValue
		{
			// "#RRGGBB" / "RRGGBB" / "RRGGBBAA" to a color.
			public static Color FromHTMLHexString(string hex)
			{
				if (string.IsNullOrEmpty(hex))
				{
					return Color.white;
				}
				// For example, "#FF8000" gives (1, 0.502, 0, 1). Unparsable text gives white.
				string s = hex.TrimStart('#');
				uint v;
				if (!uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out v))
				{
					return Color.white;
				}
				// More than six digits are read as RRGGBBAA; "FF800080" gives an alpha of 128/255.
				// Over eight digits fails TryParse and gives white.
				if (s.Length > 6)
				{
					return new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
				}
				return new Color(((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f, 1f);
			}

			public static string ToHTMLHexString(int r, int g, int b)
			{
				// Gives lowercase two-digit pairs: 255,128,0 gives "#ff8000". Values over 255 give
				// more digits.
				return string.Format("#{0:x2}{1:x2}{2:x2}", r, g, b);
			}

			public static Color ToRGBA(int r, int g, int b)
			{
				return new Color(r / 255f, g / 255f, b / 255f, 1f);
			}
		}

		// Items that raise a resource's production.
		public class ResourceBoostIds
		{
			public static readonly int[] GOLD = new int[] { 101, 102 };
			public static readonly int[] FOOD = new int[] { 111, 112 };
			public static readonly int[] LUMBER = new int[] { 121, 122 };
			public static readonly int[] STONE = new int[] { 131, 132 };
			public static readonly int[] IRON = new int[] { 141, 142 };
		}

		public class GearProp
		{
			public enum GP_Type
			{
				AtkAdd = 1,
				BloodAdd = 2,
				TroopAdd = 3
			}
		}

		public class PveLeaderboardMenuType
		{
			public enum Menu_Type
			{
				Pve_Leader_Board,
				HeroHouse_Leader_Board,
				// the campaign's leader board as the score, the chapter map and the campaign map open it
				ACTIVITY_CAMPAIGN_LEADBOARD = Pve_Leader_Board,
				PVE_CHAPTER = Pve_Leader_Board,
				Star = Pve_Leader_Board
			}
		}

		// The fortification type ids of the troop game data (from 50).
		public static int[] FortificationTypesIDS
		{
			get
			{
				List<int> ids = new List<int>();
				foreach (string key in GameMain.GdsManager.GetGds<GDS_Troop>().GetItemDictionary().Keys)
				{
					int id = _Global.INT32(key);
					if (id >= GDS_Troop.FORT_ID_BASE)
					{
						ids.Add(id);
					}
				}
				// Sorted because dictionary key order is not fixed.
				ids.Sort();
				return ids.ToArray();
			}
		}
	}
}
