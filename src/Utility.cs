/*
 * Utility is a lazily created singleton that extends KBN.Utility and fills in recipe, research,
 * building and troop logic for the game client. It builds Requirement arrays for a UI to show:
 * each entry pairs a required value with the player's current value and an ok flag. Those
 * requirements are computed from recipe or research data tables, the player seed and the resource,
 * building, research and item managers. It also deducts the cost of a successful craft and
 * converts resource costs into gem values using the ratio 55 gems per 250000 resource. Its
 * instant-finish path works out a gem price for a queue item and runs a confirm-or-purchase
 * dialog. That dialog's button closures share local state and send payment analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// Util Class
[System.Serializable]
public class Utility : KBN.Utility
{
	// Singletone
	public static new Utility instance()
	{
		// The instance is created on first call only. The restart hook below sets the shared
		// singleton back to null, so the first call after a game restart builds a fresh Utility.
		if (KBN.Utility.singleton == null)
		{
			KBN.Utility.singleton = new Utility();
			
			// The callback returns null because the registered delegate type expects a return
			// value.
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ux(() =>
				{
					KBN.Utility.singleton = null;
					return null;
				}));
		}

		return KBN.Utility.singleton as Utility;
	}

	public static bool areRequimentsAllOk(UnityScript.Lang.Array requirements)
	{
		// An entry passes when its ok is true or equals the string "true". The loop stops at the
		// first entry that fails, and an empty array yields true.
		bool flag = true;
		bool result = true;
		Requirement requirement = null;
		for (int i = 0; i < requirements.length; i++)
		{
			requirement = requirements[i] as Requirement;
			if (requirement.ok != flag && !object.Equals(requirement.ok, "true"))
			{
				result = false;
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// 扣除配方需要的资源跟道具
	/// </summary>
	public override void SubResAndItemAfterCraftSuccess(string recipeId)
	{
		// The city id is read once, so all four resource deductions apply to the same city.
		int curCityId = GameMain.instance().getCurCityId();
		var rec = Datas.instance().getOneRecipe(recipeId);
		
		// If the recipe id is unknown, nothing is deducted.
		if (rec is null) return;
		
		// 扣除配方需要的资源
		int curCost;
		// Resource types 1 to 4 are read from cost keys "a1" to "a4" and subtracted by passing a
		// negative amount. For example, a cost a2 of 500 becomes addToSeed(2, -500, city). Zero or
		// negative costs are skipped.
		for (int i = 1; i <= 4; i++)
		{
			curCost = _Global.INT32(rec["cost"]["a" + i]);
			if (curCost > 0)
				Resource.instance().addToSeed(i, -curCost, curCityId);
		}

		// The refresh runs once, after all four seed changes.
		Resource.instance().UpdateRecInfo();

		// 扣除配方需要的道具
		var costItemList = (UnityScript.Lang.Array)(object[])_Global.GetObjectValues(rec["costItem"]);
		HashObject curItem = null;
		int num;
		
		// Each costItem value that is a HashObject gives an item id and a count to subtract.
		// Entries of any other type are skipped.
		for (int i = 0; i < costItemList.length; i++)
		{
			curItem = costItemList[i] as HashObject;
			if (curItem != null)
			{
				num = _Global.INT32(curItem["num"]);
				MyItems.instance().subtractItem(_Global.INT32(curItem["id"]), num);
			}
		}
	}
	
	/// <summary>
	/// 获取领取配方的需求
	/// </summary>
	/// <param name="recipeId">当前配方ID</param>
	/// <returns></returns>
	public override Requirement[] checkRecipeStudyReq(string recipeId)
	{
		var rec = Datas.instance().getOneRecipe(recipeId);
		// A recipe with no studyReq returns null rather than an empty array, so callers must
		// handle null.
		if (rec["studyReq"] == null)
			return null;

		UnityScript.Lang.Array requirement = new UnityScript.Lang.Array();
		Requirement temp = null;
		
		// 单位等级的要求
		int lv = 0;
		// 领主等级
		int titleLv = _Global.INT32(seed["player"]["title"]);

		HashObject curObj = null;
		// r11.p2 holds the lord title level the recipe needs. A missing entry leaves lv at 0, and
		// then no title requirement is added.
		if (rec["studyReq"]["r11"] != (null))
			curObj = rec["studyReq"]["r11"];
		if (curObj != null)
			lv = _Global.INT32(curObj["p2"]);
		if (lv > 0)
		{
			temp = new Requirement();
			temp.type = YourLv;
			temp.required = LV + " " + lv;
			temp.own = LV + " " + titleLv;
			temp.ok = titleLv >= lv;
			requirement.Push(temp);
		}
		
		/// 建筑的要求
		HashObject curBldObj = rec["studyReq"]["r1"];
		if (curBldObj == null)
			curBldObj = null;

		int neededLv;
		neededLv = default(int);
		int ownLv = 0;

		int buildingType;
		buildingType = default(int);

		// Keys have the form "b<type>", and splitting on 'b' takes the part after it. For example,
		// "b11" splits to "" and "11", giving building type 11.
		if (curBldObj != null && curBldObj.Table.Count != 0)
		{
			var keys = _Global.GetObjectKeys(curBldObj);
			for (int i = 0; i < keys.Length; i++)
			{
				ownLv = 0;
				buildingType = _Global.INT32(((keys [i] as string).Split("b" [0])) [1]);
				// Here neededLv holds the city's highest built level of this type, while ownLv
				// holds the level the recipe asks for.
				neededLv = Building.instance().getMaxLevelForType(buildingType,
					GameMain.instance().getCurCityId());

				ownLv = _Global.INT32(curBldObj[keys [i]]);

				// nLv describes the level the recipe asks for and oLv the city's highest level.
				// Each lookup gives the "level" and "prestige" values shown in the entry.
				var nLv = GameMain.GdsManager.GetGds<GDS_Building>()
				                  .getPrestigeDataFromRealLv(buildingType, ownLv);
				var oLv = GameMain.GdsManager.GetGds<GDS_Building>()
				                  .getPrestigeDataFromRealLv(buildingType, neededLv);

				if (ownLv > 0)
				{
					temp = new Requirement();
					temp.type = Datas.getArString("buildingName.b" + buildingType);
					temp.reqPrestige = _Global.INT32(nLv["prestige"]);
					temp.ownPrestige = _Global.INT32(oLv["prestige"]);
					
					temp.required = LV + " " + _Global.INT32(nLv["level"]);
					temp.own = LV + " " + _Global.INT32(oLv["level"]);
					// The entry passes when the city's highest level of the building is at least
					// the required level.
					temp.ok = neededLv >= ownLv;
					requirement.Push(temp);
				}
			}
		}

		/// 科技的要求 
		int techType = 0;
		HashObject curTechObj = rec["studyReq"]["r2"];
		if (curTechObj == null)
			curTechObj = null;

		neededLv = default(int);
		int curTechType = default(int);
		
		if (curTechObj != null && curTechObj.Table.Count != 0)
		{
			var keys = _Global.GetObjectKeys(curTechObj);
			for (int i = 0; i < keys.Length; i++)
			{
				techType = 0;
				// Keys have the form "t<type>". techType holds the level the recipe asks for, and
				// neededLv holds the player's current research level for that type.
				curTechType = _Global.INT32(((keys [i] as string).Split("t" [0])) [1]);
				neededLv = Research.instance().getMaxLevelForType(curTechType);
				techType = _Global.INT32(curTechObj[keys [i]]);

				if (techType > 0)
				{
					temp = new Requirement();
					temp.type = Datas.getArString("techName.t" + curTechType);
					temp.required = LV + " " + techType;
					temp.own = LV + " " + neededLv;
					temp.ok = neededLv >= techType;
					requirement.Push(temp);
				}
			}
		}

		/// 道具的要求
		UnityScript.Lang.Array costItemList = null;
		// studyCostItem is optional. When it is absent, no item requirements are added.
		if (rec["studyCostItem"] != null)
			costItemList = (UnityScript.Lang.Array)(object[])_Global.GetObjectValues(rec["studyCostItem"]);
		HashObject curItem = null;

		int itemNeedNum;
		itemNeedNum = default(int);
		int itemHaveNum;
		itemHaveNum = default(int);
		int itemId;
		itemId = default(int);

		if (costItemList != null)
		{
			for (int i = 0; i < costItemList.length; i++)
			{
				curItem = costItemList[i] as HashObject;
				if (curItem != null)
				{
					itemId = _Global.INT32(curItem["id"]);
					itemNeedNum = _Global.INT32(curItem["num"]);
					// The required count is shown as a plain number, while the owned count is
					// formatted by NumOnlyToMillion.
					itemHaveNum = (int)MyItems.instance().countForItem(itemId);

					temp = new Requirement();
					temp.type = Datas.getArString("itemName.i" + itemId);
					temp.required = "" + itemNeedNum;
					temp.own = _Global.NumOnlyToMillion(itemHaveNum);
					temp.ok = itemHaveNum >= itemNeedNum;
					requirement.Push(temp);
				}
			}
		}

		// Every collected requirement is converted to a typed array. It is empty when no title,
		// building, tech or item rule applied.
		return (Requirement[])requirement.ToBuiltin(typeof (Requirement));
	}

	/// <summary>
	/// 获取当前配方需要消耗的资源
	/// </summary>
	/// <param name="recipeId">当前配方Id</param>
	/// <returns>当前配方需要消耗的资源</returns>
	public override string getCraftCostRes(string recipeId)
	{
		string str = null;
		var rec = Datas.instance().getOneRecipe(recipeId);

		long ownRes = 0;
		long costRes = 0;

		// The result is the text for the first resource type among 1 to 4 that has a positive
		// cost. For example, with a1 = 0 and a2 = 300 it returns "300 " followed by the name of
		// a2, and later types are ignored. It returns null if all four costs are zero.
		for (int i = 1; i <= 4; i++)
		{
			costRes = _Global.INT64(rec["cost"]["a" + i]);
			ownRes = (long)Resource.instance().getCountForTypeInSeed(i, GameMain.instance().getCurCityId());

			if (costRes > 0)
			{
				str = (costRes + " " + Datas.getArString("ResourceName.a" + i));
				return str;
			}
		}

		return str;
	}

	/// <summary>
	/// 当前配方需要消耗的资源是否足够
	/// </summary>
	/// <param name="recipeId">当前配方Id</param>
	/// <returns>当前配方需要消耗的资源是否足够</returns>
	public override bool isCraftCostResEnough(string recipeId)
	{
		bool result = true;
		var rec = Datas.instance().getOneRecipe(recipeId);
		long ownRes = 0;
		long costRes = 0;

		for (int i = 1; i <= 4; i++)
		{
			costRes = _Global.INT64(rec["cost"]["a" + i]);
			ownRes = (long)Resource.instance().getCountForTypeInSeed(i, GameMain.instance().getCurCityId());

			// A resource type with zero cost is never checked. The result is true when every
			// positive cost is covered by the seed count of the current city.
			if (costRes > 0 && ownRes < costRes)
			{
				result = false;
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// 检查请求 [科技、建筑、士兵、城墙]
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="targetId">Target identifier.</param>
	/// <param name="targetLevel">Target level.</param>
	public override Requirement[] checkreq(string type, int targetId, int targetLevel)
	{
		HashObject res = null;
		// The "b", "u" and "f" types are delegated to the building and troop managers and return
		// at once. Only "t" continues below, using the research table.
		switch (type)
		{
			case "t":
			res = Datas.instance().researchData();
			break;
		case "b":
			return Building.instance().getBuildReqs(targetId, targetLevel).ToArray();
		case "u":
			return (Requirement[])TroopMgr.instance().
				GetTrainAllReqs("u", targetId).ToBuiltin(typeof (Requirement));
		case "f":
			return (Requirement[])TroopMgr.instance().
				GetTrainAllReqs("f", targetId).ToBuiltin(typeof (Requirement));
		}

		Datas data = Datas.instance();
		// flag scales base costs for target levels up to 10 by 2^(targetLevel-1). For example,
		// level 3 gives 4 and level 1 gives 1.
		float flag = UnityEngine.Mathf.Pow(2, (targetLevel - 1));
		UnityScript.Lang.Array requirement = new UnityScript.Lang.Array();
		Requirement temp = null;

		/// 领主等级的要求
		// 单位等级的要求
		int lv = 0;
		// 领主等级
		int titleLv = _Global.INT32(seed["player"]["title"]);

		// In r11.p2, an a0 of 1 means a1 is an absolute title level. Otherwise a1 is added to the
		// player's own title. For example, a0 = 0, a1 = 2 and title 5 give a required level of 7.
		HashObject curObj = res [type + targetId] ["r"] ["r11"] ["p2"];
		if (curObj != null)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(curObj ["a" + 0].Value, 1))
				lv = Convert.ToInt32(curObj ["a" + 1].Value);
			else
				lv = titleLv + _Global.INT32(curObj ["a" + 1]);
			if (lv > 0)
			{
				temp = new Requirement();
				temp.type = YourLv;
				temp.required = LV + " " + lv;
				temp.own = LV + " " + titleLv;
				temp.ok = titleLv >= lv;
				requirement.Push(temp);
			}
		}

		/// 建筑的要求
		HashObject curBldObj = res [type + targetId] ["r"] ["r1"];
		int neededLv;
		neededLv = default(int);
		int ownLv = 0;
		int type2;
		type2 = default(int);

		// Building rules use the same absolute-or-relative form, but relative offsets are added to
		// targetLevel. For example, targetLevel 4 with a1 = -1 needs level 3.
		if (curBldObj.Table.Count != 0)
		{
			var keys = _Global.GetObjectKeys(curBldObj);
			for (int i = 0; i < keys.Length; i++)
			{
				ownLv = 0;
				type2 = _Global.INT32(((keys [i] as string).Split("b" [0])) [1]);
				neededLv = Building.instance().getMaxLevelForType(type2, GameMain.instance().getCurCityId());

				if (_Global.INT32(curBldObj [keys [i]] ["a" + 0]) == 1)
					ownLv = _Global.INT32(curBldObj [keys [i]] ["a" + 1]);
				else
					ownLv = targetLevel + _Global.INT32(curBldObj [keys [i]] ["a" + 1]);

				/// 科技中心建筑只需要大于或者等于即可
				if (type == "t" && type2 == 11)
					ownLv = UnityEngine.Mathf.Max(ownLv, targetLevel);

				// A required level of 0 or below adds no entry. For building type 11 on research,
				// the required level was first raised to at least targetLevel.
				if (ownLv > 0)
				{
					neededLv = Building.instance().getMaxLevelForType(type2, GameMain.instance().getCurCityId());

					var nLv = GameMain.GdsManager.GetGds<GDS_Building>()
					                  .getPrestigeDataFromRealLv(type2, ownLv);
					var oLv = GameMain.GdsManager.GetGds<GDS_Building>()
					                  .getPrestigeDataFromRealLv(type2, neededLv);
					
					temp = new Requirement();
					temp.type = Datas.getArString("buildingName.b" + type2);
					temp.reqPrestige = _Global.INT32(nLv["prestige"]);
					temp.ownPrestige = _Global.INT32(oLv["prestige"]);
					
					temp.required = LV + " " + _Global.INT32(nLv["level"]);
					temp.own = LV + " " + _Global.INT32(oLv["level"]);
					// The entry passes when the city's highest level of this building type reaches
					// the required level.
					temp.ok = neededLv >= ownLv;
					requirement.Push(temp);
				}
			}
		}

		/// 科技的要求 
		int curTechObj = 0;
		HashObject curTechObjLv = res [type + targetId] ["r"] ["r2"];
		int type3;
		type3 = default(int);
		int j2;
		j2 = default(int);

		if (curTechObjLv.Table.Count != 0)
		{
			var keys = _Global.GetObjectKeys(curTechObjLv);
			for (int i = 0; i < keys.Length; i++)
			{
				curTechObj = 0;
				type3 = _Global.INT32(((keys [i] as string).Split("t" [0])) [1]);
				j2 = Research.instance().getMaxLevelForType(type3);

				// Tech rules follow the same form. An a0 of 1 is absolute, and otherwise the a1
				// offset is added to targetLevel. The result is compared with the player's current
				// level for that research.
				if (_Global.INT32(curTechObjLv [keys [i]] ["a" + 0]) == 1)
					curTechObj = _Global.INT32(curTechObjLv [keys [i]] ["a" + 1]);
				else
					curTechObj = targetLevel + _Global.INT32(curTechObjLv [keys [i]] ["a" + 1]);

				if (curTechObj > 0)
				{
					temp = new Requirement();
					temp.type = Datas.getArString("techName.t" + type3);
					temp.required = LV + " " + curTechObj;
					temp.own = LV + " " + j2;
					temp.ok = j2 >= curTechObj;
					requirement.Push(temp);
				}
			}
		}

		// Above level 10, costs switch from base × 2^(targetLevel-1) to base × 2^9 × 100. For
		// example, a base of 10 costs 40 at level 3 but 512000 at level 12.
		float resNeed = UnityEngine.Mathf.Pow(2, 9);
		Resource resour = Resource.instance();
		// Resource type 0 is read with getCountForType, while types 1 to 4 below use the seed
		// counts.
		long ownRes = (long)resour.getCountForType(0, GameMain.instance().getCurCityId());
		long costRes;

		if (targetLevel > 10)
		{
			costRes = (long)(_Global.INT32(res [type + targetId] ["c"] ["a" + 0]) * resNeed * 100);
		} else
		{
			costRes = (long)(_Global.INT32(res [type + targetId] ["c"] ["a" + 0]) * flag);
		}
		if (costRes > 0)
		{
			temp = new Requirement();
			temp.type = Datas.getArString("ResourceName.a" + 0);
			temp.typeId = 0;
			temp.required = _Global.NumSimlify(costRes);
			temp.own = _Global.NumOnlyToMillion(ownRes);
			temp.ok = ownRes >= costRes;
			requirement.Push(temp);
		}

		long ownResInSeed;
		ownResInSeed = default(long);
		long costResInSeed;
		costResInSeed = default(long);
		// j2 is reused as the loop counter over resource types 1 to 4. In this loop, ownResInSeed
		// holds the cost and costResInSeed the amount the city holds.
		for (j2 = 1; j2 <= 4; j2++)
		{
			if (targetLevel > 10)
			{
				ownResInSeed = (long)(_Global.INT32(res [type + targetId] ["c"] ["a" + j2]) * resNeed * 100);	
			} else
			{
				ownResInSeed = (long)(_Global.INT32(res [type + targetId] ["c"] ["a" + j2]) * flag);
			}

			costResInSeed = (long)resour.getCountForTypeInSeed(j2, GameMain.instance().getCurCityId());

			if (ownResInSeed > 0)
			{
				temp = new Requirement();
				temp.type = Datas.getArString("ResourceName.a" + j2);
				temp.typeId = j2;
				temp.required = _Global.NumSimlify(ownResInSeed);
				temp.own = _Global.NumOnlyToMillion(costResInSeed);
				// The entry passes when the held amount is at least the scaled cost.
				temp.ok = costResInSeed >= ownResInSeed;
				requirement.Push(temp);
			}
		}

		long neededGems = 0;

		/// 金币的要求
		neededGems = _Global.INT32(res [type + targetId] ["c"] ["a" + 7]) * 2000;
		// costGems is the amount of resource type 7 held in the seed. The needed amount is the a7
		// cost × 2000.
		double costGems = resour.getCountForTypeInSeed(7, GameMain.instance().getCurCityId());
		// The type-7 requirement is only shown for target levels above 10.
		if (neededGems > 0 && targetLevel > 10)
		{
			temp = new Requirement();
			temp.type = Datas.getArString("ResourceName.a" + 7);
			temp.typeId = 7;
			temp.required = _Global.NumSimlify(neededGems);
			temp.own = _Global.NumOnlyToMillion((long)costGems);
			temp.ok = costGems >= neededGems ? true : false;
			requirement.Push(temp);
		}

		/// 人口的要求
		long neededPopulation;
		neededPopulation = default(long);
		// Population cost is always scaled by flag, even above level 10. For example, a5 = 100 at
		// level 4 needs 800 idle population.
		neededPopulation = (long)(_Global.INT32(res [type + targetId] ["c"] ["a" + 5]) * flag);
		int ownPopulation = (int)resour.populationIdle(GameMain.instance().getCurCityId());
		if (neededPopulation > 0)
		{
			temp = new Requirement();
			temp.type = Population; 
			temp.required = _Global.NumSimlify(neededPopulation);
			temp.own = _Global.NumOnlyToMillion(ownPopulation);
			temp.ok = ownPopulation >= neededPopulation;
			requirement.Push(temp);
		}

		long reqItemId = _Global.INT32(res [type + targetId] ["c"] ["a" + 11]);
		// The owned count is always read for this one fixed item id. The a11 cost says how many of
		// it are needed.
		int id = 4123;
		long ownitem = MyItems.instance().countForItem(id);
		// Like the type-7 requirement, the item requirement applies only above level 10.
		if (reqItemId > 0 && targetLevel > 10)
		{
			temp = new Requirement();
			temp.type = Datas.getArString("itemName.i" + id);
			temp.required = "" + reqItemId;
			temp.own = _Global.NumOnlyToMillion(ownitem);
			temp.ok = ownitem >= reqItemId;
			requirement.Push(temp);
		}

		return (Requirement[])requirement.ToBuiltin(typeof (Requirement));
	}

	/// <summary>
	/// 计算建筑类需要的资源转换为gems数量（升级过程中的购买功能）
	/// </summary>
	/// <param name="requirements">requirement条件（已经充足）.</param>
	private float priv_calBuildCostResToGems(System.Collections.Generic.IEnumerable<Requirement> requirements,
		int curLevel, int targetId)
	{
		// 根据需求计算，得到所有需要补充的资源开销=》转换为等额的gems
		long costRes = 0;
		// r7togem from the seed converts a type-7 cost into resource-equivalent units before the
		// gem conversion.
		float valueGems = 0;
		float convRes7 =
			_Global.FLOAT(GameMain.instance().getSeed()["r7togem"].Value);
		
		// Requirements are matched to resources by comparing their type label with the localized
		// resource names a0 to a4 and a7. Each match adds the building's cost for that resource at
		// curLevel.
		foreach (Requirement requirement in requirements)
		{
			for (int i = 0; i <= 4; i++)
			{
				if (requirement.type == Datas.getArString("ResourceName.a" + i))
					costRes += _Global.INT32(GameMain.GdsManager.
						GetGds<GDS_Building>().getCostResource(targetId, curLevel, i));
			}

			if (requirement.type == Datas.getArString("ResourceName.a" + 7))
				costRes = (long)(costRes + _Global.INT32((GameMain.GdsManager.GetGds<GDS_Building>()).
					getCostResource(targetId, curLevel, 7)) * convRes7);
		}

		// For example, 250000 resource gives 55 gems and 10000 gives 2.2. A zero or negative total
		// returns 0.
		valueGems = (costRes * 55f / 250000f);
		return valueGems <= 0 ? 0 : valueGems;
	}

	/// <summary>
	/// 由costRes计算需要的总gems
	/// </summary>
	/// <returns>The total resource to gems with cost.</returns>
	/// <param name="costRes">Cost res.</param>
	public static int CalcTotalResourceToGemsWithCost(int costRes)
	{																	 
		// The result is truncated to int. For example, 5000 gives 1.1, which becomes 1, and any
		// cost below 4546 gives 0.
		int valueGems = (int)(costRes * 55f / 250000f);
		return valueGems <= 0 ? 0 : valueGems;
	}

	/// <summary>
	/// 根据requirements内容计算需要的资源==》折算为gems
	/// </summary>
	/// <param name="requirements">Requirements.</param>
	/// <param name="type">Type.</param>
	/// <param name="curLevel">Current level.</param>
	public override float calResouceToGems(string type, 
		System.Collections.Generic.IEnumerable<Requirement> requirements, int curLevel, int targetId)
	{
		// Null requirements return 0. An empty sequence also ends at 0, because nothing is summed.
		if(requirements == null)
		{
			return 0;
		}
		
		HashObject researchData = null;
		// For "b", curLevel + 1 is passed, so the building cost is looked up at the next level.
		// Any type other than "t" or "b" returns 0.
		switch (type)
		{
			case "t":
			researchData = Datas.instance().researchData();
			break;
		case "b":
			return priv_calBuildCostResToGems(requirements, curLevel + 1, targetId);
		default:
			return 0;
		}
		
		Datas data = Datas.instance();
		Resource resource = Resource.instance();
		// resRatio is 2^curLevel, which equals checkreq's 2^(targetLevel-1) when curLevel is the
		// level before the target. That is why the branch below splits at curLevel > 9, matching
		// checkreq's targetLevel > 10.
		float resRatio = UnityEngine.Mathf.Pow(2, curLevel);
		float resNeed = UnityEngine.Mathf.Pow(2, 9);

		long costRes = 0;
		foreach (Requirement requirement in requirements)
		{
			if (curLevel > 9)
			{
				for (int i = 0; i <= 4; i++)
				{
					if (requirement.type == Datas.getArString("ResourceName.a" + i))
						costRes = (long)(costRes + _Global.INT32(researchData [type + targetId] ["c"] ["a" + i]) * resNeed * 100);
				}

				// Type 7 is only counted above level 9, converted as a7 × 2000 × r7togem.
				if (requirement.type == Datas.getArString("ResourceName.a" + 7))
					costRes = (long)(costRes + _Global.INT32(researchData [type + targetId] ["c"] ["a" + 7]) * 2000 *
					_Global.FLOAT(GameMain.instance().getSeed()["r7togem"].Value));

			} else
			{
				for (int i = 0; i <= 4; i++)
				{
					if (requirement.type == Datas.getArString("ResourceName.a" + i))
						costRes = (long)(costRes + _Global.INT32(researchData [type + targetId] ["c"] ["a" + i]) * resRatio);
				}
			}
		}
		
		// The summed resource total is converted at the same 55 per 250000 ratio.
		float valueGems = (costRes * 55f / 250000f);
		return valueGems <= 0 ? 0 : valueGems;
	}
	
	// Utility instantFinishPreQueue
	public override void instantFinishPreQueue(QueueItem element, int gems, int type)
	{
		// The remaining time of the queue item drives both the gem cost and the speed-up item
		// list.
		var totalTime = element.timeRemaining;
		string item = null;
		int totalGems = 0;
		
		// The technology tree uses its own gem cost and item list, and every other action type
		// uses the general ones.
		if(type == SpeedUp.PLAYER_ACTION_TECHNOLOGYTREE)
		{		
			totalGems = SpeedUp.instance().getTechGemCost((int)totalTime);
			item = SpeedUp.instance().getTechSpeedUpItemListString((int)totalTime);
		}else{
			totalGems = SpeedUp.instance().getTotalGemCost((int)totalTime);
			item = SpeedUp.instance().getItemListString((int)totalTime);
		}
		
		// C#中的switch不能包含变量
		int biType = 0;
		string msg = null;
		// Only construct, research and technology tree get a message, with BI types 1, 2 and 9.
		// Any other type leaves biType at 0 and msg null.
		if (type == SpeedUp.PLAYER_ACTION_CONSTRUCT)
		{
			biType = 1;
			msg = Datas.getArString("BuildingModal.QueueFull");
		}
		else if (type == SpeedUp.PLAYER_ACTION_RESEARCH)
		{
			biType = 2;
			msg = Datas.getArString("ResearchModal.QueueFull");
		}
		else if (type == SpeedUp.PLAYER_ACTION_TECHNOLOGYTREE)
		{
			biType = 9;
			msg = Datas.getArString("TechModal.QueueFull");
		}
		
		// The callback forwards the price and buy flag chosen in the dialog, along with the item
		// list and the queue element id. It also passes the payment element's price, or an empty
		// string when there is no element.
		InstantFinishEvent(totalTime, gems, msg, biType, new CompilerGenerated.uf((directBuyFlag, curPrice, paymentData) => 
		                   {
			SpeedUp.instance().useInstantSpeedUp(type,
				curPrice, item,
				element.id, directBuyFlag,
				paymentData != null ? paymentData.price : string.Empty);
		}));
	}

	public override void InstantFinishEvent(long totalTime, int gems, 
		string msg, int BiType, CompilerGenerated.uf onOKCallback)
	{
		// A gem cost of zero shows no dialog.
		if (gems == 0)
			return;
		
		float msgTxtX = 68.6f;
		float msgTxtY = 100.1f;
		float paymentX = 142.32f;
		float paymentY = 264.8f;
		float paymentW = 40.5f;
		float paymentH = 12.5f;
		
		Hashtable ht = null;
		EventDoneDialog dialog = MenuMgr.getInstance().getEventDoneDialog();
		dialog.SetExtraLabeTxtColor(FontColor.EVENTDONEDIALIG);
		
		// currencyNum is the player's gem balance and decides which branch runs at the end.
		long currencyNum = Payment.instance().Gems;
		int curPrice = 0;
		
		KBN.Payment.PaymentElement element = null;
		int directBuyFlag = 1; // GM控制改为直接购买或是只有点选的时候购买
		UnityScript.Lang.Array biContent = null;
		
		// A directbuyType value in the seed overrides the default of 1. It decides how curPrice is
		// rounded below.
		if (seed["directbuyType"] != null)
			directBuyFlag = _Global.INT32(seed["directbuyType"]);
		
		dialog.setLayout(560, 360);
		dialog.btnConfirm.rect = new UnityEngine.Rect(83.8f, 230, 386, 85);
		dialog.btnConfirm.changeToGreenNew();
		dialog.setMsgLayout((int)msgTxtX, (int)msgTxtY, 450, 120);
		dialog.setextraLabeLayout(84, 220, 380, 70);
		dialog.setIconLayout((int)paymentX, (int)paymentY, (int)paymentW, (int)paymentH);
		
		dialog.extraLabe.mystyle.imagePosition = UnityEngine.ImagePosition.ImageLeft;
		dialog.extraLabe.mystyle.normal.textColor = new UnityEngine.Color(1, 1, 1, 1);
		dialog.extraLabe.image = TextureMgr.instance().LoadTexture("resource_icon_gems", TextureType.ICON);
		
		
		int directBuyPrice = 0;
		// BiType 9 matches the technology tree case from instantFinishPreQueue, so the tech gem
		// cost is used there.
		if (BiType == 9)
			directBuyPrice = SpeedUp.instance().getTechGemCost((int)totalTime);
		else
			directBuyPrice = SpeedUp.instance().getTotalGemCost((int)totalTime);

		
		// This handler is used when the balance covers the cost. It closes the dialog, calls back
		// with flag 1 and directBuyPrice, then logs BI event 7.
		var buyBtnOnclickHandler = new CompilerGenerated.ug(() =>
		                                                    {
			// 需要弹出的框
			MenuMgr.getInstance().PopMenu("");
			// 点击确认按键后的操作
			onOKCallback(1, directBuyPrice, null);
			
			// The BI payload holds directBuyPrice twice, an empty price string and the value 1.
			biContent = new UnityScript.Lang.Array();
			biContent.Add(directBuyPrice);
			biContent.Add(directBuyPrice);
			biContent.Add("");
			biContent.Add(1);
			
			UnityNet.SendDirectPaymentBI(7, BiType, biContent);
		});
		
		// This runs as the completion of Payment.BuyItem. It calls back with flag 2, curPrice and
		// the chosen element, then clears element.
		var purchaseToComRegistor = new CompilerGenerated.ug(() =>
		                                                    {
			onOKCallback(2, curPrice, element);
			element = null;
		});
		
		// The lambdas capture the local variables element and curPrice, not their values at
		// creation. They see assignments made later, such as curPrice set in the final branch.
		var enoughBalanceBtnText = new CompilerGenerated.ug(() =>
		                                                    {
			if (element != null)
			{
				// BIlog tracking
				biContent = new UnityScript.Lang.Array();
				biContent.Add(directBuyPrice);
				biContent.Add(curPrice);
				biContent.Add(element.price);
				biContent.Add(2);
				
				// BI event 8 is logged before the purchase starts. The dialog is popped before
				// BuyItem is called.
				UnityNet.SendDirectPaymentBI(8, BiType, biContent);
				
				MenuMgr.getInstance().PopMenu("");
				Payment.instance().BuyItem(element, purchaseToComRegistor);
			}
		});
		
		var notEnoughBalanceBtnText = new CompilerGenerated.ug(() =>
		{																			   
			// A payment product is looked up for curPrice. If there is none, the dialog is closed
			// and nothing else happens.
			element = Payment.instance().getDBProductIdByCurrency(curPrice);
			if (element is null)
			{
			  	MenuMgr.getInstance().PopMenu("");
			  	return;
			}

			// The discount layout is used only when directbuyType is 2, gems is above 10 and gems
			// exceeds curPrice. Since curPrice is rounded down, gems 47 gives a curPrice of 40,
			// which qualifies.
			if (directBuyFlag == 2 && gems > 10 && gems > curPrice)
			{
				dialog.btnConfirm.rect = new UnityEngine.Rect(79, 230, 408, 85);
				dialog.setextraLabeLayout(79, 230, 408, 85);
			  
			  	ht = new Hashtable {
					{ "Msg", msg },
					{ "btnTxt", " " },
					{ "isShowCloseButton", true },
					{ "btnHandler", enoughBalanceBtnText },
					{
						"extraLabel",
						directBuyPrice + "    " + element.price + " " + Datas.getArString("SpeedUp.BuyInstantFinish")
					},
					{ "MainIcon", "Textures/UI/decoration/discount" },
					{ "isLineShown", false }
			  	};

		  	}else
			{
				ht = new Hashtable {
					{ "Msg", msg },
					{ "btnTxt", " " },
					{ "isShowCloseButton", true },
					{ "btnHandler", enoughBalanceBtnText },
					{ "extraLabel", element.price + " " + Datas.getArString("SpeedUp.BuyInstantFinish") },
					{ "isLineShown", false }
				};
				
				dialog.extraLabe.image = null;
				dialog.setextraLabeLayout(79, 255, 408, 120);
		  	}

		  	// In both layouts the button handler is enoughBalanceBtnText, so confirming starts the
		  	// purchase of element.
		  	MenuMgr.getInstance().PushEventDoneDialog(ht);
			
			// BIlog tracking
			biContent = new UnityScript.Lang.Array();
			biContent.Add(directBuyPrice);
			biContent.Add(curPrice);
			biContent.Add(element.price);
			biContent.Add(2);
			UnityNet.SendDirectPaymentBI(1, BiType, biContent);
		});
		
		// When the balance covers the cost, the confirm dialog shows the gem price and logs BI
		// event 1 straight away.
		if (currencyNum >= gems)
		{
			ht = new Hashtable
			{
				{ "Msg", msg },
				{ "btnTxt", " " },
				{ "isShowCloseButton", true },
				{ "btnHandler", buyBtnOnclickHandler },
				{ "extraLabel", gems + "    " + Datas.getArString("SpeedUp.BuyInstantFinish") },
				{ "isLineShown", false }
			};
			
			dialog.btnConfirm.rect = new UnityEngine.Rect(84, 212, 386, 85);
			MenuMgr.getInstance().PushEventDoneDialog(ht);
			
			// BILog tracking
			biContent = new UnityScript.Lang.Array();
			biContent.Add(directBuyPrice);
			biContent.Add(directBuyPrice);
			biContent.Add("");
			biContent.Add(1);
			
			UnityNet.SendDirectPaymentBI(1, BiType, biContent);
			
		}else
		{
			// Flag 1 rounds the price up to a multiple of 10, so 47 gives 50. Flag 2 rounds down,
			// so 47 gives 40 and 7 gives 0, which is raised to 10. Any other flag leaves curPrice
			// at 0.
			if (directBuyFlag == 1) // 直接购买
			{
				curPrice = (gems + 9) / 10 * 10;
			}else if (directBuyFlag == 2)
			{
				curPrice = gems / 10 * 10;
				if (curPrice == 0)
					curPrice = 10;
			}
			
			MenuMgr.getInstance().PushPaymentMenu();
		}	
	}
}
