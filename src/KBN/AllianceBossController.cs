using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The alliance boss event (seed "pveAllianceBoss", allianceBoss.php): its times, the boss
	// layer and level the alliance has reached, the boss's health and the player's attacks left,
	// the layers opened so far (their boss levels and what the officers left to say at each).
	// While the alliance boss scene is open the state is asked again now and then (the stand-in
	// for the server's pushes to the players who watch it).
	public class AllianceBossController
	{
		public enum EVENT_TIME_STATE
		{
			NotOpen,
			BeforeStart,
			StartToEnd,
			EndToReward,
			OVER
		}

		private static AllianceBossController singleton;

		public long eventStartTime;
		public long eventEndTime;
		public long rewardEndTime;
		public long disappearTime;
		public int curLayer;
		public int curLevelIndex;
		public int curLevel;
		public long curBossHp;
		public long totalBossHp;
		public long curDamage;
		public int joinPlayerNum;
		public int leftAttackNum;
		public int layerCount;
		public int levelCount;
		public bool isBossDie;
		public bool isHaveReward;
		public bool isFail;
		public string attackerName = string.Empty;
		public int buff;
		public int increbuff;

		// A boss was killed: the next reward shown adds its item to the player's items once.
		public static bool isAllianceBossDie;

		// The layers the alliance has opened, first layer first.
		public List<AllianceBossLayerInfo> layerList = new List<AllianceBossLayerInfo>();
		// The items the last won battle gave (item id -> count).
		public Hashtable rewardItem;

		private Hashtable preLevelInfo;
		private EVENT_TIME_STATE eventState = EVENT_TIME_STATE.NotOpen;
		private bool requesting;
		// The request pending is a refresh of the open scene: its answer opens no scene.
		private bool refreshing;
		private bool watching;
		// The player's march against the boss has arrived: the next answer brings its battle.
		private bool awaitingBattle;
		// The event of the seed the game started with is read (updateSeed.php brings it again).
		private bool seedRead;
		private long lastRefresh;
		// When the battle not fought yet is asked again (real time: the game's clock moves to the
		// server's on each seed update).
		private float battleAskTime;

		// Seconds between two refreshes while the scene is open.
		private const int REFRESH_INTERVAL = 30;

		public static AllianceBossController instance()
		{
			if (singleton == null)
			{
				singleton = new AllianceBossController();
				// A restart of the game drops the instance, so the next game starts with a fresh
				// event state.
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
				{
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		public EVENT_TIME_STATE EventState
		{
			get { return eventState; }
		}

		public bool IsInProgress()
		{
			return eventState == EVENT_TIME_STATE.StartToEnd;
		}

		public bool IsOver()
		{
			return eventState == EVENT_TIME_STATE.OVER || eventState == EVENT_TIME_STATE.EndToReward;
		}

		public bool IsFail()
		{
			return isFail;
		}

		// The alliance stands at the last level of the last layer (both counted from 0).
		public bool IsLast()
		{
			// For example, with layerCount 5 and levelCount 3, the last boss is layer 4, index 2.
			return curLayer >= layerCount - 1 && curLevelIndex >= levelCount - 1;
		}

		// The countdown the menus show: type 1 "starts in" time, 2 "ends in" time, 3 ended, 0 no event.
		public Hashtable GetShowTime()
		{
			Hashtable h = new Hashtable();
			long now = GameMain.unixtime();
			int type = 0;
			long time = 0;
			if (eventState == EVENT_TIME_STATE.BeforeStart)
			{
				type = 1;
				time = eventStartTime - now;
			}
			else if (eventState == EVENT_TIME_STATE.StartToEnd)
			{
				type = 2;
				time = eventEndTime - now;
			}
			else if (eventState == EVENT_TIME_STATE.EndToReward || eventState == EVENT_TIME_STATE.OVER)
			{
				type = 3;
			}
			h["type"] = type;
			// The time is clamped to 0, so a countdown that has passed between two state updates
			// never shows a negative value.
			h["time"] = time > 0 ? time : 0;
			return h;
		}

		// The layer (0-based) of the opened layers, or null.
		public AllianceBossLayerInfo GetLayerData(int layer)
		{
			for (int i = 0; i < layerList.Count; i++)
			{
				if (layerList[i].layer == layer)
					return layerList[i];
			}
			return null;
		}

		// The boss the player fought last: {layerID, levelID, leveIndex, factor}, or null.
		public Hashtable GetPreLevelInfo()
		{
			return preLevelInfo;
		}

		public void UpdateSeed(HashObject data)
		{
			if (data == null)
			{
				// With all times at 0, updateState reports NotOpen.
				eventStartTime = eventEndTime = rewardEndTime = 0;
				updateState();
				return;
			}
			eventStartTime = _Global.INT64(data["startTime"]);
			eventEndTime = _Global.INT64(data["endTime"]);
			rewardEndTime = _Global.INT64(data["rewardEndTime"]);
			if (data["layer"] != null)
				readBoss(data);
			updateState();
		}

		private void readBoss(HashObject data)
		{
			curLayer = _Global.INT32(data["layer"]);
			curLevelIndex = _Global.INT32(data["levelIndex"]);
			curLevel = _Global.INT32(data["level"]);
			layerCount = _Global.INT32(data["layerCount"]);
			levelCount = _Global.INT32(data["levelCount"]);
			curBossHp = _Global.INT64(data["curHp"]);
			totalBossHp = _Global.INT64(data["totalHp"]);
			curDamage = _Global.INT64(data["damage"]);
			joinPlayerNum = _Global.INT32(data["joinNum"]);
			leftAttackNum = _Global.INT32(data["leftAttackNum"]);
			disappearTime = _Global.INT64(data["disappearTime"]);
			// A boss counts as killed only with a known total. When both values are missing (0),
			// it is not taken as a kill.
			isBossDie = curBossHp <= 0 && totalBossHp > 0;
			isHaveReward = _Global.INT32(data["haveReward"]) != 0;
			isFail = _Global.INT32(data["fail"]) != 0;
			attackerName = _Global.GetString(data["attackerName"]);
			buff = _Global.INT32(data["buff"]);
			increbuff = _Global.INT32(data["increbuff"]);
			if (data["layers"] != null)
				readLayers(data["layers"]);
			// preLevelInfo and rewardItem keep the values of earlier answers when an answer lacks
			// them.
			HashObject pre = data["preLevel"];
			if (pre != null)
			{
				preLevelInfo = new Hashtable();
				preLevelInfo["layerID"] = _Global.INT32(pre["layer"]);
				preLevelInfo["levelID"] = _Global.INT32(pre["levelId"]);
				preLevelInfo["leveIndex"] = _Global.INT32(pre["levelIndex"]);
				preLevelInfo["factor"] = _Global.INT32(pre["factor"]);
			}
			HashObject reward = data["rewardItem"];
			if (reward != null)
			{
				rewardItem = new Hashtable();
				object[] keys = _Global.GetObjectKeys(reward);
				for (int i = 0; i < keys.Length; i++)
				{
					string key = keys[i].ToString();
					rewardItem[key] = _Global.INT32(reward[key]);
				}
			}
		}

		// layers: [{layer, factor, levels: [levelId, ...], leaveMsg: [..], avatar: [..]}, ...]
		private void readLayers(HashObject layers)
		{
			layerList.Clear();
			object[] values = _Global.GetObjectValues(layers);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject l = values[i] as HashObject;
				if (l == null)
					continue;
				AllianceBossLayerInfo info = new AllianceBossLayerInfo();
				info.layer = _Global.INT32(l["layer"]);
				// A layer without a factor gets 100.
				info.factor = l["factor"] != null ? _Global.INT32(l["factor"]) : 100;
				object[] levels = _Global.GetObjectValues(l["levels"]);
				for (int j = 0; j < levels.Length; j++)
					info.levelList.Add(_Global.INT32(levels[j]));
				object[] msgs = _Global.GetObjectValues(l["leaveMsg"]);
				for (int j = 0; j < msgs.Length; j++)
					info.leaveMsg.Add(_Global.GetString(msgs[j]));
				object[] avatars = _Global.GetObjectValues(l["avatar"]);
				for (int j = 0; j < avatars.Length; j++)
					info.avatar.Add(_Global.GetString(avatars[j]));
				layerList.Add(info);
			}
			// The layers are sorted by number, whatever order the server sends them in.
			layerList.Sort(delegate(AllianceBossLayerInfo a, AllianceBossLayerInfo b) { return a.layer.CompareTo(b.layer); });
		}

		private void updateState()
		{
			long now = GameMain.unixtime();
			// An end time of 0 means no event, whatever the other times say. The remaining checks
			// rely on start, end and reward end being in that order.
			if (eventEndTime == 0)
				eventState = EVENT_TIME_STATE.NotOpen;
			else if (now < eventStartTime)
				eventState = EVENT_TIME_STATE.BeforeStart;
			else if (now < eventEndTime)
				eventState = EVENT_TIME_STATE.StartToEnd;
			else if (now < rewardEndTime)
				eventState = EVENT_TIME_STATE.EndToReward;
			else
				eventState = EVENT_TIME_STATE.OVER;
		}

		// Asks the server where the alliance stands against the boss, then opens the boss menu.
		public void ReqAllianceBossInfo()
		{
			if (requesting)
			{
				// A call made while a request is pending is dropped. Clearing refreshing lets the
				// pending answer open the scene, as this call wanted.
				refreshing = false;
				return;
			}
			requesting = true;
			WWWForm form = new WWWForm();
			form.AddField("act", "info");
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(OnBossInfo), new Action<string, string>(OnBossError));
		}

		private void OnBossInfo(HashObject result)
		{
			requesting = false;
			// The flags are read and cleared before anything else, so a rejected answer also frees
			// the next request.
			bool refresh = refreshing;
			refreshing = false;
			if (result == null || !_Global.GetBoolean(result["ok"]))
				return;
			HashObject data = result["data"] != null ? result["data"] : result;
			bool battle = awaitingBattle && data["battle"] != null;
			if (battle)
			{
				awaitingBattle = false;
				// The reward is cleared before readBoss. A battle whose answer has no rewardItem
				// then leaves it null, and no kill is reported.
				rewardItem = null;
			}
			if (data["startTime"] != null)
			{
				eventStartTime = _Global.INT64(data["startTime"]);
				eventEndTime = _Global.INT64(data["endTime"]);
				rewardEndTime = _Global.INT64(data["rewardEndTime"]);
			}
			readBoss(data);
			updateState();
			lastRefresh = GameMain.unixtime();
			// the battle is not fought yet on the server's clock: asked again in two seconds
			if (awaitingBattle && !battle)
				battleAskTime = Time.realtimeSinceStartup + 2;
			// With the scene already open, the menus are only updated, and the scene is not loaded
			// again.
			if (GameMain.instance().curSceneLev() == UIMgr.ALLIANCE_BOSS)
			{
				MenuMgr.getInstance().sendNotification("alliance_boss_info_updated", null);
				ComposedMenu list = MenuMgr.getInstance().getMenu("AllianceBossListMenu") as ComposedMenu;
				if (list != null)
					list.UpdateMenu(false);
				if (battle)
				{
					// the battle's outcome (the server's push to the attacker): the result menu; a
					// boss killed gives its items once
					isAllianceBossDie = rewardItem != null && rewardItem.Count > 0;
					MenuMgr.getInstance().PushMenu("PveResultMenu", "alliance_boss", "trans_down");
				}
				return;
			}
			// A refresh whose answer arrives after the scene was left does not load the scene.
			if (refresh)
				return;
			watching = true;
			GameMain.instance().loadLevel(UIMgr.ALLIANCE_BOSS);
		}

		private void OnBossError(string msg, string errorCode)
		{
			// Both flags are cleared so that the next request can be sent.
			requesting = false;
			refreshing = false;
			_Global.Log("allianceBoss info failed: " + msg + " " + errorCode);
		}

		// A failed level is fought again for a Dungeon Retry Scroll (allianceBoss.php act reset).
		public void ReqAllianceBossReset()
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "reset");
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject data = result["data"] != null ? result["data"] : result;
				if (data["layer"] != null)
					readBoss(data);
				updateState();
				MyItems.singleton.subtractItem(999);
				MenuMgr.getInstance().sendNotification("allinace_boss_reset", "first");
			}), new Action<string, string>(OnBossError));
		}

		// The player has left the alliance boss scene: no more refreshes.
		public void SendSocketUnRegister()
		{
			watching = false;
		}

		// The boss the alliance faces now, with its troops (the boss menu's troop tab).
		public void ReqAllianceBossTroopInfo()
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "info");
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject data = result["data"] != null ? result["data"] : result;
				readBoss(data);
				updateState();
				AllianceBossLayerInfo layer = GetLayerData(curLayer);
				Hashtable param = new Hashtable();
				param["levelID"] = curLevel;
				param["isHIdeBossInfo"] = 0;
				param["isAllianceBoss"] = 1;
				// For a layer not yet opened, the factor is 100.
				param["factor"] = layer == null ? 100 : layer.factor;
				// An attack is offered only while the event runs, the level has not failed, and
				// attacks are left.
				param["canAttack"] = IsInProgress() && !IsFail() && leftAttackNum > 0 ? 1 : 0;
				param["curHp"] = curBossHp;
				MenuMgr.getInstance().PushMenu("BossMenu", new HashObject(param), "trans_zoomComp");
			}), new Action<string, string>(OnBossError));
		}

		// The rewards of the event by place: alliance places and player places.
		public void ReqAllianceBossReward()
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "reward");
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				Hashtable param = new Hashtable();
				param["alliance"] = readRewardBands(result["alliance"], true);
				param["player"] = readRewardBands(result["player"], false);
				MenuMgr.getInstance().PushMenu("AllianceBossRewardMenu", param, "trans_zoomComp");
			}), new Action<string, string>(OnBossError));
		}

		// [{fromRank, toRank, items: {itemId: count}}, ...] -> index -> the row AllianceBossRewardItem
		// reads: {nIndex (1 first), min, max (the places), bonus (the items), isAlliance}
		private static Dictionary<int, Hashtable> readRewardBands(HashObject bands, bool isAlliance)
		{
			Dictionary<int, Hashtable> dict = new Dictionary<int, Hashtable>();
			object[] values = _Global.GetObjectValues(bands);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject b = values[i] as HashObject;
				if (b == null)
					continue;
				Hashtable band = new Hashtable();
				// nIndex counts from 1 while the key counts from 0. An entry that is not a hash
				// leaves a gap in both.
				band["nIndex"] = i + 1;
				band["min"] = _Global.INT32(b["fromRank"]);
				band["max"] = _Global.INT32(b["toRank"]);
				band["bonus"] = b["items"];
				band["isAlliance"] = isAlliance;
				dict[i] = band;
			}
			return dict;
		}

		// An officer leaves a message at a boss (level of layer, layer 1-based) for the alliance.
		public void ReqAllianceBossMsg(string msg, int level, int layer)
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "msg");
			form.AddField("msg", msg);
			form.AddField("level", level);
			form.AddField("layer", layer);
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The layer is 1-based here but 0-based in layerList.
				AllianceBossLayerInfo info = GetLayerData(layer - 1);
				if (info != null)
				{
					int index = info.levelList.IndexOf(level);
					// leaveMsg is padded with empty strings up to the level's index. A level not
					// in the layer changes nothing.
					while (index >= 0 && info.leaveMsg.Count <= index)
						info.leaveMsg.Add(string.Empty);
					if (index >= 0)
						info.leaveMsg[index] = msg;
				}
			}), new Action<string, string>(OnBossError));
		}

		public void Update()
		{
			HashObject seed = GameMain.instance().getSeed();
			// The event of the starting seed is read once, the first time a seed exists.
			if (!seedRead && seed != null)
			{
				seedRead = true;
				UpdateSeed(seed["pveAllianceBoss"]);
			}
			// The state is recomputed every call, because it moves with the clock, not only with
			// answers.
			updateState();
			PveMarchData march = PveController.instance().GetPveMarchInfo();
			if (watching && !requesting && march.isAllianceBoss && march.marchID > 0 && GameMain.unixtime() >= march.marchEndTime)
			{
				// The march has arrived. refreshing is set so the answer that follows opens no
				// scene, and no request is sent from this call.
				awaitingBattle = true;
				PveController.instance().OnAllianceBossMarchOver(true);
				refreshing = true;
				return;
			}
			// A refresh runs every 30 seconds of game time, or sooner while a battle is awaited
			// and its retry time has come.
			if (watching && !requesting && GameMain.instance().curSceneLev() == UIMgr.ALLIANCE_BOSS && (GameMain.unixtime() - lastRefresh >= REFRESH_INTERVAL || awaitingBattle && Time.realtimeSinceStartup >= battleAskTime))
			{
				ReqAllianceBossInfo();
				refreshing = true;
			}
		}
	}
}
