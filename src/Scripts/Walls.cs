/*
 * Keeps a per-city model of wall defence units on top of a shared seed data tree. Unit counts live
 * under seed["fortifications"] and training slots under seed["fortify_queue"]. Walls is a lazily
 * built singleton: init must run first so that seed is set, and it then fills the unit lists and
 * the queue cache. QueueClass picks the running slot, sorts the waiting ones by eta and mirrors
 * them into TrainInfo entries; Update polls that cache and fires completion effects. Training and
 * cancelling send UnityNet requests, and their callbacks write the server result back into the
 * seed, resources and unit counts.
 */
using UnityEngine;
using KBN;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Walls : KBN.Walls 
{
	/// <summary>
	/// Set back to null by the restart callback that instance() registers, so the next instance()
	/// call builds a fresh object.
	/// </summary>
	[System.NonSerialized]
	static private Walls singleton	= null;
	
	/// <summary>
	/// Every count and queue lookup reads this tree, so init must have stored it before any other
	/// member runs.
	/// </summary>
	private HashObject seed;
	/// <summary>
	/// Holds every fortification type from the troop data table, rebuilt by InitTroopList;
	/// troopListInCurCity holds the same objects, filtered to the current city.
	/// </summary>
	public UnityScript.Lang.Array troopList = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array troopListInCurCity = new UnityScript.Lang.Array();
	/// <summary>
	/// Its cached train queue always belongs to the current city and is rebuilt on init and after a
	/// city change.
	/// </summary>
	public QueueClass Queue = new QueueClass();

	[System.Serializable]
	public class TroopInfo {
		public int typeId	;  // Unit Type eg. 26 for Pikemen
		
		public int traintime;  //Time to construct one unit in seconds
		
		public string troopName;  //Name of Unit
		public string description;
		public UnityScript.Lang.Array requirements;
		/// <summary>
		/// Copied from the seed count when the entry is built; UpadateTroopList refreshes it after
		/// counts change.
		/// </summary>
		public long owned;
		
		public int attack;  //How much damage this unit does per second if it is part of a defending army
		public int health;  //How much damapge this unit can take before dying
		public int might; 
		
		
		public	bool bLocked = false; //If the selected amount has some issues
		
		public long selectNum; //The amount selected for training
		
		public  System.Int32 actType;	//the march type
		public  System.Int32 level;
		public  System.Int32 lifeRate;
		public  System.Int32 attackRate;
		public bool trainable;
		
		/// <summary>
		/// A string of per-city flags; CanTrainInThisCity reads the character at city order minus
		/// one and needs it to be "1".
		/// </summary>
		public string needCityOrder;
		
		/// <summary>
		/// Allocates requirements so a new entry never starts with a null array.
		/// </summary>
		public TroopInfo()
		{
			requirements = new UnityScript.Lang.Array();
		}
		
		/// <summary>
		/// Sorts by level first and by actType only on a tie, both ascending: level 1 type 3 comes
		/// before level 2 type 1, and 0 is returned only when both fields match.
		/// </summary>
		public static int CompareByLevelAndType( TroopInfo l, TroopInfo r )
		{  
			if ( l.level < r.level )
				return -1 ;
			else if( l.level > r.level )
				return 1 ;
			else if( l.actType < r.actType )
				return -1;
			else if( l.actType > r.actType )
				return 1 ;
			else
				return 0 ;
			
		}
		
	}

	/// <summary>
	/// One queue entry as the UI sees it: quant is the amount ordered, owned is the count of that
	/// type when parsed, and canCancel comes from the slot flag.
	/// </summary>
	[System.Serializable]
	public class TrainInfo : QueueItem {
		public int quant;
		public int owned;
		public bool canCancel;
		public TrainInfo(){}
	}
	
	/// <summary>
	/// Wraps seed["fortify_queue"]["c"+cityId], a map of slots keyed "f"+id, each with id, type,
	/// quant, eta, ticker and canCancel; m_trainQueue is a derived cache rebuilt by
	/// SynDataWithSeed.
	/// </summary>
	[System.Serializable]
	public class QueueClass {
		public HashObject seed;
		public UnityScript.Lang.Array m_trainQueue;

		public QueueClass(){
			m_trainQueue = new UnityScript.Lang.Array();
		}
		
		/// <summary>
		/// The seed must be stored before the sync, because SynDataWithSeed reads it through
		/// slots().
		/// </summary>
		public virtual void init(HashObject sd)
		{
			seed = sd;
			SynDataWithSeed();
		}
		
		/// <summary>
		/// Returns every slot of the city, including idle ones whose eta has already passed.
		/// </summary>
		public virtual UnityScript.Lang.Array slots(int cityId)
		{
			return (UnityScript.Lang.Array)KBN._Global.GetObjectValues(seed["fortify_queue"]["c"+cityId]);
		}
		
		public virtual UnityScript.Lang.Array GetTraiQueue()
		{
			return m_trainQueue;
		}
		
		/// <summary>
		/// needed is eta minus ticker and timeRemaining is eta minus now: ticker 1000, eta 1300 and
		/// now 1100 give needed 300 and remaining 200. owned is read for the current city whatever
		/// cityId is passed.
		/// </summary>
		public virtual TrainInfo ParseQueue(HashObject slot, int cityId)
		{
			Datas data = Datas.instance();
			TrainInfo info = new TrainInfo();
			info.id = KBN._Global.INT32(slot["id"]);
			info.itemType = KBN._Global.INT32(slot["type"]);;
			info.itemName = KBN.Datas.getArString("fortName.f"+info.itemType);
			info.quant = KBN._Global.INT32(slot["quant"]);
			info.cityId = cityId;
			info.endTime = KBN._Global.parseTime(slot["eta"]);
			info.startTime = KBN._Global.parseTime(slot["ticker"]);
			info.canCancel = KBN._Global.INT32(slot["canCancel"]) == 1;
			info.needed = info.endTime - info.startTime;
			info.timeRemaining = info.endTime - KBN.GameMain.unixtime();
			info.owned = Walls.instance().getUnitCountForType(info.itemType);
			info.classType = QueueType.fortifications;
			return info;
		}
		
		/// <summary>
		/// Returns null when no slot has a future eta; otherwise the running slot is first, then
		/// the other unfinished slots by ascending eta.
		/// </summary>
		public virtual UnityScript.Lang.Array queuedSlotsSorted(int cityId)
		{
			HashObject curSlot = current(cityId);
			if(curSlot == null) return null;
			
			UnityScript.Lang.Array ret = new UnityScript.Lang.Array();
			UnityScript.Lang.Array cs = slots(cityId);
			HashObject slot = null;
			for(int i = 0; i < cs.length; i++)
			{
				slot = cs[i] as HashObject;
				// Skips the running slot, which is added at the front later, and any slot already
				// finished.
				if(KBN._Global.INT32(slot["id"]) != KBN._Global.INT32(curSlot["id"]) && KBN._Global.parseTime(slot["eta"]) > KBN.GameMain.unixtime())
				{
					ret.Add(slot);
				}
			}
			
			System.Object temp = null;
			// Swaps whenever a later slot has an earlier eta, so after each outer pass index si
			// holds the smallest remaining eta: etas 900 and 700 end up as 700 then 900.
			for (int si = 0 ; si < ret.length ; si++)
			{
				for (int sj = si + 1 ; sj < ret.length ; sj++)
				{
					if ( (KBN._Global.parseTime((ret[sj] as HashObject)["eta"])<KBN._Global.parseTime((ret[si] as HashObject)["eta"])) )
					{
						temp     = ret[si];
						ret[si]     = ret[sj];
						ret[sj] = temp;
					}
				}
			}
			
			// Index 0 must be the running slot; stopSlotId and First read m_trainQueue[0] as that
			// slot.
			ret.Unshift(curSlot);
			return ret;
		}
		
		/// <summary>
		/// Picks the slot with the earliest eta still in the future as the running one. If that
		/// slot has not started yet (ticker after now), it is rebased to start now with the same
		/// duration: ticker 2000, eta 2600, now 1500 become ticker 1500, eta 2100.
		/// </summary>
		public virtual HashObject current(int cityId)
		{
			// Infinity as the starting bound lets the first future slot always win the comparison.
			double earliestTime = Mathf.Infinity;
			HashObject first = null;
			UnityScript.Lang.Array slots = this.slots(cityId);
			HashObject slot = null;
			double eta;
			long ts = KBN.GameMain.unixtime();
			for(int i = 0; i < slots.length; i++)
			{
				slot = slots[i] as HashObject;
				eta = KBN._Global.parseTime(slot["eta"]);
				
				if(eta >= earliestTime || eta <= ts)
				{
					continue;
				}
				
				earliestTime = eta;
				first = slot;
			}
			
			if(first != null)
			{
				// A slot that has already started keeps its times unchanged.
				if(KBN._Global.parseTime(first["ticker"]) <= ts)
				{
				}
				else
				{
					System.Collections.Hashtable updatedSlot = new Hashtable{
	                    {"eta", KBN._Global.parseTime(first["eta"]) - KBN._Global.parseTime(first["ticker"]) + ts},
	                    {"ticker", ts}
	            	};
	            	updateSlotWithCityID(KBN._Global.INT32(first["id"]), updatedSlot, cityId);
				}
				return first;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns the first slot of the current city whose eta has passed, meaning it is free for
		/// a new order; null means every slot is busy.
		/// </summary>
		public virtual HashObject nextEmpty()
		{
			int cityId = GameMain.instance().getCurCityId();
			UnityScript.Lang.Array slots = this.slots(cityId);
			long ts = KBN.GameMain.unixtime();
			foreach( var item in slots ) {
				 if(KBN._Global.parseTime((item as HashObject)["eta"]) <= ts) 
				{
					return (HashObject)item;
				}
			};
			return null;
		}

		/// <summary>
		/// Cancels a slot of the current city and closes the gap it leaves. diff is the full
		/// duration for a waiting slot, or only the time left for the running slot at cache index
		/// 0. Slots whose ticker is at or after the cancelled eta are shifted earlier by diff:
		/// running slot ends 1000, now 800, so diff is 200, and a slot at 1000–1400 moves to
		/// 800–1200.
		/// </summary>
		public virtual void stopSlotId(int slotId)
		{
			int cityId = GameMain.instance().getCurCityId();
			long ot = KBN._Global.parseTime(seed["fortify_queue"]["c"+cityId]["f"+slotId]["eta"]);
			long diff = (long)(ot - KBN._Global.parseTime(seed["fortify_queue"]["c"+cityId]["f"+slotId]["ticker"]));
			if(slotId == ( m_trainQueue[0] as TrainInfo).id)
				diff = ot - KBN.GameMain.unixtime();
				
			UnityScript.Lang.Array slots = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(seed["fortify_queue"]["c"+cityId]);
			for( int i = 0 ; i < slots.length; i++) 
			{
				HashObject slot = seed["fortify_queue"]["c"+cityId][(string)slots[i]];
				// Slots that started before the cancelled slot ends, including the cancelled slot
				// itself, are not shifted.
				if(KBN._Global.parseTime(slot["ticker"]) < ot) continue;
				slot["ticker"].Value = (object)(KBN._Global.parseTime(slot["ticker"]) - diff);
				slot["eta"].Value = (object)(KBN._Global.parseTime(slot["eta"]) - diff);
			}
			// Setting eta to now makes nextEmpty treat this slot as free.
			seed["fortify_queue"]["c"+cityId]["f"+slotId]["eta"].Value = (object)KBN.GameMain.unixtime();
			
			// The entry is marked finished before removal so any other holder of the same object
			// sees it as done.
			for( int i = 0 ; i < m_trainQueue.length ; i++)
			{
				if( (m_trainQueue[i] as TrainInfo).id == slotId) 
				{
					(m_trainQueue[i] as TrainInfo).endTime 			= KBN.GameMain.unixtime() - 10 ;
					(m_trainQueue[i] as TrainInfo).timeRemaining 	= 0;
					m_trainQueue.RemoveAt(i);
					
					// Rebuilds the cache only when entries remain, so the next slot's times are
					// rebased by current(); the UI refresh runs either way.
					if( m_trainQueue.length > 0)
					{
						SynDataWithSeed();
						MenuMgr.getInstance().UpdateTrainProgress();
					}
					MenuMgr.getInstance().UpdateData();
					break;
				}
			}
		}
		
		/// <summary>
		/// Writes to the current city's slot.
		/// </summary>
		public virtual void updateSlot(int slotId, System.Collections.Hashtable slotData)
		{
			int cityId = GameMain.instance().getCurCityId();
			
			updateSlotWithCityID(slotId, slotData, cityId);
		}

		// Updates a slot of the given city
		private void updateSlotWithCityID(int slotId, System.Collections.Hashtable slotData, int cityID)
		{
			// Each key in slotData replaces that field of the slot with a new HashObject; fields
			// not named in slotData keep their values.
			UnityScript.Lang.Array keys =   (UnityScript.Lang.Array)KBN._Global.GetObjectKeys( slotData );
			foreach(System.Object key in keys) 
			{ 
				seed["fortify_queue"]["c"+cityID]["f"+slotId][(string)key] = new HashObject(slotData[key]);
			}
		}
		
		/// <summary>
		/// Moves every slot of the given city, idle ones included, and every cached entry earlier
		/// by reduceTime. timeRemaining is not recomputed here; UpdateData derives it from endTime
		/// on its next call.
		/// </summary>
		public virtual void SpeedUp( int slotId, long reduceTime, int cityId)
		{
			UnityScript.Lang.Array slots = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(seed["fortify_queue"]["c"+cityId]);
			HashObject slot;
			for(int i = 0; i < slots.length; i++) 
			{
				slot = seed["fortify_queue"]["c"+cityId][(string)slots[i]];
				
				slot["ticker"].Value = (object)(KBN._Global.parseTime(slot["ticker"]) - reduceTime);
				slot["eta"].Value = (object)(KBN._Global.parseTime(slot["eta"]) - reduceTime);
			}
			
			UnityScript.Lang.Array queue = GetTraiQueue();
			
			for(int i = 0; i < queue.length; i++)
			{
				(queue[i] as TrainInfo).startTime = (queue[i] as TrainInfo).startTime - reduceTime;
				(queue[i] as TrainInfo).endTime = (queue[i] as TrainInfo).endTime - reduceTime;
			}
		}

		/// <summary>
		/// slotId is the bare number; the "f" prefix is added here.
		/// </summary>
		public virtual HashObject getSlot(string slotId)
		{
			return seed["fortify_queue"]["c"+GameMain.instance().getCurCityId()]["f" + slotId];
		}
		
		/// <summary>
		/// Recomputes time left for each cached entry; finished entries trigger quest checks and a
		/// seed refresh, then are removed.
		/// </summary>
		public virtual void UpdateData()
		{
			int i = 0 ;
			bool needSychWithSeed  = false ;
			// i advances only when nothing was removed, because RemoveAt moves the next entry into
			// index i.
			while(i < m_trainQueue.length)
			{
				TrainInfo info = m_trainQueue[i] as TrainInfo;
				info.timeRemaining = info.endTime - KBN.GameMain.unixtime();
				if(info.timeRemaining <= 0)
				{
					info.timeRemaining = 0;
					
					UpdateSeed.instance().followCheckQuest(2);
					GameMain.instance().seedUpdateAfterQueue(false);
					DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.TRAIN_TROOP, new Boo.Lang.Hash(){{"uid",info.itemType},{"qty",info.quant}});
						
					m_trainQueue.RemoveAt(i);
					needSychWithSeed = true ;
				}
				else
				{
					i++;
				}
			}
			
			// The cache is rebuilt only if something finished and entries remain, so the new head
			// is rebased by current().
			if( m_trainQueue.length > 0 && needSychWithSeed)
			{
				SynDataWithSeed();
				MenuMgr.getInstance().UpdateTrainProgress();
			}

			// Completion UI, sound and the delayed seed update fire once per call, however many
			// entries finished.
			if(needSychWithSeed)
			{
				// Show UI and play sound
				MenuMgr.getInstance().sendNotification("train_complete", null);
				MenuMgr.getInstance().UpdateData();
				SoundMgr.instance().PlayEffect( "end_construction" , "Audio/" );
				
				GameMain.instance().invokeUpdateSeedInTime(1);
			}
		}
		/// <summary>
		/// Rebuilds the cache for the current city from queuedSlotsSorted, so it stays empty when
		/// no slot is running; going through current() can rewrite a not-yet-started slot's times.
		/// </summary>
		public virtual void SynDataWithSeed()
		{
			m_trainQueue.Clear();
			int cityId = GameMain.instance().getCurCityId();
			UnityScript.Lang.Array slots = queuedSlotsSorted(cityId);
			
			if( slots != null && slots.length > 0) {
				TrainInfo info = null;
				
				for(int i = 0; i < slots.length; i++) {
					info = ParseQueue(slots[i] as HashObject, cityId);
					m_trainQueue.Push(info);
				}
			}
		}
		
		/// <summary>
		/// Works for any city. The fallback branch only runs when current() is null, and
		/// queuedSlotsSorted then returns null too, so the result is null whenever no slot is
		/// running.
		/// </summary>
		public virtual TrainInfo FirstByCityId(int cityId)
		{
			System.Object curSlot = current(cityId);
			if(curSlot != null)
			{
				return ParseQueue(curSlot as HashObject, cityId);
			}
			else
			{
				UnityScript.Lang.Array slots = queuedSlotsSorted(cityId);
				if(slots != null && slots.length > 0)
				{
					return ParseQueue(slots[0] as HashObject, cityId);
				}
				else return null;
			}
		}
		
		/// <summary>
		/// Reads the cache, so it only reflects the current city.
		/// </summary>
		public virtual TrainInfo First()
		{
			if( m_trainQueue.length <= 0 )
				return null;
			else
				return (TrainInfo)m_trainQueue[0];
		}
	}

	/// <summary>
	/// Adapts a typed handler to the Boo callable that UnityNet takes; the first argument is passed
	/// as a HashObject, or null when it is missing or not a HashObject.
	/// </summary>
	private class HashCallback : Boo.Lang.ICallable
	{
		private System.Action<HashObject> handler;

		public HashCallback(System.Action<HashObject> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}

	/// <summary>
	/// The seed must be stored before InitTroopList and Queue.init, since both read it.
	/// </summary>
	public override void init(HashObject sd)
	{
		seed = sd;
		
		InitTroopList();
		Queue.init(sd);
	}
	
	/// <summary>
	/// Both lists and the queue cache depend on the current city, so all of them are rebuilt after
	/// a switch.
	/// </summary>
	public override void InitAfterChangeCity()
	{
		InitTroopList();
		Queue.SynDataWithSeed();
	}
	
	/// <summary>
	/// Created on first use; the registered restart action drops the instance so later calls build
	/// a new one.
	/// </summary>
	public static Walls instance()
	{
		if(singleton == null)
		{
			singleton = new Walls();
			GameMain.instance().resgisterRestartFunc(new System.Action(()=>{
				singleton = null;
			}));
		}
		
		return singleton;
	}
	
	// The data of all unit types that are walls
	UnityScript.Lang.Array allUnitIds = new int[] {53,54,55,56,57,52,58,59,60};
	public Walls() {
	}

	/// <summary>
	/// Asks the troop data table whether the id is listed under the "f" category.
	/// </summary>
	public override bool isIncludedUnit(int _id)
	{
		return KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().IsTroop("f", _id);
	}
	
	/// <summary>
	/// Builds a fresh entry from data-table attributes by index; unlike GetFortList it leaves
	/// needCityOrder null and trainable false.
	/// </summary>
	public override TroopInfo GetTroopInfo(int typeId)
	{	
		TroopInfo ret = new TroopInfo();
		ret.typeId = typeId;
		Datas data = Datas.instance();
		ret.troopName = KBN.Datas.getArString("fortName.f"+typeId);
		ret.description = KBN.Datas.getArString("fortDesc.f"+typeId);
		ret.owned = getUnitCountForType(ret.typeId);
		ret.health = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 0);
		ret.attack = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 1);
		ret.actType = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 11);
		ret.level = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 7);
		ret.lifeRate = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 8);
		ret.attackRate = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 9);
		ret.might = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", ret.typeId, 6);
		
		return ret  ;
	}

	public override UnityScript.Lang.Array GetTroopList()
	{
		return troopList ;
	}
	
	public override UnityScript.Lang.Array GetTroopListInCurCity()
	{
		return troopListInCurCity;
	}

	/// <summary>
	/// Clear empties the old array objects before troopList is replaced, so a caller still holding
	/// the old list from GetTroopList sees it empty.
	/// </summary>
	protected override void InitTroopList()
	{
		troopList.Clear() ;
		troopListInCurCity.Clear();
		troopList = GetFortList() ;
		
		int curCityOrder = GameMain.instance().getCurCityOrder();
		for( int i = 0 ; i < troopList.length ; i ++)
		{
			TroopInfo d = troopList[i] as TroopInfo ;
			if(!CanTrainInThisCity(d.needCityOrder, curCityOrder))
				continue;
			troopListInCurCity.Push(d);
		}
	}
	
	/// <summary>
	/// Only the first entry with that type is refreshed; troopListInCurCity shares these objects,
	/// so it sees the new count too.
	/// </summary>
	public override void UpadateTroopList(int troopId)
	{
		for(int i = 0 ; i< troopList.length ;i++)
		{
			if((troopList[i] as TroopInfo).typeId == troopId)
			{
				(troopList[i] as TroopInfo).owned = getUnitCountForType(troopId);
				break;
			}
		}
	}
	
	/// <summary>
	/// Needs a free slot first, and shows an error if none is free. Request arguments go in a fixed
	/// order: city, unit type, amount, item, slot id. The callback spends resources and
	/// prerequisite units, writes the server's slot times, applies any seed update, then rebuilds
	/// the cache; the slot must be written before SynDataWithSeed or the new order would not
	/// appear.
	/// </summary>
	public override void trainDefense(int unitTypeId, int num, int itemId, Boo.Lang.ICallable okCallback)
	{
		int cityId = GameMain.instance().getCurCityId();
		HashObject slot = Queue.nextEmpty();
		if(slot == null)
		{
			ErrorMgr.instance().PushError("",KBN.Datas.getArString("Wall.NoEnoughSlotError"));
			return;
		}
		
		UnityScript.Lang.Array otherArgs = new UnityScript.Lang.Array();
		otherArgs.Add(cityId);
		otherArgs.Add(unitTypeId);
		otherArgs.Add(num);
		otherArgs.Add(itemId);
		otherArgs.Add(slot["id"].Value);
		
		// The callback captures the city of the request, so resources are charged to that city
		// even if the player switches cities before the reply.
		int curCityID = cityId;
		Boo.Lang.ICallable callback = new HashCallback(result =>{
			// Covers resource indices 0 to 5 inclusive, adding a negative amount: a cost of 100
			// per unit with num 5 adds -500.
			for(int i = 0;i <= 5; i++)
			{
				Resource.instance().addToSeed(i, (long)(KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainCostResource("f", (int)unitTypeId ,i) * (int)num * -1), curCityID);
			}
			subtractTroopsForTrain(unitTypeId, num);
			// eta is rebuilt as initTS plus timeNeeded, so the slot's end time follows the
			// server's start time.
			Queue.updateSlot(KBN._Global.INT32(result["fortifyId"]), new Hashtable{
				{"eta", KBN._Global.parseTime(result["initTS"]) + KBN._Global.parseTime(result["timeNeeded"])},
				{"needed",result["ticksNeeded"].Value},
				{"progress", 0},
				{"quant", num},
				{"status", result["status"].Value},
				{"ticker", result["initTS"].Value},
				{"canCancel", result["canCancel"].Value},
				{"type", unitTypeId},
			});

			if(result["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}

			// Rebuilding after the slot write lets current() pick up the new slot.
			Queue.SynDataWithSeed();
			SoundMgr.instance().PlayEffect("start_train" , "Audio/");
			
			if(okCallback != null) okCallback.Call(new object[0]);
		});
		UnityNet.reqTrainDefense(otherArgs, callback, null);
	}

	/// <summary>
	/// Capacity is the building effect of building type 19 at its highest level in the city;
	/// spaceType chooses which capacity is read.
	/// </summary>
	public override int getWallSpace(int cityId, string spaceType)
	{
		int buildLevel = Building.instance().getMaxLevelForType(19, cityId);
        return KBN.GameMain.GdsManager.GetGds<GDS_Building>().getBuildingEffect(19, buildLevel, spaceType);
	}
	
	/// <summary>
	/// Returns space used in three buckets by the unit's attribute 7 value: 1, 2 and anything else.
	/// Owned units count space per unit times owned count; with type 2, queued orders whose eta is
	/// still in the future are added.
	/// </summary>
	public override int[] spaceCalc(int type)
	{
		int[] lev = new int[3];
		int count, ulev;
		var cityId = GameMain.instance().getCurCityId();
		
		UnityScript.Lang.Array forts = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(seed["fortifications"]["city"+cityId]);
		var fortType = 0;
		var fortItem = "";
		for(int i = 0; i< forts.length; i++)
		{
			fortItem = forts[i] as string;
			// Keys are "fort" followed by the type id, so the id is the text after that prefix.
			fortType = KBN._Global.INT32(fortItem.Substring("fort".Length));
			count = (fortType <= 0) ? 0 : spaceUsedForType(fortType) * getUnitCountForType(fortType);
			ulev = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", fortType, 7);
			
			if(ulev == 1) lev[0] += count;
			else if(ulev == 2) lev[1] += count;
			else lev[2] += count;
		}
		
		// Example: 10 owned units of 2 space plus 5 queued of 3 space, all in bucket 1, give
		// lev[0] = 35.
		if(type == 2)
		{
			UnityScript.Lang.Array queues = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(seed["fortify_queue"]["c"+cityId]);
			
			foreach( var queue in queues) {
				var item = seed["fortify_queue"]["c"+cityId][queue as string];
				if(!isIncludedUnit(KBN._Global.INT32(item["type"]))) continue;
				
				fortType = KBN._Global.INT32(item["type"]);
				ulev = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", fortType, 7);
				count = (fortType > 0 && KBN.GameMain.unixtime() < KBN._Global.parseTime(item["eta"])) ? 
					spaceUsedForType(fortType) * KBN._Global.INT32(item["quant"]) : 0;
					
				if(ulev == 1) lev[0] += count;
				else if(ulev == 2) lev[1] += count;
				else lev[2] += count;
			}
		}
		
		return lev;
	}
	
	/// <summary>
	/// The largest amount that can be trained: the smaller of the resource limit and the free-space
	/// limit, never below 0.
	/// </summary>
	public override float trainMax(int unitId)
	{
		int cityId = GameMain.instance().getCurCityId();
		HashObject trainCost = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainCostData("f", unitId);
		if(trainCost == null) return 0;
		int	cat = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", unitId, 7);
		
		var r = Resource.instance();
		UnityScript.Lang.Array costs = new UnityScript.Lang.Array();
		UnityScript.Lang.Array rss = new UnityScript.Lang.Array();
		// Starting at long.MaxValue means a resource with zero cost never limits the amount.
		long u = long.MaxValue;
		long ml = 0;
		
		var spm = spaceCalc(2);
		HashObject instance = null;
		for( int i = 0 ; i <= 4; i ++)
		{
			// Apply the resource sale to the cost
			instance = GameMain.instance().getResSaleForTrainTroop("f", unitId, i);
			double tempCost = KBN._Global.INT64(trainCost["a"+i]);
			if(instance != null)
			{
				// Scales the cost by the sale fraction and adds one when the product leaves a
				// remainder, so a sale never rounds the cost down.
				int dirty = (int)(tempCost * KBN._Global.INT32(instance["Numerator"])
										% KBN._Global.INT32(instance["Denominator"]));
				tempCost = tempCost * KBN._Global.INT32(instance["Numerator"])
										/ KBN._Global.INT32(instance["Denominator"]);
				if(dirty != 0)
				{
					tempCost += 1 ;
				}
			}
			
			costs.push(tempCost);
			rss.push(r.getCountForTypeInSeed(i, cityId));
		}
		costs.push(KBN._Global.INT32(trainCost["a"+5]));
		rss.push(r.populationIdle(cityId));

		
		// Each resource allows floor(have / cost) units: 1000 held at a cost of 30 allows 33.
		// Index 5 pairs its cost with idle population.
		for( int i = 0 ; i < costs.length ; i++)
		{
			if( KBN._Global.INT32(costs[i]) > 0 )
				u = (long)Mathf.Min(u , Mathf.Floor(1f * KBN._Global.INT64(rss[i]) / KBN._Global.INT32(costs[i]))) ;
		}
		u = (long)Mathf.Floor(u);
		
		var space = 0;
		
		// Free space is capacity minus space used, queued units included, divided by space per
		// unit: capacity 500, used 350, 5 per unit gives 30. For bucket 1 a space per unit below 1
		// uses the free space directly.
		if(cat == 1)
		{
			space = getWallSpace(cityId, "6_1");
			var spr = spaceUsedForType(unitId);
			if(spr < 1)  ml = space - spm[0];
			else ml = KBN._Global.INT32((space - spm[0]) / spaceUsedForType(unitId));
		}
		else if(cat == 2)
		{
			space = getWallSpace(cityId, "6_2");
			ml = KBN._Global.INT32((space - spm[1]) / spaceUsedForType(unitId));
		}
		else
		{
			space = getWallSpace(cityId, "6_3");
			ml = KBN._Global.INT32((space - spm[2]) / spaceUsedForType(unitId));
		}
		
		// A full bucket can make ml negative; the clamp keeps the result at 0 or more.
		return Mathf.Max(Mathf.Min(u, ml), 0);
	}
	
	/// <summary>
	/// Base time times quant, divided by 1 + 0.1 per level of research 16 + 0.005 per level of the
	/// city's politics knight, rounded up: 600 with level 5 and knight level 20 gives 600 / 1.6 =
	/// 375.
	/// </summary>
	public override float trainTime(int unitId, int quant)
	{
		int cityId = GameMain.instance().getCurCityId();
		int t = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainBaseTime("f", unitId) * quant;
		float sf = 1 + 0.1f * Research.instance().getMaxLevelForType(16);
		float tl = 0;
		
		var knight = seed["knights"]["city"+cityId];
		if(knight != null)
		{
			knight = knight["knt"+seed["leaders"]["city"+cityId]["politicsKnightId"].Value];
			if(knight != null)
			{
				tl = KBN._Global.INT32(knight["knightLevel"]);
				sf += (0.005f) * tl;
			}
		}
		return Mathf.Max(0, Mathf.Ceil(t / (sf)));
	}
	
	/// <summary>
	/// Cancels a queued order on the server; arguments follow a fixed order led by the action name.
	/// queueId, typefrt and numtrpfrt are unboxed with (int), so they must be boxed ints.
	/// </summary>
	public override void removeFortifications(System.Object queueId, System.Object cityId, System.Object typefrt, System.Object numtrpfrt, System.Object frtETA, System.Object frtTmp, System.Object frtNeeded, Boo.Lang.ICallable okCallBack ){
		int curCityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array t = new UnityScript.Lang.Array();
		t.Add("CANCEL_FORTIFICATIONS");
		t.Add(cityId);
		t.Add(typefrt);
		t.Add(numtrpfrt);
		t.Add(frtETA);
		t.Add(frtTmp);
		t.Add(frtNeeded);
		t.Add(queueId);

		Boo.Lang.ICallable callback = new HashCallback(result =>{
			// The local slot is stopped before refunds so the queue and UI drop the order first.
			Queue.stopSlotId((int)queueId);
			for(int i = 0; i<= 4; i++)
			{
				// Refunds half the cost for resources 0 to 4 only: a cost of 100 with 3 units
				// returns 150.
				Resource.instance().addToSeed(i ,(long)(KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainCostResource("f", (int)typefrt, i) * KBN._Global.INT32(numtrpfrt) / 2), curCityId);
			}
			// Prerequisite units come back at the server-given refund rate.
			refundTroopsFromCancelTrain((int)typefrt, (int)numtrpfrt);
			
			UpdateSeed.instance().update_seed(result["updateSeed"]);
			
			if(okCallBack != null) okCallBack.Call(new object[0]);
		});
		
		UnityNet.reqRemoveFortifications( t , callback , null ) ;
	}

	/// <summary>
	/// Reads the current city; a missing or empty entry counts as 0.
	/// </summary>
	public override int getUnitCountForType(int unitId)
	{
		HashObject forts = seed["fortifications"]["city"+GameMain.instance().getCurCityId()];
		var o = forts["fort"+unitId];
		if( o == null || object.Equals(o, string.Empty))
		{
			return 0;
		}
		else
		{
			return KBN._Global.INT32(o);
		}
	}
	/// <summary>
	/// Same lookup for an explicit city, but only a null entry counts as 0.
	/// </summary>
	public override int getUnitCountByTypeAndCity(int unitId, int cityId)
	{
		HashObject forts = seed["fortifications"]["city"+cityId];
		var o = forts["fort"+unitId];
		if(o == null)
		{
			return 0;
		}
		else
		{
			return KBN._Global.INT32(o);
		}
	}
	
	/// <summary>
	/// Space per unit is attribute 5 of the unit in the data table.
	/// </summary>
	public override int spaceUsedForType(int unitId)
	{
		return  KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetAttributeFromAttrType("f", unitId, 5);
	}
	
	/// <summary>
	/// Writes the new count for the current city, then refreshes the matching list entry.
	/// </summary>
	public override void addUnitsToSeed(int unitId, int amount)
	{
		seed["fortifications"]["city"+GameMain.instance().getCurCityId()]["fort"+unitId].Value = (object)(getUnitCountForType(unitId) + amount);
		UpadateTroopList(unitId);
	}
	
	/// <summary>
	/// Does nothing for counts of zero or less.
	/// </summary>
	public override void subtractFortsToSeed(int troopId, int troopCount)
	{
		if(troopCount <= 0)
			return;
		int cityId = GameMain.instance().getCurCityId();
		seed["fortifications"]["city"+cityId]["fort"+troopId].Value = (object)(getUnitCountForType(troopId) - troopCount);
		UpadateTroopList(troopId);
	}
	
	public override void Update()
	{
		Queue.UpdateData();
	}

	// For multiple cities, no need to refresh after training ended
	public override void subtractTroopsForTrain(int troopId, int trainNum)
	{
		// For each prerequisite unit, the per-unit need is scaled by the sale fraction and rounded
		// up, then subtracted times trainNum: need 3 with a 1/2 sale gives 1 remainder 1, so 2,
		// and training 10 subtracts 20.
		System.Collections.ArrayList cost = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainNeedTroops("f", troopId);
		HashObject item = null;

		int haveTroopID ;
		int haveTroopNum;

		HashObject instance = null;

		// Apply the troop sale to the needed troops
		instance = GameMain.instance().getTroopSaleForTrainTroop("f", troopId);

		var dirty = 0;

		for(int i = 0 ; i < cost.Count ;i++)
		{
			item = cost[i] as HashObject;
			if(item == null)
				continue ;
			haveTroopID = KBN._Global.INT32(item["troopId"]);
			haveTroopNum = KBN._Global.INT32(item["num"]);

			// Without a sale the listed need is used as it is.
			if(instance != null)
			{
				dirty = haveTroopNum * KBN._Global.INT32(instance["Numerator"])
										% KBN._Global.INT32(instance["Denominator"]);
				haveTroopNum = haveTroopNum * KBN._Global.INT32(instance["Numerator"])
										/ KBN._Global.INT32(instance["Denominator"]);
				if(dirty != 0)
				{
					haveTroopNum += 1;
				}
			}

			if(haveTroopNum > 0)
				subtractFortsToSeed(haveTroopID, haveTroopNum * trainNum);
		}

	}

	/// <summary>
	/// Gives back prerequisite units at the refund rate, rounding down. A zero denominator or a
	/// numerator above the denominator refunds nothing.
	/// </summary>
	public override void refundTroopsFromCancelTrain(int troopId, int trainNum)
	{
		System.Collections.ArrayList cost = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetTrainNeedTroops("f", troopId);
		HashObject item = null;

		int needTroopId ;
		int needTroopNum;

		int numerator = GameMain.instance().getTrainRefundTroopRate_Numerator();
		int denominator = GameMain.instance().getTrainRefundTroopRate_Denominator();

		if( (denominator == 0 ) || (numerator > denominator )) {  // Not refund

		}else{
			
			for(int i = 0; i < cost.Count ; i++)
			{
				item = cost[i] as HashObject;
				if(item == null)
					continue ;
				needTroopId = KBN._Global.INT32(item["troopId"]);
				needTroopNum = KBN._Global.INT32(item["num"]);

				// Integer math: need 2, 10 trained, rate 1/3 gives 20 / 3 = 6.
				var refundNum = needTroopNum * trainNum * numerator / denominator;
				if(refundNum > 0)
					addUnitsToSeed(needTroopId, refundNum);
			}
		}

		}

		/// <summary>
		/// Example: flags "101" with city order 3 read index 2, which is "1", so true; order 2
		/// reads "0", false; order 4 is out of range, false.
		/// </summary>
		public override bool CanTrainInThisCity(string needCityOrder, int cityOrder)
		{

		// empty or error char in needCityOrder
		if( needCityOrder == null || needCityOrder.Trim() == string.Empty)
			return false;

		// City order counts from 1, so order 1 maps to the first character.
		int cityOrderOnly = cityOrder - 1;
		if( cityOrderOnly >= needCityOrder.Length || cityOrderOnly < 0)
			return false;

		return needCityOrder.Substring(cityOrderOnly, 1) == "1"; 
	}
	
	/// <summary>
	/// Builds an entry for each data-table item that is a Troop and whose key passes the type check
	/// below; counts come from the current city.
	/// </summary>
	private UnityScript.Lang.Array GetFortList()
	{
		UnityScript.Lang.Array ret = new UnityScript.Lang.Array();
		System.Collections.Generic.Dictionary<string, KBN.DataTable.IDataItem> list = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Troop>().GetItemDictionary();
		foreach (string key in list.Keys)
    	{
    		KBN.DataTable.Troop item = list[key] as KBN.DataTable.Troop;
    		if(item == null)
    			continue;
			int type = KBN._Global.INT32(key);
			if(type < 50) // 50 == f0
				continue;
			
			var d = new TroopInfo();
			d.typeId = type;
			// Stored raw; CanTrainInThisCity rejects null or blank values.
			d.needCityOrder = KBN._Global.GetString(item.CITY);
			
			d.troopName = KBN.Datas.getArString("fortName.f"+d.typeId);
			d.description = KBN.Datas.getArString("fortDesc.f"+d.typeId);
			
			d.bLocked = false;

			d.owned = instance().getUnitCountForType(d.typeId);
			d.health = KBN._Global.INT32(item.LIFE);
			d.attack = KBN._Global.INT32(item.ATTACK);
			d.actType = KBN._Global.INT32(item.Type);
			d.level = KBN._Global.INT32(item.TIER);
			d.lifeRate = KBN._Global.INT32(item.LIFE_RATE);
			d.attackRate = KBN._Global.INT32(item.ATTACK_RATE);
			d.might = KBN._Global.INT32(item.MIGHT);

			// Support buying troop require unit show in list
			int trainable = KBN._Global.INT32(item.TRAINABLE);
			// Any nonzero TRAINABLE value counts as trainable.
			d.trainable = (trainable == 0)? false : true;
			ret.push(d);
		}
		return ret;
	}
}
