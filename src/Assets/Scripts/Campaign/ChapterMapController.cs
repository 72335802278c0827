/*
 * Builds and runs one chapter's campaign map. Init instantiates the chapter map prefab, fills its
 * numbered level slots from the level table and attaches the on-map widgets, while toFront lays
 * fog over maps that are not yet open and starts a camera and widget zoom-in. Level ids carry
 * their map and chapter in their digits (mapId = levelId / 1000, chapterId = levelId / 1000000),
 * and map and widget objects are named by their ids so later calls find them again by name. Taps
 * arrive in hitSlot, which turns the touched object's hierarchy into a slot id and sends it
 * through OnHitSlot to menus, fog clearing or the level. Update runs a camera pan that slides to a
 * map and blocks touch until it settles, the zoom-in, and a once-a-second stamina refresh; unlocks
 * and star changes run through UnlockLevel_Step1/2/3 and CheckLevelStarChanged, which rebuild the
 * fog state in m_mapLockedOrFogRemovable.
 */
using UnityEngine;
using System.Collections;
using KBN;
using GameFramework;
using System.Collections.Generic;
using Boo.Lang;

/// <summary>
///  控制章节slot
/// </summary>
public class ChapterMapController : SlotBuildController {

    //moving camera
    private Rect cameraMoveRange;	//移动范围

    /// <summary>
    /// Reference positions given for a 640x960 layout; TransScreenPointFrom640_960 scales points in
    /// that space to the real screen size.
    /// </summary>
    public Vector3 RankScreenPoint = new Vector3(40.6f, 595.3f, 98); //rank在640*960下的位置
    public Vector3 ChapterStarScreenPoint = new Vector3(40.6f, 566.5f, 98); //章节星星值在640*960下的位置

    static private int MINLEVELSLOT = 1;    //最小的levelslotId
    static private int MAXLEVELSLOT = 20;  //最大的levelslotId
    /// <summary>
    /// Slot ids at or above this value are map ids such as 100101, so hitSlot and OnHitSlot treat
    /// them as fog taps rather than as levels or widgets.
    /// </summary>
    static private int MIN_MAPSLOT = 100100;   //最小的迷雾slotId
    /// <summary>
    /// Widget slot ids; each widget object is created with its id as a string name ("200", "201"
    /// and so on), which is how Init removes old widgets, the zoom-in finds the rank and star
    /// widgets and ShowEneryBottle finds the bottle.
    /// </summary>
    static private int RANK_SLOT = 200;		//rank的slotId
    static private int MAIL_SLOT = 205;		//邮件的slotId
    static private int ENERGYBOTTLE_SLOT = 206;		//小气泡的slotId
    static private int CHAPTERSTARS_SLOT = 201;	//章节星星的slotId
    static private int PVEBUFF_SLOT = 203;     //pve buff的slotId
    static private int MARCHSPEEDUP_SLOT = 210;     //加速出征的slotId
    /// <summary>
    /// Names in the map prefab hierarchy: layer5 holds LEVELSLOT_n children, each with a child
    /// first named "Level" and renamed to n by AddLevel, which then holds Level_&lt;levelId&gt;
    /// with a Flag or Lock child.
    /// </summary>
    static private string PREFIX_SLOT = "LEVELSLOT_";
    static private string LEVELLAYER = "layer5";	//add level的层次
    static private string PREFIX_LEVEL_OBJ = "Level_";
    static private string FLAG = "Flag";
    static private string LOCK = "Lock";
    static private string LEVELNAME = "LevelName";
    /// <summary>
    /// PlayerPrefs key prefix; a key UNLOCKEDMAP_&lt;mapId&gt; exists once the player has cleared
    /// that map's fog.
    /// </summary>
    static private string UNLOCKEDMAP = "UNLOCKEDMAP_"; //prefs中unlock过的map
    static private string ANIMATION = "Animation";
    /// <summary>
    /// Camera x of a map whose id ends in 0; each step of the id's last digit moves 6.4 units
    /// right, so startCameraToMapTracking aims at 3.2 + (mapId % 10) * 6.4.
    /// </summary>
    static private float CAMERA_START_POSITION_X = 3.2f;
    static private float VIEW_SPACE_DISTANCE_PER_SCREEN = 6.4f;
    /// <summary>
    /// Map instance for the current chapter; toBack destroys it and Init replaces it with a fresh
    /// instance.
    /// </summary>
    private GameObject mapObj;				//地图的Obj
    /// <summary>
    /// Set by Init from the map's layer5 child; AddLevel looks up the LEVELSLOT_n slots under it.
    /// </summary>
    private GameObject levelLayerObj;           //关卡层 	

    

    /// <summary>
    /// Created in initWidgets; Update skips all widget work while this is still null.
    /// </summary>
    private CampaignWidgets m_widgets = null; //所有空间

    /// <summary>
    /// Compared with levelId / 1000000 and with mapId / 1000 to pick this chapter's levels and
    /// maps.
    /// </summary>
    private int m_curChapterId = 0; //当前显示的章节

    private int m_lastChapterId = 0;  //上次的绘制的chapter


    //对应的关卡
    private Dictionary<int, int> m_SlotId2LevelId = new Dictionary<int, int>();
    
    /// <summary>
    /// Time of the last stamina refresh; Init sets it to 0 so the first Update after one second of
    /// game time refreshes at once.
    /// </summary>
    float m_lastUpdateTime;

    //camera zoom in
    [SerializeField]private float CAMERA_ZOOM_IN_SMOOTH_TIME = 1.8f;
    /// <summary>
    /// Ref velocity for SmoothDamp; SmoothDamp rewrites it on every call, so it carries state from
    /// frame to frame and the inspector only sets its starting value.
    /// </summary>
    [SerializeField]private float CAMERA_ZOOM_IN_VELOCITY = 0.01f;
    /// <summary>
    /// The camera zoom eases orthographic size from 4.4 toward 4.2; the widget scale runs from 0.5
    /// toward 1.0, and the zoom ends once the scale comes within 0.05 of 0.8.
    /// </summary>
    private float CAMERA_ZOOM_IN_DEFAULT_SIZE = 4.4f;
    private float CAMERA_ZOOM_IN_DEST_SIZE = 4.2f;
    private float WIDGETS_ZOOM_IN_DEFAULT_SIZE = 0.5f;
    private float WIDGETS_ZOOM_IN_DEST_SIZE = 0.8f;
    private float m_camZoomInSize = 4.4f;
    private bool m_isCamZoomingIn;
    private float m_widgetsZoomInSize = 0.5f;
    private Transform m_widgetTrans1;
    private Transform m_widgetTrans2;

    /// <summary>
    /// Set to Time.time in toFront; widget progress is t = (Time.time - start) / 1.5, which
    /// SmoothStep clamps to 0..1.
    /// </summary>
    private float m_widgetsZoomInStartTime;
    private float m_widgetsZoomInDuration = 1.5f;

    //camera tracks map to map
    [SerializeField]private float CAMERA_TO_MAP_TRACKING_SMOOTH_TIME = 1.8f;
    /// <summary>
    /// Velocity ref for the pan's SmoothDamp, kept across frames while a pan runs.
    /// </summary>
    [SerializeField]private float CAMERA_TO_MAP_TRACKING_VELOCITY = 1.0f;
    /// <summary>
    /// The pan counts as arrived within this many world units of the target x; touch stays blocked
    /// until then.
    /// </summary>
    private float CAMERA_TO_MAP_TRACKING_DISTANCE_TOLERANCE = 0.02f;
    private bool DEBUG_TEST_CAMERA_TO_MAP_TRACKING = false;
    /// <summary>
    /// m_camCurX is the pan's current x, written to the camera each frame; m_camDestX is the target
    /// from the map id.
    /// </summary>
    private bool m_camToMapTracking;
    private float m_camCurX;
    private float m_camDestX;

    
    /// <summary>
    /// Chooses between two camera policies. When true, the camera pans to a map as its fog becomes
    /// removable; when false, as set here, it pans using the last active levels and the lowest
    /// removable fog.
    /// </summary>
    private bool MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK = false;
    /// <summary>
    /// Fog state keyed by mapId: false means the map still needs stars, true means it has enough
    /// and its fog can be tapped away; maps with no fog have no entry. Entries go in with
    /// Dictionary.Add, which throws on a duplicate key, so the dictionary must be cleared before
    /// each rebuild, as toFront and UpdateAllMapFogInfo do.
    /// </summary>
    private Dictionary<int, bool> m_mapLockedOrFogRemovable = new Dictionary<int,bool>();
    /// <summary>
    /// Init sets both to -1, then InstantiateLevel moves them to the last and second-to-last
    /// unlocked level it meets; AddMapFogs reads them to choose where the camera starts.
    /// </summary>
    private int m_lastActiveLevel = 0;
    private int m_2ndLastActiveLevel = 0;

    private bool DEBUG_TEST_UNLOCKING_MAP = false;

    //each time toFront or UpdateAllMapFogInfo is called, this var will be set to false
    private object alreadyShownUnlockInfo;


    /// <summary>
    /// Holder of the stamina bottle widget; found by the name "206" when not already set.
    /// </summary>
    public GameObject energyBottleObj; //小气泡obj

    /// <summary>
    /// Finds the camera by its GameObject name, so the scene needs an object named
    /// ChapterMapCamera, caches its pixel rect as the view rect and starts the level-loaded
    /// coroutine for the chapter map level type.
    /// </summary>
    override public void Awake() {
        base.Awake();
		curCamera = GameObject.Find("ChapterMapCamera").camera;
		viewRect = curCamera.pixelRect;
        StartCoroutine(GameMain.instance().onLevelLoaded((int)(LevelType.LEVEL_TYPE_CHAPTER_MAP), this));
    }


    
    /// <summary>
    /// Runs every frame from Update but does work only while m_isCamZoomingIn is set. The widget
    /// scale is overwritten by SmoothStep on elapsed time: at 0.75 s, t = 0.5 and SmoothStep(0.5,
    /// 1.0, 0.5) is 0.75, exactly 0.05 below 0.8, so the zoom stops just after that.
    /// </summary>
    private void updateCameraZoomIn()
    {
        if (m_isCamZoomingIn)
        {
            m_camZoomInSize = Mathf.SmoothDamp(m_camZoomInSize, CAMERA_ZOOM_IN_DEST_SIZE, ref CAMERA_ZOOM_IN_VELOCITY, CAMERA_ZOOM_IN_SMOOTH_TIME);
            m_widgetsZoomInSize = Mathf.SmoothDamp(m_widgetsZoomInSize, WIDGETS_ZOOM_IN_DEST_SIZE, ref CAMERA_ZOOM_IN_VELOCITY, CAMERA_ZOOM_IN_SMOOTH_TIME);
            float t = (Time.time - m_widgetsZoomInStartTime) / m_widgetsZoomInDuration;
            m_widgetsZoomInSize = Mathf.SmoothStep(WIDGETS_ZOOM_IN_DEFAULT_SIZE, 1.0f, t);
      
            // The camera size follows its own SmoothDamp, so when the widget check ends the zoom
            // the camera keeps whatever size it has reached.
            curCamera.orthographicSize = m_camZoomInSize;
            // Looked up by name on each frame of the zoom; the rank (200) and chapter-star (201)
            // widgets must both exist while it runs.
            m_widgetTrans1 = GameObject.Find("200").transform;
            m_widgetTrans2 = GameObject.Find("201").transform;
            // Only x and y scale change; each widget keeps its z scale.
            Vector3 scale1 = m_widgetTrans1.localScale;
            scale1.x = scale1.y = m_widgetsZoomInSize;
            m_widgetTrans1.localScale = scale1;
            Vector3 scale2 = m_widgetTrans2.localScale;
            scale2.x = scale2.y = m_widgetsZoomInSize;
            m_widgetTrans2.localScale = scale2;

            if (Mathf.Abs(m_widgetsZoomInSize - WIDGETS_ZOOM_IN_DEST_SIZE) < 0.05f)
                m_isCamZoomingIn = false;
        }
    }

    /// <summary>
    /// Starts a horizontal pan, either from the first map's x or from the camera's present x. The
    /// target comes from the last digit of the map id: 100102 gives 2, so 3.2 + 2 * 6.4 = 16.0.
    /// Maps whose ids differ by ten share a target. Touch stays forbidden until
    /// updateCameraToMapTracking sees arrival.
    /// </summary>
    private void startCameraToMapTracking(int mapID, bool fromStartingPos)
    {
        m_camToMapTracking = true;
        m_camCurX = fromStartingPos ? CAMERA_START_POSITION_X : curCamera.transform.position.x;
        m_camDestX = CAMERA_START_POSITION_X + mapID % 10 * VIEW_SPACE_DISTANCE_PER_SCREEN;
        KBN.GameMain.singleton.TouchForbidden = true;
    }

    private void updateCameraToMapTracking()
    {
        if(m_camToMapTracking)
        {
            // Eases toward the target and ends the pan and the touch lock once within 0.02 units.
            m_camCurX = Mathf.SmoothDamp(m_camCurX, m_camDestX, ref CAMERA_TO_MAP_TRACKING_VELOCITY, CAMERA_TO_MAP_TRACKING_SMOOTH_TIME);
            if (Mathf.Abs(m_camCurX - m_camDestX) < CAMERA_TO_MAP_TRACKING_DISTANCE_TOLERANCE)
            {
                m_camToMapTracking = false;
                KBN.GameMain.singleton.TouchForbidden = false;
            }
            // The position is also written on the arrival frame, so the camera stops at the last
            // eased x rather than snapping onto the target; y and z are untouched.
            Vector3 camPos = curCamera.transform.position;
            camPos.x = m_camCurX;
            curCamera.transform.position = camPos;
        }
        
    }

    override public void Update()
    {
        // The pan and zoom run before the widgets update their positions, so the widgets follow
        // this frame's camera.
        base.Update();
        updateCameraToMapTracking();
        updateCameraZoomIn();
        if (m_widgets != null)
            m_widgets.updatePositions();

        // Throttled to once a second: rereads current and maximum stamina and pushes both to the
        // stamina widget.
        if (Time.time - m_lastUpdateTime > 1.0f)
        {
            m_lastUpdateTime = Time.time;
            if (m_widgets != null)
            {
                KBN.PveTotalData tData = PveController.instance().GetPveTotalInfo();
                int simina = PveController.instance().GetSimina();
                m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STAMINA_POTION_IN_CHAPTER_VIEW, simina, tData.maxEnergy);
            }
        }
    }

	/// <summary>
    /// To the front.
    /// </summary>
    override public void toFront()
    {
        KBN.MenuMgr.instance.netBlock = false;
		base.toFront();

        // Reset so the first locked fog built below shows its star tip again.
        alreadyShownUnlockInfo = false;

        /*camera zoom in*/
        m_widgetTrans1 = GameObject.Find("200").transform;
        m_widgetTrans2 = GameObject.Find("201").transform;
        m_widgetsZoomInSize = WIDGETS_ZOOM_IN_DEFAULT_SIZE;
        m_widgetsZoomInStartTime = Time.time;
        // Cleared before AddMapFogs because AddMapFog inserts with Add and would throw on map ids
        // left from the last visit.
        m_mapLockedOrFogRemovable.Clear();
        // Rebuilds the fogs and may start a pan, using the last active levels recorded by the
        // latest Init.
        AddMapFogs();
        PveMainChromMenu pveMenu = MenuMgr.getInstance().getMenu("PveMainChromMenu") as PveMainChromMenu;
        pveMenu.setResortEnabled(true);
        UpdateAnimation();

        // Destroys the object named "FogDisappear_2 guanbi", if there is one, before creating the
        // "FogDisappear_2 dakai" animation at the camera position.
        GameObject go = GameObject.Find("FogDisappear_2 guanbi");
        GameObject.Destroy(go);
        
        CreateAnimation("FogDisappear_2 dakai", "Campaign/Animation", curCamera.transform.position, 5);
        m_camZoomInSize = CAMERA_ZOOM_IN_DEFAULT_SIZE;
        m_isCamZoomingIn = true;

        // A march animation is added only when the march targets a level of this chapter (levelID
        // / 1000000 equals the chapter) and has not yet ended; the time left is marchEndTime minus
        // the current unixtime.
        PveMarchData marchData = PveController.instance().GetPveMarchInfo() as PveMarchData;

        if(marchData != null) {
            if(marchData.levelID > 0 && marchData.marchEndTime > KBN.GameMain.unixtime() && marchData.levelID / 1000000 == m_curChapterId)
                CreateMarchAnimation(marchData.levelID, marchData.marchEndTime - KBN.GameMain.unixtime());
        }
        TextureMgr.instance().unloadUnusedAssets();
        ShowEneryBottle();
    }

    //显示小气泡
    private void ShowEneryBottle()
    {
        // Shows exactly one of the two bottle children: the "NewEnergyBottle" variant when the
        // player's PVE data has isNew set, otherwise the plain one.
        if (energyBottleObj == null)
        {
            energyBottleObj = GameObject.Find("206").gameObject;
        }
        GameObject EnergyBottle = energyBottleObj.transform.FindChild("EnergyBottle").gameObject;
        GameObject NewEnergyBottle = energyBottleObj.transform.FindChild("NewEnergyBottle").gameObject;
        KBN.PveTotalData pveData = KBN.PveController.instance().GetPveTotalInfo();
        EnergyBottle.SetActive(!pveData.isNew);
        NewEnergyBottle.SetActive(pveData.isNew);
    }

    /// <summary>
    /// To the back.
    /// </summary>
    override public void toBack()
    {
        // Only the map is destroyed here; the widgets stay until the next Init removes them by
        // name.
        base.toBack();
        GameObject.Destroy(mapObj);
    }

    //初始化空间
    void initWidgets(PveChapterData chapterData)
    {
        // Each widget is loaded, instantiated and handed to CampaignWidgets with the camera, this
        // transform and its slot id as a string name; later code finds the widget by that name.
        m_widgets = new CampaignWidgets();
        GameObject obj = TextureMgr.instance().loadAnimationSprite("RankInChapterMap", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_LEADERBOARD_IN_CHAPTER_VIEW, (GameObject)GameObject.Instantiate(obj), curCamera, this.transform, "" + RANK_SLOT);
        obj = null;

        obj = TextureMgr.instance().loadAnimationSprite("button_icon_Mail", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_MAIL_IN_CHAPTER_VIEW, (GameObject)GameObject.Instantiate(obj), curCamera, this.transform, "" + MAIL_SLOT);
        obj = null;

        // Bottle visibility is set on the loaded object before Instantiate, so the copy starts
        // with the right child shown.
        obj = TextureMgr.instance().loadAnimationSprite("EnergyBottle", "Campaign");
        GameObject EnergyBottle = obj.transform.FindChild("EnergyBottle").gameObject;
        GameObject NewEnergyBottle = obj.transform.FindChild("NewEnergyBottle").gameObject;
        KBN.PveTotalData pveData = KBN.PveController.instance().GetPveTotalInfo();
        EnergyBottle.SetActive(!pveData.isNew);
        NewEnergyBottle.SetActive(pveData.isNew);
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_STAMINA_POTION_IN_CHAPTER_VIEW, (GameObject)GameObject.Instantiate(obj), curCamera, this.transform, "" + ENERGYBOTTLE_SLOT);
        // Found by name right after creation, so ShowEneryBottle need not search for it again.
        energyBottleObj = GameObject.Find("" + ENERGYBOTTLE_SLOT);
        obj = null;

        obj = TextureMgr.instance().loadAnimationSprite("ChapterStars", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_STARS_IN_CHPATER_VIEW, (GameObject)GameObject.Instantiate(obj), curCamera, this.transform, "" + CHAPTERSTARS_SLOT);
        obj = null;

        obj = TextureMgr.instance().loadAnimationSprite("PveBuff", "Campaign");
        m_widgets.setWidgetGO(CampaignWidgets.TYPE_PVE_BUFF, (GameObject)GameObject.Instantiate(obj), curCamera, this.transform, "" + PVEBUFF_SLOT);
        obj = null;

        // Stars show as current over total, or 0 and 0 when the chapter has no data yet.
        m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STARS_IN_CHPATER_VIEW, chapterData == null ? 0 : chapterData.curStar, chapterData == null ? 0 : chapterData.totalStar);
        obj = null;

        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Inits the chaper id new.
    /// </summary>
    /// <param name='chapterId'>
    /// Chapter identifier.
    /// </param>
    override public void Init(int chapterId)
    {
        m_lastUpdateTime = 0;
        m_curChapterId = chapterId;
        // Cleared here and refilled below with slots 1, 2, 3 and so on in level-table order.
        m_SlotId2LevelId.Clear();
        // Removes the five widgets by their slot-id names, so initWidgets can create fresh ones
        // without two objects sharing a name.
        Transform rankSlot = this.transform.Find("" + RANK_SLOT);
        if (rankSlot != null)
			GameObject.Destroy(rankSlot.gameObject);
		
        Transform starsSlot = this.transform.Find("" + CHAPTERSTARS_SLOT);
        if (starsSlot != null)
            GameObject.Destroy(starsSlot.gameObject);

        Transform pveBuffSlot = this.transform.Find("" + PVEBUFF_SLOT);
        if (pveBuffSlot != null)
            GameObject.Destroy(pveBuffSlot.gameObject);

        Transform mailSlot = this.transform.Find("" + MAIL_SLOT);
        if (mailSlot != null)
            GameObject.Destroy(mailSlot.gameObject);

        Transform staminaSlot = this.transform.Find("" + ENERGYBOTTLE_SLOT);
        if (staminaSlot != null)
            GameObject.Destroy(staminaSlot.gameObject);

        // Unity destroys objects at the end of the frame, so the old map is renamed at once to
        // keep name lookups during this frame from matching it instead of the new ChapterMap
        // object.
        if (mapObj != null)
        {
            GameObject.Destroy(mapObj);
            (mapObj as Object).name = "Destroyed";
            mapObj.transform.name = "Destroyed";
            mapObj = null;
        }


        // InstantiateChapterMap returns null when the prefab can't be loaded; the controller then
        // goes to the back with the widgets already removed and no map.
        mapObj = InstantiateChapterMap(chapterId);

        //启动出错（少资源） 
        if (mapObj == null)
        {
            toBack();
            return;
        }

        levelLayerObj = mapObj.transform.Find(LEVELLAYER).gameObject;
        if (levelLayerObj == null)
        {
            toBack();
            return;
        }

        KBN.PveChapterData chapterData = KBN.PveController.instance().GetChapterData(m_curChapterId);
        initWidgets(chapterData);

        // -1 means no unlocked level has been seen; InstantiateLevel updates both values for each
        // unlocked level met in the loop below.
        m_lastActiveLevel = -1;
        m_2ndLastActiveLevel = -1;
        // Walks every level in the table and keeps those whose key / 1000000 equals the chapter,
        // so key "100101005" belongs to chapter 100. Slots are numbered in dictionary enumeration
        // order, so the n-th matching level goes into LEVELSLOT_n, and the prefab needs one slot
        // per level.
        var DataDict = ((NewGDS)KBN.GameMain.GdsManager.GetGds<GDS_PveLevel>()).GetItemDictionary();
		int slotId = 1;
        foreach (string key in DataDict.Keys)
        {
            int curChapterId = _Global.INT32(key) / 1000 / 1000;
            if (curChapterId == chapterId)
            {
                KBN.DataTable.PveLevel data = DataDict[key] as KBN.DataTable.PveLevel;
                if (data != null)
                {
                    m_SlotId2LevelId.Add(slotId, data.ID);
                    AddLevel(slotId++, data.ID);
                }
            }
        }

        m_lastChapterId = m_curChapterId;		//上次保存的

        if(DEBUG_TEST_CAMERA_TO_MAP_TRACKING)
            startCameraToMapTracking(100101, true);

        // On low-end devices the map's water object is removed after the levels are placed.
        if(_Global.IsLowEndProduct())
            DeleteWaters();
        // The event carries chapterId / 100, so chapter 600 gives 6, the same grouping
        // InstantiateLevel uses.
        KBN.Game.Event.Fire(this, new KBN.CampaignModeEventArgs( ( int )( m_curChapterId / 100 ) ));
        TextureMgr.instance().unloadUnusedAssets();
    }

    override public void SetChapterId(int id)
    {
        // Changes the id only; the map shown stays until the next Init.
        m_curChapterId = id;
    }

    override public int GetChapterId()
    {
        return m_curChapterId;
    }

    #region 触摸处理

    /// <summary>
    /// Hits the slot.
    /// </summary>
    /// <param name='raycastHit'>
    /// Raycast hit.
    /// </param>
    override public void hitSlot(RaycastHit raycastHit)
    {
        // Works out the slot id from where the touched object sits in the hierarchy. A hit on a
        // Flag reads its grandparent, a hit on a child of a Flag (the star sprite) reads the
        // great-grandparent, and any other hit reads the parent. For level objects colliderObject
        // ends up as the Level_<id> object in all three cases.
        int slotId;
        GameObject colliderObject = null; 		//被点击buil
        if (raycastHit.transform.name == FLAG)
        {
            slotId = _Global.INT32(raycastHit.transform.parent.parent.name);
            colliderObject = raycastHit.transform.parent.gameObject;
        }
        else if (raycastHit.transform.parent.name == FLAG)
        {
            slotId = _Global.INT32(raycastHit.transform.parent.parent.parent.name);
            colliderObject = raycastHit.transform.parent.parent.gameObject;
        }
        else
        {
            slotId = _Global.INT32(raycastHit.transform.parent.name);
            colliderObject = raycastHit.transform.gameObject;
        }

        // Map ids skip the hit effect and go straight to OnHitSlot; smaller ids are handed to
        // addHitEffect.
        if (slotId >= MIN_MAPSLOT)
        {
            OnHitSlot(slotId);
        }
        else
        {
            // A tap is ignored while an effect tagged PRESTIGE_EFFECT_TAG for the same slot is
            // still in effectList, so repeated taps don't stack effects; userData values are
            // untyped, hence Boo's runtime equality.
            foreach (FadeInAndOut effect in effectList)
                if (effect.tag == PRESTIGE_EFFECT_TAG && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(effect.userData["slotId"], slotId))
                    return;

            addHitEffect(colliderObject, slotId);
        }
    }
    #endregion

    #region 地图的迷雾

    /// <summary>
    /// 根据章节地图的Id读取相应的迷雾信息
    /// </summary>
    override public void AddMapFogs()
    {
        // Places fogs over this chapter's maps (mapId / 1000 equals the chapter, so 100102 belongs
        // to 100). The counter doubles as the prefab's MapSlot index, so the second matching map
        // uses MapSlot2. The first match is skipped as the already-open map, which relies on the
        // table listing it first.
        int count = 0;
        var DataDict = ((NewGDS)KBN.GameMain.GdsManager.GetGds<GDS_PveMap>()).GetItemDictionary();
        KBN.PveChapterData chapterData = KBN.PveController.instance().GetChapterData(m_curChapterId);
        foreach (string key in DataDict.Keys)
        {
            int mapId = _Global.INT32(key);
            if (m_curChapterId == mapId / 1000)
            {
                count++;
                if (count == 1)
                    continue;				//第一个地图是当前的即默认已经开启了

                int needStar = KBN.GameMain.GdsManager.GetGds<GDS_PveMap>().GetUnlockStar(mapId);

                bool mapLocked = !IsMapUnlocked(mapId);
                int curStar = chapterData != null ? chapterData.curStar : 0;
                // A fog is placed when the player has never cleared the map or still lacks stars.
                // With 7 of 12 needed stars the fog is locked and shows "7/12"; with 12 or more
                // and no clear it is tappable.
                if( mapLocked || curStar < needStar )
                    AddMapFog(count, mapId, curStar, needStar);
            }
        }

        // Picks the start of the camera under the default policy, once an unlocked level has been
        // seen. The target is the map of the last unlocked level, or the map of the level before
        // it when the first map still needs stars. Any tappable fog with a smaller id then wins,
        // and the smallest wins overall: with target 100103 and tappable fogs 100102 and 100101
        // the camera pans to 100101.
        if(MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK == false && m_lastActiveLevel != -1)
        {
            int mapId = m_lastActiveLevel / 1000;
            if(m_mapLockedOrFogRemovable.ContainsKey(mapId) && m_mapLockedOrFogRemovable[mapId] == false)
            {
                if(m_2ndLastActiveLevel != -1)
                    mapId = m_2ndLastActiveLevel / 1000;
            }

            foreach(KeyValuePair<int,bool> kvp in m_mapLockedOrFogRemovable)
            {
                if(kvp.Value == true && kvp.Key < mapId)
                {
                    mapId = kvp.Key;
                }
            }
            startCameraToMapTracking(mapId, true);
        }
    }

    /// <summary>
    /// 添加一个迷雾
    /// </summary>
    /// <param name='slotId'>
    /// Slot identifier.
    /// </param>
    /// <param name='mapId'>
    /// Map identifier.
    /// </param>
    override public void AddMapFog(int slotId, int mapId, int curStar, int needStar)
    {
        
        // The fog is placed at MapSlot<slotId>'s local position and named by its map id, which is
        // how UpdateMapFogInfo and PlayFogDisappearAnimation find it later.
        GameObject mapslotObj = mapObj.transform.Find( "MapSlot" + slotId ).gameObject;
        if (mapslotObj != null)
        {
            
            GameObject animatonObj = TextureMgr.instance().loadAnimationSprite("FogDisappear", "Campaign/Animation");
            if (animatonObj != null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(animatonObj);
                animatonObj = null;

                go.name = mapId + "";
                go.transform.parent = mapObj.transform;
                go.transform.position = mapslotObj.transform.position;
                // The fog is already a child of mapObj, so this local position decides where it
                // sits; z is then forced to -11.
                go.transform.localPosition = mapslotObj.transform.localPosition;
                //按从下到上分层
                Vector3 fogPos = go.transform.localPosition;
                fogPos.z = -11;
                go.transform.localPosition = fogPos;
                go.transform.localScale = new Vector3(0.95f, 1f, 1.15f);

                //dispose unlock/locked info
                    GameObject m_infoLocked = go.transform.Find("CollectTip").gameObject;
                    GameObject m_infoLockedHead = m_infoLocked.transform.Find("Tip_Head").gameObject;
                    TextMesh m_infoLockedHeadTextMesh = m_infoLockedHead.GetComponent(typeof(TextMesh)) as TextMesh;
                    GameObject m_infoLockedTail = m_infoLocked.transform.Find("Tip_Tail").gameObject;
                    TextMesh m_infoLockedTailTextMesh = m_infoLockedTail.GetComponent(typeof(TextMesh)) as TextMesh;

                    GameObject m_infoUnlocked = go.transform.Find("UnlockTip").gameObject;
                    GameObject m_infoUnlockedTip = m_infoUnlocked.transform.Find("Tip").gameObject;
                    TextMesh m_infoUnlockedTextMesh = m_infoUnlockedTip.GetComponent(typeof(TextMesh)) as TextMesh;

                    // In the locked case only the first locked fog built since the flag was reset
                    // shows its tip, and later ones hide both tips; before the first reset the
                    // flag is null, which Convert.ToBoolean treats as false.
                    if (curStar < needStar)
                    {
                        m_infoLockedHeadTextMesh.text = curStar + "/" + needStar;
                        m_infoLockedTailTextMesh.text = KBN.Datas.getArString("Campaign.Maplock_Text1");

                        if (!System.Convert.ToBoolean(alreadyShownUnlockInfo))
                        {
                            m_infoLocked.SetActiveRecursively(true);
                            m_infoUnlocked.SetActiveRecursively(false);
                            alreadyShownUnlockInfo = true;
                        }
                        else
                        {
                            m_infoLocked.SetActiveRecursively(false);
                            m_infoUnlocked.SetActiveRecursively(false);
                        }
                        go.transform.FindChild("pointing_up_root").gameObject.SetActive(false);
                        m_mapLockedOrFogRemovable.Add(mapId, false);
                    }
                    else
                    {
                        m_infoUnlockedTextMesh.text = KBN.Datas.getArString("Campaign.MapUnlock_Text1");
                        m_infoLocked.SetActiveRecursively(false);
                        m_infoUnlocked.SetActiveRecursively(true);
                        go.transform.FindChild("pointing_up_root").gameObject.SetActive(false);
                        // The pointing hand shows only for the first tappable fog ever built on
                        // this device: the PlayerPrefs flag is set to 1 at once, so later fogs and
                        // later sessions keep it hidden.
                        if (PlayerPrefs.GetInt("firstCameraToMapTracking", 0) == 0)
                        {
                            PlayerPrefs.SetInt("firstCameraToMapTracking", 1);
                            go.transform.FindChild("pointing_up_root").gameObject.SetActive(true);
                        }
                        m_mapLockedOrFogRemovable.Add(mapId, true);
                    }
                //dispose unlock/locked info end

                
            }
        }


    }

    override public void UpdateAllMapFogInfo()
    {
        // Recomputes the fog tips and the dictionary after a star change. Unlike AddMapFogs it
        // visits every map of the chapter, the first included, and creates nothing;
        // UpdateMapFogInfo does nothing for maps without a fog object named by their id.
        var dataDict = ((NewGDS)KBN.GameMain.GdsManager.GetGds<GDS_PveMap>()).GetItemDictionary();
        KBN.PveChapterData chapterData = KBN.PveController.instance().GetChapterData(m_curChapterId);
        alreadyShownUnlockInfo = false;
        m_mapLockedOrFogRemovable.Clear();
        foreach (string key in dataDict.Keys)
        {
            int mapId = _Global.INT32(key);
            if (m_curChapterId == mapId / 1000)
            {
                int needStar = KBN.GameMain.GdsManager.GetGds<GDS_PveMap>().GetUnlockStar(mapId);
                int curStar = chapterData != null ? chapterData.curStar : 0;
                UpdateMapFogInfo(mapId, curStar, needStar);
            }
        }
    }

    override public void UpdateMapFogInfo(int mapId, int curStar, int needStar)
    {
        // Applies the same locked and tappable rules as AddMapFog to a fog that already exists.
        Transform mapUnlockGo = mapObj.transform.Find(mapId + "");
        if (mapUnlockGo != null)
        {

            //dispose unlock/locked info
            GameObject m_infoLocked = mapUnlockGo.Find("CollectTip").gameObject;
            GameObject m_infoLockedHead = m_infoLocked.transform.Find("Tip_Head").gameObject;
            TextMesh m_infoLockedHeadTextMesh = m_infoLockedHead.GetComponent(typeof(TextMesh)) as TextMesh;
            GameObject m_infoLockedTail = m_infoLocked.transform.Find("Tip_Tail").gameObject;
            TextMesh m_infoLockedTailTextMesh = m_infoLockedTail.GetComponent(typeof(TextMesh)) as TextMesh;

            GameObject m_infoUnlocked = mapUnlockGo.Find("UnlockTip").gameObject;
            GameObject m_infoUnlockedTip = m_infoUnlocked.transform.Find("Tip").gameObject;
            TextMesh m_infoUnlockedTextMesh = m_infoUnlockedTip.GetComponent(typeof(TextMesh)) as TextMesh;

            if (curStar < needStar)
            {
                m_infoLockedHeadTextMesh.text = curStar + "/" + needStar;
                m_infoLockedTailTextMesh.text = KBN.Datas.getArString("Campaign.Maplock_Text1");

                if (!System.Convert.ToBoolean(alreadyShownUnlockInfo))
                {
                    m_infoLocked.SetActiveRecursively(true);
                    m_infoUnlocked.SetActiveRecursively(false);
                    alreadyShownUnlockInfo = true;
                }
                else
                {
                    m_infoLocked.SetActiveRecursively(false);
                    m_infoUnlocked.SetActiveRecursively(false);
                }
                mapUnlockGo.FindChild("pointing_up_root").gameObject.SetActive(false);
                m_mapLockedOrFogRemovable.Add(mapId, false);
            }
            else
            {
                m_infoUnlockedTextMesh.text = KBN.Datas.getArString("Campaign.MapUnlock_Text1");
                m_infoLocked.SetActiveRecursively(false);
                m_infoUnlocked.SetActiveRecursively(true);
                mapUnlockGo.FindChild("pointing_up_root").gameObject.SetActive(false);
                if (PlayerPrefs.GetInt("firstCameraToMapTracking", 0) == 0)
                {
                    PlayerPrefs.SetInt("firstCameraToMapTracking", 1);
                    mapUnlockGo.FindChild("pointing_up_root").gameObject.SetActive(true);
                }
                m_mapLockedOrFogRemovable.Add(mapId, true);
                // Under the other camera policy each fog found tappable in this pass restarts the
                // pan from the camera's current x, so the last such map in enumeration order
                // becomes the target.
                if(MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK)
                    startCameraToMapTracking(mapId, false);
            }  
        }
    }

    #endregion

    #region 关卡

    /// <summary>
    /// 添加level到地图上
    /// </summary>
    /// <param name='slotId'>
    /// Slot identifier.
    /// </param>
    /// <param name='levelId'>
    /// Level identifier.
    /// </param>
    override public void AddLevel(int slotId, int levelId)
    {
        // Renaming the "Level" child to the slot number is what FindLevelObj and hitSlot rely on;
        // no child named "Level" is left afterwards, so each slot is filled once per map instance,
        // and Init creates a fresh map each time.
        GameObject layerObj = levelLayerObj.transform.Find(PREFIX_SLOT + slotId).gameObject;
        GameObject levelSlotObj = layerObj.transform.Find("Level").gameObject;
        levelSlotObj.name = "" + slotId;
        GameObject levelObj = InstantiateLevel(levelSlotObj, levelId);
        if (levelObj == null)
            return;
        AddLevelToSlot(levelObj, levelSlotObj, slotId, levelSlotObj.transform.position);
    }

    ///<summary>
    ///Instantiates the level.
    ///</summary>
    ///<returns>
    ///The level.
    ///</returns>
    ///<param name='parentObj'>
    ///Parent object.
    ///</param>
    ///<param name='levelId'>
    ///Level identifier.
    ///</param>
    override public GameObject InstantiateLevel(GameObject parentObj, int levelId)
    {
        // Chapters 600 to 699 reuse other chapters' art: 600101005 % 100000000 = 101005, plus
        // 100000000 gives 100101005, so the prefab level_100101005 is loaded from
        // Campaign/Levels/Chapter100, while the object is still named Level_600101005.
        int realLevelId = levelId;
        if(m_curChapterId / 100 == 6)
            realLevelId = realLevelId % 100000000 + 100000000;
        GameObject levelResObj = TextureMgr.instance().loadAnimationSprite("level_" + realLevelId, "Campaign/Levels/Chapter" + (realLevelId / 1000000));
        GameObject levelInstanObj = null;
        if (levelResObj != null)
        {
            levelInstanObj = (GameObject)GameObject.Instantiate(levelResObj);
            levelResObj = null;

            // On low-end devices the level's Animation child is removed.
            if(_Global.IsLowEndProduct())
            {
                Transform animationTransform = levelInstanObj.transform.Find("Animation");
                if(animationTransform != null)
                    GameObject.Destroy(animationTransform.gameObject);
            }
            
            levelInstanObj.name = "Level_" + levelId;
            levelInstanObj.transform.position = parentObj.transform.position;
            levelInstanObj.transform.parent = parentObj.transform;
            levelInstanObj.transform.localPosition = new Vector3(0, 0, 0);
            levelInstanObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            levelInstanObj.transform.localScale = new Vector3(1, 1, 1);

            //判断是否开放
            if (PveController.instance().IsLevelUnlock(levelId))
            {
                int mapId = levelId / 1000;
                //开放
                levelInstanObj.AddComponent(typeof(BoxCollider));
                
                int star = PveController.instance().GetLevelStarNumber(levelId);
                

                // A star count above 0 gets a flag showing that count; 0 means unlocked but not
                // yet won, which gets the current-level flag.
                if (star > 0)
                {
                    AddStarFlag(levelInstanObj, star);
                }
                //未开始
                else
                {
                    //判断这个地图是否已经被解锁过
                    
                    if (MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK)
                    {
                        if (IsMapUnlocked(mapId))
                        {
                            int unlockedMap = PlayerPrefs.GetInt(UNLOCKEDMAP + mapId, 0);
                            if (unlockedMap == 0)
                            {
                                startCameraToMapTracking(mapId, true);
                            }
                        }
                    }
                    AddCurrentFlag(levelInstanObj);
                }

                // Levels arrive in slot order, so after Init's loop these hold the last two
                // unlocked levels.
                if (!MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK)
                {
                    m_2ndLastActiveLevel = m_lastActiveLevel;
                    m_lastActiveLevel = levelId;
                }
            }
            else
            {
                AddLock(levelInstanObj);
            }
        }
        return levelInstanObj;
    }

    override public void AddStarFlag(GameObject parentObj, int starNumber)
    {
        // The flag sits at local (0, 0.8, -8) and is named Flag so hitSlot and
        // CheckLevelStarChanged can find it; the star sprite LevelStar_<n>, named star<n>, is
        // nested inside, so a prefab must exist for each star count used.
        GameObject ObjRes = TextureMgr.instance().loadAnimationSprite("LevelFlag", "Campaign/Levels");
        if (ObjRes != null)
        {
            GameObject ObjInstan = (GameObject)GameObject.Instantiate(ObjRes);
            ObjRes = null;
            ObjInstan.name = FLAG;
            ObjInstan.transform.position = parentObj.transform.position;
            ObjInstan.transform.parent = parentObj.transform;
            ObjInstan.transform.localPosition = new Vector3(0, 0.8f, -8);
            ObjInstan.transform.localRotation = new Quaternion(0, 0, 0, 0);
            ObjInstan.transform.localScale = new Vector3(1, 1, 1);

            GameObject ObjRes2 = TextureMgr.instance().loadAnimationSprite("LevelStar_" + starNumber, "Campaign/Levels");
            if (ObjRes2 != null)
            {
                GameObject ObjInstan2 = (GameObject)GameObject.Instantiate(ObjRes2);
                ObjRes2 = null;
                ObjInstan2.name = "star" + starNumber;
                ObjInstan2.transform.position = ObjInstan.transform.position;
                ObjInstan2.transform.parent = ObjInstan.transform;
                ObjInstan2.transform.localPosition = new Vector3(0, 0.05f, -.1f);
                ObjInstan2.transform.localRotation = new Quaternion(0, 0, 0, 0);
                ObjInstan2.transform.localScale = new Vector3(1, 1, 1);
            }

        }
    }

    override public void AddCurrentFlag(GameObject parentObj)
    {
        // Uses the same Flag name as the star flag, lower at y 0.6, so later code finds either
        // kind under one name.
        GameObject ObjRes = TextureMgr.instance().loadAnimationSprite("FlagDownCurrent", "Campaign/Levels");
        if (ObjRes != null)
        {
            GameObject ObjInstan = (GameObject)GameObject.Instantiate(ObjRes);
            ObjRes = null;
            ObjInstan.name = FLAG;
            ObjInstan.transform.position = parentObj.transform.position;
            ObjInstan.transform.parent = parentObj.transform;
            ObjInstan.transform.localPosition = new Vector3(0, 0.6f, -8);
            ObjInstan.transform.localRotation = new Quaternion(0, 0, 0, 0);
            ObjInstan.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    override public void AddLock(GameObject parentObj)
    {
        // The lock sits at local z -8 and is named Lock so UnlockLevel can remove it.
        GameObject lockRes = TextureMgr.instance().loadAnimationSprite("LevelLock", "Campaign/Levels");
        if (lockRes != null)
        {
            GameObject lockObj = (GameObject)GameObject.Instantiate(lockRes);
            lockRes = null;
            lockObj.name = LOCK;
            lockObj.transform.position = parentObj.transform.position;
            lockObj.transform.parent = parentObj.transform;
            lockObj.transform.localPosition = new Vector3(0, 0, -8);
            lockObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            lockObj.transform.localScale = new Vector3(1, 1, 1);
        }

        // The level's Animation child is turned off while locked; UnlockLevel and UpdateAnimation
        // turn it back on.
        Transform animationTransform = parentObj.transform.Find(ANIMATION);
        if (animationTransform != null)
            animationTransform.gameObject.active = false;
    }

    override public void AddLevelToSlot(GameObject child, GameObject parentObj, int slotId, Vector3 position)
    {
        // The level takes the controller's own active state, so levels added while it is inactive
        // stay hidden until it is activated.
        child.SetActiveRecursively(this.gameObject.active);
        child.transform.position = parentObj.transform.position;
        child.transform.parent = parentObj.transform;
    }
    #endregion

    #region 地图

    override public GameObject InstantiateChapterMap(int chaperId)
    {
        GameObject mapObjPrefab = null;
        // resName is the asset bundle path released after loading, whether or not the prefab
        // loaded.
        string resName = "AnimationPrefab/" + "Campaign" + "/ChapterMap" + chaperId + "/";
        mapObjPrefab = TextureMgr.instance().loadAnimationSprite("ChapterMap" + chaperId, "Campaign" + "/ChapterMap" + chaperId);
        GameObject mapObj = null;
        if (mapObjPrefab != null)
        {
            mapObj = (GameObject)GameObject.Instantiate(mapObjPrefab);
            mapObjPrefab = null;
            mapObj.transform.position = this.transform.position;
            mapObj.name = "ChapterMap" + chaperId;
            mapObj.transform.parent = this.transform;
            mapObj.transform.localPosition = new Vector3(0, 0, 0);
			// This quaternion is a 90° rotation about the x axis.
			mapObj.transform.localRotation = new Quaternion(0.7071068f, 0, 0, 0.7071067f);
			mapObj.transform.localScale = new Vector3(1, 1, 1);
        }
        AssetBundleOTADownloader.instance().releaseAssetBundle(resName);
        return mapObj;
    }

    override public void OnHitSlot(int slotId)
    {
        // Widget ids open their menus, map ids try to clear a fog, and any other id is treated as
        // a level slot, which must be in m_SlotId2LevelId or the indexer throws
        // KeyNotFoundException.
        if (slotId == RANK_SLOT)
        {
            MenuMgr.getInstance().PushMenu("PveLeaderboardMenu", Constant.PveLeaderboardMenuType.Menu_Type.PVE_CHAPTER, "trans_zoomComp");
        }
        else if (slotId == CHAPTERSTARS_SLOT)
        {
            MenuMgr.getInstance().PushMenu("PveRuleMenu", null, "trans_zoomComp");
        }
        else if (slotId == MAIL_SLOT)
        {
            // The mail menu opens with the PveOpenReport entry set to "true".
            Hashtable mailData = new Hashtable() {
                    { "PveOpenReport" , "true" }
                };
            MenuMgr.getInstance().PushMenu("EmailMenu", mailData);
        }
        else if (slotId == ENERGYBOTTLE_SLOT)
        {
            ShowEneryBottle();
            MenuMgr.getInstance().PushMenu("RefillStaminaMenu", null, "trans_zoomComp");
        }
        else if (slotId == MARCHSPEEDUP_SLOT)
        {
            MarchVO marchVo = March.instance().getPveQueItem();
            MenuMgr.getInstance().PushMenu("SpeedUpMenu", marchVo, "trans_zoomComp");
        }
        else if (slotId == PVEBUFF_SLOT)
        {
            // The buff panel gets its end time from a bonus entry in the game seed.
            Hashtable data = new Hashtable()
            {
                {"type", (int)Buff.BUFF_TYPE.BUFF_TYPE_POVERTY + 1},
                {"id", (int)Buff.POV_TYPE.POV_TYPE_LUCKSTAR},
                {"icon", "buff_icon_luck_PVE"},
                {"des1", KBN.Datas.getArString("BuffDescription.PVElucky")},
                {"des2", KBN.Datas.getArString("BuffDescription.PVElucky")},
                {"endTime", _Global.INT64(GameMain.instance().getSeed()["bonus"]["bC3500"]["bT3501"])}
            };
            MenuMgr.getInstance().PushMenu("SimpleBuffInfo", data, "trans_zoomComp");
        }
       
        else if (slotId >= MIN_MAPSLOT)
        {
            PlayFogDisappearAnimation(slotId);
        }
        else
        {
            KBN.PveController.instance().OnClickLevel(m_SlotId2LevelId[slotId]);
        }
    }

    override public int GetSlotIdFromLevelId(int levelId)
    {
        // Linear search of the slot map; returns 0 for an unknown level, which is never a real
        // slot because slots start at 1.
        foreach (KeyValuePair<int, int> item in m_SlotId2LevelId)
        {
            if (item.Value == levelId)
            {
                return item.Key;
            }
        }
        return 0;
    }

    override public GameObject FindLevelObj(int slotId, int levelId)
    {
        // Follows layer5, then LEVELSLOT_n, then the child renamed to n, then Level_<levelId>;
        // returns null when slot n is missing.
        Transform levelLayer = mapObj.transform.Find(LEVELLAYER);
        Transform levelSlotLayer = levelLayer.Find(PREFIX_SLOT + slotId);
        if (levelSlotLayer != null)
        {
            Transform levelSlot = levelSlotLayer.Find("" + slotId);
            if (levelSlot != null)
            {
                return levelSlot.Find(PREFIX_LEVEL_OBJ + levelId).gameObject;
            }
        }
        return null;
    }

    override public void UnlockLevel(int slotId)
    {
        // Second unlock step: a collider makes the level tappable, the lock is removed and the
        // Animation child is shown.
        int levelId = (int)m_SlotId2LevelId[slotId];
        GameObject levelObj = FindLevelObj(slotId, levelId);

        if (levelObj != null)
        {

            levelObj.AddComponent(typeof(BoxCollider));
            //消除Lock
            Transform lockTransform = levelObj.transform.Find(LOCK);
            if (lockTransform != null)
                Destroy(lockTransform.gameObject);
            //开启动画
            Transform animationTransform = levelObj.transform.Find(ANIMATION);
            if (animationTransform != null)
                animationTransform.gameObject.active = true;

            // Under the default policy the camera pans from its current x to the level's map
            // unless that map's fog still needs stars, and a tappable fog with a smaller id takes
            // precedence: level 100103002 is on map 100103, so a tappable fog 100102 draws the pan
            // there.
            if(!MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK)
            {
                int mapId = levelId / 1000;

                if (!m_mapLockedOrFogRemovable.ContainsKey(mapId) || m_mapLockedOrFogRemovable[mapId] == true)
                {
                    foreach (KeyValuePair<int, bool> kvp in m_mapLockedOrFogRemovable)
                    {
                        if (kvp.Value == true && kvp.Key < mapId)
                        {
                            mapId = kvp.Key;
                        }
                    }
                    startCameraToMapTracking(mapId, false);
                }
            }
        }
    }

    override public void UnlockLevel_Step3(int slotId)
    {
        // Last unlock step: gives the new level the current-level flag and unloads unused assets.
        GameObject levelObj = FindLevelObj(slotId, (int)m_SlotId2LevelId[slotId]);
        if (levelObj != null)
        {
            AddCurrentFlag(levelObj);
            TextureMgr.instance().unloadUnusedAssets();

        }
            
    }

    private Vector3 TransScreenPointFrom640_960(Vector3 pos)
    {
        // Scales a point from the 640x960 reference to the screen: on a 1280x1920 screen (40.6,
        // 595.3, 98) becomes (81.2, 1190.6, 98).
        return new Vector3((float)(pos.x * Screen.width / 640f), (float)(pos.y * Screen.height / 960f), pos.z);
    }

    override public void CheckUnlockLevel()
    {
        // nextLevelID acts as a one-shot request: Step1 starts and the value is reset to 0 so the
        // next call doesn't repeat it; otherwise the camera pans to the first tappable fog in
        // dictionary order.
        if (PveController.instance().nextLevelID != 0)
        {
            UnlockLevel_Step1(PveController.instance().nextLevelID);
            PveController.instance().nextLevelID = 0;
        }else if(MOVE_TO_THE_LAST_UNLOCKED_MAP_TO_CLICK == false)
        {
            foreach(KeyValuePair<int,bool> kvp in m_mapLockedOrFogRemovable)
            {
                if(kvp.Value == true)
                {
                    startCameraToMapTracking(kvp.Key, false);
                    break;
                }
            }
        }
    }

    override public void CheckLevelStarChanged()
    {
        // Runs only while PveController reports a pending flag animation; the level's old Flag is
        // replaced by an animated flag for its highest star count.
        if (PveController.instance().LevelFlagAnimation)
        {
            PveLevelData plevel = PveController.instance().GetFlagAnimationLevelData();
            if (plevel != null)
            {
                int slotId = GetSlotIdFromLevelId(plevel.levelID);
                if (m_SlotId2LevelId.ContainsKey(slotId))
                {
                    GameObject levelObj = FindLevelObj(slotId, (int)m_SlotId2LevelId[slotId]);
                    if (levelObj != null)
                    {
                        Transform flagTransform = levelObj.transform.Find(FLAG);
                        if (flagTransform != null)
                            Destroy(flagTransform.gameObject);

                        SoundMgr.instance().PlayEffect("kbn_pve_banner", "Audio/Pve/");
                        CreateLevelStarChangedAnimation(levelObj, plevel.highestStar);

                        // The chapter's star total may have changed, so all fog tips are
                        // recomputed before the star widget is updated.
                        UpdateAllMapFogInfo();

                        KBN.PveChapterData datatmp = KBN.PveController.instance().GetChapterData(m_curChapterId);
                        m_widgets.setWidgetData(CampaignWidgets.NUMBER_TYPE_STARS_IN_CHPATER_VIEW, datatmp == null ? 0 : datatmp.curStar, datatmp == null ? 0 : datatmp.totalStar);
                    }
                }
            }
        }
    }

    override public void UnlockLevel_Step1(int nextLevelId)
    {
        // Starts the unlock with the animation only; an unknown level gives slot 0, which
        // CreateUnlockLevelAnimation skips through its ContainsKey check.
        int slotId = GetSlotIdFromLevelId(nextLevelId);
        CreateUnlockLevelAnimation(slotId);
    }

    override public void UnlockLevel_Step2(int slotId)
    {
        UnlockLevel(slotId);
    }


    override public void CreateUnlockLevelAnimation(int slotId)
    {
        // Plays the unlock sound and adds the UnlockLevel animation as a child of the level at
        // local z -1.
        if (m_SlotId2LevelId.ContainsKey(slotId))
        {
            GameObject levelObj = FindLevelObj(slotId, (int)m_SlotId2LevelId[slotId]);
            if (levelObj != null)
            {
                SoundMgr.instance().PlayEffect("kbn_pve_unlock", "Audio/Pve/");
                CreateAnimation("UnlockLevel", "Campaign/Animation", levelObj.transform, new Vector3(0, 0, -1), new Quaternion(0, 0, 0, 0));
            }
        }
    }

    override public void CreateLevelStarChangedAnimation(GameObject parentObj, int stars)
    {
        // The FlagDown<stars> animation is rotated 270° about x and renamed Flag, so later calls
        // treat it as the level's flag.
        GameObject animObj = CreateAnimation("FlagDown" + stars, "Campaign/Animation", parentObj.transform, new Vector3(0, 0.6f, -8), Quaternion.AngleAxis(270f, Vector3.right));
        if(animObj != null)
            animObj.name = FLAG;
    }

    override public void CreateMarchAnimation(long levelId, long leftTime)
    {
        // Adds the march animation to the level and removes its boss_be_attacking child. Naming it
        // "210" lets SetMarchAnimationTime find it; the end time is now plus leftTime, and the
        // marchTime label shows leftTime formatted.
        GameObject levelObj = FindLevelObj(GetSlotIdFromLevelId((int)levelId), (int)levelId);
        GameObject animObj = CreateAnimation("MarchAnimation", "Campaign/Animation", levelObj.transform, new Vector3(0, (float)0.13, -10), new Quaternion(0, 0, 0, 0));
        if (animObj != null)
        {
            GameObject bossFire = animObj.transform.Find("boss_be_attacking").gameObject;
            Destroy(bossFire);

            animObj.name = "" + MARCHSPEEDUP_SLOT;
            PveMarchAnimation marchAnimation = animObj.GetComponent("PveMarchAnimation") as PveMarchAnimation;
            marchAnimation.SetEndTime(KBN.GameMain.unixtime() + leftTime);

            GameObject textObj = animObj.transform.Find("marchTime").gameObject;
            TextMesh textMesh = textObj.GetComponent(typeof(TextMesh)) as TextMesh;
            textMesh.text = _Global.timeFormatStrPlus(leftTime);
        }
    }

    override public void SetMarchAnimationTime(long levelId, long leftTime)
    {
        // Updates only the end time of an existing march animation; a level without one is left as
        // it is.
        GameObject levelObj = FindLevelObj(GetSlotIdFromLevelId((int)levelId), (int)levelId);
        Transform marchAnimationTrans = levelObj.transform.Find("" + MARCHSPEEDUP_SLOT);
        if(marchAnimationTrans != null)
        {
            PveMarchAnimation marchAnimation = marchAnimationTrans.gameObject.GetComponent("PveMarchAnimation") as PveMarchAnimation;
            marchAnimation.SetEndTime(leftTime + KBN.GameMain.unixtime());
        }
    }

    override public void PlayFogDisappearAnimation(int mapId)
    {
        // Acts only while the fog's UnlockTip is showing, which happens only for fogs with enough
        // stars: it hides the tip, enables the fog's Animator, records the clear in PlayerPrefs
        // and plays the sound. The pointing hand is hidden in every case.
        Transform mapUnlockGo = mapObj.transform.Find(mapId + "");
        if (mapUnlockGo != null)
        {
            GameObject unlockTip = mapUnlockGo.Find("UnlockTip").gameObject;
            if (unlockTip != null && unlockTip.activeInHierarchy)
            {
                unlockTip.SetActiveRecursively(false);
                Animator unlockComp = mapUnlockGo.gameObject.GetComponent(typeof(Animator)) as Animator;
                if (unlockComp != null)
                {
                    unlockComp.enabled = true;
                    UnlockMap(mapId);
                    SoundMgr.instance().PlayEffect("kbn_pve_unlockfog", "Audio/Pve/");
                }
            }

            mapUnlockGo.FindChild("pointing_up_root").gameObject.SetActive(false);

        }
    }
    override public void UnlockMap(int mapId)
    {
        // Writes 1, but IsMapUnlocked checks only whether the key exists, so any stored value
        // counts as cleared.
        PlayerPrefs.SetInt(UNLOCKEDMAP + mapId, 1);
    }

    override public bool IsMapUnlocked(int mapId)
    {
        return PlayerPrefs.HasKey(UNLOCKEDMAP + mapId);
    }

    //测试用
    //这个是测试每次启动清除unlock信息，如果每次启动都播放开锁
    //就不要用这个
    static public void ClearUnlockMapData()
    {
        // Deletes the UNLOCKEDMAP_ keys for this fixed id list, so only these maps have their fog
        // clears forgotten.
        int[] unlockMapIdList = { 100100, 100101, 100102, 100103, 101100, 101101, 101102, 101103, 102100, 102101, 102102, 102103, 103100, 103101, 103102, 103103, 104100, 104101, 104102, 104103, 105100, 105101, 105102, 105103 };
        for (int i = 0; i < unlockMapIdList.Length; i++)
        {
            if (PlayerPrefs.HasKey(UNLOCKEDMAP + unlockMapIdList[i]))
            {
                PlayerPrefs.DeleteKey(UNLOCKEDMAP + unlockMapIdList[i]);
            }
        }
    }
    #endregion

    #region 	动画

    override public void UpdateAnimation()
    {
        // Walks slots 1, 2, 3 and so on until one is missing, relying on Init numbering slots
        // without gaps, and stops entirely at the first slot whose level object can't be found.
        // The Animation child is shown for unlocked levels and hidden for locked ones.
        for (int slotId = 1; m_SlotId2LevelId.ContainsKey(slotId); slotId++)
        {
            int levelId = _Global.INT32(m_SlotId2LevelId[slotId]);
            GameObject levelObj = FindLevelObj(slotId, levelId);
            if (levelObj == null)
                return;

            Transform animationTransform = levelObj.transform.Find(ANIMATION);
            if (animationTransform != null)
            {
                if (PveController.instance().IsLevelUnlock(levelId))
                    animationTransform.gameObject.active = true;
                else
                    animationTransform.gameObject.active = false;
            }
        }
    }

    #endregion

    #region 关于低端手机对资源的优化
    private void DeleteWaters()
    {
        // Removes layer1's "shuibowen" child when it is present.
        Transform layer1Transform = mapObj.transform.Find("layer1");
        if(layer1Transform != null)
        {
            Transform watersTransform = layer1Transform.Find("shuibowen");
            if(watersTransform != null)
                GameObject.Destroy(watersTransform.gameObject);
        }
    }
    #endregion

    protected override void move(Vector3 touchTrans)
    {
        // On Android drag deltas are scaled before the base handles them: a drag of 10 units
        // becomes 13.
        if (Application.platform == RuntimePlatform.Android)
            touchTrans *= 1.3f;
        base.move(touchTrans);
    }
}
