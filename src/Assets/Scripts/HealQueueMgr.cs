/*
 * Keeps the hospital heal queues as one lazily created shared instance built on BaseQueueMgr. init
 * empties every queue and rebuilds items from the game seed's "hospital_queue" table, and AddQueue
 * adds a single item from explicit times and troop counts; both place items with add2Queue. The
 * queueItemAdded and queueItemRemoved overrides open or close the building animation for the
 * current city, report healed units to daily quests, notify menus and schedule a seed refresh.
 * Queries gather items from all queues and filter them by city id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public class HealQueue : BaseQueueMgr
{

    [NonSerialized()]
    static HealQueue m_healQueue;
    public HealQueue()
        : base()
    {

    }

    public static HealQueue instance()
    {
        if (m_healQueue == null)
            m_healQueue = new HealQueue();

        return m_healQueue;
    }

    public virtual void init(HashObject sd)
    {
        // Clearing first makes repeated init calls rebuild the queues instead of adding duplicate
        // items.
        clearAll();
        HashObject seed = GameMain.instance().getSeed();
        HashObject hq = seed["hospital_queue"];

        if (hq == null)
            return;

        int cityId;
        int queueId;
        foreach (DictionaryEntry i in hq.Table)
        {
            string cityKey = i.Key as String;
            // City keys carry one leading prefix character before the numeric id, so a key such as
            // "x12" yields city 12.
            cityKey = cityKey.Substring(1);

            cityId = KBN._Global.INT32(cityKey);

            foreach (DictionaryEntry j in (i.Value as HashObject).Table)
            {
                // Queue keys use the same one-character prefix, which is stripped before parsing
                // the queue id.
                queueId = KBN._Global.INT32((j.Key as string).Substring(1));
                priv_addQueueItem(cityId, queueId, j.Value as HashObject);
            }
        }

        MenuMgr.getInstance().UpdateTrainProgress();
    }

    //troopCnt :the dictionary stand for the heal unit's type and count.
    public virtual void AddQueue(int queueId, int cityId, long startTime, long endTime, IEnumerable<KeyValuePair<int, int>> troopCnt)
    {
        HealQueueItem item = new HealQueueItem(cityId, queueId, startTime, endTime, troopCnt);
        add2Queue(item, queueId);
        MenuMgr.getInstance().UpdateTrainProgress();
    }

    /// <summary>
    /// Scans every item of every queue, so an unknown city gives an empty list rather than null.
    /// </summary>
    public virtual List<HealQueueItem> GetQueueByCityId(int cityId)
    {
        List<HealQueueItem> list = new List<HealQueueItem>();
        foreach (BaseQueue bq in GetQueueList())
        {
            foreach (HealQueueItem hqi in bq.GetData())
            {
                if (hqi.cityId == cityId)
                {
                    list.Add(hqi);
                }
            }
        }

        return list;
    }

    public virtual List<HealQueueItem> Queue()
    {
        int cityId = GameMain.instance().getCurCityId();
        return GetQueueByCityId(cityId);
    }

    public override void queueItemAdded(QueueItem qItem, int qId)
    {
        // The animation changes only when the item belongs to the city currently shown.
        if (qItem.cityId == GameMain.instance().getCurCityId())
            GameMain.instance().setBuildingAnimationOfCity(22, "Open");
    }

    public override void queueItemRemoved(QueueItem qItem, int qId)
    {
        // Heal counts go to the daily quest check before the completion notice is sent and the
        // animation is closed.
        CheckDailyQuestProgress(qItem as HealQueueItem);

        MenuMgr.getInstance().sendNotification("heal_complete", null);

        if (qItem.cityId == GameMain.instance().getCurCityId())
            GameMain.instance().setBuildingAnimationOfCity(22, "Close");

        GameMain.instance().invokeUpdateSeedInTime(2);  //update seed after 2 second
    }

    private void CheckDailyQuestProgress(HealQueueItem qItem)
    {
        Dictionary<int, int> healDict = new Dictionary<int, int>();

        // Copies the item's unit pairs into a dictionary for the quest check; a repeated unit type
        // would keep its last count.
        foreach (KeyValuePair<int, int> data in qItem.UnitData)
        {
            healDict[data.Key] = data.Value;
        }

        DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.HE, healDict);
    }

    public virtual void checkAnimationState()
    {
        if (NeedShowAnimation)
            GameMain.instance().setBuildingAnimationOfCity(22, "Open");
        else
            GameMain.instance().setBuildingAnimationOfCity(22, "Close");
    }

    public virtual bool NeedShowAnimation
    {
        get
        {
            List<HealQueueItem> curCityList = Queue();

            // True as soon as the current city has at least one heal item.
            return !(curCityList.Count == 0);
        }
    }

    /// <summary>
    /// 在治疗队列中的伤兵数量，注意不是可领取的治疗伤兵总数
    /// </summary>
    /// <returns></returns>
    public virtual int GetTotalInHealCountInCity(int cityId)
    {
        int total = 0;
        List<HealQueueItem> list = GetQueueByCityId(cityId);

        // Adds TotalHeal for each of the city's items; items of 30 and 20 units give 50.
        foreach (HealQueueItem finishedQueue in list)
        {
            total += finishedQueue.TotalHeal;
        }

        return total;
    }

	/// <summary>
	///  // 属性TotalInHealCountInCurrentCity是一个**只读属性**
	///  // Pobiera liczbę leczonych jednostek w bieżącym mieście.
	/// </summary>
    public virtual int TotalInHealCountInCurrentCity
    {
        get
        {
            int cityId = GameMain.instance().getCurCityId();
            return GetTotalInHealCountInCity(cityId);
        }
    }

	/// <summary>
	/// 属性IsHaveEmptySlotByHeal是一个**只读属性**
	/// </summary>
    public virtual bool IsHaveEmptySlotByHeal
    {
        get
        {
            // Reports an empty slot only when the current city has no heal items at all.
            return Queue().Count == 0;
        }
    }

    void priv_addQueueItem(int cityId, int queueId, HashObject src)
    {
		var state = KBN._Global.INT32(src["status"]);//status: 1 for running，0 for died
        // Any status other than 0 is kept and queued.
        if (state == 0)
            return;
       
        HealQueueItem item = new HealQueueItem(cityId, queueId, src);
        add2Queue(item, queueId);
    }

    [Serializable()]
    public class HealQueueItem : QueueItem
    {
        public Dictionary<int, int> m_unitDat = null;
        public int m_totalUnit = 0;
        public HealQueueItem(int cityId, int queueId, long start, long finish, IEnumerable<KeyValuePair<int, int>> troopCnt)
            : base()
        {
            itemName = KBN.Datas.getArString("Hospital.Barname");
            this.cityId = cityId;
            id = queueId;
            classType = QueueType.HEAL;
            startTime = start;
            endTime = finish;
            // Remaining time is the full duration here, e.g. start 1000 and finish 1600 give 600,
            // whereas the seed constructor measures from the current time.
            timeRemaining = finish - start;

            //load heal data
            Dictionary<int, int> unitData = new Dictionary<int, int>();
            m_totalUnit = 0;

            foreach (KeyValuePair<int, int> data in troopCnt)
            {
                // Dictionary.Add throws if troopCnt lists the same unit type twice.
                unitData.Add(data.Key, data.Value);
                m_totalUnit += data.Value;
            }

            // With no troops m_unitDat stays null, so UnitData returns null for such an item.
            if (unitData.Count != 0)
                m_unitDat = unitData;
        }

        public HealQueueItem(int cityId, int queueId, HashObject src)
        {
            this.cityId = cityId;
            classType = QueueType.HEAL;
            id = queueId;
            startTime = (long)KBN._Global.parseTime(src["startTime"]);
            endTime = (long)KBN._Global.parseTime(src["endTime"]);
            // Counts from the current unix time, so an item that has already finished gets a
            // negative value.
            timeRemaining = endTime - KBN.GameMain.unixtime();

            itemName = KBN.Datas.getArString("Hospital.Barname");

            //laod heal data
            string unit = "unit";
            Dictionary<int, int> unitData = new Dictionary<int, int>();
            m_totalUnit = 0;
            foreach (DictionaryEntry i in src.Table)
            {
                string itemKey = i.Key as String;
                // Only entries whose key starts with "unit" hold troop counts; the rest of the key
                // is the unit type, so "unit5" with value 12 adds type 5 with 12 units.
                if (itemKey.Length < unit.Length || itemKey.Substring(0, unit.Length) != unit)
                    continue;

                int count = KBN._Global.INT32(i.Value);
                // Zero or negative counts are skipped and add nothing to the total.
                if (count <= 0)
                    continue;

                m_totalUnit += count;
                string unitType = itemKey.Substring(unit.Length);
                int type_id = KBN._Global.INT32(unitType);
                unitData.Add(type_id, count);
            }

            if (unitData.Count != 0)
                m_unitDat = unitData;
        }

        public override int TotalHeal
        {
            get { return m_totalUnit; }
        }

        public override IEnumerable<KeyValuePair<int, int>> UnitData
        {
            get { return m_unitDat; }
        }
    }
}
