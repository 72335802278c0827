/*
 * Maps the game's FontColor values to Unity colours and applies FontSize and FontType to
 * GUIStyles. The colour table is built once, lazily, by Init, which GetColorFromTextColorEnum
 * calls itself, so callers need no set-up order. The font helpers only read the enums and write to
 * the given style.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Fonts and text colours of the widgets: FontColor to Color, FontSize/FontType to a GUIStyle.
	public class FontMgr
	{
		private static Dictionary<FontColor, Color> colors;

		public static void Init()
		{
			// Later calls return at once, so the table is filled only once and Init is cheap to
			// call before every lookup.
			if (colors != null)
			{
				return;
			}
			// Several FontColor names share one colour. Each entry is set through the indexer, so
			// a name listed twice would keep its last value rather than throw.
			colors = new Dictionary<FontColor, Color>();
			colors[FontColor.Alliance] = FromHex("5FB4FF");
			colors[FontColor.BLACK] = FromHex("000000");
			colors[FontColor.BLUE] = FromHex("2A6FD6");
			colors[FontColor.BROWN] = FromHex("7A4A1E");
			colors[FontColor.BTN_ON] = FromHex("FFFFFF");
			colors[FontColor.Black] = FromHex("000000");
			colors[FontColor.Blue] = FromHex("2A6FD6");
			colors[FontColor.Blue_2] = FromHex("2A6FD6");
			colors[FontColor.Blue_Btn_N] = FromHex("2A6FD6");
			colors[FontColor.Blue_Dark] = FromHex("1A3F80");
			colors[FontColor.Blue_FFFFFF] = FromHex("FFFFFF");
			colors[FontColor.Blue_Hight] = FromHex("5FB4FF");
			colors[FontColor.Blue_Link] = FromHex("5FB4FF");
			colors[FontColor.BrownDK] = FromHex("3C1E00");
			colors[FontColor.Btn_N] = FromHex("FFFFFF");
			colors[FontColor.Button_NorBlue] = FromHex("2A6FD6");
			colors[FontColor.Button_NorBrown] = FromHex("7A4A1E");
			colors[FontColor.Button_NorGrey] = FromHex("9A9A9A");
			colors[FontColor.Button_NorYellow] = FromHex("FFD200");
			colors[FontColor.C_Yellow] = FromHex("FFD200");
			colors[FontColor.Color26] = FromHex("FFE9B0");
			colors[FontColor.Color49] = FromHex("E0C890");
			colors[FontColor.Constant_Text_Title_Blue] = FromHex("2A6FD6");
			colors[FontColor.Cyan] = FromHex("00D8E8");
			colors[FontColor.DARK_BROWN] = FromHex("3C1E00");
			colors[FontColor.DarkBrown_3C1E00] = FromHex("3C1E00");
			colors[FontColor.DarkGreen] = FromHex("1E6B1E");
			colors[FontColor.DarkGreen_Dark] = FromHex("1E6B1E");
			colors[FontColor.DarkRed] = FromHex("8B0000");
			colors[FontColor.DarkYellow] = FromHex("B8860B");
			colors[FontColor.EP_Fail] = FromHex("D02020");
			colors[FontColor.EP_Success] = FromHex("3CB043");
			colors[FontColor.EVENTDONEDIALIG] = FromHex("FFE9B0");
			colors[FontColor.FC6] = FromHex("FFE9B0");
			colors[FontColor.FC8] = FromHex("C8B48C");
			colors[FontColor.FC_WHITE] = FromHex("FFFFFF");
			colors[FontColor.FColor_WHITE] = FromHex("FFFFFF");
			colors[FontColor.FONTCOLOR_PALEYELLOW] = FromHex("FFF2A8");
			colors[FontColor.FONTCOLOR_RED] = FromHex("D02020");
			colors[FontColor.FONTCOLOR_YELLOW] = FromHex("FFD200");
			colors[FontColor.FONT_RED] = FromHex("D02020");
			colors[FontColor.FONT_TEXT_BLUE] = FromHex("2A6FD6");
			colors[FontColor.FontColor_27_26_25] = FromHex("E0D0B0");
			colors[FontColor.FontColor_6_5_4_] = FromHex("4A3A2A");
			colors[FontColor.GRAY_btn_D] = FromHex("9A9A9A");
			colors[FontColor.Gold] = FromHex("E8B923");
			colors[FontColor.Gold3] = FromHex("E8B923");
			colors[FontColor.Gray] = FromHex("9A9A9A");
			colors[FontColor.Green] = FromHex("3CB043");
			colors[FontColor.GreenYellow] = FromHex("ADFF2F");
			colors[FontColor.Green_Gem] = FromHex("3CB043");
			colors[FontColor.Green_Light] = FromHex("3CB043");
			colors[FontColor.Grey] = FromHex("9A9A9A");
			colors[FontColor.HighLightBlue] = FromHex("5FB4FF");
			colors[FontColor.HightLight] = FromHex("FFF5C0");
			colors[FontColor.ItemTitle] = FromHex("FFE9B0");
			colors[FontColor.LIGHTBROWN] = FromHex("B08050");
			colors[FontColor.Light_Grey] = FromHex("C8C8C8");
			colors[FontColor.Light_Yellow] = FromHex("FFF2A8");
			colors[FontColor.MenuTitle] = FromHex("FFE9B0");
			colors[FontColor.Nav_Brown] = FromHex("5A3A1A");
			colors[FontColor.New_Normal_Des] = FromHex("E8D8B8");
			colors[FontColor.ORANGE] = FromHex("FF8C00");
			colors[FontColor.Orange] = FromHex("FF8C00");
			colors[FontColor.Orange_FF] = FromHex("FF8C00");
			colors[FontColor.Payment_Description] = FromHex("E8D8B8");
			colors[FontColor.Pink_FFFFFF] = FromHex("FFFFFF");
			colors[FontColor.RED] = FromHex("D02020");
			colors[FontColor.RED_2] = FromHex("D02020");
			colors[FontColor.Red] = FromHex("D02020");
			colors[FontColor.Red3] = FromHex("D02020");
			colors[FontColor.Red_Common] = FromHex("D02020");
			colors[FontColor.Red_Dark] = FromHex("8B0000");
			colors[FontColor.Red_Item_Name] = FromHex("D02020");
			colors[FontColor.Setting_Item_Title] = FromHex("FFE9B0");
			colors[FontColor.SkillStormLightBlue] = FromHex("5FB4FF");
			colors[FontColor.TAB_BROWN] = FromHex("5A3A1A");
			colors[FontColor.Tag_Green] = FromHex("3CB043");
			colors[FontColor.Technology_Skill_Light] = FromHex("FFFFFF");
			colors[FontColor.Technology_Skill_Unlight] = FromHex("7F7F7F");
			colors[FontColor.Text_Yellow] = FromHex("FFD200");
			colors[FontColor.WHITE] = FromHex("FFFFFF");
			colors[FontColor.White] = FromHex("FFFFFF");
			colors[FontColor.White_FEFEFA] = FromHex("FEFEFA");
			colors[FontColor.White_Normal] = FromHex("FFFFFF");
			colors[FontColor.YELLOW] = FromHex("FFD200");
			colors[FontColor.Yellow] = FromHex("FFD200");
			colors[FontColor.Yellow_Bright] = FromHex("FFD200");
			colors[FontColor.Yellow_button_38250B] = FromHex("38250B");
			colors[FontColor.kBrown] = FromHex("7A4A1E");
			colors[FontColor.kRed] = FromHex("D02020");
		}

		private static Color FromHex(string hex)
		{
			// The six hex digits are read as one integer and split into bytes. For example,
			// "FF8C00" gives red 255/255 = 1, green 140/255 ≈ 0.55 and blue 0; alpha is always 1.
			int v = Convert.ToInt32(hex, 16);
			return new Color(((v >> 16) & 0xFF) / 255.0f, ((v >> 8) & 0xFF) / 255.0f, (v & 0xFF) / 255.0f, 1.0f);
		}

		public static Color GetColorFromTextColorEnum(FontColor color)
		{
			Init();
			Color c;
			if (colors.TryGetValue(color, out c))
			{
				return c;
			}
			// A FontColor without an entry falls back to white rather than throwing.
			return Color.white;
		}

		// FTE data names a font size by its enum name ("FSIZE_20") or by its pixel size ("20").
		public static FontSize GetFontSize(string name)
		{
			// Null or empty names give Font_20, as do names that parse neither as a FontSize nor
			// as an integer equal to one of its values.
			if (string.IsNullOrEmpty(name))
			{
				return FontSize.Font_20;
			}
			FontSize size;
			// The name is matched ignoring case, so "font_20" finds the same member as "Font_20".
			if (Enum.TryParse<FontSize>(name, true, out size))
			{
				return size;
			}
			int px;
			if (int.TryParse(name, out px))
			{
				// A pixel size becomes the member whose numeric value equals it, which works
				// because the enum's values are the pixel sizes that SetStyleFont writes.
				foreach (FontSize s in Enum.GetValues(typeof(FontSize)))
				{
					if ((int)s == px)
					{
						return s;
					}
				}
			}
			return FontSize.Font_20;
		}

		public static bool IsBold(FontType type)
		{
			// Only these four faces make a style bold; every other face is normal.
			return type == FontType.BOLD || type == FontType.Bold || type == FontType.HelveticaBd || type == FontType.FontType_Title3;
		}

		public static void SetStyleFont(GUIStyle style, FontSize size, FontType type)
		{
			if (style == null)
			{
				return;
			}
			// A size whose value is 0 or less leaves the style's current font size alone.
			if ((int)size > 0)
			{
				style.fontSize = (int)size;
			}
			// The font style is always overwritten, so a style that was bold turns normal for a
			// non-bold face.
			style.fontStyle = IsBold(type) ? FontStyle.Bold : FontStyle.Normal;
		}

		public static void SetStyleFont(GUIStyle style, FontSize size)
		{
			// Unlike the three-argument overload, this leaves fontStyle as it is.
			if (style != null && (int)size > 0)
			{
				style.fontSize = (int)size;
			}
		}
	}
}
