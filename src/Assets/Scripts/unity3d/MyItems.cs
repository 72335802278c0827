/*
 * Keeps the player's item inventory on the client. Item counts live in the shared seed HashObject
 * under "items" as "i<id>" keys, and the per-category InventoryInfo lists inherited from
 * KBN.MyItems mirror those counts for menus. init and UpdateAllItemList rebuild the lists from
 * seed and the static item table, then load cooldown timers, which Update later expires. Use
 * routes an item id to a handler that usually posts a server request; on success the callback
 * lowers the count through subtractItem, patches seed fields and raises menu notifications. Most
 * count changes go through priv_setItemCount, which writes seed first and then syncs the matching
 * category list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JasonReflection;
using KBN;

[System.Serializable]
public class MyItems : KBN.MyItems
{
	/// <summary>
	/// Ids listed here are skipped while the category lists are built, so they never appear in any
	/// list even with a positive count in seed.
	/// </summary>
	int[] m_priorityItemIds; 

	/// <summary>
	/// Maps item id to an absolute local expiry time, computed as DateTime.Now plus the remaining
	/// seconds. GetItemTimeLeft reads it, and priv_FlushTimerItems drops expired entries and takes
	/// one of that item away.
	/// </summary>
	Dictionary<int, DateTime> m_coolDownItemTime;
	public MyItems ()
	{
		m_priorityItemIds = new int[] {10018,10019}; 
		m_coolDownItemTime = new Dictionary<int, DateTime> ();
	}

	/// <summary>
	/// Lazily creates the instance and stores it in the base class's static singleton. The restart
	/// hook clears that singleton, so the first call after a game restart builds a fresh object and
	/// registers a new hook. The hook itself returns null. If the base singleton holds some other
	/// KBN.MyItems subtype, the final cast yields null.
	/// </summary>
	public new static MyItems instance()
	{
		if ((KBN.MyItems.singleton == null))
		{
			KBN.MyItems.singleton = (new MyItems());
			GameMain.instance().resgisterRestartFunc(() =>
													 {
														KBN.MyItems myitems = null;
														KBN.MyItems.singleton = (null);
														return myitems;
													});
		}
		return ((singleton as MyItems));
	}

	public override void init (HashObject sd)
	{
		// seed must be assigned first, because InitItemList and the cooldown loader both read from
		// it.
		seed = sd;
		InitItemList ();
		priv_InitCoolDownItem ();
		// Runs only after the lists are rebuilt, so it sees the fresh lists. UpdateAllItemList
		// skips this step.
		this.saveItemCoutDic ();
	}

	public override void UpdateAllItemList( HashObject sd)
	{
		// This is the same rebuild as init, but it sends "UpdateItem" so open menus refresh.
		// Cooldown entries for ids no longer present in seed stay in m_coolDownItemTime, because
		// the loader only overwrites entries.
		seed = sd;
		InitItemList ();
		priv_InitCoolDownItem ();
		MenuMgr.getInstance().sendNotification("UpdateItem", null);
	}

	public override void Update () {
		priv_FlushTimerItems ();
	}

	/// <summary>
	/// Each list is first sorted in place with SortItem_Basic. The field is then reassigned to
	/// whatever ResortList returns. piecesList, treasureChestList and equipStrengthenList are not
	/// touched here.
	/// </summary>
	public override void ResortShopList()
	{
		(generalList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(speedList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(attackList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		treasureItemList.Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(productList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		// While the first-time tutorial runs, chests use FteChestSort. InitItemList always uses
		// SortItem_Basic for chests.
		if (KBN.FTEMgr.isFTERuning())
			(chestList).Sort(new Comparison<KBN.InventoryInfo>(FteChestSort));
		else
			(chestList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));

		(buffList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(troopsList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(gearList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(heroList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(exchangeList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));

		// The result of ResortList is stored back into the field. Code holding an earlier
		// reference to one of these lists sees the new order only if ResortList returns that same
		// instance.
		generalList = ResortList(generalList);
		speedList = ResortList(speedList);
		attackList = ResortList(attackList);
		treasureItemList = ResortList(treasureItemList);
		productList = ResortList(productList);
		chestList = ResortList(chestList);
		buffList = ResortList(buffList);
		troopsList = ResortList(troopsList);
		gearList = ResortList(gearList);
		heroList = ResortList(heroList);
		exchangeList = ResortList(exchangeList);
	}

	void priv_InitCoolDownItem()
	{
		// A missing "itemscountdowntime" table leaves existing timers untouched and adds none.
		HashObject itemCoolDownTime = seed["itemscountdowntime"];
		if (itemCoolDownTime==null) 
			return;

		foreach ( DictionaryEntry leftItem in  itemCoolDownTime.Table)
		{
			string itemKey  = leftItem.Key as string;
			// The first character of the key is dropped and the rest is parsed as the item id. For
			// example, "i123" gives "123" and then 123. An empty key would make Substring throw,
			// so every key needs at least one character.
			string number = itemKey.Substring (1, itemKey.Length - 1); 
			int itemId = _Global.INT32(number);
			// The value is the number of seconds left. SetItemTimeLeft turns it into an absolute
			// expiry.
			int itemTimeLeft = _Global.INT32(leftItem.Value);
			SetItemTimeLeft (itemId, itemTimeLeft);
		}
	}

	/// <summary>
	/// Clearing before a rebuild keeps repeated init or UpdateAllItemList calls from duplicating
	/// entries. mayDropGearItemIds is cleared too, because it is rebuilt from seed next.
	/// </summary>
	void priv_clearAllList()
	{
		speedList.Clear ();
		generalList.Clear ();
		attackList.Clear ();
		productList.Clear ();
		chestList.Clear ();
		piecesList.Clear ();
		buffList.Clear ();
		troopsList.Clear ();
		gearList.Clear ();
		heroList.Clear ();
		exchangeList.Clear ();
		treasureChestList.Clear();
		treasureItemList.Clear ();
		equipStrengthenList.Clear();
		mayDropGearItemIds.Clear ();
	}

	void priv_initItemList_updateMayDropGearItems()
	{
		if (null != seed ["gearItems"])
		{
			foreach (DictionaryEntry tempual0 in seed["gearItems"].Table)
			{
				// Splitting on the character 'i' and taking part [1] pulls the numeric id. For
				// example, "i20001" splits into "" and "20001", giving 20001. A key holding a
				// second 'i' would lose everything after it.
				int id = _Global.INT32((tempual0.Key as string).Split("i"[0])[1]);
				mayDropGearItemIds.Add(id);
			}
		}
	}

	/// <summary>
	/// Walks every seed item and classifies it against the static item table. If that table is
	/// missing, the error is reported, the game restarts and no list is built. seed["items"] must
	/// exist, or the loop throws.
	/// </summary>
	void priv_initItemList_LoadItems()
	{
		HashObject itemlist = Datas.instance().itemlist();
		if (itemlist == null)
		{
			string dumpInfo = " Flags.GM_DATA_LOADED:" + Flags.instance().GM_DATA_LOADED;
			string errorMsg = "UserId : " + KBN.GameMain.singleton.getUserId()
				+ " CurMenu : " + KBN.MenuMgr.instance.GetCurMenuName()
					+ " itemlist == NULL "
						+ dumpInfo;
			KBN.UnityNet.reportErrorToServer("MyItems  priv_initItemList_LoadItems : ", null,null, errorMsg, false);
			GameMain.instance().restartGame(); 
			return;
		}
		foreach( DictionaryEntry item in seed["items"].Table )
		{
			// Uses the same "i<id>" key parsing as the gear list above.
			int itemId= _Global.INT32((item.Key as string).Split ("i"[0]) [1]);
			priv_initItemList_LoadItems_checkItem(itemId,itemlist);
		}
	}

	/// <summary>
	/// Builds one InventoryInfo per held item and files it into its category list. It needs
	/// mayDropGearItemIds to be filled already, because it sets mayDropGear from that list.
	/// </summary>
	void priv_initItemList_LoadItems_checkItem(int itemId,HashObject itemlist)
	{
		long count = countForItem(itemId);
		// Items with a count of zero or less are left out of the lists entirely.
		if (count <= 0)
			return;

		for (int i=0; i < m_priorityItemIds.Length; i++)
		{
			if (m_priorityItemIds [i] == itemId)
				return;
		} 

		// The table entry may be null for ids the table doesn't know. CategorizeNormalItem handles
		// that case by assigning category 99.
		HashObject item=itemlist["i" + itemId];
		InventoryInfo newItem = new InventoryInfo();
		newItem.id = itemId;
		newItem.quant = (int)count;

		// Until MystryChest has loaded, its chest checks can't be used, so every item is
		// categorized from the table. The load callback registered in InitItemList reclassifies
		// items later.
		if(MystryChest.instance().IsLoadFinish)
		{
			if(MystryChest.instance().IsExchangeChest(itemId))
			{
				// CategorizeNormalItem runs right after and replaces this category with the table
				// value, or 99. Exchange chests are moved into the exchange list later, by
				// dealExchangeItem.
				newItem.category = 25;
				CategorizeNormalItem(item,newItem,itemId);
			}
			else if(MystryChest.instance().IsMystryChest(itemId))
				newItem.category = (int)Category.Item_MysticalChest;
			else if(MystryChest.instance().IsLevelChest(itemId))
				newItem.category = (int)Category.Item_LevelChest;
			else
			{
				CategorizeNormalItem(item,newItem,itemId);
			}
		}
		else
		{
			CategorizeNormalItem(item,newItem,itemId);
		}

		// This is a linear scan. mayDropGear is what HasEnoughGearStorage checks before a chest is
		// opened.
		for (int i=0; i < mayDropGearItemIds.Count; i++)
		{
			if (mayDropGearItemIds[i] == itemId)
			{
				newItem.mayDropGear = true;
				break;
			}
		}

		priv_pushToCategory(newItem);

	}

	public override void InitItemList ()
	{
		// Order matters here. Lists are cleared first. Gear ids are loaded before the items, so
		// mayDropGear can be set. shadowGemItemRanges must be loaded before Use can route
		// shadow-gem items.
		priv_clearAllList ();
		priv_initItemList_updateMayDropGearItems ();
		// Registers the reclassification step that runs once MystryChest data is loaded. It is
		// registered on every InitItemList call.
		MystryChest.instance().AddLoadMystryChestCallback(priv_updateCategoryIsUnknowItem);
		unusableItemRanges = Datas.instance().GetUnusableItemRanges();
		shadowGemItemRanges = Datas.instance().GetShadowGemItemRanges();
		priv_initItemList_LoadItems ();

		(generalList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(speedList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(attackList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(treasureItemList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(productList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(chestList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(buffList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(troopsList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(gearList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(heroList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		(exchangeList).Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));

		// Same pass as in ResortShopList, except chests always use SortItem_Basic here.
		generalList = ResortList(generalList);
		speedList = ResortList(speedList);
		attackList = ResortList(attackList);
		treasureItemList = ResortList(treasureItemList);
		productList = ResortList(productList);
		chestList = ResortList(chestList);
		buffList = ResortList(buffList);
		troopsList = ResortList(troopsList);
		gearList = ResortList(gearList);
		heroList = ResortList(heroList);
		exchangeList = ResortList(exchangeList);
	}

	/// <summary>
	/// The category comes from the table entry's "category" field. When the entry or that field is
	/// missing, category 99 is used. A description is generated either way.
	/// </summary>
	void CategorizeNormalItem(HashObject item,InventoryInfo newItem,int itemId)
	{
		if (item != null && item["category"] != null)
		{
			newItem.category = _Global.INT32(item["category"]);
			newItem.description = generateItemDesc(itemId);
		}
		else
		{
			newItem.category = 99;
			newItem.description = generateItemDesc(itemId);
		}
	}

	/// <summary>
	/// Scans the list for category 5. Exchange chests get category 25, a fresh useInList flag and
	/// description, and are added to the Item_ExchangeChest list. Entries whose category is 99 are
	/// also collected. Every collected entry is removed from the category-5 list afterwards, not
	/// during the index loop, so no index shifts while scanning.
	/// </summary>
	public override void dealExchangeItem() {
		int index = 0;
		List<InventoryInfo> temp = new List<InventoryInfo>();
		List<InventoryInfo> 	list = this.GetList ((KBN.MyItems.Category)5);
		for (index = 0; index < list.Count; ++index) {
			InventoryInfo item = list[index] ;
			if (MystryChest.instance().IsExchangeChest(item.id)){
				item.category = 25;
				item.useInList=priv_isItemCanUse(item.id,item.category);
				item.description = generateItemDesc(item.id);
				temp.Add(item);
				GetList (KBN.MyItems.Category.Item_ExchangeChest).Add (item);
			}else if (item.category == 99){
				temp.Add(item);
			}
		}
		for(index = 0;index < temp.Count; ++index)
			list.Remove (temp[index]);
	}

	/// <summary>
	/// Runs as the MystryChest load callback. Entries in the Item_Unknown list that are exchange,
	/// mystical or level chests get their new category and useInList but stay in this list. Entries
	/// matching none of these are removed from the list. Entries whose category already differs
	/// from Item_Unknown are skipped and kept. It ends by moving exchange chests out of the
	/// category-5 list.
	/// </summary>
	void priv_updateCategoryIsUnknowItem()
	{
		List<InventoryInfo> unknownCateList = GetList(MyItems.Category.Item_Unknown);
		List<InventoryInfo> temp = new List<InventoryInfo>();
		// The list is not changed inside this loop, so comparing with != Count is enough. Removal
		// waits until after the loop.
		for (int i = 0; i != unknownCateList.Count; ++i)
		{
			InventoryInfo item = unknownCateList[i];
			if (item.category != (int)MyItems.Category.Item_Unknown)
			{
				continue;
			}

			if(MystryChest.instance().IsExchangeChest(item.id))
			{
				item.category = 25;
				item.useInList=priv_isItemCanUse(item.id,item.category);
			}
			else if(MystryChest.instance().IsMystryChest(item.id))
			{
				item.category = (int)Category.Item_MysticalChest;
				item.useInList=priv_isItemCanUse(item.id,item.category);
			}
			else if(MystryChest.instance().IsLevelChest(item.id))
			{
				item.category = (int)Category.Item_LevelChest;
				item.useInList=priv_isItemCanUse(item.id,item.category);
			}
			else
			{
				temp.Add (item);
			}
		}

		for (int i = 0; i < temp.Count; ++i)
			unknownCateList.Remove (temp[i]);

		dealExchangeItem ();
	}

	void priv_pushToCategory(InventoryInfo newItem)
	{		
		int category = newItem.category;
		// useInList is computed from the final category, so any category change must happen before
		// this call.
		newItem.useInList=priv_isItemCanUse(newItem.id,newItem.category);
		GetList((Category)category).Add(newItem);
	}

	/// <summary>
	/// Looks up the localized description. Item 916 gets a string filled with
	/// serverSetting.allianceTeleportLevel, and stays empty when serverSetting is absent. For other
	/// ids, a "_1" variant is preferred when it exists. For example, 912 tries "itemDesc.i912_1"
	/// before "itemDesc.i912".
	/// </summary>
	string generateItemDesc(int _id){
		string desc = string.Empty;
		int id = _id;
		if (id == 916) {
			if (seed ["serverSetting"] != null)
				desc = Datas.getArString ("itemDesc." + "i" + _id,
										  new int[] {_Global.INT32 (seed ["serverSetting"] ["allianceTeleportLevel"])});
		} else {
			string key = string.Format ("itemDesc.i{0}_1", _id);
			if (KBN.Datas.IsExistString (key))
				desc = Datas.getArString (key);
			else
				desc = Datas.getArString ("itemDesc.i" + _id);
		}

		return desc;
	}			

	public override int GetItemTimeLeft( int itemId)
	{
		if (!m_coolDownItemTime.ContainsKey (itemId))
			return -1;

		// Returns -1 when the item has no timer. Otherwise it returns whole seconds left,
		// truncated and clamped at 0. For example, 90.7 seconds left gives 90, and a timer already
		// past gives 0 until it is flushed.
		int timeleft = ((int)(m_coolDownItemTime [itemId] - DateTime.Now).TotalSeconds);
		return timeleft>=0? timeleft :0;		
	}

	public override void SetItemTimeLeft( int itemId,int totalSecond)
	{
		// Relative seconds become an absolute local time. A zero or negative value makes an expiry
		// that the next flush removes, taking one of the item away.
		DateTime dt = DateTime.Now + new TimeSpan (0, 0, totalSecond);
		if (m_coolDownItemTime.ContainsKey (itemId))
			m_coolDownItemTime [itemId] = dt;
		else 
			m_coolDownItemTime.Add (itemId, dt);
	}

	public override void RemoveItemTimeLeft( int itemId)
	{
		// Ids without a timer are ignored.
		m_coolDownItemTime.Remove (itemId);
	}

	void priv_FlushTimerItems()
	{
		// Expired ids are collected first and removed afterwards, because removing from a
		// Dictionary while enumerating it throws InvalidOperationException.
		if (m_coolDownItemTime == null || m_coolDownItemTime.Count == 0)
			return ; 
		DateTime curTime = DateTime.Now;
		List<int> removeItemIds = null;
		foreach (KeyValuePair<int,DateTime> pair in m_coolDownItemTime) {
			// An expiry equal to the current time counts as expired.
			if (pair.Value > curTime )
				continue;

			if (removeItemIds == null )
				removeItemIds = new List<int> ();
			
			removeItemIds.Add (pair.Key);
		}

		if (removeItemIds == null)
			return;

		foreach (int itemId in removeItemIds) {
			m_coolDownItemTime.Remove (itemId);
			// Each expired timer takes exactly one of its item, through the normal count path, so
			// the lists and menus update too.
			subtractItem (itemId);
		}			
	}

	/// <summary>
	/// Rebuilds treasureChestList straight from seed. It keeps items whose table category is
	/// Item_Chest, reduces the count by how many that item is in March's survey list, and keeps
	/// only positive results. For example, 5 held with 2 in the survey list gives 3. Items missing
	/// from the table are skipped.
	/// </summary>
	public override void updateTreasureChest()
	{
		treasureChestList.Clear();
		InventoryInfo newItem = null;
		HashObject itemlist = Datas.instance().itemlist();
		foreach( DictionaryEntry item in seed["items"].Table )
		{
			newItem = new InventoryInfo();
			int item_id = _Global.INT32((item.Key as string).Split("i"[0])[1]);
			HashObject subItem = itemlist["i" + item_id];
			if (subItem == null)
				continue;
			int category = _Global.INT32(subItem["category"]);
			if (category == (int)KBN.MyItems.Category.Item_Chest)
			{
				newItem.quant = ((seed ["items"] ["i" + item_id] == null) ? 0 : _Global.INT32(seed["items"]["i" + item_id]));
				newItem.quant -= March.instance().itemCountInSurveyList(item_id);
				newItem.id = item_id;
				newItem.useInList = true;
				newItem.category = (int)Category.Item_Chest;
				if ( newItem.quant > 0)
					treasureChestList.Add(newItem);
			}
		}
		treasureChestList.Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
		treasureChestList = ResortList(treasureChestList);
	}

	public override bool IsResourceBoostId(int id)
	{
		// These are linear searches over the five resource boost arrays. An id found in any of
		// them counts as a production boost.
		foreach(int itemid in Constant.ResourceBoostIds.GOLD)
		{
			if(id == itemid)
				return true;
		}

		foreach(int itemid in Constant.ResourceBoostIds.FOOD)
		{
			if(id == itemid)
				return true;
		}

		foreach(int itemid in Constant.ResourceBoostIds.STONE)
		{
			if(id == itemid)
				return true;
		}

		foreach(int itemid in Constant.ResourceBoostIds.LUMBER)
		{
			if(id == itemid)
				return true;
		}

		foreach(int itemid in Constant.ResourceBoostIds.IRON)
		{
			if(id == itemid)
				return true;
		}

		return false;
	}

	//判断输入的itemId是否是 VIP升级 的itemid
	public override bool IsVipItem(int itemId)
	{
		// Both ranges include their end points. For example, 21505 is a VIP item and 21003 is not.
		return (itemId >= 21000 && itemId <=21002) || (itemId >= 21501 && itemId <= 21509);
	}


	/// <summary>
	/// Each Use overload forwards to the five-argument version. The defaults are a count of 1,
	/// floatMsg true and no callback.
	/// </summary>
	public override void Use(int itemId)
	{
		Use(itemId,true);
	}

	public override void Use(int itemId,int itemCnt,System.Action<int> okCallback){
		Use (itemId, itemCnt,true,okCallback);
	}
	public override void Use(int itemId,bool floatMsg)
	{
		Use(itemId, 1,floatMsg);
	}
	public override void Use(int itemId,int itemCnt,bool floatMsg)
	{
		Use (itemId, itemCnt, floatMsg, null);
	}

	/// <summary>
	/// The checks run top to bottom and the first match wins, so order matters where ranges
	/// overlap. Resource boosts are tested before everything else, and shadowGemItemRanges is
	/// tested before the 6100–6599 emblem range. Ids matching nothing reach priv_UseItemWithItemID
	/// and then the switch. Item 4201 only lowers the local count by itemCnt, with no server call.
	/// </summary>
	public override void Use(int itemId,int itemCnt,bool floatMsg,System.Action<int> okCallback){
		if (IsResourceBoostId(itemId))
			UseBoostProduction(itemId);
		else if (_Global.IsValueInArray(new int[] {261, 262, 263, 264, 265, 271, 272, 273, 274, 275, 281, 291, 301, 311}, itemId))
			UseBoostCombat(itemId,false);
		else if (_Global.IsValueInArray(new int[] {144, 145, 146, 147, 148, 149}, itemId))
			UseBosstCollectCarmot(itemId);
		else if (_Global.IsValueInArray(new int[] {410, 411, 412}, itemId))
			UseBoostMarchSize(itemId);
		else if (itemId >= 3300 && itemId < 3400)
			UseHealBuffItem(itemId);
		else if (itemId >= 3400 && itemId < 3500)
			UseRationBuffItem(itemId);
		else if (itemId >= 3500 && itemId < 3600)
			UseLuckBuffItem(itemId,1);
		else if (itemId >= 3600 && itemId < 3700)
			UseLuckBuffItem(itemId,2);
		else if (itemId == 4201)
			subtractItem (itemId,itemCnt);
		else if (_Global.IsValueInArray(new int[] {501, 502, 503}, itemId))
			UseRandomChest(itemId);
		else if (_Global.IsValueInArray(new int[] {511, 512, 513, 514}, itemId))
			GetGeneral(itemId);
		else if (_Global.IsValueInArray(new int[] {521, 522, 523, 524}, itemId))
			Volunteer (itemId);
		else if (_Global.IsValueInArray(new int[] {21100, 21101, 21102, 21103}, itemId))
			UseAllianceHelp(itemId);
		else if (itemId >= 2101 && itemId <= 2106)
			UseAddGems(itemId);
		else if (itemId > 700 && itemId < 900)
			UseCourt(itemId);
		else if (itemId > 1000 && itemId < 1080)
		{
			// The resource handler calls okCallback itself, after the server reply, with the real
			// count. Clearing it here stops the final okCallback(1) from firing as well.
			UseResource(itemId, itemCnt,okCallback);
			okCallback = null;
		}
		else if ((itemId >= 10000 && itemId < 20000) || MystryChest.instance().IsMystryChest(itemId))
			UseItemChest(itemId,itemCnt,floatMsg);
		else if (itemId >= 20500 && itemId < 20600)
			UseItemHeroUnlock(itemId);
		else if ((itemId > 30000 && itemId <= 30100) || MystryChest.instance().IsLevelChest(itemId))
			UseItemLevelChest(itemId);
		else if (itemId >= 50000)
		{
			// The troop handler calls okCallback itself, after the server reply, with the real
			// count. Clearing it here stops the final okCallback(1) from firing as well.
			UseItemTroop(itemId,itemCnt,okCallback);
			okCallback = null;
		}
		else if (IsVipItem(itemId))
			UseVipItem(itemId);
		else if (itemId == 1202)
			MenuMgr.getInstance().PushMenu("Cities", null, "trans_zoomComp");
		else if (itemId == 2501)
			UseItemBonusTroop(itemId);
		else if (shadowGemItemRanges.Contains(itemId))
			UseAddShadowGems(itemId);
		else if (itemId >= 6100 && itemId < 6600)
			UnlockAllianceEmblem(itemId);
		else
		{
			// When one of the special endpoints handles the item, this returns early, so
			// okCallback is not called for those ids.
			if ( priv_UseItemWithItemID(itemId) )
				return;

			switch (itemId)
			{
			// C# has no octal literals, so 0351 is simply 351, the same as the other zero-padded
			// cases below.
			case 0351:
			case 0352:
			case 0353:
				Fertilize(itemId);
				break;
			case 0355:
				Hypnotize();
				break;
			case 599://Jackpot Key
				MenuMgr.getInstance().PushMenu("GambleMenu", null);
				break;
			case 0901:
			case 0903:
			case 0904:
			case 0905:
				UsePeaceDove(itemId);
				break;
			case 0911:
				UseTeleportProvince(itemId);
				break;
			case 0912:
			case 0915:
			case 0916:
				UseTeleport(itemId);
				break;
			case 0922:
				ChangeName();
				break;
			case 0923:
				RenameCity();
				break;
			case 0942:
				UnpackFountainPack();
				break;
			case 3201:
				UseSRMap( itemId);
				break;
			case 3202:
				UseSRMap(itemId);
				break;
			case 2411: //Change avatar
				ChangeAvatar();
				break;
			}
		}

		// For every path except resource and troop items, the callback fires right after dispatch,
		// before any server reply, and always with 1.
		if (okCallback != null)
			okCallback(1);
	}

	/// <summary>
	/// Maps groups of item ids to a server endpoint and sends cityId and itemId to it. The reply
	/// handler subtracts one item and then runs the endpoint's own post-processing. It returns true
	/// whenever an endpoint matched, including when the request waits behind a confirm dialog, and
	/// false otherwise.
	/// </summary>
	bool priv_UseItemWithItemID(int itemId)
	{
		string url = null;
		switch (itemId) {
		case 47000:
		case 47001:
		case 47002:
		case 47003:
		case 47004:
		case 47005:
		case 47006:
		case 47007:
		case 47008:
		case 47009:
			url = "hireknight.php";
			break;
		case 48000:
		case 48010:
		case 48020:
		case 48030:
			url = "upgradeBuilding.php";
			break;
		case 48201:
		case 48202:
		case 48203:
		case 48211:
		case 48212:
		case 48213:
			url = "useItem.php";
			break;
		}

		if (url != null)
		{
			P2StParamFunc func = delegate(HashObject result) {
				if (_Global.GetBoolean(result ["ok"])) {
					MyItems myitems = MyItems.instance();

					myitems.subtractItem (itemId);
					// The captured url picks which seed update runs for this reply.
					if (url == "upgradeBuilding.php") {
						priv_updateBuildUpgradeInfo (result);
					} else if (url == "hireknight.php") {
						priv_updateKnight (result);
					} else if (url == "useItem.php") {
						priv_updateBatchBuildUpgradeInfo (result);
					}
				}
			};

			UnityEngine.WWWForm form = new UnityEngine.WWWForm ();
			int cityId= GameMain.instance ().getCurCityId ();
			form.AddField ("cityId",cityId);
			form.AddField ("itemId", itemId);

			// Used only by the confirm dialog below. It pops the current menu and then sends the
			// same request.
			System.Action okCallback = delegate()
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				KBN.UnityNet.DoRequest (url, form, func, null); 
			};

			//batch upgrade related
			if (url == "useItem.php") {
				// The batch endpoint needs a quantity and task name on top of cityId and itemId.
				form.AddField ("itemQty","1");
				form.AddField ("task","building_upgrade");
				if (itemId == 48202 || itemId == 48203) {
					HashObject seed= GameMain.instance ().getSeed ();
					int curCityId = GameMain.instance ().getCurCityId ();
					// This reads slot pos0's "a1" entry. priv_updateBuildUpgradeInfo writes the
					// building level into that same "a1" field.
					int castle_lvl = _Global.INT32 (seed ["buildings"] ["city" + curCityId] ["pos0"] ["a1"]);
					// At castle level 4, while beginner protection is still running, the player
					// must confirm first. The request is sent only from the dialog's OK action,
					// and nothing is sent if it is dismissed.
					if (castle_lvl == 4 && _Global.INT64 (seed ["player"] ["beginnerProtectionExpireUnixTime"]) > KBN.GameMain.unixtime ()) {
						string msg = Datas.getArString ("ModalBuild.CastleUpgrade");
						ConfirmDialog ag = MenuMgr.getInstance ().getConfirmDialog ();
						ag.setLayout (600, 320);
						ag.setContentRect (70, 75, 0, 140);
						ag.setDefaultButtonText ();
						MenuMgr.getInstance ().PushConfirmDialog (msg, string.Empty, (o) => {
							okCallback ();
						}, null);

						return true;
					}
				}
			}

			KBN.UnityNet.DoRequest (url, form, func, null);
			return true; //message handled
		}
		return false;	
	}

	/// <summary>
	/// Holds one building result from the server. JasonConvertHelper.ParseToObjectOnce fills it by
	/// field, so these field names must match the reply's keys.
	/// </summary>
	[System.Serializable]
	[JasonData(SearchInfo = JasonDataAttribute.SearchType.Field)]
	class _UpgradeBuildInfo
	{
		public int buildingId;
		public int buildingPosition;
		public int buildingType;
		public int buildingLevel;
		public int buildingStatus;
		public int cityId;
	}

	/// <summary>
	/// Shows the upgrade toast first. If the first building queue entry of that city is the same
	/// slot, that entry is finished by setting its level and a zero end time. Otherwise the seed
	/// building record is patched directly and onBuildingFinish is raised. Missing seed pieces end
	/// the method quietly after the toast.
	/// </summary>
	void priv_updateBuildUpgradeInfo(HashObject result)
	{
		Datas dataInstance = Datas.instance();
		HashObject seed = GameMain.instance().getSeed();
		_UpgradeBuildInfo info = new _UpgradeBuildInfo();
		JasonConvertHelper.ParseToObjectOnce(info, result["info"]);
		string name = Datas.getArString("buildingName.b" + info.buildingType);
		string msg = string.Format(Datas.getArString("ToasterPrompt.DivineUpgradeUsed"), name);
		MenuMgr.getInstance ().PushMessage (msg);
		BuildingQueueMgr.QueueElement first = BuildingQueueMgr.instance().first(info.cityId);
		if (first != null && first.slotId == info.buildingPosition)
		{
			first.level = info.buildingLevel;
			first.endTime = 0;
			BuildingQueueMgr.instance().update();			
			
		} else {
			HashObject buildingInfo = seed["buildings"];
			if (buildingInfo == null)
				return;
			HashObject cityData = buildingInfo["city" + info.cityId];
			if (cityData == null)
				return;
			HashObject building = cityData["pos" + info.buildingPosition];
			if (building == null)
				return;
			// The seed building record keeps its type, level, position and id as strings in "a0"
			// to "a3". Other code reads level from "a1".
			building["a" + 0].Value = info.buildingType + "";
			building["a" + 1].Value = info.buildingLevel + "";
			building["a" + 2].Value = info.buildingPosition + "";
			building["a" + 3].Value = info.buildingId + "";
			GameMain gameMain = GameMain.instance();
			gameMain.onBuildingFinish(info.buildingPosition, info.buildingType, info.buildingLevel, -1);
		}
	}

	/// <summary>
	/// Applies a batch of building results keyed "a0", "a1", and so on under result["info"]. Slots
	/// the queue manager can finish itself are skipped and left null. The rest are written into
	/// seed. onBuildingFinish runs in a second pass, and only for the current city, after all seed
	/// writes are done.
	/// </summary>
	void priv_updateBatchBuildUpgradeInfo(HashObject result)
	{
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array infoArray = new UnityScript.Lang.Array(result["info"].Table.Count);	
		if (null == infoArray)
			return;
		SoundMgr.instance().PlayEffect ("toast", "Audio/");
		MenuMgr.getInstance ().PushMessage (Datas.getArString("ToastMsg.UpgradeSucceed"));
		HashObject buildingInfo = seed["buildings"];
		if (null == buildingInfo)
			return;					
		
		GameMain gameMain = GameMain.instance();
		BuildingQueueMgr curBuildingQueueMgr = BuildingQueueMgr.instance ();
		for(int i = 0; i < infoArray.length; i++)
		{		
			_UpgradeBuildInfo info = new _UpgradeBuildInfo();
			JasonConvertHelper.ParseToObjectOnce(info, result["info"]["a" + i]);
			infoArray[i] = null;
			// When finish returns true, the queue has handled this slot, so seed is not touched
			// and no finish event is raised for it.
			if (curBuildingQueueMgr.finish (info.cityId, info.buildingPosition))
				continue;
				
			infoArray[i] = info;
			// The city node must already exist. Only slot pos1 is created with zeroed fields when
			// it is missing.
			HashObject cityData = buildingInfo["city" + info.cityId]["pos" + info.buildingPosition];
			if (null == cityData && info.buildingPosition == 1)
			{
				Hashtable initData = new Hashtable();
				initData["a" + 0] = "0";
				initData["a" + 1] = "0";
				initData["a" + 2] = "0";
				initData["a" + 3] = "0";
				cityData = new HashObject(initData);
				buildingInfo["city" + info.cityId]["pos" + info.buildingPosition] = cityData;
			}
			cityData["a" + 0].Value = info.buildingType + "";
			cityData["a" + 1].Value = info.buildingLevel + "";
			cityData["a" + 2].Value = info.buildingPosition + "";
			cityData["a" + 3].Value = info.buildingId + "";
			if (info.buildingPosition == 0 && 5 == info.buildingLevel)//城池升级到等级5，和平结束
			{
				long cur = KBN.GameMain.unixtime ();
				// The protection expiry is compared with the current unix time. Only a protection
				// that is still running is cleared, and then the buff display is refreshed.
				double test = _Global.parseTime(seed["player"] ["beginnerProtectionExpireUnixTime"]);
				if (test > cur) //和平结束
				{
					seed ["player"] ["beginnerProtectionExpireUnixTime"].Value = 0;
					BuffAndAlert.instance().updateBuff(0,-1);
				}
			}
			// Runs for every applied result, whichever city it belongs to.
			BuildingDecMgr.getInstance().checkIsConditionReach(info.buildingType);
		}
		for(int i = 0; i < infoArray.length; i++)
		{
			_UpgradeBuildInfo info = infoArray[i] as _UpgradeBuildInfo;
			if (null != info && info.cityId == gameMain.getCurCityId())
			{
				gameMain.onBuildingFinish(info.buildingPosition, info.buildingType, info.buildingLevel, -1);
			}
		}
		curBuildingQueueMgr.update();
	}

	/// <summary>
	/// Wraps the reply's knight record into a "city&lt;id&gt;" / "knt&lt;id&gt;" structure for
	/// UpdateSeed.addKnights, under the current city. It then re-parses gear knights from the whole
	/// seed, and shows a toast with the display name when the reply carries one.
	/// </summary>
	void priv_updateKnight(HashObject result)
	{
		UpdateSeed updateSeedPtr = UpdateSeed.instance();
		string knightName = null;
		HashObject info = result["info"];
		if (null != info && null != info["knightId"])
		{
			int curCityId = GameMain.instance().getCurCityId();
			int knightId = _Global.INT32(info["knightId"]);
			HashObject retData = new HashObject();

			HashObject city = new HashObject();
			retData["city" + curCityId ] = city;
			city["knt" + knightId ] = info;
			updateSeedPtr.addKnights(retData);
			if (null != info["knightName"])
				knightName = info["knightName"].Value.ToString ();
		}
		HashObject seed = GameMain.instance().getSeed();
		((IParser)GearManager.Instance().GearKnights).Parse(seed);
		if (knightName != null )
		{
			Datas dataInstance = Datas.instance();
			int  serverMode = GameMain.instance().getCurCityOrder();
			string serverKnightName = KBN.General.singleton.getKnightShowName(knightName, serverMode);
			string msg = string.Format(Datas.getArString("ToasterPrompt.PumpkinKnightUsed"), serverKnightName);
			MenuMgr.getInstance().PushMessage(msg);
		}
	}

	void UseItemLevelChest(int id)
	{
		// Compares the chest's level with the player's title value. For example, a level-10 chest
		// with title 8 shows an error naming 10 and does not open.
		if (MystryChest.instance().GetLevelOfChest(id) > _Global.INT32(seed ["player"] ["title"].Value))
		{
			string message = Datas.getArString("MessagesModal.LevelUpChests", new int[] { MystryChest.instance().GetLevelOfChest(id) });
			ErrorMgr.instance().PushError(string.Empty, message);
		}
		else
			UseItemChest(id);
	}

	/// <summary>
	/// 联盟帮助道具
	/// </summary>
	public override void UseAllianceHelp(int itemId)
	{
	}

	/// <summary>
	/// 生產力增强
	/// </summary>
	public override void UseBoostProduction(int itemId)
	{
		// On success, the reply's expiry is written into one bonus slot per resource type, chosen
		// by which ResourceBoostIds array holds the item. One item is subtracted, a toast is
		// shown, any updateSeed is merged, and the buff and "Boost_Resource" notifications go out.
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				long expireTimestamp = _Global.INT64(result["expire"]);
				// playerEffects is replaced with an empty object when its length is missing or
				// zero.
				if(seed["playerEffects"]["length"] == null || _Global.INT32(seed["playerEffects"]["length"]) == 0)
					seed["playerEffects"] = new HashObject();

				if (_Global.IsValueInArray(Constant.ResourceBoostIds.GOLD, itemId))
					seed["bonus"]["bC1000"]["bT1001"].Value = expireTimestamp;
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.FOOD, itemId))
					seed["bonus"]["bC1100"]["bT1101"].Value = expireTimestamp;
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.LUMBER, itemId))
					seed["bonus"]["bC1200"]["bT1201"].Value = expireTimestamp;
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.STONE, itemId))
					seed["bonus"]["bC1300"]["bT1301"].Value = expireTimestamp;
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.IRON, itemId))
					seed["bonus"]["bC1400"]["bT1401"].Value = expireTimestamp;

				subtractItem(itemId);

				string str = Datas.getArString ("ToastMsg.BoostSuccess");
				MenuMgr.getInstance ().PushMessage (str);

				if (result ["updateSeed"] != null) {
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
				}
				BuffAndAlert.instance().updateBuff(4,itemId);
				MenuMgr.getInstance().sendNotification("Boost_Resource");
			}
		};
		UnityNet.BoostProduction(itemId, cityId, func, null);
	}

	/// <summary>
	/// Item pairs 144/145, 146/147 and 148/149 each write the reply's expiry, as a string, into
	/// bT3001, bT3002 and bT3003. flag picks buff type 6 for the first two pairs and 7 for the
	/// last. Server errors show the localized "Error.err_&lt;code&gt;". For example, code 7 uses
	/// "Error.err_7".
	/// </summary>
	public override void UseBosstCollectCarmot(int itemId)
	{
		P2StParamFunc func = delegate(HashObject result)
		{
				if (_Global.GetBoolean(result["ok"]))
				{
					HashObject seed = GameMain.instance().getSeed();
					long expireTimestamp = System.Convert.ToInt64(result["expire"].Value);
					if(seed["playerEffects"] == null)
						seed["playerEffects"] = new HashObject();
					bool flag = false;
					if (_Global.IsValueInArray(new int[] { 144, 145 }, itemId))
					{
						flag = true;
						switch (itemId)
						{
						case 144:
						case 145:
							seed["bonus"]["bC3000"]["bT3001"].Value = expireTimestamp + string.Empty;
							break;
						default:
							break;
						};

					}
					else if (_Global.IsValueInArray(new int[] { 146, 147 },itemId))
					{
						flag = true;
						switch(itemId)
						{
						case 146:
						case 147:
							seed["bonus"]["bC3000"]["bT3002"].Value = expireTimestamp + string.Empty;

							break;
						default:
							break;
						};
					}
					else if (_Global.IsValueInArray(new int[] { 148, 149 }, itemId))
					{
						flag = false;
						switch (itemId)
						{
						case 148:
						case 149:
							seed["bonus"]["bC3000"]["bT3003"].Value = expireTimestamp + string.Empty;
							break;
						default:
							break;
						};
					}
					subtractItem(itemId);

					//update for seedchange
					if (result ["updateSeed"] != null)
						UpdateSeed.instance().update_seed(result ["updateSeed"]);
					GameMain.instance().seedUpdate(true);
					if (flag) 
						BuffAndAlert.instance().updateBuff(6,itemId);
					else
						BuffAndAlert.instance().updateBuff(7,itemId);


					MenuMgr.getInstance().sendNotification("CloseMarchCarmotBuffMenu");
					string str = Datas.getArString ("ToastMsg.UseItem");
					MenuMgr.getInstance ().PushMessage (str);
				}
		};
		System.Action<string, string> errorFunc = (string errorMsg, string errorCode) => {
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString(string.Format("Error.err_{0}", errorCode)));
		};
		UnityNet.BoostCollectCarmot(itemId, func, errorFunc);
	}

	/// <summary>
	/// Writes the reply's expiry into the bonus slot for the item. Items 291 and 311 increment a
	/// counter instead. For example, "2" becomes "3". The remaining steps run in the same order as
	/// the other boosts: subtract, merge updateSeed, seedUpdate, buff update, then usedOkFunc with
	/// the item id.
	/// </summary>
	public override void UseBoostCombat(int itemId, System.Action<int> usedOkFunc)
	{
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				long expireTimestamp = System.Convert.ToInt64(result["expire"].Value);
				if(seed["playerEffects"] == null)
					seed["playerEffects"] = new HashObject();
				if (_Global.IsValueInArray(new int[] { 261, 262, 263, 264, 265, 281, 291 }, itemId))
				{
					switch (itemId)
					{
					case 261:
					case 262:
						seed["bonus"]["bC2600"]["bT2601"].Value = expireTimestamp + string.Empty;
						break;
					case 263:
						seed["bonus"]["bC2600"]["bT2604"].Value = expireTimestamp + string.Empty;
						break;
					case 264:
						seed["bonus"]["bC2600"]["bT2605"].Value = expireTimestamp + string.Empty;
						break;
					case 265:
						seed["bonus"]["bC2800"]["bT2801"].Value = expireTimestamp + string.Empty;
						break;
					case 281:
						seed["bonus"]["bC2600"]["bT2602"].Value = expireTimestamp + string.Empty;
						break;
					case 291:
						seed["bonus"]["bC2600"]["bT2603"].Value = _Global.INT32(seed["bonus"]["bC2600"]["bT2603"].Value) + 1 + string.Empty;
						break;
					default:
						break;
					};

				}
				else if (_Global.IsValueInArray(new int[] { 271, 272, 273, 274, 275, 301, 311 }, itemId))
				{
					switch (itemId)
					{
					case 271:
					case 272:
						seed["bonus"]["bC2700"]["bT2701"].Value = expireTimestamp + string.Empty;
						break;
					case 273:
						seed["bonus"]["bC2700"]["bT2704"].Value = expireTimestamp + string.Empty;
						break;
					case 301:
						seed["bonus"]["bC2700"]["bT2702"].Value = expireTimestamp + string.Empty;
						break;
					case 311:
						seed["bonus"]["bC2700"]["bT2703"].Value = _Global.INT32(seed["bonus"]["bC2700"]["bT2703"].Value) + 1 + string.Empty;
						break;
					case 274:
						seed["bonus"]["bC2700"]["bT2705"].Value = expireTimestamp + string.Empty;
						break;
					case 275:
						seed["bonus"]["bC2900"]["bT2901"].Value = expireTimestamp + string.Empty;
						break;
					default:
						break;
					};
				}

				subtractItem(itemId);

				//update for seedchange
				if (result ["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
				GameMain.instance().seedUpdate(true);
				BuffAndAlert.instance().updateBuff(3,itemId);
				if (usedOkFunc != null)
					usedOkFunc (itemId);
			}
		};
		UnityNet.BoostCombat(itemId, cityId, func, null);
	}

	/// <summary>
	/// 使用战力物品
	/// </summary>
	public override void UseBoostCombat(int itemId, bool stayOpen)
	{
		// The success callback only shows the generic use toast.
		System.Action<int> customOperation = delegate (int itemid) {
			string successStr = Datas.getArString ("ToastMsg.UseItem");
			MenuMgr.getInstance ().PushMessage(successStr);
		};
		UseBoostCombat (itemId, customOperation);
	}
	/// <summary>
	/// 部队携带量增加
	/// </summary>
	public override void UseBoostMarchSize(int itemId)
	{
		// The reply's size and expiry go into "a0" and "a1" of bonus bC410, as strings, and then
		// one item is subtracted.
		System.Action<HashObject> func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				int size = _Global.INT32(result["size"]);
				long expireTimestamp = _Global.INT64(result["expire"]);
				
				seed["bonus"]["bC410"]["a" + 0].Value = size.ToString();
				
				seed["bonus"]["bC410"]["a" + 1].Value = expireTimestamp.ToString();
				
				subtractItem(itemId);
				
				BuffAndAlert.instance().updateBuff(3,itemId);

				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}
		};
		KBN.UnityNet.BoostMarchSize(itemId,func);
	}
	/// <summary>
	/// 立即恢复伤病效果
	/// </summary>
	public override void UseHealBuffItem(int itemId)
	{
		// Same pattern as the march size boost, writing into bonus bC3300.
		System.Action<HashObject> func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				int size = _Global.INT32(result["size"]);
				long expireTimestamp = _Global.INT64(result["expire"]);
				
				seed["bonus"]["bC3300"]["a" + 0].Value = size.ToString();
				
				seed["bonus"]["bC3300"]["a" + 1].Value = expireTimestamp.ToString();
				
				subtractItem(itemId);
				
				BuffAndAlert.instance().updateBuff(3,itemId);

				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}
		};
		KBN.UnityNet.UseHealBuffItem(itemId,func);
	}
	/// <summary>
	/// 降低当前城市军队饥饿度
	/// </summary>
	public override void UseRationBuffItem(int itemId)
	{
		// The reply's cityOrder picks the bonus key. For example, cityOrder 2 writes "bT3402". A
		// full seed refresh runs through update_seed_ajax after the local write.
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		int cityId = GameMain.instance().getCurCityId();
		form.AddField ("itemId", itemId);
		form.AddField ("itemQty",1);
		form.AddField("cityId",cityId);
		System.Action<HashObject> func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				int cityOrder = _Global.INT32(result["info"]["cityOrder"]);
				long expireTimestamp = _Global.INT64(result["info"]["expireTime"]);
				
				seed["bonus"]["bC3400"]["bT340" + cityOrder].Value = expireTimestamp.ToString();
				
				subtractItem(itemId);
				
				BuffAndAlert.instance().updateBuff(4,itemId);
				
				KBN.UpdateSeed.singleton.update_seed_ajax();
				
				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}
			
		};
		KBN.UnityNet.UseRationBuffItem(form, func);
	}
	
	/// <summary>
	/// 购买骰子替换点数，1：小，2：大
	/// </summary>
	public override void UseLuckBuffItem(int itemId, int type)
	{
		// type comes from Use: 1 for ids 3500–3599 and 2 for 3600–3699. The reply's luckType picks
		// the key. For example, 1 writes "bT3501".
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		int cityId = GameMain.instance().getCurCityId();
		form.AddField ("itemId", itemId);
		form.AddField ("luckType", type);
		form.AddField ("itemQty", 1);
		System.Action<HashObject> func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject seed = GameMain.instance().getSeed();
				int cityOrder = _Global.INT32(result["info"]["luckType"]);
				long expireTimestamp = _Global.INT64(result["info"]["expireTime"]);
				
				seed["bonus"]["bC3500"]["bT350" + cityOrder].Value = expireTimestamp.ToString();
				
				subtractItem(itemId);
				
				BuffAndAlert.instance().updateBuff(3,itemId);

				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}

		};
		KBN.UnityNet.UseLuckBuffItem(form, func);
	}

	public override void UseRandomChest(int itemId)
	{
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				// useChestGain shows its own chest toast by default, so a successful use shows two
				// toasts.
				subtractItem(itemId);
				useChestGain(result["medals"],itemId);				
			
				string str = Datas.getArString ("ToastMsg.UseItem");
				MenuMgr.getInstance ().PushMessage (str);					 
			}
		};
		UnityNet.UseRandomChest(itemId, cityId, func, null);
	}

	public override void useChestGain(HashObject items,int itemId) {
		useChestGain (items, itemId, true);
	}

	/// <summary>
	/// Each key of items is an "i&lt;id&gt;" string mapped to a count, and each is added to the
	/// inventory. For example, "i1001": 3 adds three of item 1001. Chests with ids 64000–64999 get
	/// the gear chest toast instead of the generic one.
	/// </summary>
	public override void useChestGain(HashObject items,int itemId,bool floatMsg)
	{
		string[] itemIds = _Global.GetObjectKeys (items);
		for (int i = 0; i < itemIds.Length; ++i) {
			int subItemId = _Global.INT32 ((itemIds [i] as string).Split("i"[0]) [1]);
			int cnt = _Global.INT32(items[itemIds[i] as string]);
			AddItem (subItemId, cnt);
		}
		if (floatMsg) {
			string str = Datas.getArString ("ToastMsg.UseChest");
			if (itemId >= 64000 && itemId < 65000)
				str = Datas.getArString ("ToastMsg.UseGearChest");
			MenuMgr.getInstance ().PushMessage (str);
		}
	}

	public override void GetGeneral(int itemId)
	{
	}
	/// <summary>
	/// 获取流亡者
	/// </summary>
	public override void Volunteer(int itemId)
	{
		// On success, one item is subtracted, updateSeed is merged, and the gained units are
		// passed to volunteerGain.
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				HashObject unitsGained = result["unitsGained"];
				subtractItem(itemId);
				if (result["updateSeed"] != null) {
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}

				volunteerGain (result ["unitsGained"], itemId);
			}
		};
		UnityNet.Volunteer(itemId, cityId, func, null);
	}

	public override void volunteerGain (object unitgain, object itemId)
	{
	}

	public override void UseCourt(int itemId)
	{
	}

	/// <summary>
	/// 使用资源
	/// </summary>
	private void UseResource(int itemId, int itemCnt, System.Action<int> okCallback)
	{
		// The request is sent only while UnityNet reports a network state above zero. Otherwise
		// nothing happens and okCallback never fires. The reply handler does not check "ok". It
		// credits "amt" of resource type "rtype" to the city, subtracts itemCnt, then calls
		// okCallback with itemCnt.
		if (itemId > 1000 && itemId < 1080)
		{
			int cityId = GameMain.instance().getCurCityId();
			P2StParamFunc func = delegate(HashObject result)
			{
				Resource.instance().addToSeed(_Global.INT32(result["rtype"]), _Global.INT64(result["amt"]), cityId);
				subtractItem(itemId, itemCnt);

				//update for seedchange
				if (result ["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
					
				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);

				MenuMgr.getInstance().sendNotification("AddResource");
				if (okCallback != null)	
					okCallback(itemCnt);
			};

			if (KBN.UnityNet.GetNetState() > 0)
				UnityNet.UseResourceItem(itemId, itemCnt, cityId, func, null);
		}
	}

	/// <summary>
	/// 使用充值类道具
	/// </summary>
	public override void UseAddGems(int itemId)
	{
		// The range check repeats Use's routing test. Gems are credited only when the reply
		// carries "gems", but the item is subtracted on any successful reply.
		if (itemId >= 2101 && itemId <= 2106)
		{
			int cityId = GameMain.instance().getCurCityId();
			P2StParamFunc func = delegate(HashObject result)
			{
				if (_Global.GetBoolean(result["ok"]))
				{
					if (result["gems"] != null) {
						Payment.instance().AddGems(_Global.INT32(result["gems"].Value));
					}
					
					subtractItem(itemId);

					MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.UseItem"));
				
				}
			};
			UnityNet.UseItem2AddGems(itemId, cityId, func, null);
		}
	}
	private void UseAddShadowGems(int itemId)
	{
		P2StParamFunc func = delegate(HashObject result)
		{
			// Unlike the other handlers, "ok" is converted with Convert.ToBoolean on its raw
			// value.
			if (System.Convert.ToBoolean(result["ok"].Value))
			{
				if (result["addedShadowGems"] != null) {
					int addedShadowGems = _Global.INT32(result ["addedShadowGems"].Value);
					Payment.instance().AddShadowGems(addedShadowGems);
				}
				
				subtractItem(itemId);

				MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.UseItem"));
				
			}
		};

		string url = "depositShadowGems.php";
		WWWForm form = new WWWForm();
		form.AddField("itemId",itemId);
		KBN.UnityNet.DoRequest(url, form, func, null);
	}

	/// <summary>
	/// 使用军队道具  
	/// </summary>
	private void UseItemTroop(int itemId,int itemCnt,System.Action<int> okCallback)
	{
		// The reply handler does not check "ok". It subtracts itemCnt, merges updateSeed and
		// advances quest checks. The value read from "amount" becomes the new owned count for
		// troopType. Types below 50 update units and the barracks list. Higher types update
		// fortifications and the walls list, but only when seed already has an entry for that
		// type.
		if (itemId < 50000) return;
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			subtractItem(itemId,itemCnt);
			
			if (result["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			
			string msg = Datas.getArString("ToastMsg.UseItem");
			
			int troopType = _Global.INT32(result["troopType"].Value);
			long expireTimestamp = _Global.INT64(result["amount"].Value);
			long fortificationOwned = 0;
			UnityScript.Lang.Array aArray = null;

			UpdateSeed.instance().followCheckQuest(2);
			if (troopType < 50)
			{
				if (seed ["units"] ["city" + cityId] ["unt" + troopType] != null)
				{
					HashObject unitCount = seed["units"]["city" + cityId]["unt" + troopType];
					if (unitCount != null && !unitCount.Equals(string.Empty))
						seed["units"]["city" + cityId]["unt" + troopType] = new HashObject(expireTimestamp);
					aArray = Barracks.instance().GetTroopList();
					for(int i=0;i<aArray.length;i++)
					{
						if ((aArray[i] as KBN.BarracksBase.TroopInfo).typeId == troopType)
						{
							(aArray[i] as KBN.BarracksBase.TroopInfo).owned = expireTimestamp;
							break;
						}
					}
					MenuMgr.getInstance().sendNotification("add_troop_item",null);
				}
			}
			else if (seed ["fortifications"] ["city" + cityId] ["fort" + troopType] != null)
			{
				HashObject fortCount = seed["fortifications"]["city" + cityId]["fort" + troopType];
				if (fortCount != null && !fortCount.Equals(string.Empty))
					seed["fortifications"]["city" + cityId]["fort" + troopType] = new HashObject(expireTimestamp);
				aArray = Walls.instance().GetTroopList();
				for(int i=0;i<aArray.length;i++)
				{
					if ((aArray[i] as Walls.TroopInfo).typeId == troopType)
					{
						(aArray[i] as Walls.TroopInfo).owned = expireTimestamp;
						break;
					}
				}
				MenuMgr.getInstance().sendNotification("WallUnitsCntUp");
			}

			MenuMgr.getInstance().PushMessage(msg);
			
			if (okCallback != null)	
				okCallback(itemCnt);
		};
		UnityNet.UseTroopItem(itemId, cityId, itemCnt, func, null);
	}

	private void UseItemHeroUnlock(int itemId) {
        // HeroManager.Check(false) must pass before the unlock request is sent.
        if (!HeroManager.Instance().Check(false)) {
            return;
        }

        HeroManager.Instance().RequestAddHero(itemId);
	}
				
	/// <summary>
	/// VIP等级升级确认
	/// </summary>
	private void UseVipItem(int itemId)
	{
		int cityId = GameMain.instance().getCurCityId();
		string successStr = Datas.getArString ("ToastMsg.UseItem");
		// On success, one item is subtracted, any updateSeed is merged, and the toast text read
		// before the request is shown.
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);

				if (result["updateSeed"] != null) {
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
				}

				MenuMgr.getInstance ().PushMessage (successStr);					 
			}
		};
		UnityNet.UseVipItem(itemId, cityId, func, null);
	}

	#region chest about
	/// <summary>是否有足够的Gear Storage</summary>
	private bool HasEnoughGearStorage(int itemId)
	{
		// Returns false, and shows a dialog, only when the item is in chestList, may drop gear and
		// gear storage is full. Items in other lists always pass. If the gear system is unlocked,
		// a storage-full dialog offers to open the smithy. Otherwise the unlock callback handles
		// the message.
		InventoryInfo foundItem = null;
		for(int i=0; i < chestList.Count; i++)
		{
			if( (chestList[i] as InventoryInfo).id == itemId )
			{
				foundItem = chestList[i] as InventoryInfo;
				break;
			}
		}

		if(null != foundItem && foundItem.mayDropGear && !GearManager.Instance().HasEnoughGearStorage())
		{
			ConfirmDialog tempVar = MenuMgr.getInstance().getConfirmDialog();
			tempVar.setLayout(600, 380);
			tempVar.setTitleY(60);
			tempVar.setContentRect(70, 140, 0, 100);
			tempVar.SetCancelAble(false);
			tempVar.setDefaultButtonText();
			
			System.Action okCallback = delegate()
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				// The building for type 15 is looked up. A position of -1 means there isn't one,
				// and an error is shown instead of opening it.
				int smithyPosition = Building.instance().getPositionForType(15);
				if(smithyPosition == -1)
				{
					ErrorMgr.instance().PushError(string.Empty, Datas.getArString("MainChrome.researchWarning"));
				}
				else
				{
					Building.instance().openStandardBuilding(15, smithyPosition);
				}
			};
			//check is unlocked or not.
			P2St_ServerSettingFunc callback = delegate(UnityScript.Lang.Array resultDatas) {
				// Collects a level/name pair for each BUILDING_LEVEL condition. The
				// "Gear.GearNotUnlock" text expects exactly four values, meaning two pairs, and a
				// mismatch is only logged.
				if(resultDatas != null)
				{
					UnityScript.Lang.Array paramArray = new UnityScript.Lang.Array();
					foreach(SystemCfgCondition systemCfgCondition in resultDatas)
					{
						int curType = _Global.INT32(systemCfgCondition.type);
						if( curType == (int)EnumGearSysNeedCondType.BUILDING_LEVEL)
						{
							int buildingType = _Global.INT32(systemCfgCondition.key);
							int curLevel = _Global.INT32(systemCfgCondition.val);
							string buildingName = Datas.getArString("buildingName."+"b"+buildingType);
							paramArray.Push(curLevel);
							paramArray.Push(buildingName);
						}
					}
					if(paramArray.Count != 4)
						_Global.Log("Not match the Gear.GearNotUnlock paramters!!!");
					string msg = string.Format(Datas.getArString("Gear.GearNotUnlock"), paramArray[0], paramArray[1], paramArray[2], paramArray[3]);
					tempVar.setButtonText(Datas.getArString("Gear.GearNotUnlockButton"), Datas.getArString("Common.Cancel"));
					MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Gear.GearNotUnlock")
				                                        	, string.Empty, null, null);
				}
			};
			
			if(GearSysController.CheckIsGearSysUnlocked(null, new CallableDelegate(args => callback(args[0] as UnityScript.Lang.Array))))
			{
				tempVar.setButtonText(Datas.getArString("Gear.StorageFullButton"), Datas.getArString("Common.Cancel"));
				MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Gear.StorageFull")
			                                        , string.Empty, (o) => { okCallback(); }, null);
			}
			
			return false;
		}
	
		return true;
	}

	/// <summary>
	/// 使用宝箱
	/// </summary>
	public override void UseItemChest(int itemId)
	{
		UseItemChest(itemId, true);
	}

	/// <summary>
	/// Opens one chest. The gear storage check must pass first. On success, one item is subtracted,
	/// the contents and any gear drop are added, the ChestDetail menu opens for mystical or level
	/// chests, and "item_use_chest" is sent.
	/// </summary>
	public override void UseItemChest(int itemId, bool floatMsg)
	{
		if(!HasEnoughGearStorage(itemId))
			return;
		Hashtable cacheData = new Hashtable();
		cacheData["iid"] = itemId;
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);
				useChestGain (result ["items"], itemId, floatMsg);
				priv_addGearItem(result["gearDrop"]);

				if (MystryChest.instance().IsMystryChest(itemId))
				{
					HashObject itemInfo = new HashObject(
						new Hashtable
						{
						    {"ID", itemId},
							{"Category",Category.Item_MysticalChest},
							{"inShop",false},
							{"subItems",result["items"]},
						    {"gearDrop", result["gearDrop"]}
						}
					);
					
					MenuMgr.getInstance().PushMenu("ChestDetail", itemInfo, "trans_zoomComp");
				}
				else if (MystryChest.instance().IsLevelChest(itemId))
				{
					HashObject	itemInfo = new HashObject(
						new Hashtable
						{
						    {"ID", itemId},
							{"Category",Category.Item_LevelChest},
							{"subItems",result["items"]}
						}
					);  
					
					MenuMgr.getInstance().PushMenu("ChestDetail", itemInfo, "trans_zoomComp");  
				}

				MenuMgr.getInstance().sendNotification("item_use_chest", itemId);
			}
		};


		UnityNet.UseItemChest(itemId,func,null);
	}

	/// <summary>
	/// Same flow as the single-chest version, but it subtracts itemCnt and passes the count to the
	/// ChestDetail menu for mystical chests.
	/// </summary>
	public override void UseItemChest(int itemId,int itemCnt,bool floatMsg)
	{
		if(!HasEnoughGearStorage(itemId))
			return;
		Hashtable cacheData = new Hashtable();
		cacheData["iid"] = itemId;
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId,itemCnt);
				useChestGain (result ["items"], itemId, floatMsg);
				priv_addGearItem(result["gearDrop"]);
				if (MystryChest.instance().IsMystryChest(itemId))
				{
					HashObject	itemInfo = new HashObject(
						new Hashtable
						{
						{"ID", itemId},
						{"itemCnt",itemCnt},
						{"Category",Category.Item_MysticalChest},
						{"inShop",false},
						{"subItems",result["items"]},
						{"gearDrop",result["gearDrop"]}
					}
					);  
					
					MenuMgr.getInstance().PushMenu("ChestDetail", itemInfo, "trans_zoomComp");
					
				}
				else if (MystryChest.instance().IsLevelChest(itemId))
				{
					HashObject	itemInfo = new HashObject(
						new Hashtable
						{
						{"ID", itemId},
						{"Category",Category.Item_LevelChest},
						{"subItems",result["items"]}
					}
					);  
					
					MenuMgr.getInstance().PushMenu("ChestDetail", itemInfo, "trans_zoomComp");  
				}

				MenuMgr.getInstance().sendNotification("item_use_chest", itemId);
			}
		};
		UnityNet.UseItemChest(itemId,itemCnt, func, null);
	}
	
	/// <summary>
	/// Each entry of the gear drop is parsed into an Arm. Non-object values and entries that fail
	/// IsParseValid are skipped, so a partial drop still adds its valid arms.
	/// </summary>
	private void priv_addGearItem(HashObject armsSeed)
	{
		if (armsSeed == null)
			return;

		GearManager manager = GearManager.Instance();
		Weaponry weaponry = manager.GearWeaponry;

		foreach(DictionaryEntry leftItem in armsSeed.Table)
		{
			HashObject source = leftItem.Value as HashObject;
			if (source == null)
				continue;
			Arm arm= new Arm();
			((IParser)arm).Parse(source);
			if (((IParser)arm).IsParseValid() == false)
				continue;
			weaponry.AddArm(arm);
		}
	}
	#endregion

	public override void Fertilize(int itemId)
	{
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				
				subtractItem(itemId);

				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}
		};
		
		// Only ids 351–353 send a request. Other ids do nothing.
		switch (itemId)
		{
		case 0351:
		case 0352:
		case 0353:
            UnityNet.FertilizePeople(itemId, cityId, func, null);
			break;
		}
	}

	//召唤术
	public override void Hypnotize()
	{
		Hashtable cacheData = new Hashtable();
		cacheData["cid"] = GameMain.instance().getCurCityId();

		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);

				// The id is fixed at 355 and does not depend on a parameter.
				subtractItem(355);

				string msg = Datas.getArString("ToastMsg.UseItem");
				MenuMgr.getInstance().PushMessage(msg);
			}
		};
		 UnityNet.Hypnotize(cityId, func, null);
	}

	public override void UsePeaceDove(int itemId)
	{
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{	
				// The truce expiry and warStatus 3 are written locally before the updateSeed
				// merge, which may change them again.
				seed ["player"] ["truceExpireUnixTime"].Value = _Global.INT64(result["truceExpireUnixTime"].Value);
				seed ["player"] ["warStatus"].Value = 3;
				subtractItem(itemId);

				if (result ["updateSeed"] != null) {
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
				}

				string msg = Datas.getArString ("ToastMsg.UseItem");
				MenuMgr.getInstance ().PushMessage (msg);
				BuffAndAlert.instance().updateBuff(1,itemId);
			}
		};
		UnityNet.UsePeaceDove(itemId, func, null);
	}

	public override void UseTeleportProvince(int itemId)
	{
		// Only opens the province picker. The item is spent later, by useTeleportProvinceDo.
		MenuMgr.getInstance().PushMenu("TeleportProvince", null, "trans_zoomComp");
	}

	/// <summary>
	/// On success, one item is subtracted. The seed city whose "a0" equals the current city id gets
	/// its "a2"/"a3" coordinates and "a4" province updated, and so does the live City object. The
	/// main menu returns and the view moves to the new spot. MyCitiesController is re-initialized
	/// from seed afterwards.
	/// </summary>
	public override void useTeleportProvinceDo(int itemId, int pId)
	{
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);
				
				string[] cityIds = _Global.GetObjectKeys(seed["cities"]);
				for(int i = 0; i < cityIds.Length; i++)
				{
					if (_Global.INT32(seed["cities"][cityIds[i]]["a0"]) == cityId)
					{
						seed["cities"][cityIds[i]]["a2"].Value = result["x"].Value;
						seed["cities"][cityIds[i]]["a3"].Value = result["y"].Value;
						seed["cities"][cityIds[i]]["a4"].Value = pId.ToString(); // 省份
						
						City city = CityQueue.instance().GetCity(cityId);
						city.x = _Global.INT32(result["x"]);
						city.y = _Global.INT32(result["y"]);
						
						string msg = Datas.getArString("ToastMsg.TeleportSuccess")
							+ " (" + result["x"].Value + "," + result["y"].Value + ")";
						MenuMgr.getInstance().PushMessage(msg);
						
						MenuMgr.getInstance().SwitchMenu("MainChrom");
						
						GameMain.instance().moveCityTo( _Global.INT32(result["x"]), _Global.INT32(result["y"]) );
						break;
					}
				}
				MyCitiesController.Init(seed);
				
			}
		};
		UnityNet.RadomRelocate(itemId, cityId, pId, func, null);
	}
	
	
	public override void UseTeleport(int itemId)
	{
		MenuMgr.getInstance().PushMenu("TeleportLocation", itemId, "trans_zoomComp");
	}
	
	/// <summary>
	/// Without "itemNum" in the reply, one item is subtracted locally. With it, the server's count
	/// wins: any countdown is stored, a count of 0 also drops the timer, and the count is written
	/// as given. It returns true only when "totaltime" equals "countdownTime". For example, 3600
	/// and 3600 gives true, while 3600 and 1200 gives false.
	/// </summary>
	bool priv_UseItemReturn(int itemId, HashObject result)
	{
		bool displayExtraToast = false;
		if (result ["itemNum"] == null) {
			subtractItem (itemId);
		} else {		
			if (result["countdownTime"] != null)
			{
				int receivedCountDown= _Global.INT32(result["countdownTime"]);
				SetItemTimeLeft(itemId,receivedCountDown);
				if (result["totaltime"] != null)
				{
					int receivedTotaltime= _Global.INT32(result["totaltime"]);
					if (receivedTotaltime == receivedCountDown)
						displayExtraToast = true;
				}					
			}
			int itemNum= _Global.INT32(result["itemNum"]);
			
			if (itemNum == 0)
				RemoveItemTimeLeft(itemId);
			
			priv_setItemCount(itemId,itemNum);																
		}
		return displayExtraToast;
	}
	
	/// <summary>
	/// Same seed update as the province teleport, but the item count comes from priv_UseItemReturn,
	/// which can add an extra toast line. The map animation uses the requested coordinates, not the
	/// ones in the reply.
	/// </summary>
	public override void useTeleportDo(int itemId, int xcoord, int ycoord)
	{
		int cityId = GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				bool dispExtraToastZoneFlag = priv_UseItemReturn(itemId,result);
				string extraToastZone=string.Empty;
				
				if (dispExtraToastZoneFlag)
					extraToastZone = " " + Datas.getArString("ToasterPrompt.EverlastingPortalUsed");
				
				string[] cityIds = _Global.GetObjectKeys(seed ["cities"]);
				for(int i = 0; i < cityIds.Length; i++)
				{
					if (_Global.INT32(seed["cities"][cityIds[i]]["a0"]) == cityId )
					{
						seed["cities"][cityIds[i]]["a2"].Value = result["x"].Value;
						seed["cities"][cityIds[i]]["a3"].Value = result["y"].Value;
						
						City city = CityQueue.instance().GetCity(cityId);
						city.x = _Global.INT32(result["x"]);
						city.y = _Global.INT32(result["y"]);
						
						MenuMgr.getInstance().SwitchMenu("MainChrom");
						string msg = Datas.getArString("ToastMsg.TeleportSuccess")
							+ " (" + result["x"].Value + "," + result["y"].Value + ")"
								+ extraToastZone; 
						extraToastZone = string.Empty;
						MenuMgr.getInstance().PushMessage(msg);
						
						GameMain.instance().moveCityTo( _Global.INT32(result["x"]), _Global.INT32(result["y"]) );
						break;
					}
				}
				MyCitiesController.Init(seed);

				//move player
				if(KBN.GameMain.singleton.getMapController()!=null)
					KBN.GameMain.singleton.getMapController().MoveCityAni(xcoord,ycoord);
			}
		};
		
		UnityNet.Relocate(itemId, cityId, xcoord,ycoord, func,null);
	}
	
	public override void ChangeAvatar()
	{
		// The "avatar_selector" context value is passed to the PlayerInfo menu. Tab 0 is then
		// selected once that menu exists.
		Hashtable context = new Hashtable();
		context ["avatar_selector"] = "1";
		MenuMgr.getInstance().PushMenu("PlayerInfo", context);
		
		MenuMgr.getInstance().getMenuAndCall("PlayerInfo", delegate(Menu menu)
		{
			PlayerInfo playerInfoMenu = menu as PlayerInfo;
			if (playerInfoMenu != null)
				playerInfoMenu.titleTab.SelectTab(0);
		});
	}
	
	public override void ChangeName()
	{
		MenuMgr.getInstance().PushMenu("PlayerInfo", null);
		
		MenuMgr.getInstance().getMenuAndCall("PlayerInfo", delegate(Menu menu)
		{
			PlayerInfo playerInfoMenu = menu as PlayerInfo;
			if (playerInfoMenu != null)
				playerInfoMenu.titleTab.SelectTab(0);
		});
	}
	
	public override void RenameCity()
	{
		MenuMgr.getInstance().PushMenu("PlayerInfo", null);
		
		MenuMgr.getInstance().getMenuAndCall("PlayerInfo", delegate(Menu menu)
		{
			PlayerInfo playerInfoMenu = menu as PlayerInfo;
			if (playerInfoMenu != null)
				playerInfoMenu.titleTab.SelectTab(1);
		});
	}
	
	public override void setNewCityName(string newName, int cityId)
	{
		const int itemId = 0923;
		// The name must be 3 to 15 characters long. The same bounds are used for player renames.
		if (string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.NameNotAllowed"));
			return;
		}

		HashObject cityInfo = GameMain.instance().GetCityInfo(cityId);

		var localCityName = (string)cityInfo["a" + 1].Value;
		// Keeping the current name ends here without a request.
		if (newName == localCityName) return;
		P2StParamFunc func = (HashObject result)=>{
			if (_Global.GetBoolean(result["ok"])){
				subtractItem(itemId);
				string[] cities = _Global.GetObjectKeys(seed["cities"]);
				for (int i=0;i<cities.Length;i++)
				{
					if (_Global.INT32(seed["cities"][cities[i]]["a0"]) == cityId)
					{
						seed["cities"][cities[i]]["a1"].Value = newName;
						CityQueue.instance().GetCity(cityId).cityName = newName;
						break;
					}
				}
				GameMain mainApp=GameMain.instance();
				HashObject curCityInfo=mainApp.GetCityInfo(mainApp.getCurCityId());
				int cityCoordX=_Global.INT32(curCityInfo["a" + 2]);
				int cityCoordY=_Global.INT32(curCityInfo["a" + 3]);
				// The map cache is updated at the current city's coordinates.
				MapMemCache.instance().onCityNameChanged(cityCoordX, cityCoordY, newName);
				Bookmark.instance().changeCityName();
				MenuMgr.getInstance().sendNotification("RenameCity");
			}
		};
		
		// Network errors get a generic message, and other codes go through localError.
		// "RenameCity" is sent on failure as well as success, so the menu can refresh either way.
		System.Action<string, string> errorFunc=(string errorMsg, string errorCode) => {
			Datas dataInstance = Datas.instance();
			string errMsg = (errorCode == KBN.UnityNet.NET_ERROR) ? Datas.getArString("Error.Network_error")
				: KBN.UnityNet.localError(errorCode, errorMsg, null);
			ErrorMgr.instance().PushError(string.Empty, errMsg);
			MenuMgr.getInstance().sendNotification("RenameCity");
		};
		UnityNet.RnameCity(itemId,cityId,newName,func,errorFunc);
	}
	
	public override void changeCityNameBuyAndDo()
	{
		
	}
	
	/// <summary>
	/// 解开冰霜礼包使得五枚冰霜宝石
	/// </summary>
	public override void UnpackFountainPack()
	{
		int itemId = 942;
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);
				seed ["items"] ["i" + 941].Value = countForItem (941) + 5;
			}
		};
		UnityNet.UseItemChest(itemId,func,null);
		
	}
	
	/// <summary>
	/// 使用SR航海图
	/// </summary>
	public override void UseSRMap(int itemId)
	{
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);

				//update for seedchange
				if (result ["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result ["updateSeed"]);
				string msg = Datas.getArString ("ToastMsg.UseItem");
				MenuMgr.getInstance ().PushMessage (msg);
			}
		};
		UnityNet.UseSRMap(itemId,func,null);
	}
	
	/// <summary>
	/// 一键重命名
	/// </summary>
	/// <param name="newName"></param>
	public override bool changeNameBuyAndDo(string newName)
	{
		const int itemId = 922;
		if (string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.NameNotAllowed"));
			return false;
		}
		
		// The buy runs first, and the rename only happens in its completion callback. The method
		// returns false on every path, so callers can't learn the outcome from the return value.
		Shop.instance().swiftBuy(itemId, delegate() { changeNameDo(newName); });
		return false;
	}
	
	public override bool changeNameDo(string newName)
	{
		int cityId = GameMain.instance().getCurCityId();
		const int itemId = 922;
		if (string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_51"));
			return false;
		}
		// Compares with the name stored for this player under players."u<tvuid>"."n". An unchanged
		// name shows error 50 and sends "ChangeName" without a request.
		if (object.Equals(newName, seed["players"]["u" + Datas.instance().tvuid()]["n"].Value))
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_50"));
			MenuMgr.getInstance().sendNotification("ChangeName");
			return false;
		}
		
		P2StParamFunc func = delegate(HashObject result)
		{
			if (_Global.GetBoolean(result["ok"]))
			{
				MyItems.instance().subtractItem(itemId);
				
				// Both seed copies of the name are updated, so the "player" and "players" records
				// stay in step.
				seed["player"]["name"].Value = newName;
				seed["players"]["u" + Datas.instance().tvuid()]["n"].Value = newName;
				Quests.instance().checkForElse();
				MapMemCache.instance().onUserNameChanged((uint) Datas.instance().tvuid(), newName);
				
				MenuMgr.getInstance().sendNotification("ChangeName");
				MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.ChangeNameSuccess"));
			}
		};
		
		System.Action<string, string> errorFunc = (string errorMsg, string errorCode) => {
			Datas dataInstance = Datas.instance();
			string errMsg = (errorCode == KBN.UnityNet.NET_ERROR) ? Datas.getArString("Error.Network_error")
				: KBN.UnityNet.localError(errorCode, errorMsg, null);
			ErrorMgr.instance().PushError(string.Empty, errMsg);
			MenuMgr.getInstance().sendNotification("ChangeName");
		};
		
		UnityNet.ChangeName(itemId,cityId,newName,func,errorFunc);
		return false;
	}
	
	//使用换头像道具
	public override void changeAvatarBuyAndDo(string avatar)
	{
		if (!AvatarMgr.instance().AvatarAvailable(avatar))
			return;

		// 2411 is the same id Use maps to ChangeAvatar. The avatar request is sent only after the
		// purchase callback.
		Shop.instance().swiftBuy(2411, delegate()
		{
			KBN.MenuMgr.instance.sendNotification("OnItemAmountChanged", null);
			changeAvatarDo(avatar);
		});
	}

	//使用换头像道具
	public override void changeAvatarDo(string avatar)
	{
		int itemId = 2411;
		P2StParamFunc func = delegate(HashObject result)
		{
			// Any reply whose "ok" value is not null counts as success, whatever that value is.
			if (null != result["ok"].Value)
			{	
				MyItems myitems = MyItems.instance();
				myitems.subtractItem (itemId); 
				MenuMgr.getInstance().sendNotification("ChangeAvatar");
				string msg = Datas.getArString ("Avatar.SelectSucceed");
				MenuMgr.getInstance ().PushMessage (msg);
			}
		
			
		};

		System.Action<string, string> errorFunc=(string errorMsg, string errorCode) => {
			Datas dataInstance = Datas.instance();
			string errMsg = (errorCode == KBN.UnityNet.NET_ERROR) ? Datas.getArString("Error.Network_error")
				: KBN.UnityNet.localError(errorCode, errorMsg, null);
			ErrorMgr.instance().PushError(string.Empty, errMsg);
		};
		
		AvatarMgr.instance().RequestChangeAvatar(avatar,func,errorFunc);
	}

	#region MyItems_remains
	
	/// <summary>
	/// Counts are read as 64-bit and cast to int. If the result would go below zero, 0 is returned
	/// and seed is left unchanged. For example, 3 minus 5 returns 0 and 3 stays. Otherwise seed is
	/// written directly, which does not update the category lists, and only the treasure chest list
	/// is rebuilt.
	/// </summary>
	public override int substractTreasureChest(int itemId, int num)
	{
		int count=(int)((seed ["items"] ["i" + itemId] == null) ? 0L : _Global.INT64(seed["items"]["i" + itemId]));
		count = count - num;
		if (count < 0) return 0;
		seed ["items"] ["i" + itemId].Value = count;
		updateTreasureChest();
		MenuMgr.getInstance().sendNotification("UpdateItem");
		return count;
	}

	public override int subtractItem(int itemId) {
		return subtractItem(itemId,1);
	}

	/// <summary>
	/// 消耗道具.扣除道具.
	/// </summary>
	/// <param name="itemId">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override int subtractItem(int itemId,int count)
	{
		// The result is clamped at zero. For example, 2 minus 5 stores 0, and
		// priv_ChangeInventoryCount then removes the list entry.
		int newCount = (int)(countForItem(itemId)- count);
		if (newCount < 0) newCount = 0;
		priv_setItemCount(itemId,newCount);
		return newCount;
	}

	/// <summary>
	/// 新手引导专用
	/// </summary>
	/// <param name="itemId"></param>
	/// <param name="count"></param>
	public override void AddFteFakeItem(int itemId,int count,int fteId)
	{
		// Adds the items first, so the list entry exists. The entry found in the category is then
		// tagged with the tutorial id and the fake count. The category rule matches
		// AddItemDropGear, and nothing is tagged when no entry is found.
		AddItem (itemId,count);

		HashObject item = Datas.instance().itemlist()["i" + itemId];
		int category;
		if (MystryChest.instance().IsExchangeChest(itemId))
		{
			category = 25;
		}
		else if(MystryChest.instance().IsMystryChest(itemId))
		{
			category = (int)Category.Item_MysticalChest;
		}
		else if(MystryChest.instance().IsLevelChest(itemId))
		{
			category = (int)Category.Item_LevelChest;
		}
		else
		{
			category = _Global.INT32(item["category"]);
		}
		InventoryInfo targetInfo = GetInventoryInfo (itemId, (KBN.MyItems.Category)category);
		if (targetInfo != null) {
			targetInfo.belongFteId=fteId;
			targetInfo.fteFakeCount=count;
		}
	}

	public override void AddItemWithCheckDropGear(int itemId,int quant)
	{
		// Items listed as possible gear droppers are added with mayDropGear set. Others are added
		// normally.
		bool found = false;
		foreach (int id in mayDropGearItemIds)
		{
			if (id == itemId)
			{
				found = true;
				break;
			}
		}
		if (found)
			AddItemDropGear (itemId, quant, true);
		else
			AddItem (itemId, quant);
	}

	public override void AddItemDropGear(int itemId,bool mayDropGear)
	{
		AddItemDropGear (itemId, 1, mayDropGear);
	}

	/// <summary>
	/// After adding, the item's list entry is found by the same category rule as in checkItem, and
	/// mayDropGear is set on it. When the entry is missing, only the count changes.
	/// </summary>
	public override void AddItemDropGear(int itemId,int quant,bool mayDropGear)
	{
		AddItem (itemId,quant);
		HashObject item = Datas.instance().itemlist()["i" + itemId];
		int category;
		if (MystryChest.instance().IsExchangeChest(itemId))
		{
			category = 25;
		}
		else if(MystryChest.instance().IsMystryChest(itemId))
		{
			category = (int)Category.Item_MysticalChest;
		}
		else if(MystryChest.instance().IsLevelChest(itemId))
		{
			category = (int)Category.Item_LevelChest;
		}
		else
		{
			category = _Global.INT32(item["category"]);
		}
		InventoryInfo targetInfo = null;
		List<InventoryInfo> category_List = GetList((KBN.MyItems.Category)category);
		for (int j = 0; j < category_List.Count; ++j) {
			if ((category_List [j] as InventoryInfo).id == itemId) {
				targetInfo = category_List [j] as InventoryInfo;
				targetInfo.mayDropGear = mayDropGear;
				break;
			}
		}
	}

	public override void AddItem(int itemId)
	{
		AddItem(itemId,1);
	}
	
	public override void AddItem(int itemId,int quant)
	{
		// quant is added without any clamping. subtractItem is the path that clamps at zero.
		int count = priv_getItemCount(itemId);
		int newCount = count + quant;
		
		priv_setItemCount(itemId,newCount);
	}

	/// <summary>
	/// 向carmot战报中添加carmot战利品
	/// </summary>
	public override void AddCarmotLootItem(int marchId)
	{
		P2StParamFunc func = delegate(HashObject result)
		{

			if (_Global.GetBoolean(result["ok"]))
			{
				// Each "data" entry carries "itemType" and "itemCount" and is added to the
				// inventory. Null entries are skipped.
				if (result["data"] == null)
					return;
				string[] itemIdsArray = _Global.GetObjectKeys(result["data"]);
				int itemId = 0;
				int count = 0;
				for (int i = 0; i < itemIdsArray.Length; i++)
				{
					HashObject item = result["data"][itemIdsArray[i]];
					if (item != null)
					{
						itemId = _Global.INT32(item["itemType"]);
						count = _Global.INT32(item["itemCount"]);
						AddItem(itemId, count);
					}
				}
			}
		};
		
		UnityNet.GetCarmotDropLoot(marchId, func, null);
	}

	public override int getItemCount(int itemId)
	{
		return priv_getItemCount(itemId);
	}
	
	int priv_getItemCount(int itemId)
	{
		// A missing seed entry reads as 0.
		return 
			( seed["items"]["i" + itemId] == null ) ? 0 :
				( _Global.INT32(seed["items"]["i" + itemId]) );
	}
	
	/// <summary>
	/// Creates the seed entry when it is missing. It then syncs the category list and sends
	/// "UpdateItem".
	/// </summary>
	void priv_setItemCount(int itemId,int count)
	{
		string itemStr = "i" + itemId.ToString();
		HashObject itemTemp = seed["items"][itemStr];
		if (itemTemp != null)
			itemTemp.Value = count;
		else
			seed["items"][itemStr] = new HashObject(count);

		priv_ChangeInventoryCount(itemId, count);
		
		MenuMgr.getInstance().sendNotification("UpdateItem");
	}
	
	int priv_getItemCategoryByItemId(int itemId)
	{
		return (int)GetItemCategoryByItemId(itemId);
	}
	
	List<InventoryInfo> priv_getCategoryArrayByItemId(int itemId)
	{
		int category = priv_getItemCategoryByItemId(itemId);
		// A negative category gives a fresh empty list, so changes made to it are not kept
		// anywhere.
		return ( category >= 0 ) ? GetList((Category)category) :
			new List<InventoryInfo>();
	}
	
	/// <summary>
	/// Finds the item in its category list, sets quant, and removes the entry when the count is 0.
	/// A non-zero count for an item not yet listed creates a new entry. A count of 0 for an
	/// unlisted item does nothing.
	/// </summary>
	void priv_ChangeInventoryCount(int itemId, int newCount)
	{
		List<InventoryInfo> tempList = priv_getCategoryArrayByItemId(itemId);
		for (int i = 0; i < tempList.Count; ++i) {
				InventoryInfo item = (tempList [i] as InventoryInfo);
				if (item.id == itemId) {
					item.quant = newCount;
					if (newCount == 0)
							tempList.RemoveAt (i);
					MenuMgr.getInstance ().sendNotification ("UpdateItem");
					return;
				}
		}
		if (newCount != 0) {
			int category = priv_getItemCategoryByItemId(itemId);
			if (category >= 0)
			{
				priv_PushNewItem(tempList, itemId, category, newCount);
			}
		}

	}
	
	/// <summary>
	/// The new entry is flagged isNewGet, registered with AddNewItem and inserted at the front.
	/// Only categories re-sorted by reSort move it from there.
	/// </summary>
	void priv_PushNewItem(List<InventoryInfo> list, int itemId, int category, int count)
	{
		InventoryInfo newItem = new InventoryInfo ();
		newItem.id = itemId;
		newItem.category = category;
		newItem.quant = count;
		newItem.description = generateItemDesc (itemId);

		newItem.useInList=priv_isItemCanUse(itemId,newItem.category);
		newItem.isNewGet = true;

		AddNewItem (newItem);

		list.Insert (0, newItem);

		reSort (category);

		MenuMgr.getInstance ().sendNotification ("UpdateItem");
	}

	/// <summary>
	/// Only categories 12 and 11 are re-sorted after an insert, through the treasure item and
	/// treasure chest lists. Other lists keep new items at the front.
	/// </summary>
	void reSort (int category)
	{
		switch(category)
		{
		case 12:

			treasureItemList.Sort (new Comparison<KBN.InventoryInfo> (SortItem_Basic));
			treasureItemList = ResortList(treasureItemList);
			break;
		case 11:

			treasureChestList.Sort(new Comparison<KBN.InventoryInfo>(SortItem_Basic));
			treasureChestList = ResortList(treasureChestList);
			break;
		}
	}
	
	public override void getInventoryData( Boo.Lang.ICallable callback)
	{
		P2StParamFunc func = delegate(HashObject result) {
			
			if (_Global.GetBoolean(result ["ok"])) 
			{
				// Replaces the whole seed inventory with the server's copy and then rebuilds every
				// list. The callback runs with no arguments, and only on success.
				seed["items"] = result["data"]["inventory"];
				this.InitItemList();
				if (callback != null)
					callback.Call (new object[0]);
			}
		};

		UnityNet.GetInventoryList (func, null);
	}

	override public bool NeedUpdate
	{
		// Reads and writes m_bNeedUpdate, which is declared in KBN.MyItems.
		get { return m_bNeedUpdate; }
		set { m_bNeedUpdate = value; }
	}
	

	public override void reqInventoryList()
	{
	}		

	public override void UseItemBonusTroop(int itemId)
	{
		if (itemId != 2501)
			return ;
		int cityId= GameMain.instance().getCurCityId();
		P2StParamFunc func = delegate(HashObject result)
		{
			// A reply without "ratio" counts as failure, and nothing changes. On success, the
			// first training entry's ratio is set when it is 0, or multiplied otherwise. For
			// example, 2 times 2 gives 4. The queue slot is then told the reply's ratio.
			if (result["ratio"] == null)
				return;
			subtractItem(itemId);
			Barracks.TrainInfo info = Barracks.instance().Queue.First();
			if (info != null)
			{
				if (info.ratio == 0)
					info.ratio = _Global.INT32(result["ratio"]);
				else
					info.ratio = info.ratio * _Global.INT32(result["ratio"]);
			}
			Barracks.instance().Queue.UpdateSlotRatio(info.id, _Global.INT32(result["ratio"]));

			string msg = Datas.getArString("DoubleTroopItem.Toaster");
			MenuMgr.getInstance().PushMessage(msg);
			MenuMgr.getInstance().sendNotification("use_radio");
		};
		UnityNet.UseBonusTroopItem(itemId,cityId, func, null); 
	}

	private void UnlockAllianceEmblem(int itemId) {
		
		// This repeats the range check from Use. On success, one item is subtracted.
		if (itemId < 6100 || itemId >= 6600)
			return;

		System.Action<HashObject> func = delegate(HashObject result) {
			if (_Global.GetBoolean(result["ok"]))
			{
				subtractItem(itemId);
			}	
		};
		KBN.UnityNet.reqUnlockAllianceEmblem(itemId, func, null);
	}

	public override void AddReportdDropItems(HashObject data)
	{
		// data is keyed by march. Drop items are read from each march's boxContent.dropItems.
		string[] marchIndex = _Global.GetObjectKeys(data);
		for (int i = 0; i < marchIndex.Length; ++i)
		{
			string marchIndexStr = marchIndex[i];
			int marchType = _Global.INT32(data[marchIndexStr]["marchType"]);
			if (marchType != 101)  //只有carmot战，获取战掉落
			{
				continue;
			}
			HashObject info = data[marchIndexStr]["boxContent"]["dropItems"];
			if (info != null)
			{
				string[] itemIds = _Global.GetObjectKeys(info);
				for (int j = 0; j < itemIds.Length; ++j)
				{
					// Replace strips every 'i' from the key. For example, "i3001" becomes 3001.
					int itemId = _Global.INT32(itemIds[j].Replace("i", string.Empty));
					int cnt = _Global.INT32(info[itemIds[j]]);
					AddItem(itemId, cnt);
				}
			}
		}
	}
	#endregion

	public override void SubtractGems(int cost)
	{
	}
}
