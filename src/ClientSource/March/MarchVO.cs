/*
 * Builds a march queue entry from a server hash and keeps its timing, status and button state up
 * to date for a queue bar. Assigning `c_marchInfo` stores the raw march info and passes its
 * "march" sub-object to `mergeDataFrom`. That method copies route, troop, knight and reward data
 * into fields and picks the queue window and title. `calcRemainingTime` later recomputes the
 * countdown and button labels from `marchStatus` and `marchType`. `willBeRemoveFromBar` then
 * decides whether the entry leaves the bar, and `speed2EndTime` moves the timestamps when a
 * speed-up changes the arrival time.
 */
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public partial class MarchVO : QueueItem
{
	/// <summary>
	/// Sequence number taken from the static `NID` counter on every merge, so each merge gets a
	/// larger value than any earlier one.
	/// </summary>
	public int NIDX;
	
	public long marchUnixTime;
	public long destinationUnixTime;
	public long returnUnixTime;
	
	public int marchId;
	public int fromPlayerId;
	public int fromCityId;
	public int fromAllianceId;
	public int fromXCoord;
	public int fromYCoord;
	
	public int toPlayerId;
	public int toCityId;
	public int toTileId;
	public int toAllianceId;
	public int toXCoord;
	public int toYCoord;
	public int toTileType;
	public int toTileLevel;
	
	public int marchType;
	public int marchStatus;
	public string marchTypeStr;
	public string marchStatusStr;
	public string toTileTypeStr;
		
	public int isWinner;
	
	public string marchTimestamp;
	public string destinationEta;
	public string returnEta;
	
	public int gold;
	
	/// <summary>
	/// Keyed "a" plus the unit slot index, for example "a3", and holding only slots whose return
	/// count is above zero.
	/// </summary>
	public Hashtable unitReturnHash;
	/// <summary>
	/// Same "a"-plus-slot keys as `unitReturnHash`, holding the units sent out when the count is
	/// above zero.
	/// </summary>
	public Hashtable UnitCountHash;
	public int resource1;
	public int resource2;
	public int resource3;
	public int resource8;
	public int unit0Count;
	public int unit16Count;
	public int unit0Return;
	public int unit16Return;
	public int unitTotalReturn;
	
	public int speed;
	
	public int knightId;
	public int knightCombat;
	public string knightCombatBoostExpiration;
	public int knightLevel;
	public int knightSkillPointsApplied;
	public int fromInformatics;
	public int fromLoadTech;
	
	public string knightName;
	public string knightShowName;
	public string knightTexName;
	
	public int surveyRewardId;
	public bool isOpenedReward;	
	public bool isActive;
	
	public HashObject priv_marchInfo;
	
	public List<int> buffs;
	
	public bool isSocketMarchData;
	public bool isFighting;
	public int fightingTime;
	public int rallyId;
	public int worldBossId;
	
	/// <summary>
	/// Both unit hashes start empty so the merge and setter methods can write into them straight
	/// away; `isActive` starts true until a merge decides otherwise.
	/// </summary>
	public MarchVO ():base()
	{
		unitReturnHash = new Boo.Lang.Hash ();
		UnitCountHash = new Boo.Lang.Hash ();
		isActive = true;
		
	}
	
	[NonSerialized]
	public static int NID = 1;
	
	public override HashObject c_marchInfo {
		get {
			return priv_marchInfo;
		}
		// A null value is stored but skips the merge, so every field keeps whatever the last merge
		// set.
		set {
			priv_marchInfo = value;
			if (null != value) {
				mergeDataFrom (value ["march"]);
			}
		}
	}
	
	public override void mergeDataFrom (HashObject src)
	{
		// Runs before anything is read, so even a merge that returns early consumes a sequence
		// number.
		NIDX = NID++;
		rawData = src;
		int cnt;
		classType = QueueType.MARCH;
		isSocketMarchData = false;
	
		// By default the queue window runs from departure to arrival; `startTime`/`endTime` drive
		// `calcRemainingTime`.
		startTime = marchUnixTime = getLong ("marchUnixTime");
		endTime = destinationUnixTime = getLong ("destinationUnixTime");
		returnUnixTime = getLong ("returnUnixTime");
		
		rallyId = getInt ("rallyId");
		worldBossId = getInt ("worldBossId");
		id = marchId = getInt ("marchId");
		toXCoord = getInt ("toXCoord");
		toYCoord = getInt ("toYCoord");
		// Target (0,0) marks an empty march, so the method returns early and leaves every later
		// field as it was before this merge.
		isActive = (toXCoord != 0 || toYCoord != 0);
		if (!isActive) {
			return;
		}
		
		
		
		marchType = getInt ("marchType");
		marchTypeStr = March.getMarchTypeString (marchType);
		
		marchStatus = getInt ("marchStatus");
		if (marchStatus == 0) {
			isActive = false;
		}
		// For a march heading home, the bar measures the trip back: from arrival at the target
		// until the return time.
		if (marchStatus == March.AttackReturning || marchStatus == March.Retreat) { //queue start from the end of attacking
			startTime = destinationUnixTime;
			endTime = returnUnixTime;
		}
		
		marchStatusStr = March.getMarchStatusString (marchStatus);
		titleStr = marchStatusStr;
		fromPlayerId = getInt ("fromPlayerId");
		fromCityId = getInt ("fromCityId");
		fromAllianceId = getInt ("fromAllianceId");
		fromXCoord = getInt ("fromXCoord");
		fromYCoord = getInt ("fromYCoord");

		toPlayerId = getInt ("toPlayerId");
		toCityId = getInt ("toCityId");
		toTileId = getInt ("toTileId");
		toAllianceId = getInt ("toAllianceId");
		toXCoord = getInt ("toXCoord");
		toYCoord = getInt ("toYCoord");
		toTileType = getInt ("toTileType");
		toTileLevel = getInt ("toTileLevel");
		
		marchType = getInt ("marchType");
		
		
		// Maps the raw result to three states: no "winner" key gives 0, a raw 1 gives 2, and any
		// other raw value (0, -1 and so on) gives 1.
		if (null == getValue ("winner"))
			isWinner = 0;
		else {
			isWinner = getInt ("winner") + 1;
			isWinner = (isWinner != 2) ? 1 : 2;
		}
		
		marchTimestamp = getString ("marchTimestamp");
		destinationEta = getString ("destinationEta");
		returnEta = getString ("returnEta");
		
		speed = getInt ("speed");
		
		knightId = getInt ("knightId");
		knightCombat = getInt ("knightCombat");
		knightCombatBoostExpiration = getString ("knightCombatBoostExpiration");
		knightLevel = getInt ("knightLevel");
		knightSkillPointsApplied = getInt ("knightSkillPointsApplied");
		fromInformatics = getInt ("fromInformatics");
		fromLoadTech = getInt ("fromLoadTech");
		
		// Only the first reward entry, under key "a0", supplies the survey reward item id.
		if (src ["rewards"] != null)
			surveyRewardId = (int)KBN._Global.INT64 (src ["rewards"] ["a" + 0] ["itemId"]);
		else
			surveyRewardId = 0;
		
		if (src ["surveyStatus"] != null) {
			isOpenedReward = (getInt ("surveyStatus") == 0 ? true : false); // 0 is open
		} else
			isOpenedReward = false;

		int count = 0;
		int returnCnt = 0;
		int tmpCnt = 0;
		
		// Walks unit slots 0 through 33, reading "unitNCount" and "unitNReturn" for each slot.
		for (cnt = 0; cnt < 34; cnt ++) {
			// For a retreat, the source hash itself is overwritten so that each slot's return
			// count equals its sent count; the totals below then count every unit as coming home.
			if (marchStatus == March.Retreat) //已经回城
				src ["unit" + cnt + "Return"] = src ["unit" + cnt + "Count"];
			
			tmpCnt = KBN._Global.INT32 (src ["unit" + cnt + "Return"]);
			if (tmpCnt > 0)
				unitReturnHash ["a" + cnt] = tmpCnt;

			tmpCnt = KBN._Global.INT32 (src ["unit" + cnt + "Count"]);
			if (tmpCnt > 0)
				UnitCountHash ["a" + cnt] = tmpCnt;

			count += KBN._Global.INT32 (src ["unit" + cnt + "Count"]);
			returnCnt += KBN._Global.INT32 (src ["unit" + cnt + "Return"]);
		}
		// The returned troop total is shown in the encamp and deploy titles, both here and later
		// in `calcRemainingTime`.
		unitTotalReturn = returnCnt;
		
		knightName = General.instance ().getOriginalKnightNameInTotalCities (knightId);
		knightShowName = General.instance ().getKnightNameInTotalCities (knightId);
		knightTexName = General.instance ().getKnightTexNameById (knightId);
		
		// The title starts as the status string and is replaced here by a text that includes
		// coordinates or troop counts, depending on status and then on march type.
		switch (marchStatus) {
		case March.Garrisoned: // March.Garrisoned
			if (marchType != March.DeployType)
				titleStr = Datas.getArString ("March.EncampStatus", new object[] { toXCoord, toYCoord, KBN._Global.NumFormat (returnCnt) });
			else
				titleStr = Datas.getArString ("March.deployStatus", new object[] { KBN._Global.NumFormat (returnCnt) });
			break;
			
		case March.AttackReturning:
		case March.Retreat:
			break;
			
		default:
			switch (marchType) {
			
			case March.MarchTypeTranport:
				titleStr = Datas.getArString ("March.TransportStatus", new object[] { toXCoord, toYCoord });
				break;
			
			case March.MarchTypeReinforce:
				titleStr = Datas.getArString ("March.ReinforceStatus", new object[] { toXCoord, toYCoord });
				break;
			case March.MarchTypeMCAttack:
			case March.MarchTypeBossAttack:
				titleStr = Datas.getArString ("March.AttackStatus", new object[] { toXCoord, toYCoord });
				break;
			case March.ResourceLvUp:
				if (toXCoord != 0 && toYCoord != 0)
					titleStr = Datas.getArString ("Newresource.march_gathering", new object[] { toXCoord, toYCoord });
				else
					titleStr = "";
				showTime = true;
				break;		
			case March.ResourceAidLvUp:
				if (toXCoord != 0 && toYCoord != 0)
					titleStr = Datas.getArString ("Newresource.march_gathering2", new object[] { toXCoord, toYCoord });
				else
					titleStr = "";
				showTime = true;
				break;
			case March.MarchTypeReassign:
				titleStr = Datas.getArString ("March.ReassignStatus", new object[] { toXCoord, toYCoord });
				break;
			case March.MarchTypeSurvey:
				titleStr = Datas.getArString ("OpenPalace.Surveying", new object[] { toXCoord, toYCoord });
				break;
			// For these two raw type values the coordinates are added to the status title, for
			// example " ( 120,45)".
			case 21:
			case 22:
				titleStr += " ( " + toXCoord + "," + toYCoord + ")";
			break;
			}
			break;
		}

		// The list is rebuilt on every merge, so buffs from an earlier merge never remain.
		this.buffs = new List<int>();

		string buffItemsStr = this.getString("buffItems");
		
		// "buffItems" is a comma-separated id list; only ids in the fixed set below are kept, and
		// any other id is dropped.
		if (!(string.IsNullOrEmpty(buffItemsStr)))
		{
			string[] buffArray = buffItemsStr.Split("," [0]);

			for (cnt = 0; cnt < buffArray.Length; cnt++)
			{

				int buffId = KBN._Global.INT32(buffArray[cnt]);

				switch (buffId)
				{
					case 3290:
					case 3291:
					case 3292:
					case 3295:
					case 3296:
					case 3297:
					case 3299:

						buffs.Add(buffId);

											break;

					default:
					break;
				}

			}
		}
	}
	
	/// <summary>
	/// Turns the entry into a return trip in place, using the same window as a merge of a returning
	/// march: from arrival to return time.
	/// </summary>
	public override void changeToReturing ()
	{
		marchStatus = March.AttackReturning;
		
		startTime = destinationUnixTime;
		endTime = returnUnixTime;
		
		marchStatusStr = March.getMarchStatusString (marchStatus);
	}
	
	/// <summary>
	/// Writes under the same "a"-plus-uid key used by `mergeDataFrom`, so a later merge can
	/// overwrite it.
	/// </summary>
	public override void setUnitReturn (string uid, int intV)
	{
		unitReturnHash ["a" + uid] = intV;
	}
	
	public override void setUnitCount (string uid, int intV)
	{
		UnitCountHash ["a" + uid] = intV;
	}
	
	
	//override it
	public override void calcRemainingTime ()
	{
		// `needed` is the total length of the window and `timeRemaining` the seconds left until
		// `endTime` by the game clock.
		needed = endTime - startTime;
		timeRemaining = endTime - KBN.GameMain.unixtime ();
		
		switch (marchStatus) {//calculate title for bar
		// A garrisoned march has no countdown: `timeRemaining` is held at 1 so the entry stays on
		// the bar.
		case March.Garrisoned:
			timeRemaining = 1;
			needed ++;
			if (marchType != March.ResourceLvUp && marchType != March.ResourceAidLvUp) {
				showTime = false;
			}
			showSpeedUp = true;
			showExtraButton = false;
			
			// The survey button shows only when the tile is conquered, the march is not an
			// unopened survey, and surveys are open; an unopened survey hides it again just below.
			if (WildernessMgr.instance ().isConquedWild (toXCoord, toYCoord))
				if (marchType != March.MarchTypeSurvey || isOpenedReward)
					if (March.instance ().isSurveyOpen ()) {
						showExtraButton = true;
						extraBtnStr = KBN.Datas.getArString ("Common.SurveyBtn");
						extraBtnAction = "SURVEY";
					}
			if (marchType == March.MarchTypeSurvey && !isOpenedReward) {
				btnStr = KBN.Datas.getArString ("Common.CollectBtn");
				btnAction = "OPENREWARD";
				showExtraButton = false;
				titleStr = Datas.getArString ("March.SurveyComplete", new object[] { toXCoord, toYCoord });
			} else if (marchType == March.DeployType) {
				btnStr = KBN.Datas.getArString ("Common.Recall");
				btnAction = "RECALL";				
				titleStr = Datas.getArString ("March.deployStatus", new object[] { KBN._Global.NumFormat (unitTotalReturn) });
			} else if (marchType == March.ResourceLvUp || marchType == March.ResourceAidLvUp) {
				returnUnixTime = 0;
				if(KBN.GameMain.unixtime() > destinationUnixTime)
					destinationUnixTime = 0;
				btnStr = KBN.Datas.getArString ("Newresource.tile_button_gohome");
				btnAction = "GOHOME";
				if (toXCoord != 0 && toYCoord != 0) {
					if (marchType == March.ResourceLvUp)
						titleStr = Datas.getArString ("Newresource.march_gathering", new object[] { toXCoord, toYCoord });
					else
						titleStr = Datas.getArString ("Newresource.march_gathering2", new object[] { toXCoord, toYCoord });
				} else
					titleStr = "";
			}else {
				btnStr = KBN.Datas.getArString ("Common.Recall");
				btnAction = "RECALL";				
				titleStr = Datas.getArString ("March.EncampStatus", new object[] { toXCoord, toYCoord, KBN._Global.NumFormat (unitTotalReturn) });
			}
			break;
		
		// Like a garrison, an adjusting march holds `timeRemaining` at 1 and offers no speed-up or
		// extra button.
		case March.MarchAdjust:
			showSpeedUp = false;
			showExtraButton = false;
			timeRemaining = 1;
			if (marchType != March.ResourceLvUp && marchType != March.ResourceAidLvUp) {
				showTime = false;
			}
			break;
		case March.WerewolfWaiting:
			showSpeedUp = false;
			showExtraButton = false;
			timeRemaining = 1;
			showTime = false;
			break;
		// Status 0 or -1 forces `timeRemaining` to 0, which makes `willBeRemoveFromBar` true.
		case 0: //disabled
		case - 1: //gone
			timeRemaining = 0;
			isActive = false;
			if (marchType == March.ResourceLvUp || marchType == March.ResourceAidLvUp)
				showTime = true;
			break;
		default:
			showTime = true;
			
			if (marchType == March.ResourceLvUp || marchType == March.ResourceAidLvUp) {
				btnStr = KBN.Datas.getArString ("Newresource.march_button_operate");
				btnAction = "OPERATE";
				titleStr = Datas.getArString ("Newresource.march_gather", new object[] { toXCoord, toYCoord });
				if(marchStatus == March.AttackReturning)
					titleStr = KBN.Datas.getArString ("Newresource.march_returning");
			}else if (marchType == March.MarchTypeRally && marchStatus == March.JoinedRally) {
				showExtraButton = true;
				showSpeedUp = false;
				extraBtnStr = KBN.Datas.getArString ("Common.Stop");
				extraBtnAction = "RALLY_CANCEL";
				
			}else if (marchType == March.MarchTypeSurvey && marchStatus != March.AttackReturning && marchStatus != March.Retreat) {
				showExtraButton = true;
				extraBtnStr = KBN.Datas.getArString ("Common.Stop");
				extraBtnAction = "CANCEL";
			} else {
				showExtraButton = false;
			}
			break;
		}
	}

	/// <summary>
	/// The listed statuses keep the entry on the bar whatever the timer says; any other status is
	/// removed when its status is 0 or its countdown has run out.
	/// </summary>
	public override bool willBeRemoveFromBar {
		get {
			switch (marchStatus) {
			case March.Marching:
			case March.MarchAdjust:
			case March.Garrisoned:
			case March.JoinedRally:	
			case March.AClanGuild:
			case March.WerewolfWaiting:
				return false;
			default:
				return marchStatus == 0 || timeRemaining <= 0;
			}
		}
	}
	
	/// <summary>
	/// Moves the whole window earlier by the time saved. For example, endTime 1000 and neweta 900
	/// give diff 100: startTime also shifts back 100, so `needed` keeps its length. While marching,
	/// arrival and return both move 100 earlier; while returning, only the return time moves.
	/// </summary>
	public override void speed2EndTime (long neweta)
	{
		long diff = endTime - neweta;
		endTime = neweta;
		startTime -= diff;
		switch (marchStatus) {
		case March.Marching:
			destinationUnixTime -= diff;
			returnUnixTime -= diff;
			break;
		case March.AttackReturning:
		case March.Retreat:
			returnUnixTime -= diff;
			break;
		}
	}
	
	
	public override long GetReturnUnixTime ()
	{
		return returnUnixTime;
	}
	
	public override long GetDestinationUnixTime ()
	{
		return destinationUnixTime;
	}
	
}
