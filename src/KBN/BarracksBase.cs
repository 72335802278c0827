/*
 * Declares the barracks contract that troop screens and marches call through the static
 * baseSingleton: troop lists and per-type info, owned counts per city in the seed, training time,
 * maximum and queue, dismissal, and adding and subtracting units in the seed. Every member is
 * abstract, so the concrete barracks class supplies all behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;
using ICallable = Boo.Lang.ICallable;

namespace KBN
{
	// The barracks: the troop types a city can train, how many it owns (seed["units"]["city<id>"]["unt<type>"]),
	// training time and limits and the training queue. The game's Barracks (global namespace) holds the logic.
	[Serializable]
	public abstract class BarracksBase
	{
		// One troop type as the troop lists show it.
		[Serializable]
		public class TroopInfo
		{
			public int typeId;
			public string troopName = "";
			public string troopTexturePath = "";
			public string description = "";
			public string needCityOrder = "";
			public bool bLocked;
			public bool trainable;
			/// <summary>
			/// owned and selectNum are long, matching the long counts getUnitCountForType returns.
			/// </summary>
			public long owned;
			public long selectNum;
			public int health;
			public int attack;
			public int speed;
			public int load;
			public int actType;
			public int level;
			public int lifeRate;
			public int attackRate;
			public int upkeep;
			public int might;
			public int appearTab;
		}

		/// <summary>
		/// The shared instance callers reach the barracks through; NonSerialized keeps it out of
		/// Unity's serialization.
		/// </summary>
		[NonSerialized]
		public static BarracksBase baseSingleton;

		public abstract void checkSlotForAnimation();
		/// <summary>
		/// init takes the seed; InitAfterChangeCity is the separate hook for a switch of city.
		/// </summary>
		public abstract void init(HashObject sd);
		public abstract void InitAfterChangeCity();
		public abstract bool isIncludedUnit(int _id);
		public abstract TroopInfo GetTroopInfo(int typeId);
		public abstract TroopInfo creatTroopInfo(int typeId, int num);
		public abstract Array GetTroopList();
		public abstract Array GetTroopListInCurCity();
		protected abstract void InitTroopList();
		public abstract Array GetTroopListWithOutZero();
		public abstract Array GetTroopListWithOutZero(long load);
		public abstract void UpadateTroopList(int troopId, int cityId);
		public abstract void UpadateAllTroop();
		public abstract void dismissDo(int unitId, int barracks_dismiss_ipt);
		public abstract float trainTime(int unitId, int quant);
		public abstract void trainTimeCalc(int quant, int unitid);
		public abstract int trainMax(int unitid);
		/// <summary>
		/// Callbacks here and in removeTraining are Boo callables, the form the UnityScript side
		/// passes.
		/// </summary>
		public abstract void trainUnit(int unitTypeId, int num, int itemId, ICallable okCallback);
		public abstract int GetTechGetIncreaseNumOfBarracks();
		public abstract void removeTraining(int trainingId, int cityId, int typetrn, int amount, long trnETA, long trnTmp, long trnNeeded, ICallable okCallBack);
		public abstract long getUnitCountForType(int unitId, int cityId);
		/// <summary>
		/// This overload names the city; the one with two arguments does not.
		/// </summary>
		public abstract void addUnitsToSeed(int unitId, int amount, int cityId);
		public abstract void Update();
		public abstract void addUnitsToSeed(int unitTypeId, int troopCount);
		public abstract void subtractUnitsToSeed(int troopId, int troopCount);
		public abstract void subtractTroopsForTrain(int troopId, int trainNum);
		public abstract void refundTroopsFromCancelTrain(int troopId, int trainNum);
		/// <summary>
		/// needCityOrder is a string compared against the city's numeric order by the concrete
		/// class.
		/// </summary>
		public abstract bool CanTrainInThisCity(string needCityOrder, int cityOrder);
	}
}
