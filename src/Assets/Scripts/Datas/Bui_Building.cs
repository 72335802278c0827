/*
 * Reads and changes building state in the seed passed to init. Each slot lives at seed buildings,
 * city<id>, pos<slot>, with a0 as the type, a1 the level, a2 the position and a3 the building id.
 * The class is a restartable singleton: instance() creates it, and init must run before any method
 * that reads the stored seed. Menu code gets BuildingInfo snapshots from buildingInfo, which
 * combines seed lookups, GDS_Building tables, the first BuildingQueueMgr entry and the requirement
 * builders in getBuildReqs. The build, instant-build, delete, cancel and destruct actions send
 * UnityNet requests and apply their effects only in the response handlers. Those effects are queue
 * entries, resource and item changes, and seed edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mathf = UnityEngine.Mathf;

[System.Serializable]
public class Building : KBN.Building{

	/// <summary>
	/// Localized labels filled by init. LV prefixes the level strings in the level requirements,
	/// while YourLv and Population name the player-level and population requirements. They are null
	/// until init has run.
	/// </summary>
	private string LV;
	private string YourLv;
	private string Population;
	/// <summary>
	/// Seed reference stored by init. The slot, citystats, cities and discount-rate lookups in this
	/// class all go through it.
	/// </summary>
	private HashObject seed;

	/// <summary>
	/// Type ids in the order emptySlotInfo walks them. Index 0 is type 19 (slot 1 only), indices 1
	/// to 4 are types 1 to 4 (slots 100 and up), and index 5 to the end are the city types.
	/// Reordering entries changes which types each slot range offers.
	/// </summary>
	[System.NonSerialized]
	private static UnityScript.Lang.Array allBuildingTypeIds = new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{19, 1, 2, 3, 4, 5, 13, 11, 7, 9, 12, 8, 6, 15, 16, 14, 17, 20, 18, 10, 22});
	/// <summary>
	/// Types that may appear more than once in a city; validBuilding lets these through without
	/// counting. getCreatBuildingList checks the same set (1 to 5, 13, 22) with its own condition.
	/// </summary>
	[System.NonSerialized]
	private static UnityScript.Lang.Array nonUniqueBuildingIds = new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{1, 2, 3, 4, 5, 13, 22});
	/// <summary>
	/// One list per city order, picked in getCreatBuildingList with cityOrder - 1. Only city orders
	/// 1 to 5 have a list. The first list also offers type 20 and the fifth also offers type 22.
	/// </summary>
	[System.NonSerialized]
	protected static UnityScript.Lang.Array cityBuildListOrder = new UnityScript.Lang.Array((System.Collections.IEnumerable)new UnityScript.Lang.Array[]{
		new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18, 20}),
		new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18}),
		new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18}),
		new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18}),
		new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18, 22})
	});
	/// <summary>
	/// Types offered for slots above 99.
	/// </summary>
	[System.NonSerialized]
	protected static UnityScript.Lang.Array fieldBuildListOrder = new UnityScript.Lang.Array((System.Collections.IEnumerable)new int[]{1, 2, 3, 4});

	[System.Serializable]
	public class EmptySlotInfo{
		public int buildingTypeId;
		public bool valid;
	}

	[System.Serializable]
	public class BuildingInfo{
		public int typeId;
		public int curLevel;
		public int buildingRank; // 1 ~ 5 | the star level of building
		public int buildtime;
		public List<Requirement> requirements; // the building's req.
		public bool canbeDestoryed;
		public bool canBeCanceBuild;
		public bool req_ok; // requirment is ok ?
		public bool isTopLevel; // is top level or not
		public bool isDestorying; // is destory building or not 
		public bool isOtherUpgrade; // display can be upgrade with other message

		public int cityId; // in which city the building is.
		public string buildName; // the building's name | it is a string
		public int slotId; // position in city building array.  
		
		public string buildingTexturePath;
		public string description;
		public string nextLevel_description;
		public string curLevel_description;
		
		public Boo.Lang.ICallable callBack; // the call back for touch button trigger event.
		
		// queue status
		public System.Object queueStatus;	// building in BuildingQueueMgr queue
		public System.Object otherQueueStatus; // other slot building in BuildingQueueMgr queue

		// init 
		public BuildingInfo(){
			// Defaults allow destroying and cancelling; buildingInfo later clears canbeDestoryed
			// for the protected types.
			requirements 	= new List<Requirement>();
			canbeDestoryed  = true;
			isDestorying    = false;
			canBeCanceBuild = true;
		}

		// sync the requirement check
		public virtual void syncReq(){
			// req_ok starts true and becomes false at the first requirement whose ok is neither
			// true nor equal to the string "true" under the Boo runtime equality. An empty or null
			// list leaves it true.
			bool status_temp = true;
			this.req_ok = true;
			if( this.requirements != null ){
				for (int i=0; i<this.requirements.Count; i++){
					Requirement req = this.requirements[i];
					if ( req.ok != status_temp && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(req.ok, "true") ){
						this.req_ok = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the instance lazily and registers resetSingleton with GameMain's restart functions.
	/// After a restart the next call builds a fresh instance, which needs init again.
	/// </summary>
	public static Building instance()
	{
		if (singleton == null)
		{
			singleton = new Building();
			GameMain.instance().resgisterRestartFunc(new System.Func<object>(resetSingleton));
		}
		return singleton as Building;
	}

	/// <summary>
	/// Returns null only to fit the Func&lt;object&gt; signature that resgisterRestartFunc takes.
	/// </summary>
	private static object resetSingleton()
	{
		singleton = null;
		return null;
	}

	/// <summary>
	/// Must run before isEmptySlot, buildingInfo and the actions, all of which index the stored
	/// seed.
	/// </summary>
	public override void init(HashObject sd)
	{
		seed = sd;
		Population = Datas.getArString("Common.Population");
		LV = Datas.getArString("Common.Lv");
		YourLv = Datas.getArString("Common.YourLevel");
	}

	// fill info and return result	
	public override bool isEmptySlot(int slotId)
	{
		// Checks only the current city; the slot counts as empty when its pos<slot> lookup yields
		// null.
		return ( seed["buildings"]["city" + GameMain.instance().getCurCityId()]["pos" + slotId] == null );
	}

	public override UnityScript.Lang.Array emptySlotInfo(int slotId)
	{
		Building self = this;
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();

		int iIndex = 0;
		int iMax = -1;

		// The slot number picks a window of allBuildingTypeIds. Slots 2 to 99 get index 5 to the
		// end, slots 100 and up get indices 1 to 4, and slot 1 gets index 0. Slot 0 or a negative
		// slot leaves iMax at -1, so the loop never runs and the list is empty.
		if (slotId >= 2 && slotId <= 99)
		{
			// in city
			iIndex = 5;
			iMax   = allBuildingTypeIds.length;
		}
		else if (slotId >= 100)
		{
			// in fields
			iIndex = 1;
			iMax   = 5;
		}
		else if (slotId == 1)
		{
			// in castle
			iIndex = 0;
			iMax   = 1;
		}
		int buildingTypeId = 0;
		UnityScript.Lang.Array reqs    = null;
		EmptySlotInfo emptySlotInfo    = null;
		UnityScript.Lang.Array bad_set = null;
		bool ok = true;
		Utility util = Utility.instance();

		// Types rejected by validBuilding are left out entirely rather than listed with valid set
		// to false.
		for (int i = iIndex; i < iMax; i++)
		{
			buildingTypeId = (int) allBuildingTypeIds[i];
			if (!self.validBuilding(buildingTypeId))
			{
				continue;
			}
			emptySlotInfo = new EmptySlotInfo();
			ok = true;
			
			// Requirements are checked for level 1. Element 3 of the checkreq result is read as a
			// list of flags, and any 0 among them marks the type unavailable; for example, [1, 0]
			// gives valid = false.
			reqs = (UnityScript.Lang.Array) util.checkreq("b",buildingTypeId,1);
			bad_set = (UnityScript.Lang.Array) reqs[3];
			
			for ( int j = 0; j < (bad_set.length); j++ ){
				if( Boo.Lang.Runtime.RuntimeServices.EqualityOperator(bad_set[ j ], 0) ){
					ok = false;
					break;
				}
			}

			if (!ok)
			{
				emptySlotInfo.valid = false;
			}
			else
			{
				emptySlotInfo.valid = true;
			}
			
			emptySlotInfo.buildingTypeId = buildingTypeId;
			
			list.Add(emptySlotInfo);
		}
		return list;

	}

	// 是否满足存在条件
	private bool validBuilding (int buildingTypeId) {
		// Repeatable types always pass. Any other type passes only while the current city has none
		// of it above level 0, because getCountForType counts through getAllOfType, which skips
		// level-0 entries.
		int len = nonUniqueBuildingIds.length-1;
		
		for ( var i=len; i>=0; i-- ){
			if ( (int)nonUniqueBuildingIds[i] == buildingTypeId ){
				// 是可以存在多个的建筑，不需要检测
				return true;
			}
		}
		
		return getCountForType(buildingTypeId, GameMain.instance().getCurCityId()) == 0;
	}

	
	// 建造
	public override BuildingInfo buildingInfo(int slotId, int newBuildingTypeId)
	{
		// VALIABLE
		GameMain gmr		 = GameMain.instance();
		// Everything below reads the current city; slotId may be -1 when getCreatBuildingList asks
		// about a new building.
		Utility util		 = Utility.instance();
		int cityId 			 = GameMain.instance().getCurCityId();
		BuildingInfo bInfo   = new BuildingInfo();
		// Null for an empty slot or slot -1. In that case the info describes newBuildingTypeId at
		// level 0 instead of the slot's contents.
		HashObject curBLevel = seed["buildings"]["city" + cityId]["pos" + slotId];
		
		//  FILLING STATUS
		bInfo.typeId 		 = ( curBLevel == null ? newBuildingTypeId : _Global.INT32(curBLevel["a0"])); 		// 现在建筑是什么类型
		bInfo.curLevel 		 = ( curBLevel == null ? 0 : _Global.INT32(curBLevel["a1"])); 						// 现在level是什么
		// Rank is the level divided by 3, rounded up, with a minimum of 1. Level 0 gives 1, level
		// 4 gives ceil(1.33) = 2, and level 9 gives 3.
		bInfo.buildingRank   = (int) Mathf.Max( UnityEngine.Mathf.Ceil(bInfo.curLevel / 3f) , 1 ); 				// 星级level
		bInfo.slotId  		 = slotId; 																			// 放在那个位置


		// A level-0 building shows the level-1 icon.
		if (bInfo.curLevel == 0){
			bInfo.buildingTexturePath = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingIconName(bInfo.typeId, 1);
		}else {
			bInfo.buildingTexturePath = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingIconName(bInfo.typeId, bInfo.curLevel);
		}

		bInfo.isTopLevel	 = ( bInfo.curLevel == GameMain.GdsManager.GetGds<GDS_Building>().getBuildingTopLevel(newBuildingTypeId));
		bInfo.cityId 		 = cityId; 																			// 城市编号
		
		Datas data			 = Datas.instance();
		bInfo.buildName		 = Datas.getArString ("buildingName.b" + bInfo.typeId); 		// build name in display language
		bInfo.description	 = Datas.getArString ("buildingDesc.b" + bInfo.typeId); 		// build desc

		if (bInfo.curLevel == 0){
			bInfo.curLevel_description = Datas.getArString ("buildingDescShort.b" + bInfo.typeId); // desc for current level
		} else {
			// Current-level text is keyed by level - 1, so a level-3 building reads
			// buildingLevelDesc.<type>_2.
			bInfo.curLevel_description = Datas.getArString ("buildingLevelDesc." + bInfo.typeId + "_" + (bInfo.curLevel-1));// desc for current level
		}
		
		// other status
		BuildingQueueMgr.QueueElement qe = BuildingQueueMgr.instance().first(cityId);
		bInfo.isOtherUpgrade    = ( qe == null ? false : true);
		if( qe != null && qe.slotId == slotId ){
			bInfo.queueStatus 		= qe;
			bInfo.isOtherUpgrade 	= false;
			bInfo.isDestorying		= ( qe.level < bInfo.curLevel ); // 如果正在拆除
		}else{
			bInfo.otherQueueStatus  = qe; // 其他builder使用中
		}
		
		// 防守建筑类型 && 城堡,不允许被拆除
		if( new ArrayList(new int[]{0,19,7,12,14,20}).IndexOf(bInfo.typeId) >= 0 ){
			bInfo.canbeDestoryed = false; // 不可以被拆除
		}
		
		
		// next level desc
		int t = (bInfo.curLevel + 1 );
		// At the top level the next-level text is the fixed TopLevel string; otherwise
		// getNextLevelDescription builds it from the table for curLevel + 1.
		if( bInfo.isTopLevel ){
			bInfo.nextLevel_description = Datas.getArString("BuildingModal.TopLevel");  		// 已是最高等级
		}else{
			bInfo.nextLevel_description = getNextLevelDescription( bInfo.typeId, bInfo.curLevel ); 	// 找到下一个等级
		}
		 
		// build time
		bInfo.buildtime  = getBuildTimeForLevel( bInfo.typeId, t );
		 
		// other requirments
		bInfo.requirements = getBuildReqs ( bInfo.typeId, t);
		// Build time and requirements were taken for curLevel + 1. req_ok therefore says whether
		// the next level can start; for example, a level-4 building is checked against level-5
		// costs.
		bInfo.syncReq();
		 
		return bInfo;
	}
	// 通过蓝图获取秒杀指需要花费的金币
	public override int getInstantBuildGem ( int buildingTypeId, int level) {
		// Plain speed-up cost of the level's build time; the discount rate used by instantBuild is
		// not applied here.
		int time = getBuildTimeForLevel(buildingTypeId, level);
		return SpeedUp.instance().getTotalGemCost(time);
	}

	// 秒杀建筑物
	// buildingTypeId 建筑类型id
	// level 现在等级
	// cityPos
	public override bool instantBuild ( int buildingTypeId, int currentLevel, int cityPos, float resourceToGems ) {
		// newLv is the level being bought. Its full build time is converted to gems.
		int newLv		= currentLevel + 1;  // 秒杀的等级
		int buildTime 	= getBuildTimeForLevel(buildingTypeId, newLv); // 计算出这次需要秒杀的时间
		int gems		= 0;
		// The discount rate comes from the seed and is 0 when absent; it only matters in the
		// discounted branch below.
		float rate		= seed[ "buyUpgradRateBuilding" ] != null ? _Global.FLOAT( seed[ "buyUpgradRateBuilding" ].Value ) : 0; // 折扣

		if( seed[ "buyUpgradRateBuilding" ] != null ){
			// Discounted cost: the rate is scaled to an integer per 10000, and adding 9999 before
			// dividing by 10000 rounds up in integer arithmetic. The resource part adds
			// ceil(resourceToGems × rate). Example: cost 150 at rate 0.8 gives (150 × 8000 + 9999)
			// / 10000 = 120, plus the resource share.
			gems = (int)( ( SpeedUp.instance().getTotalGemCost(buildTime) * _Global.INT32(rate*10000) + 9999) / 10000 + Mathf.Ceil(resourceToGems * rate) );
		}else{
			// Without a rate, the speed-up cost and resourceToGems are added and truncated to int.
			gems = (int)(SpeedUp.instance().getTotalGemCost( buildTime ) + resourceToGems); // 换算出需要的金币
		}

		var strItemsList = SpeedUp.instance().getItemListString(buildTime);
		var cityId 		 =	GameMain.instance().getCurCityId();

		// When CheckGems fails, no request is sent and false is returned. True only means the
		// request was sent or handed to the confirmation dialog, not that it succeeded.
		if (Payment.instance().CheckGems (gems)) {

			
			// Runs on server success. It removes the items for newLv, applies the seed delta and
			// subtracts the gems. It then adds a queue entry whose times are all 0 and calls
			// BuildingQueueMgr.update.
			System.Action<HashObject> updateSeedHandler = (HashObject result) => {
				subtractBuildingLevleUpItem(buildingTypeId, newLv);
				
				
				if (result["updateSeed"] != null){	
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
				
				// The gems count as local unless the response carries isWorldGem with a value
				// other than false.
				bool isLocalGem = true;
				if (result["isWorldGem"] == null || object.Equals(result["isWorldGem"].Value, false)){
					isLocalGem = true;
				}
				
				else{	
					isLocalGem = false;	
				}
				
				//消费
				Payment.instance().SubtractGems (gems, isLocalGem);
				
				BuildingQueueMgr.instance().add( cityId, new Boo.Lang.Hash(){
					{ "a0", buildingTypeId }, // type
					{ "a1", newLv }, // level
					{ "a2", _Global.INT32(result["buildingId"]) }, // buildingId
					{ "a3", 0 }, // target time
					{ "a4", 0 }, // finish time
					{ "a5", 0 }, // total time
					{ "a6", 0 }, // whole time
					{ "a9", cityPos }, // the upgrading building's position
					{ "a10", currentLevel }
					} );
				BuildingQueueMgr.instance().update();
				
			};
			
			//请求需要购买物品
			System.Action<string, string, string> needUpgradItemHandler = (string msg, string errorCode, string feedback) => {
				if (errorCode == "UNKNOWN")
				{
					return;
				}
				
				var error = errorCode != UnityNet.NET_ERROR ? UnityNet.localError(errorCode, msg, feedback) : Datas.getArString("Error.Network_error");
				
				if (errorCode != UnityNet.NET_ERROR && _Global.INT32(errorCode) == 3000 && (UnityEngine.Object)MenuMgr.getInstance().GetCurMenu() != (UnityEngine.Object)MenuMgr.getInstance().MainChrom)
				{
					MenuMgr.getInstance().PopMenu("");
				}
				
				if (error != null)
				{
					ErrorMgr.instance().PushError("", error, true, Datas.getArString("FTE.Retry"), null);
				}
				GameMain.instance().seedUpdate( false );
			};

			// Request order is city, gems, item list string, level, position and type. For levels
			// above 1, the slot's building id from a3 is appended.
			System.Action sendRequest = () => {
				UnityScript.Lang.Array request = new UnityScript.Lang.Array{ cityId, gems, strItemsList, newLv, cityPos, buildingTypeId };
				if( newLv > 1 ){
					request.Add(seed["buildings"]["city"+cityId]["pos"+cityPos]["a3"].Value);
				}
				UnityNet.reqInstantBuild ( request, updateSeedHandler, needUpgradItemHandler ); // 执行购买
			};

			// A cost at or above gemsMaxCost opens SpeedUpDialog with sendRequest as its action,
			// unless GetSpeedUpIsOpenHint returns true. Cheaper requests go out at once.
			bool isOpenHint = SpeedUp.instance().GetSpeedUpIsOpenHint();
			if (gems >= GameMain.instance().gemsMaxCost() && !isOpenHint)
			{
				MenuMgr.getInstance().PushMenu("SpeedUpDialog", new Hashtable(){ { "price", gems } }, "trans_zoomComp");
				SpeedUpDialog dialog = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
				if (dialog != null)
				{
					dialog.setAction(sendRequest);
				}
			}
			else
			{
				sendRequest();
			}
		} else {
			return false;
		}
		return true;
	}
	
	// 建造按钮事件
	public override bool buildAction(int buildingTypeId, int currentLevel, int cityPos){
		// As in instantBuild, requirements, costs and time are all for the level after
		// currentLevel.
		int newLv   = currentLevel + 1;
		int cityId  = GameMain.instance().getCurCityId();

		// A full queue blocks only levels that take time; a level with zero build time can still
		// be requested.
		if (BuildingQueueMgr.instance().full(cityId) && getBuildTimeForLevel(buildingTypeId, newLv)>0) {
			return false;
		}

		// req
		UnityScript.Lang.Array reqs = (UnityScript.Lang.Array)Utility.instance().checkreq("b",buildingTypeId,newLv);
		foreach( Requirement req in reqs ){
			if( !req.ok ){
				return false;
			}
		}

		// On success, resources 0 to 4 for newLv are deducted from the current city and the
		// level's items removed. A queue entry is then added that finishes at server time plus
		// timeNeeded; for example, resmicrotime 1000 and timeNeeded 60 give a4 = 1060.
		System.Action<HashObject> updateSeedHandler = (HashObject result) => {
				int _timeNeeded = (int)_Global.parseTime( result["timeNeeded"] );
				long _microtime = (long)_Global.parseTime( result["resmicrotime"] ); // 发送工人过去的unixtime
				
				SoundMgr.instance().PlayEffect( "start_construction", "Audio/" );
				
				for (int i = 0; i <= 4; i++){
					Resource.instance().addToSeed(i, GameMain.GdsManager.GetGds<GDS_Building>().getCostResource(buildingTypeId, newLv, i)*-1,cityId);
				}

				subtractBuildingLevleUpItem(buildingTypeId, newLv);
				
				Resource.instance().UpdateRecInfo();
				
				BuildingQueueMgr.instance().add( cityId, new Boo.Lang.Hash(){
						{ "a0", buildingTypeId }, // type
						{ "a1", newLv }, // level
						{ "a2", _Global.INT32( result["buildingId"] ) }, // buildingId
						{ "a3", _microtime }, // begin time
						{ "a4", _microtime + _timeNeeded }, // finish time
						{ "a5", _timeNeeded }, // total time
						{ "a6", _timeNeeded }, // total time
						{ "a9", cityPos }, // the upgrading building's position
						{ "a7", result["help_cur"] },
						{ "a8", result["help_max"] },
						{ "a10", currentLevel }
						} );
	
				// 如果是新建造，先创建
				if( currentLevel == 0 ){
					// A first build writes a level-0 entry so the slot stops counting as empty.
					// Its a3 holds the new building id, which the later upgrade, delete, cancel
					// and destruct requests read.
					seed[ "buildings" ][ "city" + cityId ][ "pos" + cityPos ] = new HashObject( new Boo.Lang.Hash(){
						{ "a0", buildingTypeId + "" },
						{ "a1", "0" },
						{ "a2", cityPos + "" },
						{ "a3", result["buildingId"] }, // 指向队列表，队列结束后删除自己
					});
				}
				
				// The server's seed delta is applied after the local edits, and resource info is
				// refreshed again.
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed( result["updateSeed"] );
					Resource.instance().UpdateRecInfo();
				}

		};

		UnityScript.Lang.Array tc = new UnityScript.Lang.Array();
		tc.Add(cityId);
		tc.Add(cityPos);
		tc.Add(newLv);
		tc.Add(buildingTypeId);
		
		// Upgrades add the existing building id from the slot's a3.
		if(newLv>1){
			tc.Add(seed[ "buildings" ][ "city" + cityId ][ "pos" + cityPos ][ "a3" ].Value);
		}

		UnityNet.reqBuild ( tc, updateSeedHandler, null);

		// Always returns false; success is seen only through updateSeedHandler, since no error
		// handler is passed.
		return false;
	}
	
	public override void deleteAction(int buildingTypeId, int currentLevel, int cityPos) {

		int cityId = GameMain.instance().getCurCityId();

		// Queues a job with target level 0. Its times start from the local unixtime, not a server
		// time.
		System.Action<HashObject> updateSeedHandler = delegate(HashObject result) {
			int timeNeeded = System.Convert.ToInt32( result["timeNeeded"].Value );
			long _microtime = GameMain.unixtime();
			
			
			BuildingQueueMgr.instance().add( cityId, new Boo.Lang.Hash(){
				{ "a0", buildingTypeId }, // type
				{ "a1", 0 }, // level
				{ "a2", _Global.INT32(result["buildingId"]) }, // buildingId
				{ "a3", _microtime }, // begin time
				{ "a4", _microtime + timeNeeded }, // finish time
				{ "a5", timeNeeded }, // total time
				{ "a6", timeNeeded }, // total time
				{ "a9", _Global.INT32(cityPos) }, // the upgrading building's position
				{ "a7", result["help_cur"] },
				{ "a8", result["help_max"] },
				{ "a10", currentLevel }
				} );
			if( result["updateSeed"] != null ){
				UpdateSeed.instance().update_seed( result["updateSeed"] );	
			}
		};
		
		UnityScript.Lang.Array request = new UnityScript.Lang.Array ();
		request.Add (cityId);
		request.Add (cityPos);
		// The level sent is currentLevel - 1, and the building id is added only when currentLevel
		// is above 0.
		request.Add(currentLevel-1);
		request.Add(buildingTypeId);
		if(currentLevel>0){			
			request.Add(_Global.INT32(seed["buildings"]["city"+cityId]["pos"+cityPos]["a3"]));
		}
		UnityNet.reqDelete( request, updateSeedHandler, null);
	}

	//减去升级所需要的材料
	public override void subtractBuildingLevleUpItem(int btypeId, int targetLevel)
	{
		// Removes each needed item with a positive num from MyItems and skips null entries. The
		// build and instant-build handlers call this for the level being reached.
		IEnumerable<HashObject> needItemInfos = GameMain.GdsManager.GetGds<GDS_Building>().getBuildNeedItems(btypeId, targetLevel);
		int itemId = 0;
		int count = 0;
		HashObject itemInfo;
			foreach (var item in needItemInfos)
			{
				itemInfo = (HashObject)item;
				if (itemInfo != null)
				{
					itemId = _Global.INT32(itemInfo["itemId"]);
					count = _Global.INT32(itemInfo["num"]);
					if (count>0)
						MyItems.instance().subtractItem(itemId, count);

				}
			}
	}

	//建造退还土地和所有升级所需材料
	public override void refundBuildingLevleUpItem(int btypeId, int targetLevel)
	{
		// Mirror of subtractBuildingLevleUpItem that adds the same items for the level back into
		// MyItems.
		IEnumerable<HashObject> needItemInfos = GameMain.GdsManager.GetGds<GDS_Building>().getBuildNeedItems(btypeId, targetLevel);
		int itemId = 0;
		int count = 0;
		HashObject itemInfo;
			foreach (var item in needItemInfos)
			{
				itemInfo = (HashObject)item;
				if (itemInfo != null)
				{
					itemId = _Global.INT32(itemInfo["itemId"]);
					count = _Global.INT32(itemInfo["num"]);
					if (count>0)
						MyItems.instance().AddItem(itemId, count);
				}
			}
	}
	
	public override void cancelAction(int currentLevel, int buildingSlotId)
	{
		int cityId = GameMain.instance().getCurCityId();

		System.Action<object> updateSeedHandler = delegate(object result)
		{
			// The queued level and the slot's type and level are read before cancel() removes the
			// queue head. Reading them afterwards would see the next job instead.
			int queueLevel = BuildingQueueMgr.instance().first(cityId).level;
			int typeId = _Global.INT32(seed["buildings"]["city" + cityId]["pos" + buildingSlotId]["a0"]);
			int level = _Global.INT32(seed["buildings"]["city" + cityId]["pos" + buildingSlotId]["a1"]);
			QueueItem canceled = BuildingQueueMgr.instance().cancel(cityId);
			// The returned queue item is reset to the slot's current level taken from the seed.
			canceled.level = level;
			// Half of each resource 0 to 4 cost of the queued level is refunded, truncated to
			// long. This happens only when the slot already had a level above 0 and the queued
			// level is not 0, so first builds and teardowns refund nothing. For example, a cost of
			// 1001 returns 500.
			if (level > 0 && queueLevel != 0)
			{
				// 退还一半资源
				for (int i = 0; i <= 4; i++)
				{
					Resource.instance().addToSeed(i, (long)(GameMain.GdsManager.GetGds<GDS_Building>().getCostResource(typeId, queueLevel, i) * 0.5f), cityId);
				}
				Resource.instance().UpdateRecInfo();
			}
		};

		// The value in the slot's a3 is sent as the fourth request element.
		int buildingTypeId = _Global.INT32(seed["buildings"]["city" + cityId]["pos" + buildingSlotId]["a3"]);
		var request = new UnityScript.Lang.Array ();
		request.Add ("CANCEL_CONSTRUCTION");
		request.Add(cityId);
		request.Add(buildingSlotId);
		request.Add(buildingTypeId);
		UnityNet.reqCancelBuild( request, updateSeedHandler, null);
	}

	public override void destructAction(int cityPos)
	{
		int cityId = GameMain.instance().getCurCityId();

		// The old level is read before BuildDestroyed removes the slot entry. Then item 9 is
		// consumed and GameMain is told the slot finished at level 0.
		System.Action<object> updateSeedHandler = delegate(object result)
		{
			int level = _Global.INT32(seed["buildings"]["city" + cityId]["pos" + cityPos]["a1"]);
			MyItems.instance().subtractItem(9);
			BuildDestroyed(cityPos, cityId);
			GameMain.instance().onBuildingFinish(cityPos, 0, 0, level);
		};

		int buildingType = _Global.INT32(seed["buildings"]["city" + cityId]["pos" + cityPos]["a3"]);
		var request = new UnityScript.Lang.Array ();
		request.Add ("DESTROY_BUILDING_DRAGON_STOMP_MEDAL");
		request.Add(cityId);
		request.Add(buildingType);
		request.Add(cityPos);
		UnityNet.reqDestruct( request, updateSeedHandler, null);
	}
	
	public override void BuildDestroyed(int cityPos, System.Object cityId){
		int cId = Convert.ToInt32(cityId);
		// a5 receives the slot's level (a1) and curLv its type (a0).
		int a5		= _Global.INT32( seed["buildings"]["city" + cId]["pos" + cityPos]["a1"]);
		int curLv 	= _Global.INT32( seed["buildings"]["city" + cId]["pos" + cityPos]["a0"]);
		// The population cap and count are taken before the slot is removed, so they still include
		// this building.
		int oldLabor= (int)Resource.instance().populationCap(cId);
		int totalPo = (int)Resource.instance().populationCount(cId);
		
		seed["buildings"]["city" + cId].Remove("pos"+cityPos);
		int v = 0;
		int j;
		
		v = 0;
		
		// Types 1 to 4 lower labor population (pop a3) by 10 × (1 + 2 + … + level); a level-3
		// building subtracts 60.
		if( curLv >= 1 && curLv <= 4 ){ //resource building
			for(j=1;j<=a5;j++)  v += j*10;
			seed[ "citystats" ]["city"+cId]["pop"]["a3"].Value = Resource.instance().populationLabor(cId) - v;
		}else if(curLv==5){
			for(j=1;j<=a5;j++)  v += j*100;
			oldLabor -= v;
			if(oldLabor<50) oldLabor = 50;
			if( totalPo>oldLabor ) seed["citystats"]["city"+cId]["pop"]["a0"].Value = oldLabor;
			seed["citystats"]["city"+cId]["pop"]["a1"].Value = oldLabor;
		}
	}
	
	public override void upgradeAction(int buildingTypeId, int currentLevel, int cityPos) {
		// Same path as a new build; buildAction's return value is dropped.
		buildAction( buildingTypeId, currentLevel, cityPos );
	}

	public override void speedUPAction(int cityPos)
	{
	}

	public override void removeCityFromView(System.Object buildingSlotId)
	{
	}

	// 根据指定城市，默认为主城，指定建筑类型，返回建筑的最大等级
	public override int getCountForType(int buildingTypeId, int cityId) {
		// Only entries above level 0 count, so the placeholder written for a first build in
		// progress is not included.
		return getAllOfType(buildingTypeId, cityId).length;
	}

	public override int getMaxLevelForType(int buildingTypeId, int cityId){
		// Returns 0 when the city has no building of this type above level 0.
		UnityScript.Lang.Array buildings = getAllOfType(buildingTypeId, cityId);
		int maxLv 	= 0;
		int bLv		= 0;
		for(int i=0; i<buildings.length; i++ ){
			bLv = _Global.INT32( ( ( buildings[i] )as HashObject )[ "a1" ] );
			if( bLv > maxLv ) maxLv = bLv;
		}
		return maxLv;
	}

	public override int getMaxLevelForType(int buildingTypeId)
	{
		int maxLv = 0;
		// Walks every city in seed cities, taking each city id from a0, and keeps the highest
		// level found.
		Hashtable ht_citys		= seed[ "cities" ].Table;
		foreach( DictionaryEntry de in ht_citys ){
			HashObject ho = (HashObject)de.Value;
			int cityId = _Global.INT32(ho["a0"]);
			int _lv = getMaxLevelForType(buildingTypeId, cityId);
			if( _lv > maxLv )maxLv = _lv;
		}
		return maxLv;
	}

	public override int getLevelsSumForType(int buildingTypeId, int cityId){
		UnityScript.Lang.Array buildings = getAllOfType(buildingTypeId, cityId);
		// Sums a1 over the matching buildings above level 0; 0 when there are none.
		int[] arr_lv = _Global.CollectArray((HashObject[])buildings.ToBuiltin(typeof(HashObject)), delegate (HashObject building) {
			return _Global.INT32(building["a1"]);
		});
		int sumLv = 0;
		for (int i = 0; i < arr_lv.Length; i++) {
			sumLv += arr_lv[i];
		}
		return sumLv;
	}

	public override int getLevelsSumForType(int buildingTypeId)
	{
		int sumLv = 0;
		Hashtable ht_citys		= seed[ "cities" ].Table;
		foreach( DictionaryEntry de in ht_citys ){
			HashObject ho = (HashObject)de.Value;
			int cityId = _Global.INT32(ho["a0"]);
			// For each city, the level sum is turned into a count by GDS_Building.getMaxMarch.
			// Those counts, not the levels, are added across cities.
			int lv = getLevelsSumForType(buildingTypeId, cityId);
		
			int _count = GameMain.GdsManager.GetGds<GDS_Building>().getMaxMarch(buildingTypeId, lv);
			
			sumLv += _count;
		}
		return sumLv;
	}

	public override UnityScript.Lang.Array getAllOfType(int buildingTypeId, int cityId){
		UnityScript.Lang.Array ary = new UnityScript.Lang.Array();
		UnityScript.Lang.Array buildings = getAll(cityId);
		for( int i=0;i<buildings.length;i++ ){
			// Skips null slots and level-0 entries, and matches on the type in a0.
			if( buildings[i] != null && _Global.INT32( ( buildings[i] as HashObject )[ "a0" ] ) == buildingTypeId && _Global.INT32( ( buildings[i] as HashObject )[ "a1" ] ) > 0 ){
				ary.Push(buildings[i]);
			}
		}
		return ary;
	}

	public override int getPositionForType(int buildingTypeId){
		UnityScript.Lang.Array buildings = getAllOfType(buildingTypeId, GameMain.instance().getCurCityId());
		// Uses a2 of the first match in getAll's key order, or returns -1 when there is none.
		return (buildings.length > 0) ? _Global.INT32( ( buildings[0] as HashObject )[ "a2" ] ) : -1;
	}

	public override UnityScript.Lang.Array getAll(int cityId){
		// Collects every pos entry of the city in key order. Values may be null, which
		// getAllOfType checks for.
		HashObject main_bulidings		= seed[ "buildings" ][ "city" + cityId ];
		UnityScript.Lang.Array keys		= (UnityScript.Lang.Array)_Global.GetObjectKeys(main_bulidings);
		UnityScript.Lang.Array buildings= new UnityScript.Lang.Array();
		for(var i = 0 ; i<keys.length; i++ ){
			buildings.Push(main_bulidings[ (string)keys[i] ]);
		}
		return buildings;
	}

	// in second
	// targetLevel : 升级到，这里实际是下一级
	public override int getBuildTimeForLevel(int buildingTypeId, int targetLevel)
	{
		// A base time of zero or less returns 0 with no bonuses applied.
		int btime = GameMain.GdsManager.GetGds<GDS_Building>().getBuildBaseTimeForLevel(buildingTypeId, targetLevel);

		if(btime>0)
		{
			int baseTime = btime;
			int cityOrder = 0; int vipCloseTableTime = 0;
			if (GameMain.instance().IsVipOpened())
			{
				// cityOrder - 1 feeds the hero skill lookup only when VIP is open; otherwise it
				// stays 0.
				cityOrder = GameMain.instance().getCurCityOrder() - 1;
			
                int vip = GameMain.instance().GetVipOrBuffLevel();
				KBN.DataTable.Vip vipData = GameMain.GdsManager.GetGds<KBN.GDS_Vip>().GetItemById(vip);
				if(vipData != null)
				{
					vipCloseTableTime = vipData.CONSTRUCT;
				}
				
			}
			BuffValue buffValue = GameMain.PlayerBuffs.HomeRunningBuffs.GetRunningBuffsValueBy(BuffScene.SPEED_Up, BuffTarget.TIME_REDUCE_BUILD, new BuffSubtarget(BuffSubtargetType.Building, 0));
			// delta adds the percentage bonuses, with VIP CONSTRUCT given in whole percent, hence
			// the 0.01. The buff's flat Number is subtracted first, then the result is divided by
			// 1 + delta and converted by _Global.INT32. Example: base 600, flat 60 and delta 0.5
			// give (600 − 60) / 1.5 = 360 seconds.
			float delta = General.instance().politicsBonus() + Research.instance().bonusForType(16) + HeroManager.Instance().GetHeroSkillAffectedRatio(cityOrder,HeroSkillAffectedProperty.TECH_BUILD_MIN) + 0.01f * vipCloseTableTime + buffValue.Percentage + Technology.instance().getReducedTimeToBuild();
			int reduceTime = _Global.INT32(  ( baseTime - buffValue.Number )/(1+ delta) );
			
			return reduceTime;
		}
		else
			return 0;
	}

	public override bool hasBuildingbyType(System.Object cityId, int type)
	{
		// Unlike getAllOfType, this matches any level, so a level-0 placeholder counts as present.
		UnityScript.Lang.Array ary =(UnityScript.Lang.Array) _Global.GetObjectValues(seed["buildings"]["city" + cityId]);
		for (int i = 0; i < ary.length; i++)
		{
			if (ary[i] != null && _Global.INT32((ary[i] as HashObject)["a0"]) == type)
			{
				return true;
			}
		}
		return false;
	}

	public override HashObject getBuildingObjById(string cityId, int bid)
	{
		// cityId is the full seed key, such as "city" plus the id, not a bare number; the match is
		// on the building id in a3.
		UnityScript.Lang.Array ary = (UnityScript.Lang.Array) _Global.GetObjectValues(seed["buildings"][cityId]);
		for (var i = 0; i < ary.length; i++)
		{
			if (ary[i] != null && _Global.INT32((ary[i] as HashObject)["a3"]) == bid)
				return (HashObject) ary[i];
		}
		return null;
	}

	public override UnityScript.Lang.Array getCreatBuildingList(int cityId, int slotId)
	{
		int id;
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		BuildingInfo info = null;
		
		int cityOrder = GameMain.instance().getCurCityOrder();
		
		UnityScript.Lang.Array tempBuildIds = null;
		// Slots up to 99 use the list for the current city order; the cityId argument is used only
		// for the existing-building check.
		if(slotId <= 99) // in city
		{
			tempBuildIds = (UnityScript.Lang.Array)cityBuildListOrder[cityOrder - 1];
		}
		else
		{
			tempBuildIds = fieldBuildListOrder;
		}

		for (var j = 0; j < tempBuildIds.length; j++)
		{
			id = (int) tempBuildIds[j];
			// Types 6, 10 and 19 are never offered here.
			switch (id)
			{
				case 6:
				case 10:
				case 19:
					continue;
				default:
					break;
			}

			// Repeatable types skip the existing-building check. Any other type is dropped if an
			// entry of it exists at any level.
			if ((id >= 1 && id <= 5) || id == 13 || id == 22)
			{
				// 可以存在多个的建筑，可建造
			}
			else
			{
				if (hasBuildingbyType(cityId, id))
				{
					continue;
				}
			}

			// Slot -1 has no seed entry, so each info describes a new level-0 building of this
			// type.
			info = buildingInfo(-1, id);
			
			// CanBuildInThisCity is false when the table has no city-order flag for this city, so
			// such types are left out.
			if(!CanBuildInThisCity(info.typeId, 1, cityOrder))
				continue;
			
			
			list.push(info);
		}

		return list;
	}

	public override void openCreatBuilding(int slotId)
	{
		// Nothing happens while a menu transition is pending. Slots 1, 33, 34, 36, 38 and 99 are
		// fixed entry points. Any other slot opens CreatBuilding only when empty; an occupied slot
		// does nothing here.
		if (MenuMgr.getInstance().getState() == MENUSTATE.TO_BE_POP)
		{
			return;
		}
		else if(slotId == 1)
		{
			// Clicks are ignored while GameMain reports IsOnClick.
			if (GameMain.singleton.IsOnClick)
				return;
			openStandardBuilding(19, slotId);
		}
		else if (slotId == 33)
		{
			MenuMgr.getInstance().PushMenu("ActivityEventListMenu", null);
		}
		else if(slotId == 36)
		{
			MonsterController.instance().AttackMonster(0, 0);
		}else if(slotId == 38){
			MenuMgr.getInstance().PushMenu("MonthlyCardMenu", null, "trans_zoomComp");
		}
		else if(slotId == 34){
			if(KBN.GameMain.Ava.Event.CanEnterAvaMiniMap())
			{
				KBN.GameMain.Ava.Seed.RequestAvaSeed();
			}
			else
			{
				MenuMgr.getInstance().PushMenu("OutpostMenu", new Boo.Lang.Hash(){ { "UseHomeButton", true } });
			}
		}
		else if (slotId == 99) {
			if (GameMain.singleton.IsOnClick)
				return;

			// With slot 99, openStandardBuilding opens the hero screen before using the type.
			openStandardBuilding (0 , slotId);
		}
		else if (isEmptySlot(slotId))
		{
			MenuMgr.getInstance().PushMenu("CreatBuilding", slotId);
		}

	}
	
	public override void openStandardBuilding(int type, int slotId)
	{
		openStandardBuilding(type, slotId , "default_transition");
	}
	
	public override void openStandardBuilding(int type, int slotId, string transition)
	{
		if (MenuMgr.getInstance().getState() == MENUSTATE.TO_BE_POP) //menu is transition return.防止连续操作，误操作导致闪退（CodeLog）
		{
			return;
		}
		// Slot 99 returns before buildingInfo is called.
		if(slotId == 99)
		{
			GameMain.instance().OpenHero();
			return;
		}

		BuildingInfo info = null;
		// The slot's info is built before the menu is chosen. Types with no case below, such as
		// 21, build it and open nothing.
		info = buildingInfo(slotId, type);
		//先看建筑类型，城堡可直接打开菜单
		switch (type)
		{
			case 0:
				MenuMgr.getInstance().PushMenu("NewCastleMenu", info, transition);
				break;
			case 23:
				MenuMgr.getInstance().PushMenu("TechnologyTreeBuilding", info, transition);
				break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5: 
				MenuMgr.getInstance().PushMenu("StandardBuilding", info, transition);
				break;
			case 13:
				MenuMgr.getInstance().PushMenu("BarrackMenu", info, transition);
				break;
			case 11:
				MenuMgr.getInstance().PushMenu("AcademyBuilding", info, transition);
				break;
			case 12:
				MenuMgr.getInstance().PushMenu("RallyPointBuilding", info, transition);
				break;
			case 14:
				MenuMgr.getInstance().PushMenu("WatchTowerMenu", info, transition);
				break;
			case 7:
				MenuMgr.getInstance().PushMenu("GeneralMenu", info, transition);
				break;
			case 19:
				MenuMgr.getInstance().PushMenu("WallMenu", info, transition);
				break;
			case 8:
				MenuMgr.getInstance().PushMenu("EmbassyMenu", info, transition);
				break;
			case 20:
				MenuMgr.getInstance().PushMenu("MuseumBuilding", info, transition);
				break;
			case 9:
				MenuMgr.getInstance().PushMenu("StoreHouseMenu", info, transition);
				break;
			case 16:
				MenuMgr.getInstance().PushMenu("WorkShopMenu", info, transition);
				break;
			case 15:
				// Type 15 opens BlackSmithMenu only when the gear system is on; otherwise it opens
				// the generic menu.
				if(GearSysController.IsOpenGearSys())
				{
					MenuMgr.getInstance().PushMenu("BlackSmithMenu", info, transition);
				}
				else
				{
					MenuMgr.getInstance().PushMenu("StandardBuilding", info, transition);
				}
				break;
			case 6:
			case 17:
			case 18:
			case 10:
				MenuMgr.getInstance().PushMenu("StandardBuilding", info, transition);
				break;
			case 22:
				MenuMgr.getInstance().PushMenu("HospitalMenu", info, transition);
				break;
			case 24:
                // Type 24 passes the info inside a hash with selectIndex 0 instead of on its own.
                MenuMgr.getInstance().PushMenu("WarHallBuilding", new Boo.Lang.Hash(){{"selectIndex",0},{"buildInfo",info}}, transition);
				break;
			default:
				break;
		}

		return;
	}

	
	private bool IsShowInFileds(int buildingTypeId)
	{
		// Types 1 to 4 take the field image prefix in getPrefixOfBuildingImgName.
		return (buildingTypeId == 1) || (buildingTypeId == 2) || (buildingTypeId == 3) || (buildingTypeId == 4);
	}

	public override string getPrefixOfBuildingImgName(int curCityId, int buildingTypeId)
	{
		Building self = this;
		string prefix = null;
		// Field types get "f1_", type 0 gets "c" plus the city id plus "_", and every other type
		// gets "c1_". For example, type 0 in city 2 gives "c2_" and type 11 gives "c1_".
		if (self.IsShowInFileds(buildingTypeId))
		{
			prefix = "f1";
		}
		else
		{
			prefix = "c";
				if (buildingTypeId == 0)
				{
					prefix = prefix + curCityId;
				}
				else
				{
					prefix = prefix + 1;
				}
		}
		prefix = prefix + "_";
		return prefix;
}

	public override string getBuildingImgName(int curCityId, int buildingTypeId, int buildingLevel)
	{
		string prefix = getPrefixOfBuildingImgName(curCityId, buildingTypeId);
		string name = null;
		// The table supplies the level-specific name; the prefix from getPrefixOfBuildingImgName
		// goes in front of it.
		name = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingImgName(buildingTypeId, buildingLevel);
		name = prefix + name;
		return name;
	}
	
	public override string getBuildingImgNameWithThrow(int curCityId, int buildingTypeId, int buildingLevel)
	{
		string prefix = getPrefixOfBuildingImgName(curCityId, buildingTypeId);
		string name = null;
		// Same composition as getBuildingImgName, but using the table's WithThrow lookup.
		name = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingImgNameWithThrow(buildingTypeId, buildingLevel);
		name = prefix + name;
		return name;
	}

	public override UnityEngine.Texture2D getBuildingImgTexture(int curCityId, int buildingTypeId, int buildingLevel)
	{
		// The texture loaded is the one named by getBuildingImgName.
		var name = getBuildingImgName(curCityId, buildingTypeId, buildingLevel);
		return TextureMgr.instance().LoadTexture(name, TextureType.BUILDING);
	}

	public override string getCastleImgNameForField(int curCityId, int buildingLevel)
	{
		// In the field view, the castle image is "f" plus the city id plus "_", followed by the
		// type-0 name for the level.
		string prefix = "f" + curCityId + "_";
		string name = null;
		name = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingImgName(0, buildingLevel);
		name = prefix + name;
		return name;
	}

	public override string getNextLevelDescription(int buildingTypeId, int curLevel)
	{
		// Types 1 to 5, 9, 12 and 22 fill the _Prestige format with next-level table effects; all
		// other types return a string from a fixed key instead.
		string descript_fomat_id = "buildingLevelDesc." + buildingTypeId + "_Prestige";
		string descript_format = Datas.getArString(descript_fomat_id);

		// fill next level
		int next_lv = curLevel + 1;

		GDS_Building dataTable = GameMain.GdsManager.GetGds<GDS_Building>();
		string descript = descript_format;
		// For resource fields, effect 13 fills {0}, the type's own cap effect fills {1} (9, 10, 11
		// and 12 for types 1 to 4) and effect 14 fills {2}.
		if (buildingTypeId == 1)
		{
			int output = dataTable.getBuildingEffect(buildingTypeId, next_lv, "13");
			int foodMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "9");
			int silverMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "14");

			descript = descript.Replace("{0}", output.ToString());
			descript = descript.Replace("{1}", foodMax.ToString());
			descript = descript.Replace("{2}", silverMax.ToString());
		}
		else if (buildingTypeId == 2)
		{
			int output = dataTable.getBuildingEffect(buildingTypeId, next_lv, "13");
			int woodMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "10");
			int silverMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "14");

			descript = descript.Replace("{0}", output.ToString());
			descript = descript.Replace("{1}", woodMax.ToString());
			descript = descript.Replace("{2}", silverMax.ToString());
		}
		else if (buildingTypeId == 3)
		{
			int output = dataTable.getBuildingEffect(buildingTypeId, next_lv, "13");
			int ironMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "11");
			int silverMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "14");
			descript = descript.Replace("{0}", output.ToString());
			descript = descript.Replace("{1}", ironMax.ToString());
			descript = descript.Replace("{2}", silverMax.ToString());
		}
		else if (buildingTypeId == 4)
		{
			int output = dataTable.getBuildingEffect(buildingTypeId, next_lv, "13");
			int stoneMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "12");
			int silverMax = dataTable.getBuildingEffect(buildingTypeId, next_lv, "14");

			descript = descript.Replace("{0}", output.ToString());
			descript = descript.Replace("{1}", stoneMax.ToString());
			descript = descript.Replace("{2}", silverMax.ToString());
		}
		else if (buildingTypeId == 5)
		{
			int lvpar = dataTable.getBuildingEffect(buildingTypeId, next_lv, "2");
			descript = descript.Replace("{0}", lvpar.ToString());  // 粮食上限增加
		}
		else if (buildingTypeId == 9)
		{  
			int lvpar = dataTable.getBuildingEffect(buildingTypeId, next_lv, "1");
			// From next level 22 upward, the _Carmot format is used through string.Format with
			// effects 1 and 22.
			if(next_lv >= 22)
			{
				int lvpar2 = dataTable.getBuildingEffect(buildingTypeId, next_lv, "22");
				string carmotFormat = Datas.getArString("buildingLevelDesc." + buildingTypeId + "_Carmot");
				descript = string.Format(carmotFormat, lvpar, lvpar2);
			}
			else
				descript = descript.Replace("{0}", lvpar.ToString());
		}
		else if (buildingTypeId == 12)
		{
			int bubblenpar = dataTable.getBuildingEffect(buildingTypeId, next_lv, "8");
			int marchnpar = dataTable.getBuildingEffect(buildingTypeId, next_lv, "15");
			descript = descript.Replace("{0}", marchnpar.ToString()); // 行军队列上限增加
			descript = descript.Replace("{1}", bubblenpar.ToString());
		}
		else if (buildingTypeId == 22)
		{
			int build_num = dataTable.getBuildingEffect(buildingTypeId, next_lv, "19");
			int build_times = dataTable.getBuildingEffect(buildingTypeId, next_lv, "18");
			descript = descript.Replace("{0}", build_num.ToString());
			descript = descript.Replace("{1}", build_times.ToString());

		}
		else if (buildingTypeId == 19)
		{
			// Type 19 always reads the _1 description, whatever its level.
			descript = Datas.getArString("buildingLevelDesc." + buildingTypeId + "_" + (1));
		}
		else
		{
			// Other types read buildingLevelDesc.<type>_<curLevel>. Since buildingInfo keys
			// current-level text by level - 1, this key is the next level's text.
			descript = Datas.getArString("buildingLevelDesc." + buildingTypeId + "_" + curLevel);
		}

		return descript;
	}

	// 通过cityOrder,判断该建筑是否可建
	public override bool CanBuildInThisCity(int buildingTypeId,int curLevel, int cityOrder)
	{
		// NeedCityOrder holds one flag per city order, and the character at cityOrder - 1 must be
		// "1"; "10100" allows orders 1 and 3. A null, blank or too-short string, or a cityOrder
		// below 1, gives false.
		string NeedCityOrder = GameMain.GdsManager.GetGds<GDS_Building>().getNeedCityOrder(buildingTypeId,curLevel);
		if (NeedCityOrder != null && (NeedCityOrder.Trim() != string.Empty))
		{	
			int index = cityOrder - 1;
			if ((index < NeedCityOrder.Length) && (index >= 0))
			{
				return (NeedCityOrder.Substring(index , 1)) == "1";
			}
		}
		return false;
	}

	public override Requirement getBuildPlayerLvReq(HashObject data)
	{
		HashObject seed = GameMain.instance().getSeed();
		int value_ = 0;
		Requirement g = null;
		// The player's level comes from seed player title, and r11 holds the required level. Null
		// is returned when r11 is missing or not positive, so getBuildReqs adds nothing.
		int yourlv = _Global.INT32(seed["player"]["title"]);
		if (data != null && data["r11"] != null)
			value_ = _Global.INT32(data["r11"]);

		if (value_ > 0)
		{
			g = new Requirement();
			g.type = YourLv;
			g.required = LV + " " + value_;
			g.own = LV + " " + yourlv;
			
			if (yourlv >= value_)
			{
				g.ok = true;
			}
			else
			{
				g.ok = false;
			}
		}	
		return g;
	}

	public override UnityScript.Lang.Array getBuildBuildingReq(HashObject data)
	{
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		Requirement g = null;
		int stvalue = 0;
		int haslv = 0;
		if (data != null)
		{
			UnityScript.Lang.Array keys = (UnityScript.Lang.Array) _Global.GetObjectKeys(data);
			string k = null;
			int index = 0;
			// Each r1_<typeId> key with a positive value becomes one requirement. It is checked
			// against the current city's highest level of that type.
			for (int i = 0; i < keys.length; i++)
			{
				k = _Global.GetString(keys[i]);
				if (k.StartsWith("r1_"))
				{
					index = _Global.INT32(k.Substring(3));
					stvalue = _Global.INT32(data[k]);
					if (stvalue > 0)
					{
						haslv = getMaxLevelForType(index, GameMain.instance().getCurCityId());
						
						// Prestige table rows supply the displayed levels and prestige, but ok
						// compares the raw levels (haslv >= stvalue).
						HashObject prevObj = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(index , stvalue );
						HashObject curObj = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv( index , haslv);
						// 得到需求的建筑威望和等级
						 
						g = new Requirement();
						g.type = Datas.getArString("buildingName.b" + index);
						g.reqPrestige = _Global.INT32(prevObj["prestige"]);
						g.ownPrestige = _Global.INT32(curObj["prestige"]);
						g.required = LV + " " + _Global.INT32(prevObj["level"]);
						g.own = LV + " " + _Global.INT32(curObj["level"]);
						g.ok = haslv >= stvalue;
						list.Push(g);
					}
				}
			}
		}
		return list;
	}

	public override UnityScript.Lang.Array getBuildTechReq(HashObject data){
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		Requirement g = null;
		int value_ = 0;
		int hasValue = 0;
		if (data != null)
		{
			UnityScript.Lang.Array keys = (UnityScript.Lang.Array) _Global.GetObjectKeys(data);
			string k = null;
			int index = 0;
			for (int i = 0; i < keys.length; i++)
			{
				k = _Global.GetString(keys[i]);
				// Each r2_<techId> key with a positive value is checked against Research's highest
				// level for that tech.
				if (k.StartsWith("r2_"))
				{
					index = _Global.INT32(k.Substring(3));
					value_ = _Global.INT32(data[k]);
					if (value_ > 0)
					{
						hasValue = Research.instance().getMaxLevelForType(index);
						g = new Requirement();
						g.type = Datas.getArString("techName.t" + index);
						g.required = LV + " " + value_;
						g.own = LV + " " + hasValue;
						if (hasValue >= value_)
						{
							g.ok = true;
						}
						else
						{
							g.ok = false;
						}
						list.Push(g);
					}
				}
			}
		}
		return list;
	}
	
	public override UnityScript.Lang.Array getBuildCostResReq(HashObject data)
	{
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		Requirement g = null;
		int stvalue = 0;
		long own = 0;
		if (data != null)
		{
			// Cost keys a0 to a4 and a7 are checked here. a5 is population, handled by
			// getCostPopulationReq, and a6 is skipped.
			for (int i = 0; i < 8; i++)
			{
				if (i == 5 || i == 6)
					continue;
				
				if (data["a" + i] != null)
				{
					stvalue = _Global.INT32(data["a" + i]);
					if (stvalue > 0)
					{
						own = (long)Resource.instance().getCountForType(i, GameMain.instance().getCurCityId());
						g = new Requirement();
						g.type = Datas.getArString("ResourceName.a" + i);
						g.typeId = i;
						g.required = _Global.NumFormat(stvalue);
						g.own = _Global.NumOnlyToMillion(own);
						// A resource passes when the current city's stock is at least the cost.
						g.ok = own >= stvalue;
						list.Push(g);
					}
				}
			}
		}
		return list;
	}

	public override Requirement getCostPopulationReq(HashObject data)
	{
		int popReq = 0;
		Requirement g = null;
		
		// Population a5 is compared with the current city's idle population. Null is returned when
		// a5 is missing or not positive.
		int idlePeople = (int)Resource.instance().populationIdle(GameMain.instance().getCurCityId());
		if (data != null && data["a5"] != null)
		{
			popReq = _Global.INT32(data["a5"]);
			if (popReq > 0)
			{
				g = new Requirement();
				g.type = Population;
				g.required = _Global.NumFormat(popReq);
				
				g.own = _Global.NumOnlyToMillion(idlePeople);
				if (idlePeople >= popReq)
				{
					g.ok = true;
				}
				else
				{
					g.ok = false;
				}
			}
		}
		return g;
	}

	public override UnityScript.Lang.Array getBuildItemsReq(HashObject data)
	{
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		Requirement g = null;
		int itemId = 0;
		int reqValue = 0;
		int has = 0;
		if (data != null)
		{
			UnityScript.Lang.Array keys = (UnityScript.Lang.Array) _Global.GetObjectKeys(data);
			string k = null;
			for (int i = 0; i < keys.length; i++)
			{
				k = _Global.GetString(keys[i]);
				// Each r8_<itemId> key with a positive count is checked against the player's count
				// of that item.
				if (k.StartsWith("r8_"))
				{
					itemId = _Global.INT32(k.Substring(3));
					reqValue = _Global.INT32(data[k]);
					if (reqValue > 0)
					{
						has = (int)MyItems.instance().countForItem(itemId);
						g = new Requirement();
						g.type = Datas.getArString("itemName.i" + itemId);
						g.required = "" + reqValue;
						g.typeId = itemId;
						
						g.own = _Global.NumOnlyToMillion(has);
						if (has >= reqValue)
						{
							g.ok = true;
						}
						else
						{
							g.ok = false;
						}
						list.Push(g);
					}
				}
			}
		}
		return list;
	}

	
	// 实际返回建造建物所需资料
	// targetId    : 类型
	// targetLevel : 要被建造的目标等级
	public override System.Collections.Generic.List< Requirement> getBuildReqs(int targetId, int targetLevel){
		// Requirement keys (r11, r1_, r2_, r8_) come from the requirement data, and resource and
		// population keys come from the cost data, both for targetLevel.
		HashObject buildRequirementData = GameMain.GdsManager.GetGds<GDS_Building>().getBuildRequirementData(targetId, targetLevel);
		HashObject buildCostData = GameMain.GdsManager.GetGds<GDS_Building>().getBuildCostData(targetId, targetLevel);

		
		System.Collections.Generic.List< Requirement> list = new System.Collections.Generic.List< Requirement>();
		UnityScript.Lang.Array a = null;
		UnityScript.Lang.Array t = null;
		UnityScript.Lang.Array rs = null;
		UnityScript.Lang.Array i = null;
		Requirement r = null;
		int j = 0;
		//玩家职位
		r = getBuildPlayerLvReq(buildRequirementData);

		// The list order is player level, buildings, techs, resources, population, then items,
		// with null entries dropped. BuildingInfo.syncReq later scans it in that order.
		if (r != null)
			list.Add(r);

		a = getBuildBuildingReq(buildRequirementData);

		j = 0;
		for (; j < a.length; j++)
		{
			r = a[j] as Requirement;

			if (r != null)
				list.Add(r);
		}

		t = getBuildTechReq(buildRequirementData);

		j = 0;
		for (; j < t.length; j++)
		{
			r = t[j] as Requirement;

			if (r != null)
				list.Add(r);
		}

		rs = getBuildCostResReq(buildCostData);

		j = 0;
		for (; j < rs.length; j++)
		{
			r = rs[j] as Requirement;

			if (r != null)
				list.Add(r);
		}

		r = getCostPopulationReq(buildCostData);

		if (r != null)
			list.Add(r);

		i = getBuildItemsReq(buildRequirementData);

		j = 0;
		for (; j < i.length; j++)
		{
			r = i[j] as Requirement;

			if (r!= null)
				list.Add(r);
		}
		return list;
	}

	public override int getMaxMarchCount()
	{
		var cityId = GameMain.instance().getCurCityId();
		// The march count is effect 15 at the current city's highest rally point level, plus the
		// tech bonus. InitTechnologyList is called before getIncreaseMarchNum.
		int rallyPointLv = getMaxLevelForType(KBN.BuildingType.RALLY_POINT, cityId);
		int count = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingEffect(KBN.BuildingType.RALLY_POINT, rallyPointLv, "15");
		Technology.instance().InitTechnologyList();
		int extraCount = Technology.instance().getIncreaseMarchNum();
		return count + extraCount;
	}
}
