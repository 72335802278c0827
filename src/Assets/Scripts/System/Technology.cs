/*
 * Keeps the client-side state of the research system: it turns the seed's technology levels into
 * TechnologyInfo records, tracks running research as TechnologyQueueElement entries, and answers
 * bonus queries by reading effect values of lit skills from the GDS_Technology table. init stores
 * the seed, rebuilds technologyList, then replays queue_technology into the queue.
 * addTechnologyQueue and removeTechnologyQueue keep the queue, the seed's tech levels, the list
 * and the building animation in step, while updateQueue ages entries and retires finished ones.
 * Upgrades and instant upgrades go through UnityNet requests whose callbacks deduct costs and
 * refresh this state. A pair of flags drives a delayed introduction dialog that Update pushes once
 * the main menu is showing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Technology : KBN.Technology
{
	/// <summary>
	/// Seed handed to init; its technology table is the source of every skill level, and its
	/// buildings table is read for the pos37 entry of each city.
	/// </summary>
	private HashObject seed;
	/// <summary>
	/// Rebuilt from scratch by InitTechnologyList, so references to TechnologyInfo objects taken
	/// before a rebuild no longer reflect later changes.
	/// </summary>
	public List<TechnologyInfo> technologyList = new List<TechnologyInfo> ();
	/// <summary>
	/// Running research, filled by addTechnologyQueue and emptied by removeTechnologyQueue; its
	/// length is compared with MAX_COUNT to decide whether another upgrade may start.
	/// </summary>
	public List<TechnologyQueueElement> technologyQueues = new List<TechnologyQueueElement> ();
	/// <summary>
	/// Set from the isTechnologyPopUp flag of a seed update; ShowTechMerlinMenu does nothing unless
	/// it is true.
	/// </summary>
	public bool isTechnologyPopUp;
	/// <summary>
	/// While true, Update keeps counting toward pushing the introduction dialog; only
	/// checkTechPopUp clears it.
	/// </summary>
	public bool isTechnologyPopUping;
	/// <summary>
	/// Counts Update calls made while the dialog is pending; reset to 0 each time the dialog is
	/// pushed.
	/// </summary>
	private int secondTimes;
	/// <summary>
	/// Update pushes the dialog once secondTimes exceeds this, so with 2 it fires on the third
	/// counting call.
	/// </summary>
	private int IntervalTime = 2;

	[NonSerialized]
	public static int MAX_COUNT = 1;

	/// <summary>
	/// Lazily creates the shared instance in the inherited singleton field and returns it cast to
	/// this class.
	/// </summary>
	public static Technology instance ()
	{
		if (singleton == null)
			singleton = new Technology ();
		return singleton as Technology;
	}

	/// <summary>
	/// Resets the pop-up state and queue before rebuilding, so a repeated init does not keep
	/// entries from an earlier seed. The list is built before queues are replayed; each replayed
	/// entry then marks its skill as researching through updateTechResearch.
	/// </summary>
	override public void init (HashObject sd)
	{
		secondTimes = 0;
		isTechnologyPopUp = false;
		isTechnologyPopUping = false;
		technologyQueues.Clear ();
		seed = sd;
		InitTechnologyList ();
		// queue_technology is a table of tables; every inner value is one queued research in the
		// a0..a8 array form that addTechnologyQueue reads.
		Hashtable queue = GameMain.instance ().getSeed ()["queue_technology"].Table;
		foreach (DictionaryEntry i in queue) {
			foreach (DictionaryEntry j in (i.Value as HashObject).Table) {
				addTechnologyQueue (j.Value as HashObject);
			}
		}
	}

	/// <summary>
	/// Only reacts when the update carries isTechnologyPopUp and the current city is the main city;
	/// a value of 1 clears the pending flag and any other value sets it, after which
	/// ShowTechMerlinMenu decides whether to start the dialog countdown.
	/// </summary>
	override public void updateSeed (HashObject updateSeed)
	{
		if (updateSeed ["isTechnologyPopUp"] != null && isMainCity ()) {
			if (_Global.INT32 (updateSeed ["isTechnologyPopUp"]) == 1) {
				isTechnologyPopUp = false;
			} else {
				isTechnologyPopUp = true;
			}
			ShowTechMerlinMenu ();
		}

	}

	/// <summary>
	/// Arms the dialog countdown only when a pop-up is pending, none is already counting, the
	/// castle requirement holds and the scene level is 2; it only sets the flag, and Update does
	/// the actual push.
	/// </summary>
	override public void ShowTechMerlinMenu ()
	{
		if (!isTechnologyPopUp) {
			return;
		}
		if (isTechnologyPopUping) {
			return;
		}

		if (!isCanShowTechBuilding ()) {
			return;
		}

		int scenceLevel = GameMain.instance ().getScenceLevel ();
		if (scenceLevel != 2)
			return;

		isTechnologyPopUping = true;
	}

	/// <summary>
	/// Example with IntervalTime 2: successive calls raise secondTimes to 1, 2, 3; at 3 the count
	/// resets, the city camera is moved to (2, 2) and the dialog is pushed with type 2. Counting
	/// happens only while the current menu is MainChrom.
	/// </summary>
	override public void Update ()
	{
		if (isTechnologyPopUping && MenuMgr.getInstance ().GetCurMenuName () == "MainChrom") {
			secondTimes++;
			if (secondTimes > IntervalTime) {
				secondTimes = 0;
				GameMain.instance ().SetCityCameraPos (new UnityEngine.Vector2 (2, 2));
				MenuMgr.getInstance ().PushMenu ("CarmotIntroDialog", new Hashtable{ { "type", 2 } }, "trans_pop");
			}
		}
	}

	/// <summary>
	/// Walks the returned buildingIds under keys a0, a1, ... up to the table's count, skipping
	/// missing keys. For each city whose pos37 entry is absent or empty in this seed, writes a
	/// fresh four-element entry into the game-wide seed whose last element is the returned
	/// buildingId.
	/// </summary>
	override public void SetBuildings (HashObject result)
	{
		Hashtable buildingIds = result ["buildingIds"].Table;
		HashObject dic = null;
		for (int i = 0; i < buildingIds.Count; i++) {
			dic = buildingIds ["a" + i] as HashObject;
			if (dic == null) {
				continue;
			}
			int cityId = _Global.INT32 (dic ["cityId"].Value);
			HashObject pos37 = seed ["buildings"] ["city" + cityId] ["pos37"];
			if (pos37 == null || pos37.Table.Count == 0)
				GameMain.instance ().getSeed () ["buildings"] ["city" + cityId] ["pos37"] = (new HashObject (new Hashtable {
					{ "a0", "23" },
					{ "a1", "1" },
					{ "a2", "37" },
					{ "a3", dic ["buildingId"].Value as string }
				}));
		}
		return;
	}


	/// <summary>
	/// True when the current city's buildings hold a non-empty pos37 entry; isTechOpen checks the
	/// same entry for the main city instead.
	/// </summary>
	override public bool isHaveTechBuildingData ()
	{
		int cityId = GameMain.instance ().getCurCityId ();
		HashObject pos37 = seed ["buildings"] ["city" + cityId] ["pos37"];
		if (pos37 == null || pos37.Table.Count == 0)
			return false;
		return true;
	}

	/// <summary>
	/// Clears the pending flag first so Update stops pushing the dialog, then asks the server for
	/// the current city; the reply first stores building ids through SetBuildings and then calls
	/// buildingTechnology.
	/// </summary>
	override public void checkTechPopUp ()
	{
		Action<HashObject> action = (result) => {
			SetBuildings (result);
			GameMain.instance ().buildingTechnology (37, 23, 1);
		};
		isTechnologyPopUping = false;
		int cityId = GameMain.instance ().getCurCityId ();
		Array argArray = new Array ();
		argArray.Add (1);
		argArray.Add (cityId);
		UnityNet.reqCheckTechPopUp (argArray, action, null);
	}

	override public int getMightValue (int skillId, int curLevel)
	{
		return GameMain.GdsManager.GetGds<GDS_Technology> ().getMightValue (skillId, curLevel);
	}

	override public int getEffectIndex (int skillId, int curLevel)
	{
		return GameMain.GdsManager.GetGds<GDS_Technology> ().getEffectIndex (skillId, curLevel);
	}

	override public string getEffectString (int skillId, int curLevel, int index)
	{
		return GameMain.GdsManager.GetGds<GDS_Technology> ().getEffectString (skillId, curLevel, index);
	}

	/// <summary>
	/// Table effects are integers scaled by 10000; a stored 1500 comes back as 0.15. getIntEffect
	/// returns the same value unscaled.
	/// </summary>
	override public float getEffect (int skillId, int curLevel, int index)
	{
		int effect = GameMain.GdsManager.GetGds<GDS_Technology> ().getEffect (skillId, curLevel, index);
		return effect * 0.0001f;
	}

	override public int getIntEffect (int skillId, int curLevel, int index)
	{
		return GameMain.GdsManager.GetGds<GDS_Technology> ().getEffect (skillId, curLevel, index);
	}

	/// <summary>
	/// Maps resource type to the matching production bonus: 0 gold, 1 food, 2 wood, 3 stone, 4 ore;
	/// any other type yields 0.
	/// </summary>
	override public float BonusForType (int resourceType)
	{
		float addition = 0;
		switch (resourceType) {
		case 1:
			addition = getFoodProductionIncrease ();
			break;
		case 2:
			addition = getWoodProductionIncrease ();
			break;
		case 3:
			addition = getStoneProductionIncrease ();
			break;
		case 4:
			addition = getOreProductionIncrease ();
			break;
		case 0:
			addition = getGoldProductionIncrease ();
			break;
		}
		return addition;
	}


	/// <summary>
	/// Each bonus getter below follows one pattern: look up a fixed skill id, and only when it is
	/// present and lit read the effect at its current level for a fixed effect index; otherwise the
	/// bonus is 0.
	/// </summary>
	override public int getAddMarchCount ()
	{
		int effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1019);
		if (ti != null && ti.isLight)
			effect = getIntEffect (ti.skillID, ti.curLevel, 5);
		return effect;
	}

	override public float getCutDownTrainTroopTime ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1020);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 6);
		return effect;
	}

	override public float getReduceTrainTroopResConsume ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1021);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 7);
		return effect;
	}

	/// <summary>
	/// Returned as a multiplier rather than a bonus: an effect of 0.15 gives 1.15, and an unlit or
	/// missing skill gives 1.
	/// </summary>
	override public float getTroopsMarchSpeed ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1022);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 8);
		return 1 + effect;
	}

	override public int getIncreaseNumOfBarracks ()
	{
		int effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1023);
		if (ti != null && ti.isLight)
			effect = getIntEffect (ti.skillID, ti.curLevel, 9);
		return effect;
	}

	/// <summary>
	/// Adds the effects of two skills that share effect index 12; getTechAddMaxMarchCount sums the
	/// maximum levels of the same two skills.
	/// </summary>
	override public int getIncreaseMarchNum ()
	{
		int effect = 0;
		TechnologyInfo ti = null;
		ti = GetTechnologySkillById (1026);
		if (ti != null && ti.isLight)
			effect += getIntEffect (ti.skillID, ti.curLevel, 12);
		ti = GetTechnologySkillById (1027);
		if (ti != null && ti.isLight)
			effect += getIntEffect (ti.skillID, ti.curLevel, 12);
		return effect;
	}

	override public float getWoodProductionIncrease ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1028);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 13);
		return effect;
	}

	override public float getStoneProductionIncrease ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1029);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 14);
		return effect;
	}

	override public float getOreProductionIncrease ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1030);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 15);
		return effect;
	}

	override public float getFoodProductionIncrease ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1031);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 16);
		return effect;
	}

	override public float getGoldProductionIncrease ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1032);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 17);
		return effect;
	}

	/// <summary>
	/// Also a multiplier: 1 plus the scaled effect, so 1 when the skill is unlit.
	/// </summary>
	override public float getIncreaseWoundedSoldiersNum ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1041);

		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 26); 
		return 1 + effect;
	}

	override public float getIncreaseStorehouseProtection ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1033);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 18);
		return effect;
	}

	override public float getReducedTimeToBuild ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1034);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 19);
		return effect;
	}

	override public float getCutDownResearchAlchemyTime ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1035);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 20);
		return effect;
	}

	override public float getIncreaseNumOfResInCampaign ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1037);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 22);
		return effect;
	}

	override public float getReducedHospitalRes ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1039);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 24);
		return effect;
	}

	override public float getIncreasesHospitalWoundedSoldiersSpeed ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1040);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 25);
		return effect;
	}

	/// <summary>
	/// Used by SetTechnologyTime as the divisor bonus for research durations.
	/// </summary>
	override public float getDivinationLabShortensResearchTime ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1036);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 21);	
		return effect;
	}

	/// <summary>
	/// Multiplier form again: 1 plus the scaled effect.
	/// </summary>
	override public float getIncreasesOnceTreatmentUpperLimit ()
	{
		float effect = 0;
		TechnologyInfo ti = GetTechnologySkillById (1048);
		if (ti != null && ti.isLight)
			effect = getEffect (ti.skillID, ti.curLevel, 31);	
		return 1 + effect;
	}

	override public bool isTechOpen ()
	{
		int mainCity = GameMain.instance ().getMainCityId ();
        HashObject pos37 = seed["buildings"]["city" + mainCity]["pos37"];
		if (pos37 == null || pos37.Table.Count == 0)
			return false;
		return true;
	}

	override public bool isMainCity ()
	{
		return GameMain.instance ().isMainCity ();
	}

	/// <summary>
	/// True only in the main city and only when the highest castle level there is at least 23.
	/// </summary>
	override public bool isCanShowTechBuilding ()
	{
		bool iscan = false;
		if (this.isMainCity ()) {
			int cityId = GameMain.instance().getCurCityId();
			int maxLevel = Building.instance ().getMaxLevelForType (BuildingType.CASTLE, cityId);
			if (maxLevel >= 23) {
				iscan = true;
			}
		}
		return iscan;
	}

	/// <summary>
	/// Sums the table cost of each requirement whose type equals one of the localized names
	/// ResourceName.a0 to a4, adds the a7 cost converted by the seed's r7togem rate, then scales by
	/// 55/250000. Example: costs of 100000 and 150000 give 250000, which becomes 55 gems.
	/// Requirements of other types add nothing, and a total of 0 or less returns 0.
	/// </summary>
	override public float techCostResToGems (IEnumerable<Requirement> requirements, int curLevel, int targetId)
	{
		long totalCostResource = 0L;
		float costGems = 0;

		float res7togem = _Global.FLOAT (GameMain.instance ().getSeed () ["r7togem"].Value);

		foreach (Requirement req in requirements) {
			for (int i = 0; i <= 4; i++) {
				if (req.type == Datas.getArString ("ResourceName." + "a" + i)) {
					totalCostResource += _Global.INT32 
						(GameMain.GdsManager.GetGds<GDS_Technology> (). getCostResource (targetId, curLevel, i));
				}
			}
			// 通行证 - 特殊处理
			if (req.type == Datas.getArString ("ResourceName." + "a" + 7)) {
				// The a7 cost is multiplied by the float rate and the running total is truncated
				// back to long, so fractional parts are dropped at each such requirement.
				totalCostResource = (long)(totalCostResource + 
					_Global.INT32 (GameMain.GdsManager.GetGds<GDS_Technology> ().getCostResource (targetId, curLevel, 7)) * res7togem);
			}
		}
		costGems = totalCostResource * 55f / 250000f;
		return costGems <= 0 ? 0 : costGems;
	}

	override public int getInstantTechnologyGems (int techTime)
	{
		return SpeedUp.instance ().getTechGemCost (techTime);
	}

	override public TechnologyQueueElement getTechnologyQueueById (int techID)
	{
		for (int i = 0; i < technologyQueues.Count; i++) {
			if (technologyQueues [i].id == techID) {
				return technologyQueues [i];
			}
		}
		return null;
	}

	override public bool isTechnologyQueueFull ()
	{
		return technologyQueues.Count >= MAX_COUNT;
	}

	/// <summary>
	/// Returns null unless the queue is full, so callers get an element only when no further
	/// research may start.
	/// </summary>
	override public TechnologyQueueElement getFirstQueue ()
	{
		if (!this.isTechnologyQueueFull ()) {
			return null;
		}
		return technologyQueues [0];
	}

	/// <summary>
	/// Reads a queued research from the array form a0..a5, a7, a8 (a6 is not read); timeRemaining
	/// is measured against the current unix time. Adding also marks the skill as researching,
	/// notifies the menus and opens the building animation.
	/// </summary>
	override public void addTechnologyQueue (HashObject src)
	{
		TechnologyQueueElement elem = new TechnologyQueueElement ();
		string a = "a";
		elem.classType = QueueType.TECHNOLOGY;
		elem.id = _Global.INT32 (src [a + 0]);
		elem.level = _Global.INT32 (src [a + 1]);
		elem.startTime = (long)_Global.parseTime (src [a + 2]);
		elem.endTime = (long)_Global.parseTime (src [a + 3]);
		elem.progress = _Global.INT32 (src [a + 4]);
		elem.needed = _Global.INT32 (src [a + 5]);
		elem.timeRemaining = elem.endTime - GameMain.unixtime ();
		elem.help_cur = _Global.INT32 (src [a + 7]);
		elem.help_max = _Global.INT32 (src [a + 8]);
		elem.itemName = Datas.getArString ("DivinationLab.SkillName_" + elem.id);
		technologyQueues.Add (elem);
		MenuMgr.getInstance ().onResearch (elem);
		updateTechResearch (elem.id);
		MenuMgr.getInstance ().sendNotification ("TechnologySTART", null);
		GameMain.instance ().setBuildingAnimationOfCity (23, "Open");
	}

	/// <summary>
	/// Writes the element's level into the seed's technology table before rebuilding the list, so
	/// the finished level appears in technologyList and research flags are recomputed from the
	/// remaining queue.
	/// </summary>
	override public void removeTechnologyQueue (TechnologyQueueElement tech)
	{
		technologyQueues.Remove (tech);
		seed ["technology"] ["tech" + tech.id].Value = "" + tech.level;
		InitTechnologyList ();
		MenuMgr.getInstance ().sendNotification ("TechnologyCOMPLETE", null);
		GameMain.instance ().setBuildingAnimationOfCity (23, "Close");
		SoundMgr.instance ().PlayEffect ("end_construction", "Audio/");

	}

	/// <summary>
	/// Rebuilds the list and sets the building animation from the queue state: open while full,
	/// closed otherwise.
	/// </summary>
	override public void checkAnimationState ()
	{
		InitTechnologyList ();
		if (isTechnologyQueueFull ()) {
			GameMain.instance ().setBuildingAnimationOfCity (23, "Open");
		} else {
			GameMain.instance ().setBuildingAnimationOfCity (23, "Close");
		}
	}

	/// <summary>
	/// Runs from the end of the list so removing a finished element does not shift the entries
	/// still to be visited. An element whose timeRemaining is already 0 or less is removed on this
	/// pass without recalculation.
	/// </summary>
	override public void updateQueue ()
	{
		int i = 0;
		TechnologyQueueElement elem = null;
		for (i = technologyQueues.Count - 1; i >= 0; i--) { 
			elem = technologyQueues [i];
			if (elem.timeRemaining > 0) {
				elem.calcRemainingTime ();
			} else {
				removeTechnologyQueue (elem);
			}
		}
	}

	// 升级科技
	override public void upgradeTechnology (int techTypeId, int techLevel)
	{
		HashObject researchData = Datas.instance ().researchData ();
		General general = General.instance ();
		Resource resource = Resource.instance ();
		GameMain g = GameMain.instance ();
		int cityId = g.getCurCityId ();
		int r = techLevel - 1;
		float multiplier = Mathf.Pow (2, r); // cumulative multiplier
		int i;
		// Nothing is sent while the queue is full.
		if (isTechnologyQueueFull ()) {
			return;
		}
		// Runs on the server reply: deducts the table costs for resource indices 0 to 7 except 6
		// in the current city, subtracts the required items, then queues the research in the same
		// a-keyed form addTechnologyQueue reads, with a4 progress 0 and a5 the returned duration.
		Action<HashObject> action = (result) => {
			for (i = 0; i <= 7; i++) {
				if (i != 6) {
					int cost = GameMain.GdsManager.GetGds<GDS_Technology> ().getCostResource (techTypeId, techLevel, i);
					resource.addToSeed (i, (long)cost * -1, cityId);
				}
			}
			// 扣除道具
			{
				HashObject req = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyItemsData (techTypeId, techLevel);
				Array ret = Building.instance ().getBuildItemsReq (req);
				Requirement moreReq = null;
				i = 0;
				while (i < ret.length) {
					moreReq = ret [i] as Requirement;
					if (moreReq != null) {
						int require = _Global.INT32 (moreReq.required);
						int itemTypeId = moreReq.typeId;
						MyItems.instance ().subtractItem (itemTypeId, require);
					}
					++i;
				}
			} // finish of 扣除道具
			Resource.instance ().UpdateRecInfo ();
			long timeNeeded = _Global.INT32 (result ["timeNeeded"]);
			long unixtime = GameMain.unixtime ();
			HashObject hash = new HashObject (new Hashtable { 
				{ "a0", techTypeId }, 
				{ "a1", techLevel }, 
				{ "a2", unixtime }, 
				{ "a3", unixtime + timeNeeded }, 
				{ "a4", 0 }, 
				{ "a5", timeNeeded },
				{ "a7", result ["help_cur"] },
				{ "a8", result ["help_max"] }
			});
			// The seed update is applied before the queue entry is added, so the rebuilt state
			// sees the server's values.
			if (result ["updateSeed"] != null) {
				// 添加SEED更新
				UpdateSeed.instance ().update_seed (result ["updateSeed"]);
			}
			addTechnologyQueue (hash);
			SoundMgr.instance ().PlayEffect ("start_research", "Audio/");
		};

		Array argArray = new Array ();
		argArray.Add (cityId);
		argArray.Add (techLevel);
		argArray.Add (techTypeId);

		UnityNet.reqUpgradeTechnology (argArray, action, null);
	}

	// 立即升级科技
	override public void instantTechnology (int techTypeId, int techLevel, Boo.Lang.ICallable onCallBack, Array requirements, float aditionGems)
	{
		General general = General.instance ();
		Resource resource = Resource.instance ();
		SpeedUp su = SpeedUp.instance ();
		int cityId = GameMain.instance ().getCurCityId ();
		float multiplier = Mathf.Pow (2, techLevel - 1); // cumulative multiplier
		TechnologyInfo ti = GetTechnologySkillById (techTypeId);
		// techTypeId must be present in technologyList, since its computed research time is read
		// here without a null check.
		int techTime = ti.time;
        int gems = 0;
		float buyUpRate = seed ["buyUpgradeRateTech"] != null ? _Global.FLOAT (seed ["buyUpgradeRateTech"].Value) : 0;
		// Rounds cost times rate up in units of 1/10000. Example: cost 33 and rate 0.8 give 33 *
		// 8000 + 9999 = 273999, and integer division by 10000 yields 27 where 26.4 would be exact.
		int costGem = _Global.INT32 (SpeedUp.instance().getTechGemCost(techTime) * (_Global.INT32 (buyUpRate * 10000)) + 9999) / 10000;
		// With a rate in the seed, the extra gems are scaled by it and rounded up; without one,
		// the full gem cost plus the extra is used and the sum is truncated to int.
		if (seed ["buyUpgradeRateTech"] != null)
			gems = (int)(costGem + Mathf.Ceil (aditionGems * _Global.FLOAT (seed ["buyUpgradeRateTech"].Value)));
		else
            gems = (int)(su.getTechGemCost(techTime) + aditionGems);
		string techItemListStr = su.getTechSpeedUpItemListString(techTime);
		bool isGemsEnough = false;
		// Returns with no request when CheckGems reports too few gems.
		if(Payment.instance().CheckGems(gems)) {isGemsEnough = true;} else {return;}
		if(isGemsEnough == false) {
			MenuMgr.getInstance().PushPaymentMenu();
		} else {
			// On reply, gems are subtracted and reported unless the server marks the spend as
			// isWorldGem; the level is written straight into the seed and the list rebuilt, since
			// instant research never enters the queue.
			Action<HashObject> action = (result) => {
				// 扣除宝石
				SoundMgr.instance().PlayEffect("start_research", "Audio/");
				bool isNeedReport = result["isWorldGem"] == null || false.Equals(result["isWorldGem"].Value);
				Payment.instance().SubtractGems(gems, isNeedReport);
				Resource.instance().UpdateRecInfo();
				seed["technology"]["tech" + techTypeId].Value = techLevel;
				if (result ["updateSeed"] != null) {
					// 添加SEED更新
					UpdateSeed.instance().update_seed(result ["updateSeed"]);
				}
				InitTechnologyList();
				MenuMgr.getInstance().sendNotification ("TechnologyCOMPLETE", null);
				GameMain.instance().seedUpdateAfterQueue(true);
				if (onCallBack != null)
					onCallBack.Call (new object[0]);
			};

			Action sendRequest = () => {
				Array argArray = new Array ();
				argArray.Add (cityId);
				argArray.Add (techLevel);
				argArray.Add (techTypeId);

				argArray.Add (gems);
				argArray.Add (techItemListStr);
				UnityNet.reqInstantTechnology (argArray, action, null);
			};

			bool isOpenHint = SpeedUp.instance().GetSpeedUpIsOpenHint();
			// Costs at or above gemsMaxCost need confirmation unless the hint is switched off: the
			// SpeedUpDialog is given sendRequest to run; otherwise the request goes out at once.
			if (gems >= GameMain.instance().gemsMaxCost() && !isOpenHint) {
				Hashtable param = new Hashtable { { "price", gems } };
				MenuMgr.getInstance().PushMenu("SpeedUpDialog", param, "trans_zoomComp");
				SpeedUpDialog dialog = KBN.MenuMgr.instance.getMenu("SpeedUpDialog") as SpeedUpDialog;
				if (dialog != null)
					dialog.setAction(sendRequest);
			} else {
				sendRequest ();
			}
		}
	}

	// 初始化技能列表
	override public void InitTechnologyList ()
	{
		Technology _this = this;
		technologyList.Clear ();
		TechnologyInfo ti = null;
		Array keys = _Global.GetObjectKeys (seed ["technology"]);
		for (int i = 0; i < keys.length; ++i) {
			string temp = _Global.GetString (keys [i]);
			int id = _Global.INT32 (temp.Substring ("tech".Length));
			ti = new TechnologyInfo ();
			ti.skillID = id;
			// A skill counts as researching when it has a queue element; during init the queue is
			// still empty here, and addTechnologyQueue sets the flag afterward.
			TechnologyQueueElement tqe = getTechnologyQueueById (id);
			if (tqe != null) {
				ti.isResearch = true;
			}
			ti.curLevel = _Global.INT32 (seed ["technology"] ["tech" + id]);
			ti.maxLevel = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologySkillMaxLevel (id);
			ti.sort = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyType (id);
			if (ti.curLevel < ti.maxLevel) {
				int level = ti.curLevel + 1;
				ti.requirements = GetUpdateReqs (id, level);
			}
			ti.name = Datas.getArString ("DivinationLab.SkillName_" + id);
			ti.icon = GameMain.GdsManager.GetGds<GDS_Technology> ().getIconName (id, 1); 
			ti.dicscribe = Datas.getArString ("DivinationLab.SkillDesc_" + id);
			technologyList.Add (ti);
		}
		_this.SetTechnologyIsUnlock ();
		_this.SetTechnologyTime ();
	}

	/// <summary>
	/// Marks every list entry with the given id as researching; entries with other ids are left as
	/// they are.
	/// </summary>
	override public void updateTechResearch (int techid)
	{
		TechnologyInfo ti = null;
		if (technologyList == null) {
			return;
		}
		for (int i = 0; i < technologyList.Count; i++) {
			ti = technologyList [i] as TechnologyInfo;
			if (ti.skillID == techid) {
				ti.isResearch = true;
			}				
		}
	}

	/// <summary>
	/// Unlock requirements are always read for level 1 of each skill, whatever its current level.
	/// </summary>
	private void SetTechnologyIsUnlock ()
	{
		for (int i = 0; i < technologyList.Count; i++) {
			TechnologyInfo ti = technologyList [i];			
			ti.unlockBuilding = this.GetUnlockBuildingReqs (ti.skillID, 1);
			ti.unlockSkill = this.GetUnlockSkillReqs (ti.skillID, 1);
			ti.syncUnlockReq ();
		}
	}

	/// <summary>
	/// Only skills below their maximum get times. time divides the table duration by 1 plus the
	/// research reduction and rounds up; oldTime keeps the unreduced value. Example: 3600 with a
	/// 0.2 reduction gives 3000.
	/// </summary>
	private void SetTechnologyTime ()
	{
		for (int i = 0; i < technologyList.Count; i++) {
			TechnologyInfo ti = technologyList [i];			
			if (ti.curLevel < ti.maxLevel) {
				int level = ti.curLevel + 1;
				ti.time = _Global.CeilToInt (GameMain.GdsManager.GetGds<GDS_Technology> ().
						getSkillUpgrateNeedTime (ti.skillID, level) / (1 + getDivinationLabShortensResearchTime ()));
				ti.oldTime = _Global.CeilToInt (GameMain.GdsManager.GetGds<GDS_Technology> ().
						getSkillUpgrateNeedTime (ti.skillID, level));
			}
		}
	}

	// 根据Skill ID 获取Skill信息
	override public TechnologyInfo GetTechnologySkillById (int skillID)
	{
		for (int i = 0; i < technologyList.Count; i++) {
			if (skillID == technologyList [i].skillID) {
				return technologyList [i];			
			}
		}
		return null;
	}

	//根据分类排序
	override public List<OneRowSkill> GetSkillsBySort (int sort)
	{
		return GameMain.GdsManager.GetGds<GDS_TechnologyShow> ().GetRowSkills (sort);
	}

	//获取skillID在它所属的大类中的行索引
	override public int GetIndexOfRow (int skillID)
	{
		int sort = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyType (skillID);
		List<OneRowSkill> skills = this.GetSkillsBySort (sort);
		for (int i = 0; i < skills.Count; i++) {
			OneRowSkill rowSkill = skills [i] as OneRowSkill;
			for (int j = 0; j < rowSkill.rowSkill.Count; j++) {
				if (skillID == rowSkill.rowSkill [j]) {
					return j;
				}
			}
		}	
		return 0;
	}

	override public string GetUnlockSkillCondition (int skillID)
	{
		return GameMain.GdsManager.GetGds<GDS_Technology> ().getUnlockSkillCondition (skillID);
	}

	/// <summary>
	/// Returns true when any nonzero skill in the same category lists skillID in its unlock
	/// condition. A condition of "0" has no entries; otherwise sections split on ';' and each
	/// section's second '_' part is a tech id, so a section such as x_1019 names 1019.
	/// </summary>
	override public bool IsUnlockSkill (int skillID)
	{
		int sort = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyType (skillID);
		List<OneRowSkill> skills = this.GetSkillsBySort (sort);

		for (int i = 0; i < skills.Count; i++) {
			OneRowSkill rowSkill = skills [i] as OneRowSkill;
			for (int j = 0; j < rowSkill.rowSkill.Count; j++) {
				int id = rowSkill.rowSkill [j];
				if (id != 0) {
					string condition = GetUnlockSkillCondition (id);
					if (condition == "0") {
						continue;
					} else {
						string[] sections = condition.Split (";" [0]);
						for (int k = 0; k < sections.Length; k++) {
							string[] s = sections [k].Split ("_" [0]);
							int tid = _Global.INT32 (s [1]);
							if (tid == skillID) {
								return true;
							}							
						}		
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps only non-null Requirement entries from getSkillReq, preserving their order.
	/// </summary>
	override public List<Requirement> GetUnlockSkillReqs (int targetId, int targetLevel)
	{		
		HashObject req = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyUnlockSkillRequirementData (targetId, targetLevel);//获取技能升级表的科技需求
		List<Requirement> ok = new List<Requirement> ();
		Array ret = null;
		Requirement moreReq = null;			
		ret = getSkillReq (req);
		for (int i = 0; i < ret.length; ++i) {
			moreReq = ret [i] as Requirement;
			if (moreReq != null)
				ok.Add (moreReq);

		}
		return ok;
	}

	override public List<Requirement> GetUnlockBuildingReqs (int targetId, int targetLevel)
	{		
		HashObject req = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyRequirementData (targetId, targetLevel);//获取技能升级表的科技需求
		List<Requirement> ok = new List<Requirement> ();
		Array ret = null;
		Requirement moreReq = null;			
		ret = Building.instance ().getBuildBuildingReq (req);
		for (int i = 0; i < ret.length; ++i) {
			moreReq = ret [i] as Requirement;
			if (moreReq != null)
				ok.Add (moreReq);								
		}
		return ok;
	}

	/// <summary>
	/// Combines three sources in a fixed order: building requirements, then resource costs, then
	/// items; null entries are skipped.
	/// </summary>
	override public List<Requirement> GetUpdateReqs (int targetId, int targetLevel)
	{		
		HashObject req = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyRequirementData (targetId, targetLevel);//获取技能升级表的科技需求
		HashObject priceReq = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyCostData (targetId, targetLevel);
		HashObject itemReq = GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologyItemsData (targetId, targetLevel);
		List<Requirement> ok = new List<Requirement> ();
		Array ret = null;
		Array retItems = null;
		Array retCost = null;
		Requirement moreReq = null;
		int i = 0;
		ret = Building.instance ().getBuildBuildingReq (req);
		for (i = 0; i < ret.length; ++i) {
			moreReq = ret [i] as Requirement;
			if (moreReq != null)
				ok.Add (moreReq);								
		}

		
		retCost = Building.instance().getBuildCostResReq(priceReq);
		for (i = 0; i < retCost.length; ++i) {
			moreReq = retCost [i] as Requirement;
			if (moreReq != null)
				ok.Add (moreReq);
						
		}
		retItems = Building.instance().getBuildItemsReq(itemReq);
		for (i = 0; i < retItems.length; ++i) {
			moreReq = retItems [i] as Requirement;
			if (moreReq != null)
				ok.Add (moreReq);						
		}
		return ok;
	}

	/// <summary>
	/// Builds one requirement per key starting with r14_, whose suffix is a tech id and whose value
	/// is the needed level. Each referenced skill must be in technologyList, and the requirement is
	/// met when its current level is at least the needed level.
	/// </summary>
	override public Array getSkillReq (HashObject data)
	{
		HashObject seed = GameMain.instance ().getSeed ();
		Array ok = new Array ();
		Requirement req = null;
		int require = 0;
		int curLevel = 0;
		if (data != null) {		
			Array keys = _Global.GetObjectKeys (data);		
			string key = null;
			int Tid = 0;
			for (int i = 0; i < keys.length; ++i) {
				key = _Global.GetString (keys [i]);
				if (key.StartsWith ("r14_")) {
					Tid = _Global.INT32 (key.Substring ("r14_".Length));
					req = new Requirement ();
					require = _Global.INT32 (data [key]);
					curLevel = GetTechnologySkillById (Tid).curLevel;				
					req.ok = curLevel >= require;
					req.type = Datas.getArString ("DivinationLab.SkillName_" + Tid);
					req.required = Datas.getArString ("Common.Lv") + " " + require;
					req.own = Datas.getArString ("Common.Lv") + " " + curLevel;
					ok.Push(req);
				}
			}
		}
		return ok;
	}

	//获取增加行军队的最大值
	override public int getTechAddMaxMarchCount ()
	{
		int max = 0;
		max += GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologySkillMaxLevel (1026);
		max += GameMain.GdsManager.GetGds<GDS_Technology> ().getTechnologySkillMaxLevel (1027);
		return max;
	}
}
