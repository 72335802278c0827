/*
 * Shows the list of the player's cities together with a scrollable summary of account bonuses, in
 * grouped rows. Init sets up the widgets and asks the server for the bonus figures through
 * UnityNet.GetShowSkills. okFunction copies the reply into a fresh AllShowSkillData, and
 * SetShowData turns it into six titled groups, mixing server values with figures read locally for
 * the current city. SetScrollView then builds one ShowSkillGroupItem per group. Separately, OnPush
 * fills the city list from CityQueue and can flag one city's item for an unhide animation. Update
 * keeps both lists and a running time base ticking each frame.
 */
using UnityEngine;
using System;
using System.Collections;

using KBN;

/// <summary>
/// Menu driven through the PopMenu lifecycle: Init once for setup, then OnPush and OnPushOver on
/// open, Update and DrawItem while shown, and OnPopOver on close. The bonus panel fills in only
/// after the asynchronous server reply reaches okFunction.
/// </summary>
[Serializable]public class Cities : PopMenu
{
	/// <summary>
	/// Rows are built from the cityItem template, which Init passes to cityList.Init.
	/// </summary>
	public ScrollList cityList;
	public NewcityItem cityItem;
	public Label small_bg;
	public Label small_title;
	public Label titleLine;
	
	[SerializeField]
	private SimpleLabel m_cityDescription;
	/// <summary>
	/// Seeded from the server unix time in OnPush, then advanced by frame time in updateTimeBase,
	/// so it counts seconds without asking the clock again.
	/// </summary>
	public double flashtimeBase;
	/// <summary>
	/// Id of the city whose item gets UnhideAnimationFlag; -1 after Init, so by default no item
	/// matches.
	/// </summary>
	private int cityIdToUnhideTroops;
	
	/// <summary>
	/// Filled only by okFunction; SetShowData and the knight-name helpers read it, so they assume a
	/// reply has arrived.
	/// </summary>
	AllShowSkillData showSkill = null;
	/// <summary>
	/// Template that SetScrollView clones once for each bonus group.
	/// </summary>
	public ShowSkillGroupItem showItem;
	public ScrollView showScrollView;
	
	#region -- interface --
	/// <summary>
	/// Sets the fixed texts and widgets, then sends the bonus request last. The reply is handled in
	/// okFunction; no error callback is passed.
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		this.cityList.Init(this.cityItem);
		
		showScrollView.Init();
		small_title.Init();
		small_bg.Init();
		small_title.txt = Datas.getArString("ShowSkill.Title_Text9");
		titleLine.setBackground(@"between line", TextureType.DECORATION);
		
		this.title.txt = Datas.getArString("AdditionalCity.AddCityPopupTitle");
		m_cityDescription.txt = Datas.getArString("MyCityPanel.NewCityDesc");
		// Closing pops this menu off the MenuMgr stack.
		this.btnClose.OnClick = new System.Action(() => {
			MenuMgr.getInstance().PopMenu(string.Empty);
		});

		cityIdToUnhideTroops = -1;
		
		// Asynchronous: the bonus groups stay empty until okFunction runs and calls SetShowData.
		UnityNet.GetShowSkills(new System.Action<HashObject>(okFunction), null);
	}
	
	/// <summary>
	/// param may be a Hashtable; its "CityIdToUnhideTroops" value must be a boxed int for the cast
	/// to work. When the key is absent, the field keeps its previous value.
	/// </summary>
	public override void OnPush(object param)
	{
		// Any other param type gives null here, and the unhide lookup is skipped.
		var modeTable = param as System.Collections.Hashtable;
		if (modeTable != null && modeTable.ContainsKey("CityIdToUnhideTroops")) 
		 	cityIdToUnhideTroops = (int)modeTable["CityIdToUnhideTroops"];
		// Starts the time base from the server's unix time; Update then adds frame time to it.
		flashtimeBase = System.Convert.ToDouble(KBN.GameMain.unixtime());
		// Runs before the list is filled, so the cities passed to SetData reflect the check.
		CityQueue.instance().CheckNewCtiyRequirement();
		// The list gets an array snapshot of CityQueue's cities; later changes reach it only
		// through the "newcity_requirement" notification.
		this.cityList.SetData(CityQueue.instance().Cities.ToArray());
		// Must run after SetData so the flag lands on the items just built.
		this.cityList.ForEachItem(CheckAndSetUnhideAnimationFlag);
	}
	
	/// <summary>
	/// Forwards the push-finished event to every city row.
	/// </summary>
	public override void OnPushOver ()
	{
		base.OnPushOver ();
		this.cityList.ForEachItem(ItemPushOver);
	}

	/// <summary>
	/// ForEachItem callback: marks the row whose cityId equals cityIdToUnhideTroops. With the
	/// default -1, no row matches. It returns true for every item.
	/// </summary>
	bool CheckAndSetUnhideAnimationFlag(ListItem item)	
	{
		var cityItem = item as NewcityItem;
		if (cityItem.cityInfo.cityId == cityIdToUnhideTroops)
			cityItem.UnhideAnimationFlag = true;
		
		return true;
	}
	
	/// <summary>
	/// ForEachItem callback that calls each row's OnPushOver; returns true for every item.
	/// </summary>
	bool ItemPushOver(ListItem item)
	{
		var cityItem = item as NewcityItem;
		cityItem.OnPushOver();
		return true;
	}
	
	/// <summary>
	/// Empties both lists on close; Init does not rebuild them, so a later OnPush refills the city
	/// list.
	/// </summary>
	public override void OnPopOver ()
	{
		cityList.Clear();
		showScrollView.clearUIObject();
	}
	
	public override void DrawItem ()
	{
		titleLine.Draw();
		cityList.Draw();
		small_title.Draw();
		small_bg.Draw();
		m_cityDescription.Draw();
		showScrollView.Draw();
	}
	
	/// <summary>
	/// Refreshes the list data before updating each item, so items see current values; also
	/// advances flashtimeBase once per frame.
	/// </summary>
	public override void Update ()
	{
		cityList.UpdateData();
		this.cityList.ForEachItem(KBN.ScrollList.UpdateItem);
		updateTimeBase();
		
		showScrollView.Update();
	}
	
	/// <summary>
	/// Only "newcity_requirement" is handled; it reloads the city rows from CityQueue. Other
	/// notification types are ignored.
	/// </summary>
	public override void handleNotification (string type, object body)
	{
		switch (type) {
		case "newcity_requirement":
			this.cityList.SetData(CityQueue.instance().Cities.ToArray());
			break;
		}
	}
	
	/// <summary>
	/// Adds the frame's elapsed seconds; for example, a base of 1000 after two 0.5-second frames
	/// reads 1001.
	/// </summary>
	public override void updateTimeBase()
	{
		this.flashtimeBase += Time.deltaTime;
	}
	#endregion
	
	/// <summary>
	/// Reply handler for GetShowSkills. It returns without changes unless "ok" is present. Each
	/// field goes through _Global.INT64, and the nested sections are indexed with no presence
	/// check.
	/// </summary>
	private void okFunction(HashObject resultAll) {
		if (resultAll["ok"] == null) {
			return;
		}
		// All values below are read from this "showSkill" sub-object of the reply.
		HashObject result = resultAll["showSkill"] as HashObject;
		// A new object each time; its nested section objects come from field initializers, so the
		// assignments below need no null checks.
		showSkill = new AllShowSkillData();
		showSkill.stableMight = _Global.INT64(result["stableMight"]);
		showSkill.kill = _Global.INT64(result["kills"]);
		// 武將的戰力加成
		showSkill.gearMight = _Global.INT64(result["gearMight"]);
		// 科技樹提升戰力
		showSkill.technologyMight = _Global.INT64(result["technologyMight"]);
		
		showSkill.might = _Global.INT64(result["might"]);
		showSkill.totalMight = _Global.INT64(result["totalMight"]);
		
		// 醫館
		{
			showSkill.hospital.cureSpeed = _Global.INT64(result["hospital"]["cureSpeed"]);
			showSkill.hospital.cureCost = _Global.INT64(result["hospital"]["cureCost"]);
			showSkill.hospital.hospitalCap = _Global.INT64(result["hospital"]["hospitalCap"]);
			showSkill.hospital.hospitalCount = _Global.INT64(result["hospital"]["hospitalCount"]);
			showSkill.hospital.hospitalCapFactor = _Global.INT64(result["hospital"]["hospitalCapFactor"]);
		}
		{
			// 經濟
			showSkill.economy.foodProductivity = _Global.INT64(result["economy"]["foodProductivity"]);
			showSkill.economy.woodProductivity = _Global.INT64(result["economy"]["woodProductivity"]);
			showSkill.economy.stoneProductivity = _Global.INT64(result["economy"]["stoneProductivity"]);
			showSkill.economy.oreProductivity = _Global.INT64(result["economy"]["oreProductivity"]);
			
			// 資源地賊掉落比例提升百分比
			showSkill.economy.campaignResource = _Global.INT64(result["economy"]["campaignResource"]);
			// 資源地聖者掉落比例提升百分比
			showSkill.economy.pictResource = _Global.INT64(result["economy"]["pictResource"]);
			showSkill.economy.technologySpeedup = _Global.INT64(result["economy"]["technologySpeedup"]);
			showSkill.economy.techSpeedup = _Global.INT64(result["economy"]["techSpeedup"]);
			showSkill.economy.constructSpeedup = _Global.INT64(result["economy"]["constructSpeedup"]);
		}
		{
			// 防守
			showSkill.defense.knightName = _Global.INT64(result["defense"]["knightName"]);
			showSkill.defense.mashalName = _Global.INT64(result["defense"]["mashalName"]);
			showSkill.defense.units = _Global.INT64(result["defense"]["units"]);
			
			showSkill.defense.defenseCapacity = _Global.INT64(result["defense"]["defenseCapacity"]);
		}
		// 訓練
		{
			showSkill.train.trainTroopNumber = _Global.INT64(result["train"]["trainTroopNumber"]);
			showSkill.train.trainCostDecrease = _Global.INT64(result["train"]["trainCostDecrease"]);
			showSkill.train.trainSpeedUp.supply = _Global.INT64(result["train"]["trainSpeedUp"]["supply"]);
			showSkill.train.trainSpeedUp.cavalry = _Global.INT64(result["train"]["trainSpeedUp"]["cavalry"]);
			showSkill.train.trainSpeedUp.infantry = _Global.INT64(result["train"]["trainSpeedUp"]["infantry"]);
			showSkill.train.trainSpeedUp.archer = _Global.INT64(result["train"]["trainSpeedUp"]["archer"]);
			showSkill.train.fortifySpeedUp = _Global.INT64(result["train"]["fortifySpeedUp"]);
			
			showSkill.train.troopLoadPercent = _Global.INT64(result["train"]["troopLoadPercent"]);
			showSkill.train.troopLoadNumber = _Global.INT64(result["train"]["troopLoadNumber"]);
			
			
			// 糧食消耗
			
			showSkill.train.troopCostFood = _Global.INT64(result["train"]["troopCostFood"]);
			
			// 遠征攻擊、聖者祝福
			
			showSkill.train.pictBoost = _Global.INT64(result["train"]["pictBoost"]);
			showSkill.train.campaignAttack = _Global.INT64(result["train"]["campaignAttack"]);
		}
		{
			// 攻擊
			showSkill.attack.marchSpeedup = _Global.INT64(result["attack"]["marchSpeedup"]);
			showSkill.attack.marchLimit = _Global.INT64(result["attack"]["marchLimit"]);
			showSkill.attack.infantry.attack = _Global.INT64(result["attack"]["infantry"]["attack"]);
			showSkill.attack.infantry.life = _Global.INT64(result["attack"]["infantry"]["life"]);
			showSkill.attack.infantry.foeEnemyAttack = _Global.INT64(result["attack"]["infantry"]["foeEnemyAttack"]);
			showSkill.attack.infantry.foeEnemyLife = _Global.INT64(result["attack"]["infantry"]["foeEnemyLife"]);
			
			showSkill.attack.cavalry.attack = _Global.INT64(result["attack"]["cavalry"]["attack"]);
			showSkill.attack.cavalry.life = _Global.INT64(result["attack"]["cavalry"]["life"]);
			showSkill.attack.cavalry.foeEnemyAttack = _Global.INT64(result["attack"]["cavalry"]["foeEnemyAttack"]);
			showSkill.attack.cavalry.foeEnemyLife = _Global.INT64(result["attack"]["cavalry"]["foeEnemyLife"]);
			
			showSkill.attack.archer.attack = _Global.INT64(result["attack"]["archer"]["attack"]);
			showSkill.attack.archer.life = _Global.INT64(result["attack"]["archer"]["life"]);
			showSkill.attack.archer.foeEnemyAttack = _Global.INT64(result["attack"]["archer"]["foeEnemyAttack"]);
			showSkill.attack.archer.foeEnemyLife = _Global.INT64(result["attack"]["archer"]["foeEnemyLife"]);
		}
		
		// Rebuilds the scroll view from the data just parsed.
		SetShowData();
	}

	private void errorFunction(HashObject result) {
	}
	
	/// <summary>
	/// Name of the first entry in the current city's building queue, or "－" when the queue is
	/// empty.
	/// </summary>
	string buildingName() {
		int curCityId = GameMain.instance().getCurCityId();
		BuildingQueueMgr.QueueElement firstInQueue = BuildingQueueMgr.instance().first(curCityId);
		return (firstInQueue == null) ? "－" : firstInQueue.itemName;
	}

	/// <summary>
	/// Formatted remaining time of the first building-queue entry. It returns "0" for an empty
	/// queue, which GetBuildsBuff tests for.
	/// </summary>
	string buildingTime() {
		int curCityId = GameMain.instance().getCurCityId();
		BuildingQueueMgr.QueueElement firstInQueue = BuildingQueueMgr.instance().first(curCityId);
		// A negative remaining time is clamped to 0 before formatting.
		return (firstInQueue == null) ? "0" : _Global.timeFormatStrPlus((firstInQueue.timeRemaining >= 0) ? firstInQueue.timeRemaining : 0);
	}

	/// <summary>
	/// Same pattern as buildingName, but reads slot 0 of the current city's research queue.
	/// </summary>
	string alchemyReceachName() {
		int curCityId = GameMain.instance().getCurCityId();
		// The `as` cast gives null for an empty slot or any other element type, and both lead to
		// "－".
		Research.ResearchQueueElement firstInQueue = Research.instance().getItemAtQueue(0, curCityId) as Research.ResearchQueueElement;
		return (firstInQueue == null) ? "－" : firstInQueue.itemName;
	}

	string alchemyReceachTime() {
		int curCityId = GameMain.instance().getCurCityId();
		Research.ResearchQueueElement firstInQueue = Research.instance().getItemAtQueue(0, curCityId) as Research.ResearchQueueElement;
		return (firstInQueue == null) ? "0" : _Global.timeFormatStrPlus((firstInQueue.timeRemaining >= 0) ? firstInQueue.timeRemaining : 0);
	}

	/// <summary>
	/// Reads the first technology-queue entry without a city id, unlike the building and research
	/// helpers.
	/// </summary>
	string techTreeReceachName() {
		TechnologyQueueElement firstInQueue = Technology.instance().getFirstQueue();
		return (firstInQueue == null) ? "－" : firstInQueue.itemName;
	}

	string techTreeReceachTime() {
		TechnologyQueueElement firstInQueue = Technology.instance().getFirstQueue();
		return (firstInQueue == null) ? "0" : _Global.timeFormatStrPlus((firstInQueue.timeRemaining >= 0) ? firstInQueue.timeRemaining : 0);
	}

	/// <summary>
	/// Asks March for the current city's troop maximum; SetShowData formats it with NumSimlify.
	/// </summary>
	long getMaxMarchCount() {
		int curCityId = GameMain.instance().getCurCityId();
		return March.instance().getTroopMax(curCityId, null, false);
	}

	/// <summary>
	/// For each building of type 22 in the current city, reads its level and adds that level's
	/// effect from the GDS building table. The total is then multiplied by a technology factor.
	/// Example: levels giving effects 100 and 200 sum to 300; with a factor of 2 it returns "600".
	/// </summary>
	string getAllSlotCountForHealthInCity() {
		int curCityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array hospitals = Building.instance().getAllOfType(22, curCityId);
		string no = "a" + "1";
		int unitAll = 0;
		GDS_Building gds_Building = KBN.GameMain.GdsManager.GetGds<GDS_Building>();
		// Walks the UnityScript array with its runtime enumerator and coerces each element to a
		// HashObject first.
		for (System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(hospitals); enumerator.MoveNext(); ) {
			object current = enumerator.Current;
			if (!(current is HashObject))
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(HashObject));
			HashObject item = (HashObject)current;
			// The level is read under the key built just above.
			int lv = _Global.INT32(item[no]);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
			unitAll += gds_Building.getBuildingEffect(22, lv, "19");
		}
		
		// Integer multiply, so the result is whole.
		return (unitAll * Technology.instance().getIncreaseWoundedSoldiersNum()).ToString();
	}

	/// <summary>
	/// Builds six groups (summary, attack, defense, training, medical, economy), each a HashObject
	/// with a "title" and a "list" of rows. Every row has "name", "des" and "index". Percent rows
	/// are prefixed with "+" or "-", and large counts pass through NumSimlify.
	/// </summary>
	void SetShowData() {
		if (typeof(AllShowSkillData) == null)
			UnityNet.GetShowSkills(new System.Action<HashObject>(okFunction), new System.Action<HashObject>(errorFunction));
		else {
			// Summary group; wall might is computed locally by GetAllWallMight rather than taken
			// from the reply.
			HashObject info = new HashObject(new Hashtable {
				{"title", Datas.getArString ("ShowSkill.Title_Text3")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text1")}, {"des", _Global.NumSimlify(showSkill.totalMight, 3, true)}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text65")}, {"des", _Global.NumSimlify(showSkill.kill, 3, true)}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text3")}, {"des", _Global.NumSimlify(showSkill.stableMight, 3, true)}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text4")}, {"des", _Global.NumSimlify(showSkill.technologyMight, 3, true)}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text5")}, {"des", _Global.NumSimlify(showSkill.might, 3, true)}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text6")}, {"des", _Global.NumSimlify(GetAllWallMight(), 3, true)}, {"index", "0"} },
					})
				},
			});

			// Attack group: march limit and march count are plain numbers; speed, attack and life
			// bonuses get "+", while reductions to the enemy get "-". The "index" value alternates
			// 1 and 0 from row to row, as in every group.
			HashObject attackShow = new HashObject(new Hashtable {
			    {"title", Datas.getArString ("ShowSkill.Title_Text4")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text8")}, {"des", (showSkill.attack.marchLimit).ToString()}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text9")}, {"des", _Global.NumSimlify(getMaxMarchCount (), 3, true)}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text10")}, {"des", "+" + showSkill.attack.marchSpeedup + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text11")}, {"des", "+" + showSkill.attack.infantry.attack + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text12")}, {"des", "+" + showSkill.attack.cavalry.attack + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text13")}, {"des", "+" + showSkill.attack.archer.attack + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text14")}, {"des", "+" + showSkill.attack.infantry.life + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text15")}, {"des", "+" + showSkill.attack.cavalry.life + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text16")}, {"des", "+" + showSkill.attack.archer.life + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text17")}, {"des", "-" + showSkill.attack.infantry.foeEnemyAttack + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text18")}, {"des", "-" + showSkill.attack.cavalry.foeEnemyAttack + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text19")}, {"des", "-" + showSkill.attack.archer.foeEnemyAttack + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text61")}, {"des", "-" + showSkill.attack.infantry.foeEnemyLife + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text62")}, {"des", "-" + showSkill.attack.cavalry.foeEnemyLife + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text63")}, {"des", "-" + showSkill.attack.archer.foeEnemyLife + "%"}, {"index", "1"} },
				})
		   	},
			});
			
			// Defense group; the knight and marshal names are resolved from ids in the reply, and
			// defenseCapacity is stored as a raw long, not a string.
			HashObject defenseShow = new HashObject(new Hashtable {
			    {"title", Datas.getArString ("ShowSkill.Title_Text5")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text20")}, {"des", showSkill.defense.defenseCapacity}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text21")}, {"des", GetKnightName ()}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text64")}, {"des", GetMashalName ()}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text24")}, {"des", _Global.NumSimlify(showSkill.defense.units, 3, true)}, {"index", "0"} },
				})
		   	},
			});
			
			// Training group; the last row shows the highest ARMYAPPT research level, read
			// locally.
			HashObject trainShow = new HashObject(new Hashtable {
			    {"title", Datas.getArString ("ShowSkill.Title_Text6")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text28")}, {"des", "+" + showSkill.train.trainSpeedUp.cavalry + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text29")}, {"des", "+" + showSkill.train.trainSpeedUp.infantry + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text27")}, {"des", "+" + showSkill.train.trainSpeedUp.supply + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text30")}, {"des", "+" + showSkill.train.trainSpeedUp.archer + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text31")}, {"des", "+" + showSkill.train.trainCostDecrease + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text32")}, {"des", "+" + showSkill.train.trainTroopNumber + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text33")}, {"des", "+" + showSkill.train.fortifySpeedUp + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text34")}, {"des", "+" + showSkill.train.troopLoadPercent + "%"}, {"index", "0"} },	// "增加負重能力
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text36")}, {"des", "+" + showSkill.train.troopCostFood + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text37")}, {"des", "+" + showSkill.train.campaignAttack + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text38")}, {"des", "+" + showSkill.train.pictBoost + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text39")}, {"des", Research.instance().getMaxLevelForType(KBN.ResearchType.ARMYAPPT).ToString()}, {"index", "0"} },
				})
		   	},
			});

			// Medical group; capacity and count show as plain numbers, the other rows as "+n%".
			HashObject medicalShow = new HashObject(new Hashtable {
			    {"title", Datas.getArString ("ShowSkill.Title_Text8")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text40")}, {"des", "+" + showSkill.hospital.cureCost + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text41")}, {"des", "+" + showSkill.hospital.cureSpeed + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text42")}, {"des", (showSkill.hospital.hospitalCap).ToString()}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text43")}, {"des", (showSkill.hospital.hospitalCount).ToString()}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text44")}, {"des", "+" + showSkill.hospital.hospitalCapFactor + "%"}, {"index", "1"} },
				})
		   	},
			});
			
			// Economy group: gold bonus, resource limits and the protected count come from local
			// managers for the current city; the other rows come from the reply.
			HashObject econmicsShow = new HashObject(new Hashtable {
			    {"title", Datas.getArString ("ShowSkill.Title_Text7")},
				{"list", new UnityScript.Lang.Array(new[] {
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text45")}, {"des", "+" + showSkill.economy.constructSpeedup + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text46")}, {"des", "+" + showSkill.economy.techSpeedup + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text47")}, {"des", "+" + showSkill.economy.technologySpeedup + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text48")}, {"des", "+" + showSkill.economy.woodProductivity	 + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text49")}, {"des", "+" + showSkill.economy.stoneProductivity + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text50")}, {"des", "+" + showSkill.economy.oreProductivity	 + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text51")}, {"des", "+" + showSkill.economy.foodProductivity	 + "%"}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text52")}, {"des", "+" + GetGoldBonus()	 + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text53")}, {"des", _Global.NumSimlify(Resource.instance().GetLimitForType(KBN.ResType.WOOD, GameMain.instance().getCurCityId()), 3, true)}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text54")}, {"des", _Global.NumSimlify(Resource.instance().GetLimitForType(KBN.ResType.STONE, GameMain.instance().getCurCityId()), 3, true)}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text55")}, {"des", _Global.NumSimlify(Resource.instance().GetLimitForType(KBN.ResType.ORE, GameMain.instance().getCurCityId()), 3, true)}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text56")}, {"des", _Global.NumSimlify(Resource.instance().GetLimitForType(KBN.ResType.FOOD, GameMain.instance().getCurCityId()), 3, true)}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text57")}, {"des", _Global.NumSimlify2(Resource.instance().GetProtCnt(GameMain.instance().getCurCityId()))}, {"index", "1"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text58")}, {"des", "+" + showSkill.economy.campaignResource + "%"}, {"index", "0"} },
						new Hashtable {{"name", Datas.getArString("ShowSkill.Desc_Text59")}, {"des", "+" + showSkill.economy.pictResource + "%"}, {"index", "1"} },
					})
		   	},
			});
			// Push order here fixes the order in which the groups appear.
			UnityScript.Lang.Array showData = new UnityScript.Lang.Array();
			showData.push(info);
			showData.push(attackShow);
			showData.push(defenseShow);
			showData.push(trainShow);
			showData.push(medicalShow);
			showData.push(econmicsShow);
			SetScrollView(showData);
		}
	}

	/// <summary>
	/// Clears the old groups first, so repeated replies do not stack duplicates.
	/// </summary>
	void SetScrollView(UnityScript.Lang.Array showData) {
		showScrollView.clearUIObject();
		for (int i = 0; i < showData.length; i++) {
			// Each group gets its own clone of the showItem template, initialized before its data
			// is set.
			ShowSkillGroupItem tmpItem = (ShowSkillGroupItem)GameObject.Instantiate(showItem);
			tmpItem.Init();
			tmpItem.SetRowData(showData[i]);
			showScrollView.addUIObject(tmpItem);
		}
		// Runs once, after all groups are added, so the layout covers all of them.
		showScrollView.AutoLayout();
	}

	/// <summary>
	/// Builds a group of active buffs, each row holding the buff's description and its remaining
	/// time.
	/// </summary>
	HashObject GetItembuffs() {
		var data = BuffAndAlert.instance().getArrayForScrollList();
		int itemCount = data.length;
		UnityScript.Lang.Array itemArray = new UnityScript.Lang.Array();
		// One timestamp is taken for all rows, so every remaining time is measured from the same
		// moment.
		var myTime = KBN.GameMain.unixtime();
		for (int i = 0; i < itemCount; i++) {
			Hashtable itemData = data[i] as Hashtable;
			// Remaining time is endTime minus now, clamped at 0. Example: endTime 1300 at now 1000
			// gives 300 seconds; endTime 1000 at now 1060 gives 0.
			HashObject test = new HashObject(new Hashtable{
				{"name", itemData["description"] + string.Empty},
				{"des", _Global.timeFormatStr(_Global.INT64(itemData["endTime"]) - myTime < 0 ? 0 : _Global.INT64(itemData["endTime"]) - myTime)},
			}
			);
			
			itemArray.push(test);
		}
		return new HashObject(new Hashtable {
			{"title", Datas.getArString ("ShowSkill.Title_Text2")},
			{"list", itemArray},
		});
	}

	/// <summary>
	/// Collects up to three rows (building, research, technology) from the first queue entries. An
	/// entry is included only when its time string is not "0".
	/// </summary>
	HashObject GetBuildsBuff() {
		UnityScript.Lang.Array allBuff = new UnityScript.Lang.Array();
		// "0" is the empty-queue result of the time helper. The name and time helpers each look
		// the queue up again.
		if (buildingTime () != "0") {
			var buffBuild = new HashObject(new Hashtable {
				{"name", buildingName ()},
				{"des", buildingTime ()},
			});
			allBuff.push(buffBuild);
		}
		
		if (alchemyReceachTime () != "0") {
			var buffAlchemy = new HashObject(new Hashtable {
				{"name", alchemyReceachName ()},
				{"des", alchemyReceachTime ()},
			});
			allBuff.push(buffAlchemy);
		}
		
		if (techTreeReceachTime () != "0") {
			var buffTechTree = new HashObject(new Hashtable {
				{"name", techTreeReceachName ()},
				{"des", techTreeReceachTime ()},
			});
			allBuff.push(buffTechTree);
		}
		
		var leagueShow = new HashObject(new Hashtable {
		    {"title", Datas.getArString ("ShowSkill.Title_Text1")},
			{"list", allBuff},
	   	});
		
		// Returns null rather than an empty group when no queue has an entry.
		return allBuff.length > 0 ? leagueShow : null;
	}

	/// <summary>
	/// Adds three parts as whole percent: tax bonus times 100, the VIP GOLD value when VIP is open,
	/// and the technology gold increase times 100.
	/// </summary>
	int GetGoldBonus() {
		float goldBonus = 0;
		if (GameMain.instance().IsVipOpened()) {
			int vipLevel = GameMain.instance().GetVipOrBuffLevel();
			var vipData = KBN.GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipLevel);
			goldBonus = vipData.GOLD;
		}
		
		// Example: tax 0.05 gives 5, VIP GOLD 10, technology 0.2 gives 20, for a total of 35. The
		// final cast truncates any fraction.
		return (int)(Resource.instance().TaxItemBouns() * 100 + _Global.INT32(goldBonus) + UnityScript.Lang.UnityBuiltins.parseFloat(UnityScript.Lang.UnityBuiltins.parseFloat(Technology.instance().getGoldProductionIncrease()) * 100));
	}

	/// <summary>
	/// Sums might times owned count over the wall troop list of the current city.
	/// </summary>
	long GetAllWallMight() {
		long mightSum = 0;
		var utility = Utility.instance();
		// The loop works over a slice of the list, taken before the loop starts.
		UnityScript.Lang.Array trapsInCurCity = Walls.instance().GetTroopListInCurCity().slice(0);
		for (int i = 0; i < trapsInCurCity.length; i++) {
			Walls.TroopInfo troopItem = trapsInCurCity[i] as Walls.TroopInfo;
			troopItem.requirements = (UnityScript.Lang.Array)(System.Array)utility.checkreq("f", troopItem.typeId, 1);
			troopItem.bLocked = false;
			
			if (!troopItem.bLocked) {
				// Example: might 4 with 250 owned adds 1000 to the sum.
				mightSum += (troopItem.might * troopItem.owned);
			}
		}
		
		return mightSum;
	}
	
	/// <summary>
	/// Sums the wall space that Walls reports for the current city under three keys.
	/// </summary>
	long GetChengfangLimit() {
		int curCityId = GameMain.instance().getCurCityId();
		int maxLv = Building.instance().getMaxLevelForType(KBN.BuildingType.WALL, curCityId);
		int trap1 = Walls.instance().getWallSpace(curCityId, @"6_1");
		int trap2 = Walls.instance().getWallSpace(curCityId, @"6_2");
		int trap3 = Walls.instance().getWallSpace(curCityId, @"6_3");
		// The total is the plain sum of the three values.
		return (trap1 + trap2 + trap3);
	}
	
	/// <summary>
	/// Returns "-" when the reply has no knight id (0). Otherwise it resolves the display name for
	/// the current city order and keeps only the text before the first "the".
	/// </summary>
	string GetKnightName() {
		if (showSkill.defense.knightName == 0)
			return "-";
		int curCityOrder = GameMain.instance().getCurCityOrder();
		string knightName = KBN.General.singleton.getKnightShowName((showSkill.defense.knightName).ToString(), curCityOrder);
		// Example: "Arthur the Bold" splits into "Arthur " and " Bold", and "Arthur " is returned,
		// with its trailing space.
		var localArray = knightName.Split(new string[] { "the" }, StringSplitOptions.None);
        string one = localArray[0];
        // If the name starts with "the", the first piece is empty, so the full name is returned
        // instead.
        return !string.IsNullOrEmpty(one) ? one : knightName;
	}	
	
	/// <summary>
	/// Same logic as GetKnightName, applied to the marshal id from the reply.
	/// </summary>
	string GetMashalName() {
		if (showSkill.defense.mashalName == 0)
			return "-";
		int curCityOrder = GameMain.instance().getCurCityOrder();
		string knightName = KBN.General.singleton.getKnightShowName((showSkill.defense.mashalName).ToString(), curCityOrder);
		var localArray = knightName.Split(new string[] { "the" }, StringSplitOptions.None);
        string one = localArray[0];
		return !string.IsNullOrEmpty(one) ? one : knightName;
	}

	/// <summary>
	/// Medical values parsed from the reply's "hospital" section; cureCost, cureSpeed and
	/// hospitalCapFactor are shown as percentages.
	/// </summary>
	[Serializable] public class HospitalData {
		public long cureSpeed;
		public long cureCost;
		public long hospitalCap;
		public long hospitalCount;
		public long hospitalCapFactor;
	}

	[Serializable] public class EconomyData {
		public long foodProductivity;
		public long woodProductivity;
		public long stoneProductivity;
		public long oreProductivity;
		public long campaignResource;
		public long pictResource;
		public long technologySpeedup;
		public long techSpeedup;
		public long constructSpeedup;
	}

	[Serializable] public class DefenceData {
		public long defenseCapacity;
		public long knightName;
		public long mashalName;
		public long units;
	}

	[Serializable] public class DefenseKnightData {
		public long knightId;
		public long knightName;
		public long kLv;
		public long attackFactor;
		public long lifeFactor;
	}

	/// <summary>
	/// Training values from the reply's "train" section; troopLoadNumber is parsed but has no row
	/// in SetShowData.
	/// </summary>
	[Serializable] public class TrainData {
		public long trainTroopNumber;
		public long trainCostDecrease;
		/// <summary>
		/// Created with the parent, so okFunction can assign its members directly.
		/// </summary>
		public TrainSpeedUpData trainSpeedUp = new TrainSpeedUpData();
		public long fortifySpeedUp;
		public long troopLoadPercent;
		public long troopLoadNumber;
		public long troopCostFood;
		public long campaignAttack;
		public long pictBoost;
	}

	[Serializable] public class TrainSpeedUpData {
		public long supply;
		public long cavalry;
		public long infantry;
		public long archer;
	}

	/// <summary>
	/// Attack values; the three unit classes share one shape, each with attack and life bonuses and
	/// the matching enemy reductions.
	/// </summary>
	[Serializable] public class AttackData {
		public long marchSpeedup;
		public long marchLimit;
		public InfantryData infantry = new InfantryData();
		public CavalryData cavalry = new CavalryData();
		public ArcherData archer = new ArcherData();
	}

	[Serializable] public class InfantryData {
		public long attack;
		public long life;
		public long foeEnemyAttack;
		public long foeEnemyLife;
	}

	[Serializable] public class CavalryData {
		public long attack;
		public long life;
		public long foeEnemyAttack;
		public long foeEnemyLife;
	}

	[Serializable] public class ArcherData {
		public long attack;
		public long life;
		public long foeEnemyAttack;
		public long foeEnemyLife;
	}

	/// <summary>
	/// Root of the parsed reply; okFunction builds a new one for each response. gearMight is parsed
	/// but has no row in SetShowData.
	/// </summary>
	[Serializable] public class AllShowSkillData {
		public long stableMight;
		public long gearMight;
		public long technologyMight;
		public long might;
		public long totalMight;
		public long kill;
		/// <summary>
		/// All section objects are created with the root, so code reading their fields never meets
		/// a null section.
		/// </summary>
		public HospitalData hospital = new HospitalData();
		public EconomyData economy = new EconomyData();
		public DefenceData defense = new DefenceData();
		public TrainData train = new TrainData();
		public AttackData attack = new AttackData();
	}
}
