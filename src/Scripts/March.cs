/*
 * Keeps the client-side list of outgoing marches for every city. Seed march objects, stored under
 * outgoing_marches by "c"+cityId and then "m"+marchId, become MarchVO items in one queue per city
 * through the inherited queue manager. The same items are mirrored in marchHash under
 * "a_"+queueId+"_"+itemId keys. The queue callbacks queueItemAdded, queueItemChanged and
 * queueItemRemoved update general status, returning troops, menus and notifications, and
 * updateQueue drives the latter two by walking each city's queue as timers run out. Campaign
 * marches (types 10 and 12) are built directly, and rally marches also take socket updates stored
 * in rallyMarchDic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using PBMsgMarchInfo;
using Hash = Boo.Lang.Hash;
using ICallable = Boo.Lang.ICallable;

[Serializable]
	public partial class March : BaseQueueMgr
	{
		[NonSerialized]
		private static March singleton = null;

		/// <summary>
		/// Set by init; the seed reads and writes in this class (outgoing_marches, cities, bonus,
		/// openSurvey) go through it, except the AVA barrack value in getTroopMax.
		/// </summary>
		private HashObject seed; //total city seed;
		/// <summary>
		/// Filled by queueItemAdded and trimmed by queueItemRemoved; the existence, survey,
		/// return-count and filter methods scan this table rather than the per-city queues, so they
		/// see marches of every city.
		/// </summary>
		private Hashtable marchHash = new Hash(); // <a_qId_qitemId, march>
		/// <summary>
		/// Most recently built campaign march; each addPveQueueItem call replaces it and
		/// getPveQueItem returns it.
		/// </summary>
		private MarchVO pveQueItem;
		/// <summary>
		/// True while init rebuilds from seed; during that time queueItemAdded pushes every item
		/// into the queue array, even keys already in marchHash, and skips all menu updates.
		/// </summary>
		private bool _eg = true;
		
		/// <summary>
		/// Latest socket march info per marchId for rally and type 22 marches; recreated empty in
		/// init, filled by addRallyMarchDic and cleared per march by removeRallyMarchDic once it is
		/// returning.
		/// </summary>
		public Dictionary<int ,PBMsgMarchInfo.PBMsgMarchInfo> rallyMarchDic;
		/// <summary>
		/// Minimum gap, in GameMain.unixtime() units, between a rally march's fightingTime and now
		/// before its stored return data is applied.
		/// </summary>
		public int delayRallyMarchReturn = 4;
		
		/// <summary>
		/// Adapts a C# delegate to the Boo ICallable interface so lambdas can be passed as network
		/// and menu callbacks; Call forwards the argument array unchanged and returns the
		/// delegate's result.
		/// </summary>
		private class CallableFunc : ICallable
		{
			private Func<object[], object> body;

			public CallableFunc(Func<object[], object> body)
			{
				this.body = body;
			}

			public object Call(object[] args)
			{
				return body(args);
			}
		}
		
		/// <summary>
		/// Builds the singleton on first use and registers a restart function with GameMain that
		/// nulls it, so after a restart the next call creates a new manager that still needs init
		/// before its seed is set.
		/// </summary>
		public static March instance()
		{
			if (singleton == null)
			{
				singleton = new March();
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate(){
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		/// <summary>
		/// Resets unit1Return through unit12Return (the loop runs i = 1 to 12) to zero on the given
		/// seed march object.
		/// </summary>
		public static void clearMarchReturnCount(HashObject march)
		{
			for (int i=1; i<13; i++)
				march["unit"+i+"Return"] = new HashObject(0);				
		}
		
		/// <summary>
		/// Rebuilds the manager from a full seed: recreates rallyMarchDic, calls clearAll, then
		/// walks outgoing_marches city by city. City keys carry a one-letter prefix that
		/// Substring(1) strips, e.g. "c1234" gives queue id 1234. Campaign marches go to
		/// addPveQueueItem; all others become MarchVO items through addSeedMarchObj2Mgr.
		/// </summary>
		public virtual void  init(HashObject sd)
		{
			rallyMarchDic = new Dictionary<int ,PBMsgMarchInfo.PBMsgMarchInfo>();
			seed = sd;
			Hashtable oMarchList = seed["outgoing_marches"].Table;
			int qId = default(int);
			// Set before clearAll and the re-adds, so queueItemAdded, while it runs during this
			// load, pushes each item and sends no menu notifications.
			this._eg = true;
			this.clearAll();
			foreach (DictionaryEntry cityItem  in  oMarchList){
				string cityIdKey = (string)cityItem.Key;
				cityIdKey = cityIdKey.Substring(1);
				qId = KBN._Global.INT32(cityIdKey);
				foreach (DictionaryEntry marchItem  in  (cityItem.Value as HashObject).Table){ // cityobj contains marches
					object temp1 = marchItem.Value;
					// Seed values may arrive as other runtime types; RuntimeServices.Coerce
					// converts them to HashObject before the cast.
					if (!(temp1 is HashObject))
						temp1 = RuntimeServices.Coerce(temp1, typeof(HashObject));
					HashObject sm = (HashObject)temp1;
					int marchType = KBN._Global.INT32(sm["marchType"].Value);
					// Campaign marches get their own field mapping in addPveQueueItem and skip the
					// shared seed-to-MarchVO path.
					if (marchType == 10 || marchType == 12)
					{
						addPveQueueItem(qId, sm, marchType);
						continue;
					}
					
					this.addSeedMarchObj2Mgr(qId, sm);
				}
			}
			// The treasure chest is refreshed once after all marches are in place, and only then
			// is _eg cleared.
			MyItems.instance().updateTreasureChest();
			this._eg = false;
		}
		
		/// <summary>
		/// Same city and march walk as init, applied to a "marches" payload, but without clearing
		/// queues, resetting rallyMarchDic or setting _eg, so marches are added on top of the
		/// current state with the normal menu updates in queueItemAdded.
		/// </summary>
		public virtual void  getMarchesInfo(HashObject marches)
		{
			Hashtable oMarchList = marches["marches"].Table;
			int qId = default(int);
			
			foreach (DictionaryEntry cityItem  in  oMarchList){
				string cityIdKey = (string)cityItem.Key;
				cityIdKey = cityIdKey.Substring(1);
				qId = KBN._Global.INT32(cityIdKey);
				foreach (DictionaryEntry marchItem  in  (cityItem.Value as HashObject).Table){ // cityobj contains marches
					object temp1 = marchItem.Value;
					if (!(temp1 is HashObject))
						temp1 = RuntimeServices.Coerce(temp1, typeof(HashObject));
					HashObject sm = (HashObject)temp1;
					int marchType = KBN._Global.INT32(sm["marchType"].Value);
					if (marchType == 10 || marchType == 12)
					{
						addPveQueueItem(qId, sm, marchType);
						continue;
					}
					
					this.addSeedMarchObj2Mgr(qId, sm);
				}
			}
		}

		/// <summary>
		/// Linear search by marchId in the current city's queue only; returns null when that city
		/// has no queue or no match. getMarchInTotalCitites and getMarchWithCityId cover other
		/// cities.
		/// </summary>
		public virtual MarchVO getMarch(int mid)
		{
			BaseQueue q = getQueue(GameMain.instance().getCurCityId());
			if (q == null)
				return null;
			
			UnityScript.Lang.Array arr = q.GetData();
			
			MarchVO i;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(arr);
			while (enumerator2.MoveNext())
			{
				object temp1 = enumerator2.Current;
				if (!(temp1 is MarchVO))
					temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));
				i = (MarchVO)temp1;
				if (i.marchId==mid)
				{
					return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks cities a0, a1, ... up to getCitiesNumber, using each city's field a0 as its queue
		/// id, and returns the first queued march whose marchId matches; cities without a queue are
		/// skipped, and null means no match anywhere.
		/// </summary>
		public virtual MarchVO getMarchInTotalCitites(int mid)
		{

			HashObject sd = seed["cities"];
			HashObject curCity = null;
			int cityIndex;
			BaseQueue singleQ;
			UnityScript.Lang.Array arr;
			MarchVO i;
			for (cityIndex = 0; cityIndex  <  GameMain.instance().getCitiesNumber(); cityIndex=cityIndex+1)
			{
				curCity = (sd[("a" + cityIndex)]);
				singleQ = this.getQueue(KBN._Global.INT32(curCity[("a" + 0)]));
				if(singleQ!= null)
				{
					arr = singleQ.GetData();
					IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(arr);
					while (enumerator2.MoveNext())
					{
						object temp1 = enumerator2.Current;
						if (!(temp1 is MarchVO))
							temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));
						i = (MarchVO)temp1;
						if (i.marchId==mid)
						{
							return i;
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Scans marchHash, so marches of every city count; matches on marchId alone, not on city.
		/// </summary>
		public virtual bool isMarchExist(int mid)
		{
			MarchVO i = null;
			foreach (DictionaryEntry enumerator2 in marchHash) {
				i = (enumerator2.Value as MarchVO);
				if (i.marchId==mid) {
					return true;
				}
			}
			return false;
		}
		
		public virtual bool isSurveyOpen()
		{
			// A missing openSurvey entry counts as false.
			return (seed["openSurvey"] != null?RuntimeServices.UnboxBoolean(seed["openSurvey"].Value):false);
		}

		public virtual MarchVO getMarchWithCityId(int mid, int cityId)
		{
			// Same search as getMarch, but in the queue of the given city.
			BaseQueue q = getQueue(cityId);
			
			if (q == null)
				return null; // if no march in the city, return null
			
			UnityScript.Lang.Array arr = q.GetData();
			
			MarchVO i;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(arr);
			while (enumerator2.MoveNext())
			{
				object temp1 = enumerator2.Current;
				if (!(temp1 is MarchVO))
					temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));
				i = (MarchVO)temp1;
				if (i.marchId==mid)
				{
					return i;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Replaces every entry in the city's queue array whose marchId equals mid with item;
		/// nothing changes when the city has no queue. queueItemAdded calls it so the array holds
		/// the same object as marchHash.
		/// </summary>
		public virtual void  updateMarchQueueItem(int mid, int cityId, MarchVO item)
		{
			BaseQueue q = getQueue(cityId);
			
			if (q == null)
				return ;
			
			UnityScript.Lang.Array arr = q.GetData();
			
			for (int i=0; i  <  arr.length; i++)
			{
				MarchVO march = (arr[i] as MarchVO);
				if (march.marchId==mid)
					arr[i] = item;
			}
		}

		/// <summary>
		/// Counts marches in marchHash whose surveyRewardId equals itemId and whose reward is not
		/// yet opened; e.g. two unopened marches with reward 5 and one opened one give 2 for itemId
		/// 5.
		/// </summary>
		public virtual int itemCountInSurveyList(int itemId)
		{
			int count = 0;
			MarchVO i = null;
			foreach (DictionaryEntry enumerator2 in marchHash) {
				i = (enumerator2.Value as MarchVO);
				if (i.isOpenedReward == false && i.surveyRewardId == itemId)
					count++;
			}
			return count;
		}

		/// <summary>
		/// For survey marches on the given tile that are Garrisoned or AttackReturning and carry a
		/// non-zero reward, marks the reward opened, zeroes surveyStatus in the matching seed entry
		/// and refreshes the treasure chest. The result is 0 in every case.
		/// </summary>
		public virtual int addItemstoInventory(int tileId)
		{
			MarchVO i = null;
			foreach (DictionaryEntry enumerator2 in marchHash) {
				i = (enumerator2.Value as MarchVO);
				if (i.marchType == MarchTypeSurvey && i.toTileId == tileId)
				{
					if (i.marchStatus == Garrisoned || i.marchStatus == AttackReturning)
					{
						if (i.surveyRewardId != 0)
						{
							i.isOpenedReward = true;
							seed["outgoing_marches"]["c"+i.fromCityId]["m"+i.marchId]["surveyStatus"].Value = 0;
							MyItems.instance().updateTreasureChest();
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Callback target of the treasure popup in openSurveyReward: matches on both city and
		/// march id, skips rewards already opened, then marks the reward opened, zeroes
		/// surveyStatus in the seed and sets the march type to 9.
		/// </summary>
		public virtual void openSurveyRewardDone(int marchId, int cityId)
		{
			MarchVO i = null;
			foreach (DictionaryEntry enumerator2 in marchHash) {
				i = (enumerator2.Value as MarchVO);
				if (i.fromCityId == cityId && i.marchId == marchId && !i.isOpenedReward)
				{
					i.isOpenedReward = true;
					seed["outgoing_marches"]["c"+i.fromCityId]["m"+i.marchId]["surveyStatus"].Value = 0;
 					i.marchType = 9;
				}
			}
		}
		
		/// <summary>
		/// Sends a survey request for mvo's target tile with knight, city and march ids as string
		/// parameters; the type argument is not sent. On success the callback rewrites the seed
		/// march entry, flags the tile as in survey and re-adds the march from seed; a result
		/// carrying error_code goes to errorFunc instead.
		/// </summary>
		public virtual void  startSurvey(MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
		{
			Hashtable p = new Hash();
			// Locals captured by the callback, which runs only after the request returns.
			int __marchId = marchId;
			int __cityId = cityId;
			ICallable __errorFunc = errorFunc;
			
			p["xcoord"] = String.Empty + mvo.toXCoord;
			p["ycoord"] = String.Empty + mvo.toYCoord;
			p["tileid"] = String.Empty + mvo.toTileId;
			p["kid"] = String.Empty + mvo.knightId;
			p["cid"] = String.Empty + __cityId;
			p["mid"] = String.Empty + __marchId;

			ICallable f = new CallableFunc(delegate (object[] args) 
			{
				// args[0] carries the server result; with no result neither the success nor the
				// error branch runs.
				HashObject result = (args != null && args.Length > 0) ? args[0] as HashObject : null;
				HashObject data = seed["outgoing_marches"]["c" + __cityId]["m" + __marchId];
				if (result != null && result["error_code"]==null)
				{
					// Server fields map onto seed fields: returnTime to returnUnixTime, endTime to
					// destinationUnixTime, startTime to marchUnixTime; status becomes 1 and
					// surveyStatus 0.
					data["marchType"].Value = KBN._Global.INT32(result["marchType"].Value);
					data["marchStatus"].Value = 1;
					data["returnUnixTime"].Value = KBN._Global.INT64(result["returnTime"].Value);
					data["destinationUnixTime"].Value = KBN._Global.INT64(result["endTime"].Value);
					data["marchUnixTime"].Value = KBN._Global.INT64(result["startTime"].Value);
					data["surveyStatus"].Value = 0;
				
					WildernessMgr.instance().setWilderinSurvey(KBN._Global.INT32(p["tileid"]), 1);
				
					// Re-adding builds a new MarchVO for the same key; when queueItemAdded sees
					// that key already in marchHash it swaps the object in and refreshes the
					// progress bar instead of starting a new march entry.
					March.instance().addSeedMarchObj2Mgr(__cityId, data);
				}
				else if (result != null)
					__errorFunc.Call(new System.Object[]{result});
				return null;
			});
			
			UnityNet.reqSurvey(p, f,null);
			
		}

		/// <summary>
		/// Asks the server to cancel a survey. The callback clears the tile's inSurvey flag first,
		/// then, when a result is present, stores the returned marchType, sets marchStatus 2 and
		/// re-adds the march from seed. Errors go to reqCancelSurvey as errorFunc rather than being
		/// checked here.
		/// </summary>
		public virtual void  cancelSurvey(MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
		{
			Hashtable p = new Hash();
			int __marchId = marchId;
			int __cityId = cityId;
			
			p["xcoord"] = String.Empty + mvo.toXCoord;
			p["ycoord"] = String.Empty + mvo.toYCoord;
			p["tileid"] = String.Empty + mvo.toTileId;
			p["kid"] = String.Empty + mvo.knightId;
			p["cid"] = String.Empty + __cityId;
			p["mid"] = String.Empty + __marchId;

			ICallable f = new CallableFunc(delegate (object[] args) 
			{
				HashObject result = (args != null && args.Length > 0) ? args[0] as HashObject : null;
				HashObject data = seed["outgoing_marches"]["c" + __cityId]["m" + __marchId];
				// The tile id is read from the seed entry, not from mvo.
				WildernessVO wvo = WildernessMgr.instance().getWilderness(KBN._Global.INT32(data["toTileId"].Value));
				wvo.inSurvey = 0;
				if (result != null)
				{
					data["marchType"].Value = KBN._Global.INT32(result["marchType"].Value);
                    data["marchStatus"].Value = 2;
					March.instance().addSeedMarchObj2Mgr(__cityId, data);
				} 
				return null;
			});
			
			UnityNet.reqCancelSurvey(p, f, errorFunc);
		}

		/// <summary>
		/// Opens the treasure popup for the march's reward; the popup calls back with march id in
		/// args[0] and city id in args[1], which openSurveyRewardDone uses to mark the reward
		/// collected.
		/// </summary>
		public virtual void  openSurveyReward(MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
		{
			Treasure.getInstance().openTreasurePopmenu(marchId , cityId, mvo.surveyRewardId, new CallableFunc(delegate (object[] args)
			{
				openSurveyRewardDone(KBN._Global.INT32(args[0]), KBN._Global.INT32(args[1]));
				return null;
			}));
		}

		/// <summary>
		/// Converts one seed march object into a new MarchVO tagged with cityId and queues it under
		/// that city; a null object is ignored, and the method returns null in both cases.
		/// </summary>
		public virtual MarchVO addSeedMarchObj2Mgr(int cityId, HashObject smObj)
		{
			if (smObj==null){
				return null;
			}

			MarchVO mvo = new MarchVO();
            mvo.cityId = cityId;
			mvo.mergeDataFrom(smObj);

			add2Queue(mvo, cityId);
			return null;		
		}
		
		/// <summary>
		/// Queue callback for an added item. An item under a key not yet in marchHash, or any item
		/// during init, is pushed onto the queue array of the march's fromCityId. marchHash and the
		/// array slot then point at the new object, and the knight's general status becomes 10.
		/// Outside init, a new march opens the start-march UI when it belongs to the current city
		/// and sends onMarchOK; a replaced march only refreshes its progress bar.
		/// </summary>
		public override void  queueItemAdded(QueueItem qItem, int qId)
		{
			BaseQueue q = getQueue((qItem as MarchVO).fromCityId);
			
			if (q == null)
				return ;
			UnityScript.Lang.Array arr = q.GetData();
 			object temp1 = marchHash["a"+ "_" + qId + "_" +qItem.id];

			if (!(temp1 is MarchVO))
				temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));

			MarchVO tempQItem = (MarchVO)temp1;
			MarchVO mvo = (qItem as MarchVO);
			bool flag = true;
			// Outside init an existing key is not pushed again; its array slot is replaced by
			// updateMarchQueueItem instead.
			if (tempQItem == null || _eg)
			{
				flag = tempQItem == null;
				arr.push(qItem);
			}
			marchHash["a" + "_" + qId + "_" + qItem.id] = qItem;
			updateMarchQueueItem(qItem.id, ((qItem as MarchVO).fromCityId), qItem  as MarchVO);
			General.instance().setGeneralStatus(qId, mvo.knightId, 10);
			// Menu calls need the main progress list to exist; during init this whole block is
			// skipped.
			if (!this._eg && MenuMgr.getInstance().MainChrom.myCurProgressList != null)
            {
				if (tempQItem == null)
	            {
					if (flag && qId == GameMain.instance().getCurCityId())
	                    MenuMgr.getInstance().OnStartMarch(qItem);
	                MenuMgr.getInstance().sendNotification("onMarchOK", null);
	            }
				else {					
					MenuMgr.getInstance().MainChrom.updateMarchProgress(qItem, qItem.id);
				}
			}
				
		}
		
		/// <summary>
		/// Reached from updateMarchQueueByCityId for rally and type 22 marches whose timer ended at
		/// MarchAdjust or JoinedRally: sets status 22 and recalculates remaining time, so the item
		/// stays queued instead of being removed.
		/// </summary>
		public override void  queueItemChanged(QueueItem qItem, int qId)
		{
			MarchVO mvo = qItem as MarchVO;
			
			if (mvo.marchType == MarchTypeRally || mvo.marchType == 22) { // for rally and reArrange march
				if (mvo.marchStatus == MarchAdjust || mvo.marchStatus == JoinedRally) {
					mvo.marchStatus = 22;
					mvo.calcRemainingTime();
				}
			}
		}

		/// <summary>
		/// Queue callback when an item's time is up. Status -1 marks an item already handled and
		/// ends here. Status 0 is a finished march: the stored copy is set to 0, the knight returns
		/// to status 1 and the key leaves marchHash. Campaign marches are set to -1, dropped from
		/// marchHash and cancelled in their queue. A march still Marching moves to status 5 with a
		/// waiting title chosen by type, except types 20 and 23, which move to status 2.
		/// </summary>
		public override void  queueItemRemoved(QueueItem qItem, int qId)
		{
			March boo = this;
			MarchVO mvo = qItem as MarchVO;
			
			// Only rally or type 22 marches at AttackReturning lose their rallyMarchDic entry
			// here.
			boo.removeRallyMarchDic(mvo);
			
			object temp1 = marchHash["a"+ "_" + qId + "_" + qItem.id];
			
			if (!(temp1 is MarchVO))
				temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));
			
			MarchVO tempQItem = (MarchVO)temp1;
			
			if (mvo.marchStatus == -1) {
				return ;
			}
			
			if (mvo.marchStatus == 0)
			{
				if (tempQItem!=null)
				{
					tempQItem.marchStatus=0;
					General.instance().setGeneralStatus(qId, mvo.knightId, 1);
					marchHash.Remove("a"+ "_" + qId + "_" +qItem.id);
					
					// When the removed item is the very object held in marchHash, processing stops
					// after the cleanup above.
					if (tempQItem == mvo)
						return ;
				}
			}
			else if (mvo.marchType == 10  || mvo.marchType == 12) // pve
			{
				mvo.marchStatus = -1; // it will not invoke update function in march navigator
				marchHash.Remove("a"+ "_" + qId + "_" +mvo.id);
				BaseQueue bq = getQueue(qId);
				bq.cancelItem(mvo);
			}
			else if (mvo.marchStatus==Marching)
			{
				mvo.marchStatus = 5;
				mvo.calcRemainingTime();

				switch((int)mvo.marchType)
				{
				case 1:
					mvo.titleStr = Datas.getArString("March.WaitForReportTransport");
					break;
				case 20:
				case 23:
					mvo.marchStatus = 2;
					break;
				case 2:
					mvo.titleStr = Datas.getArString("March.WaitForReportReforince");
					break;
				case 5:
					mvo.titleStr = Datas.getArString("March.WaitForReportReassign");
					break;
				case 9:					
					mvo.titleStr = Datas.getArString("MainChrome.Loadingddd");
					break;
				default:
					mvo.titleStr = Datas.getArString("March.WaitForReport");
					break;
				}
				
			}

            // Any status other than 0 at this point, including the 5 or 2 just set, schedules a
            // delayed seed update through GameMain.
            if (mvo.marchStatus != 0)
				GameMain.instance().dealyCallUpdateSeed(2);
			// Troops come home when the march is returning or retreating, when a march stored at
			// status 5 now reads 0, or for a campaign march. Because && binds tighter than ||, the
			// campaign tests stand alone: e.g. a type 12 march enters here with the status -1 set
			// above.
			if (mvo.marchStatus == AttackReturning || mvo.marchStatus==Retreat || (tempQItem!=null && tempQItem.marchStatus== 5 && mvo.marchStatus == 0 || mvo.marchType == 10 || mvo.marchType == 12))
			{
				// Campaign marches skip the unit return; for the others, each unit id 0 to 33 with
				// a positive count under "a"+id in unitReturnHash is added back to the seed
				// through Barracks.
				if (mvo.marchType != 10  && mvo.marchType != 12) {
					int unitReturnNum = default(int);
					for (int i=0; i<34; i++)
					{
						if (mvo.unitReturnHash["a"+i] == null)
							continue;
						
						unitReturnNum = RuntimeServices.UnboxInt32(mvo.unitReturnHash["a"+i]);
						if (unitReturnNum > 0){
							Barracks.instance().addUnitsToSeed(i, unitReturnNum);
						}
					}
				}
				
				General.instance().setGeneralStatus(qId, mvo.knightId, 1);
				Barracks.instance().UpadateAllTroop();
			}
			
			// For gather marches (ResourceLvUp, ResourceAidLvUp) not yet returning or retreating,
			// only the quest follow-up runs.
			if (mvo.marchType == ResourceLvUp || mvo.marchType == ResourceAidLvUp) {
				if (mvo.marchStatus != AttackReturning && mvo.marchStatus != Retreat) {
					// can not refresh gather position info here, because we have not get troops back yet
					UpdateSeed.instance().followCheckQuestForMarch(2); // --- no seed update
				}
			}
			
			// A gather march ending at status 0 hands its marchId to MyItems for its loot items.
			if (mvo.marchType == ResourceLvUp || mvo.marchType == ResourceAidLvUp) {
				if (mvo.marchStatus == 0)
					MyItems.instance().AddCarmotLootItem(mvo.marchId);
			}
			
			// Every removal that gets past the early exits is announced to menus and resets the
			// world boss state at the march's target coordinates.
			MenuMgr.getInstance().sendNotification("marchItemRemoved", mvo);
			if (KBN.WorldBossController.singleton != null)
				KBN.WorldBossController.singleton.SetBossState(mvo.toXCoord, mvo.toYCoord, 1, 1, 101);
		}
		
		public override BaseQueue creatQueueClass(int qId)
		{
			return base.creatQueueClass(qId);
		}
		
		/// <summary>
		/// Per-update pass: runs updateMarchQueueByCityId for each city in the seed, using field a0
		/// of cities a0, a1, ... as the city id.
		/// </summary>
		public override void  updateQueue()
		{
			March boo = this;
			HashObject sd = seed["cities"];
			HashObject curCity = null;
			
			for (int i = 0; i  <  GameMain.instance().getCitiesNumber(); i++)
			{
				curCity = (sd[("a" + i)]);
				boo.updateMarchQueueByCityId(KBN._Global.INT32(curCity[("a" + 0)]));
			}
			
		}
		
	
		/* Checking MySelf RallyMarch Is Return */
		public virtual void checkMySelfRallyMarchIsReturn(List<PBMsgMarchInfo.PBMsgMarchInfo > marchs)
		{
			// Any rally or type 22 march in the current city's queue whose marchId is missing from
			// the socket list gets status 0, so a later updateQueue pass removes it once its timer
			// has run out.
			BaseQueue q = getQueue(GameMain.instance().getCurCityId()); // 当前城市
			
			if (q == null)
				return;
			
			UnityScript.Lang.Array arr = q.GetData();
			
			MarchVO i;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(arr);
			while (enumerator2.MoveNext())
			{
				object temp1 = enumerator2.Current;
				if (!(temp1 is MarchVO))
					temp1 = RuntimeServices.Coerce(temp1, typeof(MarchVO));
				i = (MarchVO)temp1;
				if (i.marchType != MarchTypeRally && i.marchType != 22) {
					continue;
				}
				
				bool isIn = false;
				for (int j = 0; j < marchs.Count; j++) {
					if (i.marchId == marchs[j].marchId)
					{
						isIn = true;
					}
				}
				
				if (!isIn){
					i.marchStatus = 0;
				}
			}
		}
		
		/// <summary>
		/// Applies one socket update to a rally march in the current city; unknown march ids only
		/// log a warning. A status 8 rally whose start and end stamps match is ended at once with
		/// status 0; any other status 8 update is stored and applied only after the battle delay.
		/// Status 11 is stored as 8 and applied at once, and every other status is stored and
		/// applied at once.
		/// </summary>
		public virtual void  changeRallyMarchItem(PBMsgMarchInfo.PBMsgMarchInfo pbMsgMarch)
		{
			March boo = this;
			MarchVO mvo = getMarch(pbMsgMarch.marchId);
			
			if (mvo == null) {
				KBN._Global.LogWarning("March.changeRallyMarchItem  Donot have marchId " + pbMsgMarch.marchId + " in marchList!");
				return;
			}
			
			switch ((int)pbMsgMarch.marchStatus)
			{
			case 8: // 战斗后胜利一方
					// 特殊处理 inner march
				if (pbMsgMarch.marchType == MarchTypeRally && pbMsgMarch.startTimeStamp == pbMsgMarch.endTimeStamp) {
					mvo.marchStatus = 0;
				}
				else {
					boo.addRallyMarchDic(pbMsgMarch);
					// Before the delay has passed the data only waits in rallyMarchDic;
					// checkRallyMarchBattleAnimStatus applies it later from updateQueue.
					if (mvo.isFighting && KBN.GameMain.unixtime() - mvo.fightingTime >= delayRallyMarchReturn) {
						mvo.isFighting = false;
						KBN._Global.LogWarning("rally march return");
						boo.updateRallyMarchData(mvo.marchId);
					}
				}
				break;
			case 11: // 22类型 战斗后失败一方，返回 -- 变成status8
				pbMsgMarch.marchStatus = 8;
				boo.addRallyMarchDic(pbMsgMarch);
				boo.updateRallyMarchData(pbMsgMarch.marchId);
				break;
			default:
				boo.addRallyMarchDic(pbMsgMarch);
				boo.updateRallyMarchData(pbMsgMarch.marchId);
				break;
			}
		}
		
		/* ============ services ============ */
		private void addRallyMarchDic(PBMsgMarchInfo.PBMsgMarchInfo pbMarch)
		{
			// Keeps only the latest message per marchId, replacing an earlier one.
			if (rallyMarchDic.ContainsKey(pbMarch.marchId))
				rallyMarchDic[pbMarch.marchId] = pbMarch;
			else
				rallyMarchDic.Add(pbMarch.marchId, pbMarch);
		}
		
		private void removeRallyMarchDic(MarchVO marchVo)
		{
			// Other statuses and march types keep their stored entry.
			if (marchVo.marchStatus == AttackReturning ){
				if (marchVo.marchType == MarchTypeRally || marchVo.marchType == 22 )
					if (rallyMarchDic.ContainsKey(marchVo.marchId)){
						rallyMarchDic.Remove(marchVo.marchId);
						KBN._Global.LogWarning("March.removeRallyMarchDic marchId " + marchVo.marchId);
					}
			}
				
		}
		
		private PBMsgMarchInfo.PBMsgMarchInfo getRallyMarchById(int marchId)
		{
			// Missing ids log a warning and yield null, which callers check before use.
			if (rallyMarchDic.ContainsKey(marchId))
				return rallyMarchDic[marchId];
			KBN._Global.LogWarning("March.getRallyMarchById  Donot have marchId " + marchId + " in rallyMarchDic!");
			return null;
		}
		
		private void checkRallyMarchBattleAnimStatus(MarchVO mvo)
		{
			// Runs for every queued item on each update. Once a fighting rally or type 22 march at
			// status 5 has waited delayRallyMarchReturn past fightingTime, and its stored socket
			// data is a rally type at AttackReturning, the fight flag is cleared and that data is
			// applied. E.g. fightingTime 1000 with delay 4 applies it from unixtime 1004 on.
			March boo = this;
			if (mvo.isFighting && KBN.GameMain.unixtime() - mvo.fightingTime >= delayRallyMarchReturn && mvo.marchStatus == 5)
				if (mvo.marchType == MarchTypeRally || mvo.marchType == 22) {
					PBMsgMarchInfo.PBMsgMarchInfo choosePB = boo.getRallyMarchById(mvo.marchId);
					if (choosePB != null && choosePB.marchStatus == AttackReturning)
					if (choosePB.marchType == MarchTypeRally || choosePB.marchType == 22) {
						mvo.isFighting = false;
						KBN._Global.LogWarning("rally march return 等待播放战斗动画");
						boo.updateRallyMarchData(mvo.marchId);
					}
				}
		}
		
		private void updateRallyMarchData(int marchId)
		{
			March boo = this;
			PBMsgMarchInfo.PBMsgMarchInfo pbMarch = boo.getRallyMarchById(marchId);
			if (pbMarch != null) {
				MarchVO mvo = getMarch(pbMarch.marchId);
				if (mvo == null) {
					KBN._Global.LogWarning("March.changeRallyMarchItem  Donot have marchId " + pbMarch.marchId + " in marchList!");
					return;
				}
				
				long now = KBN.GameMain.unixtime();
				mvo.rallyId = pbMarch.rallyId;
				mvo.startTime = mvo.marchUnixTime = pbMarch.startTimeStamp;
				mvo.endTime = mvo.destinationUnixTime = pbMarch.endTimeStamp;
				// Return time is estimated as now plus twice the trip length, e.g. start 100 and
				// end 160 at now 200 give 320.
				mvo.returnUnixTime = now + 2*(pbMarch.endTimeStamp - pbMarch.startTimeStamp);
				// Remaining time is the whole trip length from the stamps, not end minus now.
				mvo.timeRemaining = mvo.endTime - mvo.startTime; // 和官网数据运算规则不一样，用了同步客户端时间之后有问题
				mvo.isSocketMarchData = true;
				mvo.toXCoord = pbMarch.toX;
				mvo.toYCoord = pbMarch.toY;
				mvo.fromXCoord = pbMarch.fromX;
				mvo.fromYCoord = pbMarch.fromY;
				mvo.marchType = pbMarch.marchType;
				mvo.marchTypeStr = getMarchTypeString(mvo.marchType);
				mvo.marchStatus = pbMarch.marchStatus;
				mvo.marchStatusStr = getMarchStatusString(mvo.marchStatus);
				mvo.titleStr = mvo.marchStatusStr;
				mvo.titleStr = mvo.titleStr +  " ( " + mvo.toXCoord + "," + mvo.toYCoord + ")";				
				mvo.isWinner = pbMarch.isWin;

				// Speed-up is offered to rallies that are marching or returning and to type 22
				// marches that have joined or are returning; the extra button goes only to rallies
				// at MarchAdjust or JoinedRally.
				bool flag = mvo.marchType == MarchTypeRally && (mvo.marchStatus == Marching || mvo.marchStatus == AttackReturning) || mvo.marchType == 22 && (mvo.marchStatus == JoinedRally || mvo.marchStatus == AttackReturning);
				mvo.showSpeedUp = flag;
				
				bool flag1 = mvo.marchType == MarchTypeRally && (mvo.marchStatus == MarchAdjust || mvo.marchStatus == JoinedRally);
				mvo.showExtraButton = flag1;
				
				mvo.showTime = true;
				
				MenuMgr.getInstance().MainChrom.updateMarchProgress(mvo, mvo.marchId);
			}
		}
		
		/// <summary>
		/// Steps through the city's raw item list. Type 13 marches are ended once the AVA event is
		/// outside sign-up, matchmaking, prepare and combat, and items with time left only
		/// recalculate it. For finished items, those at status 0, returning or retreating leave the
		/// list; rallies waiting at MarchAdjust or JoinedRally then go to queueItemChanged, and all
		/// others to queueItemRemoved.
		/// </summary>
		private void updateMarchQueueByCityId(int cityid)
		{
			March boo = this;
			BaseQueue q = getQueue(cityid);
			
			if (q == null)
				return ;
			
			QueueItem qItem = null;
			UnityScript.Lang.Array arr = q.itemList;
			
			AvaEvent.AvaStatus curAvaStatus = KBN.GameMain.Ava.Event.CurStatus;
			
			bool isEventOver = curAvaStatus != AvaEvent.AvaStatus.AVA_SIGN_UP
							&& curAvaStatus != AvaEvent.AvaStatus.AVA_MATCH_MAKING
							&& curAvaStatus != AvaEvent.AvaStatus.AVA_PREPARE
							&& curAvaStatus != AvaEvent.AvaStatus.AVA_COMBAT;
			
			int i;
			for (i = 0; i  <  arr.length; i=i+1)
			{
				object temp1 = arr[i];
				if (!(temp1 is QueueItem))
					temp1 = RuntimeServices.Coerce(temp1, typeof(QueueItem));
				qItem = (QueueItem)temp1;
				MarchVO march = qItem as MarchVO;

				if (!RuntimeServices.EqualityOperator((object)march, null) && march.marchType == 13) // assembly march
				{
					if (isEventOver)
					{
						march.timeRemaining = 0;
						march.marchStatus = 0;
						// The raw seed copy is zeroed too when it has a marchStatus field.
						if (!RuntimeServices.EqualityOperator(null, march.rawData) && !RuntimeServices.EqualityOperator(null, march.rawData["marchStatus"])) {
							march.rawData["marchStatus"].Value = 0;
						}
					}
				}
				
				// Runs before the time check so a fighting rally can switch to its return data
				// while its timer still counts.
				boo.checkRallyMarchBattleAnimStatus(march);
				if (qItem.timeRemaining > 0)
				{
					qItem.calcRemainingTime();
					continue;
				}
				
				if (qItem.classType == QueueType.March)
				{
					// Only these statuses leave the list; a march moved to 5 or 2 by
					// queueItemRemoved stays for later passes.
					if (march.marchStatus == 0 || march.marchStatus==AttackReturning || march.marchStatus==Retreat)
						arr.RemoveAt(i);			
				}

				if (march.marchType == MarchTypeRally || march.marchType == 22) { // for rally and reArrange march
					if (march.marchStatus == MarchAdjust || march.marchStatus == JoinedRally) { // rally (21) ready and refresh (22) ready or twostep attack (6) ready, waiting player speedup
						q.queueMgr.queueItemChanged(qItem, q.queueId); 
						continue;
					}
				}
				q.queueMgr.queueItemRemoved(qItem, q.queueId);
			}
		}

		public override bool  add2Queue(QueueItem qItem, int qId)
		{
			// Creates the city's queue on first use, then adds the item with false as addItem's
			// second argument.
			BaseQueue q = getAndCreatQueue(qId);
			return q.addItem(qItem, false);
		}

		/// <summary>
		/// Builds a campaign march from the campaign controller's current data: alliance boss
		/// marches get type 12, others type 10. Status is 1, all coordinates are -1, speed-up is
		/// shown, and NIDX takes the next MarchVO.NID value.
		/// </summary>
		public virtual void  addPveQueueItem()
		{
			KBN.PveMarchData item = (KBN.PveController.instance().GetPveMarchInfo() as KBN.PveMarchData);
			
			pveQueItem = new MarchVO();
			pveQueItem.NIDX = MarchVO.NID++;
			pveQueItem.fromCityId = pveQueItem.cityId = item.cityID;
			pveQueItem.classType = QueueType.March;
			pveQueItem.startTime = pveQueItem.marchUnixTime = item.marchTime;
			pveQueItem.endTime = pveQueItem.destinationUnixTime = item.marchEndTime;
			pveQueItem.id = pveQueItem.marchId = item.marchID;
			pveQueItem.marchStatus = 1;
			if (item.isAllianceBoss)
				pveQueItem.marchType = 12;
			else
				pveQueItem.marchType = 10;
			
			pveQueItem.marchStatusStr = pveQueItem.itemName = Datas.getArString("Campaign.CampaignTitle");
			pveQueItem.showSpeedUp = true;
			pveQueItem.fromXCoord = pveQueItem.toXCoord = pveQueItem.fromYCoord = pveQueItem.toYCoord = -1;
			
			pveQueItem.knightId = item.knightId;
			pveQueItem.knightName = General.instance().getOriginalKnightName(item.knightId);
			pveQueItem.knightShowName = General.singleton.getKnightShowName(pveQueItem.knightName, GameMain.instance().getCurCityOrder());
			add2Queue(pveQueItem, item.cityID);
		}

		// this is from initial queue item
		public virtual void  addPveQueueItem(int cityId, HashObject smObj, int marchType)
		{
			// Seed version of the same build; a march whose destinationUnixTime is already past is
			// not queued, e.g. eta 500 at unixtime 600 adds nothing.
			if (smObj==null){
				return ;
			}
			
			long etaTime = KBN._Global.INT64(smObj["destinationUnixTime"]);
			if (etaTime <= GameMain.unixtime()){
				return ;
			}
			
			pveQueItem = new MarchVO();
			pveQueItem.NIDX = MarchVO.NID++;
			pveQueItem.fromCityId = pveQueItem.cityId = cityId;
			pveQueItem.classType = QueueType.March;
			pveQueItem.startTime = pveQueItem.marchUnixTime = KBN._Global.INT64(smObj["marchUnixTime"]);
			pveQueItem.endTime = pveQueItem.destinationUnixTime = etaTime;
			pveQueItem.id = pveQueItem.marchId = KBN._Global.INT32(smObj["marchId"]);
			pveQueItem.marchStatus = 1;
			pveQueItem.marchType = marchType;
			pveQueItem.marchStatusStr = pveQueItem.itemName = Datas.getArString("Campaign.CampaignTitle");
			pveQueItem.showSpeedUp = true;
			pveQueItem.fromXCoord = pveQueItem.toXCoord = pveQueItem.fromYCoord = pveQueItem.toYCoord = -1;
			
			
			pveQueItem.knightId = KBN._Global.INT32(smObj["knightId"]);
			pveQueItem.knightName = General.instance().getOriginalKnightName(pveQueItem.knightId);
			pveQueItem.knightShowName = General.singleton.getKnightShowName(pveQueItem.knightName, GameMain.instance().getCurCityOrder());
			add2Queue(pveQueItem, cityId);
		}
		
		public virtual MarchVO getPveQueItem()
		{
			return pveQueItem;
		}
		
		public virtual void syncSeedMarch(int cityId, int marchId)
		{

			// Same effect as setMarchReturn.
			setMarchReturn(cityId, marchId);
		}
		
		public virtual void setMarchReturn(int cityId, int marchId)
		{
			// Re-adds a march from its seed entry; campaign types 10 and 12 are left out because
			// they are not built from seed objects here.
			HashObject smObj = seed["outgoing_marches"]["c"+cityId]["m"+marchId];
			
			switch (KBN._Global.INT32(smObj["marchType"]))
			{
			case 10 :case 12 :
				break;
			default:
				addSeedMarchObj2Mgr(cityId, smObj);
				break;
			}
		}
		
		public virtual void updateMarchVOReturn(int cityId, int marchId, string unitIdStr, System.Object num)
		{
			// Sets one unit's return count on the marchHash entry keyed by cityId and marchId,
			// with cityId used as the queue id; marches not in marchHash are ignored.
			int unitNum = KBN._Global.INT32(num);
			MarchVO marchVO = (marchHash["a"+ "_" + cityId + "_" + marchId] as MarchVO);
			if(marchVO == null)
			{
				return ;
			}
			marchVO.setUnitReturn(unitIdStr, unitNum);			
		}

		public virtual UnityScript.Lang.Array getMarchListByFilter(ICallable func)
		{
			// Collects marchHash values for which func returns true, or every value when func is
			// null, into a new array in hashtable enumeration order.
			UnityScript.Lang.Array marchList = new UnityScript.Lang.Array();
			
			DictionaryEntry temp;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(marchHash);
			while (enumerator.MoveNext())
			{
				temp =  (DictionaryEntry)enumerator.Current;
				if (func == null || RuntimeServices.ToBool(func.Call(new object[]{temp.Value})))
				{
					marchList.push(temp.Value);
					UnityRuntimeServices.Update(enumerator, temp);
				}
			}
			return marchList;
		}
		
		public virtual UnityScript.Lang.Array getMarchListByFilter(UnityScript.Lang.Array list, ICallable func)
		{
			// Same filter, appending into the caller's list and returning that list.
			DictionaryEntry temp;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(marchHash);
			
			while (enumerator.MoveNext())
			{
				temp =  (DictionaryEntry)enumerator.Current;
				if (func == null || RuntimeServices.ToBool(func.Call(new object[]{temp.Value})))
				{
					list.push(temp.Value);
					
					UnityRuntimeServices.Update(enumerator, temp);
				}
			}
			return list;
		}
		
		/* input should be cityid */
		public virtual int getMarchId(int cityId)
		{		
			// Finds the first seed march slot in the city with marchStatus 0, sets it to "1" so
			// this method will not return it again, and returns its marchId. Returns 0 when there
			// is none or the city has no entry; entries without marchStatus or marchId are
			// skipped.
			int ret = default(int);
			Hashtable om = null;
			
			if (RuntimeServices.EqualityOperator((object)seed["outgoing_marches"], null) 
					|| RuntimeServices.EqualityOperator(seed["outgoing_marches"]["c" + cityId], null)) {
				return 0;
			}
			else
				om = seed["outgoing_marches"]["c" + cityId].Table;
			
			if (RuntimeServices.EqualityOperator(null, om))
			{
				return 0;
			}
			
			DictionaryEntry temp;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(om);
			while (enumerator.MoveNext())
			{
				temp =  (DictionaryEntry)enumerator.Current;
				
				if (RuntimeServices.EqualityOperator(temp, null) || RuntimeServices.EqualityOperator(temp.Value, null) || RuntimeServices.EqualityOperator((temp.Value as HashObject)["marchStatus"], null) || RuntimeServices.EqualityOperator((temp.Value as HashObject)["marchId"], null)) {
					continue;
				}
				
				if (KBN._Global.INT32((temp.Value as HashObject)["marchStatus"]) == 0) {
					(temp.Value as HashObject)["marchStatus"].Value = "1";
					UnityRuntimeServices.Update(enumerator, temp);
					ret = KBN._Global.INT32((temp.Value as HashObject)["marchId"]);
					return ret; 
				}
			}
			return 0;
		}
		
		/* input should be cityid */
		public virtual UnityScript.Lang.Array getAvaliableMarchIds(int cityId)
		{
			// Lists the marchIds of every seed slot in the city whose marchStatus is 0, without
			// changing them; the array is empty when the city has none.
			Hashtable om = null;
			UnityScript.Lang.Array ret2 = new UnityScript.Lang.Array();
			
			if (RuntimeServices.EqualityOperator((object)seed["outgoing_marches"], null) 
					|| RuntimeServices.EqualityOperator(seed["outgoing_marches"]["c" + cityId], null)) {
				return ret2;
			}
			else
				om = seed["outgoing_marches"]["c" + cityId].Table;
			
			if (RuntimeServices.EqualityOperator(null, om))
			{
				return ret2;
			}
			
			DictionaryEntry temp;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(om);
			while (enumerator.MoveNext())
			{
				temp =  (DictionaryEntry)enumerator.Current;
				if (RuntimeServices.EqualityOperator(temp, null) || RuntimeServices.EqualityOperator(temp.Value, null) || RuntimeServices.EqualityOperator((temp.Value as HashObject)["marchStatus"], null) || RuntimeServices.EqualityOperator((temp.Value as HashObject)["marchId"], null)) {
					continue;
				}
				
				if (KBN._Global.INT32((temp.Value as HashObject)["marchStatus"]) == 0) {
					ret2.push(KBN._Global.INT32((temp.Value as HashObject)["marchId"])); 
					UnityRuntimeServices.Update(enumerator, temp);
				}
			}
			return ret2;
		}
		
		public virtual void  executeMarch(System.Object reqVAR, ICallable okFunc)
		{
			// On reply, subtracts from inventory each positive item id in the comma-separated
			// buffItems, plays one of two sounds depending on whether the request type equals "1",
			// checks daily quest progress, and finally passes the result to okFunc when one was
			// given.
			ICallable f = new CallableFunc(delegate (object[] args) 
			{
				HashObject result = (args != null && args.Length > 0) ? args[0] as HashObject : null;
				string aa = KBN._Global.GetString(result["buffItems"]);
				if (!string.IsNullOrEmpty(aa))
				{
					string[] itemUsed = aa.Split(new Char []{','});
					for (int idx=0; idx<itemUsed.Length; idx++)
					{
						int itemId = KBN._Global.INT32(itemUsed[idx]);
						if (itemId > 0)
							MyItems.instance().subtractItem(itemId);
					}
				}
				
				Hashtable hashQueueObj = reqVAR as Hashtable;
				if (hashQueueObj["type"] != null && RuntimeServices.EqualityOperator(hashQueueObj["type"], String.Empty + 1))
				{
					SoundMgr.instance().PlayEffect("kbn tournament 2.2 marching special", "Audio/Pvp/");
				}
				else
				{
					SoundMgr.instance().PlayEffect("kbn tournament 2.1 marching", "Audio/Pvp/");
				}

				this.CheckDailyQuest(hashQueueObj);
				
				if (okFunc != null)
				{
					okFunc.Call(new object[]{result});
				}
				return null;
			});
			UnityNet.reqExecuteMarch(reqVAR, f, null);
		}

		private void CheckDailyQuest(Hashtable marchRequestDict)
		{
			// A UseMarch daily quest step is counted for the march type only when the request has
			// a positive alRequestId.
			if (marchRequestDict == null)
				return;
			int marchType = KBN._Global.INT32(marchRequestDict["type"]);
			int alRequstId = KBN._Global.INT32(marchRequestDict["alRequestId"]);
			if (alRequstId > 0)
				DailyQuestManager.Instance.CheckQuestProgress(DailyQuestType.UseMarch, marchType);
			
		}

		// this one is used to temporaryly save march request until sever feedback
		public virtual System.Object addToSeed(string marchid, long start, long eta, string xcoord, string ycoord, string type, string kid, string tid, string ttype, string tlevel, int surveyStatus, int rallyId, int worldBossId)
		{
			// Forwards with marchStatus 1.
			addToSeed(marchid, start, eta, xcoord, ycoord, type, kid, 
				tid, ttype, tlevel, surveyStatus, 1, rallyId, worldBossId);
			return null;
		}

		// this one is used to temporaryly save march request until sever feedback
		public virtual System.Object addToSeed(string marchid, long start, long eta, string xcoord, string ycoord, string type, string kid, string tid, string ttype, string tlevel, int surveyStatus, int marchStatus, int rallyId, int worldBossId)
		{
			// Writes a seed entry for the current city under "m"+marchid, with returnUnixTime
			// estimated as eta plus the outbound time, e.g. start 100 and eta 160 give 220. Tile
			// fields are added only for a non-empty tid, and a positive knight id sets that
			// general's status to 10. The new entry replaces any earlier one under that key and is
			// returned.
			int cityid = GameMain.instance().getCurCityId();
			
			HashObject smObj = new HashObject(
				new Hash{
				{"marchId", marchid},
				{"destinationUnixTime", eta},
				{"marchUnixTime", start},
				{"returnUnixTime", eta+(eta - start)},
				{"toXCoord", xcoord},
				{"toYCoord", ycoord},
				{"marchType", type},
				{"knightId", kid},
				{"fromCityId", cityid},
				{"marchStatus", marchStatus},
				{"surveyStatus", surveyStatus},
				{"rallyId", rallyId},
				{"worldBossId",worldBossId},
			});
		
			if (!String.IsNullOrEmpty(tid)) {
				smObj["toTileId"] = new HashObject(tid);
				smObj["toTileType"] = new HashObject(ttype);
				smObj["toTileLevel"] = new HashObject(tlevel);
			}
								
			int knightId = KBN._Global.INT32(kid);

			// 将自己区域内的部队置位
			if (knightId > 0)
				General.instance().setGeneralStatus(cityid, knightId, 10);
			seed["outgoing_marches"]["c"+cityid]["m" +marchid] = smObj;
		
			return smObj;
		}
		
		public virtual long getTroopMax(int cityId, Knight knight, bool isAvaDeploy)
		{
			// Maximum troops a march may carry: building effect "8" of the city's highest type 12
			// building, scaled by the home troop buff percentage, plus the buff's flat number,
			// academy bonus, knight gear troops, AVA barrack effect on AVA deploys and the
			// technology march bonus. E.g. base 1000, 0.1 percentage and 50 flat, with nothing
			// else, give 1150.
			int knightTroopAdd = 0;
			int avaBarrackAdd = 0;
			
			if (knight != null)
				knightTroopAdd = GearManager.Instance().GetKnightTroop(knight);

			int knightTroopLevel = Building.instance().getMaxLevelForType(12, cityId);
			
			BuffValue homeTroopBuffValue = GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(
				BuffScene.HOME,
				BuffTarget.TROOPS,
				new BuffSubtarget(BuffSubtargetType.Universal, 0));
			
			// bC410 holds the bonus amount at a0 and its end time at a1; once unixtime reaches the
			// end time the bonus counts as 0.
			int academyBonus = (GameMain.unixtime() >= KBN._Global.INT64(seed["bonus"]["bC410"]["a" + 1].Value)) ? 0 : KBN._Global.INT32(seed["bonus"]["bC410"]["a" + 0].Value);
			if (isAvaDeploy)
			{
				HashObject seedObj = GameMain.instance().getSeed();
				if (seedObj != null && seedObj["avaBarrackEffect"] != null) {
					avaBarrackAdd = KBN._Global.INT32(seedObj["avaBarrackEffect"]);
				}
			}
			
			int marchAdd = Technology.instance().getAddMarchCount();
			
			return (long)(GameMain.GdsManager.GetGds<GDS_Building>().getBuildingEffect(12, knightTroopLevel, "8") 
				* (1+homeTroopBuffValue.Percentage) + homeTroopBuffValue.Number + academyBonus + knightTroopAdd + avaBarrackAdd+marchAdd);
		}
		
		protected virtual void  syncSeedLoaded()
		{
		}
		
        public static string getMarchTypeString(int type)
        {
            // Types 4 and 11 share the attack label, 10 and 12 the campaign title; unknown types
            // give null.
            Datas loc = Datas.instance();
            switch (type)
            {
                case 1: return Datas.getArString("Common.Transport");
                case 2: return Datas.getArString("Common.Reinforce");
                case 3: return Datas.getArString("Common.Scout");
                case 4: return Datas.getArString("Common.Attack");
				case 11: return Datas.getArString("Common.Attack");
				case 20: return Datas.getArString("Newresource.tile_button_gather");
				case 23: return Datas.getArString("Newresource.CollectButton");
                case 5: return Datas.getArString("Common.Reassign");
                case 9: return Datas.getArString("Common.SurveyBtn");
				case 21: return Datas.getArString("WarHall.Rallying");
				case 10: case 12: return Datas.getArString("Campaign.CampaignTitle");
            }
            return null;
        }
		
        public static string getMarchStatusString(int status)
        {
            // Unknown statuses give the undefined label rather than null; 7 and 8 both read as
            // returning.
            Datas loc = Datas.instance();
            switch (status)
            {
                case 1: return Datas.getArString("Common.Marching");
                case 2: return Datas.getArString("Common.Defending");
                case 5: return Datas.getArString("March.WaitForReport");
                case 8: case 7: return Datas.getArString("Common.Returning");
                case 9: return Datas.getArString("Common.Aborting");
				case 6: return Datas.getArString("WarHall.Rallying"); // 征兵
				case 10: return Datas.getArString("WarHall.Waiting"); // 分兵
                default: return Datas.getArString("Common.Undefined");
            }
        }
		
        public static string getTileTypeString(int type)
        {
			// Unknown tile types give an empty string.
			string ret = String.Empty;
            Datas loc = Datas.instance();
            switch (type)
            {
                case 0: ret = Datas.getArString("Common.Bog"); break;
                case 10: ret = Datas.getArString("Common.Grassland"); break;
                case 11: ret = Datas.getArString("Common.Lake"); break;
                case 20: ret = Datas.getArString("Common.Woods"); break;
                case 30: ret = Datas.getArString("Common.Hills"); break;
                case 40: ret = Datas.getArString("Common.Mountain"); break;
                case 50: ret = Datas.getArString("Common.Plain"); break;
                case 51: ret = Datas.getArString("Common.City"); break;
            }
			
			return ret;
        }
		
		/// <summary>
		/// Shows the dialog for a failed survey, chosen by error_code. 902 and 904 show a plain
		/// error with an OK button. 900 shows tile recovery with a countdown to endTime and a
		/// speed-up for the tile, and 901 names the knight and city already surveying with a
		/// speed-up for that march. Other codes close the current menu and push a network or
		/// localized error.
		/// </summary>
		public virtual void surveyError(HashObject result)
        {
			// Pixel positions and widths for the dialog labels, cast to int when passed to the
			// layout calls.
			float dialogMsgX = 54.9f;
			float dialogMsgY = 140.2f;
			float extraLabel1Y = 76.4f;
			float dialogLineW = 487.5f;
			float extraLabel2Y = 405.7f;
			float dialogMsgX2 = 60.1f;
			float dialogMsgY2 = 121.1f;
			float word2X = 57.8f;
			float word2Y = 220.5f;
			float word2W = 556.7f;
			float timerX = 247.9f;
			float timerY = 223.6f;
			float word3X = 50.1f;
			float word3Y = 47.8f;
			float word4X = 222.5f;
			float word5X = 41.5f;
			float word5Y = 156.2f;
			float word6Y = 155.8f;
			float timerX2 = 237.9f;
			float timerY2 = 225.9f;
			
			var errorCode = KBN._Global.INT32(result["error_code"].Value);
			ICallable toCallBack = new CallableFunc(delegate(object[] args)
			{
                MenuMgr.getInstance().PopMenu("");
				return null;
            });
			
			// The speed-up target depends on the code: the wilderness tile for 900, the blocking
			// march for 901.
			ICallable toSpeedUpCallBack = new CallableFunc(delegate(object[] args)
			{
				MenuMgr.getInstance().PopMenu("");
				
				if (errorCode == 900)
				{
					WildernessVO wvo = WildernessMgr.instance().getWilderness(KBN._Global.INT32(result["tileid"].Value));
					MenuMgr.getInstance().PushMenu("SpeedUpMenu", wvo, "trans_zoomComp");
				}
				else if (errorCode == 901)
				{
					MarchVO mvo = March.instance().getMarchWithCityId(KBN._Global.INT32(result["marchInfo"]["marchId"].Value),KBN._Global.INT32(result["marchInfo"]["cityId"].Value));
					MenuMgr.getInstance().PushMenu("SpeedUpMenu", mvo, "trans_zoomComp");
				}
				return null;
			});
			
			Hashtable temp1 = null;
			EventDoneDialog eventDD = MenuMgr.getInstance().getEventDoneDialog();
			eventDD.SetExtraLabeTxtColor(FontColor.Orange);
		
			eventDD.extraLabe.image = null;
			if (902 == KBN._Global.INT32(result["error_code"].Value))
			{ 
				temp1 = new Hash{
					{"Msg", Datas.getArString("MessagesModal.SurveyDailyLimit")},
					{"isShowCloseButton", true},
					{"btnHandler", toCallBack},
					{"extraLabel", Datas.getArString("Common.Error")},
					{"btnTxt", Datas.getArString("Common.OK_Button")},
					{"isLineShown", true},
				};
				eventDD.setLayout(560, 420);
				eventDD.setMsgLayout((int)dialogMsgX, (int)dialogMsgY,450,120);
				eventDD.setLine1Layout(29, (int)extraLabel1Y,(int)dialogLineW,17);
				eventDD.setLine2Layout(29, (int)extraLabel2Y,(int)dialogLineW,17);
				eventDD.setextraLabeLayout(0,34,560,120);
				MenuMgr.getInstance().PushEventDoneDialog(temp1);
			}else if (904 == KBN._Global.INT32(result["error_code"].Value))
			{
				temp1 = new Hash{
					{"Msg", Datas.getArString("MessagesModal.CannotSurvey")},
					{"isShowCloseButton", true},
					{"btnHandler", toCallBack},
					{"extraLabel", Datas.getArString("Common.Error")},
					{"btnTxt", Datas.getArString("Common.OK_Button")},
					{"isLineShown", true},
				};
				eventDD.setLayout(560, 420);
				eventDD.setMsgLayout((int)dialogMsgX, (int)dialogMsgY,450,120);
				eventDD.setLine1Layout(29, (int)extraLabel1Y,(int)dialogLineW,17);
				eventDD.setLine2Layout(29, (int)extraLabel2Y,(int)dialogLineW,17);
				eventDD.setextraLabeLayout(0,34,560,120);
				MenuMgr.getInstance().PushEventDoneDialog(temp1);
			}else
			{
				eventDD.setLayout(560, 420);
				eventDD.setMsgLayout((int)dialogMsgX2, (int)dialogMsgY2,450,120);
				eventDD.setLine1Layout(29, (int)extraLabel1Y,(int)dialogLineW,17);
				eventDD.setLine2Layout(29, (int)extraLabel2Y,(int)dialogLineW,17);
				eventDD.setextraLabeLayout(0,34,560,120);
				if (900 == KBN._Global.INT32(result["error_code"].Value))
				{
					temp1 = new Hash{
						{"Msg", Datas.getArString("MessagesModal.TileRecovering")},
						{"isShowCloseButton", true},
						{"btnHandler", toSpeedUpCallBack},
						{"isLineShown", true},
						{"timeRemainingShown", true},
						{"extraLabel", Datas.getArString("Common.Error")},
						{"extraLabe2", Datas.getArString("Common.TimeRemining")},
						{"btnTxt", Datas.getArString("Common.Speedup")},
						{"timeRemaning", KBN._Global.INT64(result["endTime"].Value)}
					};
					eventDD.setextraLabe2Layout((int)word2X, (int)word2Y,(int)word2W,120);
					eventDD.settimeRemainingLayout((int)timerX, (int)timerY,500,120);
					MenuMgr.getInstance().PushEventDoneDialog(temp1);
				} else if (901 == KBN._Global.INT32(result["error_code"].Value))
				{
					MarchVO mvo = March.instance().getMarchWithCityId(KBN._Global.INT32(result["marchInfo"]["marchId"].Value),KBN._Global.INT32(result["marchInfo"]["cityId"].Value));
					String city=GameMain.instance().getCityNameById(KBN._Global.INT32(result["marchInfo"]["cityId"].Value));
					String name = General.singleton.getKnightShowName(General.instance().getKnightNameInTotalCities(mvo.knightId),GameMain.instance().getCityOrderWithCityId(mvo.fromCityId));
					temp1 = new Hash{
						{"Msg", Datas.getArString("Common.General")},
						{"isShowCloseButton", true},
						{"btnHandler", toSpeedUpCallBack},
						{"isLineShown", true},
						{"timeRemainingShown", true},
						{"extraLabel", Datas.getArString("Common.Error")},
						{"extraLabe2", Datas.getArString("Common.TimeRemining")},
						{"extraLabe3", " "+name},
						{"extraLabe4", "  "+Datas.getArString("Common.From")},
						{"extraLabe5", " "+city},
						{"extraLabe6", "  "+Datas.getArString("MessagesModal.IsSurveying")},
						{"btnTxt", Datas.getArString("Common.Speedup")},
						{"timeRemaning", mvo.endTime}
					};
					var left = Datas.getArString("Common.General");
					eventDD.setMsgLayout((int)word3X, (int)dialogMsgY2,450,120);
					eventDD.setextraLabe2Layout((int)word3Y, (int)word4X,(int)word2W,120);
					// Labels 3 and 4 follow the message on one line, so their x is estimated at 12
					// per character after a 50.1 start; e.g. a 7-character message and a
					// 5-character name place label 4 at 84 + 50.1 + 60 = 194.1, cast to 194.
					eventDD.setextraLabe3Layout((int)(left.Length*12+50.1f), (int)dialogMsgY2 ,(int)word2W,120);
					eventDD.setextraLabe4Layout((int)(left.Length*12 + 50.1f + name.Length*12), (int)dialogMsgY2,(int)word2W,120);
					eventDD.setextraLabe5Layout((int)word5X,(int)word5Y,(int)word2W,120);
					// Label 6 follows the city name at an estimated 13 per character after 41.5.
					eventDD.setextraLabe6Layout((int)(city.Length*13+41.5f),(int)word6Y,(int)word2W,120);
					eventDD.settimeRemainingLayout((int)timerX2, (int)timerY2,500,120);
					MenuMgr.getInstance().PushEventDoneDialog(temp1);
				}else
				{
					MenuMgr.getInstance().PopMenu("");
					String ret = null;
					// NET_ERROR shows the network message; other codes go through
					// UnityNet.localError, and nothing is pushed if that returns null.
					if (RuntimeServices.EqualityOperator(result["error_code"].Value, UnityNet.NET_ERROR))
					    ret = Datas.getArString("Error.Network_error");
					else
						ret = UnityNet.localError((String)result["error_code"].Value, (String)result["msg"].Value, null);
					if (ret!=null)
    					ErrorMgr.instance().PushError(String.Empty, ret);
				}
			}
		}
	}
