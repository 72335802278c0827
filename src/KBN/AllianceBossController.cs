using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The alliance boss event (seed "pveAllianceBoss", allianceBoss.php): its times, the boss
	// layer and level the alliance has reached, the boss's health and the player's attacks left.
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

		private EVENT_TIME_STATE eventState = EVENT_TIME_STATE.NotOpen;
		private bool requesting;

		public static AllianceBossController instance()
		{
			if (singleton == null)
			{
				singleton = new AllianceBossController();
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

		public bool isAllianceBossDie
		{
			get { return isBossDie; }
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

		// The alliance stands at the last level of the last layer.
		public bool IsLast()
		{
			return curLayer >= layerCount && curLevelIndex >= levelCount - 1;
		}

		// When the event starts and ends, for the menus that show it.
		public Hashtable GetShowTime()
		{
			Hashtable h = new Hashtable();
			h["startTime"] = eventStartTime;
			h["endTime"] = eventEndTime;
			h["rewardEndTime"] = rewardEndTime;
			h["state"] = (int)eventState;
			return h;
		}

		public void UpdateSeed(HashObject data)
		{
			if (data == null)
			{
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
			isBossDie = curBossHp <= 0 && totalBossHp > 0;
			isHaveReward = _Global.INT32(data["haveReward"]) != 0;
			isFail = _Global.INT32(data["fail"]) != 0;
			attackerName = _Global.GetString(data["attackerName"]);
			buff = _Global.INT32(data["buff"]);
			increbuff = _Global.INT32(data["increbuff"]);
		}

		private void updateState()
		{
			long now = GameMain.unixtime();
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
				return;
			requesting = true;
			WWWForm form = new WWWForm();
			form.AddField("act", "info");
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(OnBossInfo), new Action<string, string>(OnBossError));
		}

		private void OnBossInfo(HashObject result)
		{
			requesting = false;
			if (result == null || !_Global.GetBoolean(result["ok"]))
				return;
			HashObject data = result["data"] != null ? result["data"] : result;
			if (data["startTime"] != null)
			{
				eventStartTime = _Global.INT64(data["startTime"]);
				eventEndTime = _Global.INT64(data["endTime"]);
				rewardEndTime = _Global.INT64(data["rewardEndTime"]);
			}
			readBoss(data);
			updateState();
			MenuMgr.getInstance().PushMenu("AllianceBossMenu", null, "trans_zoomComp");
		}

		private void OnBossError(string msg, string errorCode)
		{
			requesting = false;
			_Global.Log("allianceBoss info failed: " + msg + " " + errorCode);
		}

		// The chancellor starts the boss again from the first layer (allianceBoss.php act reset).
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
				MenuMgr.getInstance().sendNotification("alliance_boss_reset", null);
			}), new Action<string, string>(OnBossError));
		}

		public void Update()
		{
			updateState();
		}
	}
}
