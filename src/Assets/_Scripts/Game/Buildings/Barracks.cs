/*
 * Keeps the player's troop roster and training queue for the current city in step with the shared
 * seed data. One Barracks object, built on first use and dropped on game restart, builds TroopInfo
 * lists from the troop data table, reads and writes unit counts under the seed's units node, and
 * prices training by resources, idle population, required troops and items. Training, cancelling
 * and dismissing are sent to the server first, and only the success callback changes resources,
 * units, might and queue slots locally, after which the troop lists are rebuilt. The nested
 * QueueClass reads slots from the seed's training_queue, orders them by eta into a local list, and
 * its UpdateData ticks that list to detect finished batches.
 */
using KBN;
using System;


using UnityEngine;


using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Barracks implementation of BarracksBase; every troop-table lookup in it uses the "u" prefix, and
/// unit counts are stored per city under seed keys of the form "city{cityId}" then "unt{unitId}".
/// </summary>
[Serializable]
public class Barracks : BarracksBase
{
    /// <summary>
    /// Shared instance, excluded from serialization; instance() creates it and a registered restart
    /// callback sets it back to null.
    /// </summary>
    [NonSerialized]
    private static Barracks singleton;
    /// <summary>
    /// Set only by init; getUnitCountForType and every seed write below read it, so init must run
    /// before any unit count is read or changed.
    /// </summary>
    private HashObject seed;
    /// <summary>
    /// Every unit type with an id below 50 found in the troop table, rebuilt by InitTroopList.
    /// </summary>
    public Array troopList;
    /// <summary>
    /// The entries of troopList whose city flags allow the current city; these are the same
    /// TroopInfo objects, so count updates made through troopList show here too.
    /// </summary>
    public Array troopListInCurCity;
    public QueueClass Queue;

    public Barracks()
    {
        troopList = new Array();
        troopListInCurCity = new Array();
        Queue = new QueueClass();
    }

    /// <summary>
    /// Creates the instance lazily and also stores it as baseSingleton so callers using the base
    /// class reach the same object; the restart callback clears only this field, so the next call
    /// after a restart builds a fresh Barracks.
    /// </summary>
    public static Barracks instance()
    {
        if (singleton == null)
        {
            singleton = new Barracks();
            BarracksBase.baseSingleton = singleton;
            GameMain.instance().resgisterRestartFunc(new System.Func<object>(delegate () { singleton = null; return null; }));
        }
        return singleton;
    }

    public override void checkSlotForAnimation() => Queue.checkSlotForAnimation();

    /// <summary>
    /// The seed must be stored before InitTroopList, because building the list reads owned counts
    /// from it; the queue is then rebuilt from the seed's training slots.
    /// </summary>
    public override void init(HashObject sd)
    {
        seed = sd;
        InitTroopList();
        Queue.SynDataWithSeed();
    }

    /// <summary>
    /// Reuses the seed kept by init; both steps read the current city id, so rerunning them after a
    /// city switch refreshes the lists and the queue for the new city.
    /// </summary>
    public override void InitAfterChangeCity()
    {
        InitTroopList();
        Queue.SynDataWithSeed();
    }


    public override bool isIncludedUnit(int _id)
    {
        return GameMain.GdsManager.GetGds<GDS_Troop>().IsTroop("u", _id);
    }


    /// <summary>
    /// Builds a new TroopInfo rather than returning the one held in troopList, fetching each stat
    /// one attribute at a time from the troop table; needCityOrder and appearTab are left unset
    /// here.
    /// </summary>
    public override TroopInfo GetTroopInfo(int typeId)
    {
        GameMain gameMain = GameMain.instance();
        Utility utility = Utility.instance();
        int curCityId = gameMain.getCurCityId();

        TroopInfo troopInfo = new Barracks.TroopInfo();
        troopInfo.typeId = typeId;

        Datas ds = Datas.instance();

        troopInfo.troopName = Datas.getArString("unitName." + "u" + typeId);
        troopInfo.troopTexturePath = "ui_" + typeId;
        troopInfo.description = Datas.getArString("unitDesc." + "u" + typeId);
        troopInfo.bLocked = false;
        troopInfo.owned = getUnitCountForType(troopInfo.typeId, curCityId);

        troopInfo.health = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.LIFE);
        troopInfo.attack = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.ATTACK);

        troopInfo.speed = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.SPEED);
        troopInfo.load = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.LOAD);
        troopInfo.actType = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.Type);

        // Any nonzero TRAINABLE value counts as trainable.
        troopInfo.trainable = (0 != GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.TRAINABLE) ? true : false);
        troopInfo.level = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.TIER);
        troopInfo.lifeRate = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.LIFE_RATE);
        troopInfo.attackRate = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.ATTACK_RATE);
        troopInfo.upkeep = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.UPKEEP);
        troopInfo.might = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", troopInfo.typeId, (int)TroopFieldName.MIGHT);

        return troopInfo;
    }

    /// <summary>
    /// Lighter variant of GetTroopInfo: only name, texture, description and the caller's count are
    /// filled in, and all stats stay at their defaults.
    /// </summary>
    public override TroopInfo creatTroopInfo(int typeId, int num)
    {
        GameMain gameMain = GameMain.instance();
        Utility utility = Utility.instance();
        int curCityId = GameMain.instance().getCurCityId();

        TroopInfo troopInfo = new Barracks.TroopInfo();
        troopInfo.typeId = typeId;

        Datas ds = Datas.instance();

        troopInfo.troopName = Datas.getArString("unitName." + "u" + typeId);
        troopInfo.troopTexturePath = "ui_" + typeId;
        troopInfo.description = Datas.getArString("unitDesc." + "u" + typeId);

        troopInfo.owned = num;

        return troopInfo;
    }

    /// <summary>
    /// Returns the live array, not a copy; InitTroopList assigns a new array to troopList, so a
    /// reference taken before a rebuild goes stale.
    /// </summary>
    public override Array GetTroopList()
    {
        return troopList;
    }

    /// <summary>
    /// Returns the live array; InitTroopList clears and refills this same array in place.
    /// </summary>
    public override Array GetTroopListInCurCity()
    {
        return troopListInCurCity;
    }

    protected override void InitTroopList()
    {
        // The old troopList array is cleared before being replaced, so any caller still holding it
        // sees an empty list.
        troopList.Clear();
        troopListInCurCity.Clear();

        troopList = GetUnitsList();
        int cityOrder = GameMain.instance().getCurCityOrder();
        for (int i = 0; i < troopList.length; i++)
        {
            TroopInfo troop = troopList[i] as TroopInfo;
            // Units with no city flags, or no flag for this city order, are kept in troopList but
            // left out of the current-city list.
            if (!CanTrainInThisCity(troop.needCityOrder, cityOrder))
            {
                continue;
            }
            troopListInCurCity.Push(troop);
        }
    }

    public override Array GetTroopListWithOutZero()
    { 
        return GetTroopListWithOutZero(0);       
    }

    //从部队列表中返回非零部队列表
    public override Array GetTroopListWithOutZero(long load)
    {
       	// Counts are refreshed from the seed first so the owned > 0 filter uses current numbers.
       	UpadateAllTroop();
        Array res = new Array();  

        for (int i = 0; i < troopList.length; i++)
        {
            TroopInfo troop = troopList[i] as TroopInfo;
            if (troop != null && troop.owned > 0)
                res.Push(troop);
        }

        // With no load target the list keeps troopList order and selectNum values are left as they
        // were.
        if (load <= 0)
            return res;

        // Sorts by per-unit load, highest first, so the greedy pass below fills the target with
        // the fewest, strongest carriers.
        res.Sort((comparea, compareb) => {
            long va = (comparea as TroopInfo).load;
            long vb = (compareb as TroopInfo).load;

            return (int)(vb - va);
        });

        // Greedy fill: with load 1000, A carrying 50 with 10 owned and B carrying 20 with 100
        // owned, A takes all 10 leaving 500, then B gets 25 and the loop stops; units after the
        // break keep their earlier selectNum. A unit with load 0 always takes the first branch, so
        // it never reaches the division.
        foreach (TroopInfo troopItem in res)
        {
            if (load > troopItem.load * troopItem.owned)
            {
                troopItem.selectNum = troopItem.owned;

                load = load - troopItem.load * troopItem.owned;
            }
            else
            {
                // Ceiling division, so the chosen units carry at least the remaining load:
                // remaining 510 at 20 per unit gives (510 + 19) / 20 = 26.
                troopItem.selectNum = (load + troopItem.load - 1) / troopItem.load;
                break;
            }
        }

        // Restores ascending typeId order for display once the selection is done.
        res.Sort((comparea, compareb) => {
            int va = (comparea as TroopInfo).typeId;
            int vb = (compareb as TroopInfo).typeId;

            return va - vb;
        });
                
        return res;
    }

    /// <summary>
    /// Refreshes only the first entry with this type id, using the given city's count, and lowers
    /// selectNum so it never exceeds what is now owned.
    /// </summary>
    public override void UpadateTroopList(int troopId, int cityId)
    {
        for (int i = 0; i < troopList.length; i++)
        {
            TroopInfo troop = troopList[i] as TroopInfo;
            if (troop.typeId == troopId)
            {
                troop.owned = getUnitCountForType(troopId, cityId);

                if (troop.selectNum > troop.owned)
                {
                    troop.selectNum = troop.owned;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Refreshes every entry against the current city, then notifies menus listening for
    /// "BarrackUnitsCntUp".
    /// </summary>
    public override void UpadateAllTroop()
    {
        int cityId = GameMain.instance().getCurCityId();

        for (int i = 0; i < troopList.length; i++)
        {
            TroopInfo troop = troopList[i] as TroopInfo;

            troop.owned = getUnitCountForType(troop.typeId, cityId);
            if (troop.selectNum > troop.owned)
            {
                troop.selectNum = troop.owned;
            }
        }

        MenuMgr.getInstance().sendNotification("BarrackUnitsCntUp", null);
    }

    /// <summary>
    /// Sends city, unit and count to the server; local state changes only inside the success
    /// callback.
    /// </summary>
    public override void dismissDo(int unitId, int barracks_dismiss_ipt)
    {
        int cityId = GameMain.instance().getCurCityId();

        Array p = new Array();
        p.Add(cityId);
        p.Add(unitId);
        p.Add(barracks_dismiss_ipt);

        UnityNet.reqDismissUnits(p, new NetCallback(result =>
        {
            addUnitsToSeed(unitId, barracks_dismiss_ipt * (-1), cityId);
            // Lowers the player's might by per-unit might times the number dismissed: might 10000,
            // unit might 4 and 50 dismissed gives 9800.
            seed["player"]["might"].Value = _Global.INT64(seed["player"]["might"]) - GameMain.GdsManager.GetGds<GDS_Troop>().GetTroopMight("u", unitId) * barracks_dismiss_ipt;

            UpadateTroopList(unitId, cityId);
            MenuMgr.getInstance().OnDismiss();
            InitTroopList();
        }),
            null
        );
    }

    /// <summary>
    /// Duration formula: ceil(baseTime × quant / (barracksLevels × (1 + bonuses))), at least 1. A
    /// quantity of 0 costs 0 time, and a city with no barracks returns 1.
    /// </summary>
    public override float trainTime(int unitId, int quant)
    {
        if (quant == 0)
        {
            return 0;
        }

        int cityId = GameMain.instance().getCurCityId();
        Building building = Building.instance();
        int baseTime = GameMain.GdsManager.GetGds<GDS_Troop>().GetTrainBaseTime("u", unitId);
        int totalBase = baseTime * quant;

        int strucBonus = 0;
        float barracksLevels = 0;
        Array barracks = building.getAllOfType(BuildingType.BARRACKS, cityId);
        // Each barracks counts as (level + 9) / 10: two barracks at levels 3 and 5 give (8 + 2 ×
        // 9) / 10 = 2.6.
        barracksLevels = (1.0f * (building.getLevelsSumForType(BuildingType.BARRACKS, cityId) + building.getCountForType(BuildingType.BARRACKS, cityId) * 9) / 10);
        if (barracksLevels == 0)
        {
            return 1;
        }

        // The unit id picks which building type's highest level feeds the structure bonus; each
        // level of that building adds 0.1 to the bonus sum.
        if (7 == unitId || 8 == unitId)
        {
            strucBonus += building.getMaxLevelForType(17, cityId);
        }
        else if (9 == unitId || 10 == unitId || 11 == unitId || 12 == unitId)
        {
            strucBonus += building.getMaxLevelForType(BuildingType.WORKSHOP, cityId);
        }
        else
        { 
            strucBonus += building.getMaxLevelForType(BuildingType.BLACKSMITH, cityId);
        }
        // The unit's Type attribute picks which hero skill ratio applies; types other than 1 to 4
        // get no hero bonus.
        Int32 UnitTrainType = GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u", unitId, (int)TroopFieldName.Type);

        float typeBonus = 0;
        // Hero skill ratios are looked up by zero-based city index, one less than the city order.
        int cityIndex = GameMain.instance().getCurCityOrder() - 1;
        switch (UnitTrainType)
        {
            case 1:
                typeBonus = HeroManager.Instance().GetHeroSkillAffectedRatio(cityIndex, HeroSkillAffectedProperty.UPGRADE_GROUND_SPEED);
                break;
            case 2:
                typeBonus = HeroManager.Instance().GetHeroSkillAffectedRatio(cityIndex, HeroSkillAffectedProperty.UPGRADE_RANGE_SPEED);
                break;
            case 3:
                typeBonus = HeroManager.Instance().GetHeroSkillAffectedRatio(cityIndex, HeroSkillAffectedProperty.UPGRADE_FLYING_SPEED);
                break;
            case 4:
                typeBonus = HeroManager.Instance().GetHeroSkillAffectedRatio(cityIndex, HeroSkillAffectedProperty.UPGRADE_TANK_SPEED);
                break;

            default:
                break;
        }

        float seasonLeagueBonus = SeasonLeagueMgr.instance().GetTrainTroopBuff(KBN.GameMain.singleton.GetAllianceLeague());

        // Example: base 100 × 10 units = 1000, levels 2.6 and bonuses summing to 0.5 give 1000 /
        // (2.6 × 1.5) ≈ 256.4, rounded up to 257.
        return Mathf.Max(1, Mathf.Ceil(1.0f * totalBase / (barracksLevels * (1 + General.instance().combatBonus() + Research.instance().bonusForType(5) + Technology.instance().getCutDownTrainTroopTime() + strucBonus * 0.1f + typeBonus + seasonLeagueBonus))));
    }

    public override void trainTimeCalc(int quant, int unitid)
    {
        int ref_quant_max = trainMax(unitid);

        if (ref_quant_max < 0)
        {
            ref_quant_max = 0;
        }

        if (quant == 0)
        {            
        }
        else if (quant > ref_quant_max)
        {
            quant = ref_quant_max;            
        }
        else if (quant < 0)
        {
            quant = 0;            
        }
    }

    /// <summary>
    /// Builds two parallel lists, the per-unit cost (res) and what the city has (own), for
    /// resources, idle population, prerequisite troops and items; the answer is the smallest
    /// floor(own / cost) over entries with nonzero cost. A unit with no cost data yields 0.
    /// </summary>
    public override int trainMax(int unitid)
    {
        Resource resource = Resource.instance();

        Array res = new Array();
        Array own = new Array();
        long result = long.MaxValue;

        HashObject hash = GameMain.GdsManager.GetGds<GDS_Troop>().GetTrainCostData("u", unitid);
        if (hash == null)
        {
            return 0;
        }

        double costTemp = 0;
        int remainder = 0;
        int type;
        HashObject sale = null;
        // Resource types 0 to 7 are priced here except 5 and 6; type 5 is appended after the loop
        // and compared with idle population.
        for (type = 0; type <= 7; type++)
        {
            if (type == 5 || type == 6)
            {
                continue;
            }

            sale = GameMain.instance().getResSaleForTrainTroop("u", unitid, type);

            costTemp = _Global.INT64(_Global.CeilToInt((float)_Global.INT64(hash["a" + type])));

            // A sale, when present, scales the cost by Numerator / Denominator and adds 1 when
            // that leaves a remainder: 100 at 3/4 gives 75 with remainder 0.
            if (sale != null)
            {
                remainder = (int)(costTemp * _Global.INT32(sale["Numerator"]) % _Global.INT32(sale["Denominator"]));
                costTemp = costTemp * _Global.INT32(sale["Numerator"]) / _Global.INT32(sale["Denominator"]);
                if (remainder != 0)
                    costTemp += 1;
            }

            // Then divides by 1 plus the technology reduction and rounds up: 75 / 1.25 = 60.
            costTemp /= 1 + Technology.instance().getReduceTrainTroopResConsume();
            costTemp = _Global.CeilToInt((float)costTemp);

            res.push(costTemp);
            // The owned amount comes from the current city's resources in the seed.
            own.push(resource.getCountForTypeInSeed(type, GameMain.instance().getCurCityId()));   //当前城市资源
        }

        // The population requirement is matched against idle population, not total population.
        res.push(hash["a" + 5].Value); //总的空闲人口量
        own.push(resource.populationIdle(GameMain.instance().getCurCityId()));

        HashObject trainTroopSale = null;
        int troopReqCost;
        int troopReqOwn;
        // Prerequisite troops are consumed by training; each per-unit count is discounted by the
        // troop sale and rounded up, matching subtractTroopsForTrain.
        GDS_Troop.ResourceRequire troopRequireInfo = GameMain.GdsManager.GetGds<GDS_Troop>().GetResourceRequeire("u", unitid);
        for (type = 0; type < troopRequireInfo.troopRequire.Count; ++type)
        {
            GDS_Troop.ResourceRequire.TroopRequire temp = troopRequireInfo.troopRequire[type];

            troopReqCost = temp.troopCnt;
            troopReqOwn = (int)Barracks.instance().getUnitCountForType(temp.troopId, GameMain.instance().getCurCityId());

            trainTroopSale = GameMain.instance().getTroopSaleForTrainTroop("u", unitid);
            if (trainTroopSale != null)
            {
                remainder = troopReqCost * _Global.INT32(trainTroopSale["Numerator"]) % _Global.INT32(trainTroopSale["Denominator"]);
                // Integer division drops the fraction and the remainder check adds it back: 3 at
                // 1/2 gives 1, remainder 1, so 2.
                troopReqCost = _Global.CeilToInt((float)(troopReqCost * _Global.INT32(trainTroopSale["Numerator"]) / _Global.INT32(trainTroopSale["Denominator"])));

                if (remainder != 0)
                    troopReqCost += 1;
            }

            res.push(troopReqCost);
            own.push(troopReqOwn);

            _Global.Log("*** Resource.TroopRequire " + type + ": " + troopReqOwn);
        }

        //Item Require
        int itemReqCost;
        int itemReqOwn;

        // Item prerequisites are compared at their full count with no discount, against the
        // player's inventory.
        for (type = 0; type != troopRequireInfo.itemRequire.Count; ++type)
        {
            GDS_Troop.ResourceRequire.ItemRequire temp = troopRequireInfo.itemRequire[type];

            itemReqCost = temp.itemCnt;
            itemReqOwn = (int)MyItems.singleton.countForItem(temp.itemId);

            res.push(itemReqCost);
            own.push(itemReqOwn);

            _Global.Log("*** ResourceRequire.ItemRequire " + type + ": " + itemReqOwn);
        }

        // Example: costs 60 and 40 against 600 and 100 owned allow 10 and 2 units, so the result
        // is 2.
        long canTrainCount = 0;
        long ownTemp = 0;
        for (int i = 0; i < res.length; i++)
        {
            canTrainCount = _Global.INT64(res[i]);
            ownTemp = _Global.INT64(own[i]);

            // An entry with zero cost is skipped, so a resource the unit does not need neither
            // limits the result nor causes a division by zero.
            if (canTrainCount == 0) continue;

            // Any needed entry with nothing owned makes the whole answer 0 at once.
            if (ownTemp <= 0)
            {
                _Global.Log("*** ownTemp[" + i + "] : " + ownTemp);

                return 0;
            }
            else
            {
                _Global.Log("*** ownTemp[" + i + "] : " + ownTemp);
                long num = (long)Mathf.Floor(1.0f * ownTemp / canTrainCount);
                result = (long)Mathf.Min(result, num);//min可以用来抽梯兵种最大的训练量
            }
        }

        return (int)Mathf.Floor((float)(result));
    }

    /// <summary>
    /// Checks for a free, affordable queue slot before sending city, unit, count, item and slot id;
    /// resources, troops, items and the queue are changed locally only after the server confirms.
    /// </summary>
    public override void trainUnit(int unitTypeId, int num, int itemId, ICallable okCallback)
    {
        int curCityId = GameMain.instance().getCurCityId();
        int buildTime = (int)trainTime(unitTypeId, num);

        Array arrayParams = new Array();
        arrayParams.Add(curCityId);
        arrayParams.Add(unitTypeId);
        arrayParams.Add(num);
        arrayParams.Add(itemId);

        HashObject hash = GameMain.GdsManager.GetGds<GDS_Troop>().GetTrainCostData("u", unitTypeId);
        int i;

        if (!Queue.available())
        {
            ErrorMgr.instance().PushError("", Datas.getArString("Error.NoTrainSlot"));
            return;
        }

        // The first empty slot's id is sent, and available() above has already confirmed that one
        // exists.
        arrayParams.Add(Queue.nextEmpty()["id"].Value);

        if (itemId == 36)
        { 
            buildTime = _Global.INT32(buildTime * 0.7f);
        }

        // Success path order: deduct costs, write the new slot, consume the item, apply the
        // server's seed update, rebuild the queue, run the caller's callback, then rebuild the
        // troop lists.
        UnityNet.reqTrainUnit(arrayParams, new NetCallback(resultObj =>
        {
            HashObject result = resultObj as HashObject;

            // Deducts the table costs for types 0 to 5 times the number trained, taken straight
            // from a0 to a5 with no sale or technology reduction applied.
            for (i = 0; i <= 5; i++)
                Resource.instance().addToSeed(i, (long)(_Global.INT32(hash["a" + i].Value) * num * -1), curCityId);

            subtractTroopsForTrain(unitTypeId, num);


            double timeStart = _Global.parseTime(result["initTS"]);
            // The slot's end time is the server start time plus the seconds it reports as needed.
            double timeEnd = timeStart + _Global.INT64(result["timeNeeded"]);
            int inc = GetTechGetIncreaseNumOfBarracks();

            // techNumRadio is stored with the slot so ParseQueue can later turn it into a ratio
            // multiplier.
            Hashtable data1 = new Hashtable() { { "eta", timeEnd }, { "needed", result["timeNeeded"].Value }, { "progress", 0 }, { "quant", num }, { "status", result["status"].Value }, { "ticker", result["initTS"].Value }, { "type", unitTypeId }, { "canCancel", result["canCancel"].Value }, { "ratio", 0 }, { "techNumRadio", inc } };
            int trainingId = _Global.INT32(result["trainingId"]);

            int queueEmptyId = _Global.INT32(Queue.nextEmpty()["id"]);
            // The slot is written under the server's trainingId in the current city's queue.
            Queue.updateSlot(trainingId, data1);

            if (itemId == 36)
                seed["items"]["i36"].Value = _Global.INT32(seed["items"]["i36"]) - 1;

            if (result["updateSeed"] != null)
                UpdateSeed.instance().update_seed(result["updateSeed"]);

            // Rebuilds the local queue so the new batch appears in order before the callback and
            // the UI run.
            Queue.SynDataWithSeed();
            if (okCallback != null)
                okCallback.Call(new object[0]);

            SoundMgr.instance().PlayEffect("start_train", "Audio/");
            InitTroopList();
        }),
            null
        );
    }

    /// <summary>
    /// A technology value of 1 is treated as no increase; the result is stored per slot and scaled
    /// by 0.0001 in ParseQueue, so 500 becomes a factor of 1.05.
    /// </summary>
    public override int GetTechGetIncreaseNumOfBarracks()
    {
        int inc = Technology.instance().getIncreaseNumOfBarracks();
        if (inc == 1)
        {
            inc = 0;
        }

        return inc;
    }

    /// <summary>
    /// Sends the cancel request with the slot's timing values as strings; on success it refunds
    /// half the resource cost, returns prerequisite troops at the configured rate, applies the
    /// server's seed and inventory updates, and then stops the slot.
    /// </summary>
    public override void removeTraining(int trainingId, int cityId, int typetrn, int amount, long trnETA, long trnTmp, long trnNeeded, ICallable okCallBack)
    {
        Array a = new Array();
        a.Add("CANCEL_TRAINING");
        a.Add(cityId);
        a.Add(typetrn);
        a.Add(amount);
        a.Add("" + trnETA);
        a.Add("" + trnTmp);
        a.Add("" + trnNeeded);
        a.Add(trainingId);

        UnityNet.reqRemoveTraining(a, new NetCallback(resultObj =>
        {
            HashObject result = resultObj as HashObject;

            // Refunds half of the table cost for resource types 0 to 4 times the amount: a cost of
            // 100 for 10 units returns 500.
            for (int i = 0; i <= 4; i++)
                Resource.instance()
                    .addToSeed(
                        i, GameMain.GdsManager.GetGds<GDS_Troop>().GetTrainCostResource("u", typetrn, i) * amount / 2, cityId);

            refundTroopsFromCancelTrain(typetrn, amount);

            UpdateSeed.instance().update_seed(result["updateSeed"]);

            HashObject syncObj = (HashObject)result["updateInventory"];
            if(syncObj != null)
                UpdateSeed.instance().update_inventory(syncObj);

            // Stopping the slot after the seed update shifts later slots' times forward and drops
            // the batch from the local queue.
            Queue.stopSlotId(trainingId, cityId);

            if (okCallBack != null)
            {
                okCallBack.Call(new object[0]);
            }

            InitTroopList();
        }),
            null
        );
    }

    /// <summary>
    /// Reads the count for one unit type in one city: city 12, unit 5 reads units.city12.unt5, and
    /// a missing entry gives 0.
    /// </summary>
    public override long getUnitCountForType(int unitId, int cityId)
    {
        HashObject tmp = (HashObject)seed["units"]["city" + cityId]["unt" + unitId];
        return (tmp != null && !tmp.Equals(string.Empty)) ? _Global.INT64(tmp) : 0;
    }

    /// <summary>
    /// Adds a signed amount (dismissDo passes a negative one) and refreshes the matching troopList
    /// entry using this city's count, even when it is not the current city.
    /// </summary>
    public override void addUnitsToSeed(int unitId, int amount, int cityId)
    {
        seed["units"]["city" + cityId]["unt" + unitId].Value = getUnitCountForType(unitId, cityId) + amount;

        UpadateTroopList(unitId, cityId);
    }

    /// <summary>
    /// Each call lets the queue check for finished batches.
    /// </summary>
    public override void Update()
    {
        Queue.UpdateData();
    }

    /// <summary>
    /// Same as the three-argument form, but always for the current city.
    /// </summary>
    public override void addUnitsToSeed(int unitTypeId, int troopCount)
    {
        int cityId = GameMain.instance().getCurCityId();
        
        seed["units"]["city" + cityId]["unt" + unitTypeId].Value = instance().getUnitCountForType(unitTypeId, cityId) + troopCount;

        UpadateTroopList(unitTypeId, cityId);
    }
    /// <summary>
    /// A count of zero or less leaves the seed untouched.
    /// </summary>
    public override void subtractUnitsToSeed(int troopId, int troopCount)
    {
        if (troopCount <= 0)
            return;
        int cityId = GameMain.instance().getCurCityId();

        seed["units"]["city" + cityId]["unt" + troopId].Value = instance().getUnitCountForType(troopId, cityId) - troopCount;

        UpadateTroopList(troopId, cityId);
    }

    /// <summary>
    /// Removes prerequisite troops and items after a successful train: each troop count is
    /// discounted and rounded up as in trainMax, then multiplied by the batch size, so 3 per unit
    /// at 1/2 becomes 2 and training 10 removes 20. Items are removed at their full count times the
    /// batch size.
    /// </summary>
    public override void subtractTroopsForTrain(int troopId, int trainNum)
    { 
        GDS_Troop.ResourceRequire resCfg = GameMain.GdsManager.GetGds<GDS_Troop>().GetResourceRequeire("u", troopId);

        int costTemp;
        costTemp = 0;
        int temp = 0;

        HashObject trainTroopSale = GameMain.instance().getTroopSaleForTrainTroop("u", troopId);

        for (int type = 0; type != resCfg.troopRequire.Count; ++type)
        {
            GDS_Troop.ResourceRequire.TroopRequire item = resCfg.troopRequire[type];
            costTemp = item.troopCnt;


            if (trainTroopSale != null)
            {
                temp = costTemp * _Global.INT32(trainTroopSale["Numerator"]) % _Global.INT32(trainTroopSale["Denominator"]);
                costTemp = costTemp * _Global.INT32(trainTroopSale["Numerator"]) / _Global.INT32(trainTroopSale["Denominator"]);

                if (temp != 0)
                    costTemp += 1;
            }

            if (costTemp > 0)
                subtractUnitsToSeed(item.troopId, costTemp * trainNum);
        }

        for (int type = 0; type != resCfg.itemRequire.Count; ++type)
        {
            GDS_Troop.ResourceRequire.ItemRequire item = resCfg.itemRequire[type];
            MyItems.singleton.AddItem(item.itemId, -(item.itemCnt * trainNum));
        }
    }

    /// <summary>
    /// Returns prerequisite troops at the configured refund rate, using the undiscounted per-unit
    /// count; integer math truncates, so 2 per unit, 10 units and rate 1/2 give 10. No refund is
    /// made when the denominator is 0 or the rate is above 1.
    /// </summary>
    public override void refundTroopsFromCancelTrain(int troopId, int trainNum)
    {
        GDS_Troop.ResourceRequire resCfg = GameMain.GdsManager.GetGds<GDS_Troop>().GetResourceRequeire("u", troopId);
  
        HashObject trainTroopSale = null;

        int costTemp;
        costTemp = 0;

        int refundRateNumerator = GameMain.instance().getTrainRefundTroopRate_Numerator();
        int refundRateDenominator = GameMain.instance().getTrainRefundTroopRate_Denominator();
        if (refundRateDenominator == 0 || refundRateNumerator > refundRateDenominator)
            return;

        for (int type = 0; type != resCfg.troopRequire.Count; ++type)
        {
            GDS_Troop.ResourceRequire.TroopRequire item = resCfg.troopRequire[type];
            costTemp = item.troopCnt;

            int refundCount = costTemp * trainNum * refundRateNumerator / refundRateDenominator;
                
            if (refundCount > 0)
                addUnitsToSeed(item.troopId, refundCount);
        }
    }

    /// <summary>
    /// needCityOrder is a row of flags indexed by city order minus one: "0110" allows city order 2
    /// and 3; an order outside the string, or a null or blank string, is never allowed.
    /// </summary>
    public override bool CanTrainInThisCity(string needCityOrder, int cityOrder)
    {
        if (needCityOrder != null && needCityOrder.Trim() != string.Empty)
        {
            int index = cityOrder - 1;
            if (index < needCityOrder.Length && index >= 0)
            {
                return needCityOrder.Substring(index, 1) == "1";
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a TroopInfo for every troop row in the table, reading stats straight from the row
    /// fields; order follows the dictionary's key enumeration, not typeId.
    /// </summary>
    private Array GetUnitsList()
    {
        Array res = new Array();

        var dict = GameMain.GdsManager.GetGds<GDS_Troop>().GetItemDictionary() as Dictionary<string, KBN.DataTable.IDataItem>;
        foreach (string strId in dict.Keys)
        { 
            var item = dict[strId] as KBN.DataTable.Troop;
            if (item == null)
                continue;

            int id = _Global.INT32(strId);
            // Ids 50 and above are left out of the barracks list.
            if (id >= 50)
                continue;

            var troopInfo = new TroopInfo();
            troopInfo.typeId = id;
            troopInfo.needCityOrder = _Global.GetString(item.CITY);
            troopInfo.troopName = Datas.getArString("unitName." + "u" + troopInfo.typeId);
            troopInfo.troopTexturePath = "ui_" + troopInfo.typeId;
            troopInfo.description = Datas.getArString("unitDesc." + "u" + troopInfo.typeId);
            troopInfo.bLocked = false;
            troopInfo.owned = instance().getUnitCountForType(troopInfo.typeId, GameMain.instance().getCurCityId());
            troopInfo.appearTab = _Global.INT32(item.TAP);
            troopInfo.health = _Global.INT32(item.LIFE);
            troopInfo.attack = _Global.INT32(item.ATTACK);

            troopInfo.speed = _Global.INT32(item.SPEED);
            troopInfo.load = _Global.INT32(item.LOAD);
            troopInfo.actType = _Global.INT32(item.Type);
                        
            troopInfo.level = _Global.INT32(item.TIER);
            troopInfo.lifeRate = _Global.INT32(item.LIFE_RATE);
            troopInfo.attackRate = _Global.INT32(item.ATTACK_RATE);
            troopInfo.upkeep = _Global.INT32(item.UPKEEP);
            troopInfo.might = _Global.INT32(item.MIGHT);

            var canTrain = _Global.INT32(item.TRAINABLE);
            troopInfo.trainable = (0 == canTrain ? false : true);

            res.Push(troopInfo);
        }

        return res;
    }

    /// <summary>
    /// Adapts a lambda to the ICallable form the network calls expect, passing only the first
    /// argument, or null when there is none.
    /// </summary>
    private class NetCallback : ICallable
    {
        private readonly System.Action<object> action;

        public NetCallback(System.Action<object> action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action(args != null && args.Length > 0 ? args[0] : null);
            return null;
        }
    }

    /// <summary>
    /// Queue entry for one training batch, filled by ParseQueue from a seed slot.
    /// </summary>
    [Serializable]
    public class TrainInfo : QueueItem
    {
        public int quant;
        public int owned;
        public string description;

        /// <summary>
        /// Overwritten by ParseQueue from the slot's canCancel value, where only 1 means true.
        /// </summary>
        public bool canCancel = true;

        public float ratio;

        public override void Init()
        {
            classType = QueueType.Train;
        }
    }
    /// <summary>
    /// Slot data lives in the seed under training_queue, keyed "c{cityId}" then "t{slotId}";
    /// m_trainQueue is a local view for the current city holding the active batch first, then
    /// queued batches by eta, and is rebuilt by SynDataWithSeed.
    /// </summary>
    [Serializable]
    public class QueueClass
    {
        private Array m_trainQueue;

        public QueueClass()
        {
            m_trainQueue = new Array();
        }

        /// <summary>
        /// Every slot object for the city, busy or empty.
        /// </summary>
        public virtual Array slots(int cityId)
        {
            return (Array)(System.Array)_Global.GetObjectValues(GameMain.instance().getSeed()["training_queue"]["c" + cityId]);
        }

        /// <summary>
        /// A slot whose eta is not in the future counts as empty; that covers finished batches and
        /// the zeroed slots that addSlot creates.
        /// </summary>
        public virtual Array emptySlots(int cityId)
        {
            Array keys = new Array();
            Array allSlots = slots(cityId);

            for (int i = 0; i < allSlots.length; i++)
                if (_Global.INT32((allSlots[i] as HashObject)["eta"]) <= GameMain.unixtime()) keys.Add(allSlots[i]);
            return keys;
        }

        public virtual Array GetTraiQueue()
        {
            return m_trainQueue;
        }

        /// <summary>
        /// needed is eta minus ticker; timeRemaining is eta minus now and goes negative once eta
        /// has passed.
        /// </summary>
        public virtual TrainInfo ParseQueue(HashObject slot, int cityId)
        {
            Datas ds = Datas.instance();

            TrainInfo trainInfo;
            trainInfo = new TrainInfo();
            trainInfo.id = _Global.INT32(slot["id"]);
            trainInfo.itemType = _Global.INT32(slot["type"]);
            trainInfo.itemName = Datas.getArString("unitName." + "u" + trainInfo.itemType);
            trainInfo.quant = _Global.INT32(slot["quant"]);
            trainInfo.cityId = cityId;
            trainInfo.endTime = (long)_Global.parseTime(slot["eta"]);
            trainInfo.startTime = (long)_Global.parseTime(slot["ticker"]);
            trainInfo.needed = trainInfo.endTime - trainInfo.startTime;
            trainInfo.timeRemaining = trainInfo.endTime - GameMain.unixtime();
            trainInfo.owned = (int)Barracks.instance().getUnitCountForType(trainInfo.itemType, cityId);
            trainInfo.description = Datas.getArString("unitDesc." + "u" + trainInfo.itemType);


            trainInfo.canCancel = (1 == _Global.INT32(slot["canCancel"]) ? true : false);

            float ratio = _Global.INT32(slot["ratio"]);
            float techNumRadio = _Global.INT32(slot["techNumRadio"]);
            // Combines the slot ratio with the technology increase: ratio 2 and techNumRadio 500
            // give 2 × 1.05 = 2.1, ratio 0 gives 1.05, and both zero give 0.
            if (ratio != 0 && techNumRadio != 0)
            {
                trainInfo.ratio = (float)(ratio * (techNumRadio * 0.0001f + 1));
            }
            else if (ratio == 0 && techNumRadio != 0)
            {
                trainInfo.ratio =
                        (float)(techNumRadio * 0.0001f + 1);
            }
            else if (ratio != 0 && techNumRadio == 0)
            {
                trainInfo.ratio = ratio;
            }
            else
                trainInfo.ratio = 0;

            trainInfo.classType = QueueType.Train;

            return trainInfo;
        }

        public virtual object activeSlots(int cityId)
        {
            return current(cityId);
        }

        //train order queue
        public virtual Array queuedSlots(int cityId)
        {
            // Slots still running other than the active one; with no active slot the result is
            // always empty.
            HashObject theCurrent = (HashObject)current(cityId);
            Array allSlots = slots(cityId);

            HashObject currentSlot = null;
            HashObject slot = null;
            Array queuedSlots = new Array();

            if (theCurrent == null)
            {
                return queuedSlots;
            }

            for (int i = 0; i < allSlots.length; i++)
            {
                slot = (HashObject)allSlots[i];

                if (object.Equals(slot["id"].Value, theCurrent["id"].Value))
                    continue;

                if (_Global.parseTime(slot["eta"]) <= GameMain.unixtime())
                    continue;

                queuedSlots.Add(slot);
            }

            return queuedSlots;
        }

        /// <summary>
        /// Swap sort by ascending eta on the fresh array from queuedSlots, so the seed itself is
        /// not reordered.
        /// </summary>
        public virtual Array queuedSlotsSorted(int cityId)
        {
            HashObject currentSlot = null;
            HashObject slot = null;

            Array sortedSlots = queuedSlots(cityId);

            int i;
            int j;
            for (i = 0; i < sortedSlots.length; i++)
            {
                for (j = i + 1; j < sortedSlots.length; j++)
                {
                    if (_Global.parseTime(((HashObject)sortedSlots[j])["eta"]) < _Global.parseTime(((HashObject)sortedSlots[i])["eta"]))
                    {
                        currentSlot = ((HashObject)sortedSlots[i]);
                        sortedSlots[i] = sortedSlots[j];
                        sortedSlots[j] = currentSlot;
                    }
                }
            }

            return sortedSlots;
        }

        public virtual object current(int cityId)
        {
            // Picks the slot with the smallest eta still in the future as the active one.
            double min = double.PositiveInfinity;
            HashObject v = null;

            Array allSlots = slots(cityId);
            HashObject slot = null;

            for (int i = 0; i < allSlots.length; i++)
            {
                slot = (HashObject)allSlots[i];

                double etaForItem = _Global.parseTime(slot["eta"]);
                if (etaForItem >= min || etaForItem <= GameMain.unixtime())
                    continue;

                min = etaForItem;
                v = slot;
            }

            // If it's in the table it must be active. Double check and make sure the ticker is current.
            if (v != null)
            {
                // A ticker in the future is pulled back to now while keeping the duration: ticker
                // now+30 and eta now+130 become now and now+100.
                if (_Global.parseTime(v["ticker"]) > GameMain.unixtime())
                {
                    Hashtable inTime = new Hashtable() { { "eta", _Global.parseTime(v["eta"]) - _Global.parseTime(v["ticker"]) + GameMain.unixtime() }, { "ticker", GameMain.unixtime() } };
                    updateSlotWithCityID(_Global.INT32(v["id"]), inTime, cityId);
                }

                // Returns the slot object from the seed, including any ticker correction just
                // written.
                return getSlot(_Global.INT32(v["id"]), cityId);
            }

            return null;
        }

        /// <summary>
        /// Earliest eta among queued slots, starting from the first one; null when nothing is
        /// queued.
        /// </summary>
        public virtual object next(int cityId)
        {
            double min = double.PositiveInfinity;
            object v = null;

            Array allSlots = queuedSlots(cityId);
            HashObject slot = null;

            if (allSlots.length > 0)
            {
                min = _Global.parseTime(((HashObject)allSlots[0])["eta"]);
                v = allSlots[0];
            }

            for (int i = 0; i < allSlots.length; i++)
            {
                slot = (HashObject)allSlots[i];

                double etaForItem = _Global.parseTime(slot["eta"]);
                if (etaForItem >= min || etaForItem <= GameMain.unixtime())
                    continue;
                min = _Global.parseTime(slot["eta"]);
                v = slot;
            }

            return v;
        }

        /// <summary>
        /// Returns the first empty slot of the current city; trainUnit calls it only after
        /// available() has returned true.
        /// </summary>
        public virtual HashObject nextEmpty()
        {
            Array tmp = emptySlots(GameMain.instance().getCurCityId());
            return (HashObject)(tmp[0]);
        }

        /// <summary>
        /// The number of barracks must exceed the busy slots, the active one counting as 1: three
        /// barracks with one active and one queued gives 3 &gt; 2, true.
        /// </summary>
        public virtual bool enoughCapacity()
        {
            int cityId = GameMain.instance().getCurCityId();

            int activeQueue = 0;
            if (activeSlots(cityId) != null)
            {
                activeQueue = 1;
            }
            return (Building.instance().getCountForType(BuildingType.BARRACKS, cityId) > activeQueue + queuedSlots(cityId).length);
        }

        /// <summary>
        /// True only when there is both capacity and at least one empty slot.
        /// </summary>
        public virtual bool available()
        {
            int cityId = GameMain.instance().getCurCityId();
            bool results = enoughCapacity();

            if (results)
            {
                if (emptySlots(cityId).length > 0)
                {
                    results = true;
                }
                else
                {
                    results = false;
                }
            }
            else
            {
                results = false;
            }
            return results;
        }

        public virtual void start(HashObject slot)
        {
            int cityId = GameMain.instance().getCurCityId();
            HashObject seed = GameMain.instance().getSeed();

            // Restarts the slot from now while keeping its full duration of eta minus ticker.
            double timeRemaining = _Global.parseTime(slot["eta"]) - _Global.parseTime(slot["ticker"]);

            seed["training_queue"]["c" + cityId]["t" + slot["id"].Value]["ticker"].Value = GameMain.unixtime();
            seed["training_queue"]["c" + cityId]["t" + slot["id"].Value]["eta"].Value = GameMain.unixtime() + timeRemaining;
        }

        /// <summary>
        /// Ends a slot and closes the gap it leaves: slots starting at or after its eta are shifted
        /// earlier by its full duration, or by its remaining time when it is the active entry at
        /// the head of the local queue. With the active slot ending at now+40, a queued slot from
        /// now+40 to now+100 becomes now to now+60.
        /// </summary>
        public virtual void stopSlotId(int slotId, int cityId)
        {
            HashObject seed = GameMain.instance().getSeed();

            long slotEta = (long)_Global.parseTime(seed["training_queue"]["c" + cityId]["t" + slotId]["eta"]);
            long timeRemaining = (long)(slotEta - _Global.parseTime(seed["training_queue"]["c" + cityId]["t" + slotId]["ticker"]));

            if (slotId == (((TrainInfo)(m_trainQueue[0])).id))
                timeRemaining = slotEta - GameMain.unixtime();
            // The stopped slot's eta is set into the past, so emptySlots now treats it as free;
            // slotEta was read above, before this overwrite.
            seed["training_queue"]["c" + cityId]["t" + slotId]["status"].Value = GameMain.unixtime() - 10;
            seed["training_queue"]["c" + cityId]["t" + slotId]["eta"].Value = GameMain.unixtime() - 10;

            Array keysPtr = (Array)(System.Array)_Global.GetObjectKeys(seed["training_queue"]["c" + cityId]);

            for (int i = 0; i < keysPtr.length; i++)
            {
                var item = seed["training_queue"]["c" + cityId][(string)keysPtr[i]];
                if (_Global.parseTime(item["ticker"]) >= slotEta)
                {
                    item["ticker"].Value =
                             _Global.parseTime(item["ticker"]) -
                            timeRemaining;

                    item["eta"].Value =
                        _Global.parseTime(item["eta"]) - timeRemaining;
                }
            }

            for (int i = 0; i < m_trainQueue.length; i++)
            {
                if (((TrainInfo)(m_trainQueue[i])).id == slotId)
                {
                    ((TrainInfo)(m_trainQueue[i])).endTime = GameMain.unixtime() - 10;
                    ((TrainInfo)(m_trainQueue[i])).timeRemaining = 0;

                    // Removes the batch locally; the queue is rebuilt from the seed only when
                    // other batches remain.
                    m_trainQueue.RemoveAt(i);

                    if (m_trainQueue.length > 0)
                    {
                        SynDataWithSeed();
                        MenuMgr.getInstance().UpdateTrainProgress();
                    }
                    MenuMgr.getInstance().UpdateData();
                    break;
                }
            }

            checkSlotForAnimation();
        }

        public virtual HashObject updateSlot(int slotId, Hashtable slotData)
        {
            int cityId = GameMain.instance().getCurCityId();
            return updateSlotWithCityID(slotId, slotData, cityId);
        }

        /// <summary>
        /// Copies each key of slotData into the slot's existing fields and returns the slot object.
        /// </summary>
        private HashObject updateSlotWithCityID(int slotId, Hashtable slotData, int cityID)
        {
            HashObject seed = GameMain.instance().getSeed();
            Array keys = (Array)(System.Array)_Global.GetObjectKeys(slotData);

            for (int i = 0; i < keys.length; i++)
            {
                string currentKey = (string)keys[i];
                seed["training_queue"]["c" + cityID]["t" + slotId][currentKey].Value = slotData[currentKey];
            }

            return seed["training_queue"]["c" + cityID]["t" + slotId];
        }

        /// <summary>
        /// Moves every slot of the city, finished ones included, and every local queue entry
        /// earlier by reduceTime: an eta of now+100 with 60 taken off becomes now+40.
        /// </summary>
        public virtual void SpeedUp(int slotId, long reduceTime, int cityId)
        {
            HashObject seed = GameMain.instance().getSeed();
            Array slots = (Array)(System.Array)_Global.GetObjectKeys(seed["training_queue"]["c" + cityId]);

            HashObject slot;
            for (int i = 0; i < slots.length; i++)
            {
                slot = seed["training_queue"]["c" + cityId][(string)slots[i]];

                slot["ticker"].Value = _Global.parseTime(slot["ticker"]) - reduceTime;
                slot["eta"].Value = _Global.parseTime(slot["eta"]) - reduceTime;
            }

            Array queuedSlots = GetTraiQueue();
            for (int i = 0; i < queuedSlots.length; i++)
            {
                (queuedSlots[i] as TrainInfo).startTime = (queuedSlots[i] as TrainInfo).startTime - reduceTime;
                (queuedSlots[i] as TrainInfo).endTime = (queuedSlots[i] as TrainInfo).endTime - reduceTime;
            }

            checkSlotForAnimation();
        }

        //如果训练列表中没有新的单位，关闭动画
        public virtual void checkSlotForAnimation()
        {
            // Sets the city building animation to "Open" while any batch is in the local queue and
            // to "Close" when it is empty.
            if (m_trainQueue != null && m_trainQueue.length > 0)
            {
                GameMain.instance().setBuildingAnimationOfCity(13, "Open");
            }
            else
            {
                GameMain.instance().setBuildingAnimationOfCity(13, "Close");
            }
        }

        public virtual void addSlot(int slotId, int cityId)
        {
            // A new slot starts with eta 0, so emptySlots counts it as free; any existing slot
            // with this id is replaced.
            Hashtable data = new Hashtable()
                            {   
                                {"id"  , slotId},
                                {"eta"  , 0},
                                {"needed"  , 0},
                                {"progress"  , 0},
                                {"quant"  , 0},
                                {"status"  , 0},
                                {"ticker"  , 0},
                                {"type"  , 0},
                                {"ratio"  , 0},
                                {"techNumRadio"  , 0},
                            };

            GameMain.instance().getSeed()["training_queue"]["c" + cityId]["t" + slotId] = new HashObject(data);
        }

        public virtual void UpdateSlotRatio(System.Object slotId, int ratio)
        {
            int cityId = GameMain.instance().getCurCityId();

            HashObject seed = GameMain.instance().getSeed();
            // Sets the ratio only when the slot already exists in the current city.
            if (seed["training_queue"]["c" + cityId]["t" + slotId] != null)
                seed["training_queue"]["c" + cityId]["t" + slotId]["ratio"].Value = ratio;
        }

        public virtual object getSlot(System.Object slotId, System.Object cityId)
        {
            return GameMain.instance().getSeed()["training_queue"]["c" + cityId]["t" + slotId];
        }

        public virtual void UpdateData()
        {
            int i = 0;
            bool queueChanged = false;

            int cityID = GameMain.instance().getCurCityId();

            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // entry into position i.
            while (i < m_trainQueue.length)
            {
                TrainInfo info = m_trainQueue[i] as TrainInfo;

                info.timeRemaining = info.endTime - GameMain.unixtime();

                // A finished batch refreshes its unit count from the seed and reports the unit id
                // and quantity for daily-quest progress.
                if (info.timeRemaining <= 0)
                {
                    info.timeRemaining = 0;

                    Barracks.instance().UpadateTroopList(info.itemType, cityID);

                    Hashtable data = new Hashtable();
                    data["uid"] = info.itemType;
                    data["qty"] = info.quant;
                    DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.TRAIN_UNITS, data);

                    UpdateSeed.instance().followCheckQuest(4);

                    m_trainQueue.RemoveAt(i);
                    queueChanged = true;
                }
                else
                {
                    i++;
                }
            }


            if (queueChanged)
            {
                // When batches remain the queue is rebuilt, which also updates the animation; when
                // it is empty only the animation is closed.
                if (m_trainQueue.length > 0)
                {
                    SynDataWithSeed();
                    MenuMgr.getInstance().UpdateTrainProgress();
                }
                else
                {
                    checkSlotForAnimation();
                }
            }

            // These run once per call, however many batches finished together, and ask for a seed
            // refresh from the server.
            if (queueChanged)
            {
                MenuMgr.getInstance().sendNotification("train_complete", null);

                MenuMgr.getInstance().UpdateData();


                SoundMgr.instance().PlayEffect("end_construction", "Audio/");

                GameMain.instance().seedUpdateAfterQueue(true);    //tellserver
                GameMain.instance().invokeUpdateSeedInTime(1);
            }
        }

        /// <summary>
        /// Rebuilds the local queue for the current city with the active slot first and queued
        /// slots after it by eta; First and stopSlotId depend on the active batch sitting at index
        /// 0.
        /// </summary>
        public virtual void SynDataWithSeed()
        {
            int cityId = GameMain.instance().getCurCityId();
            m_trainQueue.Clear();

            Array queuedSlots = queuedSlotsSorted(cityId);

            HashObject currentSlot = (HashObject)current(cityId);

            if (currentSlot != null)
                m_trainQueue.Push(ParseQueue(currentSlot, cityId));

            for (int i = 0; i < queuedSlots.length; i++)
                m_trainQueue.Push(ParseQueue((HashObject)queuedSlots[i], cityId));

            checkSlotForAnimation();
        }

        //校验正在训练
        public virtual TrainInfo FirstByCityId(int cityId)
        {
            // Works for any city and reads straight from the seed, without touching the local
            // queue.
            System.Object currentSlot = current(cityId);
            if (currentSlot != null)
            {
                return ParseQueue((HashObject)currentSlot, cityId);
            }

            Array queuedSlots = queuedSlotsSorted(cityId);

            if (queuedSlots.length > 0)
            {
                return ParseQueue((HashObject)queuedSlots[0], cityId);
            }

            return null;
        }

        // Returns the first training slot, the active one.
        public virtual TrainInfo First()
        {
            // Reads the head of the local queue built by SynDataWithSeed, or null when it is
            // empty.
            return m_trainQueue.length > 0 ? m_trainQueue[0] as TrainInfo : null;
        }
    }
}
