/*
 * Shows the hospital building menu with two tabs: building details (index 0) and the wounded-troop
 * list (index 1). Init creates and configures the child widgets once, OnPush chooses the start
 * tab, loads the building info and fills the list from the game seed, and OnPopOver destroys the
 * head and content it created. Each Update mirrors the first heal queue item into a progress row
 * and moves the list to make room for it, while notifications refresh the list and the capacity
 * label. Static helpers read wounded and healing counts from the seed, sum hospital building
 * effects into capacity figures, and subtract healed troops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBN;

using TroopId = System.Int32;
using TroopCount = System.Int32;

using WoundedInfo = HospitalMenu.WoundedInfo;

[System.Serializable]
public class HospitalMenu : Menu 
{
	/// <summary>
	/// These values are the same strings that buttonHandler maps to tab indices 0 and 1.
	/// </summary>
	public static string TAB_BUILD = "build";
	public static string TAB_TECHNOLOGY = "technology";
	
	public MenuHead clone_menuHead;
	public ToolBar toolBar;
	public StandardBuildingContent clone_content;
	public TrainItem trainItem;

	/// <summary>
	/// Copy of the first heal queue item for the progress bar; null means the bar still needs
	/// initialising, and Update resets it to null whenever the queue empties.
	/// </summary>
	private Barracks.TrainInfo info = null;
	private StandardBuildingContent buildingContent;
	private MenuHead			menuHead;
	private Building.BuildingInfo buildInfo;
	/// <summary>
	/// 0 draws the building content, 1 draws the wounded tab; DrawTitle overwrites it every frame
	/// from the toolbar.
	/// </summary>
	protected int selectedIndex=0;
	
	/// <summary>
	/// One-shot start tab for the next OnPush; negative means tab 0, and OnPush sets it back to -1
	/// after reading it.
	/// </summary>
	static public int gm_startPageIndex = -1;
	
	[SerializeField] private Label					m_lbEmpty		= null;
	[SerializeField] private Label              	m_lbCapacity	= null;
	[SerializeField] private Label					m_lbBottom		= null;
	[SerializeField] private Button                 m_btnHeal 		= null;
	[SerializeField] private Button					m_btnDismiss	= null;
	[SerializeField] private ScrollList				m_slWounded		= null;
	
	[SerializeField] private HospitalWoundedItem    m_woundedItem 	= null;

	/// <summary>
	/// Stored as object and cast back to Rect in SetTrainItemVisible; this list area starts at y
	/// 270 with height 540, leaving room above it for the progress row.
	/// </summary>
	private object m_speedRect;

	/// <summary>
	/// List area used without the progress row: starts higher at y 144 and is taller at 661.
	/// </summary>
	private object m_noSpeedRect;

	public override void Init()
	{
		base.Init();
		
		menuHead=	(MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		buildingContent=	(StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		buildingContent.Init();
		menuHead.Init();
		menuHead.SetVisible(true);
		
		toolBar.Init();
		toolBar.ToMainTabTexture();
		
		toolBar.toolbarStrings = new string[]{ KBN.Datas.getArString("Common.Details"),KBN.Datas.getArString("Hospital.BuildingTabname")};
	
		
		// Fills the capacity label before the first push so it never shows empty text.
		priv_changeHealthCount();
		
		TextureMgr texMgr = TextureMgr.instance();
		
		TileSprite cardBgTile = texMgr.BackgroundSpt();

		m_lbBottom.mystyle.normal.background = texMgr.LoadTexture("tool bar_bottom",TextureType.BACKGROUND);
		m_lbBottom.rect.height = m_lbBottom.mystyle.normal.background.height;
		m_lbBottom.rect.y = 960-m_lbBottom.rect.height;
		m_lbBottom.useTile = false;

		// Buttons start grey; OnPush turns Heal blue only when wounded troops exist, while Dismiss
		// always becomes red.
		m_btnHeal.changeToGreyNew();
		m_btnHeal.txt = KBN.Datas.getArString("Hospital.Healbutton");
		// Each click fetches a fresh wounded list for the popup rather than reusing the rows on
		// screen.
		m_btnHeal.OnClick = new Action(delegate () {
			MenuMgr m = MenuMgr.getInstance();
			m.PushMenu("HospitalHealPopMenu", GetWoundedInHospital() ,"trans_zoomComp");
		});

		m_btnDismiss.changeToGreyNew();
		m_btnDismiss.txt = KBN.Datas.getArString("Hospital.Dismiss_Button");
		m_btnDismiss.OnClick = new Action(delegate () {
			MenuMgr m = MenuMgr.getInstance();
			m.PushMenu("HospitalDismissPopMenu", GetWoundedInHospital() ,"trans_zoomComp");
		});
		
		m_slWounded.Init(m_woundedItem);
		
		priv_InitTrainItem();
		
		m_lbEmpty.mystyle.normal.background = texMgr.LoadTexture("square_black",TextureType.DECORATION);
		m_lbEmpty.txt = KBN.Datas.getArString("Hospital.NoTroops");
		
		SetTrainItemVisible(false);
	}
	
	public override void InitTrainItem()
	{
		priv_InitTrainItem();
	}
	
	private void priv_InitTrainItem()
	{
		trainItem.seperateLine.SetVisible(false);
		trainItem.btnCancel.SetVisible(false);
		trainItem.icon.SetVisible(false);
		trainItem.Init();
		// The select button opens the speed-up popup for the first heal queue item.
		trainItem.btnSelect.OnClick = new Action<object>(SpeedUp);
		info = null;
		m_speedRect = new Rect(40, 270, 560 , 540);
		m_noSpeedRect = new Rect(40, 144, 560, 661);
	}

	public void SpeedUp(object param)
	{
		List<HealQueue.HealQueueItem> heal = HealQueue.instance().Queue();
		// With an empty queue the click does nothing.
		if( heal.Count <= 0)
			return;
		HealQueue.HealQueueItem item = heal[0];
		MenuMgr m = MenuMgr.getInstance();
		m.PushMenu("SpeedUpMenu",item, "trans_zoomComp");
	}
	
	private void SetTrainItemVisible(bool isVisible)
	{
		// The list rect is swapped and re-laid out only when visibility actually changes, so
		// Update calling this every frame with the same value does no layout work; the current
		// state is read from the progress bar.
		if(IsTrainItemVisible != isVisible)
		{
			if(isVisible)
				m_slWounded.rect = (Rect)m_speedRect;
			else
				m_slWounded.rect = (Rect)m_noSpeedRect;
			m_slWounded.AutoLayout();
		}
		
		trainItem.progress.SetVisible(isVisible);
		trainItem.title.SetVisible(isVisible);
		trainItem.owned.SetVisible(isVisible);
		trainItem.btnSelect.SetVisible(isVisible);
		trainItem.leftTime.SetVisible(isVisible);
		
	}
	
	private bool IsTrainItemVisible
	{
		get{ return trainItem.progress.isVisible();}
	}
	
	
	
	public override void DrawItem()
	{	
		switch(selectedIndex)
		{
		case 0:
			buildingContent.Draw();
			break;
		case 1:
			m_lbBottom.Draw();
			m_lbCapacity.Draw();
			m_btnHeal.Draw();
			m_btnDismiss.Draw();
			trainItem.Draw();
			m_slWounded.Draw();
			// The empty-message label appears only when the list has no rows and HealQueue's
			// IsHaveEmptySlotByHeal is true.
			if(m_slWounded.GetDataLength()<=0 && HealQueue.instance().IsHaveEmptySlotByHeal)
			{ 
				m_lbEmpty.Draw();
			}
			break;
		}
		
	}
	
	public override void DrawTitle()
	{
		menuHead.Draw();
		// The toolbar returns the selected tab, so selectedIndex follows the toolbar each frame
		// and overrides whatever buttonHandler set.
		selectedIndex=toolBar.Draw();
	}
	
	public override void Update()
	{	
		menuHead.Update();

		// Only the first heal queue item drives the progress row. A TrainInfo is built from it
		// once while the queue stays non-empty, and later frames copy only timeRemaining into it.
		if(trainItem !=null)
		{
			trainItem.Update();
			List<HealQueue.HealQueueItem> heal = HealQueue.instance().Queue();
			if(heal.Count> 0)
			{
				SetTrainItemVisible(true);
				HealQueue.HealQueueItem item = heal[0];
				if(item != null)
			    {
					if(info == null)
					{
						info = new Barracks.TrainInfo();
						info.startTime = item.startTime;
						info.timeRemaining = item.timeRemaining;
						info.needed = item.needed;
						info.startTime = item.startTime;
						info.endTime = item.endTime;
						info.classType = QueueType.HEAL;
						info.id = item.id;
						trainItem.progress.Init(info,0,info.needed);
						trainItem.SetTrainInfo(info);
						trainItem.owned.txt = item.m_totalUnit.ToString();
						trainItem.title.txt = KBN.Datas.getArString("Hospital.Subtitle_1");
						
					}else
					{
						info.timeRemaining = item.timeRemaining;
					}
				}
			}else
			{
				SetTrainItemVisible(false);
				info = null;
			}
		}
		
		// Tab 0 updates the building content; any other index updates the wounded list.
		switch(selectedIndex)
		{
		case 0:
			buildingContent.Update();
			break;
		default:
			m_slWounded.Update();
			break;
		}
		
	}
		
	public override void OnPush(object param)
	{
		base.OnPush(param);
		buildInfo = param as Building.BuildingInfo;

        menuHead.rect.height = 150;
		buildingContent.rect.y= menuHead.rect.height;


		// Example: setting gm_startPageIndex to 1 before pushing opens the wounded tab; the reset
		// below makes the next opening default to tab 0.
		if (gm_startPageIndex < 0)
			toolBar.selectedIndex = 0;
		else
			toolBar.selectedIndex = gm_startPageIndex;
		gm_startPageIndex = -1;

		// buildInfo.typeId is used for the sound below, so param is expected to be a
		// Building.BuildingInfo.
		UpdateData(param);
		
		List<WoundedInfo> wound = GetWoundedInHospital();
		
		if(wound.Count!=0)
			m_btnHeal.changeToBlueNew();

		m_btnDismiss.changeToRedNew();
		m_slWounded.SetData(wound.ToArray());
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
	}
	
	public override void OnPopOver()
	{
		// Head and content are destroyed and nulled here; only Init creates them again.
		m_slWounded.Clear();
		buildingContent.Clear();
		UIObject.TryDestroy(buildingContent);
		buildingContent = null;
		
		UIObject.TryDestroy(menuHead);
		menuHead = null;
	}

	public override void handleNotification (string type, object body) 
	{
		switch(type)
		{				
		// A finished building job goes through handleComplete; hospital data changes and finished
		// heals rebuild the list and the capacity label.
		case "building_progress_complete":
			handleComplete(body as BuildingQueueMgr.QueueElement );
			break;	
			
		case "hospital_data_changed":
		case "heal_complete":
			List<WoundedInfo> wound = GetWoundedInHospital();
			if(wound.Count!=0) 
				m_btnHeal.changeToBlueNew();

			m_slWounded.SetData(wound.ToArray());
			priv_changeHealthCount();
			break;
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if(null == buildInfo || null == qItem)
            return;
		
		//if building is destroyed
		if(qItem.level==0 && qItem.slotId==buildInfo.slotId)
		{
			close();
			return;
		}

		UpdateData(Building.instance().buildingInfo(buildInfo.slotId	,buildInfo.typeId));
	}
	
	public override void UpdateData(object param)
    {
        // ToBool guards against a missing param before the cast.
        if (param.ToBool())
        {
            buildInfo = param as Building.BuildingInfo;
            // Converts the real level into the displayed level and prestige values used in the
            // title.
            HashObject levelData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
        		        
            menuHead.setTitle(buildInfo.buildName, (int)(levelData["level"].Value), (int)levelData["prestige"].Value);
			buildingContent.UpdateData(param);
        }
	}
	
	protected override void buttonHandler(string clickParam)
	{
		switch(clickParam)
		{
		case "build":
			selectedIndex=0;
			break;
		case "technology":
			selectedIndex=1;
			break;
		}		
	}
	
	
	public override void DrawBackground()
	{	
		base.DrawBackground();
		frameTop.Draw();
	}
	
	

	/***
	 count Now health 
	*/
	private void priv_changeHealthCount()
	{	
		int cityId 			= GameMain.instance().getCurCityId();

		int slotCount   	= priv_getAllSlotCountForHealth();	//Capcity in city 
		// Example: two hospitals each giving effect 19 of 100 sum to 200; a technology factor of
		// 1.5 gives 300, and the int cast truncates any fraction.
		slotCount = (int)(slotCount * Technology.instance().getIncreaseWoundedSoldiersNum());
		List<WoundedInfo> list  = GetWoundedInHospital();	//one can cure person
		int curcount		= 0;
		foreach(WoundedInfo info in list)
		{
			curcount+=info.troopCount;
		}
		string hasText = string.Format(KBN.Datas.getArString("Hospital.Capacity"),curcount.ToString(),slotCount.ToString());
		
		// This count already includes the technology multiplier applied in
		// priv_getAllWorkSlotCountForHeal.
		int totalWorksCount = GetAllWorkSlotCountForHeal(cityId);
		int curHealthCount = HealQueue.instance().GetTotalInHealCountInCity(cityId);
		string thereText  = string.Format(KBN.Datas.getArString("Hospital.HealingAmount")
			,curHealthCount.ToString()
			,totalWorksCount.ToString());
		// The label shows two lines: wounded held against capacity, then troops healing against
		// the heal limit.
		string text = string.Format("{0}\n{1}",hasText, thereText);
		m_lbCapacity.txt = text;
	}

	/**
	 * getAllSlotCount in city
	 * */
	private static int priv_getAllSlotCountForHealth()
	{
		int cityId = GameMain.instance().getCurCityId();
		return priv_getAllSlotCountForHealthInCity(cityId);
	}
	
	private static int priv_getAllSlotCountForHealthInCity(int cityId)
	{
		//find the slots
		UnityScript.Lang.Array   	list       = Building.instance().getAllOfType (BuildingType.HOSPITAL, cityId);
		int         result     = 0;
		// The "a1" field of each building record is parsed as its slot id.
		string      key        = "a" + "1";
		GDS_Building building   = KBN.GameMain.GdsManager.GetGds<GDS_Building>();
		//count
		foreach(HashObject buildingData in list)
		{
			int         slotId     = KBN._Global.INT32( buildingData[key] );
			// Effect "19" of every hospital slot in the city is summed; a city without hospitals
			// gives 0.
			result += building.getBuildingEffect( BuildingType.HOSPITAL , slotId, "19");
		}
		
		return result;
	}
		
		/**
	 * getAllWorkSlotCount in city
	 * */
	private static int priv_getAllWorkSlotCountForHeal(int cityId)
	{
		//find the slots
		UnityScript.Lang.Array   	list       = Building.instance().getAllOfType (BuildingType.HOSPITAL, cityId);
		int         result     = 0;
		string      key        = "a" + "1";
		GDS_Building building  = KBN.GameMain.GdsManager.GetGds<GDS_Building>();
		//count
		foreach(HashObject buildingData in list)
		{
			int         slotId     	= KBN._Global.INT32( buildingData[key] );
			// Effect "18" of every hospital is summed, then scaled by the technology factor and
			// truncated by the cast.
			result += building.getBuildingEffect( BuildingType.HOSPITAL , slotId, "18");
		}
		
		return (int)(result * Technology.instance().getIncreasesOnceTreatmentUpperLimit());
	}
	
	public static int GetAllSlotCountForHealth()
	{
		return priv_getAllSlotCountForHealth();
	}
	
	public static int GetAllSlotCountForHealthInCity(int cityId)
	{
		return priv_getAllSlotCountForHealthInCity(cityId);
	}
	
	
	public static int GetAllWorkSlotCountForHeal(int cityId)
	{
		return priv_getAllWorkSlotCountForHeal(cityId);
	}
	
	
	/// <summary>
	/// These overloads without a city id use the current city.
	/// </summary>
	public static List<WoundedInfo> GetWoundedInHospital()
	{
		GameMain  gm     = GameMain.instance();
		int       cityId = gm.getCurCityId();
		return priv_getWoundedInHospital(cityId);
	}

	/// <summary>
	/// Same row format as the wounded list, but read from the city's heal queue entry.
	/// </summary>
	public static List<WoundedInfo> GetHealInHospital()
	{
		GameMain  gm     = GameMain.instance();
		int       cityId = gm.getCurCityId();
		return priv_getHealInHospital(cityId);
	}
	
	
	
	[System.Serializable]
	public class WoundedInfo:TroopListItem.DisplayData
	{
		public WoundedInfo(){}
		public WoundedInfo(int id , int cnt):base(id,cnt){}
		/// <summary>
		/// Copy constructor that builds a new item from another's troop id and count.
		/// </summary>
		public WoundedInfo(WoundedInfo o):this(o.troopId,o.troopCount){}
	}
	
	public static List<WoundedInfo> GetWoundedInHospital(int cityId)
	{
		return priv_getWoundedInHospital(cityId);
	}
	
	private static List<WoundedInfo> priv_getWoundedInHospital(int cityId)
	{
		// Keys of the form "unitN" with a positive count become rows (N, count); other keys and
		// counts of zero or less are skipped. Example: {"unit3":5, "unit1":0, "x":2} gives
		// [(3,5)]. A city without data gives an empty list.
		List<WoundedInfo> 	result   = new List<WoundedInfo>();
		HashObject 			hospital = priv_getHospitalInCity(cityId);
			
		if(null == hospital)
			return result;
		
		string prefix = "unit";
		
		foreach( System.Collections.DictionaryEntry item in hospital.Table)
		{
			string key = (string)(item.Key);
			
			if( key.Length < prefix.Length || key.Substring(0,prefix.Length) != prefix)
				continue;
			
			int count   = KBN._Global.INT32(item.Value);
			if(count <= 0)
				continue;
			
			string idStr = key.Substring(prefix.Length);
			int    id    = KBN._Global.INT32( idStr );
			WoundedInfo info = new WoundedInfo(id , count );
			result.Add( info );
		}
		
		// Sorts ascending by troopId; the comparer never returns 0, not even for equal ids.
		result.Sort(delegate(WoundedInfo l , WoundedInfo r){
			if(l.troopId >= r.troopId)
				return 1;
			else
				return -1;
		});
		
		return result;
	}

	private static List<WoundedInfo> priv_getHealInHospital(int cityId)
	{
		// Same parsing and sorting as the wounded list, but the source is the "q17" entry of the
		// city's hospital queue.
		List<WoundedInfo> 	result   = new List<WoundedInfo>();
		HashObject 			hospital = priv_getHospitalHealInCity(cityId);

		if(null == hospital)
			return result;
		
		string prefix = "unit";
		
		foreach( System.Collections.DictionaryEntry item in hospital.Table)
		{
			string key = (string)(item.Key);
			
			if( key.Length < prefix.Length || key.Substring(0,prefix.Length) != prefix)
				continue;
			
			int count   = KBN._Global.INT32(item.Value);
			if(count <= 0)
				continue;
			
			string idStr = key.Substring(prefix.Length);
			int    id    = KBN._Global.INT32( idStr );
			WoundedInfo info = new WoundedInfo(id , count );
			result.Add( info );
		}
		
		result.Sort(delegate(WoundedInfo l , WoundedInfo r){
			if(l.troopId >= r.troopId)
				return 1;
			else
				return -1;
		});
		
		return result;
	}
	
	/// <summary>
	/// Subtracts each healed count from the wounded entry in the seed in place, skipping ids that
	/// have no entry, then rechecks the hospital wounded state and plays the heal sound. Example:
	/// "unit5" at 10 with heal (5, 4) becomes 6; the result is not clamped at zero.
	/// </summary>
	public static void DoneHealOK(int cityId , List<KeyValuePair<TroopId,TroopCount>> heals)
	{
		HashObject 		hospital = priv_getHospitalInCity(cityId);
		if(null == hospital)
			return;
		
		string prefix = "unit";
		foreach(KeyValuePair<TroopId,TroopCount> heal in heals)
		{
			HashObject newCnt = hospital[prefix + heal.Key.ToString()];
			if(null == newCnt)
				continue;
			newCnt.Value = (KBN._Global.INT32(newCnt) - heal.Value);
		}
		
		BuildingDecMgr.getInstance().checkForHospitalHaveWounded();
		
		SoundMgr.instance().PlayEffect("Kbn_heal","Audio/");
	}
	
	/// <summary>
	/// Reads seed["hospital_data"]["c" + cityId], so city 7 uses key "c7"; returns null when the
	/// parent node is missing.
	/// </summary>
	public static HashObject priv_getHospitalInCity(int cityId)
	{
		GameMain gm = GameMain.instance();
		HashObject seed = gm.getSeed();
		HashObject hospitalParent = seed["hospital_data"];
		return (null != seed["hospital_data"])? hospitalParent["c" + cityId.ToString()] :null;
	}

	
	/// <summary>
	/// Returns the "q17" entry only when both the queue node and the city node exist, otherwise
	/// null.
	/// </summary>
	public static HashObject priv_getHospitalHealInCity(int cityId)
	{
		GameMain gm = GameMain.instance();
		HashObject seed = gm.getSeed();
		HashObject hospitalParent = seed["hospital_queue"];
		return (null != hospitalParent && null != hospitalParent["c" + cityId.ToString()])? hospitalParent["c" + cityId.ToString()]["q17"] :null;
	}
	
}

#region Item Class Define
[System.Serializable]
public class HospitalWoundedItem:ListItem
{
	/// <summary>
	/// Row background, sized to the item rect in Init.
	/// </summary>
	[SerializeField]private Label 				m_backGround;
	
	public override void Init()
	{
		TextureMgr texMgr = TextureMgr.instance();	
		m_backGround.mystyle.normal.background = texMgr.LoadTexture("square_blackorg",TextureType.DECORATION);
		m_backGround.rect.width = rect.width;
		m_backGround.rect.height = rect.height;
	}
	
	public override void SetRowData(object dat)
	{
		// Expects a WoundedInfo and shows its troop icon tile, troop name and count.
		WoundedInfo info = dat as WoundedInfo;
		icon.useTile 		= true;
		icon.tile	 		= info.TroopIconTile;
		
		title.txt 			= info.TroopName;
		description.txt     = info.troopCount.ToString();
	}
	
	public override int Draw ()
	{
		if (visible)
		{
			// The background is drawn inside a group on the item rect so its own rect is relative
			// to the item; base.Draw then draws the icon and texts over it.
			GUI.BeginGroup(rect);
			m_backGround.Draw();
			GUI.EndGroup();
		}
		base.Draw ();
		return 0;
	}
}
#endregion
