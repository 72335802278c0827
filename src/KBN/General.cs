using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;
using ICallable = Boo.Lang.ICallable;

namespace KBN
{
	// The player's knights (generals): their cities, jobs, names, experience and status. The game's
	// General (global namespace) holds the logic.
	[Serializable]
	public abstract class General
	{
		[NonSerialized]
		public static General singleton;

		// seed: knights.city<id>.knt<kid> = { knightId, knightName, knightRemark, knightLevel, experience,
		// knightStatus, knightEnergy, ... }; leaders.city<id>.<job>KnightId; cities.a<i>.a0 = city id.
		protected HashObject seed;

		// A knight's name as shown: the localized name of its base name (knightName.<name>), else the base name.
		public static string getKnightNameByCityOrderAndName(string name, int cityOrder)
		{
			if (string.IsNullOrEmpty(name))
			{
				return "";
			}
			string key = "knightName." + name;
			if (Datas.IsExistString(key))
			{
				return Datas.getArString(key);
			}
			return name;
		}

		// The tile of a knight's portrait in the general sprite: named after the knight's base name.
		public static string getGeneralTextureName(string name, int cityOrder)
		{
			return name == null ? "" : name;
		}

		// A knight's name as shown, from its base name and its city's order: the name it was given
		// (knightRemark) when it has one, as getKnightName shows it, else its localized base name.
		public string getKnightShowName(string name, int cityOrder)
		{
			if (seed != null && seed["cities"] != null && seed["knights"] != null)
			{
				HashObject cities = seed["cities"];
				for (int i = 0; i < cities.Table.Count; i++)
				{
					HashObject city = cities["a" + i];
					if (city == null || _Global.INT32(city["a6"]) != cityOrder || seed["knights"]["city" + _Global.GetString(city["a0"])] == null)
					{
						continue;
					}
					foreach (DictionaryEntry kn in seed["knights"]["city" + _Global.GetString(city["a0"])].Table)
					{
						HashObject knight = kn.Value as HashObject;
						string remark = knight == null ? null : _Global.GetString(knight["knightRemark"]);
						if (knight != null && _Global.GetString(knight["knightName"]) == name && !string.IsNullOrEmpty(remark))
						{
							return remark;
						}
					}
				}
			}
			return getKnightNameByCityOrderAndName(name, cityOrder);
		}

		public string getKnightShowNameById(int knightId)
		{
			return getKnightNameInTotalCities(knightId);
		}

		// The portrait tile of a knight of any of the player's cities.
		public string getKnightTexNameById(int knightId)
		{
			if (seed == null || seed["knights"] == null)
			{
				return "";
			}
			foreach (DictionaryEntry city in seed["knights"].Table)
			{
				HashObject knight = (city.Value as HashObject)["knt" + knightId];
				if (knight != null && knight["knightName"] != null)
				{
					string cityKey = city.Key as string;
					int cityOrder = GameMain.instance().getCityOrderWithCityId(_Global.INT32(cityKey.Substring(4)));
					return getGeneralTextureName(_Global.GetString(knight["knightName"]), cityOrder);
				}
			}
			return "";
		}

		public abstract void init(HashObject sd);
		public abstract void ParseKnights(Knights knights);
		public abstract int LastTab { get; set; }
		public abstract Array getKinghtsList();
		public abstract Array getMarchAbleKinghtList(int selectedKinghtId);
		public abstract Array getIdleKinghtsList();
		public abstract void setGeneralStatus(int cityId, int knightId, int status);
		public abstract int getGeneralStatus(int cityId, int knightId);
		public abstract void refreshGeneralStatus(ICallable mfunc, int selectedKinghtId);
		protected abstract int lvSortFunc(object a, object b);
		public abstract void useExpBoost(int iid, int knightId, ICallable okCallback, ICallable errorFunc);
		public abstract void assignJob(int pos, int kid, ICallable okCallback);
		public abstract int[] calcExpLvl(string kid);
		public abstract int[] calcExpLvl(string kid, int knightCityId);
		public abstract void unassignKnight(int positionId, int iKnightId, ICallable okCallback);
		public abstract float combatBonus();
		public abstract float politicsBonus();
		public abstract float intelligenceBonus();
		public abstract bool InsertFteKnight(HashObject knightObj);
		public abstract void RemoveFteKnight(HashObject knightObj);
		public abstract void ClearFteKnights();
		public abstract bool HasFteKnight();
		public abstract Array getGenerals();
		public abstract int[] GetGeneralIDs();
		public abstract Array getUnassignedGenerals();
		public abstract Array getLeaders();
		public abstract int getLeadersalary(int generalId);
		public abstract long getLeadersalarySum(int cityId);
		public abstract int getLeaderSalaryRate();
		public abstract int getPosition(string kid);
		public abstract bool isRenamedKnithtName(int id);
		public abstract string getKnightName(int id);
		public abstract void setKnightName(int id, string newName);
		public abstract string getKnightNameInTotalCities(int id);
		public abstract string getOriginalKnightName(int id);
		public abstract string getOriginalKnightNameInTotalCities(int id);
	}
}
