/*
 * Builds the watchtower building menu: one tab shows building details plus an anti-scouting item
 * row, and the other lists incoming attacks. WatchTowerMenu.OnPush fills the attack list from
 * Watchtower.instance(), and clicking an entry pushes ComingAttackDetail with that entry's
 * AttackInfo. When an "AttackInfo" notification arrives, the list is reloaded and forwarded to the
 * open detail submenu, which looks its attack up again by marchKey. Per-frame Update calls refresh
 * the attack counts, the arrival countdown and the anti-scouting timer.
 */
using KBN;
using System;
using UnityEngine;

[System.Serializable]
public class ComingAttackDetail : SubMenu
{
	public  AttackInfo attackInfo;
	public UIList techList;
	public UIList troopList;
	public Label target;
	public Label arrivalTime;
	public Label alliance;
	public Label armySize;
	public Label attacker;
	public Label generalLevel;
	public Label targetContent;
	public Label arrivalTimeContent;
	public Label allianceContent;
	public Label armySizeContent;
	public Label attackerContent;
	public Label generalLevelContent;
	public Label enemyResearch;
	public Label enemyTroop;
	/// <summary>
	/// troopItems is reallocated on each OnPush with one clone of troopItem per troop. techItems
	/// keeps its serialized length, and Init fills each slot once with a clone of techItem that
	/// every push reuses.
	/// </summary>
	public ListItem[] troopItems;
	public ListItem troopItem;
	public ListItem[] techItems;
	public ListItem techItem;
	public ComposedUIObj post;
	public ScrollView scrollView;
	public ComposedUIObj detail;
	public Label l_bg;
	public Label line2;
	public Label noTech;
	public Label noTroop;
	
	public override void Init()
	{
		techList.Init();
		troopList.Init();
		
		techList.growDown = true;
		troopList.growDown = true;
		
		btnBack.OnClick = new Action<System.Object>(delegate(System.Object parram)
		{
			WatchTowerMenu menu = MenuMgr.getInstance().getMenu("WatchTowerMenu") as WatchTowerMenu;
			
			if (menu != null)
			{
				menu.PopSubMenu();
			}
		});
		
		title.txt = Datas.getArString("WatchTower.IncomingAttacks");
		
		// post groups the labelled fields, detail stacks post above the tech and troop lists, and
		// scrollView scrolls detail; OnPush later relies on this nesting when it sets heights and
		// calls AutoLayout.
		post.component = new Label[] {l_bg, target, targetContent, arrivalTime, arrivalTimeContent, attacker, attackerContent, alliance, allianceContent, armySize, armySizeContent, generalLevel, generalLevelContent};
		detail.component = new UIObject[] {post, noTech, techList, line2, noTroop, troopList, enemyResearch, enemyTroop};	

		scrollView.component = new ComposedUIObj[] {detail};

		generalLevel.txt = Datas.getArString("WatchTower.GeneralLevel");
		armySize.txt = Datas.getArString("WatchTower.ArmySize");
		target.txt = Datas.getArString("Common.Target");
		attacker.txt = Datas.getArString("Common.Attacker");
		alliance.txt = Datas.getArString("Common.Alliance");
		arrivalTime.txt = Datas.getArString("Common.Arrival");
		
		line2.setBackground("between line", TextureType.DECORATION);
		
		for (int i = 0; i < techItems.Length; i++)
		{
			techItems[i] = (ListItem)UnityEngine.Object.Instantiate(techItem);
		}
		
		noTech.txt = Datas.getArString("WatchTower.UpgradeMsg");
		noTroop.txt = Datas.getArString("WatchTower.UpgradeMsg");
	}
	
	public override void OnPush(System.Object param)
	{
		techList.Clear();
		troopList.Clear();
		
		var unknownStr = Datas.getArString("WatchTower.UpgradeMsg");
		
		attackInfo = param as AttackInfo;
		// A target tile of (0,0) shows only the city name. Any other tile appends the tile name
		// and coordinates, e.g. "City-Tile (12,34 )".
		if (attackInfo.toTileX == 0 && attackInfo.toTileY == 0)
			targetContent.txt = string.Empty + attackInfo.cityName;
		else
			targetContent.txt = string.Empty + attackInfo.cityName + "-" + attackInfo.toTileName + " (" + attackInfo.toTileX + "," + attackInfo.toTileY + " )";
		attackerContent.txt = attackInfo.attackerName;
		allianceContent.txt = attackInfo.allianceName;
		
		// An empty armySize string, or a generalLevel of zero or less, is shown as the upgrade
		// message instead of a value.
		if (attackInfo.armySize != string.Empty)
			armySizeContent.txt = string.Empty + attackInfo.armySize;
		else
			armySizeContent.txt = string.Empty + unknownStr;

		if (attackInfo.generalLevel > 0)
			generalLevelContent.txt = string.Empty + attackInfo.generalLevel;
		else
			generalLevelContent.txt = unknownStr;
		
		// Set once here when the time is hidden; Update only overwrites arrivalTimeContent while
		// showTime is true.
		if(!attackInfo.showTime)
			arrivalTimeContent.txt = unknownStr;
    		
    	enemyResearch.txt = Datas.getArString("WatchTower.EnemyResearch");
    	for(int i = 0; i < attackInfo.techs.length; i++)
    	{
    		techItems[i].title.txt = (attackInfo.techs[i] as TechVO).name;
    		techItems[i].description.txt = string.Empty + (attackInfo.techs[i] as TechVO).level;
    		techList.AddItem(techItems[i]);
    		
    		techItems[i].icon.useTile = true;
    		techItems[i].icon.tile = TextureMgr.instance().UnitSpt().GetTile("timg_" + (attackInfo.techs[i] as TechVO).tid);

    	}
    	// With no techs, the first tech row is still added but hidden, so techList keeps one entry
    	// while the noTech label is shown in its place.
    	if (attackInfo.techs.length == 0) {
    		techList.AddItem(techItems[0]);
    		techItems[0].SetVisible(false);
    		noTech.SetVisible(true);
    	} else {
    		noTech.SetVisible(false);
    		techItems[0].SetVisible(true);
    	}
    	
    	// These positions depend on techList's bottom edge, so they must be set after the tech
    	// rows are added; each sits 5 units below the element above it.
    	line2.rect.y = techList.rect.yMax + 5;
    	enemyTroop.rect.y = line2.rect.yMax + 5;
    	
    	enemyTroop.txt = Datas.getArString("Common.Troops");
    	
    	// At least one troop row is allocated so the empty case below still has troopItems[0] to
    	// add and hide.
    	if (attackInfo.troops.length > 0)
    		troopItems = new ListItem[attackInfo.troops.length];
    	else
    		troopItems = new ListItem[1];
    	for(int i = 0; i < troopItems.Length; i++)
    	{
    		troopItems[i] = (ListItem)UnityEngine.Object.Instantiate(troopItem);
    	}
		
		for(int i = 0; i < attackInfo.troops.length; i++)
    	{
    		BarracksBase.TroopInfo troopInfo = attackInfo.troops[i] as BarracksBase.TroopInfo;
    		troopItems[i].title.txt = string.Empty + troopInfo.troopName + ": ";
    		troopItems[i].description.txt = troopInfo.description;
    		troopItems[i].icon.useTile = true;
    		troopItems[i].icon.tile = TextureMgr.instance().UnitSpt().GetTile("ui_" + troopInfo.typeId);
    		
   			troopList.AddItem(troopItems[i]);
    	}
    	if (attackInfo.troops.length == 0) {
    		troopList.AddItem(troopItems[0]);
    		noTroop.SetVisible(true);
    		troopItems[0].SetVisible(false);
    	} else {
    		noTroop.SetVisible(false);
    		troopItems[0].SetVisible(true);	
    	}
    	
    	// The detail height is taken from the troop list's bottom before AutoLayout, and MoveToTop
    	// resets the scroll so each attack opens at its start.
    	detail.rect.height = troopList.rect.yMax;
    	scrollView.AutoLayout();

    	scrollView.MoveToTop();
    	
    	
    	// A marchStatus of 2 swaps the arrival caption for a different string; any other status
    	// uses the normal arrival caption.
    	if (attackInfo.marchStatus == 2) {
    		arrivalTime.txt = Datas.getArString("Newresource.march_gathering_Nolevel"); 
    	} else {
    		arrivalTime.txt = Datas.getArString("Common.Arrival"); 
    	}
	}
	
	public override void DrawItem()
	{
		btnBack.Draw();
		title.Draw();
		scrollView.Draw();
	}
	
	/// <summary>
	/// Destroys the row clones from both arrays and empties the lists; WatchTowerMenu.OnPopOver
	/// calls this when the menu closes.
	/// </summary>
	public override void Clear()
	{
		for(int i = 0; i < troopItems.Length; ++i)
         	UIObject.TryDestroy(troopItems[i]);
        for(int i = 0; i < techItems.Length; ++i)
         	UIObject.TryDestroy(techItems[i]);
		troopList.Clear();
		techList.Clear();
	}
	
	public override void Update()
	{
		// Reformats the remaining time every frame, so the countdown follows whatever
		// timeRemaining the current attackInfo holds.
		var updateTimeRemaining = attackInfo.timeRemaining;
		if (attackInfo.showTime)
			arrivalTimeContent.txt = string.Empty + _Global.timeFormatStr(updateTimeRemaining);
		scrollView.Update();
	}
	
	/// <summary>
	/// Ignores type and body and looks the attack up again by marchKey. If it is gone,
	/// timeRemaining is set to 0 so the countdown stops; otherwise attackInfo is replaced, but only
	/// the arrival time refreshes until the next OnPush.
	/// </summary>
	public override void handleNotification(String type, object body)
	{
		object item = Watchtower.instance().FindAttackItem(attackInfo.marchKey);
		if (null == item)
		{
			attackInfo.timeRemaining = 0;
		}
		else
		{
			attackInfo = (AttackInfo)item;
		}
	}
}

[System.Serializable]
public class EnemyTroop : ListItem
{
	public override int Draw()
	{
		return 0;
	}
}

[System.Serializable]
public class ItemHide : InventoryObj
{
	public ProgressBar progress;
	public Label antiScoutTime;
	public Label clock;
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		title.Draw();
		icon.Draw();
		description.Draw();
		
		if (Watchtower.instance().remainingAntiScoutingTime <= 0)
		{
			btnSelect.Draw();
			price.Draw();
		}
		else
		{
			clock.Draw();
			progress.Draw();
			antiScoutTime.Draw();
		}
		
		GUI.EndGroup();
		
		return -1;
	}

	public override void Update()
	{
		// Refreshed every frame from the menu's Update; the progress range of 0 to 86400 is set in
		// WatchTowerMenu.OnPush.
		antiScoutTime.txt = _Global.timeFormatStr(Watchtower.instance().remainingAntiScoutingTime);
		progress.SetCurValue(Watchtower.instance().remainingAntiScoutingTime);
	}
}

[System.Serializable]
public class WatchTowerMenu : ComposedMenu
{
	public StandardBuildingContent clone_content;
	/// <summary>
	/// Instantiated from clone_content in Init and destroyed and nulled in OnPopOver.
	/// </summary>
	private StandardBuildingContent content;
	public Building.BuildingInfo buildingInfo;
	public ScrollList attackList;
	public AttackItem attackItem;
	public ComingAttackDetail comingAttack;
	public NotifyBug attackNote;
	public ItemHide hide;
	public SimpleLabel itemBack;
	public Label l_back;
	public Label l_inComing;
	public SimpleLabel antiScoutTime;
	public ComposedUIObj attackTab;
	/// <summary>
	/// Makes the item note message appear only on the first switch to the attack tab after Init.
	/// </summary>
	private bool noted;
	private string strAtkInc;

	public override void Init()
	{
		base.Init();
				
		attackList.Init(attackItem);
		attackTab.component = new UIObject[] {l_back, l_inComing, attackList};
		
		content = UnityEngine.Object.Instantiate(clone_content) as StandardBuildingContent;
		// The tab indexes used by Update, DrawTitle and DrawItem follow this order: 0 is content
		// and 1 is attackTab.
		tabArray = new UIObject[] {content, attackTab};
		
		comingAttack.Init();
		content.Init();
		noted = false;
		
		strAtkInc = Datas.getArString("WatchTower.IncomingAttacks");
	}
	
	public override void OnPush(System.Object param)
	{
		base.OnPush(param);
		
		buildingInfo = param as Building.BuildingInfo;
		// UpdateData depends on content, which Init has already instantiated.
		UpdateData(param);
		
		var detailStr = Datas.getArString("Common.Details");
		var atkIncStr = Datas.getArString("WatchTower.IncomingAttacks");
		titleTab.toolbarStrings = new String[] {detailStr, atkIncStr};
		
		attackList.SetData(Watchtower.instance().GetAttackList());
		
		hide.title.txt = Datas.getArString("WatchTower.AntiScouting");
		hide.description.txt = Datas.getArString("WatchTower.AntiScoutDesc");
		hide.btnSelect.txt = Datas.getArString("Common.BuyAndUse_button");
		hide.price.txt = "5";
		hide.icon.mystyle.normal.background = TextureMgr.instance().LoadTexture("buff_2_icon", TextureType.ICON);
		// Progress bar range is 0 to 86400, matching the anti-scouting time fed in by
		// ItemHide.Update.
		hide.progress.Init(null, 0, 86400);
		hide.progress.setBackground("progress_bar_bottom", TextureType.DECORATION);		
		hide.btnSelect.OnClick = new Action<System.Object>(delegate (System.Object c)
		{
			Watchtower.instance().useHide();
		});
		
		// The header is 150 tall, and the content starts at y = 150 directly below it.
		content.rect.y = 150;
		menuHead.rect.height = 150;
		
		l_inComing.txt = strAtkInc + ": " + Watchtower.instance().GetAttackNumOfCurCity();
        attackNote.SetCnt(Watchtower.instance().GetAttackNumOfCurCity());
		
		SoundMgr.instance().PlayOpenBuildMenu(buildingInfo.typeId);
	}

	public override void OnPopOver()
	{
		content.Clear();
		UIObject.TryDestroy(content);
		content = null;
		
		attackList.Clear();
		comingAttack.Clear();
		
		base.OnPopOver();
	}
	
	public override void Update()
	{
		base.Update();
		// On the attack tab the list updates only when no detail submenu is open; tab 0 updates
		// the building content instead.
		if (selectedTab == 1)
		{
			if (subMenuStack.Count < 1)
        		attackList.Update();	
		}
		else
			content.Update();	
		
		hide.Update();
		
	     // The incoming-attack count is recomputed every frame, so the label and the notify badge
	     // stay current without waiting for notifications.
	     var attacksOfCurCity = Watchtower.instance().GetAttackNumOfCurCity();
	     l_inComing.txt = strAtkInc + ": " + attacksOfCurCity;
	     attackNote.SetCnt(attacksOfCurCity);
	}
	
	public override void DrawTitle()
    {
    	// Changing tabs clears any pushed detail submenu, so an open attack detail never carries
    	// over to the other tab.
    	selectedTab = titleTab.Draw();
    	if (lastTab != selectedTab)
    	{
    		ClearMenuStack();
    		lastTab = selectedTab;
    		if (!noted && selectedTab == 1)
    		{
    			MenuMgr.getInstance().PushMessage(Datas.getArString("WatchTower.ItemNote"));
    			noted = true;
    		}
    	}
    	
    	attackNote.Draw();
    }
    
    public override void DrawItem()
    {
    	base.DrawItem();   
    	if (selectedTab == 0)
    	{
	    	itemBack.Draw();
	    	hide.Draw();
    	}
    }
    
    public override void ClickAttackItem(System.Object param)
    {
    	// param is the clicked entry and becomes the AttackInfo read by ComingAttackDetail.OnPush.
    	PushSubMenu(comingAttack, param);
    }
    
	public override void UpdateData(System.Object param)
	{
		buildingInfo = param as Building.BuildingInfo;
		content.UpdateData(param);
		
		var gds = KBN.GameMain.GdsManager.GetGds<GDS_Building>();
	    // Converts the building's real level into the displayed level and prestige, which the
	    // header title then shows.
	    HashObject tmp = gds.getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
	    menuHead.setTitle(buildingInfo.buildName, (int)tmp["level"].Value, (int)tmp["prestige"].Value);
	}

	
	public override void handleNotification(String type, object body)
	{
		switch(type)
   		{
   			case "previous_progress_complete":
   				content.setWaitingFlagTrue();
   				break;
   			
   			case "building_progress_complete":
   				handleComplete(body as BuildingQueueMgr.QueueElement);
   				break;
   			
   			case "AttackInfo":
   				handlAttackUpdate(body);
   				break;
   		}		
	}
	
	protected override void handlAttackUpdate(System.Object body)
	{
		attackList.SetData(Watchtower.instance().GetAttackList());
		// The only submenu pushed here is comingAttack, so a non-empty stack means the detail view
		// is open and needs the update.
		if (subMenuStack.Count > 0)
			comingAttack.handleNotification("AttackInfo", body);
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if (buildingInfo == null || qItem == null)
			return;
		
        // A level of 0 on this menu's own slot closes the menu; any other completion reloads this
        // slot's building info and refreshes the display.
        if (qItem.level == 0 && qItem.slotId == buildingInfo.slotId)
        	close();
       	else
       		UpdateData(Building.instance().buildingInfo(buildingInfo.slotId, buildingInfo.typeId));
        
	}
}
