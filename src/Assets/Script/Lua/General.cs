/*
 * Reads and updates the generals (knights) of the player's cities in one shared seed HashObject:
 * knights live under seed["knights"]["city<id>"]["knt<id>"], and leader posts under
 * seed["leaders"]["city<id>"]. instance() creates the object lazily, and init must store the seed
 * before any query runs. The query methods list, filter and sort the current city's knights, and
 * work out names, posts, salaries and bonuses from that seed. The request methods send a call
 * through UnityNet, and a ResultCallback then patches the seed and invokes the caller's ICallable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using UnityEngine;
using _ = KBN._Global;
using Array = UnityScript.Lang.Array;
using Object = System.Object;
using ICallable = Boo.Lang.ICallable;

[System.Serializable]
public class General : KBN.General
{
    /// <summary>
    /// Salary per knight level, set to 20 in the constructor; getLeadersalary multiplies by it and
    /// getLeaderSalaryRate exposes it.
    /// </summary>
    private int salaryRate;
    public General()
    {
        this.salaryRate = 20;
    }

    /// <summary>
    /// Post ids sent to the server and matched to leader slots: URBAN to resourcefulnessKnightId,
    /// CONSTRUCTION to politicsKnightId, PRAETORIAN to combatKnightId, ACADEMIC to
    /// intelligenceKnightId, DEFENSE to defenseKnightId.
    /// </summary>
    [System.NonSerialized]
    public static int POS_URBAN = 11;
    [System.NonSerialized]
    public static int POS_PRAETORIAN = 13;
    [System.NonSerialized]
    public static int POS_ACADEMIC = 14;
    [System.NonSerialized]
    public static int POS_CONSTRUCTION = 12;
    [System.NonSerialized]
    public static int POS_DEFENSE = 15;

    /// <summary>
    /// Lazily creates the shared instance and, on first creation only, registers ResetInstance with
    /// the game restart so the next call after a restart builds a fresh object.
    /// </summary>
    public static General instance()
    {
        if (KBN.General.singleton == null)
        {
            KBN.General.singleton = new General();
            GameMain.instance().resgisterRestartFunc(new Func<object>(ResetInstance));
        }
        return KBN.General.singleton as General;
    }

    /// <summary>
    /// Clearing the singleton makes the next instance() call create a new General and register the
    /// reset again.
    /// </summary>
    private static object ResetInstance()
    {
        KBN.General.singleton = null;
        return null;
    }
    
	#region Overrides
	/// <summary>
	/// Must run before any other method, since every lookup reads this.seed; it also initializes
	/// GearData.
	/// </summary>
	public override void init (HashObject sd)
	{
		this.seed = sd;
		GearData.Instance().Init();
	}
	
	/// <summary>
	/// The Knights object parses itself from this seed; a null argument is ignored.
	/// </summary>
	public override void ParseKnights(Knights knights)
	{
		if ((knights != null))
		{
			((IParser)knights).Parse(this.seed);
		}
	}

    public override int LastTab
    {
        get;
        set;
    }
    /// <summary>
    /// Wraps every knight of the current city in a GeneralInfoVO, including locked or assigned
    /// ones; when the city table is null the result is an empty array.
    /// </summary>
    public override Array getKinghtsList()
	{
		Array ret = new Array();
		int curCityId = GameMain.instance().getCurCityId();
		Hashtable generals = this.seed["knights"][("city" + curCityId)].Table;
        if(generals == null)
            return ret;
		foreach(DictionaryEntry generalPair in generals)
		{
			Object generalData = ((HashObject)(generalPair.Value)).Value;
			GeneralInfoVO generalVO = new GeneralInfoVO();
			generalVO.mergeDataFrom(generalData);
            ret.push(generalVO);
		}
		return ret;
	}
	
	/// <summary>
	/// Starts from the idle list (already sorted by level and experience) and keeps that order,
	/// dropping entries that are not HashObjects or are locked, then converts each one to a
	/// GeneralInfoVO.
	/// </summary>
	public override Array getMarchAbleKinghtList (int selectedKinghtId)
	{
		Array ret = new Array();
		Array idleKinghts = this.getIdleKinghtsList();
		GeneralInfoVO curVO = null;
		foreach( Object kinghtObj in idleKinghts)
		{
			HashObject curDic = kinghtObj as HashObject;
			if ((curDic == null))
			{
				continue;
			}
			if ((_.INT32(curDic["knightLocked"]) == 1))
			{
				continue;
			}
			curVO = new GeneralInfoVO();
			curVO.mergeDataFrom(kinghtObj);
			ret.push(curVO);
		}
		return ret;
	}
	
	/// <summary>
	/// Idle means unassigned to any post, not locked (knightLocked != 1), without a belongFteId,
	/// and with knightStatus == 1; the result is sorted with lvSortFunc.
	/// </summary>
	public override Array getIdleKinghtsList ()
	{
		Array generals = this.getUnassignedGenerals();
		Array ret = new Array();

	    for (int i = 0; i < generals.length; i++)
	    {
	        HashObject obj = generals[i] as HashObject;
	        if(_.INT32(obj["knightLocked"]) == 1)
	            continue;
            if(obj["belongFteId"] != null)
                continue;
	        if(_.INT32(obj["knightStatus"]) == 1)
                ret.push(obj);
	    }
        ret.sort(lvSortFunc);
		return ret;
	}
	
	/// <summary>
	/// Writes the status as a string into the knight entry; nothing happens if the knights table,
	/// the city or the knight is absent.
	/// </summary>
	public override void setGeneralStatus (int cityId, int knightId, int status)
	{
		if ((this.seed["knights"] != null) && ((this.seed["knights"]["city" + (cityId)]) != null))
		{
			HashObject knightData = this.seed["knights"][("city" + (cityId))]["knt" + (knightId)];
			if ((knightData != null))
			{
				knightData["knightStatus"].Value = "" + (status);
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when the knights table, the city or the knight is missing, so 0 also stands for
	/// "unknown".
	/// </summary>
	public override int getGeneralStatus (int cityId, int knightId)
	{
        return (this.seed["knights"] == null) || (this.seed["knights"][("city" + (cityId))] == null) || (this.seed["knights"][("city" + (cityId))][("knt" + (knightId))] == null) ? 0 : (_.INT32(this.seed["knights"][("city" + (cityId))][("knt" + (knightId))]["knightStatus"]));
	}
	
	/// <summary>
	/// Asks the server for the current city's statuses, writes each returned knightStatus into the
	/// seed through setGeneralStatus, and only then calls mfunc with the freshly built marchable
	/// list as its single argument.
	/// </summary>
	public override void refreshGeneralStatus (ICallable mfunc, int selectedKinghtId)
	{
	    var cityId = GameMain.instance().getCurCityId();
        UnityNet.GetGeneralStatues(cityId, new ResultCallback(delegate(HashObject result)
        {
            if ((result["data"] != null))
            {
                Array keys = (Array)_.GetObjectKeys(result["data"]);
                for (int i = 0; i < keys.length; i++)
                {
                    int knightId = _.INT32(result["data"][((string)(keys[i]))]["knightId"]);
                    int status = _.INT32(result["data"][((string)(keys[i]))]["knightStatus"]);
                    setGeneralStatus(cityId, knightId, status);
                }
            }
            if ((mfunc != null))
            {
                mfunc.Call(new object[] { getMarchAbleKinghtList(selectedKinghtId) });
            }
        }), null);
	}
	
    /// <summary>
    /// Comparer that sorts by level, highest first, with ties broken by experience, highest first;
    /// e.g. levels 5 and 7 give 7 first, and two level-5 knights with experience 30 and 80 give 80
    /// first.
    /// </summary>
    protected override int lvSortFunc (object a, object b)
	{
		int retVal = (_.INT32(((HashObject)(b))["knightLevel"]) - _.INT32(((HashObject)(a))["knightLevel"]));
		if ((retVal == 0))
		{
			retVal = (_.INT32(((HashObject)(b))["experience"]) - _.INT32(((HashObject)(a))["experience"]));
		}
		return retVal;
	}
	
	/// <summary>
	/// The request args are, in order, item id, current city id, knight id and price.
	/// </summary>
	public override void useExpBoost (int iid, int knightId, ICallable okCallback, ICallable errorFunc)
	{
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array args = new UnityScript.Lang.Array();
		args.Add(iid);
		args.Add(cityId);
		args.Add(knightId);
		int price= 0;
		HashObject itemlist = Datas.instance().itemlist();
	    // Price is the item's list price only when the seed has no entry for the item or its count
	    // is "0"; otherwise price stays 0 and an owned item is used.
	    if (this.seed["items"]["i" + (iid)] == null)
	    {
	        price = _.INT32(itemlist["i" + (iid)]["price"].Value);
	    }
	    else if (Object.Equals(this.seed["items"]["i" + (iid)].Value, "0"))
	    {
	        price = _.INT32(itemlist["i" + (iid)]["price"].Value);
	    }
	    args.Add(price);
		ICallable onReqFinish = new ResultCallback(delegate(HashObject result)
		{
            // Runs in this order: take one owned item off the local count, copy the server's
            // experience and level into the knight, apply updateSeed, charge gems when a price was
            // set, then refresh avatars and call okCallback.
            if (this.seed["items"]["i" + (iid)] != null)
            {
			    if (_.INT32(this.seed["items"]["i" + (iid)]) > 0)
				    MyItems.instance().subtractItem(iid);
            }

			HashObject knightDic = this.seed["knights"]["city" + (cityId)]["knt" + (knightId)];
			knightDic["experience"].Value = result["experience"].Value + "";
			knightDic["knightLevel"].Value = result["newlevel"].Value;
		    if (result["updateSeed"] != null)
		        UpdateSeed.instance().update_seed(result["updateSeed"]);
            if(price!=0)
            {
				// The flag passed to SubtractGems is true when the result has no isWorldGem or its
				// value equals a boxed false.
				bool payWithWorldGem = result["isWorldGem"] == null || Object.Equals(result["isWorldGem"].Value, false);
                Payment.instance().SubtractGems(price, payWithWorldGem);
            }
            AvatarMgr.instance().UpdateBySeed(seed);
			if ((okCallback != null))
			{
				okCallback.Call(new object[0]);
			}
		});
		// Item ids up to 363 go to reqGeneralExpBoost, which receives errorFunc; higher ids go to
		// reqGeneralExpLevelUp with no error callback.
		if (iid <= 363)
		{
            UnityNet.reqGeneralExpBoost(args, onReqFinish, errorFunc);
		}
		else
		{
            UnityNet.reqGeneralExpLevelUp(args, onReqFinish, null);
			
		}
	}
	
	/// <summary>
	/// Args are city id, knight id and post id; on success the knight's id is stored as a string in
	/// the leader slot that matches pos.
	/// </summary>
	public override void assignJob (int pos, int kid, ICallable okCallback)
	{
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array args = new UnityScript.Lang.Array();
		args.Add(cityId);
		args.Add(kid);
		args.Add(pos);
		ICallable onReqFinish = new ResultCallback(delegate(HashObject result)
		{
            // Energy drops by one locally before updateSeed is applied, so a server seed carrying
            // knightEnergy can overwrite this value.
            this.seed["knights"]["city" + cityId]["knt" + kid]["knightEnergy"].Value = (_.INT32(this.seed["knights"]["city" + (cityId)]["knt" + (kid)]["knightEnergy"]) - 1);
            if (result["updateSeed"] != null)
            {
                UpdateSeed.instance().update_seed(result["updateSeed"]);
            }
            string kidstr = "" + kid;
        if (pos == POS_CONSTRUCTION)
            {
                this.seed["leaders"]["city" + cityId]["politicsKnightId"].Value = kidstr;
            } else if (pos == POS_PRAETORIAN)
            {
                this.seed["leaders"]["city" + cityId]["combatKnightId"].Value = kidstr;
            } else if (pos == POS_ACADEMIC)
            {
                this.seed["leaders"]["city" + cityId]["intelligenceKnightId"].Value = kidstr;
            } else if (pos == POS_URBAN)
            {
                this.seed["leaders"]["city" + cityId]["resourcefulnessKnightId"].Value = kidstr;
            } else if (pos == POS_DEFENSE)
            {
                this.seed["leaders"]["city" + cityId]["defenseKnightId"].Value = kidstr;
            }
            // Quest checks run after the leader slot is updated, so they see the new assignment.
            Quests.instance().checkForElse();
			if ((okCallback != null))
			{
				okCallback.Call(new object[0]);
			}
		});
		UnityNet.reqGeneralAssignJob(args, onReqFinish, null);
	}
	
	/// <summary>
	/// Returns {experience within the current level, level, experience needed for this level}.
	/// Level n needs n*20, and the experience of earlier levels is 20*(1+...+(n-1)). Example: level
	/// 3 with experience 100 gives 100-(20+40)=40 and returns {40, 3, 60}. A null seed gives {0, 0,
	/// 0}.
	/// </summary>
	public override int[] calcExpLvl (string kid)
	{
		if ((this.seed == null))
			return new int[3];
        int curCityId = GameMain.instance().getCurCityId();
		int exp = _.INT32(this.seed["knights"][("city" + (curCityId))][("knt" + (kid))]["experience"]);
		int lvl = _.INT32(this.seed["knights"][("city" + (curCityId))][("knt" + (kid))]["knightLevel"]);

		int totalexp = 0;
		int tluexp = (lvl * 20);
		for (int i = 1; i < lvl; i++)
		{
			totalexp = (totalexp + (i * 20));
		}
		exp = (exp - totalexp);
		return new []{exp, lvl, tluexp};
	}

	/// <summary>
	/// Same calculation as the one-argument overload, but reads the knight from the given city
	/// instead of the current one.
	/// </summary>
	public override int[] calcExpLvl (string kid, int knightCityId)
	{
		if ((this.seed == null))
			return new int[3];
		int exp = _.INT32(this.seed["knights"][("city" + (knightCityId))][("knt" + (kid))]["experience"]);
		int lvl = _.INT32(this.seed["knights"][("city" + (knightCityId))][("knt" + (kid))]["knightLevel"]);

		int totalexp = 0;
		int tluexp = (lvl * 20);
		for (int i = 1; i < lvl; i++)
		{
			totalexp = (totalexp + (i * 20));
		}
		exp = (exp - totalexp);
		return new []{exp, lvl, tluexp};
	}
	
	/// <summary>
	/// Args are knight id then city id, the reverse of assignJob's order.
	/// </summary>
	public override void unassignKnight (int positionId, int iKnightId, ICallable okCallback)
	{
        int cityId = GameMain.instance().getCurCityId();

        Array args = new Array();
        args.Add(iKnightId);
        args.Add(cityId);
        ICallable onReqFinish = new ResultCallback(delegate(HashObject result){
			Datas datas = Datas.instance();
            // updateSeed is applied without a null check, and then the matching leader slot is set
            // to "0", the value the other methods treat as an empty post.
            UpdateSeed.instance().update_seed(result["updateSeed"]);
            if (positionId == POS_URBAN)
            {
                this.seed["leaders"]["city" + cityId]["resourcefulnessKnightId"].Value = "0";
            } else if (positionId == POS_PRAETORIAN)
            {
                this.seed["leaders"]["city" + cityId]["combatKnightId"].Value = "0";
            } else if (positionId == POS_ACADEMIC)
            {
                this.seed["leaders"]["city" + cityId]["intelligenceKnightId"].Value = "0";
            } else if (positionId == POS_CONSTRUCTION)
            {
                this.seed["leaders"]["city" + cityId]["politicsKnightId"].Value = "0";
            } else if (positionId == POS_DEFENSE)
            {
                this.seed["leaders"]["city" + cityId]["defenseKnightId"].Value = "0";
            }
			if ((okCallback != null))
			{
				okCallback.Call(new object[0]);
			}
		});
		UnityNet.reqUnassignKnight(args, onReqFinish, null);
	}
	
	/// <summary>
	/// Bonus is the leader's level times 0.005, e.g. level 10 gives 0.05; it is 0 when the city or
	/// the assigned knight entry is missing.
	/// </summary>
	public override float combatBonus ()
	{
		int curCityId = GameMain.instance().getCurCityId();
		int lvl = 0;
		HashObject knightDic = this.seed["knights"]["city" + (curCityId)];
		if ((knightDic != null))
		{
			knightDic = knightDic[("knt" + (this.seed["leaders"]["city" + (curCityId)]["combatKnightId"].Value))];
			if ((knightDic != null))
			{
				lvl = _.INT32(knightDic["knightLevel"]);
			}
		}
		return (lvl * 0.005f);
	}
	
	/// <summary>
	/// Same formula as combatBonus, using the knight in politicsKnightId.
	/// </summary>
	public override float politicsBonus ()
	{
		int curCityId = GameMain.instance().getCurCityId();
		int lvl = 0;
		HashObject knightDic = this.seed["knights"]["city" + (curCityId)];
		if ((knightDic != null))
		{

			knightDic = knightDic[("knt" + (this.seed["leaders"]["city" + (curCityId)]["politicsKnightId"].Value))];
			if ((knightDic != null))
			{
				lvl = _.INT32(knightDic["knightLevel"]);
			}
		}
		return (lvl * 0.005f);
	}
	
	/// <summary>
	/// Same formula as combatBonus, using the knight in intelligenceKnightId.
	/// </summary>
	public override float intelligenceBonus ()
	{
		int curCityId = GameMain.instance().getCurCityId();
		int lvl = 0;
		HashObject knightDic = this.seed["knights"]["city" + (curCityId)];
        if(knightDic != null)
        {
			knightDic = knightDic[("knt" + (this.seed["leaders"]["city" + (curCityId)]["intelligenceKnightId"].Value))];
            if(knightDic != null)
            {
				lvl = _.INT32(knightDic["knightLevel"]);
            }
        }
		return (lvl * 0.005f);
	}
	#endregion Overrides
    #region Fentangzi
    /// <summary>
    /// Creates the current city's knight table if it is absent.
    /// </summary>
    public override bool InsertFteKnight(HashObject knightObj)
    {
        HashObject fce = null;
        var curCity = GameMain.instance().getCurCityId();
        if (this.seed["knights"]["city" + curCity] != null)
            fce = this.seed["knights"][("city" + curCity)];
        else
        {
            fce = new HashObject();
            this.seed["knights"]["city" + curCity] = fce;
        }
		int knightId = _.INT32(knightObj["knightId"]);
        HashObject olk = fce["knt" + knightId];
        // Writes only when no knight with this id exists or the existing one has belongFteId, so a
        // regular knight is never replaced; the return value reports whether it wrote.
        if (olk == null || olk["belongFteId"] != null)
        {
            fce[("knt" + (knightId))] = knightObj;
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Removes by id whether or not the stored entry has belongFteId.
    /// </summary>
    public override void RemoveFteKnight(HashObject knightObj)
    {
        var curCity = GameMain.instance().getCurCityId();
        HashObject fce = this.seed["knights"][("city" + curCity)];
        if (fce != null)
        {
			int knightId = _.INT32(knightObj["knightId"]);
            fce.Remove("knt" + knightId);
        }
    }
    public override void ClearFteKnights()
    {
        var curCity = GameMain.instance().getCurCityId();
        HashObject fce = this.seed["knights"][("city" + curCity)];
        if (fce != null)
        {
            // Keys are gathered first and removed after the loop, because removing from a
            // Hashtable while enumerating it throws; each key is rebuilt as "knt"+knightId, so it
            // matches only when the table is keyed that way.
            List<string> removeKeys = new List<string>();
            foreach (DictionaryEntry item in fce.Table)
            {
                HashObject kht = (item.Value as HashObject);
                if (kht["belongFteId"] != null)
                {
                    var kid = _.INT32(kht["knightId"]);
                    removeKeys.Add("knt" + kid);
                }
            }
            for (int i = 0; i < removeKeys.Count; i++)
                fce.Remove(removeKeys[i]);
            removeKeys.Clear();
        }
    }
    /// <summary>
    /// True as soon as any knight in the current city carries belongFteId.
    /// </summary>
    public override bool HasFteKnight()
    {
        var curCity = GameMain.instance().getCurCityId();
        var generals = (Array)_.GetObjectValues(this.seed["knights"][("city" + (curCity))]);
        var gc = generals.length;
        HashObject faw = null;
        for (int i = 0; i < gc; i++)
        {
            if ((generals[i] as HashObject)["belongFteId"] != null)
            {
                faw = generals[i] as HashObject;
                break;
            }
        }
        return faw != null;
    }
    #endregion
    /// <summary>
    /// Knights with belongFteId are sorted ahead of the others, then by level, highest first.
    /// Without any such knight, the sort is by level alone.
    /// </summary>
    public override Array getGenerals()
    {
        var curCity = GameMain.instance().getCurCityId();
        var generals = (Array)_.GetObjectValues(this.seed["knights"][("city" + (curCity))]);
        var gc = generals.length;
        HashObject possiableFente = null;
        for (int i = 0; i < gc; i++)
            if ((generals[i] as HashObject)["belongFteId"] != null)
            {
                possiableFente = generals[i] as HashObject;
            }
        if(null != possiableFente)
            generals.Sort(delegate(object x, object y)
        {
            HashObject a = x as HashObject;
            HashObject b = y as HashObject;
            if (a["belongFteId"] != null && null == b["belongFteId"])
                return -1;
            else if (null == a["belongFteId"] && null != b["belongFteId"])
                return 1;
            else
            {
                int aPower = _.INT32(a["knightLevel"]);
                int bPower = _.INT32(b["knightLevel"]);
                return bPower - aPower;
            }
        });
        else
            generals.Sort(delegate(object x, object y)
        {
            HashObject a = x as HashObject;
            HashObject b = y as HashObject;
            int aPower = _.INT32(a["knightLevel"]);
            int bPower = _.INT32(b["knightLevel"]);
            return bPower - aPower;
        });
        return generals;
    }
	
	/// <summary>
	/// Returns null when the city has no generals. Locked generals leave 0 in their slot, so the
	/// array length always equals the general count.
	/// </summary>
	public override int[] GetGeneralIDs()
	{
	    var generals = getGenerals();
	    var count = generals.length;
        if (count <= 0)
            return null;
        var retVal = new int [count];
	    for (int i = 0; i < count; i++)
	    {
	        var general = generals[i] as HashObject;
            if (general != null && _.INT32(general["knightLocked"]) != 1)
                retVal[i] = _.INT32(general["knightId"]);
	    }
	    return retVal;
	}

    /// <summary>
    /// Removes from getGenerals' sorted result every knight whose id matches any of the five leader
    /// slots.
    /// </summary>
    public override Array getUnassignedGenerals()
	{
		int curCityId = GameMain.instance().getCurCityId();
		var assign = this.seed["leaders"]["city" + (curCityId)];
        Array generals = getGenerals();
      // Walking backwards keeps removals from shifting entries that have not been visited yet.
      for (int i = generals.length - 1;
            i >= 0; i--)
      {
			var knightObj = generals[i] as HashObject;
          if ((_.INT32(knightObj["knightId"]) == _.INT32(assign["politicsKnightId"])) || (_.INT32(knightObj["knightId"]) == _.INT32(assign["combatKnightId"])) || (_.INT32(knightObj["knightId"]) == _.INT32(assign["intelligenceKnightId"])) || (_.INT32(knightObj["knightId"]) == _.INT32(assign["resourcefulnessKnightId"])) || (_.INT32(knightObj["knightId"]) == _.INT32(assign["defenseKnightId"])))
          {
				generals.Remove(knightObj);
			}
		}
		return generals;
	}
	
	/// <summary>
	/// Builds one row per post with its id, localized title, tooltip, knight id and display name;
	/// "incumbent" is filled after construction through getKnightName.
	/// </summary>
	public override Array getLeaders ()
	{
		int curCityId = GameMain.instance().getCurCityId();
		int cityOrder = GameMain.instance().getCurCityOrder();
		HashObject assign = this.seed["leaders"]["city" + (curCityId)];
		Datas datas = Datas.instance();
		Array returnValue = null;
	    // This server type gets four rows without the defense post; the other branch adds defense
	    // as the fourth of five rows, so row indexes differ between the two.
	    if (GameMain.singleton.IsHideTroopLimitServer())
	    {
	        returnValue = new Hashtable[] {
				new Hashtable { { "positionId", POS_URBAN }, { "position", Datas.getArString("Common.Urban") }, { "info", Datas.getArString("Generals.UrbanToolTip") }, { "incumbent", string.Empty }, { "kid", assign["resourcefulnessKnightId"].Value } },
				new Hashtable { { "positionId", POS_PRAETORIAN }, { "position", Datas.getArString("Common.Praetorian") }, { "info", Datas.getArString("Generals.PraetorianToolTip") }, { "incumbent", string.Empty }, { "kid", assign["combatKnightId"].Value } },
				new Hashtable { { "positionId", POS_ACADEMIC }, { "position", Datas.getArString("Common.Academic") }, { "info", Datas.getArString("Generals.AcademicToolTip") }, { "incumbent", string.Empty }, { "kid", assign["intelligenceKnightId"].Value } },
				new Hashtable { { "positionId", POS_CONSTRUCTION }, { "position", Datas.getArString("Common.Construction") }, { "info", Datas.getArString("Generals.ConstructionToolTip") }, { "incumbent", string.Empty }, { "kid", assign["politicsKnightId"].Value } }
			};
			
	        (returnValue[0] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["resourcefulnessKnightId"]));
	        (returnValue[1] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["combatKnightId"]));
	        (returnValue[2] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["intelligenceKnightId"]));
	        (returnValue[3] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["politicsKnightId"]));
	    }
	    else
	    {
			returnValue = new Hashtable[] {
				new Hashtable { { "positionId", POS_URBAN }, { "position", Datas.getArString("Common.Urban") }, { "info", Datas.getArString("Generals.UrbanToolTip") }, { "incumbent", string.Empty }, { "kid", assign["resourcefulnessKnightId"].Value } },
				new Hashtable { { "positionId", POS_PRAETORIAN }, { "position", Datas.getArString("Common.Praetorian") }, { "info", Datas.getArString("Generals.PraetorianToolTip") }, { "incumbent", string.Empty }, { "kid", assign["combatKnightId"].Value } },
				new Hashtable { { "positionId", POS_ACADEMIC }, { "position", Datas.getArString("Common.Academic") }, { "info", Datas.getArString("Generals.AcademicToolTip") }, { "incumbent", string.Empty }, { "kid", assign["intelligenceKnightId"].Value } },
				new Hashtable { { "positionId", POS_DEFENSE }, { "position", Datas.getArString("Generals.Defender") }, { "info", Datas.getArString("Generals.DefenderDesc") }, { "incumbent", string.Empty }, { "kid", _.GetString(assign["defenseKnightId"]) } },
				new Hashtable { { "positionId", POS_CONSTRUCTION }, { "position", Datas.getArString("Common.Construction") }, { "info", Datas.getArString("Generals.ConstructionToolTip") }, { "incumbent", string.Empty }, { "kid", assign["politicsKnightId"].Value } }
			};
			
	        (returnValue[0] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["resourcefulnessKnightId"]));
	        (returnValue[1] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["combatKnightId"]));
	        (returnValue[2] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["intelligenceKnightId"]));
	        (returnValue[3] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["defenseKnightId"]));
	        (returnValue[4] as Hashtable)["incumbent"] = this.getKnightName(_.INT32( assign["politicsKnightId"]));
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Salary is the knight's level times salaryRate, e.g. level 5 gives 100. Id 0 (empty post) or
	/// an id missing from the current city gives 0.
	/// </summary>
	public override int getLeadersalary (int generalId)
	{
		if ((generalId != 0))
		{
			int cityId = GameMain.instance().getCurCityId();
			Array generals = (Array)_.GetObjectValues(this.seed["knights"][("city" + (cityId))]);

            foreach (Object knight in generals)
            {
                if(_.INT32((knight as HashObject)["knightId"]) == generalId)
                    return _.INT32((knight as HashObject)["knightLevel"]) * (salaryRate);
            }



		}
		return 0;
	}
	
	/// <summary>
	/// Reads the five slot ids of the given city; each id is resolved by getLeadersalary, which
	/// searches the current city's knights. The int total is widened to long on return.
	/// </summary>
	public override long getLeadersalarySum (int cityId)
	{
		Array leaderKnightIds = new int[] {0, 0, 0, 0, 0};
		HashObject leaderDic = this.seed["leaders"]["city" + (cityId)];
		leaderKnightIds[0] = _.INT32(leaderDic["politicsKnightId"]);
		leaderKnightIds[1] = _.INT32(leaderDic["combatKnightId"]);
		leaderKnightIds[2] = _.INT32(leaderDic["intelligenceKnightId"]);
        leaderKnightIds[3] = _.INT32(leaderDic["defenseKnightId"]);
        leaderKnightIds[4] = _.INT32(leaderDic["resourcefulnessKnightId"]);

		int returnValue = 0;
		for (int i = 0; i < leaderKnightIds.length; i++)
		{
			returnValue = (returnValue + this.getLeadersalary(((int)(leaderKnightIds[i]))));
		}
		return returnValue;
	}
	
	public override int getLeaderSalaryRate ()
	{
		return salaryRate;
	}
	
	/// <summary>
	/// Slots are tested in the order politics, combat, intelligence, resourcefulness, defense, and
	/// the first match wins; -1 means no post.
	/// </summary>
	public override int getPosition (string kid)
	{
		int curCityId = GameMain.instance().getCurCityId();
		var leaderKnightIdMap = this.seed["leaders"]["city" + (curCityId)];
		int knightId = _.INT32(kid);
		return (knightId == _.INT32(leaderKnightIdMap["politicsKnightId"]))
			? POS_CONSTRUCTION
			: (knightId == _.INT32(leaderKnightIdMap["combatKnightId"]))
			? POS_PRAETORIAN
			: (knightId == _.INT32(leaderKnightIdMap["intelligenceKnightId"]))
			? POS_ACADEMIC
			: (knightId == _.INT32(leaderKnightIdMap["resourcefulnessKnightId"]))
			? POS_URBAN
			: (knightId == _.INT32(leaderKnightIdMap["defenseKnightId"]))
			? POS_DEFENSE
			: -1;
	}
	
	/// <summary>
	/// True only when knightRemark is non-empty and differs from the default name built from
	/// knightName and the current city order.
	/// </summary>
	public override bool isRenamedKnithtName (int id)
	{
		int curCityId = GameMain.instance().getCurCityId();
		Array knights = (Array)_.GetObjectValues(this.seed["knights"]["city" + (curCityId)]);

		foreach (Object kn in knights)
		{
			if ((_.INT32((kn as HashObject)["knightId"]) == id))
			{
                if ((kn as HashObject)["knightRemark"] != null && !Object.Equals((kn as HashObject)["knightRemark"].Value, string.Empty))
                {
					int cityOrder = GameMain.instance().getCurCityOrder();
					string baseName = (kn as HashObject)["knightName"].Value.ToString();
					string defaultName = KBN.General.getKnightNameByCityOrderAndName(baseName, cityOrder);
					if (Object.Equals(defaultName, (kn as HashObject)["knightRemark"].Value))
						return false;
					else
						return true;
				}
                else
                {
					return false;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Prefers the non-empty knightRemark; otherwise builds the default name from knightName and
	/// the current city order. Id 0 or an unknown id gives an empty string.
	/// </summary>
	public override string getKnightName (int id)
	{
		if ((id == 0))
		{
			return string.Empty;
		}
		int curCityId = GameMain.instance().getCurCityId();
		Array knights = (Array)_.GetObjectValues(this.seed["knights"][("city" + (curCityId))]);

		foreach (Object kn in knights)
		{
			if ((_.INT32((kn as HashObject)["knightId"]) == id))
			{
                if ((kn as HashObject)["knightRemark"] != null && !Object.Equals((kn as HashObject)["knightRemark"].Value, string.Empty))
                {
					return (kn as HashObject)["knightRemark"].Value as string;
                }
                else
                {
					int cityOrder = GameMain.instance().getCurCityOrder();
					string baseName = (kn as HashObject)["knightName"].Value.ToString();
					return KBN.General.getKnightNameByCityOrderAndName(baseName, cityOrder);
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Sets knightRemark on every knight with this id; the entry must already hold a knightRemark
	/// field.
	/// </summary>
	public override void setKnightName (int id, string newName)
	{
		int curCityId = GameMain.instance().getCurCityId();
		Array knights = (Array)_.GetObjectValues(this.seed["knights"][("city" + (curCityId))]);

		foreach (Object kn in knights)
		{
			if ((_.INT32((kn as HashObject)["knightId"]) == id))
			{
				(kn as HashObject)["knightRemark"].Value = newName;
			}
		}
	}
	
	/// <summary>
	/// City ids are read from seed["cities"]["a&lt;i&gt;"]["a0"] for each index up to
	/// getCitiesNumber, and the first knight with a matching id is used.
	/// </summary>
	public override string getKnightNameInTotalCities (int id)
	{
		if ((id == 0 || this.seed == null))
		{
			return string.Empty;
		}
		HashObject seedAllcities = this.seed["cities"];
		HashObject oneCity = null;
		
		for (int i = 0; i < GameMain.instance().getCitiesNumber(); i++)
		{
			oneCity = seedAllcities["a" + (i)];
			int cityId = _.INT32(oneCity["a" + (0)]);
			Array knights = (Array)_.GetObjectValues(this.seed["knights"][("city" + (cityId))]);

            foreach (Object kn in knights)
			{
				if ((_.INT32((kn as HashObject)["knightId"]) == id))
				{
                    if ((kn as HashObject)["knightRemark"] != null && !Object.Equals((kn as HashObject)["knightRemark"].Value, string.Empty))
                    {
						return (kn as HashObject)["knightRemark"].Value as string;
                    }
                    else
                    {
						// The default name uses the current city's order, not the order of the
						// city where the knight was found.
						int cityOrder = GameMain.instance().getCurCityOrder();
						string baseName = (kn as HashObject)["knightName"].Value.ToString();
						return KBN.General.getKnightNameByCityOrderAndName(baseName, cityOrder);
					}
				}
            }
        }
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the stored knightName without the remark or the city-order formatting.
	/// </summary>
	public override string getOriginalKnightName (int id)
	{
		if ((id == 0))
		{
			return string.Empty;
		}
		int curCityId = GameMain.instance().getCurCityId();
		Array knights = (Array)_.GetObjectValues(this.seed["knights"][("city" + (curCityId))]);

		foreach (Object kn in knights)
		{
			if ((_.INT32((kn as HashObject)["knightId"]) == id))
			{
				return (kn as HashObject)["knightName"].Value as string;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Unlike getKnightNameInTotalCities, this skips missing city entries and returns empty when
	/// seed["cities"] is absent.
	/// </summary>
	public override string getOriginalKnightNameInTotalCities (int id)
	{
		if ((id == 0 || this.seed == null))
		{
			return string.Empty;
		}
		HashObject seedAllcities = this.seed["cities"];
		if ((seedAllcities == null))
		{
			return string.Empty;
		}
		HashObject oneCity = null;
		
		for (int i = 0; i < GameMain.instance().getCitiesNumber(); i++)
		{
			oneCity = seedAllcities["a" + (i)];
			if ((oneCity == null))
			{
				continue;
			}
			int cityId = _.INT32(oneCity["a" + (0)]);
			Array knights = (Array)_.GetObjectValues(this.seed["knights"][("city" + (cityId))]);

            foreach (Object kn in knights)
			{
				if ((_.INT32((kn as HashObject)["knightId"]) == id))
				{
					return (kn as HashObject)["knightName"].Value as string;
				}
			}
        }
		return string.Empty;
	}

    /// <summary>
    /// Adapts an Action&lt;HashObject&gt; to the ICallable shape UnityNet expects.
    /// </summary>
    private class ResultCallback : ICallable
    {
        private readonly Action<HashObject> handler;

        public ResultCallback(Action<HashObject> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            // The first argument is passed on as a HashObject, or null when there are no arguments
            // or it is another type; the handler runs in both cases and Call returns null.
            HashObject result = (args != null && args.Length > 0) ? args[0] as HashObject : null;
            handler(result);
            return null;
        }
    }
}
