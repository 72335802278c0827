using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The city wall's defenses (traps, towers, ...): the units a city has built, their space on the wall
	// and the fortify queue (seed["fortify_queue"]). The game's Walls (global namespace) holds the logic.
	[Serializable]
	public abstract class Walls
	{
		// The game's Walls (made on first use by the global Walls.instance()).
		public static Walls instance()
		{
			return global::Walls.instance();
		}

		public abstract void init(HashObject sd);
		public abstract void InitAfterChangeCity();
		public abstract bool isIncludedUnit(int _id);
		public abstract global::Walls.TroopInfo GetTroopInfo(int typeId);
		public abstract UnityScript.Lang.Array GetTroopList();
		public abstract UnityScript.Lang.Array GetTroopListInCurCity();
		protected abstract void InitTroopList();
		public abstract void UpadateTroopList(int troopId);
		public abstract void trainDefense(int unitTypeId, int num, int itemId, Boo.Lang.ICallable okCallback);
		public abstract int getWallSpace(int cityId, string spaceType);
		public abstract int[] spaceCalc(int type);
		public abstract float trainMax(int unitId);
		public abstract float trainTime(int unitId, int quant);
		public abstract void removeFortifications(System.Object queueId, System.Object cityId, System.Object typefrt, System.Object numtrpfrt, System.Object frtETA, System.Object frtTmp, System.Object frtNeeded, Boo.Lang.ICallable okCallBack);
		public abstract int getUnitCountForType(int unitId);
		public abstract int getUnitCountByTypeAndCity(int unitId, int cityId);
		public abstract int spaceUsedForType(int unitId);
		public abstract void addUnitsToSeed(int unitId, int amount);
		public abstract void subtractFortsToSeed(int troopId, int troopCount);
		public abstract void Update();
		public abstract void subtractTroopsForTrain(int troopId, int trainNum);
		public abstract void refundTroopsFromCancelTrain(int troopId, int trainNum);
		public abstract bool CanTrainInThisCity(string needCityOrder, int cityOrder);
	}
}
