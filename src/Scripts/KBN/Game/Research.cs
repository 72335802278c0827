/*
 * Tracks research per city and keeps a cached list of TechVO view objects for a fixed set of
 * technology ids. init stores the seed, rebuilds that list and loads each city's queued research
 * from the game seed's "queue_tch" table, which has one "cityN" entry per city. Each city queue
 * holds at most one item. upgrade and instantResearch send a request, and their reply callbacks
 * take resources out of the seed. upgrade's callback then queues the new entry, while
 * instantResearch's callback writes the new level at once. When a queued item is removed, its
 * level is written into seed["tech"] and its TechVO is refreshed, so the methods below that read
 * seed depend on init having run first.
 */
using System;
using System.Collections;
using System.Threading;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Research : BaseQueueMgr
{
	/// <summary>
	/// Queue entry built from a server hash whose fields sit under keys "a0" to "a8". Key "a6" is
	/// not read.
	/// </summary>
	[Serializable]
	public class ResearchQueueElement : QueueItem
	{
		public int progress;

		public override void mergeDataFrom(HashObject src)
		{
			// Joining a string with an int gives "a0", "a1" and so on, so each line below reads
			// one numbered field.
			string key = "a";
			classType = QueueType.Research;
			id = KBN._Global.INT32(src[key + 0]);
			level = KBN._Global.INT32(src[key + 1]);
			startTime = KBN._Global.parseTime(src[key + 2]);
			endTime = KBN._Global.parseTime(src[key + 3]);
			progress = KBN._Global.INT32(src[key + 4]);
			needed = KBN._Global.INT32(src[key + 5]);
			// Remaining time is fixed when the entry is merged. For example, endTime 1000 with
			// unixtime 940 gives 60.
			timeRemaining = endTime - KBN.GameMain.unixtime();
			help_cur = KBN._Global.INT32(src[key + 7]);
			help_max = KBN._Global.INT32(src[key + 8]);
			itemName = KBN.Datas.getArString("techName.t" + id);
		}
	}

	[NonSerialized]
	private static Research singleton;

	private HashObject seed;

	private bool _inited;

	/// <summary>
	/// TechVO objects, one per entry of TECH_IDS, filled by InitResearchList and refreshed in place
	/// by the updateTVO methods.
	/// </summary>
	protected Array cacheTList;

	[NonSerialized]
	public static int TECH_NUM = 15;

	[NonSerialized]
	public static Array TECH_IDS = new Array { 1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

	public Research()
	{
		cacheTList = new Array();
	}

	public static Research instance()
	{
		if (RuntimeServices.EqualityOperator(singleton, null))
		{
			singleton = new Research();
			GameMain.instance().resgisterRestartFunc((Func<object>)delegate
			{
				singleton = null;
				return null;
			});
		}
		return singleton;
	}

	public virtual void init(HashObject sd)
	{
		// Clearing the queues and the cached list first makes init repeatable; without it, a
		// second call would leave the old items in place and InitResearchList would append a
		// second set of TechVOs.
		clearAll();
		cacheTList.Clear();
		seed = sd;
		// Queue data comes from GameMain's seed, not from the sd parameter.
		Hashtable table = GameMain.instance().getSeed()["queue_tch"].Table;
		int cid = 0;
		// While _inited is false, queueItemAdded skips its menu, notification and animation side
		// effects for the entries loaded here.
		_inited = false;
		InitResearchList();
		DictionaryEntry current = default(DictionaryEntry);
		object key = default(object);
		string result = null;
		IEnumerator enumerator2 = default(IEnumerator);
		DictionaryEntry current2 = default(DictionaryEntry);
		IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(table);
		while (enumerator3.MoveNext())
		{
			current = (DictionaryEntry)enumerator3.Current;
			key = current.Key;
			if (!(key is string))
			{
				key = RuntimeServices.Coerce(key, typeof(string));
			}
			result = (string)key;
			UnityRuntimeServices.Update(enumerator3, current);
			// Keys look like "city12"; dropping the first four characters leaves "12", the city
			// id.
			result = result.Substring(4);
			cid = KBN._Global.INT32(result);
			enumerator2 = UnityRuntimeServices.GetEnumerator((current.Value as HashObject).Table);
			UnityRuntimeServices.Update(enumerator3, current);
			while (enumerator2.MoveNext())
			{
				current2 = (DictionaryEntry)enumerator2.Current;
				Research research = this;
				int arg = cid;
				object value = current2.Value;
				if (!(value is HashObject))
				{
					value = RuntimeServices.Coerce(value, typeof(HashObject));
				}
				// Each entry inside a city's table becomes one queue item for that city.
				research.addSeedResearch2Mgr(arg, (HashObject)value);
				UnityRuntimeServices.Update(enumerator2, current2);
			}
		}
		_inited = true;
	}

	public virtual void resetAfterChangeCity()
	{
		// Research times depend on the current city's order and VIP level (see
		// getResearchAloneTime), so every TechVO is recomputed.
		updateAllTVO();
	}

	public virtual void addSeedResearch2Mgr(int cityId, HashObject techArray)
	{
		ResearchQueueElement researchQueueElement = new ResearchQueueElement();
		researchQueueElement.mergeDataFrom(techArray);
		// cityId is set after mergeDataFrom, because merging does not read it.
		researchQueueElement.cityId = cityId;
		add2Queue((QueueItem)researchQueueElement, cityId);
	}

	public override void queueItemAdded(QueueItem qItem, int qId)
	{
		// Runs only for research started after init, such as the reply handled in upgrade.
		if (_inited)
		{
			if (qId == GameMain.instance().getCurCityId())
			{
				MenuMgr.getInstance().onResearch(qItem);
			}
			updateAllTVO();
			MenuMgr.getInstance().sendNotification("research_start", null);
			GameMain.instance().setBuildingAnimationOfCity(11, "Open");
		}
	}

	private bool priv_isHaveActiveQueue(int cityId)
	{
		// Slot 0 is the only slot, since creatQueueClass caps every queue at one item.
		ResearchQueueElement researchQueueElement = (ResearchQueueElement)getItemAtQueue(0, cityId);
		return !RuntimeServices.EqualityOperator(researchQueueElement, null);
	}

	public virtual void checkAnimationState()
	{
		Research research = this;
		int cityId = GameMain.instance().getCurCityId();
		if (research.priv_isHaveActiveQueue(cityId))
		{
			GameMain.instance().setBuildingAnimationOfCity(11, "Open");
		}
		else
		{
			GameMain.instance().setBuildingAnimationOfCity(11, "Close");
		}
	}

	public override void queueItemRemoved(QueueItem qItem, int qId)
	{
		// The finished level is stored as a string; the next line re-reads it through INT32 to
		// refresh that tech's level, time and requirements.
		seed["tech"]["tch" + qItem.id].Value = string.Empty + qItem.level;
		updateTVO(qItem.id);
		Quests.instance().checkForTechnology();
		MenuMgr.getInstance().sendNotification("research_complte", null);
		GameMain.instance().setBuildingAnimationOfCity(11, "Close");
		KBN.FTEMgr.getInstance().checkNextFTE(FTEConstant.Step.SPEED_UP_2_OPEN_LEVELUP);
		SoundMgr.instance().PlayEffect("end_construction", "Audio/");
	}

	public override BaseQueue creatQueueClass(int qId)
	{
		BaseQueue baseQueue = base.creatQueueClass(qId);
		// One research at a time per city, so isQueueFull is true as soon as an item is queued.
		baseQueue.setMaxItemNum(1);
		return baseQueue;
	}

	public virtual void updateSearchWithHelpData(int cid, HashObject robj)
	{
		ResearchQueueElement researchQueueElement = (ResearchQueueElement)getItemAtQueue(0, cid);
		long num = KBN._Global.parseTime(robj["endTime"]);
		// The help update applies only when the queued item is the same tech and the new end time
		// is no later than the current one.
		if (!RuntimeServices.EqualityOperator(researchQueueElement, null) && researchQueueElement.id == KBN._Global.INT32(robj["tid"]) && num <= researchQueueElement.endTime)
		{
			researchQueueElement.startTime = KBN._Global.parseTime(robj["beginTime"]);
			researchQueueElement.endTime = num;
			researchQueueElement.help_cur = KBN._Global.INT32(robj["help_cur"]);
			researchQueueElement.help_max = KBN._Global.INT32(robj["help_max"]);
			// The stored remaining time is recomputed from the new endTime.
			researchQueueElement.calcRemainingTime();
		}
	}

	/// <summary>
	/// Returns false on both paths. When the request is sent, the queue entry appears only later,
	/// in the reply callback.
	/// </summary>
	public virtual bool upgrade(int techTypeId, int techLevel)
	{
		HashObject researchData = Datas.instance().researchData();
		General general = General.instance();
		Resource resourceData = Resource.instance();
		int curCityId = GameMain.instance().getCurCityId();
		// Cost multiplier 2^(level-1). For example, level 3 gives 4, so each base cost a0 to a4 is
		// multiplied by 4 and subtracted.
		float num = Mathf.Pow(2f, techLevel - 1);
		Array array = (Array)Utility.instance().checkreq("t", techTypeId, techLevel);
		if (isQueueFull(curCityId))
		{
			return false;
		}
		UnityNet.reqUpgradeResearch(new Array { curCityId, techLevel, techTypeId }, delegate(HashObject result)
		{
			int num2 = 0;
			// Resource indices 0 through 4 match the cost keys a0 to a4.
			while (num2 <= 4)
			{
				resourceData.addToSeed(num2, (long)((float)KBN._Global
																.INT32(researchData["t" + techTypeId]["c"]["a" + num2]) * num * -1f), curCityId);
				num2++;
			}
			int itemCount = KBN._Global.INT32(researchData["t" + techTypeId]["c"]["a11"]);
			// The count to subtract comes from cost key a11 of this tech.
			MyItems.instance().subtractItem(4123, itemCount);
			Resource.instance().UpdateRecInfo();
			long num3 = KBN._Global.INT32(result["timeNeeded"]);
			long num4 = KBN.GameMain.unixtime();
			// The seed's queue entry is rewritten with the same a0–a8 layout that mergeDataFrom
			// reads. progress starts at 0 and "a5" holds the time needed.
			HashObject hashObject = seed["queue_tch"]["city" + curCityId];
			hashObject["a0"] = new HashObject(new Hash
			{
				{
					"a0",
					techTypeId
				},
				{
					"a1",
					techLevel
				},
				{
					"a2",
					num4
				},
				{
					"a3",
					num4 + num3
				},
				{
					"a4",
					0
				},
				{
					"a5",
					num3
				},
				{
					"a7",
					result["help_cur"]
				},
				{
					"a8",
					result["help_max"]
				}
			});
			if (result["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}
			// Queuing here calls queueItemAdded, which opens the menu and starts the building
			// animation.
			addSeedResearch2Mgr(curCityId, hashObject["a0"]);
			SoundMgr.instance().PlayEffect("start_research", "Audio/");
		}, null);
		return false;
	}

	public virtual string getResearchNameById(int tid)
	{
		return KBN.Datas.getArString("techName.t" + tid);
	}

	public virtual string getReseachLvlById(int tid)
	{
		// Returns the raw seed value as text, whatever form it was stored in.
		return seed["tech"]["tch" + tid].Value + string.Empty;
	}

	public virtual int getInstantResearchGold(int techTypeId, int techLevel)
	{
		// Uses getResearchAloneTime with techLevel as given.
		int time = (int)getResearchAloneTime(techTypeId, techLevel);
		return SpeedUp.instance().getTotalGemCost(time);
	}

	public virtual void instantResearch(int techTypeId, int techLevel)
	{
		instantResearch(techTypeId, techLevel, null, null, 0f);
	}

	public virtual void instantResearch(int techTypeId, int techLevel, ICallable onCallBack, Array requirements, float aditionGems)
	{
		General general = General.instance();
		Resource resourceData = Resource.instance();
		SpeedUp speedUp = SpeedUp.instance();
		int curCityId = GameMain.instance().getCurCityId();
		float num = Mathf.Pow(2f, techLevel - 1);
		HashObject researchData = Datas.instance().researchData();
		// Time for techLevel - 1, because getResearchAloneTime doubles per level. Level n
		// therefore costs the base time times 2^(n-1).
		int time = (int)getResearchAloneTime(techTypeId, techLevel - 1);
		int num3 = 0;
		float num4 = (seed["buyUpgradeRateTech"] != null) ? KBN._Global.FLOAT(seed["buyUpgradeRateTech"].Value) : 0f;
		// Rounds the gem cost times the rate up to a whole number. The rate is scaled to
		// ten-thousandths: cost 150 at rate 0.5 gives (150*5000+9999)/10000 = 75.
		int num5 = (int)(SpeedUp.instance().getTotalGemCost(time) * KBN._Global.INT32(num4 * 10000f) + 9999) / 10000;
		if (seed["buyUpgradeRateTech"] != null)
		{
			// Extra gems are scaled by the same rate and rounded up before they are added.
			num3 = (int)((float)num5 + Mathf.Ceil(aditionGems * KBN._Global.FLOAT(seed["buyUpgradeRateTech"].Value)));
		}
		else
		{
			num3 = (int)((float)speedUp.getTotalGemCost(time) + aditionGems);
		}
		string itemListString = speedUp.getItemListString(time);
		bool flag = false;
		// Nothing is sent when the gem check fails.
		flag = Payment.instance().CheckGems(num3);
		if (!flag)
		{
			return;
		}
		if (flag)
		{
			Array array = (Array)Utility.instance().checkreq("t", techTypeId, techLevel);
			UnityNet.reqInstantResearch(new Array { curCityId, techLevel, techTypeId, num3, itemListString }, delegate(HashObject result)
			{
				int num7 = 0;
				while (num7 <= 4)
				{
					resourceData.addToSeed(num7, (long)((float)KBN._Global
																	.INT32(researchData["t" + techTypeId]["c"]["a" + num7].Value) * num * -1f), curCityId);
					num7++;
				}
				Resource.instance().UpdateRecInfo();
				SoundMgr.instance().PlayEffect("start_research", "Audio/");
				// Gems are treated as ordinary when "isWorldGem" is missing or false.
				bool flag2 = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
				Payment.instance().SubtractGems(num3, flag2);
				// Instant research skips the queue, so the new level is written straight into the
				// seed.
				seed["tech"]["tch" + techTypeId].Value = techLevel;
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
				updateTVO(techTypeId);
				MenuMgr.getInstance().sendNotification("research_complte", null);
				// Passing true to seedUpdateAfterQueue follows the instant completion.
				GameMain.instance().seedUpdateAfterQueue(true);
				if (!RuntimeServices.EqualityOperator(onCallBack, null))
				{
					onCallBack.Call(new object[0]);
				}
				Quests.instance().checkForTechnology();
			}, null);
		}
		else
		{
			MenuMgr.getInstance().PushPaymentMenu();
		}
	}

	/// <summary>
	/// Scans each city in "queue_tch" other than the current one and reports whether its only
	/// queued item is this tech.
	/// </summary>
	public virtual bool otherCityIsResearching(int techId)
	{
		Array objectKeys = (Array)KBN._Global.GetObjectKeys(seed["queue_tch"]);
		bool result = false;
		int num = 0;
		int curCityId = GameMain.instance().getCurCityId();
		int num2 = 0;
		string text = null;
		for (num = 0; num < objectKeys.length; num++)
		{
			object obj = objectKeys[num];
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			text = (string)obj;
			// Same "cityN" key format as in init.
			text = text.Substring(4);
			num2 = KBN._Global.INT32(text);
			if (num2 != curCityId)
			{
				ResearchQueueElement researchQueueElement = (ResearchQueueElement)getItemAtQueue(0, num2);
				if (researchQueueElement != null && researchQueueElement.id == techId)
				{
					return true;
				}
			}
		}
		return result;
	}

	public virtual int getMaxLevelForType(object technologyId)
	{
		// Reads the current researched level for this tech from the seed.
		return KBN._Global.INT32(seed["tech"]["tch" + technologyId]);
	}

	/// <summary>
	/// Bonus is the level times a per-tech rate. For example, tech 8 at level 4 gives 0.2. Ids not
	/// listed, such as 6, get rate 0 and therefore bonus 0.
	/// </summary>
	public virtual float bonusForType(object technologyId)
	{
		float num = 0f;
		float num2 = 0f;
		object obj = technologyId;
		if (RuntimeServices.EqualityOperator(obj, 1))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 2))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 3))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 4))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 5))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 8))
		{
			num = 0.05f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 9))
		{
			num = 0.05f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 10))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 11))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 12))
		{
			num = 0.05f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 13))
		{
			num = 0.05f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 14))
		{
			num = 0.1f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 15))
		{
			num = 0.05f;
		}
		else if (RuntimeServices.EqualityOperator(obj, 16))
		{
			num = 0.1f;
		}
		num2 = (float)getMaxLevelForType(technologyId) * num;
		return num2;
	}

	public virtual int getTechIdByResource(int resourceId)
	{
		// Resource ids 5 to 8 all map to tech 9; any other id is returned unchanged as the tech
		// id.
		switch (resourceId)
		{
			case 5:
			case 6:
			case 7:
			case 8:
				return 9;
			default:
				return resourceId;
		}
	}

	public virtual Array getTechnologyList(int cityId)
	{
		// The same cached list is returned for every cityId.
		return cacheTList;
	}

	protected virtual Array InitResearchList()
	{
		TechVO techVO = null;
		// Every TechVO is tagged with the city that is current when the list is built.
		int curCityId = GameMain.instance().getCurCityId();
		int num2 = 0;
		for (num2 = 0; num2 < TECH_NUM; num2++)
		{
			techVO = new TechVO();
			// TECH_IDS holds boxed values, so each is unboxed to an int.
			techVO.tid = RuntimeServices.UnboxInt32(TECH_IDS[num2]);
			techVO.texturePath = "timg_" + techVO.tid;
			techVO.cityId = curCityId;
			cacheTList.push(techVO);
			techVO.name = KBN.Datas.getArString("techName.t" + techVO.tid);
			techVO.description = KBN.Datas.getArString("techDesc.t" + techVO.tid);
		}
		return cacheTList;
	}

	protected virtual void updateTVO(int tid)
	{
		TechVO techVO = null;
		if (cacheTList == null)
		{
			return;
		}
		for (int i = 0; i < cacheTList.length; i++)
		{
			techVO = (cacheTList[i] as TechVO);
			// Compares against every entry, so duplicate ids would all be refreshed.
			if (techVO.tid == tid)
			{
				updateTVO(techVO, false);
			}
		}
	}

	protected virtual void updateTVO(TechVO tvo, bool updateStaticInfo)
	{
		HashObject hashObject = null;
		HashObject hashObject2 = Datas.instance().getGameData()["techcost"];
		// Level, time and requirements are recomputed from the seed each call. Name and
		// description are reloaded only when updateStaticInfo is true and the tech has a
		// "techcost" entry.
		tvo.level = KBN._Global.INT32(seed["tech"]["tch" + tvo.tid]);
		tvo.need_time = getResearchAloneTime(tvo.tid, tvo.level);
		hashObject = hashObject2["tch" + tvo.tid];
		// Requirements are those for the next level, level + 1 (see getTechnologyRequirements).
		tvo.requirements = instance().getTechnologyRequirements(tvo);
		tvo.req_ok = Utility.areRequimentsAllOk(tvo.requirements);
		if (hashObject != null && updateStaticInfo)
		{
			tvo.name = KBN.Datas.getArString("techName.t" + tvo.tid);
			tvo.description = KBN.Datas.getArString("techDesc.t" + tvo.tid);
		}
	}

	public virtual void updateAllTVO()
	{
		TechVO techVO = null;
		if (cacheTList == null)
		{
			return;
		}
		for (int i = 0; i < cacheTList.length; i++)
		{
			techVO = (cacheTList[i] as TechVO);
			updateTVO(techVO, false);
		}
	}

	public virtual Array getTechnologyRequirements(TechVO tchVO)
	{
		// The level passed is the one after the current level.
		return (Array)Utility.instance().checkreq("t", tchVO.tid, tchVO.level + 1);
	}

	/// <summary>
	/// Time = base cost "a10" × 2^lv ÷ (1 + intelligence bonus + 0.01 × VIP TECH value + research
	/// cut-down). For example, base 100 at lv 2 with total bonuses of 0.25 gives 400 / 1.25 = 320.
	/// </summary>
	public static long getResearchAloneTime(int techId, int lv)
	{
		float num = Mathf.Pow(2f, lv);
		HashObject researchData = Datas.instance().researchData();
		int num2 = 0;
		int num3 = 0;
		if (GameMain.instance().IsVipOpened())
		{
			num3 = GameMain.instance().getCurCityOrder() - 1;
			int vipOrBuffLevel = GameMain.instance().GetVipOrBuffLevel();
			// The VIP bonus applies only when VIP is open and a VIP row exists for the level;
			// otherwise num2 stays 0.
			KBN.DataTable.Vip dataOfIdFromGDS = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Vip>().GetItemById(vipOrBuffLevel);
			if (!RuntimeServices.EqualityOperator(dataOfIdFromGDS, null))
			{
				num2 = dataOfIdFromGDS.TECH;
			}
		}
		long num4 = (long)(KBN._Global.INT64(researchData["t" + techId]["c"]["a10"]) * num * (1f / (1f + General.instance().intelligenceBonus() + 0.01f * (float)num2 + Technology.instance().getCutDownResearchAlchemyTime())));
		// At lv 0, techs 1 and 6 take a fixed 30 and techs 2, 3 and 4 a fixed 10, replacing the
		// formula.
		switch (techId)
		{
			case 6:
				if (lv == 0)
				{
					num4 = 30L;
				}
				break;
			case 1:
				if (lv == 0)
				{
					num4 = 30L;
				}
				break;
			case 2:
				if (lv == 0)
				{
					num4 = 10L;
				}
				break;
			case 3:
				if (lv == 0)
				{
					num4 = 10L;
				}
				break;
			case 4:
				if (lv == 0)
				{
					num4 = 10L;
				}
				break;
		}
		return num4;
	}
}
