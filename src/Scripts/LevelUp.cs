/*
 * Detects level gains in the seed, claims the level-up quest for each new level, and fills the
 * unlock and reward lists that the level-up menu reads. init stores the seed and builds the help
 * unlock list, and init2 lazily maps each level to its level quest. check leads to priv_check,
 * which finds the range of unclaimed levels and passes it to claim. A successful server claim
 * updates the seed, raises currentLevel and calls open, which fills unlockArray and rewardArray
 * and pushes the menu. menuOpened stays true until CloseMenu, and while it is set priv_check stops
 * before claiming.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using KBN;

[System.Serializable]
public class LevelUp{
	[System.NonSerialized]
	private static LevelUp singleton;
	
	[System.Serializable]
	public class UnlockItem {
		public string name;
		public string description;
		public string texturePath;
		public string type;
	}
	
	[System.Serializable]
	public class Reward {
		public string name;
		public string texturePath;
		public int quant = 0;
		public string type;
		public int id;
	}
	[System.Serializable]
	public class UnlockHelp {
		public string name;
		public int unlockLevel = 0;
	}
	private HashObject seed;
	/// <summary>
	/// Maps a level, as a string key, to what it unlocks. Each entry key starts with b, t or f,
	/// which picks the building, unit or fort branch in open, and its value is the id used to build
	/// string and texture keys.
	/// </summary>
	public Hashtable unlock = new Hashtable(){
								{"2",new Hashtable(){
										{"t-supplytruck",6},
										{"t-infantry",5},
										{"b-barracks",13},
										}},
								{"3",new Hashtable(){
										{"b-embassy",8},
										{"b-generalsquarters",7},
										{"b-aircontrol",15},
										{"b-rallypoint",12},
											   }},
							   {"4",new Hashtable(){
										{"t-suplycarts",9},
										{"t-cavalry",8},
										{"b-factory",16},
										{"b-perimeter",19},
										{"b-supplybunker",9},
										{"b-satellitestation",14},
											  }},
							   {"5",new Hashtable(){
										{"t-swordman",7},
										{"b-tankdepot",17},
										{"b-reliefstation",18},
											  }},
							   {"6",new Hashtable(){
										{"t-ballistae",11},
										{"f-defensiveTrebuchet",52},
											  }},
							   {"7",new Hashtable(){
										{"f-trap",53},
										{"f-calrops",54},
										{"b-roundtower",20},
											  }},
							   {"8",new Hashtable(){
										{"t-supplywagon",2},
										{"f-Wall-mountedCroosbows",55},
											  }},
							   {"12",new Hashtable(){
										{"t-heavycavalry",13},
											  }},
							   {"16",new Hashtable(){
										{"t-batteringrams",10},
											  }},
							   {"20",new Hashtable(){
										{"t-catapults",12},
											  }},
						  };
	/// <summary>
	/// initUnlockHelp turns every value of this table into an UnlockHelp entry.
	/// </summary>
	public Hashtable unlockhelps = new Hashtable(){
								{"1","surveyhelp"},
						  };
	public Array unlockhelpList = new Array();
	/// <summary>
	/// Set by open and cleared only by CloseMenu; while it is true, priv_check returns before
	/// syncing or claiming.
	/// </summary>
	private bool menuOpened = false;
	/// <summary>
	/// Highest level whose level quest is known to be claimed; init2 starts it at 1 and claim
	/// raises it.
	/// </summary>
	private int currentLevel = 0;
	/// <summary>
	/// Keyed "a" plus the level, each entry holds the qid of that level's quest; null means init2
	/// must rebuild the map.
	/// </summary>
	private HashObject objLevel;
	private int MAX_LEVEL = 0;
	/// <summary>
	/// Creates the singleton on first use and registers ResetInstance, so a game restart drops it.
	/// </summary>
	public static LevelUp instance(){
		if(singleton == null){
			singleton = new LevelUp();
			GameMain.instance().resgisterRestartFunc(new System.Func<object>(ResetInstance));
		}
		return singleton;
	}
	 public virtual void  init ( KBN.HashObject sd  ){
		seed = sd;
		initUnlockHelp();
	}
	 /// <summary>
	 /// Clears only the level map, so the next init2 rebuilds it and resets currentLevel and
	 /// checkLevel.
	 /// </summary>
	 public virtual void  reInit (  ){
		objLevel = null;
	}
	 HashObject  questlist;
	 /// <summary>
	 /// Does work only while objLevel is null. A quest counts as a level quest when objective a2 is
	 /// positive, objective a0 equals 999 and reward a3.a2 is positive, and a2 is then taken as its
	 /// level. For example, a completed quest with a2 = 5 raises currentLevel to at least 5 and is
	 /// stored under "a5".
	 /// </summary>
	 public virtual void  init2 (  ){
		if (objLevel == null) {
			questlist = KBN.Datas.instance().questlist();
			currentLevel = 1;
			checkLevel = 0;
			objLevel = new KBN.HashObject();
			Array keys = new Array(_Global.GetObjectKeys(questlist));
			for (int i = 0; i < keys.length; i++) {
				int needXp = (questlist[(string)keys[i]]["objective"]["a"+2] != null)?_Global.INT32(questlist[(string)keys[i]]["objective"]["a"+2]):0;
				int type = _Global.INT32(questlist[(string)keys[i]]["objective"]["a"+0]);
				int num = _Global.INT32(questlist[(string)keys[i]]["reward"]["a"+3]["a"+2]);
				if (needXp > 0 && type == 999 && num > 0) {
					if (seed["quests"][(string)keys[i]] != null && _Global.INT32(seed["quests"][(string)keys[i]]) == 1) { //已完成
						currentLevel = UnityEngine.Mathf.Max(needXp, currentLevel);
					}
					objLevel["a"+needXp] = new HashObject(new Hashtable{{"qid",keys[i]}});
					MAX_LEVEL = UnityEngine.Mathf.Max(MAX_LEVEL,needXp);
				}
			}

		}
	}
	/// <summary>
	/// Highest start level passed to claim since init2 reset it; it stops priv_check from claiming
	/// the same start level twice.
	/// </summary>
	int checkLevel = 0;
	bool m_isDuringCheck = false;	// 处理MaintenanceChat 先check 再fte情况
	/// <summary>
	/// m_isDuringCheck drops calls made while a check is pending. Outside the FTE the check waits
	/// for the mystery chest load callback, and during the FTE it runs at once.
	/// </summary>
	public virtual void check(){
		if (m_isDuringCheck)
			return;
		m_isDuringCheck = true;
		
		if(!KBN.FTEMgr.isFTERuning())
		{
			KBN.MystryChest.instance().AddLoadMystryChestCallback(delegate() {
				priv_check(true);
				m_isDuringCheck = false;
			});
		}
		else
		{
			priv_check(true);
			m_isDuringCheck = false;
		}
			
	}
	void priv_check(bool openMenu)
	{
		init2();
		int level = KBN._Global.INT32(seed["xp"]["lvl"]);
		KBN.MenuMgr.getInstance().MainChrom.RefreshCurrentMission();
		// Returns before the player sync while the level-up menu is still open; CloseMenu lets
		// later checks continue.
		if(menuOpened){
			return;
		}
		Player.getInstance().syncPlayerVO();

		if(level > currentLevel){
			int fromLevel = currentLevel+1;
			//查找所有可领奖励的lv
			int toLevel = fromLevel;
			// Stops at the first level that has a level quest not marked 1 in seed quests under q
			// plus 11000 plus the level. If no level matches, toLevel ends at level + 1. Example:
			// with currentLevel 3 and lvl 6, if level 4 has no quest and q11005 is unclaimed, the
			// call is claim(4, 5).
			for(; toLevel <= level; toLevel++){
				if(  	objLevel["a"+toLevel] != null 
					&& 	(seed["quests"]["q"+(11000+toLevel)] == null ||  (seed["quests"]["q"+(11000+toLevel)] != null && _Global.INT32(seed["quests"]["q"+(11000+toLevel)]) != 1) ) ){
					break;
				}
			}
			if(fromLevel <= checkLevel) return;
			else checkLevel = fromLevel;
			claim(fromLevel,toLevel);
		}
	}
	/// <summary>
	/// Claims one quest: the one for the first level in fromLevel..toLevel that has a qid. The id
	/// is the qid without its first character, so q11005 gives 11005. The outcome arrives through
	/// callbacks, and the method returns false in every case.
	/// </summary>
	public virtual bool  claim (int fromLevel ,  int toLevel  ){
		var minLevel = fromLevel;
		int id = 0;
		for(var lv= minLevel; lv<=toLevel; lv++){
			if(objLevel["a"+lv] == null)continue;
			if(objLevel["a"+lv]["qid"] != null){
				fromLevel = lv;
				id = _Global.INT32((objLevel["a"+lv]["qid"].Value as string).Substring(1));
				break;
			}
		}
		if(id == 0)return false;

		var quests = Quests.instance();
		var array = new Array();
		array.Add(GameMain.instance().getCurCityId());
		array.Add(GameMain.instance().getCurCityId());
		array.Add(id);
		// The request carries the current city id twice, then the quest id.
		UnityNet.reqClaimLevelUp(array, delegate(HashObject result ) {
			quests.giveRewards(id);
			// For these two quest ids, each listed item count in the seed drops by one after the
			// rewards are given.
			if(id == 8003){
				seed["items"]["i1101"].Value = new HashObject(_Global.INT32(seed["items"]["i1101"]) - 1);
				seed["items"]["i1102"].Value = new HashObject(_Global.INT32(seed["items"]["i1102"]) - 1);
				seed["items"]["i1103"].Value = (_Global.INT32(seed["items"]["i1103"]) - 1);
			}
			else if(id == 8004){
				seed["items"]["i1103"].Value = new HashObject(_Global.INT32(seed["items"]["i1103"]) - 1);
				seed["items"]["i1104"].Value = new HashObject(_Global.INT32(seed["items"]["i1104"]) - 1);
				seed["items"]["i1105"].Value = new HashObject(_Global.INT32(seed["items"]["i1105"]) - 1);
			}

			// The quest is marked done locally before open, so a later priv_check skips this
			// level.
			seed["quests"]["q"+id] = new HashObject(1);
			quests.updateQuestData();
			currentLevel = fromLevel;
			if(result["popAllianceTips"] != null)
				JoinAllianceTip.getInstance().setJoinAllianceTipEnable(_Global.GetBoolean(result["popAllianceTips"]));
			else
				JoinAllianceTip.getInstance().setJoinAllianceTipEnable(false);
			open(currentLevel);
			if (result["updateSeed"] != null) 
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}
		}, delegate(string msg, string errorCode){
					   if(errorCode == "1701"){
							if(seed["quests"]["q"+id] == null || _Global.INT32(seed["quests"]["q"+id]) != 1){
								seed["quests"]["q"+id] = new HashObject(1);
								if(currentLevel < fromLevel){
									currentLevel = fromLevel;
									quests.giveRewards(id);
								}	
							}
					    }
						// Only this failure path moves on to the next level in the range; the
						// success path ends in open.
						if(fromLevel+1 <= toLevel)
							ClaimNext(fromLevel+1, toLevel);
					});
		return false;
	}
	void ClaimNext(int from, int to)
	{
		claim(from,to);
	}
	 /// <summary>
	 /// Scans from currentLevel up to MAX_LEVEL and returns the last level whose entry's xp value
	 /// is at or below xp. If no level matches, it returns currentLevel.
	 /// </summary>
	 public virtual int  getLevel (int xp  ){
		var level = currentLevel;
		for(var i=currentLevel; i <= MAX_LEVEL; i++){
			if(objLevel["a"+i] != null && xp >= _Global.INT32(objLevel["a"+i]["xp"])){
				level = i;
			}
		}
		return level;
	}
	 /// <summary>
	 /// Fills rewardArray from the level's quest when the level has one, and unlockArray from the
	 /// help list and the unlock table. It then pushes LevelupMenu with the level and marks the
	 /// menu open.
	 /// </summary>
	 public virtual void  open ( int level  ){
		if (objLevel == null) init2();
		var object2 = 0;
		if (level != 0 || level == 0)
			object2 = level;
		else
			object2 = currentLevel;
		if(objLevel["a"+object2] != null) setRewards((objLevel["a"+object2]["qid"].Value as string).Substring(1));
		var nextLevel = getNextUnlockLevel( object2  );
		unlockArray.Clear();
		Array keys = new Array(_Global.GetObjectKeys(unlock["" + object2]));
		var h = unlock["" + object2] as Hashtable;
		var datas = KBN.Datas.instance();
		// Help entries come first: one survey item for each entry whose unlockLevel equals this
		// level.
		for (int l = 0; l < unlockhelpList.length; l++){
			var unlockhelp = unlockhelpList[l] as LevelUp.UnlockHelp;
			if(unlockhelp.unlockLevel != object2) continue;
			var unlockitem = new LevelUp.UnlockItem();
			unlockitem.name = KBN.Datas.getArString("Common.SurveyBtn");
			unlockitem.texturePath = "icon_Shovel";
			unlockitem.description = KBN.Datas.getArString("MessagesModal.SurveyingUnlocked");
			unlockitem.type = KBN.TextureType.ICON_ELSE;
			unlockArray.Push(unlockitem);
		}
		for (int k = 0; k < keys.length; k++){
			var unlockitem = new LevelUp.UnlockItem();
			var key = keys[k] as string;
			// The key's first character picks the branch, and the value builds the keys. For
			// example, b-barracks with 13 gives buildingName.b13 and texture bi_13. t keys use
			// unit strings and ui_ textures, and any other key uses fort strings.
			if (key.Substring(0, 1) == "b"){
				unlockitem.name = KBN.Datas.getArString("buildingName.b"+h[key]);
				unlockitem.texturePath = "bi_"+h[key];
				unlockitem.description = KBN.Datas.getArString("buildingDescShort.b" + h[key]);
				unlockitem.type = KBN.TextureType.ICON_BUILDING;
			} else if(key.Substring(0,1) == "t"){
				unlockitem.name = KBN.Datas.getArString("unitName.u"+h[key]);
				unlockitem.texturePath = "ui_" + h[key];
				unlockitem.type = KBN.TextureType.ICON_UNIT;
				unlockitem.description = KBN.Datas.getArString("unitDesc.u" + h[key]);
			} else{
				unlockitem.name = KBN.Datas.getArString("fortName.f"+h[key]);
				unlockitem.texturePath = "ui_"+h[key];
				unlockitem.type = KBN.TextureType.ICON_UNIT;
				unlockitem.description = KBN.Datas.getArString("fortDesc.f" + h[key]);
			}
			unlockArray.Push(unlockitem);
		}
		var dic = new Hashtable{
			{"level", level}
		};

		menuOpened = true;
		KBN.MenuMgr.getInstance().PushMenu("LevelupMenu", dic , "trans_zoomComp");
		CityQueue.instance().CheckNewCtiyRequirement();
		
		KBN.MenuMgr.getInstance().sendNotification("level_up", null);
		
		if(level >= MainChrom.LEVEL_LIMIT_QUEST_ANIMATION)
			KBN.MenuMgr.getInstance().MainChrom.StopQuestAnimation();
	}
	 /// <summary>
	 /// Takes the quest id without its q prefix. Resource rewards come from reward a0 at indices 0
	 /// to 4, and item rewards come from reward a2. An entry is kept only with a positive quantity,
	 /// and a resource also needs a non-empty localized name.
	 /// </summary>
	 public virtual void  setRewards (  string questid  ){
		questid = "q"+questid;
		rewardArray.Clear();
		var datas = KBN.Datas.instance();
		var resources = questlist[questid]["reward"]["a0"];
		LevelUp.Reward reward = null;
		for (var i = 0; i <= 4; i++){
			if(resources["a"+i] != null && !string.IsNullOrEmpty(KBN.Datas.getArString("ResourceName.a"+i))){
				reward = new LevelUp.Reward();
				reward.name = KBN.Datas.getArString("ResourceName.a"+i);
				reward.texturePath =  "icon_rec" + i;
				reward.type =  KBN.TextureType.ICON_ELSE;
				reward.quant = _Global.INT32(resources["a"+i]);
				if (reward.quant > 0)  
					rewardArray.Push(reward);
			}
		}
		Array items = new Array((object[])_Global.GetObjectValues(questlist[questid]["reward"]["a"+2]));
		for(var i = 0; i < items.length; i++){
			if(items[i] != null){
				reward = new LevelUp.Reward();
				reward.id = _Global.INT32(((items[i] as HashObject))["a0"].Value);
				var texturePath = "i" + reward.id;
				reward.quant = _Global.INT32(((items[i] as HashObject))[ "a1"]);
				// Ids above 30000 and up to 30100 show the chest level name and image from
				// MystryChest; other ids use itemName.i plus the id.
				if(reward.id > 30000 && reward.id <= 30100) {
					reward.name = Datas.getArString( "Common.LevelChestName", new int[1] { KBN.MystryChest.instance().GetLevelOfChest(reward.id) });
					reward.texturePath = KBN.MystryChest.instance().GetLevelChestImage(reward.id);
				} else {
					reward.name = KBN.Datas.getArString("itemName."+texturePath);
					reward.texturePath = texturePath;	
				}
				reward.type = KBN.TextureType.ICON_ITEM;
				if (reward.quant > 0)
					rewardArray.Push(reward);
			}
		}
	}
	 public virtual bool  canUnlockAt (  int currentLevel  ){
		return unlock["" + currentLevel] != null;
	}
	 public virtual int  getNextUnlockLevel ( int currentLevel  ){
		return currentLevel + 1;
	}
	Array unlockArray =  new Array();
	Array rewardArray =  new Array();
	 public virtual Array  GetUnlockItems (  ){
		return unlockArray;
	}
	 public virtual Array  GetRewards (  ){
		return rewardArray;
	}
	 public virtual void  CloseMenu (  ){
		menuOpened = false;
	}
	 /// <summary>
	 /// Every help unlocks at the seed's openSurvePlayerLevel, or at 15 when the seed lacks it. The
	 /// list is cleared first, so repeated init calls do not duplicate entries.
	 /// </summary>
	 public virtual void  initUnlockHelp (  ){
		int locklevel;
		if(seed["openSurvePlayerLevel"] != null)
			locklevel= _Global.INT32(seed["openSurvePlayerLevel"]);
		else
			locklevel = 15;
		unlockhelpList.clear();
		foreach(System.Collections.DictionaryEntry helpname in unlockhelps){
			var tmp = new LevelUp.UnlockHelp();
			tmp.name = helpname.Value as string;
			tmp.unlockLevel = locklevel;
			unlockhelpList.Push(tmp);
		}
	}
	/// <summary>
	/// Changes the unlock level of every help entry with a matching name; an unknown name changes
	/// nothing.
	/// </summary>
	public virtual void  updateHelpLevel( string helpname, int newLevel ){
		for(var i = 0; i<unlockhelpList.length; i++){
			var unlockhelp = unlockhelpList[i] as LevelUp.UnlockHelp;
			if(unlockhelp.name == helpname)
				unlockhelp.unlockLevel = newLevel;
		}
	}
	
	[Boo.Lang.DuckTyped]
	internal static object ResetInstance (){
				singleton = null;
				return null;
			}
}
