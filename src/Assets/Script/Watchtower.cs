/*
 * Tracks hostile marches heading toward the player's cities, as reported in the server seed, and
 * exposes them to the watchtower UI. Watchtower is a lazily created singleton; init must run
 * before Update or any query, because it builds the AttackComing queue and reads the current
 * city's anti-scouting end time. AttackComing rebuilds its visible list from seed["queue_atkinc"]
 * on every sync and also caches parsed entries by target city and march key, so later per-march
 * updates change the existing entry. CallableAdapter lets C# delegates serve as network callbacks
 * and sort comparers.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;

/// <summary>
/// Start, Update and Main all have empty bodies, so attaching this component does nothing per
/// frame.
/// </summary>
[Serializable]
public class WarHall : MonoBehaviour {
	public void Start(){
		
	}
	
	public void Update () {

	}
	
	public void Main () {
		
	}
	
}

/// <summary>
/// Wraps a delegate wherever a Boo ICallable is expected; Call passes the argument array straight
/// to the delegate and returns its result.
/// </summary>
internal sealed class CallableAdapter : Boo.Lang.ICallable {
	private readonly Func<object[], object> body;

	public CallableAdapter(Func<object[], object> body){
		this.body = body;
	}

	public object Call(object[] args){
		return body(args);
	}
}

[Serializable]
public class Watchtower {
	[NonSerialized]
	private static Watchtower singleton;
	
	private HashObject seed;
	private AttackComing attackQueue;
	private long antiScoutingEndTime;
		
	/// <summary>
	/// Builds the instance on first access and registers a restart callback that nulls it, so after
	/// a restart the next call returns a fresh instance that needs init again.
	/// </summary>
	public static Watchtower instance () {
		if(singleton == null){
			singleton = new Watchtower();
			GameMain.instance().resgisterRestartFunc(new Func<object>(delegate() {
				singleton = null;
				return null;
			}));
		}		
		return singleton;
	}
	
	/// <summary>
	/// attackQueue is null until init runs, so calling this first throws.
	/// </summary>
	public virtual void Update () {
		attackQueue.updateItems();
		BuffAndAlert.instance().updateAlert();
	}
	
	/// <summary>
	/// Clamps at zero once the end time has passed: with end 1000 and now 940 it returns 60; with
	/// now 1010 it returns 0.
	/// </summary>
	public virtual long remainingAntiScoutingTime {
		get {
			return (long)Mathf.Max(0f, (float)(antiScoutingEndTime - KBN.GameMain.unixtime()));
		}
	}
	
	public virtual UnityScript.Lang.Array GetAttackList () {
		return attackQueue.GetData();
	}
	
	/// <summary>
	/// Scans the queue in order and returns the first entry whose march key matches, or null if
	/// none does.
	/// </summary>
	public virtual AttackInfo FindAttackItem(string marchKey){
		UnityScript.Lang.Array attackInfos = attackQueue.GetData();
		for(int i = 0; i < attackInfos.length; i++){
			if((attackInfos[i] as AttackInfo).marchKey == marchKey){
				return (attackInfos[i] as AttackInfo);
			}
		}
		return null;
	}
	
	/// <summary>
	/// Both getters return attackCnt, which counts scored marches aimed at the current city during
	/// the last sync, not the number of queued items.
	/// </summary>
	public virtual int GetAttackQuant () {
		return attackQueue.attackCnt;
	}
	public virtual int GetAttackNumOfCurCity(){
		return attackQueue.attackCnt;
	}
	/// <summary>
	/// Keeps the seed for later syncs and name lookups; the anti-scouting time is read per city,
	/// e.g. key "city5" for city id 5.
	/// </summary>
	public virtual void init(HashObject sd){
		seed = sd;
		attackQueue = new AttackComing();
		attackQueue.SynDataWithSeed(seed);

		int cityId = GameMain.instance().getCurCityId();
		antiScoutingEndTime = (long)KBN._Global.parseTime(seed["antiscouting"]["city" + cityId]);
	}
	
	/// <summary>
	/// Re-reads from the seed stored by init, so that object must already hold the new data.
	/// </summary>
	public virtual void SynDataWithSeed () {
		attackQueue.SynDataWithSeed(seed);
	}
	public virtual void useHide(){						
		int cityId = GameMain.instance().getCurCityId();		
		UnityScript.Lang.Array cityIds = new UnityScript.Lang.Array();
		cityIds.Add(cityId);
		// Runs on the server reply: it starts a 24-hour window (86400 seconds from now) and writes
		// it back into the seed, so a later init reads the same value.
		Boo.Lang.ICallable cb = new CallableAdapter(delegate(object[] args) {
			HashObject result = args[0] as HashObject;
			antiScoutingEndTime = KBN.GameMain.unixtime() + 86400;
			seed["antiscouting"]["city" + cityId].Value = antiScoutingEndTime; 
			BuffAndAlert.instance().updateBuff(2, 0);
			//防護罩计费性质为道具使用，免费使用时根据返回值来做处理
			bool isChargeGems = (result["isWorldGem"] == null || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false));
			// Gems are charged unless the reply sets isWorldGem to true; a missing flag and false
			// both charge.
			Payment.instance().SubtractGems(5, isChargeGems);
			return null;
		});
				
		UnityNet.reqUseHide(cityIds, cb, null);
	}
	
	/// <summary>
	/// Walks seed["cities"] comparing each entry's "a0" with the id and returns that entry's "a1";
	/// returns an empty string when no city matches.
	/// </summary>
	public virtual string cityIdToName (int cityId){
		IDictionaryEnumerator enumerator = seed["cities"].Table.GetEnumerator();
		while(enumerator.MoveNext()){
			if(KBN._Global.INT32((enumerator.Value as HashObject)["a0"]) == cityId){
				return (string)(enumerator.Value as HashObject)["a1"].Value;
			}
		}
		return "";
	}
	
	public virtual void UpdateAtkinc (string marchKey, HashObject march, HashObject seed){
		attackQueue.UpdateAtkinc(marchKey, march, seed);
	}
	
	public virtual void SortAtkinc(){
		attackQueue.Sort(new CallableAdapter(delegate(object[] args) {
			return AttackComing.Compare((AttackInfo)args[0], (AttackInfo)args[1]);
		}));
	}

}

/// <summary>
/// Constructor allocates the troop and tech arrays so the parse code can Clear and Push into them
/// directly.
/// </summary>
[Serializable]
public class AttackInfo : QueueItem {
	public string cityName;
	public int marchScore;
	public int generalLevel;
	
	public string armySize;
	public UnityScript.Lang.Array troops;
	public UnityScript.Lang.Array techs;
	
	public string allianceName;
	public string attackerName;
	public string marchKey;
	
	public int toTileX;
	public int toTileY;
	public int toTileType;
	public string toTileName;
	
	/// <summary>
	/// Only set during sync for march types 20 and 23, where it defaults to 1; for other types it
	/// stays 0.
	/// </summary>
	public int marchStatus;
	
	public AttackInfo(){
		troops = new UnityScript.Lang.Array();
		techs = new UnityScript.Lang.Array();
	}
}


[Serializable]
public class AttackComing : BaseQueue {
	/// <summary>
	/// Keys look like "a_12_m345" for city 12 and march key m345; SynDataWithSeed clears queueList
	/// but not this hash, so entries carry over between syncs.
	/// </summary>
	private Hashtable attackHash = new Boo.Lang.Hash();
	public int attackCnt = 0;

	public virtual void SynDataWithSeed(HashObject seed) {
		queueList.Clear();
		attackCnt = 0;
		HashObject atkinc = seed["queue_atkinc"];
		UnityScript.Lang.Array attackS = KBN._Global.GetObjectKeys(atkinc);

		int curCityID = GameMain.instance().getCurCityId();
		CityQueue.instance().ClearAttackInfo();
		AttackFlash.Instance.SetEnable(false);
		bool _notifyAttack = false;
		for(int i = 0; i < attackS.length; i++){
			string key = (string)attackS[i];
			// A missing marchType becomes -1, so the type filter below skips that march.
			int mtype = atkinc[key]["marchType"] != null ? KBN._Global.INT32(atkinc[key]["marchType"]) : -1;
			int toCityID = KBN._Global.INT32(atkinc[key]["toCityId"]);
			// Any march with a score marks its target city as attacked and enables the flash
			// unless the game came from loading; this happens before the type filter, so attackCnt
			// can count marches that never reach the list.
			if(atkinc[key]["score"] != null) 
			{
				if(curCityID == toCityID ) //只对自己主城的征战才显示
					attackCnt ++;
				else
					_notifyAttack = true;
				
				City city = CityQueue.instance().GetCity(toCityID);
				city.bAttacked = true;
				AttackFlash.Instance.SetEnable(true && !GameMain.instance().comeFromLoading);
			}
			// Only types 4, 20 and 23 are parsed into AttackInfo entries.
			if(mtype != 4 && mtype != 20 && mtype != 23) continue;

			AttackInfo info = ParseMarch(atkinc[key], seed);
			info.marchKey = key;					
			// For types 20 and 23, the tile name from ParseMarch is replaced with a generic one.
			if(mtype == 20 || mtype == 23)
			{
				info.toTileName = KBN.Datas.getArString("Newresource.tile_name_Nolevel");
				info.marchStatus = atkinc[key]["marchStatus"] != null ? KBN._Global.INT32(atkinc[key]["marchStatus"]) : 1;
			}
			// Marches aimed at other cities are cached but not listed; they only raise the notify
			// flag.
			if(toCityID == curCityID) addItem(info);
			else _notifyAttack = true;
			attackHash["a" + "_" + atkinc[key]["toCityId"].Value + "_" + key] = info;
		}

		Sort(new CallableAdapter(delegate(object[] args) {
			return Compare((AttackInfo)args[0], (AttackInfo)args[1]);
		}));
		CityQueue.instance().NotifyAttack = _notifyAttack;
		MenuMgr.getInstance().sendNotification("AttackInfo", null);
	}
	
	/// <summary>
	/// Counts the queued items, which can differ from attackCnt.
	/// </summary>
	public virtual int attckCntOfCurCity
	{
		get {
			return queueList.length;
		}
	}

	/// <summary>
	/// True when first arrives later than second; marches without an arrival time have endTime
	/// long.MaxValue, so they count as later than any timed march.
	/// </summary>
	public static bool Compare (AttackInfo first, AttackInfo second) {
		return first.endTime > second.endTime;
	}

	/// <summary>
	/// Builds the key in the same format as the sync; a known entry is refreshed in place, and an
	/// unknown one is parsed, queued and cached whatever its target city.
	/// </summary>
	public virtual void UpdateAtkinc (string marchKey, HashObject march, HashObject seed){
		AttackComing queue = this;
		AttackInfo info = null;		
		string key = "a" + "_" + march["toCityId"] + "_" + marchKey;
		if(attackHash[key] != null)
		{
			info = attackHash[key] as AttackInfo;
			queue.UpdateAtkinc(info, march, seed);
		}
		else{
			info = ParseMarch(march, seed);
			info.marchKey = marchKey;
			addItem(info);
			attackHash[key] = info;
		}
	}

	/// <summary>
	/// Mirrors ParseMarch on an existing item but leaves the tile fields and marchStatus as they
	/// were.
	/// </summary>
	private void UpdateAtkinc (AttackInfo qItem, HashObject march, HashObject seed){
		
		string attackComingMsg = KBN.Datas.getArString("WatchTower.UpgradeMsg");
		qItem.marchScore = KBN._Global.INT32(march["score"]);
		
		if(march["arrivalTime"] != null) {
			qItem.endTime = (long)KBN._Global.parseTime(march["arrivalTime"]);
			qItem.showTime = true;
		}
		else {
			qItem.endTime = long.MaxValue;
			qItem.showTime = false;
		}
		qItem.cityId = KBN._Global.INT32(march["toCityId"]);
		qItem.cityName = Watchtower.instance().cityIdToName(qItem.cityId);
		qItem.generalLevel = march["knt"] != null && march["knt"]["cbt"] != null ? KBN._Global.INT32(march["knt"]["cbt"]) : -1;
		
		// Detail depends on score: alliance name at 4 or more, army size at 5 or more, troop
		// descriptions above 6. A score of 5 shows alliance and size but blank troop descriptions.
		if(qItem.marchScore >= 4 && march["aid"] != null && seed["allianceNames"] != null && seed["allianceNames"]["a" + march["aid"].Value] != null) qItem.allianceName = (string)seed["allianceNames"]["a" + march["aid"].Value].Value;
		else qItem.allianceName = KBN.Datas.getArString("Common.None");
				
		// Without "pid" the fallback message is used; otherwise the name comes from
		// seed["players"]["u"+pid]["n"].
		qItem.attackerName = march["pid"] == null ? attackComingMsg : (string)seed["players"]["u" + march["pid"].Value]["n"].Value;
		qItem.armySize = qItem.marchScore >= 5 && march["cnt"] != null ? (string.Empty + march["cnt"].Value) : "";
		
		UnityScript.Lang.Array troops = KBN._Global.GetObjectKeys(march["unts"]);
		qItem.troops.Clear();
		for(int i = 0; i < troops.length; i++){
			KBN.BarracksBase.TroopInfo ti = new KBN.BarracksBase.TroopInfo();
			// Unit keys look like "u5" and splitting on 'u' gives type id 5; tech keys like "t12"
			// give 12 the same way.
			ti.typeId = KBN._Global.INT32((troops[i] as string).Split("u"[0])[1]);
			ti.description = qItem.marchScore > 6 ? (string)march["unts"][(string)troops[i]].Value : string.Empty;
			ti.troopName = KBN.Datas.getArString("unitName." + "u" + ti.typeId);
			qItem.troops.Push(ti);
		}
		
		UnityScript.Lang.Array techs = KBN._Global.GetObjectKeys(march["tech"]);
		qItem.techs.Clear();
		for(int i = 0; i < techs.length; i++){
			TechVO ii = new TechVO();
			ii.tid = KBN._Global.INT32((techs[i] as string).Split("t"[0])[1]);			
			ii.name = KBN.Datas.getArString("techName." + "t" + ii.tid);
			ii.level = KBN._Global.INT32(march["tech"][(string)techs[i]]);
			qItem.techs.Push(ii);
		}
	}
	
	/// <summary>
	/// When an entry with marchStatus 1 leaves the queue, a delayed seed update is scheduled with
	/// argument 2.
	/// </summary>
	public override void OnRemoveItem(QueueItem qItem)
	{
		AttackInfo attackInfo = qItem as AttackInfo;
		if(attackInfo.marchStatus == 1) GameMain.instance().dealyCallUpdateSeed(2);
	}

	/// <summary>
	/// Creates a new entry each call; a missing "unts" or "tech" gives an empty list instead of
	/// failing.
	/// </summary>
	public virtual AttackInfo ParseMarch(HashObject march, HashObject seed){
		string attackComingMsg = KBN.Datas.getArString("WatchTower.UpgradeMsg");
		AttackInfo info = new AttackInfo();
		info.marchScore = KBN._Global.INT32(march["score"]);

		if(march["arrivalTime"] != null) {
			info.endTime = (long)KBN._Global.parseTime(march["arrivalTime"]);
			info.showTime = true;
		}
		else {
			info.endTime = long.MaxValue;
			info.showTime = false;
		}
		info.cityId = KBN._Global.INT32(march["toCityId"]);
		info.cityName = Watchtower.instance().cityIdToName(info.cityId);
		info.generalLevel = march["knt"] != null && march["knt"]["cbt"] != null ? KBN._Global.INT32(march["knt"]["cbt"]) : -1;

		HashObject allianceNames = seed["allianceNames"];
		if(info.marchScore >= 4 && march["aid"] != null && allianceNames != null && allianceNames["a" + march["aid"].Value] != null) info.allianceName = (string)seed["allianceNames"]["a" + march["aid"].Value].Value;
		else info.allianceName = KBN.Datas.getArString("Common.None");

		info.attackerName = march["pid"] == null ? attackComingMsg : (string)seed["players"]["u" + march["pid"].Value]["n"].Value;
		info.armySize = info.marchScore >= 5 && march["cnt"] != null ? (string.Empty + march["cnt"].Value) : "";

		UnityScript.Lang.Array troops = march["unts"] == null ? new UnityScript.Lang.Array() : (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(march["unts"]);
		info.troops.Clear();
		for(int i = 0; i < troops.length; i++){
			KBN.BarracksBase.TroopInfo ti = new KBN.BarracksBase.TroopInfo();
			ti.typeId = KBN._Global.INT32((troops[i] as string).Split("u"[0])[1]);
			ti.description = info.marchScore > 6 ? (string)march["unts"][(string)troops[i]].Value : string.Empty;
			ti.troopName = KBN.Datas.getArString("unitName." + "u" + ti.typeId);
			info.troops.Push(ti);
		}

		UnityScript.Lang.Array techs = march["tech"] == null ? new UnityScript.Lang.Array() : (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(march["tech"]);
		info.techs.Clear();
		for(int i = 0; i < techs.length; i++){
			TechVO ii = new TechVO();
			ii.tid = KBN._Global.INT32((techs[i] as string).Split("t"[0])[1]);
			ii.name = KBN.Datas.getArString("techName." + "t" + ii.tid);
			ii.level = KBN._Global.INT32(march["tech"][(string)techs[i]]);
			info.techs.Push(ii);
		}

		// The tile name is derived from the tile type; sync overrides it for types 20 and 23.
		info.toTileX = KBN._Global.INT32(march["toTileX"]);
		info.toTileY = KBN._Global.INT32(march["toTileY"]);
		info.toTileType = KBN._Global.INT32(march["toTileType"]);
		info.toTileName = March.getTileTypeString(info.toTileType);
		return info;
	}

}
