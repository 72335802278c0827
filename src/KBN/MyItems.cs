/*
 * Holds the player's inventory state: counts are read straight from a seed hash, items are filed
 * into per-category lists, and newly got items are tracked for display. A category comes from the
 * mystery-chest data first and the game's item list second, and GetList maps it to one list,
 * rebuilding the stone list from the seed and lazily making lists for categories without a field.
 * New items arrive two ways: AddNewItem marks one directly, while saveItemCoutDic snapshots the
 * counts that checkItemCount later compares against; ResortList moves recorded ids to the front.
 * Everything else is abstract, implemented by the object that instance() returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The player's inventory: item counts from the seed (seed["items"]["i<id>"]), the items sorted into
	// lists by category (the categories of the game data's item list), and the bookkeeping of newly got
	// items. The game's MyItems (global namespace) holds the use / add / buy logic.
	[Serializable]
	public abstract class MyItems
	{
		// Item categories, the "category" field of Datas.itemlist()["i<id>"] plus the client's own chest kinds.
		// Chest: the chests of the Items menu; Item_Chest: the treasure chests (TREASURE), which the
		// storehouse's Treasure tab opens with a stake (updateTreasureChest, TreasureItem).
		public enum Category
		{
			ITEM = 1,
			Speed = 2,
			Attack = 3,
			Product = 4,
			Chest = 5,
			MATERIAL = 6,
			GEAR_ATTACH = 7,
			Pieces = 8,
			GEAR_PARTS = 9,
			GEAR_ADVANCED_METAL = 10,
			/// <summary>
			/// TREASURE and Item_Chest share the value 11, so any switch or comparison on one also
			/// matches the other; GetList's TREASURE case serves both.
			/// </summary>
			TREASURE = 11,
			Item_Chest = 11,
			TREASURE_II = 12,
			GEAR_RARE_METAL = 13,
			Stone = 14,
			genius = 15,
			EquipParts = 16,
			normalEquip = 17,
			ImportantEquip = 18,
			EquipStrengthen = 19,
			Buff = 21,
			Troops = 22,
			Gear = 23,
			Hero = 24,
			Item_ExchangeChest = 25,
			Item_MysticalChest = 26,
			Item_LevelChest = 27,
			/// <summary>
			/// CATEGORY_COUNT is a bound rather than a category; Item_Unknown is what
			/// GetItemCategoryByItemId returns when the item list has no category for an id.
			/// </summary>
			CATEGORY_COUNT = 28,
			Item_Unknown = 99
		}

		[NonSerialized]
		public static MyItems singleton;

		/// <summary>
		/// The seed hash every count lookup here reads; while it is null or has no "items" hash,
		/// every count is 0 and the stone list just empties.
		/// </summary>
		protected HashObject seed;

		protected List<InventoryInfo> generalList = new List<InventoryInfo>();
		protected List<InventoryInfo> speedList = new List<InventoryInfo>();
		protected List<InventoryInfo> attackList = new List<InventoryInfo>();
		protected List<InventoryInfo> productList = new List<InventoryInfo>();
		protected List<InventoryInfo> chestList = new List<InventoryInfo>();
		protected List<InventoryInfo> piecesList = new List<InventoryInfo>();
		protected List<InventoryInfo> buffList = new List<InventoryInfo>();
		protected List<InventoryInfo> troopsList = new List<InventoryInfo>();
		protected List<InventoryInfo> gearList = new List<InventoryInfo>();
		protected List<InventoryInfo> heroList = new List<InventoryInfo>();
		protected List<InventoryInfo> exchangeList = new List<InventoryInfo>();
		protected List<InventoryInfo> treasureChestList = new List<InventoryInfo>();
		protected List<InventoryInfo> treasureItemList = new List<InventoryInfo>();
		protected List<InventoryInfo> equipStrengthenList = new List<InventoryInfo>();
		protected List<InventoryInfo> stoneList = new List<InventoryInfo>();
		/// <summary>
		/// Lists for categories without a field of their own, made on first request by GetList and
		/// kept under the category's number, so later calls get the same list.
		/// </summary>
		private Dictionary<int, List<InventoryInfo>> otherLists = new Dictionary<int, List<InventoryInfo>>();

		protected List<int> mayDropGearItemIds = new List<int>();
		/// <summary>
		/// Ids in these ranges are listed but not usable; null blocks none.
		/// </summary>
		protected IntIntervalUnion unusableItemRanges;
		/// <summary>
		/// Ids in these ranges count as usable in HasUse; null adds none.
		/// </summary>
		protected IntIntervalUnion shadowGemItemRanges;
		protected bool m_bNeedUpdate;

		// item id -> count when the seed was last looked at; ids got since then
		private Dictionary<int, long> savedItemCounts = new Dictionary<int, long>();
		/// <summary>
		/// Ids marked new, each held once; this class only ever adds to it.
		/// </summary>
		private List<int> newItemIds = new List<int>();
		private bool isShowItemChangeMsg;
		private HashObject batchConfig;

		// The game's MyItems (made on first use by the global MyItems.instance()).
		public static MyItems instance()
		{
			return global::MyItems.instance();
		}

		public bool IsShowItemChangeMsg
		{
			get
			{
				return isShowItemChangeMsg;
			}
			set
			{
				isShowItemChangeMsg = value;
			}
		}

		public HashObject BatchConfig
		{
			get
			{
				return batchConfig;
			}
		}

		// How many of an item the player holds, from the seed.
		public long countForItem(int itemId)
		{
			if (seed == null || seed["items"] == null)
			{
				return 0;
			}
			// Items are keyed "i" plus the id, so item 1234 is read from seed["items"]["i1234"]; a
			// missing key counts as 0.
			HashObject count = seed["items"]["i" + itemId];
			return count == null ? 0 : _Global.INT64(count);
		}

		public int GetItemCount(int itemId)
		{
			// The same count narrowed to int, for callers that work in int.
			return (int)countForItem(itemId);
		}

		public static string GetItemName(int itemId)
		{
			return Datas.getArString("itemName.i" + itemId);
		}

		// The category the inventory files an item under.
		public static Category GetItemCategoryByItemId(int itemId)
		{
			// Chest kinds from the mystery-chest data win over the item list's category, but only
			// once that data has finished loading; before that the same id can get its item-list
			// category instead.
			MystryChest chests = MystryChest.instance();
			if (chests != null && chests.IsLoadFinish)
			{
				if (chests.IsExchangeChest(itemId))
				{
					return Category.Item_ExchangeChest;
				}
				if (chests.IsMystryChest(itemId))
				{
					return Category.Item_MysticalChest;
				}
				if (chests.IsLevelChest(itemId))
				{
					return Category.Item_LevelChest;
				}
			}
			HashObject itemlist = Datas.singleton == null ? null : Datas.singleton.itemlist();
			// Ids the item list lacks, or lacks a category for, are filed as Item_Unknown, which
			// GetList puts with the chests.
			if (itemlist == null || itemlist["i" + itemId] == null || itemlist["i" + itemId]["category"] == null)
			{
				return Category.Item_Unknown;
			}
			// The number is cast as is, so a category value with no enum name still comes back and
			// falls to GetList's extra lists.
			return (Category)_Global.INT32(itemlist["i" + itemId]["category"]);
		}

		public List<InventoryInfo> GetList(Category category)
		{
			switch (category)
			{
			case Category.ITEM:
				return generalList;
			case Category.Speed:
				return speedList;
			case Category.Attack:
				return attackList;
			case Category.Product:
				return productList;
			// Mystery, level and unknown chests all share the Chest list; exchange chests keep
			// their own.
			case Category.Chest:
			case Category.Item_MysticalChest:
			case Category.Item_LevelChest:
			case Category.Item_Unknown:
				return chestList;
			case Category.Pieces:
				return piecesList;
			case Category.TREASURE:
				return treasureChestList;
			case Category.TREASURE_II:
				return treasureItemList;
			case Category.EquipStrengthen:
				return equipStrengthenList;
			case Category.Buff:
				return buffList;
			case Category.Troops:
				return troopsList;
			case Category.Gear:
				return gearList;
			case Category.Hero:
				return heroList;
			case Category.Item_ExchangeChest:
				return exchangeList;
			case Category.Stone:
				// The stone list is rebuilt from the current seed on each request.
				return StoneList();
			}
			List<InventoryInfo> list = null;
			if (!otherLists.TryGetValue((int)category, out list))
			{
				list = new List<InventoryInfo>();
				otherLists[(int)category] = list;
			}
			return list;
		}

		// The gem stones the player holds: the seed's items of the Stone category, each once with the
		// seed's count (the list keeps its entries, and what the game set on them, from read to read).
		private List<InventoryInfo> StoneList()
		{
			HashObject items = seed == null ? null : seed["items"];
			List<InventoryInfo> kept = new List<InventoryInfo>();
			List<int> seen = new List<int>();
			// First pass keeps existing entries in their order while the player still holds some,
			// refreshing their counts and dropping repeats of an id.
			for (int i = 0; i < stoneList.Count; i++)
			{
				InventoryInfo info = stoneList[i];
				if (seen.Contains(info.id))
				{
					continue;
				}
				long count = countForItem(info.id);
				if (count > 0)
				{
					info.quant = (int)count;
					kept.Add(info);
					seen.Add(info.id);
				}
			}
			if (items != null)
			{
				// Second pass adds stones the seed holds that the first pass did not keep, in the
				// hash table's enumeration order, which is not sorted.
				foreach (DictionaryEntry entry in items.Table)
				{
					string key = entry.Key as string;
					// Only keys of the form "i<id>" are items; anything else in the hash is
					// skipped.
					if (key == null || key.Length < 2 || key[0] != 'i')
					{
						continue;
					}
					int itemId = _Global.INT32(key.Substring(1));
					long count = _Global.INT64(entry.Value);
					if (count <= 0 || seen.Contains(itemId) || GetItemCategoryByItemId(itemId) != Category.Stone)
					{
						continue;
					}
					InventoryInfo info = new InventoryInfo();
					info.id = itemId;
					info.quant = (int)count;
					info.category = (int)Category.Stone;
					info.useInList = priv_isItemCanUse(itemId, info.category);
					kept.Add(info);
					seen.Add(itemId);
				}
			}
			// Refilled in place, so callers holding the list object see the result; for example, a
			// kept stone A with count 3, with the seed now at A:5 and stone B:2, gives [A (5), B
			// (2)].
			stoneList.Clear();
			stoneList.AddRange(kept);
			return stoneList;
		}

		public InventoryInfo GetInventoryInfo(int itemId, Category category)
		{
			List<InventoryInfo> list = GetList(category);
			// Linear search returning the first entry with the id, or null; asking for Stone
			// rebuilds that list first.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].id == itemId)
				{
					return list[i];
				}
			}
			return null;
		}

		// A newly got item: marked so that the lists show it first until it is looked at.
		public void AddNewItem(InventoryInfo item)
		{
			item.isNewGet = true;
			// The flag is set on this entry even when the id was already recorded.
			if (!newItemIds.Contains(item.id))
			{
				newItemIds.Add(item.id);
			}
		}

		protected int SortItem_Basic(InventoryInfo a, InventoryInfo b)
		{
			return a.id.CompareTo(b.id);
		}

		// During the tutorial the chests the tutorial gave come first.
		protected int FteChestSort(InventoryInfo a, InventoryInfo b)
		{
			// Entries with a positive belongFteId count as given by the tutorial; ties fall back
			// to ascending id.
			bool aFte = a.belongFteId > 0;
			bool bFte = b.belongFteId > 0;
			if (aFte != bFte)
			{
				return aFte ? -1 : 1;
			}
			return SortItem_Basic(a, b);
		}

		// Newly got items to the front, the rest in the order they already have.
		protected List<InventoryInfo> ResortList(List<InventoryInfo> list)
		{
			// Builds a new list and leaves the argument's order untouched; new ids go first, each
			// group in its input order, and those get isNewGet set. Example: [5, 7, 9] with 9 new
			// gives [9, 5, 7].
			List<InventoryInfo> result = new List<InventoryInfo>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				if (newItemIds.Contains(list[i].id))
				{
					list[i].isNewGet = true;
					result.Add(list[i]);
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (!newItemIds.Contains(list[i].id))
				{
					result.Add(list[i]);
				}
			}
			return result;
		}

		// Items whose id falls in the server's unusable ranges are shown but cannot be used from the list.
		protected bool priv_isItemCanUse(int itemId, int category)
		{
			// The unusable ranges override the category, so an id in them is unusable even with a
			// known category; otherwise only Item_Unknown is.
			if (unusableItemRanges != null && unusableItemRanges.Contains(itemId))
			{
				return false;
			}
			return category != (int)Category.Item_Unknown;
		}

		// Whether Use(itemId) does something for the item: the items its branches name (the same
		// ranges and lists, in its order); any other item falls through Use without an effect.
		public bool HasUse(int itemId)
		{
			// Subclass checks first, then the fixed id list, then the ranges and chest lookups;
			// the first that holds answers true.
			if (IsResourceBoostId(itemId) || IsVipItem(itemId))
			{
				return true;
			}
			int[] listed = new int[] { 261, 262, 263, 264, 265, 271, 272, 273, 274, 275, 281, 291, 301, 311, 144, 145, 146, 147, 148, 149,
				410, 411, 412, 4201, 501, 502, 503, 511, 512, 513, 514, 521, 522, 523, 524, 21100, 21101, 21102, 21103, 1202, 2501,
				351, 352, 353, 355, 599, 901, 903, 904, 905, 911, 912, 915, 916, 922, 923, 942, 3201, 3202, 2411,
				47000, 47001, 47002, 47003, 47004, 47005, 47006, 47007, 47008, 47009, 48000, 48010, 48020, 48030,
				48201, 48202, 48203, 48211, 48212, 48213 };
			if (_Global.IsValueInArray(listed, itemId))
			{
				return true;
			}
			MystryChest chests = MystryChest.instance();
			return (itemId >= 3300 && itemId < 3700) || (itemId >= 2101 && itemId <= 2106) || (itemId > 700 && itemId < 900)
				|| (itemId > 1000 && itemId < 1080) || (itemId >= 10000 && itemId < 20000) || chests.IsMystryChest(itemId)
				|| (itemId >= 20500 && itemId < 20600) || (itemId > 30000 && itemId <= 30100) || chests.IsLevelChest(itemId)
				|| itemId >= 50000 || (shadowGemItemRanges != null && shadowGemItemRanges.Contains(itemId))
				|| (itemId >= 6100 && itemId < 6600);
		}

		public void saveItemCoutDic()
		{
			// Cleared first, so a seed with no items leaves an empty snapshot, and checkItemCount
			// then treats every held item as newly got while IsShowItemChangeMsg is on.
			savedItemCounts.Clear();
			if (seed == null || seed["items"] == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in seed["items"].Table)
			{
				string key = entry.Key as string;
				if (key == null || key.Length < 2)
				{
					continue;
				}
				// The first character is dropped and the rest parsed as the id.
				savedItemCounts[_Global.INT32(key.Substring(1))] = _Global.INT64(entry.Value);
			}
		}

		// Compares the seed's item counts with the ones saved before; items the player got meanwhile become new items.
		public void checkItemCount()
		{
			// Reads GameMain's current seed when one exists, falling back to the stored seed;
			// nothing is checked while IsShowItemChangeMsg is off.
			HashObject current = GameMain.singleton == null ? seed : GameMain.singleton.getSeed();
			if (!isShowItemChangeMsg || current == null || current["items"] == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in current["items"].Table)
			{
				string key = entry.Key as string;
				if (key == null || key.Length < 2)
				{
					continue;
				}
				int itemId = _Global.INT32(key.Substring(1));
				long before = 0;
				// An id absent from the snapshot compares against 0; the snapshot is not renewed
				// here, so later calls keep comparing with the same saved counts. Example: saved 2
				// and now 3 marks the id new; now 2 or 1 does not.
				savedItemCounts.TryGetValue(itemId, out before);
				if (_Global.INT64(entry.Value) > before && !newItemIds.Contains(itemId))
				{
					newItemIds.Add(itemId);
				}
			}
		}

		public void SetBatchConfig(HashObject sd)
		{
			// Replaces the stored batch settings with the seed's "batchConfig" entry; a null seed
			// clears them.
			batchConfig = sd == null ? null : sd["batchConfig"];
		}

		public abstract void init(HashObject sd);
		public abstract void UpdateAllItemList(HashObject sd);
		public abstract void Update();
		public abstract void ResortShopList();
		public abstract void InitItemList();
		public abstract void dealExchangeItem();
		public abstract int GetItemTimeLeft(int itemId);
		public abstract void SetItemTimeLeft(int itemId,int totalSecond);
		public abstract void RemoveItemTimeLeft(int itemId);
		public abstract void updateTreasureChest();
		public abstract bool IsResourceBoostId(int id);
		public abstract bool IsVipItem(int itemId);
		public abstract void Use(int itemId);
		public abstract void Use(int itemId,int itemCnt,System.Action<int> okCallback);
		public abstract void Use(int itemId,bool floatMsg);
		public abstract void Use(int itemId,int itemCnt,bool floatMsg);
		public abstract void Use(int itemId,int itemCnt,bool floatMsg,System.Action<int> okCallback);
		public abstract void UseAllianceHelp(int itemId);
		public abstract void UseBoostProduction(int itemId);
		public abstract void UseBosstCollectCarmot(int itemId);
		public abstract void UseBoostCombat(int itemId, System.Action<int> usedOkFunc);
		public abstract void UseBoostCombat(int itemId, bool stayOpen);
		public abstract void UseBoostMarchSize(int itemId);
		public abstract void UseHealBuffItem(int itemId);
		public abstract void UseRationBuffItem(int itemId);
		public abstract void UseLuckBuffItem(int itemId, int type);
		public abstract void UseRandomChest(int itemId);
		public abstract void useChestGain(HashObject items,int itemId);
		public abstract void useChestGain(HashObject items,int itemId,bool floatMsg);
		public abstract void GetGeneral(int itemId);
		public abstract void Volunteer(int itemId);
		public abstract void volunteerGain(object unitgain, object itemId);
		public abstract void UseCourt(int itemId);
		public abstract void UseAddGems(int itemId);
		public abstract void UseItemChest(int itemId);
		public abstract void UseItemChest(int itemId, bool floatMsg);
		public abstract void UseItemChest(int itemId,int itemCnt,bool floatMsg);
		public abstract void Fertilize(int itemId);
		public abstract void Hypnotize();
		public abstract void UsePeaceDove(int itemId);
		public abstract void UseTeleportProvince(int itemId);
		public abstract void useTeleportProvinceDo(int itemId, int pId);
		public abstract void UseTeleport(int itemId);
		public abstract void useTeleportDo(int itemId, int xcoord, int ycoord);
		public abstract void ChangeAvatar();
		public abstract void ChangeName();
		public abstract void RenameCity();
		public abstract void setNewCityName(string newName, int cityId);
		public abstract void changeCityNameBuyAndDo();
		public abstract void UnpackFountainPack();
		public abstract void UseSRMap(int itemId);
		public abstract bool changeNameBuyAndDo(string newName);
		public abstract bool changeNameDo(string newName);
		public abstract void changeAvatarBuyAndDo(string avatar);
		public abstract void changeAvatarDo(string avatar);
		public abstract int substractTreasureChest(int itemId, int num);
		public abstract int subtractItem(int itemId);
		public abstract int subtractItem(int itemId,int count);
		public abstract void AddFteFakeItem(int itemId,int count,int fteId);
		public abstract void AddItemWithCheckDropGear(int itemId,int quant);
		public abstract void AddItemDropGear(int itemId,bool mayDropGear);
		public abstract void AddItemDropGear(int itemId,int quant,bool mayDropGear);
		public abstract void AddItem(int itemId);
		public abstract void AddItem(int itemId,int quant);
		public abstract void AddCarmotLootItem(int marchId);
		public abstract int getItemCount(int itemId);
		public abstract void getInventoryData(Boo.Lang.ICallable callback);

		// The same with a plain method as the callback (the museum waits for the inventory before it
		// counts the pieces the player owns).
		public void getInventoryData(Action callback)
		{
			// Wraps the plain callback so it fits the Boo callable overload the subclass
			// implements.
			getInventoryData(new CallableAction(callback));
		}

		public abstract bool NeedUpdate { get; set; }
		public abstract void reqInventoryList();
		public abstract void UseItemBonusTroop(int itemId);
		public abstract void AddReportdDropItems(HashObject data);
		public abstract void SubtractGems(int cost);
	}
}
