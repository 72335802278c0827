using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The campaign (PVE): the player's stamina, chapters, level stars, hidden bosses and the one
	// campaign march. The state comes from the server (pveInfo.php) once the campaign tables are
	// ready, and again whenever the campaign scenes ask for it.
	public class PveController
	{
		public const int PVE_TYPE_NORMAL = 1;
		public const int PVE_TYPE_ELITE = 2;

		private static PveController singleton;

		public int PveType = PVE_TYPE_NORMAL;
		public int nextChapterID;
		public int nextLevelID;
		public int curSelecteLevelID;
		public HidenBossInfo nextBossInfo;
		public bool LevelFlagAnimation;

		private PveTotalData totalData = new PveTotalData();
		private PveMarchData marchData = IdleMarch();
		private Dictionary<int, PveChapterData> chapters = new Dictionary<int, PveChapterData>();
		private Dictionary<int, PveLevelData> levels = new Dictionary<int, PveLevelData>();
		private Dictionary<int, HidenBossInfo> hidenBosses = new Dictionary<int, HidenBossInfo>();
		private Dictionary<int, PveLevelInfo> levelInfos = new Dictionary<int, PveLevelInfo>();
		private PveResultData resultData;
		private long verifyStatusLeftTime;
		private int newHidenBossCount;
		private int seenHidenBossCount;
		private int fteStep;
		private int flagAnimationLevelID;
		private bool gdsReady;
		private bool requesting;
		private bool awaitingResult;
		private bool entering;
		private long lastStaminaTick;

		public static PveController instance()
		{
			if (singleton == null)
			{
				singleton = new PveController();
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
				{
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		public PveTotalData GetPveTotalInfo()
		{
			return totalData;
		}

		// The campaign march; with none out, marchID and levelID are -1 (the maps and menus test that).
		public PveMarchData GetPveMarchInfo()
		{
			return marchData;
		}

		private static PveMarchData IdleMarch()
		{
			PveMarchData idle = new PveMarchData();
			idle.marchID = -1;
			idle.levelID = -1;
			return idle;
		}

		public PveChapterData GetChapterData(int chapterId)
		{
			PveChapterData data;
			chapters.TryGetValue(chapterId, out data);
			return data;
		}

		public Dictionary<int, PveChapterData> GetPveChapterDataList()
		{
			return chapters;
		}

		public int GetSimina()
		{
			return totalData.samina;
		}

		public Dictionary<int, HidenBossInfo> GetHidenBossList()
		{
			return hidenBosses;
		}

		public HidenBossInfo GetHidenBossItemData(int bossChapterId)
		{
			HidenBossInfo info;
			hidenBosses.TryGetValue(bossChapterId, out info);
			return info;
		}

		// The hidden bosses for the bosses menu, soonest to leave first.
		public System.Collections.ArrayList GetHidenBossInfo()
		{
			List<HidenBossInfo> list = new List<HidenBossInfo>(hidenBosses.Values);
			list.Sort(delegate(HidenBossInfo a, HidenBossInfo b) { return a.endTime.CompareTo(b.endTime); });
			return new System.Collections.ArrayList(list);
		}

		public bool IsChapterUnlock(int chapterId)
		{
			PveChapterData data = GetChapterData(chapterId);
			return data != null && data.unlocked;
		}

		public bool IsChapterCompleted(int chapterId)
		{
			PveChapterData data = GetChapterData(chapterId);
			return data != null && data.completed;
		}

		public bool IsLevelUnlock(int levelId)
		{
			PveLevelData data;
			return levels.TryGetValue(levelId, out data) && data.unlocked;
		}

		public int GetLevelStarNumber(int levelId)
		{
			PveLevelData data;
			return levels.TryGetValue(levelId, out data) ? data.highestStar : 0;
		}

		public PveLevelData FindLeveData(int levelId)
		{
			PveLevelData data;
			levels.TryGetValue(levelId, out data);
			return data;
		}

		public PveLevelData GetFlagAnimationLevelData()
		{
			LevelFlagAnimation = false;
			return FindLeveData(flagAnimationLevelID);
		}

		public void OnClickLevel(int levelId)
		{
			curSelecteLevelID = levelId;
			HashObject param = new HashObject(new Hashtable { { "levelID", levelId }, { "isHIdeBossInfo", 0 } });
			MenuMgr.getInstance().PushMenu("BossMenu", param, "transition_BlowUp");
		}

		public void SetPveFteStep(int step)
		{
			fteStep = step;
		}

		public int GetPveFteStep()
		{
			return fteStep;
		}

		public int GetNewHidenBossCount()
		{
			return newHidenBossCount;
		}

		// The player has looked at the hidden bosses: none of them is new any more.
		public void SetNewHidenBossCount()
		{
			seenHidenBossCount = hidenBosses.Count;
			newHidenBossCount = 0;
		}

		public bool GetPveTotalIsNew()
		{
			return totalData.isNew;
		}

		public void SetPveTotalIsNew(bool isNew)
		{
			totalData.isNew = isNew;
		}

		public bool IsAllianceBossMarch()
		{
			return marchData.isAllianceBoss;
		}

		public void OnAllianceBossMarchOver(bool reqInfo)
		{
			if (marchData.isAllianceBoss)
				marchData = IdleMarch();
			if (reqInfo)
				AllianceBossController.instance().ReqAllianceBossInfo();
		}

		public void SetMarchEndTime(long endTime)
		{
			if (marchData.marchID >= 0)
				marchData.marchEndTime = endTime;
		}

		// Stars decide the player's campaign rank: when the totals are new, the stars menu shows it.
		public void CheckLevelUp()
		{
			int stars = 0;
			foreach (KeyValuePair<int, PveChapterData> p in chapters)
				stars += p.Value.curStar;
			if (stars > totalData.totalStar)
			{
				totalData.totalStar = stars;
				totalData.isNew = true;
			}
		}

		public int GetMaxStamina()
		{
			return totalData.maxEnergy;
		}

		// Seconds for one stamina point to come back.
		public int GetRecoverStaminaTime()
		{
			return (int)totalData.recoverInterval;
		}

		// When the last stamina point came back (the next comes GetRecoverStaminaTime() later).
		public long GetRefreshTime()
		{
			return totalData.recoverTime > 0 ? totalData.recoverTime - totalData.recoverInterval : lastStaminaTick;
		}

		// The player level the campaign opens at (seed pveMinLevel).
		public int GetPveMinLevel()
		{
			HashObject seed = GameMain.instance().getSeed();
			return seed == null ? 0 : _Global.INT32(seed["pveMinLevel"]);
		}

		public int GetActiveBossCount()
		{
			int n = 0;
			long now = GameMain.unixtime();
			foreach (KeyValuePair<int, HidenBossInfo> p in hidenBosses)
			{
				if (p.Value.endTime > now || (p.Value.type == (int)HidenBossInfo.BOSS_TYHP.Special_Boss && p.Value.curHP > 0))
					n++;
			}
			return n;
		}

		// The highest level id of chapter (levels are chapterId * 1000000 + n).
		public int GetLastLevelID(int chapterId)
		{
			int last = 0;
			foreach (KeyValuePair<int, PveLevelData> p in levels)
			{
				if (p.Key / 1000000 == chapterId && p.Key > last)
					last = p.Key;
			}
			return last;
		}

		// What the boss menu shows of a level (pveInfo.php "levels"), with the player's best stars and score.
		public PveLevelInfo GetPveLevelInfo(int levelId)
		{
			PveLevelInfo info;
			if (!levelInfos.TryGetValue(levelId, out info))
				return null;
			PveLevelData data = FindLeveData(levelId);
			if (data != null)
			{
				info.star = data.highestStar;
				info.score = data.highestScore;
			}
			return info;
		}

		// The troops the boss of a level fields (PveBoss UINT "unitId*count,..."), factor in percent
		// (the alliance boss layers make their bosses stronger).
		public List<BossTroopInfo> GetBossTroopInfo(int levelId, int factor)
		{
			List<BossTroopInfo> list = new List<BossTroopInfo>();
			DataTable.PveBoss boss = GameMain.GdsManager.GetGds<GDS_PveBoss>().GetItemById(levelId);
			if (boss == null || string.IsNullOrEmpty(boss.UINT))
				return list;
			string[] parts = boss.UINT.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				string[] pair = parts[i].Split('*');
				if (pair.Length < 2)
					continue;
				BossTroopInfo troop = new BossTroopInfo();
				troop.troopID = _Global.INT32(pair[0]);
				troop.troopAmount = _Global.INT64(pair[1]) * factor / 100;
				list.Add(troop);
			}
			return list;
		}

		// Until when (unix time) the server keeps the player's campaign attacks under verification.
		public long VerifyStatusLeftTime
		{
			get { return verifyStatusLeftTime; }
		}

		// The player has the stamina an attack on the level costs.
		public bool CheckStamina(int levelId)
		{
			PveLevelInfo info = GetPveLevelInfo(levelId);
			int cost = info == null ? 0 : info.enery;
			return totalData.samina >= cost;
		}

		// Where the hidden boss of a chapter stands among the hidden bosses (by chapter).
		public HidenBossUiInfo GetHidenBossUiInfo(int chapterId)
		{
			List<int> ids = new List<int>(hidenBosses.Keys);
			ids.Sort();
			HidenBossUiInfo ui = new HidenBossUiInfo();
			ui.unlockHidenBossNum = ids.Count;
			int index = ids.IndexOf(chapterId);
			ui.curHidenBossIndex = index + 1;
			ui.lastChapterID = index > 0 ? ids[index - 1] : chapterId;
			ui.nextChapterID = index >= 0 && index < ids.Count - 1 ? ids[index + 1] : chapterId;
			return ui;
		}

		// A line of a campaign story (game data "PveStory"), or null.
		public object GetStoryInfo(int storyId)
		{
			if (storyId <= 0)
				return null;
			return GameMain.GdsManager.GetGds<GDS_PveStory>().GetItemById(storyId);
		}

		// The first line of the story a level names: the id itself when it is a line, else the
		// story's first line (story * 100 + n).
		public int GetFirstStoryID(int storyId)
		{
			if (storyId <= 0 || GetStoryInfo(storyId) != null)
				return storyId;
			for (int line = storyId * 100; line < storyId * 100 + 100; line++)
			{
				if (GetStoryInfo(line) != null)
					return line;
			}
			return storyId;
		}

		// The outcome of the last campaign battle (pveInfo.php "result", after the march returns).
		public PveResultData GetResultInfo()
		{
			return resultData;
		}

		// Refills stamina: type 2/8 use the (advanced) stamina item, 3/9 buy it with gems (pveRecoverStamina.php).
		public void ReqRecoverStamina(int type)
		{
			WWWForm form = new WWWForm();
			form.AddField("type", type);
			UnityNet.shortRequest("pveRecoverStamina.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (result["stamina"] != null)
					totalData.samina = _Global.INT32(result["stamina"]);
				if (result["leftBuyNum"] != null)
					totalData.leftBuyNum = _Global.INT32(result["leftBuyNum"]);
				if (result["gems"] != null)
					Payment.instance().AddGems(-_Global.INT32(result["gems"]));
				if (result["itemId"] != null)
					MyItems.instance().AddItem(_Global.INT32(result["itemId"]), -1);
				MenuMgr.getInstance().sendNotification("update_pve_dtamina", null);
			}), null);
		}

		// A chapter's last level is won: the elite chapter opens.
		public void PushUnlockEliteChapterMsg(int chapterId)
		{
			MenuMgr.getInstance().PushMessage(string.Format(Datas.getArString("Campaign.UnlockEliteChapter"), chapterId));
		}

		// After a won level: the server says what opened next (the campaign maps show it).
		public void CheckUnlockNext()
		{
			ReqPveInfo();
		}

		public void PveGDSOnReady()
		{
			gdsReady = true;
		}

		public void ReqPveInfo()
		{
			if (requesting)
				return;
			requesting = true;
			WWWForm form = new WWWForm();
			form.AddField("cid", GameMain.instance().getCurCityId());
			UnityNet.shortRequest("pveInfo.php", form, new Action<HashObject>(OnPveInfo), new Action<string, string>(OnPveInfoError));
		}

		private void OnPveInfoError(string msg, string errorCode)
		{
			requesting = false;
			_Global.Log("pveInfo failed: " + msg + " " + errorCode);
		}

		private void OnPveInfo(HashObject result)
		{
			requesting = false;
			if (result == null || !_Global.GetBoolean(result["ok"]))
				return;
			HashObject total = result["total"];
			if (total != null)
			{
				totalData.samina = _Global.INT32(total["stamina"]);
				totalData.maxEnergy = _Global.INT32(total["maxStamina"]);
				totalData.totalStar = _Global.INT32(total["totalStar"]);
				totalData.itemID = _Global.INT32(total["itemId"]);
				totalData.leftBuyNum = _Global.INT32(total["leftBuyNum"]);
				totalData.gem = _Global.INT32(total["gem"]);
				totalData.advancedEnergy = _Global.INT32(total["advancedEnergy"]);
				totalData.advancedItemId = _Global.INT32(total["advancedItemId"]);
				totalData.advancedItemLeftBuyNum = _Global.INT32(total["advancedItemLeftBuyNum"]);
				totalData.advancedItemPrice = _Global.INT32(total["advancedItemPrice"]);
				totalData.recoverTime = _Global.INT64(total["recoverTime"]);
				totalData.recoverInterval = _Global.INT64(total["recoverInterval"]);
			}

			HashObject chapterList = result["chapters"];
			if (chapterList != null && chapterList.Table != null)
			{
				foreach (DictionaryEntry e in chapterList.Table)
				{
					HashObject c = e.Value as HashObject;
					if (c == null)
						continue;
					int id = _Global.INT32(c["chapterId"]);
					PveChapterData old = GetChapterData(id);
					PveChapterData data = new PveChapterData();
					data.chapterID = id;
					data.curStar = _Global.INT32(c["curStar"]);
					data.totalStar = _Global.INT32(c["totalStar"]);
					data.unlocked = _Global.INT32(c["unlocked"]) != 0;
					data.completed = _Global.INT32(c["completed"]) != 0;
					if (old != null && !old.unlocked && data.unlocked)
						nextChapterID = id;
					chapters[id] = data;
				}
			}

			HashObject levelList = result["levels"];
			if (levelList != null && levelList.Table != null)
			{
				foreach (DictionaryEntry e in levelList.Table)
				{
					HashObject l = e.Value as HashObject;
					if (l == null)
						continue;
					int id = _Global.INT32(l["levelId"]);
					PveLevelData old = FindLeveData(id);
					PveLevelData data = new PveLevelData();
					data.levelID = id;
					data.unlocked = _Global.INT32(l["unlocked"]) != 0;
					data.highestStar = _Global.INT32(l["highestStar"]);
					data.highestScore = _Global.INT32(l["highestScore"]);
					data.highestSpeed = _Global.INT32(l["highestSpeed"]);
					data.highestTactics = _Global.INT32(l["highestTactics"]);
					data.highestVitality = _Global.INT32(l["highestVitality"]);
					data.lastScore = _Global.INT32(l["lastScore"]);
					data.lastSpeed = _Global.INT32(l["lastSpeed"]);
					data.lastTactics = _Global.INT32(l["lastTactics"]);
					data.lastVitality = _Global.INT32(l["lastVitality"]);
					if (old != null && !old.unlocked && data.unlocked)
						nextLevelID = id;
					if (old != null && old.highestStar < data.highestStar)
					{
						flagAnimationLevelID = id;
						LevelFlagAnimation = true;
					}
					levels[id] = data;
					levelInfos[id] = readLevelInfo(id, l);
				}
			}

			HashObject bossList = result["hiddenBosses"];
			if (bossList != null && bossList.Table != null)
			{
				Dictionary<int, HidenBossInfo> oldBosses = new Dictionary<int, HidenBossInfo>(hidenBosses);
				hidenBosses.Clear();
				foreach (DictionaryEntry e in bossList.Table)
				{
					HashObject b = e.Value as HashObject;
					if (b == null)
						continue;
					HidenBossInfo info = new HidenBossInfo();
					info.chapterID = _Global.INT32(b["chapterId"]);
					info.slotID = _Global.INT32(b["slotId"]);
					info.type = _Global.INT32(b["type"]);
					info.curLevelID = _Global.INT32(b["curLevelId"]);
					info.lastLevelID = _Global.INT32(b["lastLevelId"]);
					info.needStars = _Global.INT32(b["needStars"]);
					info.endTime = _Global.INT64(b["endTime"]);
					info.curHP = _Global.INT64(b["curHP"]);
					info.totalHP = _Global.INT64(b["totalHP"]);
					info.bossName = _Global.GetString(b["bossName"]);
					info.bossIcon = _Global.GetString(b["bossIcon"]);
					info.bigBossIcon = _Global.GetString(b["bigBossIcon"]);
					info.chapterIcon = _Global.GetString(b["chapterIcon"]);
					hidenBosses[info.chapterID] = info;
				}
				newHidenBossCount = hidenBosses.Count > seenHidenBossCount ? hidenBosses.Count - seenHidenBossCount : 0;
				updateMapBosses(oldBosses);
			}

			readMarch(result["march"]);
			if (result["verifyEndTime"] != null)
				verifyStatusLeftTime = _Global.INT64(result["verifyEndTime"]);
			HashObject res = result["result"];
			if (res != null && _Global.INT32(res["levelId"]) != 0)
			{
				PveResultData r = new PveResultData();
				r.levelID = _Global.INT32(res["levelId"]);
				r.type = _Global.INT32(res["type"]);
				r.score = _Global.INT32(res["score"]);
				r.star = _Global.INT32(res["star"]);
				r.isFirstWin = _Global.INT32(res["firstWin"]) != 0;
				r.isNewrecord = _Global.INT32(res["newRecord"]) != 0;
				r.unlockHeroID = _Global.INT32(res["unlockHeroId"]);
				r.gold = _Global.INT64(res["gold"]);
				r.food = _Global.INT64(res["food"]);
				r.wood = _Global.INT64(res["wood"]);
				r.stone = _Global.INT64(res["stone"]);
				r.ore = _Global.INT64(res["ore"]);
				object[] items = _Global.GetObjectValues(res["items"]);
				for (int i = 0; i < items.Length; i++)
					r.itemList.Add(_Global.INT32(items[i]));
				resultData = r;
			}
			lastStaminaTick = GameMain.unixtime();
			if (awaitingResult && res != null && _Global.INT32(res["levelId"]) != 0)
			{
				awaitingResult = false;
				addRewards(resultData);
				MenuMgr.getInstance().PushMenu("PveResultMenu", null, "trans_down");
				return;
			}
			EnterCampaign();
		}

		// The campaign march (pveInfo.php and pveMarch.php "march"); marchId 0 is none out.
		private void readMarch(HashObject march)
		{
			if (march != null && _Global.INT32(march["marchId"]) == 0)
				marchData = IdleMarch();
			else if (march != null)
			{
				PveMarchData m = new PveMarchData();
				m.marchID = _Global.INT32(march["marchId"]);
				m.cityID = _Global.INT32(march["cityId"]);
				m.knightId = _Global.INT32(march["knightId"]);
				m.levelID = _Global.INT32(march["levelId"]);
				m.marchTime = _Global.INT64(march["marchTime"]);
				m.marchEndTime = _Global.INT64(march["marchEndTime"]);
				m.isAllianceBoss = _Global.INT32(march["isAllianceBoss"]) != 0;
				HashObject units = march["units"];
				if (units != null && units.Table != null)
				{
					for (int i = 0; i < units.Table.Count; i++)
						m.units.Add(_Global.INT32(units[_Global.ap + i]));
				}
				marchData = m;
			}
		}

		// The campaign march leaves for the selected level (pveMarch.php: the form of MarchMenu with
		// levelId): it goes into the seed and the march list, the map shows it going; when it
		// arrives pveInfo.php brings the battle's result.
		// (the alliance boss's march, type 12, the same way through allianceBoss.php act march).
		public void ReqPveMarch(string url, WWWForm form, Action<bool> done)
		{
			form.AddField("levelId", curSelecteLevelID);
			UnityNet.shortRequest(url, form, new Action<HashObject>(delegate(HashObject result)
			{
				readMarch(result["march"]);
				totalData.samina = _Global.INT32(result["stamina"]);
				GameMain.instance().AddPveMarchToSeed();
				March.instance().addPveQueueItem();
				GameMain.instance().CreatePveMarchAnimation(marchData.levelID, marchData.marchEndTime - marchData.marchTime);
				MenuMgr.getInstance().sendNotification("pve_update_march_data", "updateAttackBtn");
				done(true);
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, msg));
				done(false);
			}));
		}

		// Asked from outside the campaign (GotoCampaignScene, once the tables are loaded): the
		// campaign map's level loads and the campaign's chrome comes over the main chrome.
		private void EnterCampaign()
		{
			int lev = GameMain.instance().curSceneLev();
			if (lev == SceneLev.PveCampaign || lev == SceneLev.PveChapter || lev == SceneLev.AllianceBoss)
				return;
			entering = true;
			GameMain.instance().loadLevel(SceneLev.PveCampaign);
			if (MenuMgr.getInstance().getMenu("PveMainChromMenu") == null)
				MenuMgr.getInstance().PushMenu("PveMainChromMenu", null, "trans_immediate");
		}

		// A won battle's rewards, which the server has given the city: its resources and items.
		private static void addRewards(PveResultData r)
		{
			if (r.star <= 0)
				return;
			int cityId = GameMain.instance().getCurCityId();
			long[] amounts = new long[] { r.gold, r.food, r.wood, r.stone, r.ore };
			for (int i = 0; i < amounts.Length; i++)
			{
				if (amounts[i] > 0)
					Resource.instance().addToSeed(i, amounts[i], cityId);
			}
			Resource.instance().UpdateRecInfo();
			for (int i = 0; i < r.itemList.Count; i++)
				MyItems.instance().AddItem(r.itemList[i]);
		}

		// A hidden boss the battle has hurt or beaten: the campaign map, when it is up, takes the new
		// health (a beaten boss leaves it) and places its bosses again with it.
		private void updateMapBosses(Dictionary<int, HidenBossInfo> oldBosses)
		{
			bool changed = false;
			foreach (KeyValuePair<int, HidenBossInfo> p in hidenBosses)
			{
				HidenBossInfo old;
				if (!oldBosses.TryGetValue(p.Key, out old) || old.curHP == p.Value.curHP)
					continue;
				changed = true;
				if (p.Value.curHP > 0)
					GameMain.instance().SetCampaignBossHp(p.Value.curLevelID, p.Value.chapterID, p.Value.curHP, p.Value.totalHP);
			}
			if (changed && GameMain.instance().curSceneLev() == SceneLev.PveCampaign && GameMain.instance().getCampaignMapController() != null)
				GameMain.instance().getCampaignMapController().InitAllBoss();
		}

		// A level entry of pveInfo.php: {levelId, type, bossName, desc, bossIcon, bossBackImg, bossLevel,
		// energy, curAttackTimes, maxAttackTimes, startStoryId, successStoryId, failStoryId,
		// gold, food, wood, stone, ore, items: [itemId, ...]}
		private static PveLevelInfo readLevelInfo(int id, HashObject l)
		{
			PveLevelInfo info = new PveLevelInfo();
			info.levelID = id;
			info.type = _Global.INT32(l["type"]);
			info.bossName = _Global.GetString(l["bossName"]);
			info.desc = _Global.GetString(l["desc"]);
			info.bossIcon = _Global.GetString(l["bossIcon"]);
			info.bossBackImg = _Global.GetString(l["bossBackImg"]);
			info.bossLevel = _Global.INT32(l["bossLevel"]);
			info.enery = _Global.INT32(l["energy"]);
			info.star = _Global.INT32(l["highestStar"]);
			info.score = _Global.INT32(l["highestScore"]);
			info.curAttackTimes = _Global.INT32(l["curAttackTimes"]);
			info.maxAttackTimes = _Global.INT32(l["maxAttackTimes"]);
			info.startStoryID = _Global.INT32(l["startStoryId"]);
			info.successStoryID = _Global.INT32(l["successStoryId"]);
			info.failStoryID = _Global.INT32(l["failStoryId"]);
			info.gold = _Global.INT64(l["gold"]);
			info.food = _Global.INT64(l["food"]);
			info.wood = _Global.INT64(l["wood"]);
			info.stone = _Global.INT64(l["stone"]);
			info.ore = _Global.INT64(l["ore"]);
			object[] items = _Global.GetObjectValues(l["items"]);
			for (int i = 0; i < items.Length; i++)
				info.itemIDList.Add(_Global.INT32(items[i]));
			return info;
		}

		// Runs every frame: stamina comes back one point each recover interval.
		public void Update()
		{
			// GameMain.GotoCampaignScene shows the campaign's loading screen (from the chrome's
			// Campaign, the event board's row): its tables load, then pveInfo.php enters the campaign
			// (GameMain.Update); once per loading screen.
			Camera loading = GameMain.singleton.campaignLoadingCam;
			if (loading == null || !loading.gameObject.activeSelf)
			{
				entering = false;
			}
			else if (!entering && !requesting && !GameMain.singleton.m_bCanEnterCampaignScene)
			{
				entering = true;
				GameMain.instance().CheckPveGds();
			}
			if (marchData.marchID > 0 && !marchData.isAllianceBoss && !requesting && GameMain.unixtime() >= marchData.marchEndTime)
			{
				awaitingResult = true;
				marchData = IdleMarch();
				ReqPveInfo();
			}
			if (totalData.recoverInterval <= 0)
				return;
			long now = GameMain.unixtime();
			if (totalData.samina >= totalData.maxEnergy)
			{
				totalData.recoverTime = now + totalData.recoverInterval;
				return;
			}
			if (totalData.recoverTime > 0 && now >= totalData.recoverTime)
			{
				totalData.samina++;
				totalData.recoverTime += totalData.recoverInterval;
			}
			lastStaminaTick = now;
		}
	}
}
