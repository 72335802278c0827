/*
 * Tracks construction jobs per city and applies their results when they end. init reads each
 * city's entries from the seed's queue_con section. parseQueue turns each entry into a
 * QueueElement, and add files it into a CityQueue that is created on first use. update, called
 * repeatedly, has every CityQueue refresh its remaining times; for each element that has run out,
 * it writes the new building state into the seed or refunds a demolished building, removes the
 * element and notifies quests, decorations, menus and the tutorial. The lookup wrappers return
 * false or null for cities that have no queue, and a game restart drops the singleton.
 */
using System;
using System.Collections;
using Boo.Lang;
using KBN;
using UnityEngine;

[System.Serializable]
public class BuildingQueueMgr
{

	[System.NonSerialized]
	static  BuildingQueueMgr singleton ;
	/// <summary>
	/// Holds CityQueue objects, one per city id as created by add, which getCityQueue searches
	/// linearly.
	/// </summary>
	UnityScript.Lang.Array cities ;
	/// <summary>
	/// Seed from the last init call. getBuildingSlotIdById reads it, so init must run before
	/// entries without a slot field can be resolved.
	/// </summary>
	HashObject seed ;

/// <summary>
/// Ordered list of QueueElements for one city. The element at the head is the one that cancel and
/// help updates act on.
/// </summary>
[System.Serializable]
public class CityQueue
{
    [System.NonSerialized]
    public static int MAX_CNT =1;
    public int cityId ;
    public UnityScript.Lang.Array buildingQueue ;
    public CityQueue ()
    {
        buildingQueue = new UnityScript.Lang.Array();
    }

    public virtual bool  full ()
    {
        return buildingQueue.length >= MAX_CNT;
    }

    public virtual BuildingQueueMgr.QueueElement  first ()
    {
        return (buildingQueue.length <= 0) ? null : buildingQueue[0] as BuildingQueueMgr.QueueElement;
    }

    public virtual bool  finish (int slotId )
    {
        var result  = false;
        // Only the first element on the slot gets its end time zeroed, and the return value says
        // whether any element matched.
        for (var i = 0; i < buildingQueue.length; i++) {
            var element = buildingQueue[i] as QueueElement;
            if (element.slotId == slotId) {
                element.endTime = 0;
                result =true;
                break;
            }
        }
        return result;
    }

    public virtual bool  add (BuildingQueueMgr.QueueElement element )
    {
        // The capacity limit applies only to elements with a positive duration, so zero-length
        // ones are accepted even when full. The view is told of the start only when this city is
        // the one on screen.
        if (full() && element.needed > 0)
            return false;
        buildingQueue.Add (element);
        if(this.cityId == GameMain.instance().getCurCityId())
        {
            GameMain.instance().onBuildingStart(element.slotId, element.itemType, element.level,element);
        }
        return true ;
    }

    public virtual QueueItem  cancel ()
    {
        // Does not remove the element. With timeRemaining at 0, the next update treats it as
        // finished, runs the full completion path and then removes it.
        if (buildingQueue.length > 0)
        {
            var el = first();
            el.endTime = KBN.GameMain.unixtime();
            el.timeRemaining =0;
            return el;
        }
        return null;
    }

    public virtual QueueItem  cancel (int slotId )
    {
        var f = first();
        // Only the element at the head of the queue can be cancelled by slot.
        if (f != null && f.slotId == slotId)
            return cancel();
        return null ;
    }

    public virtual bool  slotBusy (int slotId )
    {
        QueueElement e  = null;
        for (var i = 0; i < buildingQueue.length; i++)
        {
            e = buildingQueue[i] as QueueElement;
            if (e.slotId == slotId)
                return true;
        }
        return false ;
    }

    public virtual void update ()
    {
        QueueElement el  = null;
        var j  = 0;
        // Walks backwards so that RemoveAt on a finished element doesn't shift elements still to
        // be visited.
        for (var i= buildingQueue.length-1; i>=0; i--)
        {
            el = buildingQueue[i] as QueueElement;
            // A job that is still running is recomputed and kept. Completion is handled on a later
            // tick, once timeRemaining is no longer positive.
            if (el.timeRemaining > 0)
            {
                el.calcRemainingTime ();
                continue;
            }

            SoundMgr.instance().PlayEffect("end_construction","Audio/");
            // Level 0 marks a demolition. The level still in the seed picks the cost row, and a
            // quarter of each resource index 0 to 4 is refunded: a cost of 1000 returns 250, and
            // integer division drops any remainder. Otherwise the slot's seed entry is replaced
            // with the new type, level, slot and id.
            if (el.level == 0)      //destroied
            {
                var seed  = GameMain.instance().getSeed ();
                var level  = KBN._Global.INT32(seed["buildings"]["city" + cityId]["pos" + el.slotId]["a1"].Value);
                for (j = 0; j <= 4; j++)
                {
                    Resource.instance().addToSeed(j, KBN._Global.INT64(KBN.GameMain.GdsManager.GetGds<GDS_Building>().getCostResource(el.itemType, level, j)) / 4, cityId );
                }
                Resource.instance().UpdateRecInfo ();
                Building.instance().BuildDestroyed (el.slotId, cityId );
            }
            else
                GameMain.instance().getSeed ()["buildings"]["city" + cityId]["pos" + el.slotId] =new HashObject( new Hash {
                {"a0", el.itemType + ""},
                {"a1", el.level + ""},
                {"a2", el.slotId + ""},
                {"a3", el.id + ""}
            });

            //BEGINNER PROTECTION FINISHED
            if (el.slotId == 0 && el.level == 5) {
                var timestamp = KBN.GameMain.unixtime();
                var seed2 = GameMain.instance().getSeed();
                // Reaching level 5 on slot 0 ends beginner protection early, but only if its
                // expiry still lies in the future; the expiry is then zeroed and the buff
                // refreshed.
                if (KBN._Global.parseTime(seed2["player"]["beginnerProtectionExpireUnixTime"]) > timestamp) {
                    seed2["player"]["beginnerProtectionExpireUnixTime"].Value = 0;
                    BuffAndAlert.instance().updateBuff(0, -1);
                }
            }
            // Removed before the calls below, so slotBusy and first no longer report it while they
            // run.
            buildingQueue.RemoveAt(i);
            
            
            BuildingDecMgr.getInstance().checkIsConditionReach(el.itemType);
        
            DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.QUEST_TYPE_UPGRADE_BUILDING, new Hash{
                {"buildingId", el.itemType},
                {"level", el.level},
                {"lastLevel", el.lastLevel}
            });
            
            // onBuildingFinish goes only to the city being shown, while the notification and
            // tutorial check fire for any city.
            if(this.cityId == GameMain.instance().getCurCityId())
            {
                GameMain.instance().onBuildingFinish(el.slotId, el.itemType, el.level, el.lastLevel);
            }
            
            MenuMgr.getInstance().sendNotification("building_progress_complete", el);
            KBN.FTEMgr.getInstance().checkNextFTE(new int[]{FTEConstant.Step.BUILD_HOUSE_COMPLETE, FTEConstant.Step.UP_BUILD_COMPLETE,  FTEConstant.Step.BUILD_ACADEMY_COMPLETE, FTEConstant.Step.UP_BUILD_SPEED_2_LEVELUP});
            
    }
}

}
    
    
/// <summary>
/// Building-specific queue entry. It adds the slot it occupies, the previous level and a progress
/// value to QueueItem, and marks itself as a building entry.
/// </summary>
[System.Serializable]
public class QueueElement : QueueItem
{
    public int lastLevel ;
    public int progress ;
    public int slotId ;
    public QueueElement ()
    {
        classType = QueueType.BUILDING;
    }

    public override string ToString ()
    {
        return string.Format("QueueElement: lastLevel={0}, progress={1}, slotId={2}, classType={3}", lastLevel, progress, slotId, classType);
    }
}



	public  static  BuildingQueueMgr instance ()
	{
		if (singleton == null)
		{
			singleton = new BuildingQueueMgr();

			// The restart hook clears the singleton, so the first call after a restart builds a
			// fresh, empty manager.
			GameMain.instance().resgisterRestartFunc (new System.Func<object>(()  => {
                singleton = null;
                return null;
            }));
		}
		return singleton;
	}
	
	public  BuildingQueueMgr ()
	{
		cities = new UnityScript.Lang.Array();
	}
	
	public virtual void  init (HashObject sd )
	{
		var keys = (UnityScript.Lang.Array)(System.Array)KBN._Global.GetObjectKeys(sd["queue_con"]);
		UnityScript.Lang.Array queueArray = null;
		var cid = 0;
        seed = sd;
		for (var i = 0; i < keys.length; i++)
		{

		    // Keys look like "city12", and stripping the "city" prefix gives city id 12. Each
		    // value under that key is one queue entry passed to add.
		    cid = KBN._Global.INT32((keys[i] as string).Substring("city".Length));
			queueArray = (UnityScript.Lang.Array)(System.Array)(object[])KBN._Global.GetObjectValues(sd["queue_con"][keys[i] as string]);
			for (var j = 0; j < queueArray.length; j++)
				@add(cid, queueArray[j]);
		}

	}
       
	public virtual void  update ()
	{
		var i = 0;
        CityQueue cq = null;
		for (; i<cities.length; i++)
		{
		    cq = cities[i] as CityQueue;
			cq.update();
		}
	}
       
	/// <summary>
	/// Returns false when the entry can't be parsed or its slot can't be resolved, or when the
	/// city's queue rejects it.
	/// </summary>
	public virtual bool  add (int cityId, object buildingArray )
	{
		var tmp  = this ;
		var element  = tmp.parseQueue (cityId, buildingArray );
		if (element == null) {
            return false;
        }
		
		var cityQueue = tmp.getCityQueue(cityId);
		if ( cityQueue == null )
		{
			cityQueue = new CityQueue();
			cityQueue.cityId = cityId;
			cities.Add(cityQueue);
		}
		return cityQueue.add(element);
	}
	
	public virtual bool  full ( int cityId )
	{
        var cityQueue = getCityQueue(cityId); ;
        return (cityQueue != null )? cityQueue.full() : false;
	}
	
	public virtual QueueElement  first ( int cityId )
	{
        var cityQueue = getCityQueue(cityId); ;
        return (cityQueue != null )? cityQueue.first() : null;
	}
	
	public virtual bool  finish ( int  cityId, int slotId )
	{
        var cityQueue = getCityQueue(cityId); ;
        return (cityQueue != null )&& cityQueue.finish(slotId);
	}
	
	public virtual bool  slotBusy ( int cityId, int slotId )
	{
        var cityQueue = getCityQueue(cityId); ;
        return (cityQueue != null )? cityQueue.slotBusy(slotId): false;
	}
	
	public virtual void  updateBuildingQueueWithHelpData ( int cid, HashObject hObj )
	{
        var cQue  = this.getCityQueue(cid);
	    if (cQue != null)
	    {
            var elem = cQue.first();
            var _endTime = (long)KBN._Global.parseTime(hObj["endTime"]);
            // Help data applies only to the head element with the same id, and only when the new
            // end time is not later than the current one, so help can shorten a job but never
            // lengthen it.
            if (elem != null && elem.id == KBN._Global.INT32(hObj["bid"]) && _endTime <= elem.endTime)
            {
                elem.startTime = (long)KBN._Global.parseTime(hObj["beginTime"]);
                elem.endTime = _endTime;
                elem.help_cur = KBN._Global.INT32(hObj["help_cur"]);
                elem.help_max = KBN._Global.INT32(hObj["help_max"]);
                elem.calcRemainingTime();
            }
	    }
	}
	
	public virtual CityQueue getCityQueue (int cityId )
	{
	    var i=0;
        var temp = null as BuildingQueueMgr.CityQueue;
		for (i=0; i<cities.length; i++)
		{
            temp = cities[i] as BuildingQueueMgr.CityQueue;
			if (temp.cityId == cityId)
				return temp;
		}
		return null;
	}
	
    public virtual QueueItem cancelSlot(int slotId, int cityId)
    {
        var cityQueue = getCityQueue(cityId);
        return cityQueue == null ? null : cityQueue.cancel(slotId);
    }

	public virtual QueueItem cancel( int cityId)
	{
        var cityQueue = getCityQueue(cityId);
        return (cityQueue != null) ? cityQueue.cancel() : null;
	}
	
    //init will call
	private QueueElement  parseQueue ( int cityId, object _queueArray )
	{
		var tmp  = this ;
		// Accepts either a HashObject or a plain Hashtable; null input gives null.
		if (_queueArray == null)
			return null;
			
		var queueArray  = _queueArray as HashObject;
		if (queueArray == null)
			queueArray = new HashObject(_queueArray as System.Collections.Hashtable);
		var q  = new QueueElement();
		q.cityId = cityId;
		q.itemType = KBN._Global.INT32(queueArray["a0"]);
		q.level = KBN._Global.INT32(queueArray["a1"]);
		q.id = KBN._Global.INT32(queueArray["a2"]);
		q.startTime = (long)KBN._Global.parseTime( queueArray["a3"]);
		q.endTime = (long)KBN._Global.parseTime( queueArray["a4"]);
		// needed is the full duration: a start of 1000 and an end of 1600 give 600. A value of
		// zero lets add bypass the capacity limit.
		q.needed = q.endTime - q.startTime;
        q.progress = KBN._Global.INT32(queueArray["a6"]);
        q.help_cur = KBN._Global.INT32( queueArray["a7"]);
        q.help_max = KBN._Global.INT32( queueArray["a8"]);
        q.lastLevel = KBN._Global.INT32( queueArray["a10"]);
        var data = Datas.instance();
		q.itemName = KBN.Datas.getArString("buildingName." + "b" + q.itemType);
		// The slot comes from a9 when present; otherwise it is looked up from the building id in
		// the seed.
		if (queueArray["a9"] != null && queueArray["a9"].Value != null)
			q.slotId = KBN._Global.INT32(queueArray["a9"]);
		else
			q.slotId = tmp.getBuildingSlotIdById(cityId, q.id);

		var c  = KBN.GameMain.unixtime();
		q.timeRemaining = q.endTime-c;
		
		// An unresolved slot of -1 discards the entry, so add returns false for it.
		if (q.slotId < 0)
			q = null;

		return q;
	
	}

	int getBuildingSlotIdById ( int cityId,  int bid )
	{
        var cityseed = seed["buildings"]["city" + cityId]; 
		var allinfo = (UnityScript.Lang.Array)(System.Array)(object[])KBN._Global.GetObjectValues(cityseed);
        var cnt = 0;
        var xkey = "a";
        // Scans the city's building entries from last to first, matching a3 against the building
        // id and returning that entry's a2 as the slot, or -1 when nothing matches.
        for (cnt = allinfo.length - 1; cnt >= 0; cnt--) 
        {  
            if ( KBN._Global.INT32((allinfo[cnt] as HashObject)[xkey+3]) == bid) {
                return KBN._Global.INT32((allinfo[cnt] as HashObject)[xkey+2]);
            }
	    }

	    return -1;
	}
	
}
