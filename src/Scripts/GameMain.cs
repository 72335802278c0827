/*
 * Routes the shared GameMain base calls to this game's map controllers, PVE scene controllers,
 * network helpers and the server seed. Most getters read the `seed` HashObject directly. Only some
 * of them null-check it or its keys, so callers must make sure the seed is loaded. Several flows
 * depend on state set earlier in the class. gotoMap stores searchX/searchY for the delayed
 * delaySearchMap. checkUpdateSeed guards startReload with Flags.D_ALL_RELOAD. GetRater fills
 * isRaterOpen, which CheckAndOpenRaterAlert(place) then uses once and resets. restartGame tears
 * down managers in a fixed order before reloading the first level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KBN;
using Array = UnityScript.Lang.Array;

public partial class GameMain : global::KBN.GameMain
{
	/// <summary>
	/// Moves the player's city on the bookmark, the map and the coordinate bar, then loads level 4.
	/// </summary>
	public override void moveCityTo(int x, int y)
	{
		Bookmark.instance().moveCityTo(x, y);
		// The centre is stored even when no map controller exists yet, so a map created later
		// still starts on the city.
		mapInitCenterX = x;
		mapInitCenterY = y;
		if (mapController)
			mapController.moveCityTo(x, y);
		loadLevel(4);
		CoordinateBar coordBar = MenuMgr.getInstance().MainChrom.coordinateBar;
		// Appending "" turns the ints into the text the coordinate fields expect, e.g. 123 becomes
		// "123".
		coordBar.setXFieldContent(x + "");
		coordBar.setYFieldContent(y + "");
	}
	public override void setSearchedTileToHighlight(int x, int y)
	{
		if (mapController)
			mapController.setSearchedTileToHighlight(x, y);
	}
	/// <summary>
	/// Leaves any PVE scene menu, records the tile to search, loads the world map and schedules the
	/// search.
	/// </summary>
	public override void gotoMap(int x, int y)
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign ||
		    curScenceLevel == GlobalConst.curScenceLevel_InPveSceneAfterChapter)
			MenuMgr.getInstance().PopMenu("PveMainChromMenu");
		
		isSearchTile = true;
		searchX = x;
		searchY = y;
		
		// An existing controller keeps its current centre; only a map that is not created yet is
		// told where to start.
		if (!mapController) {
			mapInitCenterX = x;
			mapInitCenterY = y;
		}
		
		loadLevel(GlobalConst.curScenceLevel_InMap);
		// Invoke finds the target by its string name, so delaySearchMap must keep that name. The
		// search runs 2 seconds later using the stored searchX/searchY, and is skipped if
		// mapController is still unset by then.
		Invoke("delaySearchMap", 2f);
	}
	public override void delaySearchMap(){
		if(mapController)
			mapController.search(searchX, searchY);
	}
	public override void setSearchedTileToHighlight2(int x, int y)
	{
		if (mapController2)
			mapController2.setSearchedTileToHighlight(x, y);
	}
	/// <summary>
	/// Unlike gotoMap, this searches at once when mapController2 already exists; otherwise it only
	/// stores the centre for later.
	/// </summary>
	public override void gotoMap2(int x, int y)
	{
		isSearchTile = true;
		searchX = x;
		searchY = y;

		if (mapController2) {
			mapController2.search(x, y);
		}
		else {
			mapInitCenterX = x;
			mapInitCenterY = y;
		}
		
		// The AVA animation loads unless curScenceLevel is already 9.
		if (curScenceLevel != 9)
			LoadAVAAnimation();
	}
	/// <summary>
	/// Tears down networking, menus, data singletons and managers, then reloads level 0 with this
	/// object disabled. The isRestart preference is written first so the next start can tell it
	/// follows a restart.
	/// </summary>
	public override void restartGame()
	{
		PlayerPrefs.SetInt("isRestart", 1);
		Application.RegisterLogCallbackThreaded(null);
		CancelInvoke();
		saveData();
		UnityNet.free();
		MenuMgr.free();
		m_isPushedMainChrome = false;
		GameCenterHelper.SetEnable(false);

		// ---- 模拟退出游戏 ---- //
		for (int i = restartFuncs.Count - 1; i >= 0; i--)
		{
			((Delegate)restartFuncs[i]).DynamicInvoke();
		}
		// The callbacks above run from last registered to first through DynamicInvoke, so each
		// must take no arguments. Clearing the list keeps them from running again on a later
		// restart.
		restartFuncs.Clear();

		Datas.free();
		StatePopupEntranceController.ClearInstance();
		DailyQuestManager.ClearInstance();
		ToastNetHook.ClearInstance();
		DailyLoginRewardMgr.ClearInstance();
		PaymentOfferManager.ClearInstance();
		NewSocketNet.GetInstance().Clear();
		m_AvaManager.ClearAll();
		HeroManager.Free();

		m_bPveGDSOnReady = false;
		m_bCanEnterCampaignScene = false;

		coldStart = false;

		FTEMgr.restartSetFTE();
		if (PopupMgr.getInstance() != null)
			PopupMgr.getInstance().clearCurPopInfor();

		KBN.UnityNet.setInLoadingScene(true);

		// Stopping coroutines here also ends a startReload that is still waiting, so it cannot
		// touch the seed after teardown.
		this.StopAllCoroutines();
		
		KBN.Game.Shutdown();
		Application.LoadLevel(0);
		this.gameObject.SetActive(false);
		// After this the base singleton is null, so nothing running after restartGame may rely on
		// GameMain.singleton.
		KBN.GameMain.singleton = null;
		// ---- 模拟退出游戏 ---- //
	}
	/// <summary>
	/// The int delay is used as seconds. The target is found by its string name, so
	/// _dellayupdateseed must not be renamed.
	/// </summary>
	public override void dealyCallUpdateSeed(int delay)
	{
		Invoke("_dellayupdateseed", delay);
	}
	void _dellayupdateseed()
	{
		seedUpdateAfterQueue(true);
	}
	/// <summary>
	/// An empty "push" node is created before sending, so sendPushSettings finds a node to read
	/// later.
	/// </summary>
	public override void sendRemotePushToken()
	{
		if (seed!=null && seed["push"]==null)
			seed["push"] = new HashObject();
		// Both callbacks are null, so neither the result nor a failure of the send is handled
		// here.
		UnityNet.SendPushToKen(null, null);
	}
	public override void sendPushSettings()
	{
		if (seed!=null && seed["push"]!=null)
		{
			// The three push categories are sent as ints read from seed["push"].
			UnityNet.UpdateContentPushSetting(_Global.INT32(seed["push"]["city_set"]),_Global.INT32(seed["push"]["march_set"]),_Global.INT32(seed["push"]["mail_set"]), null, null);
		}
	}
	/// <summary>
	/// Only stores the token in PlayerPrefs under KMP_DEVICE_TOKEN; nothing is sent to the server
	/// here.
	/// </summary>
	public override void sendDeviceToken(string deviceToken)
	{
		string token = deviceToken;
		PlayerPrefs.SetString("KMP_DEVICE_TOKEN", token);
	}
	/// <summary>
	/// With a null message, any "presendBI" string saved earlier is used instead and deleted, so it
	/// is reported only once. The JSON must hold "type" and "bi". A type of 4 is sent as 3, so
	/// {"type":4,"bi":"abc"} becomes SendPushBI("abc", 3). An empty bi sends nothing.
	/// </summary>
	public override void sendPushBI(string msg)
	{
		if (msg==null && PlayerPrefs.HasKey("presendBI"))
		{
			msg = PlayerPrefs.GetString("presendBI");
			PlayerPrefs.DeleteKey("presendBI");
		}
		
		if (msg==null)
			return;
		
		JSONParse jsonParse = new JSONParse();
		HashObject output = jsonParse.Parse(msg);
		
		int type = _Global.INT32(output["type"]);
		string bi = (string)output["bi"].Value;
		
		if (type == 4)
			type = 3;
		
		if (bi!=null && bi.Length>0)
			UnityNet.SendPushBI(bi, type);
	}
	/// <summary>
	/// Requests the game data for the last loaded data version. Success and failure both end in
	/// loadedCheck, so D_DATA_LOADED marks the request as finished, not as succeeded.
	/// </summary>
	public override void reloadData()
	{
		Array keys = new Array();
		keys.Add("data");
		keys.Add(Datas.instance().getLastLoadDataVersion());

		UnityNet.checkData(
		    keys,
		    delegate(byte[] bytes, string texts)
		{
			Datas.instance().setData(bytes, texts, false, true);
			loadedCheck("data",true);
		},
		    delegate(string msg, string errorCode)
		{
			loadedCheck("data",false);
		});
	}

	/// <summary>
	/// Same flow as reloadData, for the string table in the current game language; D_STR_LOADED is
	/// set on both outcomes.
	/// </summary>
	public override void reloadStrings(){
		string lang = Datas.instance().getGameLanguageAb();
		Array keys = new Array();
		keys.Add("string");
		keys.Add(lang);
		keys.Add(Datas.instance().getLastLoadStrVersion());
		UnityNet.checkString(keys, delegate(byte[] bytes, string texts)
		{
			Datas.instance().setStrings(bytes, texts, false, true);
			loadedCheck("string",true);
		}, delegate(string msg, string errorCode)
		{
			loadedCheck("string",false);
		});
	}
	/// <summary>
	/// Maps "data" to D_DATA_LOADED and "string" to D_STR_LOADED; any other type leaves every flag
	/// unchanged.
	/// </summary>
	void loadedCheck(string type,bool success){
		switch(type){
		case "data":
			Flags.instance().D_DATA_LOADED = true;
			break;
		case "string":
			Flags.instance().D_STR_LOADED = true;
			break;
		}
	}
	
	public override void checkUpdateSeed(HashObject result)
	{
		bool isReload =true;
		// isReload is always true, so this returns whenever a full reload has already been marked
		// done.
		if (Flags.instance().D_ALL_RELOAD == isReload)
			return;

		// The coroutine is started by name, so it is found as "startReload" and ends with
		// StopAllCoroutines.
		StartCoroutine("startReload", result);
	}
	/// <summary>
	/// Applies a seed update. When the server flags strings ("sr") or data ("dr") as "y", it adds
	/// the keys "s" and/or "d". It may show the update popup for 1.2 seconds, refreshes
	/// seed-derived settings, then fetches the flagged tables. For example, sr="y" with dr="n"
	/// fetches ["s"] only.
	/// </summary>
	IEnumerator startReload(HashObject result)
	{
		Array keys = new Array();
		if ("y".Equals(_Global.GetString(result["sr"]))) {
			keys.Add("s");
		}
		if ("y".Equals(_Global.GetString(result["dr"]))) {
			keys.Add("d");
		}

		if(keys.length > 0){
			HashObject wait = new HashObject();
			wait["sr"] = result["sr"];
			wait["dr"] = result["dr"];
			// "alreadyload" stays "n" until the fetch below succeeds, so code reading
			// D_UPDATE_MESSAGE_WAIT can tell the popup is still waiting.
			wait["alreadyload"] = "n";
			
			Flags.instance().D_UPDATE_MESSAGE_WAIT = wait;
			
			string strPng = PlayerPrefs.GetString(GlobalConst.STR_LOADING, "0");
			string checkPng_str = result["update"]["check_str"];
			string checkPng_data = result["update"]["check_data"];
			
			// An empty or missing check value is stored as the text "null", so it differs from the
			// "0" default and counts as one change.
			if (checkPng_str == null || checkPng_str == "")
				checkPng_str = "null";
			
			bool updating = false;
			// The data marker is compared only when the string marker already matches, so at most
			// one marker is updated per call.
			if (strPng.CompareTo(checkPng_str) != 0)
			{
				PlayerPrefs.SetInt("Game.LoadingProgress", 5);
				PlayerPrefs.SetString(GlobalConst.STR_LOADING, checkPng_str);
				updating = true;
			}
			else if(checkPng_data != null && checkPng_data.Length > 0)
			{
				string dataPng = PlayerPrefs.GetString(GlobalConst.DATA_LOADING, "0");

				if (dataPng.CompareTo(checkPng_data) != 0)
				{
					PlayerPrefs.SetInt("Game.LoadingProgress", 5);
					PlayerPrefs.SetString(GlobalConst.DATA_LOADING, checkPng_data);
					updating = true;
				}
			}
			
			// The 1.2-second wait runs only when a marker changed, giving the popup opened here
			// time to show before loading starts.
			if (updating)
			{
				MenuMgr.instance.sendNotification(Const.Notice.OPEN_MSGPOPUP, null);
				yield return new WaitForSeconds(1.2f);
			}
		}
		
		fix_hackSeed(seed);
		
		// Set after the optional wait; checkUpdateSeed ignores further updates from here on.
		Flags.instance().D_ALL_RELOAD = true;
		
		if (seed != null && seed["gameSetting"] != null)
		{
			gameSetting = seed["gameSetting"];
		}
		
		if (seed!=null && seed["chatBlock"]!=null)
		{
			parseChatBlock((HashObject)seed["chatBlock"]);
		}
		
		
		if (keys.length > 0)
		{
			sendGdsUpdateEvent();

			// Both handlers reload the strings and notify the GDS list. Only success marks the
			// popup as loaded and stores the fetched bytes.
			UnityNet.checkData(keys, delegate(byte[] bytes, string texts)
			{
				Flags.instance().D_UPDATE_MESSAGE_WAIT["alreadyload"] = "y";

				Datas.instance().setStrings(bytes, texts, false, true);
				Datas.instance().forceReloadString();

				if (updateGDSInfoFromR3 && updateGDSInfo.Count>0)
					GdsListManager.getInstance().changedData();
			},
			/* failure handler */
			delegate(string msg, string errorCode)
			{
				Datas.instance().forceReloadString();
				if (updateGDSInfoFromR3 && updateGDSInfo.Count>0)
					GdsListManager.getInstance().changedData();
			});
		}
		else
		{
			// With nothing to fetch, the GDS list is notified with true instead.
			if (updateGDSInfoFromR3 && updateGDSInfo.Count>0)
				GdsListManager.getInstance().changedData(true);
		}
		
		if (seed != null && seed["version"] != null)
			lastUpdateSeedVer = _Global.INT32(seed["version"]);
		
		// The seed is backed up after the version is recorded, so the backup carries the new
		// lastUpdateSeedVer.
		backupCurrentSeed();
		
		updatedForAddSomethingToSeed = false;
	}
	/// <summary>
	/// The parameter hides the seed field. The `as` cast passes null to init when the object is not
	/// a HashObject.
	/// </summary>
	void fix_hackSeed(System.Object seed)
	{
		BlueLightData blueLightData = Payment.instance().blueLightData;
		blueLightData.init(seed as HashObject);
	}
	public override void setLoopCntOfCurMusic(int cnt)
	{
		loopCntOfCurMusic = cnt;
	}
	int getLoopCntOfCurMusic()
	{
		return loopCntOfCurMusic;
	}
	/// <summary>
	/// The track name and its OTA type are stored as a pair; setLastMusicName does the same for the
	/// previous track.
	/// </summary>
	public override void setCurMusicName(string name, string ota)
	{
		curMusicName = name;
		curMusicOTAType = ota;
	}
	public override void Verify(int x, int y)
	{
		VerifyMenu.GetInstance().SetValue(x,y);
	}
	string getCurMusicName()
	{
		return curMusicName;
	}
	public override void setLastMusicName(string name,string ota)
	{
		lastMusicName = name;
		lastMusicOTAType = ota;
	}
	string getLastMusicName()
	{
		return lastMusicName;
	}
	/// <summary>
	/// Returns 0 when the player node or its join time is missing. The 64-bit value is narrowed to
	/// int.
	/// </summary>
	public override int getJoinTime()
	{
		if (seed != null && seed["player"] != null && seed["player"]["datejoinUnixTime"] != null)
		{
			return (int)_Global.INT64(seed["player"]["datejoinUnixTime"]);
		}
		return 0;
	}
	/// <summary>
	/// Matches x and y as strings against only the first tile of each event's boss, and returns the
	/// first matching eventId, or null. "05" does not match "5". The seed itself must not be null.
	/// </summary>
	public override string getEventIdFromBossCoord(string x, string y)
	{
		if (seed["geEvent"]!=null && seed["geEvent"]["events"]!=null)
		{
			Array events = (Array)_Global.GetObjectValues(seed["geEvent"]["events"]);
			
			HashObject aEvent = null;
			if (events.length > 0)
			{
				for(int i = 0; i < events.length; i++)
				{
					aEvent = events[i] as HashObject;
					if (aEvent["bossInfo"]!=null && aEvent["bossInfo"]["tiles"] != null)
					{
						Array tiles = (Array)_Global.GetObjectValues(aEvent["bossInfo"]["tiles"]);
						if (tiles.length>0)
						{
							HashObject tile = null;
							tile = tiles[0] as HashObject;
							if (_Global.GetString(tile["x"]) == x && _Global.GetString(tile["y"]) == y)
							{
								return _Global.GetString(aEvent["eventId"]);
							} 
						}
					}	
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the boss name of the first event that has one, whatever the event, or null.
	/// </summary>
	public override string getBossName()
	{
		if (seed["geEvent"]!=null && seed["geEvent"]["events"]!=null)
		{
			Array events = (Array)_Global.GetObjectValues(seed["geEvent"]["events"]);
			
			HashObject aEvent = null;
			if (events.length > 0)
			{
				for(int i = 0; i < events.length; i++)
				{
					aEvent = events[i] as HashObject;
					if (aEvent["bossInfo"]!=null && aEvent["bossInfo"]["name"] != null)
					{
						return _Global.GetString(aEvent["bossInfo"]["name"]);
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// True as soon as any event has prize exactly "1".
	/// </summary>
	public override bool haveAwardEvent()
	{
		if (seed["geEvent"]!=null && seed["geEvent"]["events"]!=null)
		{
			Array events = (Array)_Global.GetObjectValues(seed["geEvent"]["events"]);
			
			HashObject aEvent = null;
			if (events.length > 0)
			{
				for(int i = 0; i < events.length; i++)
				{
					aEvent = events[i] as HashObject;
					if (_Global.GetString(aEvent["prize"]) == "1")
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns (0,0) when no event matches. A matching event with no tiles does not stop the scan;
	/// only one with at least one tile ends it, using that first tile.
	/// </summary>
	public override Vector2 getBossCoord(string eventId)
	{
		Vector2 vector2 = new Vector2();
		
		if (seed["geEvent"]!=null && seed["geEvent"]["events"]!=null)
		{
			Array events = (Array)_Global.GetObjectValues(seed["geEvent"]["events"]);
			HashObject aEvent = null;
			if (events.length > 0)
			{
				for(int i = 0; i < events.length; i++)
				{
					aEvent = events[i] as HashObject;
					if (_Global.GetString(aEvent["eventId"]) == eventId && aEvent["bossInfo"]!=null && aEvent["bossInfo"]["tiles"] != null)
					{
						Array tiles = (Array)_Global.GetObjectValues(aEvent["bossInfo"]["tiles"]);
						HashObject tile = null;
						if (tiles.length>0)
						{
							tile = tiles[0] as HashObject;
							vector2.x = _Global.INT32(tile["x"]);
							vector2.y = _Global.INT32(tile["y"]);
							break;
						} 
					}	
				}
			}
		}
		return vector2;
	}
	public override int getPrestigeOnOff()
	{
		// A missing key counts as off (0).
		return seed["prestige"] == null ? 0 : _Global.INT32(seed["prestige"]);
	}
	
	/// <summary>
	/// Reads the refund rate under the key "trianRefundTroopRate" as "numerator:denominator". The
	/// default is 1, as in the default rate 1:2. "3:4" gives 3, while "3:4:5" or "3" keeps the
	/// default.
	/// </summary>
	public override int getTrainRefundTroopRate_Numerator()
	{
		int v1 = 1;
		if (seed["trianRefundTroopRate"]!=null) {
			string s = _Global.GetString(seed["trianRefundTroopRate"]);
			if (s.Contains(":")) {
				Array a = (Array)s.Split(':');
				if (a.length == 2)
					v1 = _Global.INT32(a[0]);
			}
		}
		return v1;
	}
	/// <summary>
	/// Same parsing as the numerator: "3:4" gives 4, and anything without exactly two parts keeps
	/// 2.
	/// </summary>
	public override int getTrainRefundTroopRate_Denominator()
	{
		int v2 = 2;
		if (seed["trianRefundTroopRate"]!=null) {
			string s = _Global.GetString(seed["trianRefundTroopRate"]);
			if (s.Contains(":")) {
				Array a = (Array)s.Split(':');
				if (a.length == 2)
					v2 = _Global.INT32(a[1]);
			}
		}
		return v2;
	}

	/// <summary>
	/// A missing key and a value of 0 both mean closed; the two checks below work the same way.
	/// </summary>
	public override bool IsPveOpened()
	{
		return seed["pveOpened"] != null && _Global.INT32(seed["pveOpened"]) != 0;
	}

	public override bool IsVipOpened()
	{
		return seed["vipOpened"] != null && _Global.INT32(seed["vipOpened"]) != 0;
	}

	public override bool IsPveBossOpened()
	{
		return seed["pveBossOpened"] != null && _Global.INT32(seed["pveBossOpened"]) != 0;
	}

	/// <summary>
	/// Boss removal applies only in the campaign scene, when its controller exists.
	/// </summary>
	public override void OnPveBossSwitchClosed()
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign &&
		    campaignMapController != null) {
			campaignMapController.DestroyAllBoss();
		}
	}

	public override void SyncPlayerData()
	{
		KBNPlayer.Instance().SetSeed(seed);
	}

	/// <summary>
	/// Looks up the player by "u" plus the current tvuid, e.g. "u42". It returns an empty string,
	/// never null, when any level is missing.
	/// </summary>
	public override string getUserName()
	{
		return (seed != null && 
			seed["players"] != null && 
			seed["players"]["u" + Datas.instance().tvuid()] != null &&
			seed["players"]["u" + Datas.instance().tvuid()]["n"] != null) ? 
				_Global.GetString(seed["players"]["u" + Datas.instance().tvuid()]["n"]) : 
				string.Empty;
	}

	/// <summary>
	/// "u" reads the unit table and "f" the fort table. The entry key joins type and id, so ("u",
	/// 5) reads gdsAdjustment.troop.unit.u5. It returns null when any level is missing.
	/// </summary>
	public override HashObject getTroopSaleDataFromSeed(string troopType, int troopId)
	{
		string tKey = null;
		if ("u" == troopType)
			tKey = "unit";
		else if ("f" == troopType)
			tKey = "fort";
		
		return (seed["gdsAdjustment"]!=null && 
		        seed["gdsAdjustment"]["troop"]!=null && 
		        seed["gdsAdjustment"]["troop"][tKey]!=null && 
		        seed["gdsAdjustment"]["troop"][tKey][troopType+troopId]!=null) ? 
			seed["gdsAdjustment"]["troop"][tKey][troopType+troopId] : 
				null;
	}

	/// <summary>
	/// Returns the sale for one resource as a percentage over 100. If c.a2 holds 80, resource 2
	/// gives Numerator 80 and Denominator 100. It returns null when there is no entry.
	/// </summary>
	public override HashObject getResSaleForTrainTroop(string troopType, int troopId, int resourceId)
	{
		HashObject troopSaleData = getTroopSaleDataFromSeed(troopType, troopId);
		if (troopSaleData!=null && troopSaleData["c"]!=null && troopSaleData["c"]["a"+resourceId]!=null)
		{
			HashObject result = new HashObject(new Boo.Lang.Hash
			{
				{ "Numerator", _Global.INT32(troopSaleData["c"]["a"+resourceId]) },
				{ "Denominator", 100 }
			});
			return result;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Same percentage form as the resource sale, taken from the entry's "u" value.
	/// </summary>
	public override HashObject getTroopSaleForTrainTroop(string troopType, int troopId)
	{		
		HashObject troopSaleData = getTroopSaleDataFromSeed(troopType, troopId);
		if (troopSaleData!=null && troopSaleData["u"]!=null)
		{
			HashObject result = new HashObject(new Boo.Lang.Hash
			{
				{ "Numerator", _Global.INT32(troopSaleData["u"]) },
				{ "Denominator", 100 }
			});
			return result;
		}
		else
		{
			return null;
		}
	}

	public override bool IsReskinPayment()
	{
		return seed != null && 
			seed["reskin"] != null && 
			seed["reskin"]["payments"] != null && 
			_Global.GetBoolean(seed["reskin"]["payments"]);
	}

	public override HashObject GetVipData()
	{
		return seed["vip"] as HashObject;
	}

	/// <summary>
	/// The buff counts only while its expiry is still in the future, and the higher of level and
	/// buff wins. Level 3 with an active buff 5 gives 5; once the buff expires, it gives 3.
	/// </summary>
	public override int GetVipOrBuffLevel()
	{
		int vipLevel = _Global.INT32(seed["vip"]["vipLevel"]);
		int vipBuff = _Global.INT32(seed["vip"]["vipBuff"]);
		long vipBuffExpireTime = _Global.INT64(seed["vip"]["vipBuffExpireTime"]);
		if (vipBuffExpireTime <= KBN.GameMain.unixtime()) // 过期，Buff = 0
			vipBuff = 0;
		return (vipLevel >= vipBuff) ? vipLevel : vipBuff;
	}

	public override int GetVipReturnTroopLeftTime()
	{
		return _Global.INT32(seed["vip"]["returnTroopLeft"]);
	}

	/// <summary>
	/// for IOS or Android call it after buy successfully
	/// transactionId: the unique transaction ID generated by Apple Stores/Google Play.
	/// currencyType: the currency of the transaction
	/// cents: the total price of the commodities purchased, in mayor currency unit (for e.g. 660 for 6.6 US dollars). 
	/// payChannel: 第三方充值渠道，例如“googleplay”，“appstore”
	/// goodId: 商品ID（appstore和googleplay返回的商品ID）
	/// status: 状态，1表示到帐，0表示未到帐
	/// </summary>
	/// see RechargeFinished in native(.cs) plugin.
	/// <see cref="RechargeFinished"/>
	/// <summary>
	/// json, see doc for more details.	
	/// </summary>
	/// <param name="msg">Message.</param>
	public override void paymentOkForGATA(string msg)
	{
		if (string.IsNullOrEmpty(msg))
			return;
		
		JSONParse jsonParse = new JSONParse();
		HashObject @params = jsonParse.Parse(msg);
		
		paymentOkForGATAHash(@params);
	}
	
	public override void paymentOkForGATAHash(HashObject @params)
	{
		// order
		string transactionId = (string)@params["transactionId"].Value;
		// price
		string currencyAmount = @params["currencyAmount"].Value.ToString();
		// cnc
		string currencyType = (string)@params["currencyType"].Value;
		// channel
		string payChannel = (string)@params["payChannel"].Value;
		// gift card goods
		string goodId = (string)@params["goodId"].Value;
		
		// Status is forwarded as an int to the native recharge call.
		int status = _Global.INT32(@params["status"]);
		
		NativeCaller.RechargeFinished(transactionId, currencyAmount, currencyType, payChannel, goodId, status);
	}

	/// <summary>
	/// The params content is not read: any non-null value triggers the check, which uses the stored
	/// isRaterOpen.
	/// </summary>
	public override void CheckAndOpenRaterAlert(HashObject @params, string place)
	{
		if (@params == null)
			return;
		
		CheckAndOpenRaterAlert(place);
	}

	/// <summary>
	/// The parameter hides the seed field. All rater fields are reset first, so absent keys leave
	/// the alert closed, both ranks 0 and no levels. Only an "open" value of exactly "1" enables
	/// it.
	/// </summary>
	void GetRater(HashObject seed)
	{
		if (seed == null)
			return;

		isRaterOpen = false;
		eventCenterTopRank = 0;
		leaderBoardTopRank = 0;
		levelsRate = new Array();
		Array ary = null;

		if (seed["open"] != null)
			isRaterOpen = "1".Equals(seed["open"].Value);

		if (seed["ec_max_rank"] != null)
			eventCenterTopRank = _Global.INT32(seed["ec_max_rank"]);

		if (seed["lb_max_rank"] != null)
			leaderBoardTopRank = _Global.INT32(seed["lb_max_rank"]);

		if (seed["levels"] != null)
			ary = (Array)_Global.GetObjectValues(seed["levels"]);

		// Level values are pushed as ints in the order GetObjectValues returns them.
		if (ary != null)
			for (int i = 0; i < ary.length; i++)
				levelsRate.Push(_Global.INT32(ary[i]));
	}

	public override void CheckAndOpenRaterAlert(string place)
	{
		// The flag is cleared after use, so each GetRater load can open the alert at most once
		// through this overload.
		CheckAndOpenRaterAlert(isRaterOpen, place);
		isRaterOpen = false;
	}
	
	/// <summary>
	/// The new alert, with skip and comment buttons, is used only on the App Store platform with a
	/// non-zero raterVer. Every other case gets the classic alert with later and never buttons.
	/// </summary>
	public override void CheckAndOpenRaterAlert(bool open, string place)
	{
		if (!open)
			return;

		bool alertNew = false;
		if (KBN.Datas.GetPlatform() == KBN.Datas.AppStore.APPSTORE
			&& seed["serverSetting"]["raterVer"] != null
			&& _Global.INT32(seed["serverSetting"]["raterVer"].Value) != 0
			)
			alertNew = true;

		string raterMsgTitle = KBN.Datas.getArString("Settings.RaterMsgTitle");
		string raterMsgContent = KBN.Datas.getArString("Settings.RaterMsgContent");
		string raterMsgOK = KBN.Datas.getArString("Settings.Rater");
		string raterMsgNo = KBN.Datas.getArString("Settings.RaterLater");
		string raterMsgCancel = KBN.Datas.getArString("Settings.NotRater");
		string raterMsgComment = KBN.Datas.getArString("AppRater.Comments");
		string raterMsgSkip = KBN.Datas.getArString("AppRater.Skip");
		
		if (alertNew)
			NativeCaller.OpenRaterAlertNew(raterMsgTitle, raterMsgContent, raterMsgOK, raterMsgSkip, raterMsgComment,
				"20.5.4", instance().getRaterUrl(), Datas.instance().GetUserCode(place));
		else
			NativeCaller.OpenRaterAlert(raterMsgTitle, raterMsgContent, raterMsgOK, raterMsgNo, raterMsgCancel,
				"20.5.4", instance().getRaterUrl(), Datas.instance().GetUserCode(place));
	}

	/// <summary>
	/// Clears the three checks for string, data and GDS versions.
	/// </summary>
	private void ResetFlags()
	{
		m_bNeedCheckString = false;
		m_bNeedCheckData = false;
		m_bNeedCheckGDSVersion = false;
	}
	
	/// <summary>
	/// Registers every GDS type with the shared gdsManager.
	/// </summary>
	private void InstanceGDS()
	{
		GdsManagerHelper.RegisterAll(gdsManager);
	}
	
	/// <summary>
	/// Compares the incoming VIP data with the values still in seed["vip"], so it must run before
	/// the seed is overwritten with vipData. A level rise refreshes heroes, opens the level-up menu
	/// and sets both flags. A buff-only rise just refreshes the hero house list.
	/// </summary>
	public override void CheckVipLevelUp(HashObject vipData)
	{
		if (!IsVipOpened())
			return;

		int oldLevel = _Global.INT32(seed["vip"]["vipLevel"]);
		int newLevel = _Global.INT32(vipData["vipLevel"]);
		int oldBuff = _Global.INT32(seed["vip"]["vipBuff"]);
		int newBuff = _Global.INT32(vipData["vipBuff"]);
		if (newLevel > oldLevel) // 全部升级
		{
			if (HeroManager.Instance().Check(false))
				HeroManager.Instance().RequestHeroHouseList(curCityId);
			MenuMgr.getInstance().PushMenu("VIPLevelUpMenu", vipData, "trans_zoomComp");
			Datas.singleton.SetVipLevelUpFlag1(1);
			Datas.singleton.SetVipLevelUpFlag2(1);
		}
		else if (newBuff > oldBuff)
		{
			if (HeroManager.Instance().Check(false))
				HeroManager.Instance().RequestHeroHouseList(curCityId);
		}
	}

	public override void SetCurChapterId(int id)
	{
		m_curChapterId = id;
	}

	public override int GetCurChapterId()
	{
		return m_curChapterId;
	}

	/// <summary>
	/// Switches to a loading camera that is created once and reused. It hides the world visuals and
	/// menus, and shows the campaign loading animation with a random tip.
	/// </summary>
	public override void GotoCampaignScene()
	{
		if (null == campaignLoadingCam)
		{
			GameObject go = new GameObject("CampaignLoadingCamera");
			// The camera sits off the map and looks straight down, where the loading animation
			// below is placed.
			go.transform.position = new Vector3(-100, 100, -100);
			go.transform.rotation = Quaternion.Euler(90, 0, 0);
			campaignLoadingCam = go.AddComponent("Camera") as Camera;
			campaignLoadingCam.orthographic = true;
		}


		CurrentCamera.gameObject.SetActive(false);
		campaignLoadingCam.gameObject.SetActive(true);

		// Any guide step other than 2 is forced to 2 on entering the campaign.
		if (GetPveFteStep() != 2) // 2: 关卡引导
			KBN.PveController.instance().SetPveFteStep(2);

		ParticalEffectMgr.getInstance().SetAllEffectActive(false);

		cloudMgr.setEnable(false);
		birdMgr.setEnable(false);

		NotDrawMenu = true;

		Vector3 pos = campaignLoadingCam.transform.position;

		GameObject progressObj = CreateAnimation("LoadingCampaign", "Campaign/Animation", pos, 12, Vector3.one);

		if (progressObj != null)
		{
			// The tip and title text are found by a fixed child path inside the animation prefab,
			// so renaming those children breaks these lookups.
			Transform qainjingTran = progressObj.transform.Find("loading_new_da boss").Find("qianjing").Find("xiaceng").Find("Text_jieshao");
			if (qainjingTran != null)
			{
				TextMesh tipMesh = (TextMesh)qainjingTran.gameObject.GetComponent(typeof(TextMesh));
				int index = _Global.GetRandNumber(1, 11);
				tipMesh.text = Datas.getArString("Campaign.LoadingTip" + index);
			}
			Transform loadingChar = progressObj.transform.Find("loading_new_da boss").Find("qianjing").Find
				("shangceng").Find("Text_loading");
			if (loadingChar != null)
			{
				TextMesh charMesh = (TextMesh)loadingChar.gameObject.GetComponent(typeof(TextMesh));
				charMesh.text = Datas.getArString("Common.Campaign");
			}
		}
		
		campaignLoadingCam.rect = new Rect (0, 0, 1, 1);
		// The float factor comes first, so the division is not integer. A 1080-tall, 1920-wide
		// screen gives 9.2 × 1080 / 1920 = 5.175.
		campaignLoadingCam.orthographicSize = 9.2f * Screen.height / Screen.width;

		if (mapController != null)
			mapController.onGotoCampaign();
	}

	/// <summary>
	/// Loads the PVE GDS category only when it is not loaded yet, then allows entering the campaign
	/// scene in either case.
	/// </summary>
	public override void CheckPveGds()
	{
		if (!GdsManagerHelper.GdsesOfCategoryAreLoaded(GameMain.GdsManager, KBN.GdsCategory.PVE))
		{
			GdsManagerHelper.LoadGdsesOfCategory(gdsManager, KBN.GdsCategory.PVE);
		}

		m_bCanEnterCampaignScene = true;
	}

	// level 5 = campaignMapController, 6 = chapterMapController
	public override void CheckUnlockPveBoss()
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign &&
		    campaignMapController != null) {
			campaignMapController.CheckUnlockBoss();
		}
	}

	// level 5 = campaignMapController, 6 = chapterMapController
	public override void ChangeCampaignBossToNextLevel(int curLevelID, int nextLevelID)
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign &&
		    campaignMapController != null) {
			campaignMapController.UnlockBoss_Step1_Replace(curLevelID, nextLevelID);
		}
	}

	public override void SetCampaignBossHp(int bossLevelId, int bossChapterId, long curHP, long totalHP)
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign &&
		    campaignMapController != null) {
			campaignMapController.SetBossCurHP(bossLevelId, bossChapterId, curHP, totalHP);
		}
	}

	/// <summary>
	/// Sends the march time to whichever PVE controller belongs to the current scene; other scenes
	/// are ignored.
	/// </summary>
	public override void SetPveMarchAnimationTime(long levelId, long marchTime)
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneAfterChapter) {
			if (chapterMapController != null) {
				chapterMapController.SetMarchAnimationTime(levelId, marchTime);
			}
		} else if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign) {
			if (campaignMapController != null) {
				campaignMapController.SetMarchAnimationTime(levelId, marchTime);
			}
		}
	}

	/// <summary>
	/// Unlike SetPveMarchAnimationTime, this also handles the boss-raid scene, which uses the
	/// campaign controller.
	/// </summary>
	public override void CreatePveMarchAnimation(long levelId, long marchTime)
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneAfterChapter) {
			if (chapterMapController != null) {
				chapterMapController.CreateMarchAnimation(levelId, marchTime);
			}
		} else if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneBeforeCampaign ||
		           curScenceLevel == GlobalConst.curScenceLevel_InPveBossRaid) {
			if (campaignMapController != null) {
				campaignMapController.CreateMarchAnimation(levelId, marchTime);
			}
		}
	}

	//check level star changed after attack ,then refresh view
	public override void CheckChapterLevelStarChanged()
	{
		if (curScenceLevel == GlobalConst.curScenceLevel_InPveSceneAfterChapter &&
		    chapterMapController != null) {
			chapterMapController.CheckLevelStarChanged();
		}
	}
	/// <summary>
	/// Refreshes chapter stars first, then lets the campaign controller react, whatever the current
	/// scene.
	/// </summary>
	public override void onPveResultMenuPopUp()
	{
		CheckChapterLevelStarChanged();

		if (campaignMapController)
			campaignMapController.onPveResultMenuPopUp();
	}

	/// <summary>
	/// The unlock step calls below check only that the controller exists, not the current scene;
	/// callers run the numbered steps in order.
	/// </summary>
	public override void UnlockPveLevel_Step2(int levelSlotId)
	{
		if (chapterMapController != null) {
			chapterMapController.UnlockLevel_Step2(levelSlotId);
		}
	}
	
	public override void UnlockPveLevel_Step3(int levelSlotId)
	{
		if (chapterMapController != null) {
			chapterMapController.UnlockLevel_Step3(levelSlotId);
		}
	}

	public override void UnlockPveBoss_Step2()
	{
		if (campaignMapController != null) {
			campaignMapController.UnlockBoss_Step2();
		}
	}

	public override void UnlockPveNextChapter_Step1(int chapterId)
	{
		if (campaignMapController != null) {
			campaignMapController.UnlockChapter_Step1(chapterId);
		}
	}
	
	public override void UnlockPveNextChapter_Step2()
	{
		if (campaignMapController != null) {
			campaignMapController.UnlockChapter_Step2();
		}
	}

	/// <summary>
	/// Forwards the energy-recovery effect to the campaign controller when it exists.
	/// </summary>
	public override void CreateEnergyRecoverAnimation()
	{
		if (campaignMapController != null) {
			campaignMapController.CreateEnergyRecoverAnimation();
		}
	}

	/// <summary>
	/// Forwards the white-screen effect to the campaign controller when it exists.
	/// </summary>
	public override void CreateScreenWhiteAnimation()
	{
		if (campaignMapController != null) {
			campaignMapController.CreateScreenWhiteAnimation();
		}
	}
}
