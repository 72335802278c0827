/*
 * Gates the gear system and its sub-features on two layers: on/off switches read from a server
 * settings hash, and unlock requirements read from the GearSysUnlock data table and checked
 * against the player's buildings. UpdateFromSettingSeed fills the static switches, which keep
 * their initializer value of true until it runs. The unlock checks fetch a table row by key, turn
 * it into SystemCfgCondition objects with Parse, and test each one with IsReached. The Check
 * variants do the same but report the outcome through yes/no callbacks as well as the return
 * value. Clearing IsInControling makes every switch getter, the dressRequire check and all Check
 * variants report open.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN.DataTable;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class SystemCfgCondition
{
	public string type;
	public string key;
	public string val;

	/// <summary>
	/// Splits the row's value on '/' into requirement entries and each entry on '-' into key and
	/// value. For example, "5-10/7-3" gives two conditions, with keys 5 and 7 and values 10 and 3,
	/// and both take the row's type. Empty entries, such as one after a trailing '/', are skipped.
	/// An entry without exactly one '-' still yields a condition, but with key and val left null. A
	/// null row gives an empty Array.
	/// </summary>
	public static Array Parse(GearSysUnlock @object)
	{
		Array _result = new Array();
		if (!RuntimeServices.EqualityOperator(@object, null))
		{
			string arr = @object.value;
			string[] parts = arr.Split("/"[0]);
			foreach(string part in parts)
			{
				if (!string.IsNullOrEmpty(part))
				{
					SystemCfgCondition condition = new SystemCfgCondition();
					condition.type = @object.type.ToString();
					string[] array = part.Split("-"[0]);
					if (array.Length == 2)
					{
						condition.key = array[0];
						condition.val = array[1];
					}
					_result.Push(condition);
				}
			}
		}
		return _result;
	}

	/// <summary>
	/// Only condition type 1 has a message, which names the required building and level.
	/// </summary>
	public virtual string ToNotReachedString()
	{
		int conditionType = KBN._Global.INT32(type);
		
		switch (conditionType)
		{
		case 1:
			return BuildingNotReachedString();
		default:
			return "xxxxx";
		}
	}
	
	string BuildingNotReachedString()
	{
		int buildingTypeId	= KBN._Global.INT32(key);
		int buildingTypeLevel	= KBN._Global.INT32(val);
		// The building name is looked up through the localized string key "buildingName.b" plus
		// the id, so id 5 reads the key "buildingName.b5".
		string text	= "Need {0} reach {1} level";
		text = string.Format(text, KBN.Datas.getArString("buildingName." + "b" + buildingTypeId), buildingTypeLevel);
		return text;
	}
	
	string RoleNotReachedString()
	{
		return "roleLevel";
	}

	/// <summary>
	/// Condition type 1 is a building level requirement; every other type counts as not reached.
	/// </summary>
	public virtual bool IsReached()
	{
		int conditionType = KBN._Global.INT32(type);
		switch (conditionType)
		{
		case 1:
			return this.IsBuildingLevelReached();
		default:
			return false;
		}
	}

	/// <summary>
	/// Reached when the maximum level that Building reports for this type in the current city is at
	/// least the required value. For a key of 5 and a val of 10, a reported maximum of 12 passes
	/// and a maximum of 9 fails.
	/// </summary>
	protected virtual bool IsBuildingLevelReached()
	{
		int buildingTypeId = KBN._Global.INT32(key);
		int requiredLevel = KBN._Global.INT32(val);
		int cityId = GameMain.instance().getCurCityId();
		int maxLevel = Building.instance().getMaxLevelForType(buildingTypeId, cityId);
		return maxLevel >= requiredLevel;
	}
	
	protected virtual bool IsRoleLevelReached()
	{
		return true;
	}
}

[System.Serializable]
public class GearSysController
{
	/// <summary>
	/// When false, every switch getter and every unlock check that tests this flag report the
	/// feature open, whatever the settings say.
	/// </summary>
	[NonSerialized]
	public static bool IsInControling	= true;

	[NonSerialized]
	static bool openGearSys	= true;

	[NonSerialized]
	static bool canArmOperate = true;

	[NonSerialized]
	static bool openMount	= true;

	[NonSerialized]
	static bool openSwallow	= true;

	[NonSerialized]
	static bool openStrengthen = true;


	[NonSerialized]
	static bool openGacha	= true;

	/// <summary>
	/// Every flag is cleared first, so a setting key that is absent from the hash leaves its
	/// feature closed. Values that are present are read as integers and turned into booleans.
	/// canArmOperate is derived afterwards and is true when at least one of mount, swallow,
	/// strengthen or gacha is open; gearMainControl plays no part in it. The FTE flag changes only
	/// when its key is present.
	/// </summary>
	public static void UpdateFromSettingSeed(HashObject setting)
	{
		openGearSys = false;
		canArmOperate = false;

		openMount = openSwallow = openStrengthen = openGacha = false;
		
		if (!RuntimeServices.EqualityOperator(null, setting["gearMainControl"]))
		{
			openGearSys = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearMainControl"]));
		}
		if (!RuntimeServices.EqualityOperator(null, setting["gearMountControl"]))
		{
			openMount = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearMountControl"]));
		}
		if (!RuntimeServices.EqualityOperator(null, setting["gearUnlockStarControl"]))
		{
			openSwallow = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearUnlockStarControl"]));
		}
		if (!RuntimeServices.EqualityOperator(null, setting["gearLevelUpControl"]))
		{
			openStrengthen = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearLevelUpControl"]));
		}
		if (!RuntimeServices.EqualityOperator(null, setting["gearGachaControl"]))
		{
			openGacha = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearGachaControl"]));
		}

		canArmOperate = openMount || openSwallow || openStrengthen || openGacha;

		if (!RuntimeServices.EqualityOperator(null, setting["gearFteControl"]))
		{
			NewFteMgr.IsOpenFte = KBN._Global.GetBoolean(KBN._Global.INT32(setting["gearFteControl"]));
		}
	}

	public static bool IsOpenGearSys()
	{
		return IsInControling ? openGearSys : true;
	}

	public static bool IsCanArmOperate()
	{
		return IsInControling ? canArmOperate : true;
	}
	
	public static bool IsOpenMount()
	{
		return IsInControling ? openMount : true;
	}

	public static bool IsOpenSwallow()
	{
		return IsInControling ? openSwallow : true;
	}

	public static bool IsOpenStrengthen()
	{
		return IsInControling ? openStrengthen : true;
	}

	public static bool IsOpenGacha()
	{
		return IsInControling ? openGacha : true;
	}

	/// <summary>
	/// A missing dressRequire row means there is no requirement, so the system counts as unlocked.
	/// </summary>
	public static bool IsGearSysUnlocked()
	{
		if( !IsInControling ){
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("dressRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return IsConditionsReached(array);
	}

	/// <summary>
	/// A missing row counts as unlocked; otherwise every parsed condition must be reached.
	/// </summary>
	public static bool IsMountUnlocked()
	{
		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("mountRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return IsConditionsReached(array);
	}

	public static bool IsSwallowUnlocked()
	{
		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("starUpRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return IsConditionsReached(array);
	}

	public static bool IsStrengthenUnlocked()
	{
		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("levelUpRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return IsConditionsReached(array);
	}
	public static bool IsGachaUnlocked()
	{
		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("resetRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return IsConditionsReached(array);
	}

	/// <summary>
	/// Stops at the first unmet condition. An empty list, such as one from a row whose value holds
	/// only separators, returns false.
	/// </summary>
	static bool IsConditionsReached(Array conditionArray)
	{
		if (conditionArray.Count == 0)
		{
			return false;
		}
		foreach(SystemCfgCondition condition in conditionArray)
		{
			if (!condition.IsReached())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Calls yesFunc with no arguments whenever it returns true, including when control is off or
	/// the row is missing. noFunc can only be reached through CheckIsConditionsReached.
	/// </summary>
	public static bool CheckIsGearSysUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if( !IsInControling ){
			if( yesFunc != null ){
				yesFunc.Call(new object[0]);
			}
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("dressRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return CheckIsConditionsReached(array, yesFunc, noFunc);
	}
	
	public static bool CheckIsMountUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if( !IsInControling ){
			if( yesFunc != null ){
				yesFunc.Call(new object[0]);
			}
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("mountRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return CheckIsConditionsReached(array, yesFunc, noFunc);
	}
	
	public static bool CheckIsSwallowUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if( !IsInControling ){
			if( yesFunc != null ){
				yesFunc.Call(new object[0]);
			}
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("starUpRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return CheckIsConditionsReached(array, yesFunc, noFunc);
	}
	
	public static bool CheckIsStrengthenUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if( !IsInControling ){
			if( yesFunc != null ){
				yesFunc.Call(new object[0]);
			}
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("levelUpRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return CheckIsConditionsReached(array, yesFunc, noFunc);
	}
	public static bool CheckIsGachaUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if( !IsInControling ){
			if( yesFunc != null ){
				yesFunc.Call(new object[0]);
			}
			return true;
		}

		GearSysUnlock item = KBN.GameMain.GdsManager.GetGds<KBN.GDS_GearSysUnlock>().GetItemByKey("resetRequire");
		if (RuntimeServices.EqualityOperator(null, item))
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		Array array = SystemCfgCondition.Parse(item);
		return CheckIsConditionsReached(array, yesFunc, noFunc);
	}
	
	/// <summary>
	/// Every condition is evaluated even after one fails, and noFunc receives all parsed
	/// conditions, met and unmet alike. An empty list counts as met and calls yesFunc.
	/// </summary>
	static bool CheckIsConditionsReached(Array conditionArray, ICallable yesFunc, ICallable noFunc)
	{
		if (conditionArray.Count == 0)
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
			return true;
		}
		bool result = true;
		Array array = new Array();
		foreach(SystemCfgCondition condition in conditionArray)
		{
			bool isReached = condition.IsReached();
			// Keeps the first false: once result is false it stays false, whatever later
			// conditions return.
			result = (result ? isReached : false);
			array.Push(condition);
		}
		if (result)
		{
			if (!RuntimeServices.EqualityOperator(null, yesFunc))
			{
				yesFunc.Call(new object[0]);
			}
		}
		else if (!RuntimeServices.EqualityOperator(null, noFunc))
		{
			noFunc.Call(new object[]{ array });
		}

		return result;
	}
}
