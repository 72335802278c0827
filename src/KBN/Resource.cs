/*
 * Declares the abstract surface of a city's resource logic, which instance() obtains from the
 * global Resource class. It also holds the resource id constants and an icon lookup by id. Many
 * queries take a city id, so amounts, limits, upkeep, tax and population are asked for per city.
 * The item, research, hero and VIP bonuses are asked for by resource type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// A city's resources: amounts in the seed (seed["citystats"]["city<id>"]["resources"]), hourly
	// production and its bonuses, storage limits, population and tax. The game's Resource (global
	// namespace) holds the logic.
	[Serializable]
	public abstract class Resource
	{
		// Resource ids as the seed keys them: citystats gold = 0, resources rec1..rec4 and rec7.
		public static class ResourceType
		{
			/// <summary>
			/// The ids follow the seed's keys (gold in citystats, the rest as rec&lt;id&gt;). They
			/// are therefore not contiguous, and code that loops over resources cannot assume a
			/// 0..n range.
			/// </summary>
			public const int GOLD = 0;
			public const int FOOD = 1;
			public const int WOOD = 2;
			public const int STONE = 3;
			public const int IRON = 4;
			public const int CARMOT = 7;
		}

		[NonSerialized]
		public static Resource singleton;

		// The game's Resource (made on first use by the global Resource.instance()).
		public static Resource instance()
		{
			return global::Resource.instance();
		}

		// The icon of a resource.
		public static UnityEngine.Texture2D getResourceTexure(int resourceType)
		{
			string name = null;
			string type = TextureType.ICON;
			// Each id maps to an icon name in the icon texture set, and carmot is loaded from a
			// separate texture set. Any id without a case returns null without loading anything.
			switch (resourceType)
			{
			case ResourceType.GOLD:
				name = "resource_Gold_icon";
				break;
			case ResourceType.FOOD:
				name = "resource_Food_icon";
				break;
			case ResourceType.WOOD:
				name = "resource_Wood_icon";
				break;
			case ResourceType.STONE:
				name = "resource_Stone_icon";
				break;
			case ResourceType.IRON:
				name = "resource_Ore_icon";
				break;
			// Id 6 has no ResourceType constant but still has an icon of its own.
			case 6:
				name = "resource_Steel_icon";
				break;
			case ResourceType.CARMOT:
				name = "resource_Carmot_icon";
				type = TextureType.MAP17D3A_NEWRESOURCES;
				break;
			default:
				return null;
			}
			// Every id with a case reaches this line, so the texture manager receives the icon
			// name together with the texture set chosen above.
			return TextureMgr.instance().LoadTexture(name, type);
		}

		public abstract void init(HashObject sd);
		public abstract void InitAfterChangeCity();
		public abstract double addToSeed(int resourceId, long amount, int cityId);
		public abstract double getCountForTypeInSeed(int resourceId, int cityId);
		public abstract double getCountForType(int resourceId, int cityId);
		public abstract void UpdateRecInfo();
		public abstract void Update();
		public abstract int GetBaseProduction(int resourceId, int cityId);
		public abstract long GetProtCnt(int cityId);
		public abstract long GetCarmotProtCnt(int cityId);
		public abstract long GetFoodUpkeep(int cityId);
		public abstract long GetGoldUpkeep(int cityId);
		public abstract long GetLimitForType(int resourceId, int cityId);
		public abstract float taxRate(int cityId);
		public abstract long TaxRevenueBase(int cityId);
		public abstract long TaxRevenue(int cityId);
		public abstract int TaxItemBouns();
		public abstract void calcObservedVsNow(int cityId, int resourceType);
		public abstract void isCityReadyToGather(int cityId);
		public abstract int getResourceHourlyProduction(int iResourceType, int cityId);
		public abstract void getResourceHourlyBaseRate(int cityId, int resourceType);
		public abstract void getTotalLevelResource();
		public abstract long getFinalResourceProductivity(object cityId, object resourceType);
		public abstract long GetBaseProductivity(object cityId, object resourceType);
		public abstract void getResourcesGathered(object cityId, object resourceType);
		public abstract void getTimeToGatheringLimit(object cityId);
		public abstract void isLaborForceOnStrike(object cityId);
		public abstract float getItemBonus(object resourceId);
		public abstract float getResearchBonus(object resourceId);
		public abstract float getTotalBonus(object resourceType, object bonus, object cid);
		public abstract float getHeroBonus(int resourceType);
		public abstract float getVipBonus(int resourceType);
		public abstract float getPraefectBonus(object cid);
		public abstract float getWildernessBonus(object cid, object resourceType);
		public abstract void getDeityBonus();
		public abstract float populationCount(int cityid);
		public abstract float populationCap(int cityid);
		public abstract float populationHappiness(int cityid);
		public abstract float populationLabor(int cityid);
		public abstract float populationIdle(int cityid);
		public abstract void claim();
		public abstract void showFeed(object rewardId);
		public abstract void updateIcon(object status);
		public abstract void tooltip(object elem, object evt);
		/// <summary>
		/// The two transport-list overloads differ only by the res amounts. GetCastleLevel likewise
		/// comes with and without a city id, so an implementation must supply both forms of each.
		/// </summary>
		public abstract UnityScript.Lang.Array getTransPortResourceList(int cityId);
		public abstract UnityScript.Lang.Array getTransPortResourceList(int cityId, long[] res);
		public abstract Hashtable getData(int type);
		public abstract int GetCastleLevel();
		public abstract int GetCastleLevel(int cityId);
	}
}
