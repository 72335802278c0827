/*
 * Keeps a per-process singleton that checks march limits, talks to the server about wilderness
 * tiles and reads or edits a shared seed HashObject. `init` must store the seed before any method
 * that indexes it is called. Those methods are `wildernessAbandon`, `wildernessBuildCityCheck` and
 * `getIncomingAttackCount`. `checkOverMarch` caches the current and maximum march counts that
 * `GetVisibleMarchCount` and `GetMaxMarchCount` later return. The wilderness requests go through
 * `UnityNet` with a `CallableFunc` success handler and no error handler, so results arrive only
 * through the caller's callback.
 */
using System;
using KBN;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class Attack
{
    /// <summary>
    /// One troop stack found on a wilderness tile, built by `wildernessView` from each defender
    /// entry in the server reply.
    /// </summary>
    [System.Serializable]
    public class TileTroopInfo
    {
        /// <summary>
        /// Set only when the entry's marchStatus is 2 or its marchType is 9, and its fromPlayerId
        /// equals the current user's id from `Datas.instance().tvuid()`.
        /// </summary>
        public bool canRecall; 
        public string marchId;
        public string fromCityId;
        public string general;
        public string alliance;
        public string from;
        public string fromCitySequence; 
        /// <summary>
        /// Stays 0 unless the entry has a destinationUnixTime, marchType 9 and marchStatus 1.
        /// </summary>
        public long surveyEndTime;
        public bool c_willBeRemoved;
        public object c_marchInfo;
        public int fromPlayerId;
    }

    /// <summary>
    /// Adapts a plain delegate to `ICallable` so it can be passed as a march filter or as a network
    /// callback.
    /// </summary>
    private class CallableFunc : ICallable
    {
        private readonly Func<object[], object> func;

        public CallableFunc(Func<object[], object> func)
        {
            this.func = func;
        }

        public object Call(object[] args)
        {
            return func(args);
        }
    }
		
	[System.NonSerialized]
	static Attack singleton;
	
    HashObject seed;
    int maxMarchCount;
    int curMarchCount;
	public Attack()
	{
	}

	static public Attack instance()
	{
		if(singleton == null)
		{
			singleton = new Attack();
			// The restart hook clears the singleton, so the next `instance()` call builds a fresh
			// object that still needs `init`.
			GameMain.instance().resgisterRestartFunc(new Func<object>(delegate
			{
				Attack atk = null;
				singleton = null;
				return atk;
			}));
		}
		
		return singleton;
	}
	
	public virtual void init(HashObject sd)
	{
		seed = sd; 
	}
	
	/// <summary>
	/// Counts the current city's marches whose status is neither -1 nor 0 and compares them with
	/// the building-derived limit. Both numbers are cached for the two getters below.
	/// </summary>
	public virtual bool checkOverMarch()
	{
		int cityId = GameMain.instance().getCurCityId();
		ICallable func = new CallableFunc(delegate(object[] args)
		{
		    object march = args[0];
		    int status = (march as MarchVO).marchStatus;
			return cityId == (march as MarchVO).cityId && status != -1 && status != 0;
		});
		UnityScript.Lang.Array marchList = March.instance().getMarchListByFilter(func);
		int curNum = marchList.length;
		int maxNum = Building.instance().getMaxMarchCount();
		curMarchCount = curNum;
		maxMarchCount = maxNum;
		return curNum < maxNum;
	}
	
	/// <summary>
	/// Same filter, but only marches with a non-zero worldBossId count, checked against the world
	/// boss limit. Unlike `checkOverMarch`, it leaves the cached counts untouched.
	/// </summary>
	public virtual bool checkWorldBossOverMarch(){
		int cityId = GameMain.instance().getCurCityId();
		ICallable func = new CallableFunc(delegate(object[] args)
		{
		    object march = args[0];
	        int status = (march as MarchVO).marchStatus;
			return cityId == (march as MarchVO).cityId && status != -1 && status != 0 && (march as MarchVO).worldBossId != 0;
		});
		UnityScript.Lang.Array marchList = March.instance().getMarchListByFilter(func);
		int curNum = marchList.length;
		int maxNum = KBN.GameMain.singleton.GetWorldBossCount();
		return curNum < maxNum;
	}
	
	/// <summary>
	/// Uses the same status filter with no city check, so marches from every city are counted.
	/// </summary>
	public virtual int GetAllCitiesOutMarchCount()
	{
		ICallable func = new CallableFunc(delegate(object[] args)
		{
		    object march = args[0];
	        int status = (march as MarchVO).marchStatus;
			return status != -1 && status != 0;
		});
		UnityScript.Lang.Array marchList = March.instance().getMarchListByFilter(func);
		return marchList.length;
	}
	
	/// <summary>
	/// Uses the counts cached by the last `checkOverMarch` call. For example, a max of 5 with 3
	/// marches out gives 2, and both are 0 before any check.
	/// </summary>
	public virtual int GetVisibleMarchCount()
	{
		return maxMarchCount - curMarchCount; 
	}
	public virtual int GetMaxMarchCount(){
	    return maxMarchCount;
	}
	
	public virtual void wildernessView(string tileid, ICallable okCallback)
	{
		UnityScript.Lang.Array param = new UnityScript.Lang.Array();
		param.Add(tileid);
		// The reply's "defenders" holds objects keyed by unknown keys, each holding defender
		// entries. Both levels are flattened into one list. When "defenders" is absent,
		// `okCallback` still receives an empty list.
		ICallable successCallback = new CallableFunc(delegate(object[] args)
		{
			HashObject result = (HashObject)args[0];
			UnityScript.Lang.Array tileTroopListInfos = new UnityScript.Lang.Array();
			TileTroopInfo tileTroopInfo = null;
            if(result["defenders"] != null)
            {
                UnityScript.Lang.Array randomKeyedUnits1 = _Global.GetObjectValues(result["defenders"]);
                UnityScript.Lang.Array arr1 = null;
                foreach(object randomKeyedUnits in randomKeyedUnits1)
			    {
                    arr1 = _Global.GetObjectValues(randomKeyedUnits);
                    foreach(HashObject updateSeedConditions in arr1)
                    {
                        tileTroopInfo = new TileTroopInfo();
                        tileTroopInfo.general = String.Empty;
			            if(updateSeedConditions["knightName"] != null)
			            {
			                tileTroopInfo.general = updateSeedConditions["knightName"].Value.ToString();
			            }
			            // The owner name is looked up in playerNames under "u" plus the sender id,
			            // so a sender with id 42 is read from "u42".
			            tileTroopInfo.alliance = result["playerNames"]["u"+updateSeedConditions["fromPlayerId"].Value].Value.ToString();
			            tileTroopInfo.from = updateSeedConditions["fromXCoord"].Value.ToString()+","+updateSeedConditions["fromYCoord"].Value.ToString();
			            tileTroopInfo.marchId = updateSeedConditions["marchId"].Value.ToString();
			            tileTroopInfo.fromCityId = updateSeedConditions["fromCityId"].Value.ToString();
			            tileTroopInfo.fromCitySequence = updateSeedConditions["cityType"].Value.ToString();
			            tileTroopInfo.fromPlayerId = _Global.INT32(updateSeedConditions["fromPlayerId"].Value);
			            if(updateSeedConditions["destinationUnixTime"] != null && _Global.INT32(updateSeedConditions["marchType"]) == 9 && _Global.INT32(updateSeedConditions["marchStatus"]) == 1)
                        {
                            tileTroopInfo.surveyEndTime = _Global.INT64(updateSeedConditions["destinationUnixTime"].Value);
                        }
                        if(_Global.INT32(updateSeedConditions["marchStatus"]) == 2 || _Global.INT32(updateSeedConditions["marchType"]) == 9)
                            if(_Global.INT32(updateSeedConditions["fromPlayerId"]) == Datas.instance().tvuid())
                                tileTroopInfo.canRecall = true;
			            tileTroopListInfos.Add(tileTroopInfo);
			        }
			    }
            }
			if(okCallback != null)
			{
			    okCallback.Call(new object[] {tileTroopListInfos});
			}
			return null;
		});

		UnityNet.reqWildernessView(param, successCallback, null);
	}
	/// <summary>
	/// Asks the server to drop a tile of the current city. On success it rewinds any returning
	/// marches, applies the server's seed update and removes the tile from the local wilderness
	/// table. `seccessFunc` is called without a null check, so it must be supplied.
	/// </summary>
	public virtual void wildernessAbandon(int tileid, int xcoor, int ycoor, ICallable seccessFunc){
	    int cityId = GameMain.instance().getCurCityId();
	    UnityScript.Lang.Array param = new UnityScript.Lang.Array();
	    param.Add(tileid);
	    param.Add(xcoor);
	    param.Add(ycoor);
	    param.Add(cityId);
	    ICallable successCallback = new CallableFunc(delegate(object[] args)
	    {
		    HashObject rslt = (HashObject)args[0];

		    if(rslt["returningMarches"] != null)
		    {
		    	UnityScript.Lang.Array randomKeyedUnits = _Global.GetObjectKeys(rslt["returningMarches"]);
				for (int marchId = 0; marchId < randomKeyedUnits.length; marchId++) {

					// Each returning-march entry holds march ids under keys "a0", "a1", and so on,
					// read in index order up to its key count.
					UnityScript.Lang.Array arrKeys = _Global.GetObjectKeys(rslt["returningMarches"][randomKeyedUnits[marchId] as string]);
					
					for(int onceKey=0 ; onceKey<arrKeys.length ; ++onceKey)
					{
			            // The outer key is split on 'c' to get the city id, so "c123" yields
			            // "123". The seed path is then rebuilt as "c123" / "m" + march id.
			            string key1 = (randomKeyedUnits[marchId] as string).Split('c')[1];
			            string key2 = rslt["returningMarches"][randomKeyedUnits[marchId] as string]["a"+onceKey].Value as string;
			            
			            HashObject marchOBJ = seed["outgoing_marches"]["c"+key1]["m"+key2];
			            
			            if(marchOBJ != null)
			            {
                            // The march is turned back at the current server time while keeping
                            // its leg length. For example, destination 1000, return 1600 and now
                            // 2000 give destination 2000, march 1400, return 2600 and status 8.
                            long totalMarchTime = (long)Mathf.Abs(_Global.INT64(marchOBJ["returnUnixTime"]) - _Global.INT64(marchOBJ["destinationUnixTime"]));
                            long serverUnixTime = KBN.GameMain.unixtime();
                            seed["outgoing_marches"]["c"+key1]["m"+key2]["destinationUnixTime"].Value = serverUnixTime;
                            seed["outgoing_marches"]["c"+key1]["m"+key2]["marchUnixTime"].Value = serverUnixTime - totalMarchTime;
                            seed["outgoing_marches"]["c"+key1]["m"+key2]["returnUnixTime"].Value = serverUnixTime + totalMarchTime;
                            seed["outgoing_marches"]["c"+key1]["m"+key2]["marchStatus"].Value = 8;
                        }
                        // Sync runs even when the march is missing from the seed, so the March
                        // list is refreshed from whatever the seed holds.
                        March.instance().syncSeedMarch(_Global.INT32(key1), _Global.INT32(key2));
					}
				}
                // The delayed seed refresh is queued once after all returning marches are
                // processed, not once per march.
                GameMain.instance().invokeUpdateSeedInTime(1);
			}

			if(rslt["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(rslt["updateSeed"]);
			}
		    
		    // When the city holds exactly one tile, the whole entry is replaced by an empty hash
		    // without comparing its key to `tileid`.
		    if(_Global.GetObjectKeys(seed["wilderness"]["city"+cityId]).Length == 1)
		        seed["wilderness"]["city"+cityId] = new HashObject();
		    else
		    {
                UnityScript.Lang.Array oldKeys = _Global.GetObjectKeys(seed["wilderness"]["city"+cityId]);
                HashObject newHash = new HashObject();
                for(int i=0 ; i<oldKeys.length; ++i)
                {
                    // Tile keys are split on 't' for the id, so "t45" is skipped when `tileid` is
                    // 45. Every other tile is copied into a new hash that replaces the old one.
                    if(_Global.INT32((oldKeys[i] as string).Split('t')[1]) == tileid)
                        continue;
                     newHash[oldKeys[i] as string] = new HashObject();
                     newHash[oldKeys[i] as string].Value = seed["wilderness"]["city"+cityId][oldKeys[i] as string].Value;
                }
                seed["wilderness"]["city"+cityId] = newHash;
            }
		    seccessFunc.Call(new object[]{rslt});
		    return null;
		});
	    UnityNet.reqWildernessAbandon(param, successCallback, null);
	}
	
	/// <summary>
	/// Totals the troops and goods of every outgoing march, from any city, headed for the given
	/// coordinates with marchStatus 2. Coordinates are compared after `INT32` conversion, so
	/// strings and numbers both work.
	/// </summary>
	public virtual bool wildernessBuildCityCheck (object xcoord, object ycoord){//xcoord,ycoord :: string or number
	   UnityScript.Lang.Array fromXCoordKeys = _Global.GetObjectKeys(seed["outgoing_marches"]);
	   bool bConditionSuccess = false;
	   int[] resourcesArr = new int[5];
	   int unit1Count = 0;
	   
       for(int fromXCoord=0 ; fromXCoord<fromXCoordKeys.length ; ++fromXCoord)
	   {
           UnityScript.Lang.Array fromYCoordKeys = _Global.GetObjectKeys(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string]);
		   
           for(int fromYCoord=0 ; fromYCoord<fromYCoordKeys.length ; ++fromYCoord)
		   {
               //存在出发的
               if(_Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["toXCoord"]) == _Global.INT32(xcoord)
	                && _Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["toYCoord"]) == _Global.INT32(ycoord)
	                && _Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["marchStatus"]) == 2)
	           {
	               unit1Count += _Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["unit1Count"]);
	               resourcesArr[0] = resourcesArr[0] + _Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["gold"]);
	               for(int i=1 ; i<5 ; ++i)
	                    resourcesArr[i] = resourcesArr[i] + _Global.INT32(seed["outgoing_marches"][fromXCoordKeys[fromXCoord] as string][fromYCoordKeys[fromYCoord] as string]["resource"+i]);
	           }
           }
       }
       // Needs at least 250 unit1 troops and at least 10000 each of gold and resource1 through
       // resource4, summed across marches. For example, marches carrying 150 and 120 troops meet
       // the troop part with 270.
       bConditionSuccess = unit1Count >= 250 && resourcesArr[0] >= 10000 && resourcesArr[1] >= 10000 && resourcesArr[2] >= 10000 && resourcesArr[3] >= 10000 && resourcesArr[4] >= 10000;
       return bConditionSuccess;
	}
	
/// <summary>
/// Counts the entries in the seed's queue_atkinc whose marchType equals
/// `MarchType.MARCH_TYPE_ATTACK`. Other march types in that queue are ignored.
/// </summary>
public virtual int getIncomingAttackCount()
{
    int count = 0;
	HashObject queue_atkinc = seed["queue_atkinc"];
	UnityScript.Lang.Array keys = _Global.GetObjectKeys(queue_atkinc);
	for(int i = 0; i < keys.length; i++)
	{
		HashObject queue = queue_atkinc[keys[i] as string];
		int marchType = _Global.INT32(queue["marchType"]);
		if(marchType == MarchType.MARCH_TYPE_ATTACK)
		{
		    count++;
		}
	}

	return count;

}

}
