/*
 * Tracks each city's wilderness tiles as queue items, so recovering tiles can show a countdown and
 * recovered ones a manage button. init reads seed["wilderness"], whose keys are "city" plus a city
 * id, and queues one WildernessVO per tile under that city id. The lookup and update methods scan
 * the same seed keys, then that city's queue, so init must run before them. queueItemAdded and
 * queueItemRemoved keep wildernessHash in step with the queues, and new recovering tiles of the
 * current city are passed to the menu.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;
using System.Collections.Generic;

[Serializable]
public class WildernessMgr: BaseQueueMgr
{

	[NonSerialized]
	static WildernessMgr singleton;

	/// <summary>
	/// Set by init; every scan below reads seed["wilderness"], so calling them before init
	/// dereferences a null seed.
	/// </summary>
	HashObject seed;
	Boolean _inited;
	/// <summary>
	/// Keyed "a_" + queue id + "_" + item id, e.g. queue 5 and tile 1234 give "a_5_1234".
	/// </summary>
	Hashtable wildernessHash = new Boo.Lang.Hash();
	Boolean _eg = true;  // true in init()
	
	public static WildernessMgr instance () {
		if( singleton == null ) {
		    singleton = new WildernessMgr();
		    GameMain.instance().resgisterRestartFunc( new Func<object>(ClearSingleton) );
		}
			
		return singleton;
	}	

	private static object ClearSingleton() {
		singleton = null;
		return null;
	}
	
	/// <summary>
	/// Compares tileType with each value of the survey tile table after integer conversion; with no
	/// table configured, no tile can be surveyed.
	/// </summary>
	public virtual Boolean canTileSurvey(int tileType){
		HashObject surveyTiles = Datas.instance().surveyTileType();
		if( surveyTiles == null ){
			return false;
		}else{
			UnityScript.Lang.Array ary = (UnityScript.Lang.Array)_Global.GetObjectValues(surveyTiles);
			int st;
			for( int i=0; i<ary.length; ++i ){
				st = _Global.INT32(ary[i]);
				if (tileType == st) return true;
			}
			return false;
		}
	}
	
	public virtual void init ( HashObject sd) {
		seed = sd;
		_eg = true;
		Hashtable wleders = seed["wilderness"].Table;
		
		MarchVO mchVo = null;
		int toCityId = 0;
		// Empties the queues before reseeding, so calling init again replaces the tiles rather
		// than adding to them.
		clearAll();
			
		foreach (DictionaryEntry pair in wleders)
		{
			String qIdStr = (String)pair.Key;
			// A key such as "city12" becomes "12", the queue id the tiles are added under.
			qIdStr = qIdStr.Substring(4);  // erase prefix city
			toCityId = _Global.INT32( qIdStr );
			foreach( DictionaryEntry pair2 in ((HashObject)pair.Value).Table ){
				HashObject smObj = (HashObject)pair2.Value;
				addSeedMarchObj2Mgr( toCityId, smObj );
			}
		
		}
		// queueItemAdded returns at once while the flag is set, so seeded tiles are neither stored
		// in wildernessHash nor sent to the menu.
		_eg = false;
	}

	/// <summary>
	/// Always returns null; a null smObj queues nothing.
	/// </summary>
	public virtual MarchVO addSeedMarchObj2Mgr ( int cityId, HashObject smObj ) {

		WildernessVO wVo = new WildernessVO();
		
		if( smObj == null) {
		} else {
			wVo.cityId = cityId;
			
			wVo.mergeDataFrom(smObj);
			add2Queue( wVo, cityId);
		}
		return null;
	}

	public virtual void AddSpeedUpSlot(int tileid) {
		WildernessVO wVo = getWilderness(tileid);
		if( wVo == null ) return;
		MenuMgr.getInstance().OnAddConqueredWild(wVo);
	}

	public override void queueItemAdded (QueueItem qItem, int qId)
	{
		// The lookup runs before the early returns, but its result is only used once the item has
		// passed them.
		WildernessVO curWVo = (WildernessVO)wildernessHash[ "a" + "_" + qId + "_" + qItem.id ];
		WildernessVO wVo = qItem as WildernessVO;
		Boolean isNew = true;
		if( _eg ) return;
		// Tiles with status -1 are left out of wildernessHash.
		if( wVo.tileStatus == -1 ) return;
		if( curWVo != null ){
			isNew = false;			
			wildernessHash.Remove( "a" + "_" + qId + "_" + qItem.id);
		}else{
			isNew = true;
		}
		wildernessHash[ "a" + "_" + qId + "_" + qItem.id] = qItem;
		// Only a recovering tile (status 0) in the current city is passed to the menu, and only
		// when the progress list exists.
		if( _eg == false &&  MenuMgr.getInstance().MainChrom.myCurProgressList != null && wVo.tileStatus == 0 && wVo.tileCityId == GameMain.instance().getCurCityId() ){
		   		MenuMgr.getInstance().OnAddConqueredWild(qItem);
		}
	}

	public override void queueItemRemoved (QueueItem qItem, int qId)
	{
		WildernessVO curWVo = (WildernessVO)wildernessHash[ "a" + "_" + qId + "_" + qItem.id ];
		WildernessVO wVo = qItem as WildernessVO;
		wildernessHash.Remove( "a" + "_" + qId + "_" + qItem.id);
	}

	
	/// <summary>
	/// Returns the first queued tile with this id, checking cities in the order of the seed table,
	/// or null if none matches.
	/// </summary>
	public virtual WildernessVO getWilderness( int tileId ){
		Hashtable wleders = seed["wilderness"].Table;
		
		MarchVO mchVo = null;
		int toCityId = 0;
		foreach (DictionaryEntry pair in wleders)
		{
			String qIdStr = (String)pair.Key;
			qIdStr = qIdStr.Substring(4);  // erase prefix city
			toCityId = _Global.INT32( qIdStr );
			BaseQueue queue = getQueue( toCityId );
			if (queue == null) continue;
			
			UnityScript.Lang.Array idAry = queue.GetData();
			foreach( WildernessVO wvc in idAry ){
				if( wvc.tileId == tileId){
					return wvc;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// A tile counts as conquered if any city queue holds one at these coordinates whose status is
	/// not -1.
	/// </summary>
	public virtual Boolean isConquedWild(int x, int y){
		Hashtable wleders = seed["wilderness"].Table;
		
		MarchVO mchVo = null;
		int toCityId = 0;
		foreach (DictionaryEntry pair in wleders)
		{
			String qIdStr = (String)pair.Key;
			qIdStr = qIdStr.Substring(4);  // erase prefix city
			toCityId = _Global.INT32( qIdStr );
			BaseQueue queue = getQueue( toCityId );
			if (queue == null) continue;
			
			UnityScript.Lang.Array idAry = queue.GetData();
			foreach( WildernessVO wvc in idAry ){
				if( wvc.xCoord == x && wvc.yCoord == y && wvc.tileStatus != -1){
					return true;
				}
			}
		}
		return false;
	}

	public virtual void abandonWilder(int tileid){
		WildernessVO wv = getWilderness(tileid);
		if( wv == null ) return;
		// Status -2 makes calcRemainingTime set timeRemaining to 0, before the seed entry for the
		// tile is removed.
		wv.tileStatus = -2;
		wv.calcRemainingTime();
		March.instance().addItemstoInventory(tileid);
		// The seed entry is found through the tile's own tileCityId, not the queue it was found
		// in.
		if (seed["wilderness"]["city"+wv.tileCityId]["t"+tileid] != null)
			seed["wilderness"]["city"+wv.tileCityId].Remove("t"+tileid);	
	}
	
	/// <summary>
	/// Returns null when the city has no queue, and an empty array when every tile has status -1.
	/// </summary>
	public virtual UnityScript.Lang.Array getWildernessIdArray ( int cityId ) {

		BaseQueue queue = getQueue( cityId );
		if( queue == null) return null;
		else {
			UnityScript.Lang.Array idAry = queue.GetData();
			UnityScript.Lang.Array resultAry = new UnityScript.Lang.Array();
			foreach( WildernessVO wvc in idAry ){
				if (wvc.tileStatus == -1 ) continue;
				resultAry.Add( wvc.tileId ); 
			}
			return resultAry;
		}
	}
	
	public virtual void setWilderinSurvey( int tileId, int state){
		Hashtable wleders = seed["wilderness"].Table;
		
		MarchVO mchVo = null;
		int toCityId = 0;
		foreach (DictionaryEntry pair in wleders)
		{
			String qIdStr = (String)pair.Key;
			qIdStr = qIdStr.Substring(4);  // erase prefix city
			toCityId = _Global.INT32( qIdStr );
			BaseQueue queue = getQueue( toCityId );
			if (queue == null) continue;
			
			UnityScript.Lang.Array idAry = queue.GetData();
			// No early return: every matching entry in every city is updated, in both the seed and
			// the item.
			foreach( WildernessVO wvc in idAry ){
				if( wvc.tileId == tileId){
					seed["wilderness"]["city"+toCityId]["t"+tileId]["inSurvey"].Value = state;
					wvc.inSurvey = state;
				}
			}
		}
	}	
}

[Serializable]
public class WildernessVO : QueueItem
{
	public int tileId ;
	public int xCoord ;
	public int yCoord;
	public int tileType ;
	public int tileLevel;
	public int orgTileLevel;
	public int tileCityId;

	public int tileUserId;
	public int tileAllianceId;
	public int tileProvinceId;
	public int tileBlockId;
	public int tileStatus; // 0 for recovering, 1 when recovered
	public int inSurvey; // 1 is in survey , 0 is not 
	
	public Boolean isActive;
	
	public WildernessVO() {
		isActive = true;
	}
	
	
	public override void mergeDataFrom (HashObject src)
	{
		// Whole-second times: e.g. freezeEndTime 5000 and freezeNeedTimes 600 give startTime 4400.
		rawData = src;
		String temp = null;
		int face = 0;
		
		classType = QueueType.GENERAL_WILDERNESS_TO_RECORVER; 
		
		endTime = this.getLong("freezeEndTime");
		
		needed = this.getLong("freezeNeedTimes");	
		startTime = endTime - needed;
		
		id = tileId = this.getInt("tileId");
		xCoord = this.getInt("xCoord");
		yCoord = this.getInt("yCoord");
		tileType = this.getInt("tileType");
		tileLevel = this.getInt("tileLevel");
		orgTileLevel = this.getInt("orgTileLevel");
		tileCityId = this.getInt("tileCityId");
		tileUserId = this.getInt("tileUserId");
		tileAllianceId = this.getInt("tileAllianceId");
		tileProvinceId = this.getInt("tileProvinceId");
		tileBlockId = this.getInt("tileBlockId");
		// Recovering (0) while the freeze end is still ahead, recovered (1) otherwise; a
		// recovering tile is also made inactive.
		tileStatus = endTime > GameMain.unixtime () ?  0: 1;
		inSurvey = this.getInt("inSurvey"); 
		if( tileStatus == 0 ) isActive = false;
	}

	public override void calcRemainingTime ()
	{
		timeRemaining = endTime - GameMain.unixtime ();
		showTime = false;
		
		switch( tileStatus){
			case 0:
				// E.g. endTime 1000 at unixtime 1000 gives 0, so the tile flips to status 1, but
				// this call still builds the speed-up display.
				if( timeRemaining < 0.5f){
					timeRemaining = 1; // as if over
					tileStatus = 1;
				}
				showTime = true;
				showSpeedUp = true;
				btnStr = Datas.getArString("Common.Speedup");
				btnAction = "SPEEDUP";
				titleStr = Datas.getArString( "OpenPalace.TileRecoveringVar", new int[]{xCoord, yCoord});
				break;
			case 1:
				timeRemaining = 1; // as if over
				if( inSurvey == 0)
					titleStr = Datas.getArString( "Common.NoTilesRecovering", new int[]{xCoord, yCoord});
				else
					titleStr = Datas.getArString( "OpenPalace.Surveying", new int[]{xCoord, yCoord});
				if( ! WildernessMgr.instance().canTileSurvey( tileType) )
					titleStr = Datas.getArString( "Common.CannotSurveyVar", new int[]{xCoord, yCoord});

				btnStr = Datas.getArString("Common.ManageButton");
				btnAction = "JUMPTOCASAL";  // jump to Wilderness
				break;
			case -1:
				// Status -1 is never set by mergeDataFrom; here the full freeze duration is shown
				// as remaining.
				timeRemaining = needed;
				titleStr = Datas.getArString("Common.Available");
				btnStr =Datas.getArString("Common.ManageButton");
				btnAction = "JUMPTOCASAL";; // to_abandon_wilderness;
				break;
			case -2:
				timeRemaining = 0;
				break;
		}
	}

	/// <summary>
	/// Shifts startTime by the same amount as endTime, keeping their gap: endTime 1000, startTime
	/// 400, neweta 900 gives startTime 300.
	/// </summary>
	public override void speed2EndTime (long neweta)
	{
		long timediff = endTime - neweta;
		endTime = neweta;
		startTime -= timediff;	
	}
	
	public override Boolean willBeRemoveFromBar{
		get{
			// Only a recovering tile (status 0) stays on the bar; every other status is removed.
			return (tileStatus == 0 ) ? false : true;
		}
	}
}
