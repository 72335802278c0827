/*
 * Shows a hospital popup where the player picks how many wounded troops to heal. From there the
 * player starts a timed heal queue, pays gems to finish the city's current queue first, or heals
 * instantly for gems. OnPush builds one selectable row per wounded entry and wires each row's
 * change callback to CalcCost, which runs priv_updateHealInfo to recompute resource cost, heal
 * time, slot usage and gem price. That refresh caches the selected count, an enough-resources flag
 * and the gem cost in fields that the heal paths and priv_doHealOK read later, so they reflect the
 * last refresh. Resource arrays use six slots in the order food, ore, stone, carmot, wood, gold,
 * mapped to data keys 1, 4, 3, 7, 2, 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;

[Serializable]
public class HospitalHealPopMenu : PopMenu
{
    /// <summary>
    /// Selection row data for one wounded troop type; troopHealCount reads and writes the base
    /// selectCount, so the amount chosen in the list is the amount costed and sent for healing.
    /// </summary>
    [Serializable]
    public class HealWoundedInfo : TroopSelectionListItem.DisplayData 
    {
        public HealWoundedInfo()
        {
        }

        public HealWoundedInfo(int id, int cnt)
            : base(id, cnt)
        {
        }

        public HealWoundedInfo(HospitalMenu.WoundedInfo info)
            : this(info.troopId, info.troopCount)
        {
        }

        public virtual int troopHealCount
        {
            get
            {
                return selectCount;
            }
            set
            {
                selectCount = value;
            }
        }
    }

    /// <summary>
    /// Slot order shared by the icon names in Init and the six-element cost and owner arrays; slot
    /// 3 is the one scaled by the r7togem ratio in priv_calcCostGems.
    /// </summary>
    [Serializable]
    private enum ResourceType
    {
        ResourceFood = 0,
        ResourceOre = 1,
        ResourceStone = 2,
        ResourceCarmot = 3,
        ResourceWood = 4,
        ResourceGold = 5
    }

    /// <summary>
    /// Filled in OnPush; every cost, time and count calculation and the list sent to the server
    /// come from these rows.
    /// </summary>
    private List<HealWoundedInfo> m_woundedHealList;

    [SerializeField]
    private Label m_titleBar;

    [SerializeField]
    private Label m_resourceBar;

    [SerializeField]
    private Label m_resourceTitleBar;

    [SerializeField]
    private Label[] m_resourceListes;

    [SerializeField]
    private Label[] m_resourceCost;

    [SerializeField]
    private Label[] m_resourceOwner;

    [SerializeField]
    private Label m_healCount;

    [SerializeField]
    private Label m_healTime;

    [SerializeField]
    private Label m_healGems;

    [SerializeField]
    private ScrollList m_slWounded;

    [SerializeField]
    private TroopSelectionListItem m_healWoundedTemplate;

    [SerializeField]
    private Button m_btnHeal;

    [SerializeField]
    private Button m_btnInstantHeal;

    /// <summary>
    /// Total troops selected at the last refresh; zero makes priv_checkIsCanHeal refuse any heal.
    /// </summary>
    private int m_needHealCount;

	/// <summary>
	/// True when every slot's cost fits the owned amount at the last refresh; decides whether the
	/// gem price includes resources and whether priv_doHealOK deducts resources locally.
	/// </summary>
	private bool m_calcedCacheIsHaveEnoughResource;
	
	/// <summary>
	/// Gem price from the last refresh, used for the affordability check, the instant heal request
	/// and the local gem deduction.
	/// </summary>
	private int m_calcedCacheGemsCost;
	
    /// <summary>
    /// City used by every hospital, queue, building and resource lookup here; set in OnPush.
    /// </summary>
    private int m_cityId;

    /// <summary>
    /// Heal-time formula terms; without a server setting, base 1 makes the time multiplier 1
    /// whatever the a terms are.
    /// </summary>
    private float healFormulaParamsBase = 1f;

    private float healFormulaParamsA1;

    private float healFormulaParamsA2;

    private float healFormulaParamsA3;

    /// <summary>
    /// Set once the player pays to finish the existing queue in priv_directHeal; OnSpeedupOK
    /// consumes it to start the selected heal afterwards.
    /// </summary>
    private bool m_isNeedCreateNewHealQueue;


    public override void Init()
    {
        base.Init();
        title.txt = Datas.getArString("ModalTitle.Choose_Troops");
        m_woundedHealList = new List<HealWoundedInfo>();
        m_btnHeal.OnClick = new Action(priv_clickHeal);
        m_btnInstantHeal.OnClick = new Action(priv_clickInstantHeal);
        m_btnInstantHeal.changeToGreenNew();
        m_slWounded.Init(m_healWoundedTemplate);
        m_slWounded.SetResposeAngle(60);
        TextureMgr instance = TextureMgr.instance();
        m_resourceTitleBar.mystyle.normal.background = instance.LoadTexture("square_black2", TextureType.DECORATION);
        m_resourceBar.mystyle.normal.background = instance.LoadTexture("square_black2", TextureType.DECORATION);
        m_titleBar.mystyle.normal.background = instance.LoadTexture("between line", TextureType.DECORATION);
        m_titleBar.rect.height = (float)m_titleBar.mystyle.normal.background.height;
        // Icon names follow the ResourceType slot order, so icon label i matches cost and owner
        // slot i.
        string[] array = new string[6]
        {
            "resource_Food_icon",
            "resource_Ore_icon",
            "resource_Stone_icon",
            "resource_Steel_icon",
            "resource_Wood_icon",
            "resource_Gold_icon"
        };
        for (int i = 0; i != m_resourceListes.Length; i = checked(i + 1))
        {
            Label label = m_resourceListes[i];
            label.mystyle.normal.background = instance.LoadTexture(array[i], TextureType.ICON);
        }
        m_btnHeal.txt = Datas.getArString("Hospital.Healbutton");
        m_btnInstantHeal.txt = Datas.getArString("Hospital.InstantHealbutton");
        m_healCount.image = instance.LoadTexture("icon_solider", TextureType.ICON);
        m_healTime.image = instance.LoadTexture("icon_time", TextureType.ICON);
        m_healGems.image = instance.LoadTexture("resource_icon_gems", TextureType.ICON);
        // The last cost and owner labels carry the row captions, while value slots 0 to 5 are
        // filled by priv_updateHealInfo and priv_fillOwnerResource.
        m_resourceCost[checked(m_resourceCost.Length - 1)].txt = Datas.getArString("Common.Required");
        m_resourceOwner[checked(m_resourceOwner.Length - 1)].txt = Datas.getArString("Common.youOwn");
        InitHealFormulaParams();
        m_isNeedCreateNewHealQueue = false;
    }

    private void InitHealFormulaParams()
    {
        // Reads serverSetting.healTime from the seed; when it is absent the field defaults stay,
        // so priv_getCostTime applies no level scaling.
        HashObject healFormulaObj = GameMain.instance().getSeed()["serverSetting"]["healTime"];
        if (!RuntimeServices.EqualityOperator(healFormulaObj, null))
        {
            healFormulaParamsBase = _Global.FLOAT(healFormulaObj["base"].Value);
            healFormulaParamsA1 = _Global.FLOAT(healFormulaObj["a1"].Value);
            healFormulaParamsA2 = _Global.FLOAT(healFormulaObj["a2"].Value);
            healFormulaParamsA3 = _Global.FLOAT(healFormulaObj["a3"].Value);
        }
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        // The parameter is either a prepared wounded list, healed in the current city, or a boxed
        // city id whose wounded are then looked up.
        List<HospitalMenu.WoundedInfo> woundedInfos = param as List<HospitalMenu.WoundedInfo>;
        if (!RuntimeServices.EqualityOperator(woundedInfos, null))
        {
            GameMain instance = GameMain.instance();
            int curCityId = instance.getCurCityId();
            m_cityId = curCityId;
        }
        else
        {
            m_cityId = RuntimeServices.UnboxInt32(param);
            woundedInfos = HospitalMenu.GetWoundedInHospital(m_cityId);
        }
		foreach (HospitalMenu.WoundedInfo current in woundedInfos)
        {
			HealWoundedInfo healWoundedInfo = new HealWoundedInfo(current);
			// Any change to a row's selection recomputes all totals through CalcCost.
			healWoundedInfo.onValueChanged = CalcCost;
			m_woundedHealList.Add(healWoundedInfo);
        }
        m_slWounded.SetData(m_woundedHealList.ToArray());
        // The owned-resource row is filled once per push, but priv_updateHealInfo rereads owned
        // amounts on every refresh for the red and black colouring.
        priv_fillOwnerResource();
        CalcCost();
    }

    public override void DrawItem()
    {
        m_resourceTitleBar.Draw();
        m_resourceBar.Draw();
        for (int i = 0; i != m_resourceListes.Length; i = checked(i + 1))
        {
            Label label = m_resourceListes[i];
            label.Draw();
        }
        for (int j = 0; j != m_resourceCost.Length; j = checked(j + 1))
        {
            Label label2 = m_resourceCost[j];
            label2.Draw();
        }
        for (int k = 0; k != m_resourceOwner.Length; k = checked(k + 1))
        {
            Label label3 = m_resourceOwner[k];
            label3.Draw();
        }
        m_slWounded.Draw();
        m_btnHeal.Draw();
        m_btnInstantHeal.Draw();
        m_titleBar.Draw();
        m_healCount.Draw();
        m_healTime.Draw();
        m_healGems.Draw();
    }

    public override void Update()
    {
        m_slWounded.Update();
    }

    public override void OnPopOver()
    {
        m_slWounded.Clear();
    }

    /// <summary>
    /// Called by every row change; all recalculation lives in priv_updateHealInfo.
    /// </summary>
    public override void CalcCost()
    {
        priv_updateHealInfo();
    }

    /// <summary>
    /// Sums per-slot resource cost over rows with a nonzero selection. Each unit cost is divided by
    /// one plus the hospital resource reduction, rounded up per unit, then multiplied by the count.
    /// Example: unit food 50, reduction 0.25 and 3 troops give ceil(50 / 1.25) = 40 per unit, so
    /// 120.
    /// </summary>
    private long[] priv_getCostResource()
    {
        GDS_Troop gds = KBN.GameMain.GdsManager.GetGds<GDS_Troop>();
        long[] array = new long[6];
        foreach (HealWoundedInfo item in m_woundedHealList)
        {
            if (item.troopHealCount == 0)
            {
                continue;
            }
            int[] troopHealCostData = gds.GetTroopHealCostData(item.troopId);
			float	reduce			= Technology.instance().getReducedHospitalRes();
            // Cost data indices 1, 4, 3, 7, 2, 0 fill slots food, ore, stone, carmot, wood, gold,
            // the same mapping the owner arrays use.
            array[0] += _Global.INT64(Mathf.Ceil(troopHealCostData[1] / (1 + reduce))) * item.troopHealCount;
            array[1] += _Global.INT64(Mathf.Ceil(troopHealCostData[4] / (1 + reduce))) * item.troopHealCount;
            array[2] += _Global.INT64(Mathf.Ceil(troopHealCostData[3] / (1 + reduce))) * item.troopHealCount;
            array[3] += _Global.INT64(Mathf.Ceil(troopHealCostData[7] / (1 + reduce))) * item.troopHealCount;
            array[4] += _Global.INT64(Mathf.Ceil(troopHealCostData[2] / (1 + reduce))) * item.troopHealCount;
            array[5] += _Global.INT64(Mathf.Ceil(troopHealCostData[0] / (1 + reduce))) * item.troopHealCount;
        }
        return array;
    }

    /// <summary>
    /// Gem price is the speed-up cost of the full heal time. Only when some resource is short is
    /// the whole resource cost, not just the shortfall, converted and added. Relies on
    /// m_calcedCacheIsHaveEnoughResource already being set by the current refresh.
    /// </summary>
    private int priv_calcCostGems()
    {
        int costTime = priv_getCostTime();
        SpeedUp instance = SpeedUp.instance();
        int totalGemCost = instance.getTotalGemCost(costTime);
        if (m_calcedCacheIsHaveEnoughResource) 
		return totalGemCost;
		
        long[] costResource = priv_getCostResource();
        long resValGems = 0L;
        // Slot 3 is scaled by the seed's r7togem ratio before summing, and the long cast drops
        // fractions at that step; costs of 100 food and 10 in slot 3 with ratio 2 give 120 before
        // conversion.
        float r7Ratio = _Global.FLOAT(GameMain.instance().getSeed()["r7togem"].Value);
        for (int i = 0; i < costResource.Length; i = checked(i + 1))
            if(i == 3)
                resValGems = (long)(resValGems + costResource[i]*r7Ratio);
            else
                resValGems += costResource[i];
        int resourceCostGems = (int)KBN.Utility.CalcTotalResourceToGemsWithCost64(resValGems);
        return totalGemCost + resourceCostGems;
    }

    /// <summary>
    /// Heal seconds: per-unit heal time times count, summed, then scaled by base raised to a1*L*L +
    /// a2*L + a3. L is the highest "a1" value among type 22 buildings in the city, capped at 10.
    /// The result is divided by one plus the hospital speed bonus and rounded up.
    /// </summary>
    private int priv_getCostTime()
    {
        KBN.GDS_Troop gds = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>();
        float num = 0f;
        int num2 = 0;
        foreach (HealWoundedInfo current in m_woundedHealList)
        {
            num += (float)(gds.GetTroopHealCostTime(current.troopId) * current.troopHealCount);
            num2 = checked(num2 + current.troopHealCount);
        }
        // No troops selected means zero time, and the building lookup is skipped.
        if (num2 == 0)
        {
            return 0;
        }
        UnityScript.Lang.Array allOfType = Building.instance().getAllOfType(22, this.m_cityId);
        string name = "a" + "1";
        int num3 = 0;
        foreach (HashObject hash in allOfType)
        {
            int num4 = _Global.INT32(hash[name]);
            if (num4 > num3)
            {
                num3 = num4;
            }
        }
        num3 = Mathf.Min(10, num3);
        // Example: 100 seconds with L = 2, base 0.9, a1 0, a2 1 and a3 0 gives 0.9^2 = 0.81, so
        // 81; a 0.5 speed bonus then gives ceil(81 / 1.5) = 54.
        num *= Mathf.Pow(this.healFormulaParamsBase, this.healFormulaParamsA1 * (float)num3 * (float)num3 + this.healFormulaParamsA2 * (float)num3 + this.healFormulaParamsA3);
        float formulaResult = Mathf.CeilToInt(num / (1 + Technology.instance().getIncreasesHospitalWoundedSoldiersSpeed()));
        return Mathf.CeilToInt(formulaResult);
    }

    /// <summary>
    /// Reads owned amounts into the same six slots; the i loop skips 5 and 6 only so that it runs
    /// six times, and x, not i, picks the data key.
    /// </summary>
    private long[] priv_getOwnerResource()
    {
        long[] array = new long[6];
        int[] dataKeyIdMaps = new int[]
        {
            1,
            4,
            3,
            7,
            2,
            0
        };
        int x = 0;
        for (int i = 0; i <= 7; i++)
        {
            if (i == 5 || i == 6)
            {
                continue;
            }
            array[x] = (long)Resource.instance().getCountForType(dataKeyIdMaps[x], this.m_cityId);
            x++;
        }
        return array;
    }

    /// <summary>
    /// Deducts a cost array from the city's local resource counts slot by slot, using the same key
    /// mapping as the owner read.
    /// </summary>
    private void priv_subOwnerResource(long[] r)
    {
        Resource instance = Resource.instance();
        int[] dataKeyIdMaps = new int[]
        {
            1,
            4,
            3,
            7,
            2,
            0
        };
        for (int i = 0; i != dataKeyIdMaps.Length; i = checked(i + 1))
        {
            instance.addToSeed(dataKeyIdMaps[i], -r[i], this.m_cityId);
        }
    }

    private void priv_fillOwnerResource()
    {
        long[] array = priv_getOwnerResource();
        for (int i = 0; i != array.Length; i = checked(i + 1))
        {
            m_resourceOwner[i].txt = _Global.NumSimlify(array[i]);
        }
    }

    private int priv_calcCurNeedHealCount()
    {
        int num = 0;
        foreach (HealWoundedInfo healWoundedInfo in m_woundedHealList)
        {
            num += healWoundedInfo.troopHealCount;
        }
        return num;
    }

    /// <summary>
    /// Only rows with a positive selection are sent, as troop id to count pairs.
    /// </summary>
    private List<KeyValuePair<int, int>> priv_getWoundedList()
    {
        List<KeyValuePair<int, int>> array = new List<KeyValuePair<int, int>>();
        foreach (HealWoundedInfo healWoundedInfo in m_woundedHealList)
        {
            if (healWoundedInfo.troopHealCount <= 0)
            {
                continue;
            }
            array.Add(new KeyValuePair<int, int>(healWoundedInfo.troopId, healWoundedInfo.troopHealCount));
        }
        return array;
    }

    /// <summary>
    /// Heal button path while the city already has a heal queue. It offers to finish the first
    /// queue item with gems and, once paid, flags the menu so OnSpeedupOK starts the selected heal.
    /// With no queue it falls through to a plain heal.
    /// </summary>
    private void priv_directHeal()
    {
        if (!priv_checkIsCanHeal())
        {
            return;
        }
        List<HealQueue.HealQueueItem> queueByCityId = HealQueue.instance().GetQueueByCityId(m_cityId);
        if (RuntimeServices.EqualityOperator(queueByCityId, null) || queueByCityId.Count == 0)
        {
            priv_clickHeal();
            return;
        }
        HealQueue.HealQueueItem healQueueItem = queueByCityId[0];
        // The gem price is the speed-up cost of the first item's remaining time, truncated to
        // whole seconds.
        int num = (int)healQueueItem.timeRemaining;
        SpeedUp instance = SpeedUp.instance();
        int num2 = instance.getTotalGemCost(num);
        string arString = KBN.Datas.getArString("HealModal.QueueFull");
        Utility.instance().InstantFinishEvent((long)num, num2, arString, 3033, delegate(int directBuyFlag, int _curPrice, KBN.Payment.PaymentElement paymentDat)
        {
            List<KeyValuePair<int, int>> array2 = priv_getWoundedList();
            string itemListString = instance.getItemListString(num);
            m_isNeedCreateNewHealQueue = true;
            instance.useInstantSpeedUp(SpeedUp.PLAYER_ACTION_HEAL, num2, itemListString, healQueueItem.id, m_cityId);
        });
    }

    /// <summary>
    /// Starts a timed heal for the selected rows at zero gems. The list is built before the request
    /// so the queue entry and the local bookkeeping use exactly what was sent, even if selections
    /// change while waiting.
    /// </summary>
    private void priv_clickHeal()
    {
        if (!priv_checkIsCanHeal())
        {
            return;
        }
        List<KeyValuePair<int, int>> freshWoundedList = priv_getWoundedList();
        UnityNet.reqDoHeal(m_cityId, 0, false, (string)null, freshWoundedList, delegate(HashObject dat)
        {
            // A reply without ok set to true leaves local state unchanged.
            if (!RuntimeServices.EqualityOperator(dat["ok"].Value, true))
            {
                return;
            }
            long[] array = priv_getCostResource();
            long num = _Global.INT64(dat["startTime"]);
            long num2 = _Global.INT64(dat["endTime"]);
            int num3 = _Global.INT32(dat["queueId"]);
            // Records the server's queue id and start and end times locally before the menu
            // closes.
            HealQueue.instance().AddQueue(num3, m_cityId, num, num2, freshWoundedList);
            priv_doHealOK(freshWoundedList);
        });
    }

    /// <summary>
    /// Instant heal for the cached gem price; too few gems opens the payment menu instead. Prices
    /// at or above gemsMaxCost need confirmation in SpeedUpDialog unless its hint is off, and the
    /// request then runs only from the dialog's action.
    /// </summary>
    private void priv_clickInstantHeal()
    {
        if (!priv_checkIsCanHeal())
        {
            return;
        }
        if (Payment.instance().Gems < this.m_calcedCacheGemsCost)
        {
            MenuMgr.getInstance().PushPaymentMenu();
            return;
        }
        List<KeyValuePair<int, int>> freshWoundedList = priv_getWoundedList();
        int costTime = priv_getCostTime();
        string itemListString = SpeedUp.instance().getItemListString(costTime);
        Action action = delegate()
        {
            UnityNet.reqDoHeal(m_cityId, m_calcedCacheGemsCost, false, itemListString, freshWoundedList, delegate(HashObject dat)
            {
                if (!RuntimeServices.EqualityOperator(dat["ok"].Value, true))
                {
                    return;
                }
                // Gems are deducted locally only after success, using the cached field as it
                // stands when the reply arrives.
                Payment.instance().SubtractGems(m_calcedCacheGemsCost);
                DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.Heal, freshWoundedList);
                priv_doHealOK(freshWoundedList);
            });
        };
        bool speedUpIsOpenHint = SpeedUp.instance().GetSpeedUpIsOpenHint();
        if (m_calcedCacheGemsCost >= GameMain.instance().gemsMaxCost() && !speedUpIsOpenHint)
        {
            Hashtable hashtable = new Hashtable(new Boo.Lang.Hash
            {
                { "price", m_calcedCacheGemsCost }
            });
            MenuMgr.getInstance().PushMenu("SpeedUpDialog", hashtable, "trans_zoomComp");
            SpeedUpDialog speedUpDialog = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
            if (speedUpDialog != null)
            {
                speedUpDialog.setAction(action);
            }
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Static hook after an instant speed-up. It refreshes the hospital menu's list and, if this
    /// popup is open with a heal pending from priv_directHeal, clears the flag before healing so
    /// the heal starts only once.
    /// </summary>
    public static void OnSpeedupOK()
    {
        MenuMgr instance = MenuMgr.getInstance();
        HospitalMenu hospitalMenu = (HospitalMenu)instance.getMenu("HospitalMenu");
        if (hospitalMenu != null)
        {
            hospitalMenu.InitTrainItem();
        }
        HospitalHealPopMenu hospitalHealPopMenu = (HospitalHealPopMenu)instance.getMenu("HospitalHealPopMenu");
        if (!(hospitalHealPopMenu == null) && hospitalHealPopMenu.m_isNeedCreateNewHealQueue)
        {
            hospitalHealPopMenu.m_isNeedCreateNewHealQueue = false;
            hospitalHealPopMenu.priv_clickHeal();
        }
    }

    /// <summary>
    /// Compares the cached selected count with the free heal slots, which are all slots minus
    /// troops already healing. Example: 500 slots, 300 in queue and 250 selected leave 200 free, so
    /// an over-limit error is shown and false returned.
    /// </summary>
    private bool priv_checkIsCanHeal()
    {
        if (m_needHealCount == 0)
        {
            return false;
        }
        int num = checked(HospitalMenu.GetAllWorkSlotCountForHeal(m_cityId) - HealQueue.instance().GetTotalInHealCountInCity(m_cityId));
        if (m_needHealCount <= num)
        {
            return true;
        }
        string arString = Datas.getArString("Error.Overlimit");
        ErrorMgr instance = ErrorMgr.instance();
        instance.PushError(null, arString, true);
        return false;
    }

    /// <summary>
    /// Speed-up items and finished heals change the gem price and the free slots, so both refresh
    /// the totals.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        if (type == "speedup_items_updated" || type == "heal_complete")
        {
            priv_updateHealInfo();
        }
    }

    /// <summary>
    /// Order matters here: the resource loop sets the enough-resources flag that priv_calcCostGems
    /// reads at the end, and m_needHealCount is set before the button states use it.
    /// </summary>
    private void priv_updateHealInfo()
    {
        long[] costResource = priv_getCostResource();
        long[] ownerResource = priv_getOwnerResource();
        m_calcedCacheIsHaveEnoughResource = true;
        for (int i = 0; i != costResource.Length; i = checked(i + 1))
        {
            m_resourceCost[i].txt = _Global.NumSimlify(costResource[i]);
            if (costResource[i] <= ownerResource[i])
                m_resourceCost[i].SetNormalTxtColor(FontColor.Black);
            else
            {
                m_resourceCost[i].SetNormalTxtColor(FontColor.Red);
                m_calcedCacheIsHaveEnoughResource = false;
            }
        }
        int num = HospitalMenu.GetAllWorkSlotCountForHeal(m_cityId);
        num = checked(num - HealQueue.instance().GetTotalInHealCountInCity(m_cityId));
        string text = null;
        m_needHealCount = priv_calcCurNeedHealCount();
        // Shows selected over free slots, with the selected part in red when it exceeds the free
        // slots.
        text = ((m_needHealCount <= num) ? "<color=#9a6431>{0}/{1}</color>" : "<color=red>{0}</color><color=#9a6431>/{1}</color>");
        m_healCount.txt = string.Format(text, m_needHealCount.ToString(), num.ToString());
        m_healTime.txt = _Global.timeFormatStr((long)priv_getCostTime());
        if (m_needHealCount == 0)
            m_btnInstantHeal.changeToGreyNew();
        else
            m_btnInstantHeal.changeToGreenNew();
        // Heal needs a selection and enough resources; it then starts a queue directly, or goes
        // through priv_directHeal when a queue is already running.
        if (m_needHealCount != 0 && m_calcedCacheIsHaveEnoughResource)
        {
            m_btnHeal.changeToBlueNew();
            if (HealQueue.instance().GetQueueByCityId(m_cityId).Count == 0)
                m_btnHeal.OnClick = new Action(priv_clickHeal);
            else
                m_btnHeal.OnClick = new Action(priv_directHeal);
        }
        else 
            m_btnHeal.changeToGreyNew();
        m_calcedCacheGemsCost = priv_calcCostGems();
        m_healGems.txt = m_calcedCacheGemsCost.ToString();
    }

    /// <summary>
    /// Shared success path. It updates hospital data, notifies listeners and deducts resources only
    /// when they were sufficient, since a short instant heal already priced them in gems, then
    /// closes.
    /// </summary>
    private void priv_doHealOK(List<KeyValuePair<int, int>> wounded)
    {
        HospitalMenu.DoneHealOK(m_cityId, wounded);
        MenuMgr.getInstance().sendNotification("hospital_data_changed", null);
        if (m_calcedCacheIsHaveEnoughResource)
        {
            long[] array = priv_getCostResource();
            priv_subOwnerResource(array);
        }
        close();
    }
}
