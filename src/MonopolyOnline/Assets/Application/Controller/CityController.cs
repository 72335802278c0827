/*
 * Builds and runs the city scene: one object per building slot, plus the city background, water,
 * guards, the outpost board and the monthly-card cart. Slot contents come from the seed under
 * buildings → "city<id>" → "pos<i>", where "a0" is the building type and "a1" its level. The slot
 * at the head of the construction queue gets a build animation instead of a building. Slot 1 is
 * handled as the wall and bypasses the base class in creation, construction, removal, prestige and
 * hit handling. Update polls the monster, monthly-card and world-boss state every frame. The
 * outpost board follows the AVA status through an event handler registered in init and removed in
 * Unload.
 */
using KBN.DataTable;
using System;
using KBN;
using UnityEngine;

[System.Serializable]
public class CityController : SlotBuildController
{
    public GameObject palace;
    /// <summary>
    /// Prefab cloned for the palace (type 0) build animation in instantiateBuildingAnimation.
    /// </summary>
    public GameObject palaceBuildingAni;

    public GameObject heroHouse;
    public GameObject walls;
	/// <summary>
	/// Sprite child of the most recently built wall; hitSlot reads its "wall" child for the hit
	/// effect.
	/// </summary>
	private GameObject wallDisBuilding = null;
	/// <summary>
	/// Construction animation attached to the wall while slot 1 is being built; addBuilding
	/// destroys it once slot 1 gets a real building.
	/// </summary>
	private GameObject wallBuildingAni = null;

    public GameObject avaOutPost;
    /// <summary>
    /// Sprite child of the outpost; ChangeOutPostStatus dereferences it, so instantiateAvaOutPost
    /// must have run before any status change is applied.
    /// </summary>
    private GameObject avaOutPostClone;

    /// <summary>
    /// Slots are numbered 0..38, and every loop below reads "pos0" to "pos38" from the seed.
    /// </summary>
    private static int SLOT_CNT = 39;

    private Transform monsterOpenObj = null;
    private Transform monthlyCardObj = null;
    private GameObject monthlyCardClaim = null;
    /// <summary>
    /// Cleared during the cart drive-in tween so the per-frame OpenMonthlyCard poll cannot reshow
    /// the claim marker mid-animation; moveFinished sets it back.
    /// </summary>
    private bool hideMonthCardClaim = true;


    /// <summary>
    /// The steps run in a fixed order: the camera and its pixel rect first, then slot sorting, then
    /// init builds every slot and starts the level-loaded coroutine, and the scale is applied last.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
		
        curCamera = GameObject.Find("cityCamera").camera;
        viewRect = curCamera.pixelRect;

        sortSlot();
        init();
        // The 2 is passed unchanged to onLevelLoaded together with this controller.
        this.StartCoroutine(GameMain.instance().onLevelLoaded(2, this));

        curScaleFactor = GameMain.instance().getCityScaleFactor();
        actScale();
    }
    
    public override void ShowWorldBossDecration()
    {
        if (GameMain.singleton.IsHaveRealWorldBoss())
            BuildingDecMgr.getInstance().addWorldBossDecration();
        else
            BuildingDecMgr.getInstance().delWorldBossDecration();

    }

    /// <summary>
    /// All three refreshes run every frame, so toggling visibility here overrides any one-off
    /// SetActive made elsewhere on the same objects, unless a check inside returns early.
    /// </summary>
    public override void Update()
    {
        base.Update();
        OpenMonster();
        OpenMonthlyCard();
        ShowWorldBossDecration();
    }


    /// <summary>
    /// Sends SetState with the animation name to every built slot of the given type. The slot under
    /// construction is skipped because it holds a build animation, not a building. The building is
    /// looked up as the child named i under the slot child named i, so slot 5 is "5/5".
    /// </summary>
    public override void setAnimationWithTypeId(int _buildingTypeId, string _animationType)
    {
        HashObject seed = GameMain.instance().getSeed();
        HashObject data = seed["buildings"]["city" + GameMain.instance().getCurCityId()];
        int constructSlotIndex = -1;
        // Only the first queue entry counts, so at most one slot is treated as under construction.
        if (BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()) != null)
            constructSlotIndex = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()).slotId;

        HashObject buildingObj = null;
        for (int i = 0; i < SLOT_CNT; i++)
        {
            buildingObj = data["pos" + i];
            if (buildingObj != null && constructSlotIndex != i)
            {
                int buildingTypeId = _Global.INT32(buildingObj["a0"]);
                if (buildingTypeId == _buildingTypeId)
                {
                    Transform slotTr = this.transform.Find("" + i);
                    if (null != slotTr)
                    {
                        GameObject buildingObject = slotTr.Find("" + i).gameObject;
                        if (null != buildingObject)
                            buildingObject.SendMessage("SetState", _animationType, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates every slot from the seed. An empty slot 1 still gets a level-0 wall, and any other
    /// empty slot gets the type-999 ground placeholder. The queued slot gets its build animation,
    /// and every other slot gets a building of type a0 at level a1. After that come the background,
    /// the water and guards, hidden level labels, the outpost state, event registration and the
    /// cached monster and monthly-card objects.
    /// </summary>
    public override void init()
    {
        HashObject seed = GameMain.instance().getSeed();
        HashObject data = seed["buildings"]["city" + GameMain.instance().getCurCityId()];
        int constructSlotIndex = -1;
        if (BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()) != null)
        {
            constructSlotIndex = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()).slotId;
        }
        HashObject buildingObj = null;
        for (int i = 0; i < SLOT_CNT; i++)
        {
            buildingObj = data["pos" + i];
            if (buildingObj == null)
            {
                if (i == 1)
                    addBuilding(i, 19, 0);
                else if (i == 33)
                {
                    addBuilding(i, 999, 0);
                }
                else addBuilding(i, 999, 0);
            }
            else
            {
                if (constructSlotIndex == i)
                    addBuildingAnimation(i, _Global.INT32(buildingObj["a0"]));
                else
                    addBuilding(i, _Global.INT32(buildingObj["a0"]), _Global.INT32(buildingObj["a1"]));
            }
        }
		
		// Check hero's status
		HeroManager.Instance().Check(true);

        // The texture suffix alternates with the city order: an even order gives 2 - 0 = "c2_c_1",
        // an odd order gives 2 - 1 = "c1_c_1". The water and guards paths use the same rule.
        renderer.material.mainTexture = TextureMgr.instance().LoadTexture("c" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "_c_1", TextureType.MAP17D3A_TILE);
        MaterialColorScheme.instance.ApplyColorScheme(renderer, "CityBackground");

        // 低階機不要出現水
        if (!KBN._Global.IsLowEndProduct())
        {
            // 刪除多餘水波
            Transform wateMotionTrans = this.transform.Find("water");
            if (wateMotionTrans != null)
            {
                GameObject.Destroy(wateMotionTrans.gameObject);
                // Destroy only takes effect at the end of the frame, so renaming keeps a later
                // Find("water") from returning the dying object instead of the new one.
                wateMotionTrans.gameObject.name = "Destroyed";
                wateMotionTrans.transform.name = "Destroyed";
            }

            // 創建世界地圖的水
            string waterPath = "w" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "_c_1";
            GameObject waterPrefab = TextureMgr.instance().loadAnimationSprite(waterPath, "Water");
            if (waterPrefab != null)
            {
                waterPrefab = (GameObject)Instantiate(waterPrefab);
                waterPrefab.name = "water";
                // Parenting to buildsParent first makes the local position, rotation and scale
                // relative to it. Reparenting to this transform then keeps the resulting world
                // placement, because Unity's parent setter preserves world position.
                waterPrefab.transform.parent = this.transform.Find("buildsParent");
                waterPrefab.transform.localPosition = new Vector3(0, 1, 0);
                waterPrefab.transform.localRotation = new Quaternion(0, 0, 0, 0);
                waterPrefab.transform.localScale = new Vector3(1, 1, 1);
                waterPrefab.transform.parent = this.transform;
            }
        }

        // 低階機不要出現守軍
        if ( !KBN._Global.IsLowEndProduct() )
        {
            // 刪除多餘守軍
            Transform guardsMotionTrans = this.transform.Find("guards");
            if (guardsMotionTrans != null)
            {
                GameObject.Destroy(guardsMotionTrans.gameObject);
                guardsMotionTrans.gameObject.name = "Destroyed";
                guardsMotionTrans.transform.name = "Destroyed";
            }

            // 創建世界地圖的守軍
            string guardsPath = "g" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "_c_1";
            GameObject guradsPrefab = TextureMgr.instance().loadAnimationSprite(guardsPath, "Character");
            if (guradsPrefab != null)
            {
                guradsPrefab = (GameObject)Instantiate(guradsPrefab);
                guradsPrefab.name = "guards";
                guradsPrefab.transform.parent = this.transform.Find("buildsParent");
                guradsPrefab.transform.localPosition = new Vector3(0, 1, 0);
                guradsPrefab.transform.localRotation = new Quaternion(0, 0, 0, 0);
                guradsPrefab.transform.localScale = new Vector3(1, 1, 1);
                guradsPrefab.transform.parent = this.transform;
            }
        }

        // Level labels start hidden, whatever showLevelObj set while the buildings were created.
        SetLevelObjsVisible(false);

        ChangeOutPostStatus(GameMain.Ava.Event.CurStatus);
		
		   // Paired with UnRegistEvents in Unload. Calling init again without Unload would
		   // register the handler twice.
		   RegistEvents();

        if (GameMain.instance().isMainCity())
        {
            // Only the main city looks up the monster "open" marker under slot 36. Elsewhere it
            // stays null, so OpenMonster does nothing there.
            monsterOpenObj = this.transform.Find("36").Find("36").Find("open").transform;
        }
        else
        {
            monsterOpenObj = null;
        }

        // The monthly-card cart lives under slot 38; the claim marker is its optional "MonthCard"
        // child.
        monthlyCardObj = this.transform.Find("38").Find("38").transform;
        if (monthlyCardObj != null && monthlyCardObj.Find("MonthCard") != null)
        {
            monthlyCardClaim = monthlyCardObj.Find("MonthCard").gameObject;
        }

    }

    // 怪獸技能展開
    public override void OpenMonster()
    {
        // Tracks MonsterController every frame, so the marker appears or disappears as soon as the
        // monster state changes.
        if (monsterOpenObj != null)
        {
            monsterOpenObj.gameObject.SetActive(MonsterController.instance().IsMonsterOpen());
        }
    }

    // 月卡
    public override void OpenMonthlyCard()
    {
        if (monthlyCardObj != null)
        {
            // While buyMonthlyCardOk is set the cart is left untouched, so this poll does not
            // fight the purchase animation.
            if (Payment.instance().buyMonthlyCardOk)
            {
                return;
            }
            if (GameMain.instance().isMainCity() && GameMain.singleton.IsHaveMonthlyCard())
            {
                monthlyCardObj.gameObject.SetActive(true);

                HashObject monthlyCardData = GameMain.singleton.GetMonthlyCard();
                if (monthlyCardData != null)
                {
                    bool isReceive = _Global.GetBoolean(monthlyCardData["isReceive"]);
                    if (monthlyCardClaim != null)
                        monthlyCardClaim.SetActive(isReceive ? false : hideMonthCardClaim);
                }
                else
                {
                    if (monthlyCardClaim != null)
                        monthlyCardClaim.SetActive(false);
                }
            }
            else
                monthlyCardObj.gameObject.SetActive(false);
        }
    }

    // 買了月卡後撞車
    public override void buyMonthCardOk()
    {
        // Starts the purchase animation: it hides the claim marker, hides the "macheyinying" child
        // and tells the cart to play its run animation. It then places the cart at (6,0,6) and
        // tweens it to (0,0,3) over 5 seconds, with moveFinished as the completion callback.
        if (GameMain.instance().isMainCity() && GameMain.singleton.IsHaveMonthlyCard())
        {
            if (monthlyCardObj != null)
            {
                _Global.Log("MonthCard   buyMonthCardOk()");
                hideMonthCardClaim = false;
                if (monthlyCardClaim != null)
                    monthlyCardClaim.SetActive(false);
                monthlyCardObj.gameObject.SetActive(true);
                GameObject monthCardChe = monthlyCardObj.Find("MonthCardChe").gameObject;
                monthCardChe.transform.Find("macheyinying").gameObject.SetActive(false);
                monthCardChe.SendMessage("PlayRun", SendMessageOptions.DontRequireReceiver);
                monthlyCardObj.localPosition = new Vector3(6.0f, 0, 6.0f);
                TweenPosition tp = (TweenPosition)monthlyCardObj.gameObject.AddComponent(typeof(TweenPosition));
                // Begin drives the tween on the cart object, and the callback is attached to the
                // component fetched just above, so moveFinished runs when the move completes.
                TweenPosition.Begin(monthlyCardObj.gameObject, 5f, new Vector3(0, 0, 3.0f));
                tp.AddOnFinished(moveFinished);
                tp.Play(true);

            }
        }
    }

    // 撞完車後的方法
    public override void moveFinished()
    {
        // Completion callback of the drive-in. It switches the cart to its stand animation,
        // removes the tween component and restores hideMonthCardClaim, so the next polls can show
        // the claim marker again.
        if (GameMain.instance().isMainCity() && GameMain.singleton.IsHaveMonthlyCard())
        {
            if (monthlyCardObj != null)
            {
                _Global.Log("MonthCard   moveFinished()");
               GameObject monthCardChe = monthlyCardObj.Find("MonthCardChe").gameObject;
                monthCardChe.SendMessage("PlayStand", SendMessageOptions.DontRequireReceiver);
                TweenPosition tp = (TweenPosition)monthlyCardObj.gameObject.GetComponent(typeof(TweenPosition));
                Destroy(tp);
                hideMonthCardClaim = true;
            }
        }
    }



    /// <summary>
    /// For the wall slot it builds a wall at level -1, which selects the construction sprite and
    /// skips the level badges. The generic build animation is then attached at the wall's "aniPos1"
    /// point. Every other slot uses the base implementation, and both paths return null.
    /// </summary>
    public override object addBuildingAnimation(int slotId, int buildingTypeId)
    {
        if (slotId == 1)
        {
            GameObject wallObj = addBuilding(slotId, 19, -1);
            Transform aniPos1Tr = wallObj.transform.Find("aniPos1");
            if(aniPos1Tr!=null)
            {
				wallBuildingAni = instantiateBuildingAnimation(19);
                // Matches the animation's active state to this controller's, so an inactive city
                // does not show a live animation.
                wallBuildingAni.SetActiveRecursively(gameObject.active);
                wallBuildingAni.transform.position = aniPos1Tr.position;
                wallBuildingAni.transform.parent = wallObj.transform;
                wallBuildingAni.name = "" + slotId;
            }
            return null;        // 因為須要主動呼叫 wallCtrl 的 SetState 來改狀態，故不能交由 normalAniCoroutine 來管理， 故 retuan null
        }
        base.addBuildingAnimation(slotId, buildingTypeId);
        return null;
    }

    public override GameObject addBuilding(int slotId, int buildingTypeId, int buildingLevel)
    {
        // Any real wall replaces the construction state, so the leftover build animation is
        // removed before the base class creates the building.
        if (slotId == 1)
        {
            if (wallBuildingAni != null)
            {
                GameObject.Destroy(wallBuildingAni);
                wallBuildingAni = null;
            }
        }
        return base.addBuilding(slotId, buildingTypeId, buildingLevel);
    }


    /// <summary>
    /// For the wall, while its construction animation exists, prestige flags go on the animation
    /// and on each "effectPos1".."effectPos3" found under slot "1". The one-off prestige effect is
    /// then played whether or not that animation exists. Other slots go to the base class.
    /// </summary>
    public override void addPrestigeAniWithBuilding(int slotId, int buildingTypeId, int buildingLevel)
    {
        if (slotId == 1)    // 一定是牆
        {
            if (wallBuildingAni != null)
            {
                GameObject baseObj = base.genPrestigeAni(wallBuildingAni.transform);       // 等待建設中的也先加旗子
                if (baseObj == null)
                    return;

                Transform buildingPos = transform.Find("1");
                for (int i = 0; i < 3; i++)
                {
                    Transform levelEffetPosition = buildingPos.Find("effectPos" + (i + 1));
                    if (levelEffetPosition != null)              // 建立的過程中可能會顯示 其他 等級的樣子, 故幽靈等級變高，沒有對應的 effPos 可放
                        genPrestigeAni(levelEffetPosition);
                }
            }
            addPrestigeEffect(slotId, buildingTypeId, buildingLevel);       // 這是一次性的，不會被 loadingAni & loadedAni 處理當 call, 依照既有牆的旗子，直接播出就好
            return;
        }
        base.addPrestigeAniWithBuilding(slotId, buildingTypeId, buildingLevel);
    }

    /// <summary>
    /// The wall slot is never emptied: removing it puts back a level-0 wall, matching what init
    /// creates for an empty slot 1.
    /// </summary>
    public override void removeBuilding(int slotId)
    {
        if (slotId == 1)
            addBuilding(1, 19, 0);
        else
            base.removeBuilding(slotId);
    }

	/// <summary>
	/// Picks the prefab by type: 999 gets the ground placeholder with a fixed sprite, 19 gets a
	/// freshly built wall, 0 gets the palace and any other type the normal building. Non-wall types
	/// also load a sprite from the city order, type and level. If no sprite exists, null is
	/// returned and nothing is left in the scene.
	/// </summary>
	protected override GameObject instantiateBuilding(int buildingTypeId, int level)
    {
		CityController bg = this;
        GameObject building = null;
        if (buildingTypeId == 999)	// 城市裡的 etc
        {
            building = (GameObject)Instantiate(groundSlot);
            GameObject animationSpr = TextureMgr.instance().loadAnimationSprite("c1_999_1_1", "Building");
            if (animationSpr != null)
            {
                animationSpr = (GameObject)Instantiate(animationSpr);
                animationSpr.name = "building";
                animationSpr.transform.parent = building.transform;
                animationSpr.transform.localPosition = new Vector3(0, 0, 0);
                animationSpr.transform.localRotation = new Quaternion(0, 0, 0, 0);
                animationSpr.transform.localScale = new Vector3(1, 1, 1);
            }
            MaterialColorScheme.instance.ApplyColorScheme(building, "CityBuilding");
        }
        else if (buildingTypeId == 19)	// 牆壁與 etc
        {
            building = bg.instantiateWall(level);
            MaterialColorScheme.instance.ApplyColorScheme(building, "CityBuilding");            
        }
        else
        {
			if (buildingTypeId == 0)
                building = (GameObject)Instantiate(palace);	// 王城 etc
			else
                building = (GameObject)Instantiate(normalBuilding);

            string path = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, (int)level);
			// On low-end devices these two production types load the "_noani" variant of the same
			// sprite name.
			if ( buildingTypeId == 13 || buildingTypeId == 11 ) {		//13:伐木工寮,11:石匠工坊
				if ( KBN._Global.IsLowEndProduct() ) {					//低階機
					path = path + "_noani";								//生產建築沒圖的話,就去抓同名但加_noani條件的圖片
				}
			}
            GameObject animationSpr = TextureMgr.instance().loadAnimationSprite(path, "Building");
            if (animationSpr != null)
            {
                animationSpr = (GameObject)Instantiate(animationSpr);
                animationSpr.transform.position = building.transform.position;
                animationSpr.name = "building";
                animationSpr.transform.parent = building.transform;
                animationSpr.transform.localPosition = new Vector3(0, 0, 0);
                animationSpr.transform.localRotation = new Quaternion(0, 0, 0, 0);
                animationSpr.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // The empty shell is destroyed so a building with no sprite leaves no object
                // behind; the caller receives null.
                GameObject.Destroy(building);
                building = null;
                Debug.Log("this building has no sprite, buildingType : " + buildingTypeId +" level : "+ level);
                return building;
            }
            MaterialColorScheme.instance.ApplyColorScheme(building, "CityBuilding");


            GameObject levelObj = building.transform.Find("level").gameObject;
            HashObject prestigeObj = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildingTypeId, (int)level);
            int prestigeLv = SafeObject.UnboxInt32(prestigeObj["prestige"].Value);
            int realLv = SafeObject.UnboxInt32(prestigeObj["level"].Value);
            // The real level is split into two display digits, e.g. 23 gives showLv 2 and
            // showStarLv 3, alongside the separate prestige level.
            int showLv = realLv / 10;
            int showStarLv = realLv % 10;
            int levelOff = 1;
            // The label is lifted to y = 1 while keeping its prefab x and z.
            levelObj.transform.localPosition = new Vector3(levelObj.transform.localPosition.x, levelOff, levelObj.transform.localPosition.z); ;
            showLevelObj(levelObj, showLv, showStarLv, prestigeLv);
        }
        return building;
    }

    
    /// <summary>
    /// Clones the wall prefab, then adds the sprite for the level and the level badges. It also
    /// overwrites wallDisBuilding with the new sprite.
    /// </summary>
    private GameObject instantiateWall(int newLevel)        // 因為可能改牆的大小，故不宜優化存起來
    {
        CityController bg = this;
        GameObject wallObj = (GameObject)Instantiate(walls);

        bg.InitAnimationSpriteObjectForWall(wallObj, newLevel);
        bg.InitOtherComponentsForWall(wallObj, newLevel);

        return wallObj;
    }

    /// <summary>
    /// Fills each of the three "levelPos" anchors with a shield, the ones digit and, when nonzero,
    /// the tens digit. With a prestige level above zero it also adds a star. Level -1, the
    /// construction state, adds no badges.
    /// </summary>
    private void InitOtherComponentsForWall(GameObject wallObj, int newLevel)
    {
        for (int i = 1; i <= 3; i++)
        {
            if (newLevel != -1)      // 創立中不需改牆上的東西
            {
                GameObject levelObj = wallObj.transform.Find("levelPos" + i).gameObject;
                // The prestige lookup is the same for all three anchors, since it depends only on
                // the wall level.
                HashObject prestigeObj = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(19, newLevel);
                int prestigeLv = SafeObject.UnboxInt32(prestigeObj["prestige"].Value);
                int realLv = SafeObject.UnboxInt32(prestigeObj["level"].Value);
                int showLv = realLv / 10;
                int showStarLv = realLv % 10;

                GameObject shieldPrefab = TextureMgr.instance().loadAnimationSprite("Shield", "Decoration");
                InstantiatePrefab(shieldPrefab, "Sheidld", levelObj.transform, Vector3.zero, Vector3.one);

                GameObject lPrefab = TextureMgr.instance().loadAnimationSprite("lv" + showStarLv, "Decoration");
                lPrefab = InstantiatePrefab(lPrefab, "level_l", levelObj.transform, new Vector3(0, 1, 0), Vector3.one) as GameObject;

                GameObject hPrefab = null;
                if (showLv > 0)
                {
                    // With two digits, the ones digit moves to x = 0.11 and the tens digit sits at
                    // -0.11. With one digit the ones digit stays centred at x = 0.
                    lPrefab.transform.localPosition = new Vector3(0.11f, lPrefab.transform.localPosition.y, lPrefab.transform.localPosition.z);
                    hPrefab = TextureMgr.instance().loadAnimationSprite("lv" + showLv, "Decoration");
                    hPrefab = InstantiatePrefab(hPrefab, "level_h", levelObj.transform, new Vector3(-0.11f, 1, 0), Vector3.one) as GameObject;
                }

                if (prestigeLv > 0)
                {
                    // With a prestige star, both digits are pushed to z = -0.12 so they sit apart
                    // from the star placed at the anchor centre.
                    lPrefab.transform.localPosition = new Vector3(lPrefab.transform.localPosition.x, lPrefab.transform.localPosition.y, -0.12f);
                    if(null != hPrefab)
                        hPrefab.transform.localPosition = new Vector3(hPrefab.transform.localPosition.x, hPrefab.transform.localPosition.y, -0.12f);
                    GameObject staprestigePrefab = TextureMgr.instance().loadAnimationSprite("Star" + prestigeLv, "Decoration");
                    InstantiatePrefab(staprestigePrefab, "prestigeLv", levelObj.transform, new Vector3(0, 1, 0), Vector3.one);
                }
            }
        }
    }

    /// <summary>
    /// Loads the wall sprite and parents it as "building". A failed name lookup is rethrown with
    /// the level and city order attached, and a missing sprite also throws, so a wall is never left
    /// without its sprite.
    /// </summary>
    private void InitAnimationSpriteObjectForWall(GameObject wallObj, int newLevel)
    {
        string spriteName = string.Empty;
        try
        {
            spriteName = GetAnimationSpriteNameForWall(newLevel);
        }
        catch (GDS_Building.DebugException ex) // Impossible error 
        {
            throw new System.Exception(string.Format("GDS_Building is corrupted somehow: newLevel={0}, curCityOrder={1}, extraErrorMsg=\"{2}\"", newLevel, GameMain.instance().getCurCityOrder(), ex.Message));
        }

        GameObject prefab = TextureMgr.instance().loadAnimationSprite(spriteName, "Building");
        if (prefab != null)
            wallDisBuilding = InstantiatePrefab(prefab, "building", wallObj.transform, Vector3.zero, Vector3.one);
        else
            throw new System.Exception(string.Format("animationSpr is missing for wall: newLevel={0}, curCityOrder={1}, sprName=\"{2}\"", newLevel, GameMain.instance().getCurCityOrder(), spriteName));
    }

    /// <summary>
    /// Level -1 maps to "c1_19_build" and level 0 to the fixed "c1_19_0_1". Higher levels use the
    /// Building name lookup, which can throw the exception caught by the caller.
    /// </summary>
    private static string GetAnimationSpriteNameForWall(int newLevel)
    {
        string spriteName = null;
        if (newLevel == -1)
            spriteName = string.Format("c1_{0}_build", 19);
        else if (newLevel == 0)
            spriteName = "c1_19_0_1";
        else
            spriteName = Building.instance().getBuildingImgNameWithThrow(GameMain.instance().getCurCityOrder(), 19, newLevel);
        return spriteName;
    }

    /// <summary>
    /// Clones the prefab under the given parent with identity local rotation. A null prefab returns
    /// null without creating anything.
    /// </summary>
    private static GameObject InstantiatePrefab(GameObject prefab, string name, Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        if (prefab == null)
            return null;

        GameObject obj = (Instantiate(prefab) as GameObject);
        obj.name = name;
        Transform tr = obj.transform;
        tr.parent = parent;
        tr.localPosition = localPosition;
        tr.localRotation = Quaternion.identity;
        tr.localScale = localScale;

        return obj;
    }

    /// <summary>
    /// A hit on a transform whose name starts with "collider" is treated as a wall hit, and the
    /// effect goes on the current wall sprite's "wall" child. All other hits go to the base class.
    /// </summary>
    public override void hitSlot(RaycastHit raycastHit)
    {
        if ( raycastHit.transform.name.StartsWith("collider") ) {
            GameObject level = wallDisBuilding.transform.Find("wall").gameObject;
            addHitEffect(level,1);
        } else {
            base.hitSlot(raycastHit);
        }
    }


	/// <summary>
	/// The palace (type 0) gets its own build animation prefab with the "b_ani2_bg" sprite; all
	/// other types use the base implementation.
	/// </summary>
	protected override GameObject instantiateBuildingAnimation(int buildingTypeId)
	{
        GameObject animationObj = null;
		if (buildingTypeId == 0 ) 
		{
			GameObject building = null;
            building = (GameObject)Instantiate(palaceBuildingAni);	// 王城
            GameObject animationSpr = TextureMgr.instance().loadAnimationSprite("b_ani2_bg", "BuildingAnimation");
            if ( animationSpr != null ) {
                animationSpr = (GameObject)Instantiate(animationSpr);
                animationSpr.name = "building";
                animationSpr.transform.parent = building.transform;
                animationSpr.transform.localPosition = new Vector3(0,0,0);
                animationSpr.transform.localRotation = new Quaternion(0,0,0,0);
                animationSpr.transform.localScale = new Vector3(1,1,1);
            }

			animationObj = building;
		}
        else
            animationObj = base.instantiateBuildingAnimation( buildingTypeId );
		
		return animationObj;
	}
	
	
	/// <summary>
	/// The house shell is returned even when the sprite is missing, in which case it has no
	/// "building" child.
	/// </summary>
	protected override GameObject instantiateHeroHouse ()
    {
		GameObject heroPrefab = (GameObject)Instantiate( heroHouse  );
		GameObject heroSprite = TextureMgr.instance().loadAnimationSprite("HeroHouse", "Building");
		if ( heroSprite != null ) {
			GameObject heroObj = (GameObject)Instantiate( heroSprite );
			heroObj.name = "building";
			heroObj.transform.parent = heroPrefab.transform;
			heroObj.transform.localPosition = new Vector3(0,0,0);
			heroObj.transform.localRotation = new Quaternion(0,0,0,0);
			heroObj.transform.localScale = new Vector3(1,1,1);
            MaterialColorScheme.instance.ApplyColorScheme(heroObj, "CityBuilding");
            // The local prefab reference is cleared before unloadUnusedAssets so the loaded sprite
            // asset is not held by this method while unused assets are released.
            heroSprite = null;      // 避免卸載不掉導致記憶體不足爆掉
            TextureMgr.instance().unloadUnusedAssets();
		}
		return heroPrefab;
	}

    protected override GameObject instantiateAvaOutPost()
    {
        GameObject outPostPrefab = (GameObject)Instantiate(avaOutPost);
        GameObject outPostSprite = TextureMgr.instance().loadAnimationSprite("AvaOutPost", "Building");
        if (outPostSprite != null)
        {
            GameObject outPostObj = (GameObject)Instantiate(outPostSprite);
            outPostObj.name = "building";
            outPostObj.transform.parent = outPostPrefab.transform;
            outPostObj.transform.localPosition = new Vector3(0, 0, 0);
            outPostObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            outPostObj.transform.localScale = new Vector3(1, 1, 1);
            // Kept so ChangeOutPostStatus can find the "1", "2" and "tips" children on the sprite.
            avaOutPostClone = outPostObj;
            MaterialColorScheme.instance.ApplyColorScheme(outPostObj, "CityBuilding");
            outPostSprite = null;      // 避免卸載不掉導致記憶體不足爆掉
            TextureMgr.instance().unloadUnusedAssets();
        }
        return outPostPrefab;
    }

    /// <summary>
    /// Clones the slot position transform and hangs the notice pad sprite under it at (-8.7, 1, 1),
    /// plus an empty "decration" anchor at (-8.6, 1, 1.64). The cloned root is returned. Without
    /// the sprite, nothing is cloned and null is returned.
    /// </summary>
    protected override GameObject instantiateNoticePad(Transform posSlot)
    {
        GameObject bulletinBoardSprite = TextureMgr.instance().loadAnimationSprite("NoticePad1", "Building");
        GameObject decorationBgPrefab = null;
        if (bulletinBoardSprite != null)
        {
            Transform posObj = (Transform)Instantiate(posSlot);
            decorationBgPrefab = (GameObject)Instantiate(bulletinBoardSprite);
            decorationBgPrefab.name = "building";
            decorationBgPrefab.transform.parent = posObj;
            decorationBgPrefab.transform.localPosition = new Vector3(-8.7f, 1f, 1f);
            bulletinBoardSprite = null;      // 避免卸載不掉導致記憶體不足爆掉
            MaterialColorScheme.instance.ApplyColorScheme(decorationBgPrefab, "CityBuilding");

            GameObject decoration = new GameObject();
            decoration.name = "decration";
            decoration.transform.parent = posObj;
            decoration.transform.localPosition = new Vector3(-8.6f, 1, 1.64f);


            TextureMgr.instance().unloadUnusedAssets();
            return posObj.gameObject;
        }
        return decorationBgPrefab != null ? decorationBgPrefab.transform.parent.gameObject : null;
    }
    
    /// <summary>
    /// Releases the background texture loaded in init, destroys the city camera and removes the AVA
    /// handler that init registered.
    /// </summary>
    public override void Unload()
    {
        UnityEngine.Resources.UnloadAsset(renderer.material.mainTexture);        
        GameObject.Destroy(curCamera.gameObject);
        UnRegistEvents();
    }

    protected override void RegistEvents()
    {
        KBN.Game.Event.RegisterHandler(EventId.AvaStatusChanged, OnAvaStatusChanged);
    }

    protected override void UnRegistEvents()
    {
        KBN.Game.Event.UnregisterHandler(EventId.AvaStatusChanged, OnAvaStatusChanged);
    }

    protected override void OnAvaStatusChanged(object sender, GameFramework.GameEventArgs e)
    {
        // The cast gives null for any other argument type, and the next line then dereferences it,
        // so this handler depends on the event always carrying AvaStatusEventArgs.
        KBN.AvaStatusEventArgs args = e as KBN.AvaStatusEventArgs;
        ChangeOutPostStatus(args.Status);
    }

    /// <summary>
    /// Shows the "2" sprite for the listed statuses and "1" for all others, including PreBattle.
    /// Initial and the three battle statuses also show the tips board with a localized title. The
    /// pad width is then recomputed from the current text.
    /// </summary>
    protected override void ChangeOutPostStatus(AvaEvent.AvaStatus status)
    {
        Transform pre_war = avaOutPostClone.transform.Find("1");
        Transform war = avaOutPostClone.transform.Find("2");
        Transform tips = avaOutPostClone.transform.Find("tips");

        // Hidden first, so only the statuses below reopen it.
        tips.gameObject.SetActive(false);

        switch (status)
        {
            case AvaEvent.AvaStatus.Initial:
            case AvaEvent.AvaStatus.PrepareRest:
            case AvaEvent.AvaStatus.WaitForBattle:
            case AvaEvent.AvaStatus.InBattle:
            case AvaEvent.AvaStatus.BattleRest:
                pre_war.gameObject.SetActive(false);
                war.gameObject.SetActive(true);
                break;
            default: //AvaEvent.AvaStatus.PreBattle and other
                pre_war.gameObject.SetActive(true);
                war.gameObject.SetActive(false);
                break;
        }

        float limitPadScaleX = 1.5f;
        float fUnitlength = 9.0f;//這個立牌一個字的寬度
        TextMesh text = tips.Find("text").gameObject.GetComponent<TextMesh>();
        Transform pad = tips.Find("tips_01");
        
        if( status == AvaEvent.AvaStatus.Initial )
        {
            tips.gameObject.SetActive(true);
            text.text = KBN.Datas.getArString("AVA.Outpost_deploytroopstitle");
        }

        else if(   status == AvaEvent.AvaStatus.WaitForBattle
                || status == AvaEvent.AvaStatus.InBattle
                || status == AvaEvent.AvaStatus.BattleRest )
        {
            tips.gameObject.SetActive(true);
            text.text = KBN.Datas.getArString("AVA.outpost_Battle");
        }

        // Width grows linearly with the text length: 12 characters give 12 / 9 * 1.5 + 0.2 = 2.2.
        // When the board stays hidden, the width follows whatever text it last held.
        float newPadScale = (float)text.text.Length / fUnitlength * limitPadScaleX + 0.2f; //越長要越寬就靠這個公式啊~
        Vector3 scale = pad.localScale;
        scale.x = newPadScale;
        pad.localScale = scale;
    }

    /// <summary>
    /// When the city returns to the front, the outpost board is resynced with the current AVA
    /// status and the menu drawing and touch input flags are cleared.
    /// </summary>
    public override void toFront()
    {
        base.toFront();
        ChangeOutPostStatus(GameMain.Ava.Event.CurStatus);
        GameMain.singleton.NotDrawMenu = false;
        GameMain.singleton.ForceTouchForbidden = false;
    }

}
