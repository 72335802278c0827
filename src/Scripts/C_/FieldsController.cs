/*
 * Builds and keeps the field view of the current city from seed data: a row of building slots at
 * positions 100 upward, plus a castle sprite. Awake gets the field camera, sorts the slots and
 * runs init, tells GameMain the level is loaded, then applies the field scale. init clears old
 * slots and gets the slot count from the castle's maximum-level effect. It fills each slot with a
 * building, an animated one for the slot first in the build queue, or a type-999 placeholder when
 * the seed has no entry. onCastleLevelChanged later swaps the castle sprite and adds placeholders,
 * using groundCnt as shared state.
 */
using KBN;
using UnityEngine;
using System;

[System.Serializable]
public class FieldsController : SlotBuildController
{
    public GameObject castle;

    /// <summary>
    /// Number of filled ground slots, counted from position 100; onCastleLevelChanged only ever
    /// raises it.
    /// </summary>
    private int groundCnt = 0;
	
    [System.NonSerialized]
    public static int CASTLE_SLOT_ID = 1000;
	
    public override void OnEnable()
    {
        MaterialColorScheme.instance.ApplyColorScheme(castle, "FieldBuilding");
    }
	
    override public void Awake()
    {
        base.Awake();
		
        curCamera = GameObject.Find("fieldCamera").camera;
        viewRect = curCamera.pixelRect;
        sortSlot();
        init();
        StartCoroutine(GameMain.instance().onLevelLoaded(3, this));
		
        curScaleFactor = GameMain.instance().getFieldScaleFactor();
        actScale();
		
    }
	
    override public void init()
    {
        // Clears all forty positions 100–139 before groundCnt is recomputed, so slots beyond the
        // new count are removed too.
        for (int i = 100; i < 140; i++)
        {
            destroyOldBuilding(i);
        }
		
        HashObject seed = GameMain.instance().getSeed();
        HashObject buildings = seed["buildings"]["city" + GameMain.instance().getCurCityId()];	//field's level
	
        int maxCastleLv = Building.instance().getMaxLevelForType(0, GameMain.instance().getCurCityId());
        // Effect key "4" of the castle at its maximum level gives the slot count; if it returns
        // 15, positions 100–114 are filled.
        groundCnt = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Building>().getBuildingEffect(0, maxCastleLv, "4");
	 		
        // -1 matches no position, so when the queue is empty no slot is animated.
        int exceptPos = -1;
        var firstEle = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
        if (firstEle != null)
            exceptPos = firstEle.slotId;
		
        HashObject lv;
        int pos = 0;
		
        for (int i = 0; i < groundCnt; i++)
        {
            pos = 100 + i;
            destroyOldBuilding(pos);
            lv = buildings["pos" + pos];
            // A missing seed entry gives a placeholder at level 0; the queued slot animates using
            // only its type a0; other slots use a0 as type and a1 as level.
            if (lv == null)
                addBuilding(pos, 999, 0);
            else if (exceptPos == pos)
                addBuildingAnimation(pos, _Global.INT32(lv["a0"]));
            else
                addBuilding(pos, _Global.INT32(lv["a0"]), _Global.INT32(lv["a1"]));
			
        }
		
        this.changeCastleDisplay(getCastleLevel(buildings));
		
        // City order parity picks texture set 1 or 2: order 3 gives 2 - 1 = 1, order 4 gives 2 - 0
        // = 2.
        this.renderer.material.mainTexture = TextureMgr.instance().LoadTexture("c" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "_f_1", TextureType.MAP17D3A_TILE);
        MaterialColorScheme.instance.ApplyColorScheme(this.renderer, "FieldBackground");
        if (_Global.IsLowEndProduct() == false)
        {
            Transform temp = this.transform.Find("water");
            if (temp != null)
            {
                // Destroy takes effect at the end of the frame, so the old object is renamed to
                // keep a later Find("water") from returning it.
                UnityEngine.Object.Destroy(temp.gameObject);
                temp.gameObject.name = "Destroyed";
                temp.gameObject.transform.name = "Destroyed";
            }
            string texname = "w" + (2 - (GameMain.instance().getCurCityOrder() % 2)) + "_f_1";
            var water = TextureMgr.instance().loadAnimationSprite(texname, "Water");
            if (water != null)
            {
                water = (GameObject)UnityEngine.Object.Instantiate(water);
                water.name = "water";
                water.transform.parent = this.transform;
                water.transform.localPosition = new Vector3(0, 1, 0);
                water.transform.localRotation = new Quaternion(0, 0, 0, 0);
                water.transform.localScale = new Vector3(1, 1, 1);
            }
			
        }
		
        SetLevelObjsVisible(false);
		
    }
	
    override protected GameObject instantiateBuilding(int buildingTypeId, int level)
    {
        GameObject building = null;
		
        //sky
        if (buildingTypeId == 999)
        {
            building = (GameObject)UnityEngine.Object.Instantiate(groundSlot);
            GameObject skyObj = TextureMgr.instance().loadAnimationSprite("c1_999_1_1", "Building");
            skyObj = (GameObject)UnityEngine.Object.Instantiate(skyObj);
            skyObj.name = "building";
            skyObj.transform.parent = building.transform;
            skyObj.transform.localPosition = new Vector3(0, 0, 0);
            skyObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            skyObj.transform.localScale = new Vector3(1, 1, 1);
            MaterialColorScheme.instance.ApplyColorScheme(building, "FieldBuilding");
            return building;
        }
		
        building = (GameObject)UnityEngine.Object.Instantiate(normalBuilding);
		
        string texName = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, level);
        var obj = TextureMgr.instance().loadAnimationSprite(texName, "Building");
		
        if (obj != null)
        {
            obj = (GameObject)UnityEngine.Object.Instantiate(obj);
            obj.name = "building";
            obj.transform.parent = building.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            MaterialColorScheme.instance.ApplyColorScheme(building, "FieldBuilding");
            return building;
        }
		
        MaterialColorScheme.instance.ApplyColorScheme(building, "FieldBuilding");
		
        //level
        GameObject levelObj = building.transform.Find("level").gameObject;
        HashObject prestigeInfo = GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(buildingTypeId, level);
        int prestige = Convert.ToInt32(prestigeInfo["prestige"].Value);
        int prestigeLv = Convert.ToInt32(prestigeInfo["level"].Value);
        // The prestige level is split into digits for display: prestigeLv 23 gives tens 2 and rem
        // 3.
        int tens = prestigeLv / 10;
        int rem = prestigeLv % 10;
        showLevelObj(levelObj, tens, rem, prestige);
		
        return building;
    }
	
    override public void hitSlot(RaycastHit raycastHit)
    {
        // The castle is matched by object name and reported with CASTLE_SLOT_ID instead of a slot
        // position.
        if (raycastHit.transform.name == "CastleBuilding")
        {
            addHitEffect(raycastHit.transform.gameObject, CASTLE_SLOT_ID);
        }
        else
            base.hitSlot(raycastHit);
    }
	
    private void changeCastleDisplay(int level)
    {
        string texName = Building.instance().getCastleImgNameForField(GameMain.instance().getCurCityOrder(), level);
        var obj = TextureMgr.instance().loadAnimationSprite(texName, "Building");
        if (obj != null)
        {
            // The old castle child is destroyed only once a new sprite has loaded, so a failed
            // load leaves the old castle shown.
            UnityEngine.Object.Destroy(castle.transform.Find(CASTLE_SLOT_ID + string.Empty).gameObject);
            obj = (GameObject)UnityEngine.Object.Instantiate(obj);
            obj.name = CASTLE_SLOT_ID + string.Empty;
            obj.transform.parent = castle.transform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            MaterialColorScheme.instance.ApplyColorScheme(obj, "FieldBuilding");
        }
    }
	
    private int getCastleLevel(HashObject buildings)
    {
        // "a" + 1 reads field a1 of pos0, the castle's level.
        return _Global.INT32(buildings["pos0"]["a" + 1]);
    }
	
    public override void onCastleLevelChanged(int newLevel)
    {
		
        changeCastleDisplay(newLevel);
		
        var maxCnt = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Building>().getBuildingEffect(0, newLevel, "4");
        // Slots only grow, and new ones start at groundCnt so existing slots are kept; groundCnt
        // 10 and maxCnt 12 add positions 110 and 111.
        if(maxCnt > groundCnt)
        {
            for (int i = groundCnt; i < maxCnt; i++)
            {
                addBuilding(100 + i, 999, 0);
            }
            groundCnt = maxCnt;
        }
		
    }
	
    override public void Unload()
    {
        // Frees the background texture loaded in init and the field camera found in Awake.
        Resources.UnloadAsset(this.renderer.material.mainTexture);
        UnityEngine.Object.Destroy(curCamera.gameObject);
    }
}
