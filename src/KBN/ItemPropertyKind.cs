using System;
using UnityEngine;

namespace KBN
{
	// The kinds of a gear or knight property (0 level, 1 attack, 2 life, 3 troop limit,
	// as Constant.GearProp.GP_Type) and the icon that the gear screens show beside each.
	public class ItemPropertyKind
	{
		private static readonly string[] textureNames = new string[]
		{
			"gear_prop_level",
			"gear_prop_attack",
			"gear_prop_life",
			"gear_prop_troop"
		};

		private static string GetTextureNameByKind(int kind)
		{
			if (kind < 0 || kind >= textureNames.Length)
				return null;
			return textureNames[kind];
		}

		public static Texture2D GetTextureByKind(int kind)
		{
			string name = GetTextureNameByKind(kind);
			if (name == null)
				return null;
			return TextureMgr.instance().LoadTexture(name, TextureType.GEAR);
		}
	}
}
