/*
 * Keeps one map object per march of the player's cities in step with the RallyPoint movement
 * lists, placing each between its start and target tile by elapsed time. init records each city's
 * id and starting march count from seed and registers each city's list in m_MovementDic. Each
 * Update then walks every city: checkUpdateObjList drops objects whose marches vanished, AddObj
 * creates objects for new marches, and a state is chosen from march status and type before the
 * position is computed. Objects live in the inherited MoveObjList keyed by march id, with
 * MarchIdsToCity mapping each march id to its source city. A separate pool of world-boss troop
 * objects, parented under one lazily created holder, is torn down in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using UnityEngine;

[System.Serializable]
public class MapMoveAnimMgr : KBN.MapMoveAnimMgr
{
    public float X_ADJUSTMENT;
    public float Z_ADJUSTMENT;
   

    private UnityScript.Lang.Array curMovementList;
    /// <summary>
    /// March count per city index as of the previous frame; checkUpdateObjList compares it with the
    /// fresh list length to detect that marches went away.
    /// </summary>
    private UnityScript.Lang.Array marchNum;
    /// <summary>
    /// City id per city index, in the order of the seed entries "a0", "a1" and so on, so index t in
    /// Update means the same city as in init.
    /// </summary>
    private UnityScript.Lang.Array cityIdArray;

    /// <summary>
    /// Idle pooled objects waiting to be handed out; InitOneTroop moves them to TroopsList_Use and
    /// RemoveOneTroop moves them back.
    /// </summary>
    private List<UnityEngine.GameObject> TroopsList_Base;
    private List<UnityEngine.GameObject> TroopsList_Use;
    /// <summary>
    /// Set once the boss pool is built for the current boss event, and cleared when no boss event
    /// exists so the pool is built again next time.
    /// </summary>
    private bool isHaveInitTroopsPool;
    private  UnityEngine.GameObject troopsPool;

    public MapMoveAnimMgr()
    {
        X_ADJUSTMENT = 1;
        Z_ADJUSTMENT = 0.36f;
        TroopsList_Base = new List<GameObject>();
        TroopsList_Use = new List<GameObject>();
    }
    //八大城市的移动坐标
    public override void init() {
        base.init();
        cityIdArray = new UnityScript.Lang.Array();//better equals Array
        curMovementList = new UnityScript.Lang.Array();//better equals Array
        marchNum = new UnityScript.Lang.Array();//better equals Array

        int i;
        // Each city entry holds its id in element "a0"; the loop reads that id and seeds marchNum
        // with the list's current length, so the first Update deletes nothing unless a list has
        // already shrunk.
        HashObject citiesHashObject = seed["cities"];
        HashObject cityId = null;
        for (i = 0; i < GameMain.instance().getCitiesNumber(); i++)
        {
            //8个城市,第i个城市的cityId
            cityId = citiesHashObject["a"+i];
            //第i个城市的cityId
            cityIdArray.Add(_Global.INT32(cityId["a"+0]));

            //第i个城市里有marchNum_i个出征队伍
            marchNum.Add((RallyPoint.instance().getMoveMentList(_Global.INT32(cityId["a"+0])) as UnityScript.Lang.Array).length);

            //建立一个cityId,cityMarchList_i(第i个城市的出征队伍列表)的键值对  
            m_MovementDic.Add(i, RallyPoint.instance().getMoveMentList(_Global.INT32(cityId["a"+0]))); 
        }
    }

    public override void Update(){
        if (!isInitDone)
            return;

        if (GameMain.instance() == null)
            return;
        GameObject obj = null;
        MapMoveAnim anim = null;
        // A present closeMoveAnim value of zero skips the whole frame; a missing value lets
        // updates run.
        if (seed["closeMoveAnim"] != null && _Global.INT32(seed["closeMoveAnim"].Value) == 0)
            return;
        
        // Whole server seconds resync the clock and Time.deltaTime fills in the fraction between
        // them, e.g. unixtime 1000 sets 1000, three frames of 0.016 give 1000.048, and the next
        // second resets it to 1001.
        if (GameMain.unixtime() > lastUnixTime) {
            lastUnixTime = GameMain.unixtime();
            timeRemainingMS = GameMain.unixtime();
        }
        timeRemainingMS += Time.deltaTime;
        for (int t = 0; t < GameMain.instance().getCitiesNumber(); t++) {
            //第t个城市的出征队伍
            //cityIdArray为各个城市的id，t即表示第t个城市
            curMovementList = RallyPoint.instance().getMoveMentList((int)cityIdArray[t]);
            
            // Must run before marchNum[t] is overwritten below, because it compares last frame's
            // count with the new list.
            checkUpdateObjList(t);
            
            marchNum[t] = curMovementList.length;
            if (curMovementList.length > 0) {
                for (int i = 0; i < curMovementList.length; i++) {
                    MarchVO mvo = (curMovementList[i] as MarchVO);
                    //to return troop
                    if (mvo.marchStatus == (int)MARCH_STATUS.TROOP_RETURN) {
                        // Returned troops are only hidden; their objects stay in MoveObjList until
                        // checkUpdateObjList removes them.
                        if (MoveObjList.Contains(mvo.marchId))
                            deactiveObj(mvo.marchId);
                    }
                    else {
                        // A negative target coordinate skips the march entirely, so no object is
                        // created for it.
                        if (mvo.toXCoord < 0 || mvo.toYCoord < 0) {
                            continue;
                        }

                        Vector2 fromCoor = new Vector2();
                        Vector2 toCoor = new Vector2();

                        // The default route runs from the source city to the target; the win and
                        // lose branch below reverses it.
                        fromCoor = GameMain.instance().getCurCityCoor(mvo.fromCityId);
                        toCoor = new Vector2(mvo.toXCoord, mvo.toYCoord);
                            
                        // AddObj does nothing for a march id already present, so the same object
                        // is reused every frame.
                        AddObj(mvo);
                        obj = MoveObjList[mvo.marchId] as GameObject;
                        anim = obj.GetComponent("MapMoveAnim") as MapMoveAnim;
                        anim.setMarchType(mvo.marchType);
                        anim.setMarchWorldBossId(mvo.worldBossId);

                        //设置目的地类型
                        MapMoveAnim.DestType destType = MapMoveAnim.DestType.CITY; 
                        // Wildness maps to WILDNESS, the inclusive GUILD1 to GUILD8 range and
                        // OUTPOST both map to GUILD, and every other tile type stays CITY.
                        if (mvo.toTileType == (int)MAP_TYPE.WILDNESS){
                            // 野地
                            destType = MapMoveAnim.DestType.WILDNESS;
                        }else if (mvo.toTileType >= (int)MAP_TYPE.GUILD1 &&
                            mvo.toTileType <= (int)MAP_TYPE.GUILD8){
                            // 联盟城市
                            destType = MapMoveAnim.DestType.GUILD;
                        } else if (mvo.toTileType == (int)MAP_TYPE.OUTPOST) {
                            destType = MapMoveAnim.DestType.GUILD;
                        }
                        
                        int state = mvo.marchStatus;
                        // Only this branch activates the object; the other branches leave its
                        // active state as it was, except the final else which hides it.
                        if (state == (int)MARCH_STATUS.TROOP_MARCH || (state == (int)MARCH_STATUS.TROOP_ATTACK_GIVE_UP)) {
                            activeObj(mvo.marchId);
                            if (mvo.marchType == (int)MARCH_TYPE.COLLECT) {
                                anim.setMoveState(MapMoveAnim.MoveState.COLLECTING, destType);
                            }
                            else if (mvo.marchType == (int)MARCH_TYPE.SCOUT) {
                                anim.setMoveState(MapMoveAnim.MoveState.SCOUTING, destType);
                            } else if (mvo.marchType == (int)MARCH_TYPE.REPATRIATE)
                            {
                                anim.setMoveState(MapMoveAnim.MoveState.REPATRIATING, destType);
                            } else if (mvo.marchType == (int)MARCH_TYPE.LEAVE_GUILD)
                            {
                                anim.setMoveState(MapMoveAnim.MoveState.LEAVEGUILDMARCHING, destType);
                            }
                            else {
                                anim.setMoveState(MapMoveAnim.MoveState.MARCHING, destType);
                            }
                        }
                        else if (state == (int)MARCH_STATUS.TROOP_STATION) {
                            if (mvo.marchType == (int)MARCH_TYPE.ATTACK || mvo.marchType == (int)MARCH_TYPE.REINFORCE||mvo.marchType == (int)MARCH_TYPE.TUJUAN || mvo.marchType == (int)MARCH_TYPE.RALLY) {
                                anim.setMoveState(MapMoveAnim.MoveState.FIGHTING, destType);
                                // isFighting keeps fightingTime at the moment the march first
                                // reached the station state, instead of restamping it every frame.
                                if ((mvo.marchType == (int)MARCH_TYPE.ATTACK || mvo.marchType == (int)MARCH_TYPE.TUJUAN) && (!mvo.isFighting)) {
                                    mvo.isFighting = true;
                                    mvo.fightingTime = (int)GameMain.unixtime();
                                }
                            }
                            else if (mvo.marchType == (int)MARCH_TYPE.COLLECT)
                                anim.setMoveState(MapMoveAnim.MoveState.DEFENDING, destType);
                            else if (mvo.marchType == (int)MARCH_TYPE.REPATRIATE)
                                anim.setMoveState(MapMoveAnim.MoveState.REPATRIATING, destType);
                            else if (mvo.marchType == (int)MARCH_TYPE.LEAVE_GUILD)
                                anim.setMoveState(MapMoveAnim.MoveState.LEAVEGUILDMARCHING, destType);
                            else
                                anim.setMoveState(MapMoveAnim.MoveState.DEFENDING, destType);
                        }
                        else if (state == (int)MARCH_STATUS.TROOP_BACK) {
                            obj = MoveObjList[mvo.marchId] as GameObject;
                            anim.setMoveState(MapMoveAnim.MoveState.DEFENDING, destType);
                        }
                        else if (state == (int)MARCH_STATUS.TROOP_ATTACK_WIN || state == (int)MARCH_STATUS.TROOP_ATTACK_LOSE) {
                            obj = MoveObjList[mvo.marchId] as GameObject;
                            // Winning or losing marches head home, so the target tile becomes the
                            // start and the source city the end.
                            fromCoor = new Vector2(mvo.toXCoord, mvo.toYCoord);
                            toCoor = GameMain.instance().getCurCityCoor(mvo.fromCityId);
                            if (mvo.marchType == (int)MARCH_TYPE.REPATRIATE)
                                anim.setMoveState(MapMoveAnim.MoveState.REPATRIATING, destType);
                            else if (mvo.marchType == (int)MARCH_TYPE.LEAVE_GUILD)
                                anim.setMoveState(MapMoveAnim.MoveState.LEAVEGUILDMARCHING, destType);
                            else
                                anim.setMoveState(MapMoveAnim.MoveState.RETURNING, destType, mvo.isWinner);
                        }
                        else{
                            deactiveObj(mvo.marchId);
                        }
                        // Hidden objects are not positioned; obj is the object fetched after
                        // AddObj above.
                        if (!obj.activeSelf)   continue;

                        //queue attack cell attack house time be wrong
                        if ((mvo.marchType == (int)MARCH_TYPE.ATTACK || mvo.marchType == (int)MARCH_TYPE.TUJUAN)
                            &&
                            (mvo.marchStatus == (int)MARCH_STATUS.TROOP_ATTACK_WIN
                                || mvo.marchStatus == (int)MARCH_STATUS.TROOP_MARCH)) 
                        {
                            // Socket-delivered attack data uses the march's own start coordinates
                            // instead of the current city position, and this also replaces the
                            // reversed route of a won attack.
                            if (mvo.isSocketMarchData)
                            {
                                fromCoor = new Vector2(mvo.fromXCoord, mvo.fromYCoord);
                                toCoor = new Vector2(mvo.toXCoord, mvo.toYCoord);
                            }
                        }

                        // needed caches the total duration and is computed only while it is zero,
                        // so later frames reuse it.
                        if (mvo.needed == 0)
                            mvo.needed = mvo.endTime - mvo.startTime;
                        Vector2 delta_coor;
                        // Per-second tile step; e.g. from (10,10) to (20,30) with needed 100 gives
                        // (0.1,0.2), and with 25 seconds left the object sits at (17.5,25).
                        delta_coor = new Vector2((toCoor.x - fromCoor.x) / _Global.FLOAT(mvo.needed),
                            (toCoor.y - fromCoor.y) / _Global.FLOAT(mvo.needed));
                        double needTime = mvo.endTime - timeRemainingMS;
                        // Clamping at zero keeps a march whose end time has passed at its target
                        // instead of overshooting.
                        if (needTime < 0)
                            needTime = 0;
                        float xPos = (float)(_Global.FLOAT(toCoor.x) - needTime * delta_coor.x);
                        float zPos = (float)(_Global.FLOAT(toCoor.y) - needTime * delta_coor.y);

                        //设置的troopsObj的最终位置
                        if (mvo.marchStatus == 2 || mvo.marchStatus == 5 || mvo.marchType == 8 || ((mvo.marchStatus == 1)&&mvo.marchType == 9))
                        {
                            xPos = _Global.FLOAT(toCoor.x);
                            zPos = _Global.FLOAT(toCoor.y);
                        }

                        //x,y坐标
                        obj.transform.position = new Vector3(xOrg + tileWorldWidth * (xPos - 1) + tileWorldWidth * 0.5f, 0f,
                            (yOrg - tileWorldHeight * (zPos - 1)) + tileWorldHeight * 0.5f)+troopOffset;
                        // Tile coordinates map to the centre of a tile: x grows from xOrg by
                        // tileWorldWidth per tile and the world z falls from yOrg as tile y grows,
                        // so tile 1 lands half a tile from the origin; troopOffset is added after.
                        float moveObjcomponentfromx = (xOrg + tileWorldWidth * (fromCoor.x - 1) + tileWorldWidth * 0.5f);
                        float moveObjcomponentfromy = (yOrg - tileWorldHeight * (fromCoor.y - 1) + tileWorldHeight * 0.5f);
                        float moveObjcomponenttox = (xOrg + tileWorldWidth * (toCoor.x - 1)+ tileWorldWidth * 0.5f);
                        float moveObjcomponenttoy = (yOrg - tileWorldHeight * (toCoor.y - 1) + tileWorldHeight * 0.5f);
                        // The component gets both the truncated tile endpoints and the world
                        // endpoints, built with the same mapping as the position above.
                        anim.setTileFromTo((int)fromCoor.x, (int)fromCoor.y, (int)toCoor.x, (int)toCoor.y);
                        anim.setFromTo(new Vector3(moveObjcomponentfromx, 0f, (moveObjcomponentfromy)) +
                            troopOffset, new Vector3(moveObjcomponenttox, 0f,
                            (moveObjcomponenttoy)) + troopOffset);
                     
                    }

                }
            }
        }

    }

    //检查移动列表是否被更新,要将减少的当前知道舍弃该对象,更新移动列表
    //根据实际的驻扎部队队伍，进行删除，清除使用过期的出征队伍
    //核实当前显示队伍是否和城市中队伍一致
    private void checkUpdateObjList(int index) {

        //在队列中找出改变的
        List<int> keys = new List<int>();
        // Work is done only when the count fell since last frame. With an empty list every object
        // belonging to this city is removed; otherwise an object is removed only if every current
        // march comes from the object's city and none has its march id, so objects of other cities
        // are kept.
        if (_Global.INT32(marchNum[index]) > curMovementList.length) {
        
        //通过比较前后队伍数量，队伍数量减少，删除掉显示的对应队伍
        //建立的当前队伍与之前队伍的key-value对
        
            foreach (DictionaryEntry item in MoveObjList) {
                if (curMovementList.length==0) {
                    int tmpindex = _Global.INT32((cityIdArray[index]));
                    if (object.Equals(MarchIdsToCity[item.Key], tmpindex)) {
                        keys.Add((int)item.Key);//记录key值;
                    }
                }else{
                    bool flag = true;
                    int marchId;
                    int fromCityId;
                    
                    for(int i = 0;i < curMovementList.length; i++){
                        marchId =  (curMovementList[i] as MarchVO).marchId;
                        fromCityId = (curMovementList[i] as MarchVO).fromCityId;
                        if (!object.Equals(fromCityId, MarchIdsToCity[item.Key]))
                        {
                            flag = false;
                            break;
                        }
                        if (((int)(curMovementList[i] as MarchVO).marchId) == ((int)item.Key))
                            flag = false;
                    }
                    if (flag)
                        keys.Add((int)item.Key);
                }
            }
        }

        // Removals are collected first and applied after the loop so MoveObjList is not changed
        // while it is being enumerated.
        for (int i = 0; i < keys.Count; i++)
            delObj(keys[i]);
    }
    //队伍的预设池
    private GameObject TroopsPool(){
        // The holder object is created on first use and reused as parent for every pooled troop.
        if(troopsPool==null)
            troopsPool=new GameObject("TroopsPool_own");
        return troopsPool;
    }

    private bool IsHaveInitTroopsPool()
    {
		// While a boss event exists the pool is built once; when the event ends the flag resets,
		// and a later event adds another bossCount objects to TroopsList_Base without clearing the
		// old ones.
		if (GameMain.singleton.IsHaveBossEvent())
        {
            if(!isHaveInitTroopsPool)
            {
                InitTroopsPool();
                isHaveInitTroopsPool = true;
            }
        }
        else
        {
            isHaveInitTroopsPool = false;
        }
        return isHaveInitTroopsPool;
    }

    //初始化队伍的预设情况
    private void InitTroopsPool()
    {
        //世界boss的个数
		int bossCount = GameMain.singleton.GetWorldBossCount();
        // One inactive object per world boss, parented under the holder.
        for (int i = 0; i < bossCount; i++)
        {
            UnityEngine.GameObject troop = Instantiate(troopObjPrefab) as UnityEngine.GameObject;
            troop.name = "worldboss_troop_own";
            troop.SetActive(false);
            troop.transform.parent = TroopsPool().transform;
            TroopsList_Base.Add(troop);
        }
    }

    //初始化队伍
    private  UnityEngine.GameObject InitOneTroop()
    {
        // Returns null whenever no boss event is running, so callers must handle a missing object.
        if(!IsHaveInitTroopsPool())
           return null;
        if(TroopsList_Base != null)
        {
            // An empty pool grows by one object, so a request never fails while the event runs;
            // the first idle object is then activated and moved to the in-use list.
            if (TroopsList_Base.Count <= 0)
            {
                UnityEngine.GameObject troop = Instantiate(troopObjPrefab) as UnityEngine.GameObject;
                troop.name = "worldboss_troop_own";
                troop.SetActive(false);
                troop.transform.parent = TroopsPool().transform;
                TroopsList_Base.Add(troop);
            }
                
            UnityEngine.GameObject go = TroopsList_Base[0] as UnityEngine.GameObject;
            go.SetActive(true);
            TroopsList_Use.Add(go);
            TroopsList_Base.Remove(go);
            return go;
        }
        return null;
    }


    //移除队伍
    private void RemoveOneTroop(UnityEngine.GameObject troop)
    {
        if(troop!=null)
        {
            // Reverses InitOneTroop: reparents, moves the object back to the idle list and hides
            // it; null is ignored.
            troop.transform.parent = TroopsPool().transform;
            TroopsList_Base.Add(troop);
            TroopsList_Use.Remove(troop);
            troop.SetActive(false);   
        }
    }
    
    //销毁队伍
    private void DestroyTroopPool()
    {
        // Destroying the holder also destroys every pooled object parented under it.
        if (troopsPool!=null)   Destroy(troopsPool);
    }

   
    
    private void AddObj(MarchVO mvo) {
        // A new march id is registered in both MoveObjList and MarchIdsToCity, with a fresh copy
        // of troopObjPrefab told its march id and target tile.
        if (!MoveObjList.Contains(mvo.marchId)) {
            MarchIdsToCity.Add(mvo.marchId, mvo.fromCityId);
            MoveObjList.Add(mvo.marchId, Instantiate(troopObjPrefab) as UnityEngine.GameObject);
            GameObject obj = MoveObjList[mvo.marchId] as GameObject;
            MapMoveAnim anim = obj.GetComponent("MapMoveAnim") as MapMoveAnim;
            anim.setMarchid(mvo.marchId);
            anim.setToCoor(mvo.toXCoord, mvo.toYCoord);
            
            Vector2 fromCoor = GameMain.instance().getCurCityCoor(mvo.fromCityId);
            Vector2 toCoor = new Vector2(mvo.toXCoord, mvo.toYCoord);
            float distance = Mathf.Sqrt(Mathf.Pow(tileWorldHeight * (mvo.toYCoord - fromCoor.y), 2) + Mathf.Pow(tileWorldWidth * (mvo.toXCoord - fromCoor.x), 2));
           
            Vector2 dir = new Vector2(toCoor.x - fromCoor.x, toCoor.y - fromCoor.y);
            dir.Normalize();//终点坐标方向
        }
    }

    public override void toFront() {
        // Forwards the call to the MapMoveAnim component of every tracked object.
        foreach (DictionaryEntry item in MoveObjList) {
            GameObject obj = item.Value as GameObject;
            MapMoveAnim anim = obj.GetComponent("MapMoveAnim") as MapMoveAnim;
            anim.toFront();
        }
    }
    
    public override void toBack() {
        // Same as toFront, forwarding toBack to every tracked object.
        foreach (DictionaryEntry item in MoveObjList) {
            GameObject obj = item.Value as GameObject;
            MapMoveAnim anim = obj.GetComponent("MapMoveAnim") as MapMoveAnim;
            anim.toBack();
        }
    }
    
    private void delObj(int marchId) {

        GameObject obj = MoveObjList[marchId] as GameObject;
        MapMoveAnim anim = obj.GetComponent("MapMoveAnim") as MapMoveAnim;
        // onDelete runs on the component before the id is removed from both maps and the object is
        // destroyed.
        if (MoveObjList.Contains(marchId)) {
            anim.onDelete();
            MarchIdsToCity.Remove(marchId);
            Destroy(MoveObjList[marchId] as GameObject);
            MoveObjList.Remove(marchId);
        }
    }

    /// <summary>
    /// Looks up the object by march id and shows it; Update calls this only after AddObj has
    /// registered the id.
    /// </summary>
    private void activeObj(int marchId) {
        GameObject obj = MoveObjList[marchId] as GameObject;
        
        obj.SetActive(true);
    }
    /// <summary>
    /// Hides the object without destroying it, so it keeps its place in MoveObjList.
    /// </summary>
    private void deactiveObj(int marchId) {
        GameObject obj = MoveObjList[marchId] as GameObject;

        obj.SetActive(false);
    }

   
    /// <summary>
    /// Unity calls this when the manager is destroyed, taking the boss troop pool with it.
    /// </summary>
    private void OnDestroy()
    {
        DestroyTroopPool();
    }
}
