using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's quests. Their definitions come with the game data (Datas.questlist()):
	//   "q<id>": { "category": <id of the quest that names the category (questCategory.q<id>)>,
	//              "objective": [ type, target, amount ], "reward": [ { "a0".."a4": resources },
	//              units, [ [ itemId, count ], ... ] ], "prereq": <quest id>, "colorLabel": 1 }
	// and the seed says which are claimed (seed["quests"]["q<id>"] == 1). A quest is open once
	// its prerequisite is claimed, and finished when its objective is met.
	public class Quests
	{
		// Objective types.
		public const int OBJ_BUILDING = 1;
		public const int OBJ_RESEARCH = 2;
		public const int OBJ_TROOP = 3;
		public const int OBJ_MARCH = 4;
		public const int OBJ_LEVEL = 999;

		private const int DEFAULT_RECOMMEND_LEVEL = 10;

		public class QuestItem
		{
			public int questId;
			public bool isFinish;
			public int category;
			public int objectiveType;
			public int target;
			public int amount;
		}

		public class DataReward
		{
			public string type;
			public int id;
			public int count;
			public string name;
		}

		private static Quests s_instance;

		private HashObject seed;
		private HashObject questlist;
		private List<QuestItem> openQuests = new List<QuestItem>();
		private int mainRecommendLevel = DEFAULT_RECOMMEND_LEVEL;
		private int marchCount;
		private volatile bool marchPending;

		public QuestItem recommandQuest;
		public Dictionary<string, UnityScript.Lang.Array> nonRecommandQuests = new Dictionary<string, UnityScript.Lang.Array>();

		public static Quests instance()
		{
			if (s_instance == null)
			{
				s_instance = new Quests();
				if (GameMain.instance() != null)
				{
					GameMain.instance().resgisterRestartFunc(new Action(delegate
					{
						s_instance = null;
					}));
				}
			}
			return s_instance;
		}

		public void init(HashObject seed)
		{
			this.seed = seed;
		}

		public void initQuestData()
		{
			questlist = Datas.instance().questlist();
			updateQuestData();
		}

		private HashObject Seed
		{
			get
			{
				return seed != null ? seed : GameMain.instance().getSeed();
			}
		}

		private bool IsClaimed(int questId)
		{
			HashObject s = Seed;
			return s != null && s["quests"] != null && _Global.INT32(s["quests"]["q" + questId]) == 1;
		}

		// Rebuilds the open quests from the definitions and the seed.
		public void updateQuestData()
		{
			openQuests.Clear();
			if (questlist == null)
			{
				questlist = Datas.instance().questlist();
			}
			if (questlist == null)
			{
				return;
			}
			string[] keys = questlist.Keys;
			for (int i = 0; i < keys.Length; i++)
			{
				HashObject def = questlist[keys[i]];
				int id = _Global.INT32(keys[i].Substring(1));
				if (IsClaimed(id))
				{
					continue;
				}
				if (def["prereq"] != null && _Global.INT32(def["prereq"]) != 0 && !IsClaimed(_Global.INT32(def["prereq"])))
				{
					continue;
				}
				QuestItem item = new QuestItem();
				item.questId = id;
				item.category = def["category"] != null ? _Global.INT32(def["category"]) : id;
				HashObject obj = def["objective"];
				if (obj != null)
				{
					item.objectiveType = _Global.INT32(obj["a0"]);
					item.target = _Global.INT32(obj["a1"]);
					item.amount = _Global.INT32(obj["a2"]);
				}
				// Level quests are claimed through the level up menu.
				if (item.objectiveType == OBJ_LEVEL)
				{
					continue;
				}
				openQuests.Add(item);
			}
			openQuests.Sort(delegate(QuestItem a, QuestItem b) { return a.questId.CompareTo(b.questId); });
			checkAll();
			createDisplayInfor();
		}

		private bool IsMet(QuestItem q)
		{
			int cityId = GameMain.instance().getCurCityId();
			switch (q.objectiveType)
			{
				case OBJ_BUILDING:
					return Building.instance().getMaxLevelForType(q.target, cityId) >= Math.Max(1, q.amount);
				case OBJ_RESEARCH:
					return Research.instance().getMaxLevelForType(q.target) >= Math.Max(1, q.amount);
				case OBJ_TROOP:
					return Barracks.instance().getUnitCountForType(q.target, cityId) >= Math.Max(1, q.amount);
				case OBJ_MARCH:
					return System.Threading.Volatile.Read(ref marchCount) >= Math.Max(1, q.amount);
				case OBJ_LEVEL:
					return GameMain.instance().getPlayerLevel() >= q.amount;
			}
			HashObject s = Seed;
			// Other objectives the server judges: it marks them 2 (done, not claimed).
			return s != null && s["quests"] != null && _Global.INT32(s["quests"]["q" + q.questId]) == 2;
		}

		private bool check(int objectiveType, bool all)
		{
			bool changed = false;
			for (int i = 0; i < openQuests.Count; i++)
			{
				QuestItem q = openQuests[i];
				if (q.isFinish || !all && q.objectiveType != objectiveType)
				{
					continue;
				}
				if (IsMet(q))
				{
					q.isFinish = true;
					changed = true;
				}
			}
			return changed;
		}

		private void checkAll()
		{
			check(0, true);
		}

		private void afterCheck(bool changed)
		{
			if (!changed)
			{
				return;
			}
			createDisplayInfor();
			MenuMgr menuMgr = MenuMgr.getInstance();
			if (menuMgr != null && menuMgr.MainChrom != null)
			{
				menuMgr.MainChrom.RefreshCurrentMission();
			}
		}

		public void checkForBuilding()
		{
			afterCheck(check(OBJ_BUILDING, false));
		}

		public void checkForTroop()
		{
			afterCheck(check(OBJ_TROOP, false));
		}

		public void checkForTechnology()
		{
			afterCheck(check(OBJ_RESEARCH, false));
		}

		// Everything else (items used, level, quests the server judges).
		public void checkForElse()
		{
			afterCheck(check(0, true));
		}

		// Runs on a worker thread after a march starts: it only counts the march; the march
		// quests are checked on the game's thread the next time the quests are read.
		public void checkForMarch()
		{
			System.Threading.Interlocked.Increment(ref marchCount);
			marchPending = true;
		}

		private void checkPendingMarch()
		{
			if (marchPending)
			{
				marchPending = false;
				if (check(OBJ_MARCH, false))
				{
					createDisplayInfor();
				}
			}
		}

		// The first open quest is recommended (a finished one first); the others go by category.
		// The quests are checked first (the quest menu opens with what the seed holds now).
		public void createDisplayInfor()
		{
			checkAll();
			recommandQuest = null;
			for (int i = 0; i < openQuests.Count && recommandQuest == null; i++)
			{
				if (openQuests[i].isFinish)
				{
					recommandQuest = openQuests[i];
				}
			}
			if (recommandQuest == null && openQuests.Count > 0)
			{
				recommandQuest = openQuests[0];
			}
			nonRecommandQuests = new Dictionary<string, UnityScript.Lang.Array>();
			for (int i = 0; i < openQuests.Count; i++)
			{
				QuestItem q = openQuests[i];
				if (q == recommandQuest)
				{
					continue;
				}
				string title = Datas.getArString("questCategory.q" + q.category);
				UnityScript.Lang.Array list;
				if (!nonRecommandQuests.TryGetValue(title, out list))
				{
					list = new UnityScript.Lang.Array();
					nonRecommandQuests[title] = list;
				}
				list.Push(q);
			}
		}

		// How many quests are finished and wait for their reward.
		public int GetQuestComp()
		{
			checkPendingMarch();
			int n = 0;
			for (int i = 0; i < openQuests.Count; i++)
			{
				if (openQuests[i].isFinish)
				{
					n++;
				}
			}
			return n;
		}

		public void UpdateMainRecommendLevel(HashObject seed)
		{
			if (seed != null && seed["questRecommendLevel"] != null)
			{
				mainRecommendLevel = _Global.INT32(seed["questRecommendLevel"]);
			}
		}

		public int GetMainRecommendLevel()
		{
			return mainRecommendLevel;
		}

		public bool isColorLabeledQuest(string questId)
		{
			if (questlist == null)
			{
				return false;
			}
			HashObject def = questlist["q" + questId];
			return def != null && _Global.INT32(def["colorLabel"]) == 1;
		}

		public void SetQuestTexture(Label icon, int questId, bool big)
		{
			HashObject def = questlist != null ? questlist["q" + questId] : null;
			int category = def != null && def["category"] != null ? _Global.INT32(def["category"]) : questId;
			icon.useTile = true;
			icon.tile = TextureMgr.instance().IconSpt().GetTile((big ? "quest_big_" : "quest_") + category);
		}

		// The rewards of a quest (DataReward): resources first, then items.
		public UnityScript.Lang.Array rewards(int questId)
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			HashObject def = questlist != null ? questlist["q" + questId] : null;
			if (def == null || def["reward"] == null)
			{
				return list;
			}
			HashObject res = def["reward"]["a0"];
			for (int i = 0; res != null && i <= 4; i++)
			{
				int amount = _Global.INT32(res["a" + i]);
				if (amount > 0)
				{
					DataReward r = new DataReward();
					r.type = "resource";
					r.id = i;
					r.count = amount;
					r.name = Datas.getArString("ResourceName.a" + i);
					list.Push(r);
				}
			}
			HashObject items = def["reward"]["a2"];
			for (int i = 0; items != null && items["a" + i] != null; i++)
			{
				DataReward r = new DataReward();
				r.type = "item";
				r.id = _Global.INT32(items["a" + i]["a0"]);
				r.count = _Global.INT32(items["a" + i]["a1"]);
				r.name = Datas.getArString("itemName.i" + r.id);
				if (r.count > 0)
				{
					list.Push(r);
				}
			}
			return list;
		}

		// Gives the rewards of a claimed quest to the current city and the inventory.
		public void giveRewards(int questId)
		{
			int cityId = GameMain.instance().getCurCityId();
			UnityScript.Lang.Array list = rewards(questId);
			for (int i = 0; i < list.length; i++)
			{
				DataReward r = list[i] as DataReward;
				if (r.type == "resource")
				{
					Resource.instance().addToSeed(r.id, r.count, cityId);
				}
				else if (r.type == "item")
				{
					MyItems.instance().AddItem(r.id, r.count);
				}
			}
			Resource.instance().UpdateRecInfo();
		}

		public void getReward(int questId, object callback)
		{
			claim(questId, false, callback);
		}

		public void getReward(int questId, bool fromRecommend, Action<HashObject> callback)
		{
			claim(questId, fromRecommend, callback);
		}

		// Claims a finished quest at the server (quest.php: city, the city that takes the reward,
		// quest, whether from the main screen's recommended quest); callback (a delegate or an
		// ICallable) gets the answer.
		private void claim(int questId, bool fromRecommend, object callback)
		{
			int cityId = GameMain.instance().getCurCityId();
			UnityNet.reqQuestRewards(new UnityScript.Lang.Array(cityId, cityId, questId, fromRecommend ? 1 : 0), new Action<HashObject>(delegate(HashObject result)
			{
				HashObject s = Seed;
				if (s != null)
				{
					if (s["quests"] == null)
					{
						s["quests"] = new HashObject(new Hashtable());
					}
					s["quests"]["q" + questId] = new HashObject(1);
				}
				giveRewards(questId);
				updateQuestData();
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
				MenuMgr.getInstance().MainChrom.RefreshCurrentMission();
				UnityNet.invoke(callback, new object[] { result });
			}), null);
		}
	}
}
