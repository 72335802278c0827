using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The configuration of the chests (mystery chests, level chests, exchange chests) that the
	// server sends (mystryChest.php): { "chests": [ { "ID", "type": "mystery" | "level" | "exchange",
	// "name", "image", "level", "price", "salePrice", "startTime", "endTime", "discountStartTime",
	// "discountEndTime", "gearDrop": [ gear ids ] } ], "order": [ IDs in shop order ] }. GameMain loads it while the game starts
	// (LoadType says whether the start waits for it); callers that need it register a callback
	// that runs once it is there.
	public class MystryChest
	{
		public enum EnumLoadType
		{
			Sync = 0,
			Async = 1,
			FOREGROUND = 2,
			BACKGROUND = 3
		}

		public delegate void PFNLoadOK();

		// Item ids of the chest ranges when the configuration is not there yet.
		private const int MYSTRY_CHEST_MIN = 10000;
		private const int MYSTRY_CHEST_MAX = 20000;
		private const int LEVEL_CHEST_MIN = 30000;
		private const int LEVEL_CHEST_MAX = 30100;

		private static MystryChest s_singleton;

		private EnumLoadType loadType = EnumLoadType.Async;
		private int dataType;
		private bool loadFinish;
		private bool loading;
		private Hashtable chests = new Hashtable();
		private List<Hashtable> chestList = new List<Hashtable>();
		private int[] chestOrder = new int[0];
		private List<PFNLoadOK> callbacks = new List<PFNLoadOK>();

		public static MystryChest singleton
		{
			get
			{
				return instance();
			}
		}

		public static MystryChest instance()
		{
			if (s_singleton == null)
			{
				s_singleton = new MystryChest();
				// a restarted game loads the configuration again
				if (GameMain.instance() != null)
				{
					GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
					{
						s_singleton = null;
						return null;
					}));
				}
			}
			return s_singleton;
		}

		public EnumLoadType LoadType
		{
			get
			{
				return loadType;
			}
			set
			{
				loadType = value;
			}
		}

		public int DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		public bool IsLoadFinish
		{
			get
			{
				return loadFinish;
			}
		}

		// A chest by its id alone, before the configuration is there.
		public static bool IsMystryChest_Temp(int itemId)
		{
			if (s_singleton != null && s_singleton.loadFinish)
			{
				return s_singleton.IsMystryChest(itemId) || s_singleton.IsLevelChest(itemId);
			}
			return itemId >= MYSTRY_CHEST_MIN && itemId < MYSTRY_CHEST_MAX || itemId > LEVEL_CHEST_MIN && itemId <= LEVEL_CHEST_MAX;
		}

		// Sync loading: the configuration is fetched before the start goes on.
		public void InitWithSync()
		{
			if (loadType == EnumLoadType.Sync)
			{
				Load();
			}
		}

		public void InitWithAsync()
		{
			Load();
		}

		private void Load()
		{
			if (loadFinish || loading)
			{
				return;
			}
			loading = true;
			WWWForm form = new WWWForm();
			form.AddField("dataType", dataType);
			UnityNet.shortRequest("mystryChest.php", form, new Action<HashObject>(OnLoaded), new Action<string, string>(delegate(string msg, string code)
			{
				loading = false;
				// The start must not wait for ever: go on without chest data.
				Finish();
			}));
		}

		private void OnLoaded(HashObject result)
		{
			loading = false;
			chests.Clear();
			chestList.Clear();
			HashObject list = result["chests"];
			for (int i = 0; list != null && list[_Global.ap + i] != null; i++)
			{
				HashObject c = list[_Global.ap + i];
				Hashtable chest = new Hashtable();
				int id = _Global.INT32(c["ID"]);
				chest["ID"] = id;
				chest["type"] = _Global.GetString(c["type"]);
				chest["name"] = _Global.GetString(c["name"]);
				chest["image"] = _Global.GetString(c["image"]);
				chest["level"] = _Global.INT32(c["level"]);
				chest["price"] = _Global.INT32(c["price"]);
				chest["salePrice"] = _Global.INT32(c["salePrice"]);
				chest["startTime"] = _Global.INT64(c["startTime"]);
				chest["endTime"] = _Global.INT64(c["endTime"]);
				chest["discountStartTime"] = _Global.INT64(c["discountStartTime"]);
				chest["discountEndTime"] = _Global.INT64(c["discountEndTime"]);
				chest["isShow"] = 1;
				List<int> gearDrop = new List<int>();
				HashObject drops = c["gearDrop"];
				for (int j = 0; drops != null && drops[_Global.ap + j] != null; j++)
				{
					gearDrop.Add(_Global.INT32(drops[_Global.ap + j]));
				}
				chest["gearDrop"] = gearDrop;
				chests[id] = chest;
				chestList.Add(chest);
			}
			HashObject order = result["order"];
			List<int> ids = new List<int>();
			for (int i = 0; order != null && order[_Global.ap + i] != null; i++)
			{
				ids.Add(_Global.INT32(order[_Global.ap + i]));
			}
			chestOrder = ids.ToArray();
			Finish();
		}

		// The chests on sale in the shop (mystery chests), as shop items.
		public IEnumerable<Hashtable> ChestList
		{
			get
			{
				List<Hashtable> list = new List<Hashtable>();
				for (int i = 0; i < chestList.Count; i++)
				{
					if ((string)chestList[i]["type"] == "mystery")
					{
						list.Add(chestList[i]);
					}
				}
				return list;
			}
		}

		// The shop data of a chest (price, salePrice, startTime, endTime, ...).
		public Hashtable GetChestItemData(int itemId)
		{
			return Chest(itemId);
		}

		// A chest as the protocol message carries it: its id and the gear it may drop.
		public PBData.PBMsgResMystryChest.ChestData GetChestItemRawData(int itemId)
		{
			Hashtable chest = Chest(itemId);
			if (chest == null)
			{
				return null;
			}
			PBData.PBMsgResMystryChest.ChestData data = new PBData.PBMsgResMystryChest.ChestData();
			data.id = itemId;
			data.gearDrop = new List<int>((List<int>)chest["gearDrop"]);
			return data;
		}

		// Chest ids in the order the shop lists them.
		public int[] ChestOrder
		{
			get
			{
				return chestOrder;
			}
		}

		private void Finish()
		{
			loadFinish = true;
			Flags.instance().MYSTRY_CHEST_CONFIG = true;
			List<PFNLoadOK> list = callbacks;
			callbacks = new List<PFNLoadOK>();
			for (int i = 0; i < list.Count; i++)
			{
				list[i]();
			}
		}

		// Runs the callback once the configuration is there (at once when it is).
		public void AddLoadMystryChestCallback(PFNLoadOK callback)
		{
			if (callback == null)
			{
				return;
			}
			if (loadFinish)
			{
				callback();
				return;
			}
			callbacks.Add(callback);
			Load();
		}

		// A callback written as a function of one (unused) argument.
		public void AddLoadMystryChestCallback(Func<object, object> callback)
		{
			if (callback != null)
			{
				AddLoadMystryChestCallback(new PFNLoadOK(delegate
				{
					callback(null);
				}));
			}
		}

		private Hashtable Chest(int itemId)
		{
			return chests[itemId] as Hashtable;
		}

		private string TypeOf(int itemId)
		{
			Hashtable chest = Chest(itemId);
			return chest != null ? chest["type"] as string : null;
		}

		public bool IsMystryChest(int itemId)
		{
			return TypeOf(itemId) == "mystery";
		}

		public bool IsLevelChest(int itemId)
		{
			return TypeOf(itemId) == "level";
		}

		public bool IsExchangeChest(int itemId)
		{
			return TypeOf(itemId) == "exchange";
		}

		// The player title a level chest belongs to.
		public int GetLevelOfChest(int itemId)
		{
			Hashtable chest = Chest(itemId);
			if (chest != null && (int)chest["level"] > 0)
			{
				return (int)chest["level"];
			}
			return itemId > LEVEL_CHEST_MIN && itemId <= LEVEL_CHEST_MAX ? itemId - LEVEL_CHEST_MIN : 0;
		}

		public string GetLevelChestImage(int itemId)
		{
			return GetChestImage(itemId);
		}

		public string GetChestImage(int itemId)
		{
			Hashtable chest = Chest(itemId);
			if (chest != null && !string.IsNullOrEmpty(chest["image"] as string))
			{
				return (string)chest["image"];
			}
			return "i" + itemId;
		}

		public string GetChestName(int itemId)
		{
			Hashtable chest = Chest(itemId);
			if (chest != null && !string.IsNullOrEmpty(chest["name"] as string))
			{
				return (string)chest["name"];
			}
			return Datas.getArString("itemName.i" + itemId);
		}
	}
}
