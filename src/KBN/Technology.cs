/*
 * Declares, with no bodies, what the rest of the game calls on the technology system through the
 * static singleton: loading and merging server seed data, per-frame updates, effect and bonus
 * values by skill and level, the research queue, instant and normal upgrades, and unlock and
 * upgrade requirement lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

namespace KBN
{
	// The technology tree: skills, their levels and effects, and the technology research queue
	// (seed["queue_tech"]). The game's Technology (global namespace) holds the logic.
	[Serializable]
	public abstract class Technology
	{
		/// <summary>
		/// Null until some code assigns an implementation, so a call through it before then throws
		/// a NullReferenceException.
		/// </summary>
		[NonSerialized]
		public static Technology singleton;

		public abstract void init(HashObject sd);
		public abstract void updateSeed(HashObject updateSeed);
		public abstract void ShowTechMerlinMenu();
		public abstract void Update();
		public abstract void SetBuildings(HashObject result);
		public abstract bool isHaveTechBuildingData();
		public abstract void checkTechPopUp();
		public abstract int getMightValue(int skillId, int curLevel);
		/// <summary>
		/// These take a skill id and a level; the three effect getters below add an index and
		/// return one effect as text, float or int.
		/// </summary>
		public abstract int getEffectIndex(int skillId, int curLevel);
		public abstract string getEffectString(int skillId, int curLevel, int index);
		public abstract float getEffect(int skillId, int curLevel, int index);
		public abstract int getIntEffect(int skillId, int curLevel, int index);
		/// <summary>
		/// BonusForType takes a resource type; the getters after it each return one fixed kind of
		/// bonus with no arguments, as a float, or as an int for counts of marches and barracks.
		/// </summary>
		public abstract float BonusForType(int resourceType);
		public abstract int getAddMarchCount();
		public abstract float getCutDownTrainTroopTime();
		public abstract float getReduceTrainTroopResConsume();
		public abstract float getTroopsMarchSpeed();
		public abstract int getIncreaseNumOfBarracks();
		public abstract int getIncreaseMarchNum();
		public abstract float getWoodProductionIncrease();
		public abstract float getStoneProductionIncrease();
		public abstract float getOreProductionIncrease();
		public abstract float getFoodProductionIncrease();
		public abstract float getGoldProductionIncrease();
		public abstract float getIncreaseWoundedSoldiersNum();
		public abstract float getIncreaseStorehouseProtection();
		public abstract float getReducedTimeToBuild();
		public abstract float getCutDownResearchAlchemyTime();
		public abstract float getIncreaseNumOfResInCampaign();
		public abstract float getReducedHospitalRes();
		public abstract float getIncreasesHospitalWoundedSoldiersSpeed();
		public abstract float getDivinationLabShortensResearchTime();
		public abstract float getIncreasesOnceTreatmentUpperLimit();
		public abstract bool isTechOpen();
		public abstract bool isMainCity();
		public abstract bool isCanShowTechBuilding();
		/// <summary>
		/// Takes a requirement list with the current level and target id, and returns a float gem
		/// amount.
		/// </summary>
		public abstract float techCostResToGems(IEnumerable<Requirement> requirements, int curLevel, int targetId);
		public abstract int getInstantTechnologyGems(int techTime);
		/// <summary>
		/// Queue elements are found by tech id, added from server data as a HashObject, and removed
		/// by element.
		/// </summary>
		public abstract TechnologyQueueElement getTechnologyQueueById(int techID);
		public abstract bool isTechnologyQueueFull();
		public abstract TechnologyQueueElement getFirstQueue();
		public abstract void addTechnologyQueue(HashObject src);
		public abstract void removeTechnologyQueue(TechnologyQueueElement tech);
		public abstract void checkAnimationState();
		public abstract void updateQueue();
		public abstract void upgradeTechnology(int techTypeId, int techLevel);
		/// <summary>
		/// onCallBack is a Boo/UnityScript callable rather than a .NET delegate, so UnityScript
		/// callers can pass their own functions.
		/// </summary>
		public abstract void instantTechnology(int techTypeId, int techLevel, Boo.Lang.ICallable onCallBack, Array requirements, float aditionGems);
		public abstract void InitTechnologyList();
		public abstract void updateTechResearch(int techid);
		public abstract TechnologyInfo GetTechnologySkillById(int skillID);
		public abstract List<OneRowSkill> GetSkillsBySort(int sort);
		public abstract int GetIndexOfRow(int skillID);
		public abstract string GetUnlockSkillCondition(int skillID);
		public abstract bool IsUnlockSkill(int skillID);
		/// <summary>
		/// The three requirement getters share one shape: a target id and level in, a typed list of
		/// Requirement out.
		/// </summary>
		public abstract List<Requirement> GetUnlockSkillReqs(int targetId, int targetLevel);
		public abstract List<Requirement> GetUnlockBuildingReqs(int targetId, int targetLevel);
		public abstract List<Requirement> GetUpdateReqs(int targetId, int targetLevel);
		public abstract Array getSkillReq(HashObject data);
		public abstract int getTechAddMaxMarchCount();
	}
}
