/*
 * Keeps the client-side state for a timed boss event and handles the server calls for it. A lazily
 * created singleton owns one MonsterEventData object. UpdateSeed fills that object's event window,
 * and IsMonsterOpen and GetLeftTime compare the window with the game clock. AttackMonster posts an
 * attack, spends item 4201 when no free attempt applies, refreshes the player and attack fields,
 * then pushes or notifies the monster menu. GetMonsterPool refreshes the pool totals and appends
 * reward log entries, and GetShopList rebuilds item records for ids 4202 through 4210.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using KBN;

[System.Serializable]
	public class MonsterController : UnityNet
	{
		[System.NonSerialized]
		private static MonsterController _instance;
		public int lvLimit;
		/// <summary>
		/// One object that every response updates in place; the same reference is handed to
		/// PushMenu and sendNotification.
		/// </summary>
		private MonsterEventData data;
			/// <summary>
			/// Only GetMonsterPool adds to this list, and nothing in this class clears it, so
			/// repeated pool requests keep adding entries.
			/// </summary>
			public List<MonsterPoolEventData> monsterEventList = new List<MonsterPoolEventData>();
		public List<object> monsterRewardList = new List<object>();
		
		private UnityScript.Lang.Array rewardList = new UnityScript.Lang.Array();
		/// <summary>
		/// Null until GetShopList first runs; each call replaces it with a new list.
		/// </summary>
		public List<object> rtArr;
		
		static MonsterController()
		{
		}

		public static MonsterController instance()
		{
			// ResetInstance is registered only if GameMain exists when the controller is first
			// created.
			if(null == _instance){
				_instance=new MonsterController();
				if(GameMain.instance()!=null)
				GameMain.instance().resgisterRestartFunc(new Action(ResetInstance));
			}
			return _instance;
		}
		
		static void ResetInstance()
		{
			_instance = null;
		}
		
	public MonsterController()
	{
	   data = new MonsterEventData();
	}
	public override void AttackMonster(int requestType, int bossType)
	{
		var ajaxUrl = "monsterEvent.php";
		var parms = new WWWForm();
		parms.AddField("requestType",requestType);
		parms.AddField("eventType",bossType);

		Action<HashObject> UrlCallback = (HashObject d) =>
		{
			if(d["ok"]!=null)
			{
				// The free counts checked here come from before this attack, because data is
				// refreshed only afterwards. A common attack (bossType 1) charges commonCost of
				// item 4201 only when both dailyFree and commonFree are zero or less. For example,
				// dailyFree 0 and commonFree 1 spends nothing. An elite attack (bossType 2)
				// charges eliteCost when eliteFree is zero or less.
				if(bossType==1 && this.data.dailyFree <= 0 && this.data.commonFree <= 0)
				{
					MyItems.singleton.Use(4201,this.data.commonCost,true);
				}else if(bossType==2 && this.data.eliteFree<=0)
				{
					MyItems.singleton.Use(4201,this.data.eliteCost,true);
				}
				this.data.ClearAttackData();
				HashObject playerInfo =d["playerInfo"];
				HashObject attackResult = d["attackResult"];

				// A playerInfo that is present but empty is handled like a missing one and reports
				// error 9101.
				if(playerInfo!=null && playerInfo.ToString()!=string.Empty)
				{
					this.UpdatePlayerInfo(playerInfo);
				    // Uses the event window just refreshed from playerInfo. With requestType 1
				    // while another menu is showing, this only logs; in every other case it hides
				    // the main chrome and pushes MonsterMenu.
				    if (IsMonsterOpen())
				    {
				        if (requestType == 1 && MenuMgr.getInstance().GetCurMenuName() != "MonsterMenu")
				        {
				            Boo.Lang.Builtins.print("==1,MainChrome");
				        }
				        else
				        {
				            Boo.Lang.Builtins.print("xx1,MainChrome");
				            MenuMgr.instance.GetMainChromeMenu().SetVisible(false);
				            MenuMgr.getInstance().PushMenu("MonsterMenu", this.data, "");
				        }
				    }
				    else
				    {
				        ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", "9101")));
				    }
				}else
				{
					ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", "9101")));
				}
				// Runs after the player info update, so the "attack" notification carries both the
				// refreshed player fields and the new attack result.
				if(attackResult!=null && attackResult.ToString()!=string.Empty)
				{
					this.UpdateAttackResult(attackResult,bossType);
					MenuMgr.getInstance().sendNotification("attack",this.data);
				}
			}else if(KBN._Global.INT32(d["error_code"])==9104){
				// For 9104 the server sends the level limit in msg; it is stored so it can fill
				// the error text, including later in errorCallBack.
				this.lvLimit = KBN._Global.INT32(d["msg"]);
				ErrorMgr.instance().PushError("", Datas.getArString("Error.err_9104", new String[]{lvLimit.ToString()}));
				} else if (KBN._Global.INT32(d["error_code"]) == 9101
				           && MenuMgr.getInstance().GetCurMenuName() == "MonsterMenu")
				{
					// Error 9101 while MonsterMenu is current also closes that menu after showing
					// the error.
					ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", d["error_code"].ToString())));
					MenuMgr.instance.PopMenu("");
				}
				else
				{
					ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}",d["error_code"].ToString())));
				}
			
		};
		Action<string, string> errorCallBack = (string errorMsg, string errorCode) =>
		                    {
			// For 9104 this path has no msg field, so it reuses whatever lvLimit was last stored.
			if(errorCode == "9104")
				ErrorMgr.instance().PushError( "",Datas.getArString("Error.err_9104",new string[]{lvLimit.ToString()}));
			else if(errorCode == "9101"
			        && MenuMgr.getInstance().GetCurMenuName() == "MonsterMenu")
			{
				ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", errorCode.ToString())));
				MenuMgr.instance.PopMenu("");
			}
			else
				ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", errorCode.ToString())));
		};
		
		shortRequest(ajaxUrl,parms,UrlCallback,errorCallBack);
	}
	
	public override void GetMonsterPool()
	{
		var ajaxUrl = "getMonsterPool.php";
		var parms = new WWWForm();	
		// Relies on data.eventId already set by UpdateSeed or by an earlier attack response;
		// otherwise it sends 0.
		parms.AddField("eventId",data.eventId);
		Action<HashObject> UrlCallback = (HashObject d) =>
		{
			if(d["ok"]!=null)
			{
				data.curCommonPool = KBN._Global.INT32(d["curCommonPool"]);
				data.curElitePool = KBN._Global.INT32(d["curElitePool"]);
				// Listeners are notified of the new pool totals before the reward entries below
				// are parsed.
				MenuMgr.getInstance().sendNotification("UpdateSeed", data);
				var arr = d["rewardList"];
				UnityScript.Lang.Array rewards = KBN._Global.GetObjectValues(arr);
				// Walks backwards, so entries are appended in reverse of GetObjectValues order,
				// after any entries already in the list.
				for(int i=rewards.length-1;i>=0;--i)
				{
					MonsterPoolEventData node=new MonsterPoolEventData();
					HashObject list=rewards[i] as HashObject;
					node.logId=KBN._Global.INT32(list["logId"]);
					node.playerId=KBN._Global.INT32(list["playerId"]);
					node.playerName=list["playerName"].Value as string;
					node.serverId=KBN._Global.INT32(list["serverId"]);
					node.serverName=list["serverName"].Value as string;
					node.bossType=KBN._Global.INT32(list["type"]);
					node.gems=KBN._Global.INT32(list["gems"]);
					node.rewardTime=list["rewardTime"].Value as string;
					monsterEventList.Add(node);
				}
				
			}else if(KBN._Global.INT32(d["error_code"])==9101 && MenuMgr.getInstance().GetCurMenuName() == "MonsterMenu")
			{
				// Only 9101 with MonsterMenu current is handled; any other error code in a non-ok
				// response is dropped without a message.
				ErrorMgr.instance().PushError("",Datas.getArString(string.Format("Error.err_{0}", d["error_code"].ToString())));
				MenuMgr.instance.PopMenu("");
			}
			
		};
		
		Action<string, string> errorCallBack = (string errorMsg, string errorCode) =>
		                    {
			// Unlike the attack error path, this pops the menu for 9101 whichever menu is current.
			if(errorCode == "9101")
			{
				ErrorMgr.instance().PushError( "",Datas.getArString(string.Format("Error.err_{0}",errorCode)));
				MenuMgr.instance.PopMenu("");
			}
			};
		
		shortRequest(ajaxUrl,parms,UrlCallback,errorCallBack);
	}
	
	public override void UpdateSeed(HashObject result)
	{
		// A null or empty result resets the window to zero. IsMonsterOpen then holds only when the
		// game time is exactly 0.
		if(result!=null&&result.ToString()!=string.Empty)
		{
				data.eventId = KBN._Global.INT32(result["eventId"]);
				data.startTime = result["startTime"].Value as string;
				data.startUnixTime = KBN._Global.INT64(result["startUnixTime"]);
				data.endTime = result["endTime"].Value as string;
				data.endUnixTime= KBN._Global.INT64(result["endUnixTime"]);
				data.openTime = result["openTime"].Value as string;
				lvLimit = KBN._Global.INT32(result["LvLimit"]);
		}
		//如果活动信息为空，则为非开启时期
		else
		{
			data.eventId = 0;
			data.startTime = string.Empty;
			data.startUnixTime = 0;
			data.endTime = string.Empty;
			data.endUnixTime= 0;
			data.openTime = string.Empty;
			lvLimit = 0;
		}
	}
	
	public override bool IsMonsterOpen()
	{
		// Both bounds are inclusive. With start 1000 and end 2000, the event is open at 1000 and
		// at 2000, and closed at 2001.
		if(KBN.GameMain.unixtime()<=data.endUnixTime && data.startUnixTime <= KBN.GameMain.unixtime()) 
			return true;
		else return false;
	}
	
	public override String GetLeftTime()
	{
		if(KBN.GameMain.unixtime()<=data.endUnixTime && data.startUnixTime <= KBN.GameMain.unixtime())
		{
			// With end 2000 and a current time of 1500, this formats 500; outside the window it
			// always formats 0.
			return KBN._Global.timeFormatStrAbout(data.endUnixTime - KBN.GameMain.unixtime());
		}else
		{
			return KBN._Global.timeFormatStrAbout(0);
		}
	}
	
	/// <summary>
	/// Overwrites every player field from the response. Only openTime checks for a missing key; the
	/// other string fields read .Value directly.
	/// </summary>
	void UpdatePlayerInfo(HashObject playerInfo)
	{
		data.eventId = KBN._Global.INT32(playerInfo["eventId"]);
		data.startTime = playerInfo["startTime"].Value as string;
		data.startUnixTime = KBN._Global.INT64(playerInfo["startUnixTime"]);
		data.endTime = playerInfo["endTime"].Value as string;
		data.endUnixTime= KBN._Global.INT64(playerInfo["endUnixTime"]);
		data.openTime = playerInfo["openTime"]!=null?(playerInfo["openTime"].Value as string):string.Empty;
		data.curCommonPool = KBN._Global.INT32(playerInfo["curCommonPool"]);
		data.curElitePool = KBN._Global.INT32(playerInfo["curElitePool"]);
		data.dailyFree = KBN._Global.INT32(playerInfo["dailyFree"]);
		data.curCommonBossId = KBN._Global.INT32(playerInfo["curCommonBossId"]);
		data.commonName = playerInfo["commonName"].Value as string;
		data.commonBackground = playerInfo["commonBackground"].Value as string;
		data.commonPicture = playerInfo["commonPicture"].Value as string;
		data.commonDescription = playerInfo["commonDescription"].Value as string;
		data.commonCost = KBN._Global.INT32(playerInfo["commonCost"]);
		data.curCommonBossBlood = KBN._Global.INT32(playerInfo["curCommonBossBlood"]);
		data.commonFree = KBN._Global.INT32(playerInfo["commonFree"]);
		data.curEliteBossId = KBN._Global.INT32(playerInfo["curEliteBossId"]);
		data.eliteName = playerInfo["eliteName"].Value as string;
		data.eliteBackground = playerInfo["eliteBackground"].Value as string;
		data.elitePicture = playerInfo["elitePicture"].Value as string;
		data.eliteDescription = playerInfo["eliteDescription"].Value as string;
		data.eliteCost = KBN._Global.INT32(playerInfo["eliteCost"]);
		data.curEliteBossBlood = KBN._Global.INT32(playerInfo["curEliteBossBlood"]);
		data.eliteFree = KBN._Global.INT32(playerInfo["eliteFree"]);
		data.curCommonSort = KBN._Global.INT32(playerInfo["curCommonSort"]);
		data.curEliteSort = KBN._Global.INT32(playerInfo["curEliteSort"]);
	}
	
	void UpdateAttackResult(HashObject attackResult,int bossType)
	{
		// getFreeTimes is stored in the shared field and also, below, in the per-type field. Any
		// bossType other than 1 or 2 sets only the shared fields.
		data.getFreeTimes = KBN._Global.INT32(attackResult["getFreeTimes"]);
		data.isDead = KBN._Global.INT32(attackResult["isDead"]);
		data.isRun = KBN._Global.INT32(attackResult["isRun"]);
		data.crit = KBN._Global.INT32(attackResult["crit"]);
		data.attackReward = KBN._Global.GetObjectValues(attackResult["attackReward"]);
		data.deadReward = KBN._Global.GetObjectValues(attackResult["deathReward"]);
		data.dropGems = KBN._Global.INT32(attackResult["dropGems"]);
		if(bossType==1)
		{
			data.commonFreeOnce = KBN._Global.INT32(attackResult["getFreeTimes"]);
		}else if(bossType==2)
		{
			data.eliteFreeOnce = KBN._Global.INT32(attackResult["getFreeTimes"]);
		}
	}
	public override List<object> GetShopList()
	{
		this.SetShopItemList();
		return rtArr;
	}
	 void SetShopItemList()
	{
		rtArr = new List<object>();
		// i runs from 2 to 10, giving ids 4202 to 4210. Ids missing from itemlist, or whose record
		// is empty, are skipped.
		for(int i=2;i<=10;i++)
		{
			int id = 4200 + i;
			HashObject item = Datas.instance().itemlist()["i"+id] as HashObject;
            if (item != null && item.ToString() != string.Empty)
			{
			    // Each kept record gets an "id" entry holding its numeric id as a string, so
			    // callers can tell the items apart.
			    item["id"] = new HashObject();
                item["id"].Value = id.ToString();
				rtArr.Add(item);
			}
		}
	}

		
		
	}
