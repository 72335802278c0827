/*
 * Drives the campaign world map. It places chapter, boss, alliance-boss and widget sprites on
 * named slot markers, records which of the ten boss slots holds which level, and turns a tap on a
 * slot into a menu or a chapter entry. Placed objects become children of this controller and are
 * renamed to their slot number, so later lookups, replacements and animations find them by that
 * name. Chapter state comes from PveController and the PveChapter data table. InitAllBoss, the
 * two-step unlock flows and the march animation all read and write the shared boss-slot
 * dictionary. Init registers the mode-change handler before firing that event, and toFront
 * re-syncs bosses and camera placement each time the map comes forward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CampaignMapController : SlotBuildController
{
	/// <summary>
	/// Boss slots run from 101 to 110 inclusive, which gives ten positions. GetValidSlotIdForBoss
	/// refuses a new boss once ten slots are reserved.
	/// </summary>
	private static int MIN_BOSS_SLOT = 101;
	private static int MAX_BOSS_SLOT = 110;
	
	/// <summary>
	/// Tapping this slot opens the alliance screen or requests alliance-boss info instead of
	/// entering a chapter. The march animation also attaches here when the march targets the
	/// alliance boss.
	/// </summary>
	private static int ALLIANCE_BOSS_SLOT = 401;
	/// <summary>
	/// Normal chapters occupy slots 1–12 and elite ones 61–72. DeleteAllChapters destroys whatever
	/// objects carry these slot names when the campaign mode changes.
	/// </summary>
	private static int MIN_CHAPTER_SLOT = 1;
	private static int MAX_CHAPTER_SLOT = 12;
	private static int MIN_CHAPTER_SLOT_ELIT = 61;
	private static int MAX_CHAPTER_SLOT_ELIT = 72;

    /// <summary>
    /// Fixed widget slots. OnHitSlot matches a tapped slot number against these before falling back
    /// to a chapter lookup.
    /// </summary>
    private static int RANK_SLOT = 200;
    private static int TOTALSTAR_SLOT = 201;
    private static int ENERGYBOTTLE_SLOT = 202;
    private static int PVEBUFF_SLOT = 203;
    private static int MAIL_SLOT = 204;
	private static int MAIL_buff = 204;
	/// <summary>
	/// Also used as the object name of the march animation, so SetMarchAnimationTime can find it
	/// under its slot. OnHitSlot handles 210 by opening the speed-up menu.
	/// </summary>
	private static int MARCHSPEEDUP_SLOT = 210;

    /// <summary>
    /// Prefix of the position markers under this controller. A chapter or boss is placed at the
    /// world position of PosSlot_&lt;slot&gt; and then renamed to the bare slot number.
    /// </summary>
    private static string PREFIX_SLOT = "PosSlot_";
    private static string BOSSCOUNT = "BossCount";
    /// <summary>
    /// Key prefix for m_dicBossSlotToBossId; for example, slot 103 is stored under "BossSlot103".
    /// </summary>
    private static string BOSSSLOT = "BossSlot";
    private static int MAX_CHAPTER_ID = 99;	
    public float MAPWIDTH = 700;
    public float MAPHEIGHT = 1020;
    private Rect cameraMoveRange;
	
    public GameObject prefChapter;
    public GameObject prefBoss;
    public GameObject prefAllianceBoss;
    private int lastSceneLevel = 0;
	/// <summary>
	/// Chapter id remembered between UnlockChapter_Step1 and UnlockChapter_Step2.
	/// </summary>
	private int m_UnlockChapterId = 0;
	private CampaignBoss bossScript = null;
		
	/// <summary>
	/// Set by UnlockBoss_Step1_Replace and read by onPveResultMenuPopUp and UnlockBoss_Step2.
	/// Dividing it by 1000000 gives the boss's chapter id.
	/// </summary>
	private int m_levelIDOfNextBoss = -1;
	private int m_nextLevelIDOfNextBoss = -1;
	/// <summary>
	/// Selects which branch UnlockBoss_Step2 runs: true after UnlockBoss_Step1_FromScratch, false
	/// after UnlockBoss_Step1_Replace.
	/// </summary>
	private bool m_createBossFromScratch = true;
	/// <summary>
	/// Set only by UnlockBoss_Step1_Replace and cleared by the first onPveResultMenuPopUp that sees
	/// it, so the unlock animation plays once per replacement.
	/// </summary>
	private bool m_createNewBossToReplaceOnMenuPopUp = false;
	/// <summary>
	/// Game time of the last once-per-second refresh in Update. Init resets it to zero, so the
	/// refresh runs once more than one second of game time has passed.
	/// </summary>
	private float m_lastUpdateTime = 0;
	private CampaignWidgets m_widgets = null;	
	
	/// <summary>
	/// Chapter objects keyed by chapter id, not slot id. Attack warnings and star refreshes only
	/// reach chapters present here. Add throws on a duplicate id, so InitChapters clears the cache
	/// first.
	/// </summary>
	private Dictionary<int, GameObject> m_chapterGOCache = new Dictionary<int, GameObject>();	
	/// <summary>
	/// When true, entering a chapter first queries or downloads its asset bundle, and Update
	/// animates the download progress. When false, handleChapterStartup starts the chapter
	/// directly.
	/// </summary>
	private bool USE_OTA_DOWNLOAD_TO_CREATE_CHAPTER = false;
	
	/// <summary>
	/// Guards startupChapter against starting the chapter transition twice. toFront clears it when
	/// the map is shown again.
	/// </summary>
	private bool m_isTransitingToChapterMap = false;
	/// <summary>
	/// Reservation table for the ten boss slots, mapping "BossSlot&lt;slot&gt;" to a boss level id.
	/// An entry can exist before any boss object is placed, because GetValidSlotIdForBoss reserves
	/// the slot while it searches.
	/// </summary>
	private Dictionary<string, int> m_dicBossSlotToBossId = new Dictionary<string, int>();
	/// <summary>
	/// Slot reserved for a Special_Boss in onPveResultMenuPopUp and reused by UnlockBoss_Step2. It
	/// stays at -1 until that happens.
	/// </summary>
	public int scourceBossSlotId = -1;
	
	private int m_curChapterId = 0;
	private int m_curSlotId = 0;
	/// <summary>
	/// Passed to the download dialog. Update writes the displayed percentage into its "progress"
	/// child as a string.
	/// </summary>
	private HashObject m_curProgressObj = new HashObject();
	/// <summary>
	/// m_curProgress eases toward m_destProgress in Update; the download callbacks only set the
	/// destination.
	/// </summary>
	private int m_curProgress = 0;
	private int m_destProgress = 0;
	
	public override void Awake()
	{
		base.Awake();		
		// initWidgets, called from Init, passes curCamera to each widget, so the camera has to be
		// found before Init runs.
		curCamera = GameObject.Find("CampaignMapCamera").camera;
		viewRect = curCamera.pixelRect;
		Init();		
		// Reports the campaign level as loaded once setup is done. The coroutine runs on this
		// component.
		StartCoroutine(GameMain.instance().onLevelLoaded((int)LevelInfo.GAME_LEVEL.GAME_LEVEL_CAMPAIGN, this));
	}
	
	public override void Update()
	{
		base.Update();
		if (null != m_widgets)
		{
	        m_widgets.updatePositions();
		}
		
		// Stamina and attack warnings refresh at most about once per second. Widget positions
		// above update every frame.
		if ((Time.time - m_lastUpdateTime) > 1.0f)
		{
			m_lastUpdateTime = Time.time;
			if (null != m_widgets)
			{				
				KBN.PveTotalData pveTotalData = KBN.PveController.instance().GetPveTotalInfo();
				int energy = KBN.PveController.instance().GetSimina();
				m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STAMINA_POTION, energy, pveTotalData.maxEnergy);
			}
			
			checkChapterAttackState();
		}		
		
		if (USE_OTA_DOWNLOAD_TO_CREATE_CHAPTER)
		{		
			if (null == m_curProgressObj["progress"])
				m_curProgressObj["progress"] = new HashObject();
			// The value written is the one from before this frame's step, so the dialog shows the
			// counter one frame late.
			m_curProgressObj["progress"].Value = string.Empty + m_curProgress;
			
			// A finished download jumps straight to 100. Otherwise progress grows by a fifth of
			// the remaining gap, at least 2, and is clamped. From 0 toward 40 it goes 8, 14, 19,
			// 23 and so on. From 39 it would reach 41 but is clamped to 40.
			if (100 == m_destProgress)
			{
				m_curProgress = m_destProgress;
			}
			else
			{
				if (m_curProgress < m_destProgress)
				{
					int diff = m_destProgress - m_curProgress;
					int progressAdd = diff / 5;
					if (progressAdd < 2)
						progressAdd = 2;
					m_curProgress += progressAdd;
				}
			
				if (m_curProgress > m_destProgress)
					m_curProgress = m_destProgress;			
			}	
		}
	}
	
	override public void repaint()
	{
	
	}
	
	/// <summary>
	/// Creates five map widgets: leaderboard, mail, hidden-boss star total, stamina potion and PVE
	/// buff. Each is an instance of a Campaign sprite, registered with m_widgets under its slot
	/// number as a string.
	/// </summary>
	private void initWidgets(KBN.PveTotalData pveTotalData)
	{
		m_widgets = new CampaignWidgets();
				
        GameObject objRankIcon = TextureMgr.instance().loadAnimationSprite("Rank", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_LEADERBOARD,
        	(GameObject)Instantiate(objRankIcon), curCamera, transform, "" + RANK_SLOT);
        objRankIcon = null;

        GameObject objMailIcon = TextureMgr.instance().loadAnimationSprite("button_icon_Mail", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_MAIL,
        	(GameObject)Instantiate(objMailIcon), curCamera, transform, "" + MAIL_SLOT);
        objMailIcon = null;
		
        GameObject objTotalStartIcon = TextureMgr.instance().loadAnimationSprite("TotalStars", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_HIDDEN_BOSS,
        	(GameObject)Instantiate(objTotalStartIcon), curCamera, transform, "" + TOTALSTAR_SLOT);
        objTotalStartIcon = null;

        GameObject objEnergyBottle = TextureMgr.instance().loadAnimationSprite("EnergyBottle", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_STAMINA_POTION,
        	(GameObject)Instantiate(objEnergyBottle), curCamera, transform, "" + ENERGYBOTTLE_SLOT);
		// Looked up by the name "202" right after the stamina widget is registered under that
		// slot. onUpdateCameraPosEnd later toggles its EnergyBottle and NewEnergyBottle children.
		energyBottleObj = GameObject.Find("" + ENERGYBOTTLE_SLOT);        	
        objEnergyBottle = null;
		
		// Seeds the stamina counter from the totals passed in. Update and onUpdateCameraPosEnd
		// later refresh it from PveController.
		m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STAMINA_POTION, pveTotalData.samina, pveTotalData.maxEnergy);
		
        GameObject objBuff = TextureMgr.instance().loadAnimationSprite("PveBuff", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_PVE_BUFF,
        	(GameObject)Instantiate(objBuff), curCamera, transform, "" + PVEBUFF_SLOT);
        objBuff = null;
        
        objRankIcon = null;
        objTotalStartIcon = null;
        objEnergyBottle = null;
        // Releases the loaded sprite templates now that only their instances are referenced.
        Resources.UnloadUnusedAssets();
	}
	
    public override void Init()
    {
		// The handler has to be registered before the event fires on the next line. That event
		// carries the current PveType, so OnCampaignModeChanged builds that mode's chapters.
		KBN.Game.Event.RegisterHandler(KBN.EventId.CampaignModeChanged, new EventHandler<GameFramework.GameEventArgs>(OnCampaignModeChanged));
        m_lastUpdateTime = 0;
		KBN.Game.Event.Fire(this, new KBN.CampaignModeEventArgs(KBN.PveController.instance().PveType));		
		// The alliance boss is placed here once, whatever the campaign mode. AddAllianceBoss skips
		// it when no alliance event end time is set.
		InitAllianceBoss();

		KBN.PveTotalData pveTotalData = KBN.PveController.instance().GetPveTotalInfo();
        // 添加Map所需的小图标：排行榜、隐藏BOSS、能量瓶
        initWidgets(pveTotalData);

        // 更新章节战斗预警显示
        disableAllAttackWarnings();
		// Starts without a pending boss replacement, so onPveResultMenuPopUp does nothing until
		// UnlockBoss_Step1_Replace runs.
		m_createNewBossToReplaceOnMenuPopUp = false;
		TextureMgr.instance().unloadUnusedAssets();
    }
	
	/// <summary>
	/// Rebuilds the chapter cache for one campaign type. Every enabled PveChapter row of that type
	/// whose SLOT_ID is below the boss range is placed through AddChapter, with its unlock state
	/// and star counts.
	/// </summary>
	public override void InitChapters(int type)
	{
		m_chapterGOCache.Clear();
		
		Dictionary<int, KBN.PveChapterData> dicPveChapterData = KBN.PveController.instance().GetPveChapterDataList();
		Dictionary<string, KBN.DataTable.IDataItem> itemDic = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetItemDictionary();
		foreach(string id in itemDic.Keys)
		{
			KBN.DataTable.PveChapter chapterTable = itemDic[id] as KBN.DataTable.PveChapter;
			if(null != chapterTable && (chapterTable.TYPE == type && 0 != chapterTable.ENABLED))
			{
				// The table key, parsed as an integer, indexes the server chapter data. A chapter
				// with no entry shows 0/0 stars.
				int slotId = KBN._Global.INT32(id);
				bool bUnlocked = KBN.PveController.instance().IsChapterUnlock(chapterTable.ID);
				int curStarNumber = dicPveChapterData.ContainsKey(slotId) ? dicPveChapterData[slotId].curStar : 0;
				int totalStarNumber = dicPveChapterData.ContainsKey(slotId) ? dicPveChapterData[slotId].totalStar : 0;
				
	            // Rows with SLOT_ID 101 or higher are skipped here. Bosses come from InitAllBoss
	            // and the alliance boss from InitAllianceBoss.
	            if (chapterTable.SLOT_ID < MIN_BOSS_SLOT)
	            {
	                AddChapter(chapterTable.SLOT_ID, chapterTable.ID, curStarNumber, totalStarNumber, bUnlocked);
	            }
			}
		}
	}
	
	/// <summary>
	/// Places an alliance-boss object for each PveChapter row of the ALLIANCE type; rows of other
	/// types are ignored.
	/// </summary>
	public override void InitAllianceBoss()
	{
		Dictionary<string, KBN.DataTable.IDataItem> itemDic = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetItemDictionary();
		foreach(string id in itemDic.Keys)
		{
			KBN.DataTable.PveChapter chapterTable = itemDic[id] as KBN.DataTable.PveChapter;
			if(chapterTable.TYPE == (int)KBN.PveChapter.PVE_CHAPTER_TYPE.ALLIANCE)
			{	
				AddAllianceBoss(chapterTable.SLOT_ID, chapterTable.ID, chapterTable.NAME);
			}
		}
	}
    /// <summary>
    /// Destroys any active objects named 1–12 or 61–72 found in the scene through GameObject.Find.
    /// The chapter cache itself is cleared later by InitChapters.
    /// </summary>
    public override void DeleteAllChapters()
    {
        for(int slotId = MIN_CHAPTER_SLOT; slotId <= MAX_CHAPTER_SLOT; slotId++){
            GameObject objNormal = GameObject.Find("" + slotId);
            if(objNormal != null) {
                Destroy (objNormal);
            }
        }

        for(int slotId = MIN_CHAPTER_SLOT_ELIT; slotId <= MAX_CHAPTER_SLOT_ELIT; slotId++){
            GameObject objElit = GameObject.Find("" + slotId);
            if(objElit != null) {
                Destroy (objElit);
            }
        }
    }
    /// <summary>
    /// Mode-change rebuild. It removes the old chapter objects, places the new mode's chapters,
    /// plays any pending chapter unlock and refreshes stars and movable state. It then hides every
    /// attack warning until the next per-second check.
    /// </summary>
    private void OnCampaignModeChanged(object Sender, GameFramework.GameEventArgs e)
    {
        KBN.CampaignModeEventArgs campainModeArgs = e as KBN.CampaignModeEventArgs;
        DeleteAllChapters();
		InitChapters(campainModeArgs.Type);
        CheckUnlockChapter();
        UpdateAllChapterStarNumber();
        
		// 更新章节战斗预警显示
        disableAllAttackWarnings();
    }
	
    public override void SetLastSceneLevel(int level)
    {
        lastSceneLevel = level;
    }
	
    /// <summary>
    /// Only scene levels between City and World inclusive are returned as they are. Anything else,
    /// including the initial 0, falls back to City.
    /// </summary>
    public override int GetBackToSceneLevel()
    {
		if (lastSceneLevel >= KBN.SceneLev.City && lastSceneLevel <= KBN.SceneLev.World)
		{
	        return lastSceneLevel;
		}
		
        return KBN.SceneLev.City;
    }

    /// <summary>
    /// Syncs boss objects with the server's hidden-boss list. An empty list clears every slot
    /// reservation, and a list shorter than the reservation count also clears them. Bosses are
    /// drawn only when the boss feature is open. Each is drawn only while time remains or, for a
    /// Special_Boss, while it still has HP.
    /// </summary>
    public override void InitAllBoss()
    {
		Dictionary <int, KBN.HidenBossInfo> HidenBossList = KBN.PveController.instance().GetHidenBossList();
		if (0 == HidenBossList.Count)
		{
			ClearBossData();
		}
		else
		{
			int currentBoss = m_dicBossSlotToBossId.Count;			
			int newBoss = HidenBossList.Count;
			if (currentBoss > newBoss)
				ClearBossData();
			
			int starBossCount = 0;
	        if (GameMain.instance().IsPveBossOpened())
	        {			
				foreach(int bossLevelId in HidenBossList.Keys)
				{
					KBN.HidenBossInfo BossInfo = HidenBossList[bossLevelId];
					if (null != BossInfo)
	            	{
						long curtime = KBN.GameMain.unixtime();
						long timeleft = BossInfo.endTime - curtime;
	                    if (timeleft > 0 || ( BossInfo.type == (int)KBN.HidenBossInfo.BOSS_TYHP.Special_Boss && BossInfo.curHP > 0))
	                    {
							// if already exists a Boss at slot "101"~"110" from other fun place method, replace its old one (may be boss15 replace boss13)
							DeleteOldBossWithSameChapterId(BossInfo.curLevelID);
							int slotId = 0;
							// A new level reserves a fresh slot, or gets 0 if all ten are taken. A
							// level that is already reserved keeps its slot, so repeated calls
							// don't move bosses.
							if (!IsBossExisted(BossInfo.curLevelID))
							{
								if (BossInfo.type == (int)KBN.HidenBossInfo.BOSS_TYHP.Star_Boss)
		                    		starBossCount++;

								slotId = GetValidSlotIdForBoss(BossInfo.curLevelID);
							}
							else
							{
								slotId = GetSlotIdFromBossId(BossInfo.curLevelID);
							}
							
							// AddBoss replaces whatever object already carries this slot's name.
							AddBoss(slotId, BossInfo.chapterID, BossInfo.chapterIcon, 
								BossInfo.endTime, BossInfo.curHP, BossInfo.totalHP, BossInfo.type);
	                    }
	                }
				}
	        }
		}
    }

	[Boo.Lang.DuckTyped]
    public override object AddBoss(int slotId, int bossId, string iconName, long endTime, long leftHp, long totalHp, int bossType)
    {
        // The slot needs a PosSlot_ marker; without one, nothing is placed.
        Transform parent = transform.Find(PREFIX_SLOT + slotId);
        if (null == parent) return null;
		
		// 如果之前有boss在这个slot上，先都删除掉
		Transform oldChild = transform.Find("" + slotId);
		if(null != oldChild)
		{
			Destroy(oldChild.gameObject);
		}
		
        GameObject child = InstantiateBoss(bossId, slotId, iconName, endTime, leftHp, totalHp, bossType);
        if (null == child) {
			return null;
		}

        AddBossToSlot(child, slotId, parent.position);
		// Returns null on every path, so callers get no handle to the boss object.
		return null;
    }

    public override void AddAllianceBoss(int slotId, int chapterId, string name)
    {
		// No alliance boss is shown while the alliance event end time is 0.
		if(0 == (int)KBN.AllianceBossController.instance().eventEndTime) return;
        Transform parent = transform.Find(PREFIX_SLOT + slotId);
        if (null == parent) return;

        GameObject child = InstantiateAllianceBoss(chapterId, name);
        if (null == child) return;
        AddChapterToSlot(child, slotId, parent.position);
    }

    /// <summary>
    /// Shows or hides the alliance-boss icon under the object named after the alliance slot.
    /// Showing adds an icon only when no AllianceBoss child exists, so repeated calls don't stack
    /// icons.
    /// </summary>
    public override void UpdateAllianceBossSlot(bool isShow)
    {
        Transform parent = null;
        Transform child = null;
        KBN.DataTable.PveChapter chapter = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetChapterItemFromSlotId(ALLIANCE_BOSS_SLOT);

        if (isShow)
        {
            parent = transform.Find(chapter.SLOT_ID + "");
            if (null == parent) return;
            child = parent.Find("AllianceBoss");
            if (null == child) AddAllianceBoss(chapter.SLOT_ID, chapter.ID, chapter.NAME);
        }
        else
        {
            parent = transform.Find(chapter.SLOT_ID + "");
            if (null == parent) return;
            child = parent.Find("AllianceBoss");
            if (null != child) Destroy(child.gameObject);
        }
    }

    public override void AddChapter(int slotId, int chapterId, int curStarNumber, int totalStarNumber, bool bUnlocked)
    {
        Transform parent = transform.Find(PREFIX_SLOT + slotId);
        if (null == parent) return;

        GameObject child = InstantiateChapter(chapterId, curStarNumber, totalStarNumber, bUnlocked);
        if (null == child) return;
        AddChapterToSlot(child, slotId, parent.position);
		// A chapter is cached only after it is placed. A chapter whose sprite is missing never
		// enters the cache.
		m_chapterGOCache.Add(chapterId, child);
    }
	
    /// <summary>
    /// Matches this controller's active state, moves to the marker position, reparents under the
    /// controller and renames the object to its slot number. FindSlotObj, UnlockChapter and the
    /// animations find it later by that name.
    /// </summary>
    protected override void AddChapterToSlot(GameObject child, int slotId, Vector3 position)
    {
        child.SetActiveRecursively(this.gameObject.active);
        child.transform.position = position;
        child.transform.parent = this.transform;
        child.name = "" + slotId;
    }

    /// <summary>
    /// Same placement and renaming as AddChapterToSlot, so boss objects are also found by their
    /// slot number; DestroyAllBoss relies on that.
    /// </summary>
    protected override void AddBossToSlot(GameObject child, int slotId, Vector3 position)
    {
        child.SetActiveRecursively(this.gameObject.active);
        child.transform.position = position;
        child.transform.parent = this.transform;
        child.name = "" + slotId;
    }
	
	/// <summary>
	/// Clones the boss prefab. If the named icon exists under Campaign/BossIcon, it attaches it as
	/// ChapterBoss_&lt;id&gt; with a collider and a progress bar, then initialises the prefab's
	/// CampaignBoss script. When the icon is missing, the bare prefab is returned without that
	/// initialisation.
	/// </summary>
	public override GameObject InstantiateBoss(int bossId, int slotId, string iconNam, long endTime, long leftHp, long totalHp, int bossType)
	{
		GameObject child = null;
		child = (GameObject)Instantiate(prefBoss);
		GameObject icon = TextureMgr.instance().loadAnimationSprite(iconNam, "Campaign/BossIcon");
		if(null != icon)
		{
			GameObject iconObj = (GameObject)Instantiate(icon);
			iconObj.transform.position = child.transform.position;
			iconObj.name = "ChapterBoss_"+bossId;
			iconObj.transform.parent = child.transform;
						
			iconObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			// This rotation is about 90 degrees around the X axis, the same tilt given to the flat
			// map sprites throughout this class.
			iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
			iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
			iconObj.AddComponent(typeof(BoxCollider));
						
			AddProgressObj(iconObj,endTime);
			
			// Overwrites the shared bossScript field each time a boss is built.
			bossScript = (CampaignBoss)child.GetComponent("CampaignBoss");		
			bossScript.Init(bossId, slotId, endTime, leftHp, totalHp, bossType);
		}
		
		return child;
	}
	
	/// <summary>
	/// Turns every cached chapter's warning off. checkChapterAttackState calls this first, so
	/// afterwards at most one warning is on.
	/// </summary>
	private void disableAllAttackWarnings()
	{
		foreach(int chapterId in m_chapterGOCache.Keys)
		{
			setAttackWarningEnabled(
				chapterId, m_chapterGOCache[chapterId], false);			
		}
	}
	
	/// <summary>
	/// Only unlocked chapters have a Chapter_&lt;id&gt; child. For locked ones the lookup fails and
	/// nothing changes.
	/// </summary>
	private void setAttackWarningEnabled(int chapterId, GameObject go, bool enabled)
	{
		Transform chapterTransform = go.transform.Find("Chapter_" + chapterId);
		if(null != chapterTransform)
		{
			GameObject warning = chapterTransform.Find("ChapterAttackWarning").gameObject;

			if (warning)
	            warning.SetActive(enabled);
		}
	}
	
    /// <summary>
    /// Runs once a second. It clears all warnings; then, if levelID is not -1 and the march has not
    /// ended, it lights the warning on chapter levelID / 1000000. For example, levelID 5002003
    /// lights chapter 5.
    /// </summary>
    private void checkChapterAttackState()
    {
		disableAllAttackWarnings();
		
		KBN.PveMarchData pveMarchData = KBN.PveController.instance().GetPveMarchInfo();
        if (-1 != pveMarchData.levelID)
        {
            ulong attackEndTime = (ulong)pveMarchData.marchEndTime;
            ulong currentTime = (ulong)KBN.GameMain.unixtime();            

            if ((long)attackEndTime > (long)currentTime)
            {
    			foreach(int chapterId in m_chapterGOCache.Keys)
    			{
					if (chapterId == pveMarchData.levelID / 1000000)
					{
						setAttackWarningEnabled(chapterId, m_chapterGOCache[chapterId], true);
						break;
					}
				}
            }
        }
    }
	
	/// <summary>
	/// The alliance icon sits one unit above the prefab origin, unlike the chapter icons. A missing
	/// sprite destroys the clone and returns null, so AddAllianceBoss places nothing.
	/// </summary>
	private GameObject InstantiateAllianceBoss(int chapterId, string name)
	{
		GameObject child = null;
		child = (GameObject)Instantiate(prefAllianceBoss);
        GameObject icon = TextureMgr.instance().loadAnimationSprite("AllianceBoss", "Campaign");
		if(null != icon)
		{
			GameObject iconObj = (GameObject)Instantiate(icon);
			icon = null;
			iconObj.name = "AllianceBoss";
			iconObj.transform.position = child.transform.position;
			iconObj.transform.parent = child.transform;
			
			iconObj.transform.localPosition = new Vector3(0f, 1f, 0f);
	        iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
	        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
	        iconObj.AddComponent(typeof(BoxCollider));
		}
		else
		{
			Destroy(child);
			child = null;
			Debug.Log("this chapter has no sprite, chapterId : " + chapterId);
			return null;
		}
		return child;
	}
	
    /// <summary>
    /// Unlocked chapters get a Chapter_&lt;id&gt; icon plus a star icon, a star counter and
    /// current/total text. Locked ones get a LockedChapter icon, which UnlockChapter_Step1 later
    /// removes. If either sprite is missing, the clone is destroyed and null is returned.
    /// </summary>
    public override GameObject InstantiateChapter(int chapterId, int myStarNumber, int totalStarNumber, bool bUnlocked)
    {
		GameObject child = null;
		
		child = (GameObject)Instantiate(prefChapter);
		if (bUnlocked)
		{
			GameObject icon = TextureMgr.instance().loadAnimationSprite("chapter_"+chapterId, "Campaign");
			if(null != icon)
			{
				GameObject iconObj = (GameObject)Instantiate(icon);
				icon = null;
				
				iconObj.transform.position = child.transform.position;
				iconObj.name = "Chapter_"+chapterId;
				iconObj.transform.parent = child.transform;
				
				iconObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		        iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
		        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
		        iconObj.AddComponent(typeof(BoxCollider));
			}			
			else
			{
				Destroy(child);
				child = null;
				Debug.Log("this chapter has no sprite, chapterId : " + chapterId);
				return null;
			}
			
	        GameObject starObj = child.transform.Find("star").gameObject;
			AddStarObj(starObj);
	        AddStarNumberObj(child);
			SetChapterStarNumber(child, myStarNumber, totalStarNumber);
			
			// Raises the prefab's star holder to y = 0.1 relative to the chapter, after the icon
			// is attached.
			float yPosOfStar = 0.1f;
			Vector3 localPositionDrag = starObj.transform.localPosition;
			localPositionDrag.y = yPosOfStar;
			starObj.transform.localPosition = localPositionDrag;
		}
		else
		{
			GameObject icon = TextureMgr.instance().loadAnimationSprite("Chapter_Locked", "Campaign");
			if(null != icon)
			{
				GameObject iconObj = (GameObject)Instantiate(icon);
				icon = null;
				
				iconObj.transform.position = child.transform.position;
				iconObj.name = "LockedChapter";
				iconObj.transform.parent = child.transform;
				
				iconObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		        iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
		        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
		        iconObj.AddComponent(typeof(BoxCollider));
			}			
			else
			{
				Destroy(child);
				child = null;
				Debug.Log("this chapter has no sprite, chapterId : " + chapterId);
				return null;
			}		
		}
		
        return child;
    }

    /// <summary>
    /// Adds the star sprite under the prefab's existing "star" child, with the same 90-degree tilt
    /// as other icons. Nothing is added if the sprite is missing.
    /// </summary>
    private void AddStarObj(GameObject obj)
    {        
        GameObject icon = TextureMgr.instance().loadAnimationSprite("star", "Campaign");
		if(null != icon)
		{
			GameObject iconObj = (GameObject)Instantiate(icon);
			icon = null;

			iconObj.transform.position = obj.transform.position;
			iconObj.name = "star";
			iconObj.transform.parent = obj.transform;
			
			iconObj.transform.localPosition = new Vector3(0f, 0f, 0f);
	        iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
	        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
		}
    }

    /// <summary>
    /// Adds the starNumberObj holder, whose starNumber child SetChapterStarNumber writes into. Its
    /// offset places it beside the icon, and it gets no rotation.
    /// </summary>
    private void AddStarNumberObj(GameObject parentObj)
    {
        GameObject icon = TextureMgr.instance().loadAnimationSprite("starNumberObj", "Campaign");
		if(null != icon)
		{
			GameObject iconObj = (GameObject)Instantiate(icon);
			icon = null;

			iconObj.transform.position = parentObj.transform.position;
			iconObj.name = "starNumberObj";
			iconObj.transform.parent = parentObj.transform;
			
			iconObj.transform.localPosition = new Vector3(-0.2f, 0.1f, 0.5f);
	        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
		}
    }

    /// <summary>
    /// Attaches the BossProgressBar under the boss icon and writes the end time into its
    /// LeftTimeObj text through SetLeftTime.
    /// </summary>
    private void AddProgressObj(GameObject obj,long endTime)
    {        
        GameObject icon = TextureMgr.instance().loadAnimationSprite("BossProgressBar", "Campaign");
        GameObject iconObj = null;
		if(null != icon)
		{      
			iconObj = (GameObject)Instantiate(icon);
			icon = null;

			iconObj.transform.position = obj.transform.position;
			iconObj.name = "BossProgressBar";
			iconObj.transform.parent = obj.transform;
			
			iconObj.transform.localPosition = new Vector3(-0.14f, -0.46f, 0f);
	        iconObj.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
	        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        
        SetLeftTime(iconObj,endTime);
    }
	
	override public bool isTransitingToChapterMap()
	{
		return m_isTransitingToChapterMap;
	}
    
    /// <summary>
    /// Second step of the replace flow, run once after UnlockBoss_Step1_Replace. It picks the slot
    /// for the incoming boss and plays the UnlockBoss animation there. A Special_Boss gets a newly
    /// reserved slot, remembered in scourceBossSlotId. Other bosses stay on the slot of the level
    /// they replace.
    /// </summary>
    public override void onPveResultMenuPopUp()
    {
    	if (m_createNewBossToReplaceOnMenuPopUp)
    	{
    		m_createNewBossToReplaceOnMenuPopUp = false;
    		
			int newBossSlotID = -1;
			int bossChapterID = m_levelIDOfNextBoss / 1000000;
			
			KBN.HidenBossInfo bossInfo = KBN.PveController.instance().GetHidenBossItemData(bossChapterID);
			if(null != bossInfo)
			{
				if(bossInfo.type == (int)KBN.HidenBossInfo.BOSS_TYHP.Special_Boss)
				{
					// setup the new special boss which will show in the special boss's area
					newBossSlotID = GetValidSlotIdForBoss(m_levelIDOfNextBoss);
					scourceBossSlotId = newBossSlotID;
				}
				else
					newBossSlotID = GetSlotIdFromBossId(m_levelIDOfNextBoss);
			}
			else
				newBossSlotID = GetSlotIdFromBossId(m_levelIDOfNextBoss);
			
			Transform parent = transform.Find(PREFIX_SLOT + newBossSlotID);
			if (null != parent)
				CreateAnimation("UnlockBoss", "Campaign/Animation", parent, new Vector3(0f, 1f, 1f), new Quaternion(0f, 0f, 0f, 0f));
    	}
    }
	
	/// <summary>
	/// Starts the replace flow. It records the current and next level ids and arms
	/// onPveResultMenuPopUp. It destroys the boss object on the current level's slot but keeps that
	/// slot's reservation for UnlockBoss_Step2.
	/// </summary>
	public override void UnlockBoss_Step1_Replace(int curLevelId, int nextLevelId)
	{	
		m_createNewBossToReplaceOnMenuPopUp = true;
		m_createBossFromScratch = false;
		
		m_levelIDOfNextBoss = curLevelId;
		m_nextLevelIDOfNextBoss = nextLevelId;
		
        int slotId = GetSlotIdFromBossId(curLevelId);
		
		// delete theold Boss first
        Transform boss = transform.Find("" + slotId);
        if (null != boss)
            Destroy(boss.gameObject);
	}
	
	/// <summary>
	/// Starts the new-boss flow from PveController.nextBossInfo. It reuses the level's reserved
	/// slot or reserves one, stores it in slotID for UnlockBoss_Step2, and plays the unlock
	/// animation there.
	/// </summary>
	public override void UnlockBoss_Step1_FromScratch()
	{	
		m_createBossFromScratch = true;
		
		KBN.HidenBossInfo pveBossItem = KBN.PveController.instance().nextBossInfo;
		int slotId = -1;
		if (IsBossExisted(pveBossItem.curLevelID))
			slotId = GetSlotIdFromBossId(pveBossItem.curLevelID);
		else
			slotId = GetValidSlotIdForBoss(pveBossItem.curLevelID);
		
		pveBossItem.slotID = slotId;
        Transform parent = transform.Find(PREFIX_SLOT + slotId);
        
		if (null != parent)
			CreateAnimation("UnlockBoss", "Campaign/Animation", parent, new Vector3(0f, 1f, 1f), new Quaternion(0f, 0f, 0f, 0f));
	}
	
	/// <summary>
	/// Finishes whichever boss flow Step1 began. From scratch, it places the pending boss and
	/// clears nextBossInfo, so CheckUnlockBoss won't repeat it. For a replacement, it places the
	/// boss on the reused slot with both HP values set to the next level's might, then rebinds that
	/// slot's reservation to the next level id.
	/// </summary>
	public override void UnlockBoss_Step2()
	{
		if (m_createBossFromScratch)
		{
			// show new boss after ok on menu
			KBN.HidenBossInfo pveBossItem = KBN.PveController.instance().nextBossInfo;
			if (null == pveBossItem) return;
			
			AddBoss(pveBossItem.slotID, pveBossItem.chapterID, pveBossItem.chapterIcon,
					pveBossItem.endTime, pveBossItem.curHP, pveBossItem.totalHP, pveBossItem.type);
			
			KBN.PveController.instance().nextBossInfo = null;
		}
		else
		{
			int slotId = -1;
			
			// if the old inf is is special boss ,re use its slotId
			int curBossChapterID = m_levelIDOfNextBoss / 1000000;
			KBN.HidenBossInfo bossInfo = KBN.PveController.instance().GetHidenBossItemData(curBossChapterID);
			if(null != bossInfo)
			{
				// This relies on onPveResultMenuPopUp having run for this replacement, because
				// that is where scourceBossSlotId is set.
				if(bossInfo.type == (int)KBN.HidenBossInfo.BOSS_TYHP.Special_Boss)
					slotId = scourceBossSlotId;
				else
					slotId = GetSlotIdFromBossId(m_levelIDOfNextBoss);
			}
			else
				slotId = GetSlotIdFromBossId(m_levelIDOfNextBoss);

			long totalMight = TroopMgr.instance().GetLevelMight(m_nextLevelIDOfNextBoss);
			
	        Dictionary <int, KBN.HidenBossInfo> dicBossInfo = KBN.PveController.instance().GetHidenBossList();
	        int nextBossChapterID = m_levelIDOfNextBoss / 1000000;
			// Nothing is placed if the server list no longer holds this chapter's boss.
			if (dicBossInfo.ContainsKey(nextBossChapterID))
			{
				KBN.HidenBossInfo itemData = dicBossInfo[nextBossChapterID];
				AddBoss(slotId, nextBossChapterID, itemData.chapterIcon, itemData.endTime, totalMight, totalMight, itemData.type);
				
				m_dicBossSlotToBossId[BOSSSLOT + slotId] = m_nextLevelIDOfNextBoss;
			}
		}
		
		TextureMgr.instance().unloadUnusedAssets();
	}
	
    /// <summary>
    /// Looks up the boss object by its slot name. HP at or below zero destroys it; otherwise its
    /// CampaignBoss script gets the new HP and progress. The slot reservation is left untouched
    /// either way.
    /// </summary>
    public override void SetBossCurHP(int bossLevelId, int bossChapterId, long curHP, long totalHP)
    {
        int slotId = GetSlotIdFromBossId(bossLevelId);
        Transform parent = transform.Find("" + slotId);
        if (null != parent)
			if(curHP <= 0)
			{
				if (null != parent)
                    Destroy(parent.gameObject);
			}
			else
			{
	            CampaignBoss bossScript = (CampaignBoss)parent.gameObject.GetComponent("CampaignBoss");
	            if (null != bossScript)
				{			
	            	bossScript.SetHiddenBossLeftHP(curHP);
					bossScript.SetCurProgress(bossLevelId, curHP, totalHP);
				}
			}
    }


    /// <summary>
    /// Expects LeftTimeObj/LeftTime with a TextMesh under obj, and formats endTime with
    /// timeFormatShortStrEx.
    /// </summary>
    public override void SetLeftTime(GameObject obj, long endTime)
    {
        GameObject leftTimeObj = obj.transform.Find("LeftTimeObj").gameObject;
        GameObject timTextObj = leftTimeObj.transform.Find("LeftTime").gameObject;
        TextMesh expedTime = (TextMesh)timTextObj.GetComponent(typeof(TextMesh));
		expedTime.text = KBN._Global.timeFormatShortStrEx(endTime,false);
    }

    public override void SetChapterStarNumber(GameObject obj, int myNumber, int totalNumber)
    {
		// Writes "mine/total", for example 7/15, into starNumberObj/starNumber. Objects without
		// that path are left alone.
		Transform starNumberObj = obj.transform.Find("starNumberObj/starNumber");
		if(null != starNumberObj)
		{
	        TextMesh text = (TextMesh)starNumberObj.gameObject.GetComponent(typeof(TextMesh));
	        text.text = myNumber + "/" + totalNumber;			
		}
    }

    /// <summary>
    /// Refreshes the star text on every cached, unlocked chapter of the current mode and makes each
    /// of them immovable. It then re-enables movement only on the last such chapter visited, if
    /// that chapter is not completed. Which chapter comes last follows the data table's dictionary
    /// order.
    /// </summary>
    public override void UpdateAllChapterStarNumber()
    {
        Dictionary<string, KBN.DataTable.IDataItem> itemDic = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetItemDictionary();
        Dictionary<int, KBN.PveChapterData> dicPveChapterData = KBN.PveController.instance().GetPveChapterDataList();

        GameObject nextChapterMapObj = null;
        Chapter nextChapterScript = null;
		int chapterID = -1;
		
        foreach(string id in itemDic.Keys)
        {
            KBN.DataTable.PveChapter chapterTable = itemDic[id] as KBN.DataTable.PveChapter;
			if(null != chapterTable && chapterTable.TYPE == KBN.PveController.instance().PveType && (0 != chapterTable.ENABLED))
			{
				
				int slotId = KBN._Global.INT32(id);
				int curStarNumber = dicPveChapterData.ContainsKey(slotId) ? dicPveChapterData[slotId].curStar : 0;
				// Totals here come from the level table, while InitChapters used the server's
				// totalStar.
				int totalStarNumber = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveLevel>().GetChapterTotalStars(chapterTable.ID);
				bool bUnlocked = KBN.PveController.instance().IsChapterUnlock(chapterTable.ID);

				GameObject child = m_chapterGOCache.ContainsKey(chapterTable.ID) ? m_chapterGOCache[chapterTable.ID] : null;
				if (null != child)
				{
					if (bUnlocked)
					{
		                SetChapterStarNumber(child, curStarNumber, totalStarNumber);
		                Transform transform = child.transform.FindChild("Chapter_" + chapterTable.ID);
		                if (transform)
		                {
		                    child = transform.gameObject;
		                    nextChapterMapObj = child;
		                    nextChapterScript = (Chapter)child.GetComponent("Chapter");
		                    nextChapterScript.setCanMove(false);
		                    chapterID = chapterTable.ID;
		                }
					}
				}
			}
        }

        if (nextChapterMapObj && chapterID != -1 && !KBN.PveController.instance().IsChapterCompleted(chapterID))
        {
            nextChapterScript = (Chapter)nextChapterMapObj.GetComponent("Chapter");
            nextChapterScript.setCanMove(true);
        }
    }

    /// <summary>
    /// Renames the object after Destroy because Unity destroys it at the end of the frame. Until
    /// then, a Find for Chapter_&lt;slot&gt; would still return it.
    /// </summary>
    private void DestroyOldSlot(int slotId)
    {
        Transform oldSlot = transform.Find("Chapter_" + slotId);
        if (null == oldSlot) return;

        GameObject obj = oldSlot.gameObject;
        Destroy(obj);
        obj.name = "Destroyed";
        obj.transform.name = "Destroyed";
    }

    /// <summary>
    /// True only for slots 101–110; the alliance slot 401 is not a boss slot here.
    /// </summary>
    public override bool IsBoss(int slotId)
    {
		return slotId >= MIN_BOSS_SLOT && slotId <= MAX_BOSS_SLOT;
    }
	
	/// <summary>
	/// Reserves a boss slot for levelId and returns it, or returns 0 when ten are reserved or none
	/// is free. The search starts at a random slot, scans up to 110, then scans down from just
	/// below the start. With a start of 105 and slots 105–110 taken, 104 is tried next.
	/// </summary>
	private int GetValidSlotIdForBoss(int levelId)
	{
		int currentBossCount = m_dicBossSlotToBossId.Count;
		if (currentBossCount >= 10)
			return 0;
		
		int preSlotId = KBN._Global.GetRandNumber(MIN_BOSS_SLOT, MAX_BOSS_SLOT);
		
		// postion at preSlotId, check after, before
		int slotId = 0;
		for(slotId = preSlotId; slotId <= MAX_BOSS_SLOT; slotId++)
		{
			if (!m_dicBossSlotToBossId.ContainsKey(BOSSSLOT + slotId))
			{
				m_dicBossSlotToBossId.Add(BOSSSLOT + slotId , levelId);
				return slotId;
			}
		}
	
		// postion at preSlotId, check after, before
		for(slotId = preSlotId - 1; slotId >= MIN_BOSS_SLOT; slotId--)
		{
			if (!m_dicBossSlotToBossId.ContainsKey(BOSSSLOT + slotId))
			{
				m_dicBossSlotToBossId.Add(BOSSSLOT + slotId , levelId);
				return slotId;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// -1 means the slot has no reservation; OnHitSlot passes that value straight to BossMenu.
	/// </summary>
	public override int GetBossIdFromSlotId(int slotId)
	{
		return m_dicBossSlotToBossId.ContainsKey(BOSSSLOT + slotId) ?
			m_dicBossSlotToBossId[BOSSSLOT + slotId] : -1;
	}
	
	/// <summary>
	/// Linear scan of the ten slots that returns the lowest slot reserved for this level, or 0 if
	/// there is none.
	/// </summary>
	public override int GetSlotIdFromBossId(int levelId)
	{
		for(int slotId = MIN_BOSS_SLOT; slotId <= MAX_BOSS_SLOT; slotId++)
		{
			if (m_dicBossSlotToBossId.ContainsKey(BOSSSLOT + slotId) &&
				m_dicBossSlotToBossId[BOSSSLOT + slotId] == levelId)
			{
				return slotId;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Checks reservations, not placed objects.
	/// </summary>
	public override bool IsBossExisted(int levelId)
	{
		return m_dicBossSlotToBossId.ContainsValue(levelId);
	}
	
	public override void DeleteBossSlot(int slotId)
	{
		m_dicBossSlotToBossId.Remove(BOSSSLOT + slotId);
	}
	
	/// <summary>
	/// Drops reservations held by other levels of the same chapter, where chapter means level id /
	/// 1000000. For example, keeping 13000003 removes 13000002 but not 14000002. The keys are
	/// copied first because removing entries while enumerating a Dictionary throws.
	/// </summary>
	public override void DeleteOldBossWithSameChapterId(int bossLevelId)
	{
		foreach(string key in new List<string>(m_dicBossSlotToBossId.Keys))
		{
			if (((m_dicBossSlotToBossId[key] / 1000000) == (bossLevelId / 1000000)) &&
				(m_dicBossSlotToBossId[key] != bossLevelId))
			{
				m_dicBossSlotToBossId.Remove(key);
			}
		}
	}
	
	public override void ClearBossData()
	{
		m_dicBossSlotToBossId.Clear();
	}

	#region Unlock
    /// <summary>
    /// Removes the LockedChapter icon from the chapter's slot and plays the unlock animation there;
    /// the animation plays only if a locked icon was found. The chapter id is kept for
    /// UnlockChapter_Step2.
    /// </summary>
    public override void UnlockChapter_Step1(int chapterId)
    {
		m_UnlockChapterId = chapterId;
        int slotId = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetChapterSlotId(chapterId);

		Transform oldSlot = transform.Find("" + slotId);
		if (null != oldSlot)
		{
			Transform oldChapter = oldSlot.Find("LockedChapter");
	        if (null != oldChapter)
	        {
	            Destroy(oldChapter.gameObject);
				CreateUnlockChapterAnimation(slotId);
	        }
		}
    }
	
    /// <summary>
    /// Places the unlocked Chapter_&lt;id&gt; icon and a star counter under the existing slot
    /// object and re-caches that object under the chapter id. It then refreshes all star counts and
    /// hides the new chapter's attack warning. Nothing happens if the slot object or the sprite is
    /// missing.
    /// </summary>
    public override void UnlockChapter_Step2()
    {
        int slotId = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetChapterSlotId(m_UnlockChapterId);
		
		Transform oldSlot = transform.Find("" + slotId);
		if (null != oldSlot)
		{
            GameObject icon = TextureMgr.instance().loadAnimationSprite("chapter_"+m_UnlockChapterId, "Campaign");
			if(null != icon)
			{
				GameObject iconObj = (GameObject)Instantiate(icon);
				icon = null;
				
				iconObj.transform.position = oldSlot.position;
				iconObj.name = "Chapter_"+m_UnlockChapterId;
				iconObj.transform.parent = oldSlot;
				
				iconObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		        iconObj.transform.localRotation = new Quaternion(0.7071068f, 0f, 0, 0.7071067f);
		        iconObj.transform.localScale = new Vector3(1f, 1f, 1f);
				
				AddStarNumberObj(oldSlot.gameObject);
		        iconObj.AddComponent(typeof(BoxCollider));
				
				m_chapterGOCache[m_UnlockChapterId] = oldSlot.gameObject;
				UpdateAllChapterStarNumber();		
				TextureMgr.instance().unloadUnusedAssets();
				
				setAttackWarningEnabled(m_UnlockChapterId, oldSlot.gameObject, false);
			}
		}
    }
	#endregion Unlock
	
	/// <summary>
	/// Download callback. Begin resets the counters and subscribes this method again. Progress
	/// turns the 0–1 value into a percentage target. Finish snaps to 100 and enters the chapter,
	/// closing the dialog.
	/// </summary>
	private void onDownloadChapterAssetBundle(string assetBundleName, KBN.AssetBundleOTADownloader.DownloadState downloadState, float progress)
	{
		KBN.AssetBundleOTADownloader ota = GameMain.instance().getOTADownloader();
		switch(downloadState)
		{
		case KBN.AssetBundleOTADownloader.DownloadState.Begin:
			m_destProgress = 0;
			m_curProgress = 0;
			ota.subscribeDownloadProgress(assetBundleName, new KBN.AssetBundleOTADownloader.OnDownloadProgressDelegate(onDownloadChapterAssetBundle), true);
			break;
		case KBN.AssetBundleOTADownloader.DownloadState.Progress:
			// For example, progress 0.37 becomes a target of 37, and Update closes the gap.
			m_destProgress = (int)(progress*100);
			break;
		case KBN.AssetBundleOTADownloader.DownloadState.Finish:
			m_destProgress = 100;
			m_curProgress = 100;
			startupChapter(true);
			break;
		}
	}
	
	/// <summary>
	/// A bundle that is missing or expired starts a subscribed download behind the dialog. A ready
	/// bundle enters the chapter at once. Other states do nothing.
	/// </summary>
	private void onQueryChapterAssetBundle(string assetBundleName, KBN.AssetBundleOTADownloader.AssetBundleState assetBundleState)
	{
		KBN.AssetBundleOTADownloader ota = GameMain.instance().getOTADownloader();
		switch(assetBundleState)
		{
		case KBN.AssetBundleOTADownloader.AssetBundleState.ERROR:
		case KBN.AssetBundleOTADownloader.AssetBundleState.INIT:
			break;
		case KBN.AssetBundleOTADownloader.AssetBundleState.NOT_READY:
		case KBN.AssetBundleOTADownloader.AssetBundleState.EXPIRED:
			m_destProgress = 0;
			m_curProgress = 0;
			ota.subscribeDownloadProgress(assetBundleName, new KBN.AssetBundleOTADownloader.OnDownloadProgressDelegate(onDownloadChapterAssetBundle), true);
			openChapterDownloadDialog();
			break;
		case KBN.AssetBundleOTADownloader.AssetBundleState.READY:
			startupChapter(true);
			break;
		case KBN.AssetBundleOTADownloader.AssetBundleState.INVALID:
			break;
		}
	}
	
	private void openChapterDownloadDialog()
	{
		MenuMgr.getInstance().PushMenu("AssetBundleDownloadDialog", m_curProgressObj, "trans_zoomComp");
	}
	
	/// <summary>
	/// popMenu is true only on the download path, where the download dialog is open.
	/// </summary>
	private void startupChapter(bool popMenu)
	{
		if(popMenu)
			MenuMgr.getInstance().PopMenu("AssetBundleDownloadDialog");
		
		// Stores the chosen chapter and plays the IntoChapterMap animation at m_curSlotId, which
		// also forbids touches.
		if (!m_isTransitingToChapterMap)
		{
    		m_isTransitingToChapterMap = true;
						
			// 存储当前地图信息
			GameMain.instance().SetCurChapterId(m_curChapterId);
			
			// 进入章节地图动画
			CreateIntoChapterMapAnimation(m_curSlotId);
			SoundMgr.instance().PlayEffect("kbn_pve_chapter", "Audio/Pve/");
		}
	}
	
    /// <summary>
    /// An unlocked chapter is entered, after an asset-bundle check when OTA download is on. A
    /// locked chapter shows a locked tip and forbids touch input.
    /// </summary>
    private void handleChapterStartup(int chapterId, int slotId)
    {
        if (KBN.PveController.instance().IsChapterUnlock(chapterId))
        {
			m_curChapterId = chapterId;
			m_curSlotId = slotId;
	        if(USE_OTA_DOWNLOAD_TO_CREATE_CHAPTER)
	        {
	        	m_curProgress = 0;
	        	m_destProgress = 0;
	        	KBN.AssetBundleOTADownloader ota = GameMain.instance().getOTADownloader();
	        	string[] chapterAssetBundleName = new string[]
	        	{ 	
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_100,
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_101,
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_102,
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_103,
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_104,
	        		KBN.AssetBundleManager_Deprecate.ASSET_BUNDLE_CHAPTERMAP_105
	        	};
				// The bundle name is picked by slotId - 1, so slot 1 uses the first of the six
				// names.
				ota.queryAssetBundleState(chapterAssetBundleName[slotId-1], new KBN.AssetBundleOTADownloader.OnQueryProgressDelegate(this.onQueryChapterAssetBundle));
	        }
	        else
	        {
	        	startupChapter(false);
	        }
        }
        else
        {
        	
            GameObject lockedTip = TextureMgr.instance().loadAnimationSprite("black_dizi","Campaign/Animation");
            
			if(null != lockedTip)
			{
	            
				GameObject tip = (GameObject)Instantiate(lockedTip);
	
	            tip.name = "Tips";
	            tip.transform.parent = transform;
	            // The position is given on a 640x960 layout and scaled to the screen. On a
	            // 1280x1920 screen, (315, 500) becomes (630, 1000). The local Y is then fixed at
	            // 50.
	            Vector3 oldPos = new Vector3(315, 500, 98);
	            tip.transform.position = this.curCamera.ScreenToWorldPoint(relocatePositionFromOriginalResolution(oldPos));
	            tip.transform.localPosition = this.curCamera.ScreenToWorldPoint(relocatePositionFromOriginalResolution(oldPos));
	            tip.transform.localScale = new Vector3(1f, 1f, 1f);
	            tip.transform.localPosition = new Vector3(tip.transform.localPosition.x, 50,tip.transform.localPosition.z);

	            TextMesh tipLocked = (TextMesh)tip.transform.Find("text").gameObject.GetComponent(typeof(TextMesh));
	            tipLocked.text = KBN.Datas.getArString("Campaign.ChapterLocked_Text");
			}
            KBN.GameMain.singleton.ForceTouchForbidden = true;
        }
    }

    /// <summary>
    /// Boss slots open BossMenu for the reserved level, and fixed slots open their own menus. Any
    /// other slot is treated as a chapter and resolved through the chapter table.
    /// </summary>
    public override void OnHitSlot(int slotId)
    {
        if (IsBoss(slotId))
        {
            HashObject param = new HashObject(new Hashtable { { "levelID", GetBossIdFromSlotId(slotId) }
                ,{ "isHIdeBossInfo", 0 }});
            MenuMgr.getInstance().PushMenu("BossMenu", param, "transition_BlowUp");
        }
        else
        {
			if(slotId == ALLIANCE_BOSS_SLOT)
			{
				// Players without an alliance are sent to the alliance screen; members request the
				// alliance-boss info.
				if(Alliance.getInstance().MyAllianceId() <= 0) 
					MenuMgr.getInstance().MainChrom.openAlliance(new Hashtable{{"from_alliance_boss",1}});
				else
					KBN.AllianceBossController.instance().ReqAllianceBossInfo();
			}
			else if (slotId == RANK_SLOT)
			{
                MenuMgr.getInstance().PushMenu("PveLeaderboardMenu", Constant.PveLeaderboardMenuType.Menu_Type.Star, "trans_zoomComp");
			}
            else if (slotId == MAIL_SLOT)
            {
                Hashtable param = new Hashtable();
                param.Add("PveOpenReport", "true");
                MenuMgr.getInstance().PushMenu("EmailMenu", param);
            }
			else if (slotId == TOTALSTAR_SLOT)
			{
				// Opening the hidden-boss menu resets the new-boss count and sets the badge to 0.
				KBN.PveController.instance().SetNewHidenBossCount();
				m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_BOSSES, 0, 0);
            	MenuMgr.getInstance().PushMenu("HidenBossMenu", null, "trans_zoomComp");
			}
            else if (slotId == ENERGYBOTTLE_SLOT)
            {
                MenuMgr.getInstance().PushMenu("RefillStaminaMenu", null, "trans_zoomComp");
            }
			else if (slotId == MARCHSPEEDUP_SLOT)
			{
				MarchVO vo = March.instance().getPveQueItem();
				MenuMgr.getInstance().PushMenu("SpeedUpMenu", vo, "trans_zoomComp");
			}
            else if (slotId == PVEBUFF_SLOT)
            {
                // Builds the luck-buff description, reading its end time from the seed's bonus
                // data.
                Hashtable param = new Hashtable{
                    {"type", 3},
                    {"id", 3500},
                    {"icon", "buff_icon_luck_PVE"},
                    {"des1", KBN.Datas.getArString("BuffDescription.PVElucky")},
                    {"des2", KBN.Datas.getArString("BuffDescription.PVElucky")},
                    {"endTime", KBN._Global.INT64(GameMain.instance().getSeed()["bonus"]["bC3500"]["bT3501"])}
                };
					
				MenuMgr.getInstance().PushMenu("SimpleBuffInfo", param, "trans_zoomComp");
            }
            else
            {
                //1-12 is normal chapter, 61-72是精英
                int chapterId = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveChapter>().GetChapterIdFromSlotId(slotId);
                handleChapterStartup(chapterId, slotId);
            }
        }
    }

    // ==================================================================================
    // scene functions
    // ==================================================================================
    public override void toFront()
    {
        // Runs each time the map comes forward. It removes the loading animation, re-syncs bosses
        // and any pending boss unlock, and clears attack warnings and the transition flag. It then
        // restores the march animation and puts the camera on the side it last snapped to.
        base.toFront();
		GameMain.instance().DestroyAnimation("LoadingCampaign", null);
		
        KBN.GameMain.singleton.NotDrawMenu = false;

        InitAllBoss();
		CheckUnlockBoss();
        disableAllAttackWarnings();
		
		m_isTransitingToChapterMap = false;
        
        //show march animation
        KBN.PveMarchData pveMarchData = KBN.PveController.instance().GetPveMarchInfo();
        int bossLevelId = pveMarchData.levelID;
        long marchEndTime = pveMarchData.marchEndTime;
		// The march level id divided by 100000000 is compared with 1. When it equals 1, or the
		// march has already ended, no march animation is created.
		int chapterId = pveMarchData.levelID / 100000000;
        if (1 != chapterId)
        {
        	if (marchEndTime > KBN.GameMain.unixtime())
				CreateMarchAnimation(bossLevelId, marchEndTime - KBN.GameMain.unixtime());
        }
		
		// With the boss feature closed, all objects on slots 101–110 are removed, while slot
		// reservations are left as they are.
		if (!GameMain.instance().IsPveBossOpened())
		{
			DestroyAllBoss();
		}
		
        TextureMgr.instance().unloadUnusedAssets();
		onUpdateCameraPosEnd();
		// A true flag, set by moveLeft, puts the camera at cameraNewPos; otherwise the camera
		// stays where it is.
		if (KBN.PveController.instance().GetPveTotalIsNew())
		{
	        this.curCamera.transform.localPosition = new Vector3(cameraNewPos, this.curCamera.transform.localPosition.y, this.curCamera.transform.localPosition.z);
		}
    }

    public override void toBack()
    {
        base.toBack();
        // Stops mode-change rebuilds while the map is in the background; Init registers the
        // handler again.
        KBN.Game.Event.UnregisterHandler(KBN.EventId.CampaignModeChanged, new EventHandler<GameFramework.GameEventArgs>(OnCampaignModeChanged));
    }

    public override void CheckUnlockChapter()
    {
        // Consumes PveController.nextChapterID, resetting it to 0 so the unlock and its sound
        // happen once.
        if (KBN.PveController.instance().nextChapterID != 0)
        {
            UnlockChapter_Step1(KBN.PveController.instance().nextChapterID);
            KBN.PveController.instance().nextChapterID = 0;
            SoundMgr.instance().PlayEffect("kbn_pve_unlock", "Audio/Pve/");
        }
    }

    public override void CheckUnlockBoss()
    {
        // A pending nextBossInfo starts the from-scratch unlock; UnlockBoss_Step2 clears it
        // afterwards.
        KBN.HidenBossInfo pveBossItem = KBN.PveController.instance().nextBossInfo;
        if (null != pveBossItem)
        {
        	UnlockBoss_Step1_FromScratch();
		}
    }

    public override GameObject FindSlotObj(int slotId)
    {
        Transform obj = transform.Find("" + slotId);
        if (null == obj) return null;
        return obj.gameObject;
    }

    public override void CreateEnergyRecoverAnimation()
    {
        // The animation is parented to the stamina widget found by the name "202".
        GameObject energyObj = GameObject.Find("" + ENERGYBOTTLE_SLOT);
        if (null != energyObj)
            CreateAnimation("EnergyRecover", "Campaign/Animation", energyObj.transform,
                       new Vector3(0f, 0, -2f), Quaternion.AngleAxis(180, Vector3.right));
    }


    public override void CreateIntoChapterMapAnimation(int slotId)
    {
        Transform parent = transform.Find("" + slotId);
        // Touches are forbidden only when the slot object exists and the animation is created.
        if (null != parent)
        {
            KBN.GameMain.singleton.ForceTouchForbidden = true;
            CreateAnimation("IntoChapterMap", "Campaign/Animation", parent, new Vector3(0f, 1f, 0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
        }
    }
    public override void CreateUnlockChapterAnimation(int slotId)
    {
        Transform parent = transform.Find("" + slotId);
        if (null != parent)
            CreateAnimation("UnlockChapter", "Campaign/Animation", parent,
                        new Vector3(0f, 1f, 0f), Quaternion.AngleAxis(90, Vector3.right));
    }
	
	public override void CreateScreenWhiteAnimation()
	{
		KBN.MenuMgr.instance.netBlock = true;
		CreateAnimation("FogDisappear_2 guanbi", "Campaign/Animation", curCamera.transform.position, 5);
	}

    public override void CreateMarchAnimation(long bossLevelId, long leftTime)
    {
		// The march animation goes above the target's slot: the alliance slot for alliance-boss
		// marches, otherwise the boss's reserved slot. If no object carries that slot name,
		// nothing is created.
		int slotId = 0;
		if (KBN.PveController.instance().IsAllianceBossMarch())
			slotId = ALLIANCE_BOSS_SLOT;
		else
        	slotId = GetSlotIdFromBossId((int)bossLevelId);

        Transform parent = transform.Find("" + slotId);
        if (null == parent) return;

		GameObject child = CreateAnimation(
			"MarchAnimation", "Campaign/Animation", parent,
		    new Vector3(0f, 2f, 0f), Quaternion.AngleAxis(90, Vector3.right));

		// add slotId to newObj.name to speed up
        if (null != child)
        {
            child.name = "" + MARCHSPEEDUP_SLOT;
            PveMarchAnimation marchAnimation = (PveMarchAnimation)child.GetComponent("PveMarchAnimation");
            // The animation gets an absolute end time, while the label shows the remaining seconds
            // formatted by timeFormatStrPlus.
            marchAnimation.SetEndTime(KBN.GameMain.unixtime() + leftTime);

            GameObject timTextObj = child.transform.Find("marchTime").gameObject;
            TextMesh expedTime = (TextMesh)timTextObj.GetComponent(typeof(TextMesh));
            expedTime.text = KBN._Global.timeFormatStrPlus(leftTime);
        }
    }

    /// <summary>
    /// Finds the animation by its "210" name under the same slot CreateMarchAnimation used, and
    /// moves its end time to now plus leftTime. The label text is not changed here.
    /// </summary>
    public override void SetMarchAnimationTime(long bossLevelId, long leftTime)
    {
		int slotId = 0;
		if (KBN.PveController.instance().IsAllianceBossMarch())
			slotId = ALLIANCE_BOSS_SLOT;
		else
        	slotId = GetSlotIdFromBossId((int)bossLevelId);
        Transform parent = transform.Find("" + slotId);
        if (null == parent) return;
        Transform child = parent.Find("" + MARCHSPEEDUP_SLOT);
        if (null == child) return;
        GameObject animationObj = child.gameObject;
        if (null != animationObj)
        {
            PveMarchAnimation marchAnimation = (PveMarchAnimation)animationObj.GetComponent("PveMarchAnimation");
            marchAnimation.SetEndTime(leftTime + KBN.GameMain.unixtime());
        }
    }

    /// <summary>
    /// Destroys placed boss objects only. The slot reservations stay until ClearBossData or
    /// DeleteBossSlot.
    /// </summary>
    public override void DestroyAllBoss()
    {
        for (int slotId = MIN_BOSS_SLOT; slotId <= MAX_BOSS_SLOT; slotId++)
        {
            Transform boss = transform.Find("" + slotId);
            if (null != boss)
                Destroy(boss.gameObject);
        }
    }

    private Vector3 relocatePositionFromOriginalResolution(Vector3 oldPos)
    {
        // Scales a point given for a 640x960 screen to the current resolution, leaving z as it is.
        return new Vector3(oldPos.x * Screen.width / 640, oldPos.y * Screen.height / 960 , oldPos.z);
    }

    public override void OnEnterScene()
    {
        int newBosses = KBN.PveController.instance().GetNewHidenBossCount();
        // A negative count is shown as 0 on the new-boss badge.
        if (newBosses < 0) newBosses = 0;
        m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_BOSSES, newBosses, 0);
    }
    
    // ===================================================================
    // map camera control unit
	public float cameraBeginPosX;
	/// <summary>
	/// Snap targets recomputed in each onMoveEnd: the map centre plus or minus half the visible
	/// width.
	/// </summary>
	public float leftCriticalPos;
	public float rightCriticalPos;
	/// <summary>
	/// When false, releasing a drag never snaps the camera.
	/// </summary>
	public bool isMoveCameraOpen;
	public Transform mapTransform;
	public GameObject energyBottleObj;
	/// <summary>
	/// Camera x used by toFront when the saved side is the one set by moveLeft.
	/// </summary>
	public float cameraNewPos = 7.88f;
    protected override void move(Vector3 touchTrans) 
    {
		// Drags are ignored while a snap is still under way.
		if(isNeedMove) return;
		base.move(touchTrans);
    }
	
	protected override void onMoveBegin(Touch touch) 
	{ 
		if(isNeedMove) return;
		cameraBeginPosX = curCamera.transform.localPosition.x;
	}
	
	protected override void onMoveEnd(Touch touch) 
	{
		if(false == isMoveCameraOpen) return;
		if(isNeedMove) return;
		
		// The visible width is orthographicSize * 2 * aspect. With size 5 and aspect 0.6 it is 6,
		// so half is 3 and the centre band is ±1 around the map centre. Ending at +2 snaps to +3
		// through moveLeft. Ending at +0.5 after a short drag snaps to −3 through moveRight. After
		// a drag of at least half the width, +0.5 snaps to +3 instead.
		float mapWidth = curCamera.orthographicSize * 2 * curCamera.aspect;
		float halfMapWidth = mapWidth / 2f;
		
		float cameraCurrentPosX = curCamera.transform.localPosition.x;
		bool isMove = false;
		if(Mathf.Abs(cameraCurrentPosX - cameraBeginPosX) >= halfMapWidth) isMove = true; 
		
		// difference is one sixth of the visible width, half minus a third.
		float difference = halfMapWidth - mapWidth / 3f;
		
		float mapCenterPosX = mapTransform.transform.localPosition.x;
		
		// 左右临界点
		leftCriticalPos = mapCenterPosX + halfMapWidth;
		rightCriticalPos = mapCenterPosX - halfMapWidth;
		
		// 中间区域的左右限制
		float centerLeftRange = mapCenterPosX + difference;
		float centerRightRange = mapCenterPosX - difference;
		
		if((cameraCurrentPosX >= centerLeftRange && cameraCurrentPosX < leftCriticalPos) ||
			(!isMove && cameraCurrentPosX > centerRightRange && cameraCurrentPosX <= mapCenterPosX))
		{
			moveLeft();
		}
		if((cameraCurrentPosX <= centerRightRange && cameraCurrentPosX > rightCriticalPos) ||
			(!isMove && cameraCurrentPosX > mapCenterPosX && cameraCurrentPosX < centerLeftRange))
		{
			moveRight();
		}
		
		if(true == isMove && cameraCurrentPosX > centerRightRange && cameraCurrentPosX <= mapCenterPosX) 
		{ 
			moveRight(); 
		}
		if(true == isMove && cameraCurrentPosX > mapCenterPosX && cameraCurrentPosX < centerLeftRange) 
		{ 
			moveLeft(); 
		}		
	}
	
	protected override void onUpdateCameraPosEnd()
	{
		// Shows NewEnergyBottle or EnergyBottle depending on which side the camera last snapped
		// to, then refreshes the stamina widget.
		bool isNew = KBN.PveController.instance().GetPveTotalIsNew();
		GameObject energyBottle = this.energyBottleObj.transform.FindChild("EnergyBottle").gameObject;
		GameObject newEnergyBottle = this.energyBottleObj.transform.FindChild("NewEnergyBottle").gameObject;
		
		energyBottle.SetActive(!isNew);
		newEnergyBottle.SetActive(isNew);
		
        if (null != m_widgets)
        {
			KBN.PveTotalData pveTotalData = KBN.PveController.instance().GetPveTotalInfo();
	        int energy = KBN.PveController.instance().GetSimina();
	        m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STAMINA_POTION, energy, pveTotalData.maxEnergy);
		}
	}
	
	// 左回位，回到左临界点
	private void moveLeft()
	{ 
		// Records the side in PveController so toFront and onUpdateCameraPosEnd can restore it.
		// Zero speed, the target and isNeedMove are set on these inherited fields to start the
		// snap.
		KBN.PveController.instance().SetPveTotalIsNew(true);
		speed = 0;
		targetValue = leftCriticalPos;
		isNeedMove = true;
	}
	// 右回位，回到右临界点
	private void moveRight()
	{ 
		// Same as moveLeft, but it targets the right critical point and stores false.
		KBN.PveController.instance().SetPveTotalIsNew(false);
		speed = 0;
		targetValue = rightCriticalPos;
		isNeedMove = true;
	}
}
