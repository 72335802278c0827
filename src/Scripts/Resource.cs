/*
 * Tracks each city's resources, population and tax from the server seed, and extrapolates the
 * current city's stocks over time. init stores the seed and calls UpdateRecInfo. That method
 * copies seed values into a per-city CityResource cache, snapshots the current city's amounts and
 * per-second rates, and calls Update. Update then derives live counts from the seconds elapsed
 * since that snapshot. getCountForType returns those live counts for the current city and cached
 * values for other cities. The bonus, tax and protection methods combine seed fields with hero,
 * VIP, research, technology and building data.
 */
using Boo.Lang;
using KBN;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Runtime = Boo.Lang.Runtime;

[Serializable]
public class Resource : KBN.Resource
{
    /// <summary>
    /// Server seed tree passed to init; every seed read goes through it, so init must run before
    /// the other methods.
    /// </summary>
    private HashObject seed;
    /// <summary>
    /// Amounts for the current city captured by UpdateRecInfo at recUpdateTime; Update adds elapsed
    /// growth to them.
    /// </summary>
    private long goldBase;
    private long foodBase;
    private long lumberBase;
    private long ironBase;
    private long stoneBase;
    private long carmotBase;
    /// <summary>
    /// Per-second production rates for the current city: hourly final productivity divided by 3600.
    /// </summary>
    private float foodPro;
    private float lumberPro;
    private float ironPro;
    private float stonePro;
    /// <summary>
    /// Scratch value for tax, set per city inside the UpdateRecInfo loop and then per second for
    /// the current city.
    /// </summary>
    private float tax;
    /// <summary>
    /// Live counts for the current city, recomputed by Update and returned by getCountForType.
    /// </summary>
    private long goldCnt;
    private long foodCnt;
    private long lumberCnt;
    private long ironCnt;
    private long carmotCnt;
    private long stoneCnt;
    /// <summary>
    /// Unix time of the last snapshot; Update measures growth from here.
    /// </summary>
    private long recUpdateTime;
    /// <summary>
    /// Per-city cache keyed "city" + id and filled by UpdateRecInfo; the population getters and
    /// getCountForTypeInSeed read it, so a city with no entry makes their casts yield null.
    /// </summary>
    private Hashtable cityResourceHash;

    public Resource()
    {
        this.cityResourceHash = new Hashtable();
    }

    /// <summary>
    /// Creates the shared instance on first call and registers a restart callback that clears it,
    /// so the first call after a restart builds a fresh instance with an empty cache.
    /// </summary>
    public static Resource instance()
    {
        if (Runtime.RuntimeServices.EqualityOperator(KBN.Resource.singleton, null))
        {
            KBN.Resource.singleton = new Resource();
            GameMain.instance().resgisterRestartFunc(new Func<object>(() =>
            {
                KBN.Resource.singleton = null;
                return null;
            }));
        }
        return KBN.Resource.singleton as Resource;
    }

    public override void init(HashObject sd)
    {
        this.seed = sd;
        // Builds the cache and snapshot at once, so counts are valid right after init.
        this.UpdateRecInfo();
    }

    public override void InitAfterChangeCity()
    {
        // Bases and rates are kept only for whichever city is current, so a city change needs a
        // new snapshot.
        this.UpdateRecInfo();
    }

    /// <summary>
    /// Adds amount to the seed field for a resource. Ids 5, 51 and 53 map to pop a0, a1 and a3, and
    /// gold goes to citystats unscaled. Other ids live under resources scaled by 3600, so a count
    /// of 100 plus 20 stores 432000. The returned value comes from the cache, which shows the
    /// change only after UpdateRecInfo runs again.
    /// </summary>
    public override double addToSeed(int resourceId, long amount, int cityId)
    {
        switch (resourceId)
        {
            case 0:
                this.seed["citystats"]["city" + cityId]["gold"]["a0"].Value = (getCountForType(resourceId, cityId) + amount);
                break;
            case 5:
                this.seed["citystats"]["city" + cityId]["pop"]["a0"].Value = (this.populationCount(cityId) + amount);
                break;
            case 51:
                this.seed["citystats"]["city" + cityId]["pop"]["a1"].Value = (this.populationCap(cityId) + amount);
                break;
            case 53:
                this.seed["citystats"]["city" + cityId]["pop"]["a3"].Value = (this.populationLabor(cityId) + amount);
                break;
            default:
                this.seed["resources"]["city" + cityId]["rec" + resourceId]["a0"].Value = ((this.getCountForType(resourceId, cityId) + amount) * 3600);
                break;
        }
        return getCountForType(resourceId, cityId);
    }

    /// <summary>
    /// Reads cached values, not the live extrapolated counts. Ids other than 5, 51 and 53 index the
    /// city's eight-slot array, so an id outside 0 to 7 throws.
    /// </summary>
    public override double getCountForTypeInSeed(int resourceId, int cityId)
    {
        double num = 0;
        switch (resourceId)
        {
            case 5:
                num = this.populationCount(cityId);
                break;
            case 51:
                num = this.populationCap(cityId);
                break;
            case 53:
                num = this.populationLabor(cityId);
                break;
            default:
                // Slot 0 holds gold; UpdateRecInfo never fills slots 5 and 6, so they keep their
                // constructed values.
                num = (this.cityResourceHash["city" + cityId] as CityResource).resources[resourceId].count;
                break;
        }
        return num;
    }

    /// <summary>
    /// Only the current city gets the time-extrapolated counts from Update; any other city falls
    /// back to the cached seed values. Ids not listed yield 0.
    /// </summary>
    public override double getCountForType(int resourceId, int cityId)
    {
        int curCityId = GameMain.instance().getCurCityId();
        if (cityId != curCityId)
            return this.getCountForTypeInSeed(resourceId, cityId);

        double num = 0;
        switch (resourceId)
        {
            case 0:
                num = this.goldCnt;
                break;
            case 5:
                num = this.populationCount(cityId);
                break;
            case 51:
                num = this.populationCap(cityId);
                break;
            case 53:
                num = this.populationLabor(cityId);
                break;
            case 1:
                num = this.foodCnt;
                break;
            case 2:
                num = this.lumberCnt;
                break;
            case 3:
                num = this.stoneCnt;
                break;
            case 4:
                num = this.ironCnt;
                break;
            case 7:
                var castleLevel = GetCastleLevel();
                // Carmot reads as 0 until the current city's castle reaches level 22, the same
                // threshold GetCarmotProtCnt uses.
                if (castleLevel >= 22)
                    num = this.carmotCnt;
                else
                    num = 0;
                break;
        }
        return num;
    }

    /// <summary>
    /// Refreshes every city listed under seed resources, then snapshots the current city. Seed
    /// resource amounts and caps are stored multiplied by 3600, so an a0 of 36000000 becomes a
    /// count of 10000. The method ends by calling Update, so the live counts match the new
    /// snapshot.
    /// </summary>
    public override void UpdateRecInfo()
    {
        UnityScript.Lang.Array cityIds = KBN._Global.GetObjectKeys(this.seed["resources"]);
        for (var index = 0; index < cityIds.length; index++)
        {
            // Each city's CityResource is created once with all eight slots and reused on later
            // refreshes.
            if (Runtime.RuntimeServices.EqualityOperator(this.cityResourceHash[cityIds[index]], null))
            {
                var city = new CityResource();
                city.resources = new ResourceInfo[8];
                city.resources[0] = new ResourceInfo();
                city.resources[1] = new ResourceInfo();
                city.resources[2] = new ResourceInfo();
                city.resources[3] = new ResourceInfo();
                city.resources[4] = new ResourceInfo();
                city.resources[5] = new ResourceInfo();
                city.resources[6] = new ResourceInfo();
                city.resources[7] = new ResourceInfo();
                this.cityResourceHash[cityIds[index]] = city;
            }
            var cityResource = this.cityResourceHash[cityIds[index]] as CityResource;
            cityResource.population = KBN._Global.INT32(this.seed["citystats"][(string)cityIds[index]]["pop"]["a0"]);
            cityResource.populationCap = KBN._Global.INT32(this.seed["citystats"][(string)cityIds[index]]["pop"]["a1"]);
            cityResource.populationHappiness = KBN._Global.INT32(this.seed["citystats"][(string)cityIds[index]]["pop"]["a2"]);
            cityResource.populationLabor = KBN._Global.INT32(this.seed["citystats"][(string)cityIds[index]]["pop"]["a3"]);
            // Idle population is whatever labor does not use: 1000 people with 700 laborers leaves
            // 300.
            cityResource.populationIdl = cityResource.population - cityResource.populationLabor;
            cityResource.taxRate = KBN._Global.INT32(this.seed["citystats"][(string)cityIds[index]]["gold"]["a1"]);
            this.tax = 1f * cityResource.taxRate / 100;
            this.tax = cityResource.population * this.tax;
        
            // The gold boost timer sits under bonus, not under a city; while it lies in the future
            // the gold base product is doubled.
            cityResource.resources[ResourceType.GOLD].boostTime = KBN._Global.INT64(this.seed["bonus"]["bC1000"]["bT1001"]);
            if (cityResource.resources[ResourceType.GOLD].boostTime > GameMain.unixtime())
                this.tax *= 2;
            cityResource.resources[ResourceType.GOLD].baseProduct = ((long)this.tax);
            cityResource.resources[ResourceType.GOLD].ID = ResourceType.GOLD;
            cityResource.resources[ResourceType.GOLD].count = KBN._Global.INT64(this.seed["citystats"][(string)cityIds[index]]["gold"]["a0"]);
            cityResource.resources[ResourceType.GOLD].upkeep = 0;
            // Ids 1 to 4 and 7 are read from rec<id> in the city's resources; ids 5 and 6 are
            // skipped and their slots left untouched.
            for (var idIndex = 1; idIndex <= 7; idIndex++)
            {
                if (idIndex == 5 || idIndex == 6)
                {
                    continue;
                }
                cityResource.resources[idIndex].ID = idIndex;
                cityResource.resources[idIndex].count = (
                    KBN._Global.INT64(this.seed["resources"][(string)cityIds[index]]["rec" + idIndex]["a0"]) / 3600);
                // Each resource has its own boost timer under bC1<id>00/bT1<id>01.
                cityResource.resources[idIndex].boostTime = KBN._Global.INT64(this.seed["bonus"]["bC1" + idIndex + "00"]["bT1" + idIndex + "01"]);
                cityResource.resources[idIndex].baseProduct = KBN._Global.INT64(this.seed["resources"][(string)cityIds[index]]["rec" + idIndex]["a2"]);
                cityResource.resources[idIndex].cap = (KBN._Global.INT64(this.seed["resources"][(string)cityIds[index]]["rec" + idIndex]["a1"]) / 3600);
                // Only food carries upkeep, taken from rec1 a3; every other resource gets 0.
                if (idIndex == ResourceType.FOOD)
                {
                    cityResource.resources[idIndex].upkeep = KBN._Global.INT64(this.seed["resources"][(string)cityIds[index]]["rec" + 1]["a3"]);
                }
                else
                {
                    cityResource.resources[idIndex].upkeep = 0;
                }
            }
        }
        this.recUpdateTime = GameMain.unixtime();
        var curCityId = GameMain.instance().getCurCityId();
        this.goldBase = (long)this.getCountForTypeInSeed(ResourceType.GOLD, curCityId);
        this.foodBase = (long)this.getCountForTypeInSeed(ResourceType.FOOD, curCityId);
        this.stoneBase = (long)this.getCountForTypeInSeed(ResourceType.STONE, curCityId);
        this.ironBase = (long)this.getCountForTypeInSeed(ResourceType.IRON, curCityId);
        this.carmotBase = (long)this.getCountForTypeInSeed(ResourceType.CARMOT, curCityId);
        this.lumberBase = (long)this.getCountForTypeInSeed(ResourceType.WOOD, curCityId);
        // Per-second tax: population 1000 at rate 18 gives 180 per hour, or 0.05 per second,
        // doubled while the gold boost runs.
        this.tax = 1f * this.taxRate(curCityId) / 100;
        this.tax = this.populationCount(curCityId) * this.tax / 3600;
        if (KBN._Global.INT32(this.seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime())
            this.tax *= 2;

        // Rates are hourly net productivity over 3600: 7200 per hour gives 2 per second.
        this.foodPro = 1f * this.getFinalResourceProductivity(curCityId, ResourceType.FOOD) / 3600;
        this.stonePro = 1f * this.getFinalResourceProductivity(curCityId, ResourceType.STONE) / 3600;
        this.ironPro = 1f * this.getFinalResourceProductivity(curCityId, ResourceType.IRON) / 3600;
        this.lumberPro = 1f * this.getFinalResourceProductivity(curCityId, ResourceType.WOOD) / 3600;
        this.Update();
    }

    /// <summary>
    /// Extrapolates from the last snapshot. Stone, iron and lumber grow by rate times elapsed
    /// seconds, while gold, food and carmot stay at their snapshot values. With a stone base of
    /// 1000 and a rate of 2, stoneCnt is 1060 thirty seconds later.
    /// </summary>
    public override void Update()
    {
        var curTime = GameMain.unixtime();
        var timeDelta = curTime - this.recUpdateTime;
        this.goldCnt = this.goldBase;
        this.foodCnt = this.foodBase;
        this.stoneCnt = (long)(this.stoneBase + (timeDelta * this.stonePro));
        this.ironCnt = (long)(this.ironBase + (timeDelta * this.ironPro));
        this.carmotCnt = this.carmotBase;
        this.lumberCnt = (long)(this.lumberBase + (timeDelta * this.lumberPro));
    }

    /// <summary>
    /// Raw hourly base production (rec a2) from the seed, with no bonuses.
    /// </summary>
    public override int GetBaseProduction(int resourceId, int cityId)
    {
        return KBN._Global.INT32(this.seed["resources"]["city" + cityId]["rec" + resourceId]["a2"]);
    }

    /// <summary>
    /// Storehouse (building id 9) protection is the level's effect "1" times a multiplier, plus the
    /// flat buff number. The multiplier sums 1 + 0.1 per tech 14 level, the hero ratio, the buff
    /// percentage and the technology storehouse bonus. Effect 1000 with tech 2 (1.2), hero 0.1,
    /// buff 0.2 plus 50 flat and no technology bonus gives 1000 * 1.5 + 50 = 1550.
    /// </summary>
    public override long GetProtCnt(int cityId)
    {
        int buildingId = 9;
        int level = Building.instance().getMaxLevelForType(buildingId, cityId);
        // Hero data is indexed by zero-based city order, not by city id.
        int realCityId = GameMain.instance().getCurCityOrder() - 1;
        BuffValue value = GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.HOME,
            BuffTarget.BUILDING, new BuffSubtarget(BuffSubtargetType.BUILDING_ID, buildingId));
        float increaseStorehouseProtection = Technology.instance().getIncreaseStorehouseProtection();
        var storehouseEffect = GameMain.GdsManager.GetGds<KBN.GDS_Building>().getBuildingEffect(buildingId, level, "1");
        var techEffect = 1 + 0.1f * KBN._Global.INT32(this.seed["tech"]["tch14"]);
        var skillEffect = HeroManager.Instance().GetHeroSkillAffectedRatio(realCityId, HeroSkillAffectedProperty.PROTECTION);
        long PrtCnt = (long)(storehouseEffect
            * (techEffect + skillEffect + value.Percentage + increaseStorehouseProtection) + value.Number);
        return PrtCnt;
    }

    /// <summary>
    /// Uses the same formula as GetProtCnt but with effect "22". Returns -1 while the castle is
    /// below level 22, the level at which carmot counts start.
    /// </summary>
    public override long GetCarmotProtCnt(int cityId)
    {
        int castleLevel = GetCastleLevel();
        long prtCnt;
        if (castleLevel >= 22)
        {
            int buildingId = 9;
            int level = Building.instance().getMaxLevelForType(buildingId, cityId);
            int realCityId = GameMain.instance().getCurCityOrder() - 1;
            BuffValue value = GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.HOME,
                BuffTarget.BUILDING, new BuffSubtarget(BuffSubtargetType.BUILDING_ID, buildingId));
            float increaseStorehouseProtection = Technology.instance().getIncreaseStorehouseProtection();
            prtCnt = (long)(GameMain.GdsManager.GetGds<KBN.GDS_Building>().getBuildingEffect(buildingId, level, "22")
                * (1 + 0.1f * KBN._Global.INT32(this.seed["tech"]["tch14"])
                + HeroManager.Instance().GetHeroSkillAffectedRatio(realCityId, HeroSkillAffectedProperty.PROTECTION)
                + value.Percentage + increaseStorehouseProtection) + value.Number);
        }
        else
        {
            prtCnt = -1;
        }
        return prtCnt;
    }

    public override long GetFoodUpkeep(int cityId)
    {
        // While the city's upkeep bonus timer (keyed by city order) is in the future, upkeep
        // reports 0; otherwise it is the cached food upkeep from rec1 a3.
        return KBN._Global.INT64(this.seed["bonus"]["bC3400"]["bT340" + GameMain.instance().getCityOrderWithCityId(cityId)]) <= GameMain.unixtime() ? (this.cityResourceHash["city" + cityId] as CityResource).resources[ResourceType.FOOD].upkeep : 0;
    }

    public override long GetGoldUpkeep(int cityId)
    {
        // Gold upkeep is the sum of leader salaries for the city.
        return General.instance().getLeadersalarySum(cityId);
    }

    public override long GetLimitForType(int resourceId, int cityId)
    {
        // Cached cap, already divided by 3600 from the seed value.
        return ((this.cityResourceHash["city" + cityId] as CityResource).resources[resourceId]).cap;
    }

    /// <summary>
    /// Tax rate as a percentage, stored in citystats gold a1.
    /// </summary>
    public override float taxRate(int cityId)
    {
        return KBN._Global.INT32(this.seed["citystats"]["city" + cityId]["gold"]["a1"]);
    }

    /// <summary>
    /// Hourly tax without boost or bonuses: population 1000 at 20 percent gives 200.
    /// </summary>
    public override long TaxRevenueBase(int cityId)
    {
        double taxrate = 1f * this.taxRate(cityId) / 100;
        taxrate = this.populationCount(cityId) * taxrate;
        return ((long)taxrate);
    }

    /// <summary>
    /// Hourly tax with the doubling boost, then the VIP gold percent and the technology gold
    /// increase. 200 doubles to 400, and with VIP 10 and technology 0.05 it becomes 400 * 1.15 =
    /// 460.
    /// </summary>
    public override long TaxRevenue(int cityId)
    {
        double taxrate = 1f * this.taxRate(cityId) / 100;
        taxrate = this.populationCount(cityId) * taxrate;
        if (KBN._Global.INT32(this.seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime())
            taxrate *= 2;
        taxrate *= 1 + getVipBonus(0) / 100 + Technology.instance().getGoldProductionIncrease();
        return ((long)taxrate);
    }

    public override int TaxItemBouns()
    {
        // 1 while the gold boost timer runs, else 0.
        return KBN._Global.INT32(this.seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime() ? 1 : 0;
    }

    public override void calcObservedVsNow(int cityId, int resourceType)
    {

    }

    public override void isCityReadyToGather(int cityId)
    {

    }

    /// <summary>
    /// Finds the seed city whose a0 equals cityId and returns its rec a2. getTotalBonus with false
    /// returns 1, so no bonus is applied. Returns 0 when no city matches.
    /// </summary>
    public override int getResourceHourlyProduction(int iResourceType, int cityId)
    {
        int num = 0;
        HashObject obj2 = null;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.seed["cities"].Table);
        while (enumerator.MoveNext())
        {
            DictionaryEntry current = (DictionaryEntry)enumerator.Current;
            obj2 = (HashObject)current.Value;
            UnityRuntimeServices.Update(enumerator, current);
            if (KBN._Global.INT32(obj2["a0"]) == cityId)
            {
                num = (int)(KBN._Global.INT32(this.seed["resources"]["city" + obj2["a0"].Value]["rec" + iResourceType]["a2"]) * this.getTotalBonus(iResourceType, false, obj2["a0"].Value));
                break;
            }
        }
        return num;
    }

    public override void getResourceHourlyBaseRate(int cityId, int resourceType)
    {

    }

    public override void getTotalLevelResource()
    {

    }

    /// <summary>
    /// Net hourly output. Gold uses TaxRevenue. Other resources scale base a2 by the total bonus
    /// and by population over labor capped at 1, then subtract a3. Base 5000, bonus 1.5 and 800
    /// people for 1000 labor (0.8) give 6000, minus a cost of 1000, for 5000.
    /// </summary>
    public override long getFinalResourceProductivity(object cityId, object resourceType)
    {
        long num;
        if (Runtime.RuntimeServices.EqualityOperator(resourceType, ResourceType.GOLD))
        {
            num = this.TaxRevenue(Runtime.RuntimeServices.UnboxInt32(cityId));
        }
        else
        {
            HashObject obj2 = this.seed["resources"]["city" + cityId]["rec" + resourceType];
            // Too little population cuts output in proportion; a surplus never raises it above
            // full.
            float num2 = Mathf.Min((float)(this.populationCount(Runtime.RuntimeServices.UnboxInt32(cityId)) / this.populationLabor(Runtime.RuntimeServices.UnboxInt32(cityId))), 1f);
            float num3 = this.getTotalBonus(resourceType, true, cityId) * num2;
            long productBase = (long)(KBN._Global.INT64(obj2["a2"]) * num3);
            long productCost = KBN._Global.INT64(obj2["a3"]);
            num = productBase - productCost;
        }
        return num;
    }

    public override long GetBaseProductivity(object cityId, object resourceType)
    {
        return 0;
    }

    public override void getResourcesGathered(object cityId, object resourceType)
    {

    }

    public override void getTimeToGatheringLimit(object cityId)
    {

    }

    public override void isLaborForceOnStrike(object cityId)
    {

    }

    /// <summary>
    /// Flat 25 percent while the resource's item boost timer is in the future, else 0.
    /// </summary>
    public override float getItemBonus(object resourceId)
    {
        float num = 0;
        if (KBN._Global.INT32(this.seed["bonus"]["bC1" + resourceId + "00"]["bT1" + resourceId + "01"]) > GameMain.unixtime())
        {
            num = 25;
        }
        return num;
    }

    public override float getResearchBonus(object resourceId)
    {
        // Research and technology bonuses are fractions; this returns their sum times 100, so 0.15
        // becomes 15.
        int techIdByResource = Research.instance().getTechIdByResource(Runtime.RuntimeServices.UnboxInt32(resourceId));
        return UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat((Research.instance().bonusForType(techIdByResource) + Technology.instance().BonusForType(Runtime.RuntimeServices.UnboxInt32(resourceId))) * 100));
    }

    /// <summary>
    /// Builds a multiplier that starts at 1. Hero, research and technology bonuses are added as
    /// fractions, while VIP, item, wilderness and praefect values are percentages divided by 100.
    /// Item 25 and wilderness 35 alone give 1.6. When bonus is false the multiplier is just 1.
    /// </summary>
    public override float getTotalBonus(object resourceType, object bonus, object cid)
    {
        float num = 100f;
        if (!Runtime.RuntimeServices.ToBool(bonus))
        {
            return 1f;
        }
        return ((((((1f + this.getHeroBonus(Runtime.RuntimeServices.UnboxInt32(resourceType))) + (this.getVipBonus(Runtime.RuntimeServices.UnboxInt32(resourceType)) / num)) + (this.getItemBonus(resourceType) / num)) + Research.instance().bonusForType(resourceType)) + Technology.instance().BonusForType(Runtime.RuntimeServices.UnboxInt32(resourceType))) + (this.getWildernessBonus(cid, resourceType) / num)) + (this.getPraefectBonus(cid) / num);
    }

    public override float getHeroBonus(int resourceType)
    {
        // No city is passed in, so the ratios always come from the current city's order; ids other
        // than the four listed give 0.
        int cityId = GameMain.instance().getCurCityOrder() - 1;
        switch (resourceType)
        {
            case ResourceType.FOOD:
                return HeroManager.Instance().GetHeroSkillAffectedRatio(cityId, HeroSkillAffectedProperty.RES_PROD_FOOD);
            case ResourceType.WOOD:
                return HeroManager.Instance().GetHeroSkillAffectedRatio(cityId, HeroSkillAffectedProperty.RES_PROD_WOOD);
            case ResourceType.STONE:
                return HeroManager.Instance().GetHeroSkillAffectedRatio(cityId, HeroSkillAffectedProperty.RES_PROD_STONE);
            case ResourceType.IRON:
                return HeroManager.Instance().GetHeroSkillAffectedRatio(cityId, HeroSkillAffectedProperty.RES_PROD_ORE);
        }
        return 0;
    }

    /// <summary>
    /// Percent bonus for the player's VIP or buff level. Returns 0 when VIP is closed, when the
    /// level has no entry, or when the id is not gold, food, wood, stone or iron.
    /// </summary>
    public override float getVipBonus(int resourceType)
    {
        float num = 0;
        if (!GameMain.instance().IsVipOpened())
        {
            return num;
        }
        var typeId = GameMain.singleton.GetVipOrBuffLevel();
        var vipVO = GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(typeId);
        if (Runtime.RuntimeServices.EqualityOperator(vipVO, null))
        {
            return num;
        }
        switch (resourceType)
        {
            case ResourceType.GOLD:
                num = vipVO.GOLD; 
                break;
            case ResourceType.FOOD:
                num = vipVO.FOOD;
                break;
            case ResourceType.WOOD:
                num = vipVO.WOOD;
                break;
            case ResourceType.STONE:
                num = vipVO.STONE;
                break;
            case ResourceType.IRON:
                num = vipVO.ORE;
                break;
        }
        return num;
    }

    /// <summary>
    /// The level of the knight assigned as the city's resourcefulness leader, used as a percentage;
    /// 0 when none is assigned or the knight is missing.
    /// </summary>
    public override float getPraefectBonus(object cid)
    {
        float num = 0;
        int propId = KBN._Global.INT32(this.seed["leaders"]["city" + cid]["resourcefulnessKnightId"]);
        if (propId > 0)
        {
            num = this.seed["knights"]["city" + cid]["knt" + propId] == null ? 0 : KBN._Global.INT32(this.seed["knights"]["city" + cid]["knt" + propId]["knightLevel"]);
        }
        return num;
    }

    /// <summary>
    /// Sums owned wilderness tile levels per resource and returns five percent per level, so two
    /// food tiles of levels 3 and 4 give 35. Tile types 10 and 11 count as food, 20 as wood, 30 as
    /// stone and 40 as iron; any other type is ignored.
    /// </summary>
    public override float getWildernessBonus(object cid, object resourceType)
    {
        UnityScript.Lang.Array pickList = KBN._Global.GetObjectKeys(this.seed["wilderness"]["city" + cid]);
        // Indexed by resource id.
        var arry_bonus = new int[9];
        object tileType = null;
        for (int i = 0; i < pickList.length; i++)
        {
            tileType = -1;
            var tileTypeNumber = KBN._Global.INT32(this.seed["wilderness"]["city" + cid][(string)pickList[i]]["tileType"]);
            if (tileTypeNumber == 10 || tileTypeNumber == 11)
            {
                tileType = ResourceType.FOOD;
            }
            else if (tileTypeNumber == 20)
            {
                tileType = ResourceType.WOOD;
            }
            else if (tileTypeNumber == 30)
            {
                tileType = ResourceType.STONE;
            }
            else if (tileTypeNumber == 40)
            {
                tileType = ResourceType.IRON;
            }

            if (Runtime.RuntimeServices.EqualityOperator(tileType, -1))
                continue; 
            arry_bonus[Runtime.RuntimeServices.UnboxInt32(tileType)] = 
                arry_bonus[Runtime.RuntimeServices.UnboxInt32(tileType)] 
                + KBN._Global.INT32(this.seed["wilderness"]["city" + cid][(string)pickList[i]]["tileLevel"]);
        }
        return KBN._Global.INT32(((int)(arry_bonus[Runtime.RuntimeServices.UnboxInt32(resourceType)] * 5)));
    }

    public override void getDeityBonus()
    {

    }

    public override float populationCount(int cityid)
    {
        // The population getters read the cache, so they reflect the last UpdateRecInfo.
        return (this.cityResourceHash["city" + cityid] as CityResource).population;
    }

    public override float populationCap(int cityid)
    {
        return (this.cityResourceHash["city" + cityid] as CityResource).populationCap;
    }

    public override float populationHappiness(int cityid)
    {
        return (this.cityResourceHash["city" + cityid] as CityResource).populationHappiness;
    }

    public override float populationLabor(int cityid)
    {
        return (this.cityResourceHash["city" + cityid] as CityResource).populationLabor;
    }

    public override float populationIdle(int cityid)
    {
        return (this.cityResourceHash["city" + cityid] as CityResource).populationIdl;
    }

    public override void claim()
    {

    }

    public override void showFeed(object rewardId)
    {

    }

    public override void updateIcon(object status)
    {

    }

    public override void tooltip(object elem, object evt)
    {

    }

    public override UnityScript.Lang.Array getTransPortResourceList(int cityId)
    {
        return getTransPortResourceList(cityId, null);
    }

    /// <summary>
    /// Builds transport entries. With a res of length 5 or 6, ids 0 to 4 are included, plus ids 7
    /// up to CARMOT when the length is 6. Each entry's selectNum is the requested amount clamped to
    /// what is owned. Any other res gives ids 0 to 4 with no selection.
    /// </summary>
    public override UnityScript.Lang.Array getTransPortResourceList(int cityId, long[] res)
    {
        var thisPtr = this;
        var cityIds = (UnityScript.Lang.Array)new object[0];
        ResourceVO item = null;
        int counter = 0;
        if (res != null && (res.Length == 5 || res.Length == 6))
        {
            for (counter = 0; counter <= ResourceType.CARMOT; counter++)
            {
                if (counter > 4 && res.Length == 5)
                    continue;
                if (counter == 5 || counter == 6)
                    continue;
                // res leaves out ids 5 and 6, so id 7 reads res[5].
                int index = counter <= 6 ? counter : counter - 2;
                item = thisPtr.InitResourceVOInternal(cityId, counter);
                item.selectNum = res[index] <= item.owned ? res[index] : item.owned;
                cityIds.push(item);
            }
        }
        else
        {
            for (counter = 0; counter <= 4; counter++)
            {
                item = thisPtr.InitResourceVOInternal(cityId, counter);
                cityIds.push(item);
            }
        }
        return cityIds;
    }

    private ResourceVO InitResourceVOInternal(int cityId, int resId)
    {
        var item = new ResourceVO();
        item.id = resId;

        // Owned comes from getCountForType, so the current city shows live extrapolated counts.
        item.owned = (long)getCountForType(resId, cityId);
        item.name = KBN.Datas.getArString(string.Format("ResourceName.{0}{1}", "a", resId));
        return item;
    }

    /// <summary>
    /// Summary for the current city. Gold (type 0) reports tax revenue, leader salaries as upkeep
    /// and a cap of 0. Any other type reports its own product and cap, but always with the food
    /// upkeep.
    /// </summary>
    public override Hashtable getData(int type)
    {
        int cityId = GameMain.instance().getCurCityId();
        var food_upkeep = GetFoodUpkeep(cityId);
        if (type != 0)
        {
            return new Hash {
                { "ID", type },
                { "owned", getCountForTypeInSeed(type, cityId) },
                { "product", getFinalResourceProductivity(cityId, type) },
                { "cap", GetLimitForType(type, cityId) },
                { "upkeep", food_upkeep }
            };
        }
        return new Hash {
                { "ID", 0 },
                { "owned", getCountForTypeInSeed(0, cityId) },
                { "product", TaxRevenue(cityId) },
                { "cap", 0 },
                { "upkeep", GetGoldUpkeep(cityId) }
            };
    }

    public override int GetCastleLevel()
    {
        // Castle level of the current city.
        GameMain gm = GameMain.instance();
        int cityId = GameMain.instance().getCurCityId();
        GetCastleLevel(cityId);
        return GetCastleLevel(cityId);
    }

    public override int GetCastleLevel(int cityId)
    {
        // The returned level is field a1 of the city's pos0 building, or 0 when that slot is
        // absent; the getMaxLevelForType result is replaced.
        int level = Building.instance().getMaxLevelForType(0, cityId);
        HashObject bd = this.seed["buildings"]["city" + cityId]["pos0"];
        level = (bd == null) ? 0 : KBN._Global.INT32(bd["a1"]);
        return level;
    }
}
