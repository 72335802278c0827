/*
 * Builds the list of requirements shown for training a troop, either a unit ("u") or a fort, and
 * works out a PVE level's total boss might. GetTrainAllReqs reads requirement and cost data from
 * GDS_Troop and calls each helper in a fixed order: player level, idle population, buildings,
 * techs, resources, items, consumed troops. Each helper turns matching data keys into Requirement
 * objects that pair a required value with what the player or current city owns, plus an ok flag.
 * The helpers that need labels read strings cached by init, so the object should come from
 * instance(), which calls init.
 */
using System;
using KBN;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class TroopMgr
{
	/// <summary>
	/// Not serialized; the restart callback registered in instance() clears it, so the next
	/// instance() call builds a fresh object and reloads the localized labels.
	/// </summary>
	[NonSerialized]
    private static TroopMgr singleton;
    
	public TroopMgr()
    {
    }
    
	/// <summary>
	/// Creates the object lazily, runs init, then registers a restart function that drops the
	/// reference. Each new creation registers another such function.
	/// </summary>
	public static TroopMgr instance()
    {
        if (singleton == null)
        {
            singleton = new TroopMgr();
            singleton.init();
            GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
            {
                singleton = null;
                return null;
            }));
        }	
        return singleton;
    }

    /// <summary>
    /// Caches localized labels used by every helper. An object made with the public constructor
    /// alone skips this, so these labels stay null.
    /// </summary>
    public virtual void init()
    {
        Population = Datas.getArString("Common.Population");
        LV = Datas.getArString("Common.Lv");
        YourLv = Datas.getArString("Common.YourLevel");
    }
    private string Population;
    private string LV;
    private string YourLv;

    /// <summary>
    /// Returns null when data is null, has no "r11" entry, or that entry is not above 0. For
    /// example, r11 = 10 and a title of 8 give required "&lt;LV&gt; 10", own "&lt;LV&gt; 8" and ok
    /// false. The seed's player title is read before data is checked, so the seed must hold it even
    /// when data is null.
    /// </summary>
    public virtual Requirement GetPlayerLvReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        int reqPlayerLevel = 0;
        Requirement reqLv = null;
        int playerLevel = _Global.INT32(seed["player"]["title"]);

        if(data != null && data["r11"] != null)
            reqPlayerLevel = _Global.INT32(data["r11"]);

        if(reqPlayerLevel > 0)
        {
            reqLv = new Requirement();
            reqLv.type = YourLv;
            reqLv.required = LV + " " + reqPlayerLevel;
            reqLv.own = LV + " " + playerLevel;
            reqLv.ok = (playerLevel >= reqPlayerLevel);
        }

        return reqLv;
    }

    public virtual Requirement GetCostPopulationReq(HashObject data)
    {
        int reqCostPopulation = 0;
        Requirement reqPop = null;
        // Idle population of the current city, truncated to int by the cast.
        int currentPopulation = (int)Resource.instance().populationIdle(GameMain.instance().getCurCityId());

        // The population cost is key "a5" of the cost data, so this expects cost data rather than
        // requirement data. Costs of 0 or less give null.
        if(data != null && data["a5"] != null)
        {
            reqCostPopulation = _Global.INT32(data["a5"]);
            if(reqCostPopulation > 0)
            {
                reqPop = new Requirement();
                reqPop.type = Population;
                reqPop.required = _Global.NumFormat(reqCostPopulation);
                reqPop.own = _Global.NumOnlyToMillion(currentPopulation);
                reqPop.ok = (currentPopulation >= reqCostPopulation);
            }
        }

        return reqPop;
    }

    /// <summary>
    /// Each key "r1_&lt;buildingType&gt;" with a positive value asks for that building type at that
    /// level, e.g. "r1_12" = 5. Results come out in key order from GetObjectKeys, and null data
    /// gives an empty list.
    /// </summary>
    public virtual Array GetBuildingReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        Array reqBuildingsList = new Array();
        Requirement reqBuilding = null;
        int reqLv = 0;
        int ownLv = 0;
        
		if(data != null)
        {
            Array fields = (Array)(System.Array)_Global.GetObjectKeys(data);
            string field = null;
            int reqBuildingType = 0;

            for(int i = 0; i < fields.length; i++)
            {
                field = _Global.GetString(fields[i]);

                if(field.StartsWith("r1_"))
                {
                    // Substring(3) strips the three-character "r1_" prefix, leaving the building
                    // type id.
                    reqBuildingType = _Global.INT32(field.Substring(3));
                    reqLv = _Global.INT32(data[field]);
                    
                    if(reqLv > 0)
                    {
                        // The highest level of that building type in the current city is what gets
                        // compared.
                        ownLv = Building.instance().getMaxLevelForType(reqBuildingType, GameMain.instance().getCurCityId());
						// Both lookups are indexed below without a null check. Their "level" and
						// "prestige" fields are only for display.
						HashObject reqPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(reqBuildingType, reqLv);	
						HashObject ownPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(reqBuildingType, ownLv);
						
                        reqBuilding = new Requirement();
                        reqBuilding.type = Datas.getArString("buildingName." + "b" + reqBuildingType);
						reqBuilding.reqPrestige =  _Global.INT32(reqPrestigeData["prestige"]);
						reqBuilding.ownPrestige =  _Global.INT32(ownPrestigeData["prestige"]);						
						reqBuilding.required = LV + " " +  _Global.INT32(reqPrestigeData["level"]);
						reqBuilding.own = LV + " " + _Global.INT32(ownPrestigeData["level"]);
                        // Pass or fail compares raw levels, not the prestige-converted ones shown
                        // in required and own.
                        reqBuilding.ok = (ownLv >= reqLv);
                        reqBuildingsList.Push(reqBuilding);

                    }
                }
            }
        }
        
		return reqBuildingsList;
    }

    /// <summary>
    /// Same key scan as GetBuildingReq, using prefix "r2_" with a tech type id. Levels come from
    /// Research and are shown without any prestige conversion.
    /// </summary>
    public virtual Array GetTechReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        Array reqTechList = new Array();
        Requirement reqTech = null;
        int reqLv = 0;
        int ownLv = 0;
		
        if(data != null)
        {
            Array fields = (Array)(System.Array)_Global.GetObjectKeys(data);
            string field = null;
            int reqTechType = 0;

            for(int i = 0; i < fields.length; i++)
            {
                field = _Global.GetString(fields[i]);

                if(field.StartsWith("r2_"))
                {
                    reqTechType = _Global.INT32(field.Substring(3));
                    reqLv = _Global.INT32(data[field]);

                    if(reqLv > 0)
                    {
						ownLv = Research.instance().getMaxLevelForType(reqTechType);
						reqTech = new Requirement();
                        reqTech.type = Datas.getArString("techName." + "t" + reqTechType);
						reqTech.required = LV + " " + reqLv;
						reqTech.own = LV + " " + ownLv;
                        reqTech.ok = (ownLv >= reqLv);
                        reqTechList.Push(reqTech);

                    }
                }
            }
        }
		
        return reqTechList;
    }
	
    /// <summary>
    /// Reads per-resource costs "a0" to "a7" from GDS_Troop cost data. It applies an optional
    /// training sale as a rounded-up fraction, then the tech reduction. A positive result is
    /// compared with the current city's stock.
    /// </summary>
    public virtual Array GetCostResReq(string troopType, int troopId)
    {
        HashObject costResDatas = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetCostData(troopType, troopId);
        HashObject seed = GameMain.instance().getSeed();

        Array reqResList = new Array();
        Requirement reqCostRes = null;
        long reqCost = 0;
        long cityOwn = 0;

        if(costResDatas != null)
        {      
            string field = null;
            int resType = 0;

            // Id 5 is the "a5" population cost already handled by GetCostPopulationReq.
            for(int resId = 0; resId< 8; resId++)
            {
				// 人口不这样消费
                if(resId == 5 || resId == 6)
                    continue;

				if(costResDatas["a" + resId] != null)
				{
					reqCost = _Global.INT64(costResDatas["a" + resId]);

					HashObject resSale = GameMain.instance().getResSaleForTrainTroop(troopType, troopId, resId);

					int remain = 0;
					
					if(resSale != null)
					{
						// The sale scales the cost by Numerator/Denominator and rounds any
						// remainder up. For example, 1001 × 3 / 4 gives 3003 / 4 = 750 remainder
						// 3, so the cost is 751. The product is taken in long before the modulo
						// and division.
						remain = (int)( (reqCost * _Global.INT32(resSale["Numerator"]))%_Global.INT32(resSale["Denominator"]) );
						reqCost = (reqCost * _Global.INT32(resSale["Numerator"]))/_Global.INT32(resSale["Denominator"]);

						//结果进位
						if(remain != 0)
							reqCost ++;
					}
					
					// The cost is divided by one plus the tech reduction. The cast to long
					// truncates the quotient, so with no reduction the cost is unchanged.
					reqCost = (long)(reqCost / (1 + Technology.instance().getReduceTrainTroopResConsume()));
					reqCost = _Global.CeilToInt(reqCost);
					
                    // Costs that end up at 0 are left out of the list.
                    if(reqCost > 0)
                    {                        
						cityOwn = (long)Resource.instance().getCountForType(resId, GameMain.instance().getCurCityId());
						reqCostRes = new Requirement();
                        reqCostRes.type = Datas.getArString("ResourceName." + "a" + resId);
						reqCostRes.typeId = resId;
                        reqCostRes.required = _Global.NumFormat(reqCost);
                        reqCostRes.own = _Global.NumOnlyToMillion(cityOwn);
                        reqCostRes.ok = (cityOwn >= reqCost);
						
                        // bSale marks entries whose cost was scaled by a sale.
                        if(resSale != null)
                            reqCostRes.bSale = true;
                        
						reqResList.Push(reqCostRes);

                    }
				}
            }
        }

        return reqResList;
    }

    /// <summary>
    /// Keys "r8_&lt;itemId&gt;" with a positive count require that many of the item from MyItems.
    /// The required count is shown as a plain number, while the owned count goes through
    /// NumOnlyToMillion.
    /// </summary>
    public virtual Array GetItemsReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        Array reqItemsList = new Array();
        Requirement reqItem = null;
        int itemType = 0;
        long reqItemCost = 0;
        long ownItemCount = 0;
        
		if(data != null)
        {
            Array fields = (Array)(System.Array)_Global.GetObjectKeys(data);
            string field = null;

            for(int i = 0; i < fields.length; i++)
            {
                field = _Global.GetString(fields[i]);

                if(field.StartsWith("r8_"))
                {
                    itemType = _Global.INT32(field.Substring(3));
                    reqItemCost = _Global.INT64(data[field]);

                    if(reqItemCost > 0)
                    {
						ownItemCount = MyItems.instance().countForItem(itemType);
						reqItem = new Requirement();
						reqItem.type = Datas.getArString("itemName.i" + itemType);
                        reqItem.required = reqItemCost.ToString();
						reqItem.own = _Global.NumOnlyToMillion(ownItemCount);
						reqItem.ok = (ownItemCount >= reqItemCost);
                        reqItemsList.Push(reqItem);
                    }
                }
            }
        }
    
		return reqItemsList;
    }

    /// <summary>
    /// Loads requirement data itself from troopType and troopId, and turns each
    /// "r20_&lt;troopId&gt;" key into a requirement to consume that many troops.
    /// </summary>
    public virtual Array GetTroopsReqs(string troopType, int troopId)
    {
        HashObject reqSubTroopsData = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetRequirementData(troopType, troopId);
        HashObject seed = GameMain.instance().getSeed();
        Array reqTroopsList = new Array();
        Requirement reqTroop = null;
        int reqTroopId = 0;
        long reqTroopCount = 0;
        long ownTroopCount = 0;

        if(reqSubTroopsData != null)
        {
            Array subTroopsfileds = (Array)(System.Array)_Global.GetObjectKeys(reqSubTroopsData);
            string subTroopFiled = null;
            
            for(int i = 0; i < subTroopsfileds.length; i++)
            {
                subTroopFiled = _Global.GetString(subTroopsfileds[i]);
                
				if(subTroopFiled.StartsWith("r20_"))
                {
                    // The prefix "r20_" is four characters long, hence Substring(4).
                    reqTroopId = _Global.INT32(subTroopFiled.Substring(4));
                    reqTroopCount = _Global.INT64(reqSubTroopsData[subTroopFiled]);
                    
					// The sale depends only on the troop being trained, so every key gets the same
					// lookup. Rounding matches GetCostResReq: 10 × 1 / 3 gives 3 remainder 1, so
					// the count is 4.
					HashObject troopSale = GameMain.instance().getTroopSaleForTrainTroop(troopType, troopId);
                    
					int remain = 0;
					if(troopSale != null)
					{
						remain = (int)( (reqTroopCount * _Global.INT32(troopSale["Numerator"]))%_Global.INT32(troopSale["Denominator"]) );
						reqTroopCount = (reqTroopCount * _Global.INT32(troopSale["Numerator"]))/_Global.INT32(troopSale["Denominator"]);

						if(remain != 0)
							reqTroopCount ++;
					}
					
                    if((reqTroopCount)  > 0)
                    {
						reqTroop = new Requirement();
						
						// Only "u" counts units in the current city's barracks. Any other type
						// counts wall forts and uses fort names.
						if(troopType == "u")
						{
							ownTroopCount = Barracks.instance().getUnitCountForType(reqTroopId, GameMain.instance().getCurCityId());
							reqTroop.type = Datas.getArString("unitName." + "u" + reqTroopId);					
						}
						else
						{
							ownTroopCount = Walls.instance().getUnitCountForType(reqTroopId);							
							reqTroop.type = Datas.getArString("fortName." + "f" + reqTroopId);						
						}
						
						reqTroop.required = reqTroopCount.ToString();
						reqTroop.own = _Global.NumOnlyToMillion(ownTroopCount);
						reqTroop.ok = (ownTroopCount >= reqTroopCount);
						
						if(troopSale != null)
							reqTroop.bSale = true;
						
						reqTroopsList.Push(reqTroop);
                    }
                }
            }
        }

        return reqTroopsList;
    }

    //获取一组兵团培养需求
    public virtual Array GetTrainAllReqs(string troopType, int troopId)
    {
		// data supplies player level, buildings, techs and items; cost supplies population.
		// GetCostResReq and GetTroopsReqs look up their own data from troopType and troopId.
		HashObject data = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetRequirementData(troopType, troopId);
		HashObject cost = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetCostData(troopType, troopId);		
        Array reqConds = new Array();
		
		Array reqBuildingList 	= null;
		Array reqTechList 		= null;
		Array reqCostResList 	= null;
		Array reqItemList		= null;
		Array reqTroopList		= null;

		//玩家等级
		Requirement reqPlayerLevel = GetPlayerLvReq(data);
		if(reqPlayerLevel != null) reqConds.Push(reqPlayerLevel);

		//消耗人口
		Requirement reqPop = GetCostPopulationReq(cost);
		if(reqPop != null) reqConds.Push(reqPop);
		
		//建筑物
		reqBuildingList = GetBuildingReq(data);
        // The helpers only push Requirement objects, and the as-cast with a null check skips
        // anything else.
        for (int j = 0; j < reqBuildingList.length; j++)
        {
            Requirement reqBuilding = reqBuildingList[j] as Requirement;
            if(reqBuilding != null) reqConds.Push(reqBuilding);
        }

		//科技
		reqTechList = GetTechReq(data);
        for (int j = 0; j < reqTechList.length; j++)
        {
            Requirement reqTech = reqTechList[j] as Requirement;
            if(reqTech != null) reqConds.Push(reqTech);
        }

		//消耗资源
		reqCostResList = GetCostResReq(troopType, troopId);
        for (int j = 0; j < reqCostResList.length; j++)
        {
            Requirement reqCostRes = reqCostResList[j] as Requirement;
            if(reqCostRes != null)reqConds.Push(reqCostRes);
        }

		//消耗道具
		reqItemList = GetItemsReq(data);
        for (int j = 0; j < reqItemList.length; j++)
        {
            Requirement reqItem = reqItemList[j] as Requirement;
            if(reqItem != null) reqConds.Push(reqItem);
        }

		//消耗兵团
		reqTroopList = GetTroopsReqs(troopType, troopId);
        for (int j = 0; j < reqTroopList.length; j++)
        {
            Requirement reqTroop = reqTroopList[j] as Requirement;
            if(reqTroop != null) reqConds.Push(reqTroop);
        }

        // The order in the list follows the call order above, which is the order the requirements
        // appear in.
        return reqConds;
    }

    /// <summary>
    /// Returns 0 when the level or its boss is missing. Otherwise boss.UINT is split on '*', and
    /// the i-th piece is the count of unit id i + 1. For example, "10*0*5" sums 10 × might(u1) + 5
    /// × might(u3).
    /// </summary>
    public virtual long GetLevelMight(int _levelID)
    {
        long mights = 0;
        KBN.DataTable.PveLevel lv = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveLevel>().GetItemById(_levelID);
        if (lv == null) return mights;
        
		KBN.DataTable.PveBoss boss = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveBoss>().GetItemById(lv.BOSS_ID);
        if (boss == null) return mights;
        
		String[] counts = boss.UINT.Split('*');
        int len = counts.Length;
        for (int i = 0; i < len; i++)
        {
            int might = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTroopMight("u", i + 1);
            long count = _Global.INT64(counts[i]);
            mights += might * count;
        }
        return mights;
		
    }
}
