/*
 * Answers questions about workshop recipes and sends study and craft requests. Recipe definitions
 * are read from Datas on every call, while study status lives in a HashObject that init takes from
 * the seed. Resource checks and post-craft deductions go to Utility.instance(), so that singleton
 * must be set before those methods run.
 */
using System;
using System.Collections.Generic;

namespace KBN
{
	// The workshop's recipes. Game data "recipes": "<recipeId>" -> { recipeId, type ("ruby",
	// "sapphire", "emerald", "diamond"), needStudy, studyReq, studyCostItem, cost { a1..a4 },
	// costItem [ { id, num } ], reward { id, num } }. The seed's "recipeStudy": "<recipeId>" -> "1"
	// once studied. recipeStudy.php / recipeCraft.php (recipeId, cityId) study and craft one.
	public class WorkShop
	{
		private static WorkShop singleton;

		/// <summary>
		/// This starts empty and is replaced by init. A null seed, or a seed without recipeStudy,
		/// gives a fresh empty object.
		/// </summary>
		private HashObject studied = new HashObject();

		public static WorkShop instance()
		{
			if (singleton == null)
			{
				singleton = new WorkShop();
			}
			return singleton;
		}

		public void init(HashObject seed)
		{
			studied = seed == null || seed["recipeStudy"] == null ? new HashObject() : seed["recipeStudy"];
		}

		private static HashObject recipe(string recipeId)
		{
			return Datas.instance().getOneRecipe(recipeId);
		}

		public bool needStudyRecipe(string recipeId)
		{
			HashObject r = recipe(recipeId);
			return r != null && _Global.GetBoolean(r["needStudy"]);
		}

		public bool hasStudyRecipe(string recipeId)
		{
			// Only the exact string "1" counts as studied, so any other status stored through
			// setRecipeStudyStatus reads as not studied.
			return _Global.GetString(studied[recipeId]) == "1";
		}

		public void setRecipeStudyStatus(string recipeId, string status)
		{
			// The change is local only: nothing is sent, and a later init replaces the whole
			// table.
			studied[recipeId] = new HashObject(status);
		}

		public UnityScript.Lang.Array getStudyRequirements(string recipeId)
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			// A null result from Utility yields an empty array rather than null.
			Requirement[] reqs = Utility.instance().checkRecipeStudyReq(recipeId);
			if (reqs != null)
			{
				for (int i = 0; i < reqs.Length; i++)
				{
					list.Add(reqs[i]);
				}
			}
			return list;
		}

		public bool isCraftCostResEnough(string recipeId)
		{
			return Utility.instance().isCraftCostResEnough(recipeId);
		}

		public string getCraftCostRes(string recipeId)
		{
			return Utility.instance().getCraftCostRes(recipeId);
		}

		// The items a craft uses: HashObjects { id, num }.
		public object[] getCraftCostItems(string recipeId)
		{
			HashObject r = recipe(recipeId);
			// An unknown recipe gives an empty array, so isCraftCostItemsEnough then returns true.
			return r == null ? new object[0] : _Global.GetObjectValues(r["costItem"]);
		}

		public bool isCraftCostItemsEnough(string recipeId)
		{
			object[] items = getCraftCostItems(recipeId);
			for (int i = 0; i < items.Length; i++)
			{
				HashObject item = items[i] as HashObject;
				// Entries that are not HashObjects are skipped. For example, with an entry of id 5
				// and num 3, owning 2 of item 5 fails the check, while owning 3 passes it.
				if (item != null && MyItems.instance().countForItem(_Global.INT32(item["id"])) < _Global.INT32(item["num"]))
				{
					return false;
				}
			}
			return true;
		}

		public void SubResAndItemAfterCraftSuccess(string recipeId)
		{
			Utility.instance().SubResAndItemAfterCraftSuccess(recipeId);
		}

		private object[] recipesOfType(string type)
		{
			List<object> list = new List<object>();
			// All recipes are read anew on each call, and only those whose type string matches
			// exactly, such as "ruby", are kept.
			HashObject all = Datas.instance().getGameData() == null ? null : Datas.instance().getGameData()["recipes"];
			object[] recipes = _Global.GetObjectValues(all);
			for (int i = 0; i < recipes.Length; i++)
			{
				HashObject r = recipes[i] as HashObject;
				if (r != null && _Global.GetString(r["type"]) == type)
				{
					list.Add(r);
				}
			}
			return list.ToArray();
		}

		public object[] getRubyListData()
		{
			return recipesOfType("ruby");
		}

		public object[] getSapphireListData()
		{
			return recipesOfType("sapphire");
		}

		public object[] getEmeraldListData()
		{
			return recipesOfType("emerald");
		}

		public object[] getDiamondListData()
		{
			return recipesOfType("diamond");
		}

		public void reqRecipeStudy(string recipeId, Action<HashObject> okFunc)
		{
			send("recipeStudy.php", recipeId, okFunc);
		}

		public void reqRecipeCraft(string recipeId, Action<HashObject> okFunc)
		{
			send("recipeCraft.php", recipeId, okFunc);
		}

		private void send(string name, string recipeId, Action<HashObject> okFunc)
		{
			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("recipeId", recipeId);
			// The city id is read at send time, so the request targets whichever city is current
			// at that moment.
			form.AddField("cityId", GameMain.instance().getCurCityId());
			UnityNet.shortRequest(name, form, new Action<HashObject>(delegate(HashObject result)
			{
				if (okFunc != null)
				{
					okFunc(result);
				}
			}), new Action<string, string>(delegate(string msg, string errorCode)
			{
				// On failure, the error is shown through ErrorMgr and okFunc is not called.
				ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, msg, null));
			}));
		}
	}
}
