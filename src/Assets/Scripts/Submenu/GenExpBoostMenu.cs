/*
 * A pop-up menu that lists experience items the player can use on one general, whose id comes in
 * the "kid" entry of the pushed Hashtable. Init first replaces the default item-id ranges with any
 * the seed's server settings supply. OnPush stores the table. If the shop is marked for update, it
 * fetches shop data and runs resetDisplay as the callback; otherwise it runs resetDisplay at once.
 * resetDisplay lists the fixed items, then walks four id ranges. It keeps only items the player
 * owns whose level cap is above the knight's current level. For the two over-270 ranges, the cap
 * must also not exceed the temple's effect value.
 */
using Boo.Lang;
using UnityEngine;
using System.Collections;
using KBN;

[System.Serializable]
public class GenExpBoostMenu : PopMenu
{
	public KBN.Label lineLabel;
	public ScrollList listView;
	public GenExpBoostItem genExpBoostItem;

	private Hashtable hash;
	/// <summary>
	/// These three items are always listed, even when the player owns none.
	/// </summary>
	private int[] itemIds = new int[] {361, 362, 363};

	/// <summary>
	/// Defaults stay in force when the seed lacks the matching settings.
	/// </summary>
	private int generalLevelUp1Start = 2201;
	private int generalLevelUp1End = 2210;
	private int generalLevelUp1CompareMinus = 2200;
	private int generalLevelItemMinId = 2300;
	private int generalLevelItemMaxId = 2350;
	private int generalLevelCompareMinus = 2100;

	/// <summary>
	/// These have no defaults, so they stay 0 unless the seed sets them, and each loop then covers
	/// only id 0.
	/// </summary>
	private int generalLevelUp270Start;
	private int generalLevelUp270End;
	private int generalLevel270ItemMinId;
	private int generalLevel270ItemMaxId;
	
	public override void Init ()
	{
		InitParamsFromSeed();
	
		base.Init ();
		listView.Init(genExpBoostItem);
		title.txt = Datas.getArString("Generals.Experience");
	}

	/// <summary>
	/// Each group is overwritten only when all of its keys are present, so a partial group leaves
	/// the earlier values untouched. The over-270 groups need no compareMinus.
	/// </summary>
	private void InitParamsFromSeed()
	{
		HashObject serverSetting = GameMain.instance().getSeed()["serverSetting"];
		if (serverSetting == null) return;

		HashObject generalLevelUpItems = serverSetting["generalLevelUpItems"];
		if (generalLevelUpItems == null) return;

		HashObject oneLevelSetting = generalLevelUpItems["oneLevel"];
		if (oneLevelSetting != null && oneLevelSetting["baseMin"] != null && oneLevelSetting["baseMax"] != null && oneLevelSetting["compareMinus"] != null)
		{
			generalLevelUp1Start = _Global.INT32(oneLevelSetting["baseMin"]);
			generalLevelUp1End = _Global.INT32(oneLevelSetting["baseMax"]);
			generalLevelUp1CompareMinus = _Global.INT32(oneLevelSetting["compareMinus"]);
		}

		HashObject toLevelSetting = generalLevelUpItems["toLevel"];
		if (toLevelSetting != null && toLevelSetting["baseMin"] != null && toLevelSetting["baseMax"] != null && toLevelSetting["compareMinus"] != null)
		{
			generalLevelItemMinId = _Global.INT32(toLevelSetting["baseMin"]);
			generalLevelItemMaxId = _Global.INT32(toLevelSetting["baseMax"]);
			generalLevelCompareMinus = _Global.INT32(toLevelSetting["compareMinus"]);
		}

		HashObject over270OneLevelSetting = generalLevelUpItems["over270OneLevel"];
		if (over270OneLevelSetting != null && over270OneLevelSetting["baseMin"] != null && over270OneLevelSetting["baseMax"] != null)
		{
			generalLevelUp270Start = _Global.INT32(over270OneLevelSetting["baseMin"]);
			generalLevelUp270End = _Global.INT32(over270OneLevelSetting["baseMax"]);
		}

		HashObject over270ToLevelSetting = generalLevelUpItems["over270ToLevel"];
		if (over270ToLevelSetting != null && over270ToLevelSetting["baseMin"] != null && over270ToLevelSetting["baseMax"] != null)
		{
			generalLevel270ItemMinId = _Global.INT32(over270ToLevelSetting["baseMin"]);
			generalLevel270ItemMaxId = _Global.INT32(over270ToLevelSetting["baseMax"]);
		}
	}

	public override void DrawItem ()
	{
		lineLabel.Draw();
		listView.Draw();
	}
	
	public override void Update()
	{
		listView.Update();
	}
	
	private void resetDisplay()
	{
		var dataArray = new UnityScript.Lang.Array();
		int cnt = 0;
		HashObject items = Datas.instance().itemlist();
		Hashtable item = null;
		for (int i = 0; i < itemIds.Length; i++)
		{
			cnt = (int)MyItems.instance().countForItem(itemIds[i]);
			item = Shop.instance().getItem(3, itemIds[i]);
			dataArray.Push(new Hash
					{{"itemId", itemIds[i]}, {"itemName", Datas.getArString("itemName.i" + itemIds[i])},
					{"desc", Datas.getArString("itemDesc.i" + itemIds[i])}, {"item", item},
					{"count", cnt}, {"kid", hash["kid"]}});
		}
		// The knight is looked up in the current city's seed, so hash must already be set by
		// OnPush.
		int knightLevel = _Global.INT32(GameMain.instance().getSeed()["knights"]["city" + GameMain.instance().getCurCityId()]["knt" + hash["kid"]]["knightLevel"]);
		for (int i = generalLevelUp1Start; i <= generalLevelUp1End; i++)
		{
			cnt = (int)MyItems.instance().countForItem(i);
			item = Shop.instance().getItem(3, i);
			if (cnt == 0)
			{
				continue;
			}
			else if (knightLevel >= (i - generalLevelUp1CompareMinus) * 5 + 200)
			{
				continue;
			}
			dataArray.Push(new Hash
					{{"itemId", i}, {"itemName", Datas.getArString("itemName.i" + i)},
					{"desc", Datas.getArString("itemDesc.i" + i)}, {"item", item},
					{"count", cnt}, {"kid", hash["kid"]}});
		}

		GDS_Building gds = KBN.GameMain.GdsManager.GetGds<GDS_Building>();
		int maxLevelTemple = Building.instance().getMaxLevelForType(7, KBN.GameMain.singleton.getCurCityId());
		// The temple is building type 7, read at its highest level in the city. Its effect "21"
		// acts as the ceiling that the over-270 items must stay within.
		int templeEff = gds.getBuildingEffect(7, maxLevelTemple, "21");
		// temp is raised before each check, so the first id in the range caps at 275, the next at
		// 280, and so on.
		int temp = 270;
		for (int i = generalLevelUp270Start; i <= generalLevelUp270End; i++)
		{
			temp += 5;
			cnt = (int)MyItems.instance().countForItem(i);
			if (cnt == 0)
			{
				continue;
			}
			else if (knightLevel >= temp)
			{
				continue;
			}
			else if (templeEff < temp)
			{
				continue;
			}
			item = Shop.instance().getItem(3, i);
			dataArray.Push(new Hash
					{{"itemId", i}, {"itemName", Datas.getArString("itemName.i" + i)},
					{"desc", Datas.getArString("itemDesc.i" + i)}, {"item", item},
					{"count", cnt}, {"kid", hash["kid"]}});
		}
		for (int i = generalLevelItemMinId; i <= generalLevelItemMaxId; i++)
		{
			// Ids without item data or a price are skipped before any count lookup. Here the cap
			// is i - compareMinus: 2300 - 2100 = 200, so only knights below 200 see it.
			if (items["i" + i] == null || items["i" + i]["price"] == null
					|| knightLevel >= i - generalLevelCompareMinus)
			{
				continue;
			}

			cnt = (int)MyItems.instance().countForItem(i);
			item = Shop.instance().getItem(3, i);
			if (cnt == 0)
			{
				continue;
			}
			dataArray.Push(new Hash
					{{"itemId", i}, {"itemName", Datas.getArString("itemName.i" + i)},
					{"desc", Datas.getArString("itemDesc.i" + i)}, {"item", item},
					{"count", cnt}, {"kid", hash["kid"]}});
		}
		// Reset so the second over-270 range also starts its caps at 275.
		temp = 270;
		for (int i = generalLevel270ItemMinId; i <= generalLevel270ItemMaxId; i++)
		{
			temp += 5;
			cnt = (int)MyItems.instance().countForItem(i);
			if (cnt == 0)
			{
				continue;
			}
			else if (knightLevel >= temp)
			{
				continue;
			}
			else if (templeEff < temp)
			{
				continue;
			}
			item = Shop.instance().getItem(3, i);
			dataArray.Push(new Hash
					{{"itemId", i}, {"itemName", Datas.getArString("itemName.i" + i)},
					{"desc", Datas.getArString("itemDesc.i" + i)}, {"item", item},
					{"count", cnt}, {"kid", hash["kid"]}});
		}
		listView.SetData(dataArray);
		listView.ResetPos();
		resetLayout();
	}
	
	public override void OnPush (object p)
	{
		// Old rows are cleared first so they don't show while shop data may still be loading.
		listView.Clear();
		hash = p as Hashtable;
		// resetDisplay reads shop items, so when the shop is flagged for update it runs only after
		// getShopData finishes.
		if (Shop.instance().updateShop)
		{
			Shop.instance().getShopData(new CallableAction(new System.Action(resetDisplay)));
			return;
		}
		resetDisplay();
	}
	
	public override void OnPopOver ()
	{
		listView.Clear();
	}
}
