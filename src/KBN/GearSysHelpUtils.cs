using System;
using UnityEngine;

namespace KBN
{
	// Small helpers the gear screens share: putting a tile, an item icon or a gear property
	// (value and its icon) on a label, the empty-slot pictures, and the plain message dialog.
	public class GearSysHelpUtils
	{
		// The empty equipment slots of a knight, in the order of GearKnightInfoMenu's rows (categories
		// 1, 4, 3, 5, 2, 6: sword, shield, helmet, breastplate, greaves, treasure): picture and prompt.
		public static readonly string[] NullEquipImageNames = new string[]
		{
			"gear_null_sword",
			"gear_null_shield",
			"gear_null_helmet",
			"gear_null_breastplate",
			"gear_null_greaves",
			"gear_null_treasure"
		};

		public static readonly string[] NullEquipPrompts = new string[]
		{
			"Gear.NullSwordPrompt",
			"Gear.NullShieldPrompt",
			"Gear.NullHelmetPrompt",
			"Gear.NullBreastplatePrompt",
			"Gear.NullGreavesPrompt",
			"Gear.NullTreasurePrompt"
		};

		// What buying a missing hammer (tools) or material while strengthening costs, as a share of its
		// shop price: the seed's gearUseToolsRate / gearUseItemRate, like its buyUpgradeRateTech and
		// buyUpgradRateBuilding for research and building (the shop price when the seed has none).
		public static float UseToolsRate
		{
			get { return SeedRate("gearUseToolsRate"); }
		}

		public static float UseItemRate
		{
			get { return SeedRate("gearUseItemRate"); }
		}

		private static float SeedRate(string key)
		{
			HashObject seed = GameMain.singleton == null ? null : GameMain.singleton.getSeed();
			if (seed == null || seed[key] == null)
				return 1f;
			return _Global.FLOAT(seed[key].Value);
		}

		private static int[] SettingIds(HashObject list)
		{
			object[] values = _Global.GetObjectValues(list);
			int[] ids = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
				ids[i] = _Global.INT32(values[i]);
			return ids;
		}

		private static HashObject ServerSetting(string key)
		{
			HashObject seed = GameMain.singleton == null ? null : GameMain.singleton.getSeed();
			return seed == null || seed["serverSetting"] == null ? null : seed["serverSetting"][key];
		}

		// The hammers the strengthen tab lists (seed serverSetting.gearStrengthenItems), and a last
		// place (-1) where it shows the chase hammer the player has.
		public static int[] getStrengthenItemIds()
		{
			int[] hammers = SettingIds(ServerSetting("gearStrengthenItems"));
			int[] ids = new int[hammers.Length + 1];
			System.Array.Copy(hammers, ids, hammers.Length);
			ids[hammers.Length] = -1;
			return ids;
		}

		// The chase hammers made for strengthening from the level (seed serverSetting.gearChaseHammers
		// { l<level>: [item ids] }); none for a level without.
		public static int[] getChaseHammerIdsForLevel(int level)
		{
			HashObject byLevel = ServerSetting("gearChaseHammers");
			return SettingIds(byLevel == null ? null : byLevel["l" + level]);
		}

		// Draws the label as the named tile of the gear sprite (no tile for an empty name).
		public static void ChangeLabelToTile(Label label, string tileName)
		{
			if (label == null)
				return;
			if (string.IsNullOrEmpty(tileName))
			{
				label.tile = null;
				label.useTile = false;
				return;
			}
			label.tile = TextureMgr.instance().GetGearIcon(tileName);
			label.useTile = true;
		}

		public static void SetLabelTexture(Label label, string textureName, string textureType)
		{
			if (label == null)
				return;
			SetLabelTexture(label, string.IsNullOrEmpty(textureName) ? null : TextureMgr.instance().LoadTexture(textureName, textureType));
		}

		public static void SetLabelTexture(Label label, Texture2D texture)
		{
			if (label == null)
				return;
			label.useTile = false;
			label.tile = null;
			label.mystyle.normal.background = texture;
		}

		// The label shows the icon of the item with this id.
		public static void SetMyItemIcon(Label label, int itemId)
		{
			if (label == null)
				return;
			label.mystyle.normal.background = null;
			label.tile = TextureMgr.instance().LoadTileOfItem(itemId);
			label.useTile = label.tile != null;
		}

		// The label shows the picture of this piece of gear (nothing for null).
		public static void SetEquipItemIcon(Label label, Arm arm)
		{
			if (label == null)
				return;
			if (arm == null || string.IsNullOrEmpty(arm.Picture))
			{
				SetLabelTexture(label, null);
				return;
			}
			ChangeLabelToTile(label, arm.Picture);
		}

		// A property of a piece of gear: "+value" beside the icon of its kind (GP_Type).
		public static void SetItemProp(Label label, int kind, object value)
		{
			if (label == null)
				return;
			label.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(kind);
			label.txt = "+" + (value == null ? "0" : value.ToString());
		}

		// A property of a knight: 0 level, 1 attack, 2 life, 3 troop limit; a negative kind clears the label.
		public static void SetKnightProp(Label label, int kind, object value)
		{
			if (label == null)
				return;
			if (kind < 0)
			{
				label.mystyle.normal.background = null;
				label.txt = string.Empty;
				return;
			}
			label.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(kind);
			label.txt = value == null ? "0" : value.ToString();
		}

		// A message with an OK button (and a cancel button when cancelAble).
		public static void PopupDefaultDialog(string title, string content, bool cancelAble)
		{
			ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
			dialog.SetCancelAble(cancelAble);
			MenuMgr.getInstance().PushConfirmDialog(content, title, null, null, true);
		}
	}
}
