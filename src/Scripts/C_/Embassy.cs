/*
 * Reads alliance membership and encamped allied troops from a seed HashObject stored by init.
 * instance() creates one shared object on first use and registers a restart callback that clears
 * it, so a new one is built after a game restart. encampedAllies keeps the incoming marches in
 * queue_atkinc that came from another city, target the current city and have marchStatus 2. For
 * each, it builds an EncampedAlliesInfo with summed troop upkeep, the sender's name and the origin
 * coordinates.
 */
using KBN;
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Embassy {
	[System.NonSerialized]
	private static Embassy singleton;	
	private HashObject seed = null;
	
	public Embassy() 
	{
	}
	
	public static Embassy instance()
	{
		if( null == singleton )
		{
			singleton = new Embassy();		
			GameMain.instance().resgisterRestartFunc(
				delegate() 
				{
					singleton = null;
					return null;	
				}
			);
		}
		
		return singleton;
	}
	
	/// <summary>
	/// Must run before the other methods, since seed starts null and they index it.
	/// </summary>
	public virtual void init( HashObject sd ){
		seed = sd;
	}
	
	public virtual bool isInAlliance(){
		int allianceId =0;
		var allianceDiplomacies = seed["allianceDiplomacies"];
		// A missing allianceDiplomacies entry leaves the id at 0, which counts as not in an
		// alliance.
		if(null != allianceDiplomacies) allianceId = _Global.INT32 (allianceDiplomacies["allianceId"]);
		return allianceId!=0;
	}
	public virtual Array encampedAllies(){
		// Callers get null outside an alliance but an empty array when no allies are encamped.
		if (isInAlliance () == false) {
			return null;	
		}
		int curCityId = GameMain.instance().getCurCityId() ;
		Array retArr = new Array();
		if(null != seed["queue_atkinc"])
		{	
			Array marchArray =  (_Global.GetObjectValues(seed["queue_atkinc"]) as object[]);
			// Non-matching marches become null entries, which the loop below skips.
			var tarArray = marchArray.SelectArray(march => 
			{
				if(_Global.INT32(march["toCityId"]) == curCityId
					&& null != march["marchStatus"]
					&& _Global.INT32(march["marchStatus"]) == 2
					&& _Global.INT32(march["fromCityId"])!= curCityId)
					return march;
				else
					return null;
			}
			);
			var tarUnitIds = GameMain.GdsManager.GetGds<GDS_Troop>().GetTroopIDs();
			EncampedAlliesInfo encampInfo = null;
			foreach(HashObject tar in tarArray)
			{
				if(null == tar) continue;
				encampInfo = new EncampedAlliesInfo();
				foreach(string unitIdStr in (tarUnitIds as System.Collections.ArrayList).ToArray())
				{
					// The first character of the troop id is dropped to form the unit<N>Count key.
					var unitId = unitIdStr.Substring(1);
					if(null != (tar as HashObject)["unit"+unitId+"Count"])
					{
						// Upkeep adds count times attribute 4 of that troop type, so 10 units with
						// a value of 2 add 20.
						encampInfo.upkeep += _Global.INT32((tar as HashObject)["unit"+unitId+"Count"]) * GameMain.GdsManager.GetGds<GDS_Troop>().GetAttributeFromAttrType("u",_Global.INT32(unitId),4);
					}
					
				}
				encampInfo.allyName = string.Empty;
				// If the sender is not found in players, allyName stays empty.
				if(null != seed["players"] && null != seed["players"]["u"+(tar as HashObject)["fromPlayerId"].Value])
				{
					encampInfo.allyName = seed["players"]["u"+(tar as HashObject)["fromPlayerId"].Value]["n"].Value as string;
				}
				encampInfo.x = (tar as HashObject)["fromXCoord"].Value as string;
				encampInfo.y = (tar as HashObject)["fromYCoord"].Value as string;
				
				retArr.Push(encampInfo);
			}
		}
		return retArr;
		
	}
	[System.Serializable]
	public class EncampedAlliesInfo
	{
		public string  x;
		public string  y;
		public string allyName;
		public int upkeep;
	}
}
