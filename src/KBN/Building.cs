/*
 * Declares the interface through which client code reaches the city's buildings: a static accessor
 * hands back the concrete instance from the global namespace, and every query and action here is
 * abstract, so the behaviour comes from that implementation. Callers go through instance() rather
 * than constructing anything. Queries are keyed by building type id, level and city id, while the
 * build, upgrade, cancel and destruct actions are keyed by the slot position (cityPos).
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The city's buildings: what stands on each slot of each city (seed["buildings"]["city<id>"]["pos<slot>"]),
	// their levels, requirements and the build / upgrade / destruct actions. The game's Building
	// (global namespace) fills in the logic; this base is what the rest of the client reaches it by.
	[Serializable]
	public abstract class Building
	{
		[NonSerialized]
		public static Building singleton;

		// The game's Building (made on first use by the global Building.instance()).
		public static Building instance()
		{
			// The global:: prefix is needed because the unqualified name Building inside this
			// namespace would resolve to this abstract class.
			return global::Building.instance();
		}

		public abstract void init(HashObject sd);
		public abstract bool isEmptySlot(int slotId);
		public abstract UnityScript.Lang.Array emptySlotInfo(int slotId);
		/// <summary>
		/// The return type is a nested type of the global Building, so this interface cannot
		/// compile without that class.
		/// </summary>
		public abstract global::Building.BuildingInfo buildingInfo(int slotId, int newBuildingTypeId);
		public abstract int getInstantBuildGem(int buildingTypeId, int level);
		public abstract bool instantBuild(int buildingTypeId, int currentLevel, int cityPos, float resourceToGems);
		public abstract bool buildAction(int buildingTypeId, int currentLevel, int cityPos);
		public abstract void deleteAction(int buildingTypeId, int currentLevel, int cityPos);
		/// <summary>
		/// Subtract and refund are a pair keyed by the same building type id and target level.
		/// </summary>
		public abstract void subtractBuildingLevleUpItem(int btypeId, int targetLevel);
		public abstract void refundBuildingLevleUpItem(int btypeId, int targetLevel);
		public abstract void cancelAction(int currentLevel, int buildingSlotId);
		public abstract void destructAction(int cityPos);
		public abstract void BuildDestroyed(int cityPos, System.Object cityId);
		public abstract void upgradeAction(int buildingTypeId, int currentLevel, int cityPos);
		public abstract void speedUPAction(int cityPos);
		public abstract void removeCityFromView(System.Object buildingSlotId);
		public abstract int getCountForType(int buildingTypeId, int cityId);
		/// <summary>
		/// getMaxLevelForType and getLevelsSumForType each have an overload without cityId; which
		/// city that form reads is left to the implementation.
		/// </summary>
		public abstract int getMaxLevelForType(int buildingTypeId, int cityId);
		public abstract int getMaxLevelForType(int buildingTypeId);
		public abstract int getLevelsSumForType(int buildingTypeId, int cityId);
		public abstract int getLevelsSumForType(int buildingTypeId);
		public abstract UnityScript.Lang.Array getAllOfType(int buildingTypeId, int cityId);
		public abstract int getPositionForType(int buildingTypeId);
		public abstract UnityScript.Lang.Array getAll(int cityId);
		public abstract int getBuildTimeForLevel(int buildingTypeId, int targetLevel);
		public abstract bool hasBuildingbyType(System.Object cityId, int type);
		public abstract HashObject getBuildingObjById(string cityId, int bid);
		public abstract UnityScript.Lang.Array getCreatBuildingList(int cityId, int slotId);
		public abstract void openCreatBuilding(int slotId);
		public abstract void openStandardBuilding(int type, int slotId);
		public abstract void openStandardBuilding(int type, int slotId, string transition);
		public abstract string getPrefixOfBuildingImgName(int curCityId, int buildingTypeId);
		public abstract string getBuildingImgName(int curCityId, int buildingTypeId, int buildingLevel);
		public abstract string getBuildingImgNameWithThrow(int curCityId, int buildingTypeId, int buildingLevel);
		public abstract UnityEngine.Texture2D getBuildingImgTexture(int curCityId, int buildingTypeId, int buildingLevel);
		public abstract string getCastleImgNameForField(int curCityId, int buildingLevel);
		public abstract string getNextLevelDescription(int buildingTypeId, int curLevel);
		/// <summary>
		/// Takes cityOrder rather than the cityId that the other queries take, so callers must pass
		/// the city's order.
		/// </summary>
		public abstract bool CanBuildInThisCity(int buildingTypeId,int curLevel, int cityOrder);
		/// <summary>
		/// Each getBuild*Req method reads one kind of requirement from the HashObject passed in,
		/// whereas getBuildReqs takes a type id and target level and returns a typed
		/// List&lt;Requirement&gt; instead of a UnityScript Array.
		/// </summary>
		public abstract Requirement getBuildPlayerLvReq(HashObject data);
		public abstract UnityScript.Lang.Array getBuildBuildingReq(HashObject data);
		public abstract UnityScript.Lang.Array getBuildTechReq(HashObject data);
		public abstract UnityScript.Lang.Array getBuildCostResReq(HashObject data);
		public abstract Requirement getCostPopulationReq(HashObject data);
		public abstract UnityScript.Lang.Array getBuildItemsReq(HashObject data);
		public abstract List<Requirement> getBuildReqs(int targetId, int targetLevel);
		public abstract int getMaxMarchCount();
	}
}
