/*
 * Lays out a slot-based city map: building objects are created at the positions of "PosSlotN"
 * children, the camera pans within bounds set by two corner markers, and fade effects run for taps
 * and prestige upgrades. addBuilding and addBuildingAnimation first destroy the child named by the
 * slot number, then create an object, reparent it and rename it to that number. Later lookups such
 * as setAnimation, hitSlot and getBuildingPos find it by that name. Touch release stores a speed
 * that Update decays each frame through move, which clamps every shift with edgeCheck. effectList
 * is shared: hitSlot and addPrestigeEffect fill it, and Update advances and prunes it while the
 * fade callbacks toggle the global touch lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

public class SlotBuildController : GestureController, FadeInAndOutDelegate {
	/// <summary>
	/// One fade effect object shared by every instance and reused for each tap; OnFadeOutFinish
	/// reports a slot hit only when the finishing fade is this one.
	/// </summary>
	[System.NonSerialized] protected static FadeInAndOut hitEffect;
	public GameObject groundSlot = null;
	public GameObject normalBuilding = null;
	public GameObject leftTop = null;
	public GameObject rightBottom = null;
	public GameObject normalBuildingPrestigeTransAni = null;
	public GameObject normalBuildingAni = null;
	
	protected Hashtable materialTable = null;
	/// <summary>
	/// Fades in progress, both tap and prestige ones; Update advances and removes them, and hitSlot
	/// scans it for prestige fades on the tapped slot.
	/// </summary>
	protected Array effectList = null;
	/// <summary>
	/// Latest object per slot id, read by SetLevelObjsVisible; it is created in the constructor, so
	/// it exists before Awake runs.
	/// </summary>
	protected Dictionary<int,GameObject> buildingObjs = null;
	/// <summary>
	/// Set by edgeCheck whenever a pan had to be clamped, then passed to the icon hider in move.
	/// </summary>
	private bool onEdge;
	/// <summary>
	/// Per-frame inertia after a drag ends: onMoveEnd sets both values, Update subtracts the
	/// acceleration from the speed until the speed is no larger, and onTouchBegin zeroes both.
	/// </summary>
	private Vector3 moveAcceleration;
	private Vector3 moveSpeed;
	
	/// <summary>
	/// Fades with this tag neither lock nor unlock touch input, and they block taps on their slot
	/// in hitSlot.
	/// </summary>
	[System.NonSerialized] protected static string PRESTIGE_EFFECT_TAG = "prestige";
	
	public SlotBuildController() {
		buildingObjs = new Dictionary<int,GameObject>();
	}
	
	public override void Awake() {
		base.Awake();
		materialTable = new Hashtable();
		effectList = new Array();
	}
	
	/// <summary>
	/// Builds the map rectangle on the X/Z plane from the two corner markers, e.g. leftTop at x
	/// -10, z 20 and rightBottom at x 30, z -5 give xMin -10, xMax 30, yMin -5, yMax 20.
	/// </summary>
	private void updateCloudRange() {	
		Rect rect = new Rect();
		rect.xMin = leftTop.transform.position.x;
		rect.yMin = rightBottom.transform.position.z;
		rect.xMax = rightBottom.transform.position.x;
		rect.yMax = leftTop.transform.position.z;
		GameMain.instance().cloudMgr.setRange(rect);
	}
	
	/// <summary>
	/// Same rectangle as updateCloudRange, plus the current zoom converted to float for the bird
	/// manager.
	/// </summary>
	private void updateBirdRange( object curScaleFactor ) {	
		Rect rect = new Rect();
		rect.xMin = leftTop.transform.position.x;
		rect.yMin = rightBottom.transform.position.z;
		rect.xMax = rightBottom.transform.position.x;
		rect.yMax = leftTop.transform.position.z;
		GameMain.instance().birdMgr.setRange(rect, System.Convert.ToSingle( curScaleFactor ) );
	}

	/// <summary>
	/// Insertion-sorts children whose names contain "PosSlot" by descending z, then gives each a
	/// height from its rank, so slots nearer the bottom of the map sit higher. For example, z
	/// values 5, 3 and 1 get y values 2.0, 2.1 and 2.2.
	/// </summary>
	protected override void sortSlot() {
		Array sortList = new Array(100);
		int length = 0;
		foreach ( Transform child in transform ) {
			if ( child.name.Contains("PosSlot") ) {
				if ( length == 0 ) {
					sortList[0] = child;
				} else {
					bool insert = false;
					for ( int i = 0; i < length; ++i ) {
						// Strict comparison, so a slot with equal z stays behind the one found
						// earlier.
						if ( child.position.z > ( sortList[i] as Transform ).position.z ) {
							// Shifts the entries from i onward one place right to open index i.
							for ( int j = length; j > i; --j ) {
								sortList[j] = sortList[j-1];
							}
							sortList[i] = child;
							insert = true;
							break;
						}
					}
					
					// No stored slot had a smaller z, so this one goes at the end.
					if ( !insert ) {
						sortList[length] = child ;
					}	
				}
				
				length = length + 1;
			}
		}
		
		for ( int i = 0; i < length; ++i ) {
			float floatY;
			Vector3 vTrans;
			// PosSlot1 still takes its sorted index, so the slot after it skips one 0.1 step.
			if ( ( sortList[i] as Transform ).name == "PosSlot1" ) { //攻城slot1不需要浮0.1
				floatY = 1; 
				vTrans = ( sortList[i] as Transform ).position;
				vTrans.y = floatY;
				( sortList[i] as Transform ).position = vTrans;			
				continue;
			}
		
			floatY = 2 + 0.1f * i;
			vTrans = ( sortList[i] as Transform ).position;
			vTrans.y = floatY;
			( sortList[i] as Transform ).position = vTrans;
		}
	}
	
	protected override void move( Vector3 touchTrans ) {
		// Panning is ignored while the verify menu is showing.
		if (VerifyMenu.GetInstance().gameObject.active == true) return;
	
		if ( Application.platform == RuntimePlatform.Android )
			touchTrans *= 6;
			
		// Android input is scaled by 6 before the shared speed factor is applied.
		touchTrans *= getMoveMapAddSpeed();
		Vector3 trans = edgeCheck( touchTrans );
		
		MenuMgr.getInstance().MainChrom.iconHider.MapMoved( onEdge );
	
		// The camera moves opposite to the clamped shift, so a fully clamped pan leaves it where
		// it is.
		if ( trans.magnitude > 0 )
			curCamera.transform.Translate( -trans, Space.World );
	}
	
	protected override void moveComponentWithCamera( Vector3 trans ) {

	}
	
	// 地图滑动，边缘检查
	protected override Vector3 edgeCheck(Vector3 trans) {
		// Simulates the pan by moving the corner markers instead of the camera and checks where
		// they would project. Shifting a marker by trans is the same on screen as moving the
		// camera by -trans, which is what move does.
		Vector3 moveTrans = trans;
		// downPixel is the gap between the camera rect's top and the screen top, so height below
		// equals pixelRect.yMax. For example, a 1080-high screen with a rect top at 1000 needs the
		// top-left marker to project at y 1000 or above.
		float downPixel = Screen.height - curCamera.pixelRect.yMax;
		float upPixel = curCamera.pixelRect.y;
		Transform compTrans = leftTop.transform;
		// 检查 左上角
		compTrans.Translate(trans, Space.World);
		onEdge = false;
		bool bStop = false;
		bool bCheckStop = false;
		
		Vector3 screenPos = curCamera.WorldToScreenPoint(compTrans.position);
		Vector3 moveWorldPos;
		
		if (screenPos.x > 0) { // 超出 左边界
		 	screenPos.x = 0;
		 	bStop = true;
		}
		
		int height = (int)(Screen.height - downPixel); //缩小高度 使边界延伸回到底部 
		
		if (screenPos.y < height ) { // 超出 上边界
		 	screenPos.y = height;
		 	bCheckStop = true;
		}
		
		// Restores leftTop, so the clamped move below is measured from its real position.
		compTrans.Translate(trans * (-1), Space.World);
		
		if (bStop  || bCheckStop) {
			// screenPos keeps the depth from WorldToScreenPoint, so the clamped point maps back
			// onto the marker's depth. The allowed move is the gap to it, with height removed.
			moveWorldPos = curCamera.ScreenToWorldPoint(screenPos);
			moveTrans = moveWorldPos - compTrans.position;
			moveTrans.y = 0;
			onEdge = true;
		}
		
		// The second check is skipped only when both the left and the top limits were hit.
		if (!bStop || !bCheckStop) {
			bool bStop2 = false;
			compTrans = rightBottom.transform;
			// Tests the bottom-right marker against the move that may already have been reduced by
			// the first check.
			compTrans.Translate(moveTrans, Space.World);
			
			screenPos = curCamera.WorldToScreenPoint(compTrans.position);
			
			// Unity screen y grows upward, so the bottom-right marker must stay at or right of the
			// screen width and at or below the camera rect's bottom.
			if (screenPos.x < Screen.width) { // 超出 右边界
		 		screenPos.x = Screen.width;
		 		bStop2 = true;
			}
			
			if (screenPos.y > upPixel) { // 超出 下边界
		 		screenPos.y = upPixel;
		 		bStop2 = true;
			}
		
		
			compTrans.Translate(moveTrans * (-1), Space.World);
		
			if (bStop2) {
				moveWorldPos = curCamera.ScreenToWorldPoint(screenPos);
				moveTrans = moveWorldPos - compTrans.position;
				moveTrans.y = 0;
				onEdge = true;
			}
			
		}
		return moveTrans;
	}

	[Boo.Lang.DuckTyped()]
	public override object addBuildingAnimation (int slotId, int buildingTypeId) {
		destroyOldBuilding(slotId);

		Transform posSlot = this.transform.Find ("PosSlot" + slotId);
		if( posSlot == null ) {
			return null;
		}
		
		GameObject obj = instantiateBuildingAnimation( buildingTypeId );
		addChildObjWithBuilding(obj, slotId, posSlot.localPosition);
		BuildingDecMgr.DecrationInfor needDecInfor = BuildingDecMgr.getInstance().needDecration(buildingTypeId);
		if (needDecInfor != null) {
			showDecration(needDecInfor, obj);
		} else {
			hideDecration(needDecInfor, obj);
		}
		return null;
	}

	/// <summary>
	/// Non-prestige fades lock touch input until OnFadeOutFinish or Update releases it.
	/// </summary>
	public override void OnFadeOutStart(
		FadeInAndOut fadeInAndOut
		, Hashtable userData
	){
		if ( PRESTIGE_EFFECT_TAG != fadeInAndOut.tag )
			KBN.GameMain.singleton.TouchForbidden = true;
	}
	
	public override void OnFadeOutFinish(
		FadeInAndOut fadeInAndOut
		, Hashtable userData
	){
		if ( PRESTIGE_EFFECT_TAG != fadeInAndOut.tag )
			KBN.GameMain.singleton.TouchForbidden = false;
	
		if ( fadeInAndOut != hitEffect )
			return;
		
		// The slot stored by addHitEffect; the tap only counts once the hit fade has finished.
		int hitSlotId = (int)userData[ "hitSlotId" ];
		GameMain.instance().onHitSlot( hitSlotId );
	}
	
	/// <summary>
	/// Spawns the prestige transition at the slot's world position with the prefab's own rotation,
	/// active only if this controller is, and parented under it.
	/// </summary>
	protected override GameObject genPrestigeAni( Transform posTransform ) {

		GameObject newObj = GameObject.Instantiate(normalBuildingPrestigeTransAni
														, posTransform.position
														, normalBuildingPrestigeTransAni.transform.localRotation ) as GameObject;

		newObj.SetActiveRecursively(this.gameObject.active);
		newObj.transform.parent = this.transform;
		return newObj;
	}
	
	public override void addPrestigeAniWithBuilding(
		int slotId
		, int buildingTypeId
		, int buildingLevel
	){
		// Tries the built object named by the slot number first and falls back to the PosSlot
		// marker.
		Transform posSlot = this.transform.Find(slotId.ToString());
		if( posSlot == null ) {
			posSlot = this.transform.Find("PosSlot" + slotId);
		}
		
		if ( posSlot == null ) {
			return;
		}		
				
		GameObject prestigeAni = null;
		// Slot 37 gets no scale bump and no transition animation. Other slots grow by 0.1 in y on
		// every call, e.g. 1.0, then 1.1, then 1.2.
		if( slotId != 37 ) {
			float addBeforeScaleValue = posSlot.localScale.y + 0.1f;
			Vector3 vectorValue = posSlot.localScale;
			vectorValue.y = addBeforeScaleValue;
			posSlot.localScale = vectorValue;
			prestigeAni = genPrestigeAni( posSlot );

			if (prestigeAni == null) {
				return;
			}
		}
		
		// Rebuilds the slot and starts the prestige fade even when slot 37 skipped the animation.
		addPrestigeEffect( slotId, buildingTypeId, buildingLevel );
	}
	
	protected override void addPrestigeEffect(
		int slotId
		, int buildingTypeId
		, int buildingLevel
	){
		// Rebuilds the slot through addBuilding, so the fade targets the new object.
		GameObject obj = addBuilding( slotId, buildingTypeId, buildingLevel );
		
		FadeInAndOut effect = new FadeInAndOut();
		effect.tag = PRESTIGE_EFFECT_TAG;
		effect.fadeInTime = 40;
		// Being prestige-tagged, this fade does not touch the touch lock. Its slotId entry makes
		// hitSlot ignore taps on the slot until Update removes it.
		effect.fadeOutTime = 120;
		effect.myDelegate = this;
		
		Hashtable userData = new Hashtable();
		userData.Add( "slotId", slotId );
		effect.userData = userData;
		
		// addChildObjWithBuilding renamed the inner "building" child to the slot number, which is
		// what this finds.
		GameObject building = obj.transform.Find(slotId.ToString()).gameObject;
		GameObject texSprite = null;
		
		// Type 19 fades its "wall" child; other types fade the child named by the current image
		// name, or the whole building if no such child exists.
		if ( 19 != buildingTypeId )
		{
			string imgName = Building.instance().getBuildingImgName(GameMain.instance().getCurCityOrder(), buildingTypeId, buildingLevel);
			if(building.transform.Find(imgName)!=null)
			{
				texSprite = building.transform.Find(imgName).gameObject;
			}
			else
			{
				texSprite = building;
			}
		}
		else
		{
			texSprite = building.transform.Find("wall").gameObject;
		}

		if ( texSprite == null ) {
			Debug.Log( "This prefab missed TKsprite" );
		}else {
			effect.addGameObject(texSprite, texSprite);
			effectList.Add(effect);
			SoundMgr.instance().PlayEffect("KBN_elevate","Audio/");
		}
	}

	public override GameObject addBuilding(int slotId, int buildingTypeId, int buildingLevel) {
		destroyOldBuilding(slotId);
		
		Transform posSlot = this.transform.Find("PosSlot" + slotId);
		if( posSlot == null ) {
			return null;
		}
		
		GameObject buildingPrefab = null;
		
		// Special slots choose their own factory; slots 36 and 38 use theirs only in the main city
		// and otherwise fall to the generic one. As defined in this class, the generic, hero
		// house, notice pad and outpost factories return null.
		if (slotId == 99) {
			buildingPrefab = instantiateHeroHouse();
		} else if(slotId == 34){
			buildingPrefab = instantiateAvaOutPost();
		} else if(slotId == 33){
			buildingPrefab = instantiateNoticePad( posSlot );
		} else if(slotId == 36 && GameMain.instance().isMainCity()) {
			buildingPrefab = instantiateMonter( posSlot );
		} else if(slotId == 38 && GameMain.instance().isMainCity()) {
			buildingPrefab = instantiateMonthlyCard( posSlot );
		} else if(slotId == 37) {
			buildingPrefab = instantiateTechnologyTree( posSlot ,buildingTypeId ,buildingLevel );
		} else {
			buildingPrefab = instantiateBuilding(buildingTypeId, buildingLevel);
		}

		// The old object is already gone, so a null result leaves the slot empty and unregistered.
		if(buildingPrefab == null) {
			return buildingPrefab;
		}
		
		addChildObjWithBuilding(buildingPrefab, slotId, posSlot.localPosition);
		setAnimation(buildingTypeId, buildingPrefab, slotId);
		
		BuildingDecMgr.DecrationInfor needDecInfor = BuildingDecMgr.getInstance().needDecration(buildingTypeId);
		if (needDecInfor != null) {
			showDecration(needDecInfor, buildingPrefab);
		} else {
			hideDecration(needDecInfor, buildingPrefab);
		}
		
		AddBuildingObj( slotId,buildingPrefab );
		
		// Level badges start hidden; SetLevelObjsVisible shows them only while the map is dragged.
		Transform levelObj = buildingPrefab.transform.Find("level");
		if( levelObj != null ) {
			levelObj.gameObject.SetActiveRecursively( false );
		}

		return buildingPrefab;
	}
	
	/// <summary>
	/// Returns a clone of the slot marker holding the sprite as a child named "building" at local z
	/// 2.5. addChildObjWithBuilding then reparents the clone and renames both.
	/// </summary>
	public override GameObject instantiateMonter(Transform posSlot)
	{
		GameObject monter = TextureMgr.instance().loadAnimationSprite("Monster", "Building");
		Transform newPosSlot = null;
		if (monter != null) 
		{
			newPosSlot = Instantiate(posSlot) as Transform;
			GameObject obj = Instantiate(monter) as GameObject;
			obj.name = "building";
			obj.transform.parent = newPosSlot;
			obj.transform.localPosition = new Vector3( 0, 0,2.5f );
			monter = null;
			MaterialColorScheme.instance.ApplyColorScheme( obj , "CityBuilding" );
			TextureMgr.instance().unloadUnusedAssets();
			return newPosSlot.gameObject;
		} 
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Same pattern as instantiateMonter, with the sprite at local z 3.
	/// </summary>
	public override GameObject instantiateMonthlyCard(Transform posSlot)
	{
		GameObject monthlycard = TextureMgr.instance().loadAnimationSprite("MonthCard", "Building");
		Transform newPosSlot = null;
		if (monthlycard != null) 
		{
			newPosSlot = Instantiate(posSlot) as Transform;
			GameObject obj = Instantiate(monthlycard) as GameObject;
			obj.name = "building";
			obj.transform.parent = newPosSlot;
			obj.transform.localPosition = new Vector3( 0, 0, 3 );
			monthlycard = null;
			MaterialColorScheme.instance.ApplyColorScheme( obj , "CityBuilding" );
			TextureMgr.instance().unloadUnusedAssets();
			return newPosSlot.gameObject;
		} 
		else
		{
			return null;
		}
	}

	public override GameObject instantiateTechnologyTree( Transform posSlot, int buildingTypeId, int buildingLevel )
	{
		// Nothing is built until technology building data exists.
		if( !Technology.instance().isHaveTechBuildingData() ) return null;
		
		GameObject building = instantiateBuilding( buildingTypeId, buildingLevel );
		if( building != null )
		{
			// The slot clone becomes the building's parent, but the building itself is returned.
			Transform newPosSlot = Instantiate(posSlot) as Transform;
			building.transform.parent = newPosSlot;
			building.transform.localPosition = new Vector3( 0, 0, 0 );
		}
		return building;
	}

	/// <summary>
	/// With an object, only that object is decorated. Without one, the child named by
	/// decInfor.slotId is decorated when it is 0 or more, and in every case each building of that
	/// type in the current city is also decorated, found by its "a2" slot number.
	/// </summary>
	public override void showDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj) {
		if (obj != null) {
			priv_showDecrationWithObj(decInfor, obj);
		} else {
			if(decInfor.slotId >= 0) {
				GameObject childObj = this.transform.Find(decInfor.slotId + "").gameObject;
				priv_showDecrationWithObj(decInfor, childObj);
			}
			
			
			int cityId = GameMain.instance().getCurCityId();
			Array buildingArray = Building.instance().getAllOfType(decInfor.buildingType, cityId);
			string attKey = "a2";
			
			foreach( HashObject i in buildingArray)
			{
				int slotIdString = KBN._Global.INT32(i[attKey]);
				GameObject childObj = this.transform.Find(slotIdString+"").gameObject;
				priv_showDecrationWithObj(decInfor, childObj);
			}
		}
	}
	
	/// <summary>
	/// Needs a "decration" child to hold the sprite; missing objects, holders or sprites just
	/// return.
	/// </summary>
	private void priv_showDecrationWithObj(BuildingDecMgr.DecrationInfor decInfor, GameObject gObj) {
		if (gObj == null) {
			return;
		}
		Transform parentTrans = gObj.transform.Find("decration");
		if (parentTrans == null) {
			return;
		}
		GameObject decGOj = TextureMgr.instance().loadAnimationSprite(decInfor.textureName, "Decoration");
		if (decGOj != null) {
			decGOj = Instantiate(decGOj) as GameObject;
			decGOj.name = decInfor.textureName;
			decGOj.transform.parent = parentTrans;
			decGOj.transform.localPosition = new Vector3(0, 1, 1);
			decGOj.transform.localRotation = new Quaternion(0, 0, 0, 0);
			decGOj.transform.localScale = new Vector3(1 ,1, 1);
		}
	}
	
	/// <summary>
	/// Targets are chosen in order of precedence: the given object, else the slot's child, else
	/// every building of the type in the current city.
	/// </summary>
	public override void hideDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj) {
		if (obj != null) {
			priv_hideDecrationWithObj(decInfor, obj);
		} else if (decInfor.slotId >= 0) {
			GameObject childObj = this.transform.Find(decInfor.slotId + "").gameObject;
			priv_hideDecrationWithObj(decInfor, childObj);
		} 
		else {
			int cityId = GameMain.instance().getCurCityId();
			Array buildingArray = Building.instance().getAllOfType(decInfor.buildingType, cityId);
			string attKey = "a2";
			
			foreach( HashObject i in buildingArray)
			{
				int slotId = KBN._Global.INT32(i[attKey]);
				GameObject childObj = this.transform.Find(slotId+"").gameObject;
				priv_hideDecrationWithObj(decInfor, childObj);
			}
		}
	}
	
	private void priv_hideDecrationWithObj(BuildingDecMgr.DecrationInfor decInfor, GameObject gObj) {
		if (gObj == null) {
			return;
		}
		
		Transform decGOj = gObj.transform.Find("decration");
		if (decGOj == null) {
			return;
		}
		
		// Unity defers Destroy to the end of the frame, so the child list stays intact while it is
		// iterated.
		foreach (Transform iterTrans in decGOj){
			Destroy(iterTrans.gameObject);
		}
	}
	
	protected override void addChildObjWithBuilding(
			GameObject child
			, int slotId
			, Vector3 position 
	){
		// New children follow the controller's active state, so objects built while it is hidden
		// stay hidden.
		child.SetActiveRecursively(this.gameObject.active);
		Transform parentTrans = this.transform.Find("buildsParent");
		// The slot's local position is applied under "buildsParent". Reparenting to this
		// afterwards keeps that world position.
		child.transform.parent = parentTrans;
		child.transform.localPosition = position;
		child.transform.localScale = new Vector3( 1 ,1, 1);
		child.transform.parent = this.transform;
		
		Transform insideObj = child.transform.Find("building");
		if(insideObj != null) {
			// Renaming the inner child and the outer object to the slot number gives the "N/N"
			// path used by getBuildingPos, setAnimation and addPrestigeEffect.
			insideObj.name = ""+ slotId;
		}
		child.name = ""+ slotId;
	}

	public override void removeBuilding(int slotId) {
		// Rebuilds the slot with type 999 at level 0; the old object is always destroyed first.
		addBuilding(slotId, 999, 0 );
	}
	
	protected override void destroyOldBuilding(int slotId) {
		Transform oldParentTrans = this.transform.Find(""+ slotId);
		if(oldParentTrans != null) {
			GameObject destroyedObj = oldParentTrans.gameObject;
			GameObject.Destroy(destroyedObj);
			// Destroy only takes effect at the end of the frame, so the rename keeps a same-frame
			// Find by slot number from returning this object instead of its replacement.
			destroyedObj.name = "Destroyed";
			destroyedObj.transform.name = "Destroyed";
		}
	}

	protected override void setAnimation( int _buildingTypeId , GameObject _obj , int _slotId) {
		bool can = false;
		bool isOpen = false;
		QueueItem item;
		// Only research (11), barracks (13), healing (22) and technology (23) buildings get a
		// queue state; other types return unchanged.
		switch(_buildingTypeId) {
			case 11 : 
			item = Research.instance().getItemAtQueue(0, GameMain.instance().getCurCityId());
			isOpen = item != null;
			can = true;
			break;
			case 13 : 
			item = Barracks.instance().Queue.FirstByCityId(GameMain.instance().getCurCityId());
			isOpen = item != null;
			can = true;
			break;
			case 22 :
			isOpen = HealQueue.instance().NeedShowAnimation;
			can = true;
			break;
			case 23 :
			item = Technology.instance().getFirstQueue();
			isOpen = item != null;
			can = true;
			break;
		}

		if( !can ) {
			return;
		}
		Transform setPartent = _obj.transform.Find(""+_slotId);
		GameObject sendMessageObj = setPartent.gameObject;
		if( isOpen ) {
			// DontRequireReceiver means a building without a SetState handler ignores the message
			// instead of logging an error.
			sendMessageObj.SendMessage("SetState", "Open",  SendMessageOptions.DontRequireReceiver);
		} else {
			sendMessageObj.SendMessage("SetState", "Close", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	protected override GameObject instantiateBuilding(int buildingTypeId, int level) {
		// Returns no object.
		return null;
	}
	
	protected override GameObject instantiateHeroHouse() {
		return null;
	}
	
	protected override GameObject instantiateNoticePad( Transform parent ) {
		return null;
	}
	
	protected override GameObject instantiateAvaOutPost() {
		return null;
	}
		
	public override void playAnimationOfSprite(int buildingTypeId) {
	}
	
	// 普通建筑动画
	protected override GameObject instantiateBuildingAnimation(int buildingTypeId) {
		GameObject buildingPrefab = null;
		// Type 19 gets the bare animation container; every other type gets a "b_ani1_bg" sprite
		// named "building", so addChildObjWithBuilding can rename it.
		buildingPrefab = GameObject.Instantiate(normalBuildingAni) as GameObject;
		
		switch( buildingTypeId ) {
			case 19:
				break;
			default:
				GameObject buildingObj = TextureMgr.instance().loadAnimationSprite("b_ani1_bg", "BuildingAnimation");
				if (buildingObj != null) {
					buildingObj = Instantiate( buildingObj ) as GameObject;
					buildingObj.name = "building";
					buildingObj.transform.parent = buildingPrefab.transform;
					buildingObj.transform.localPosition = new Vector3(0, 0, 0);
					buildingObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
					buildingObj.transform.localScale = new Vector3(1 ,1, 1);
				}
				
				break;
		}

		return buildingPrefab;
	}
	
	public override void hitSlot( RaycastHit raycastHit )
	{
		if ( raycastHit.transform.name == "LoadingCampaign"  )
		{
			return;
		}
		
		// The particle effect plays for every hit except "LoadingCampaign", including the ones
		// rejected below.
		ParticalEffectMgr.getInstance().playEffect(1);
	
		// A parent still named "building" has not been renamed to a slot number, so there is no
		// slot to report.
		if ( raycastHit.transform.parent.name == "building" )
		{
			return;
		}
		
		if ( hitEffect != null )
		if ( !hitEffect.finished() )
		{
			return;
		}
		
		int slotId = 0;
		string transformName = raycastHit.transform.parent.name;
		// The hit collider's parent is the renamed slot object, so its name is the slot number.
		slotId = KBN._Global.INT32( raycastHit.transform.parent.name );
		
		foreach ( FadeInAndOut iEff in effectList )
		if ( iEff.tag == PRESTIGE_EFFECT_TAG )
		if ( object.Equals( iEff.userData[ "slotId" ], slotId ) )
		{
			return;
		}

		addHitEffect( raycastHit.transform.gameObject, slotId );
		// Scene level 5 plays no tap sound.
		if ( GameMain.instance().curSceneLev() != 5 )
		SoundMgr.instance().PlayEffect("on_tap","Audio/");
	}
	
	public override void addHitEffect( GameObject obj, int slotId )
	{
		// The shared effect is created once, with the first instance that reaches this as its
		// delegate.
		if( hitEffect == null)
		{
			hitEffect = new FadeInAndOut();	
			hitEffect.myDelegate = this;
			hitEffect.userData = new Hashtable();
		}
		
		effectList.Add( hitEffect );
		
		// The stored slot is replaced so that OnFadeOutFinish reports only the latest tap.
		hitEffect.userData.Clear();
		hitEffect.userData.Add( "hitSlotId", slotId );
		
		hitEffect.addGameObject( obj, obj );
	}

	public override void Update() {
		if ( GameMain.instance() == null ) {
			return;	
		}
		base.Update();
		GameMain.instance().updateAni();
		
		// Iterates backward so RemoveAt does not skip the next entry.
		for ( int i = effectList.length-1; i >= 0 ; --i )
		{
			FadeInAndOut iFadeInAndOut = effectList[ i ] as FadeInAndOut;
			
			if ( iFadeInAndOut != null )
			{
				if ( iFadeInAndOut.finished() )
				{
					effectList.RemoveAt( i );
					
					// A finished non-prestige fade releases the touch lock here as well.
					if ( PRESTIGE_EFFECT_TAG != iFadeInAndOut.tag )
						KBN.GameMain.singleton.TouchForbidden = false;
				}
				else
					iFadeInAndOut.Update();
			}
		}
		// The speed falls by a tenth of its release value each frame. For example, a release of 1
		// moves 0.9, 0.8 and so on, and stops once the speed is no longer above 0.1, after about
		// nine moves.
		if ( moveSpeed.magnitude > moveAcceleration.magnitude ) {
			moveSpeed -= moveAcceleration;
			move( moveSpeed );
		}
	}
	
	public override void SetCityCameraPos( Vector2 pos )
	{
		// Zoom 14 is above the 0.7 threshold, so actScale turns clouds off.
		curScaleFactor = 14;
		curCamera.transform.localPosition = new Vector3( pos.x
																			, curCamera.transform.localPosition.y
																			, pos.y );
		actScale();
	}
	
	public override Vector2 getSlotScreenPos(int slotId ) 
	{
		Transform slotObj = this.transform.Find("PosSlot" + slotId);
		
		if( slotObj == null ) {
			// A missing slot gives the screen origin, the same as a slot drawn there.
			return Vector2.zero;
		}
		Vector3 viewport = curCamera.WorldToScreenPoint(slotObj.position);
		return new Vector2( viewport.x , viewport.y );
	}
	
	public override Vector2 getBuildingPos(int slotId ) 
	{
		Transform hit = this.transform;
		if ( hit == null )
		{
			return Vector2.zero;
		}
			
		Transform child;
		// "N/N" is the renamed slot object and its renamed inner "building" child.
		child = hit.FindChild( slotId + "/" + slotId );
		if ( child == null )
		{
			return Vector2.zero;
		}
		
		Vector3 viewport = curCamera.WorldToScreenPoint(child.position);
		return new Vector2( viewport.x , viewport.y );
	}

	protected override void actScale() {
		base.actScale();
		// Zoomed out beyond 0.7, clouds are disabled and birds left as they are. At or below it,
		// both ranges are refreshed and both managers enabled.
		if (curScaleFactor > 0.7f) {
			if(GameMain.instance().cloudMgr.isEnabled()) {
				GameMain.instance().cloudMgr.setEnable(false);
			}
		} else {
			updateCloudRange();
			updateBirdRange( curScaleFactor );
			if(!GameMain.instance().cloudMgr.isEnabled()) {
				GameMain.instance().cloudMgr.setEnable(true);
			}
			if(!GameMain.instance().birdMgr.isEnabled()) {
				GameMain.instance().birdMgr.setEnable(true);
			}
		}
	}
	
	public override void onTouchBegin( Vector2 touchPos ) {
		// A new touch stops any inertia left from the previous drag.
		moveSpeed = Vector3.zero;
		moveAcceleration = Vector3.zero;
	}
	
	protected override void onMoveBegin( Touch touch ) {
		SetLevelObjsVisible(true);
	}
	
	protected override void onMoveEnd( Touch touch ) {
		// The release distance becomes the starting speed, and a tenth of it the per-frame decay.
		moveSpeed = getInputMoveWorldDis();
		moveAcceleration = moveSpeed * 0.1f;
		
		SetLevelObjsVisible(false);

	}
	public override void toFront() {
		// Clears both touch locks, which a fade or another scene may have left set.
		KBN.GameMain.singleton.TouchForbidden = false;
		KBN.GameMain.singleton.ForceTouchForbidden = false;
		ResetState();
		this.gameObject.SetActiveRecursively(true);
		curCamera.active = true;
		
		// Corner marker positions may have changed while hidden, so the ranges are rebuilt.
		updateCloudRange();
		updateBirdRange( curScaleFactor );
		
		
		SetLevelObjsVisible(false);
	}
	
	public override void toBack() {
		this.gameObject.SetActiveRecursively(false);
		curCamera.active = false;
	}
	
	/// <summary>
	/// Builds a badge under levelObj: a shield, the "lv"+iLevel_L sprite and, when iLevel_H is
	/// above 0, "lv"+iLevel_H. For example, iLevel_H 1 and iLevel_L 2 put "lv1" at x -0.11 and
	/// "lv2" at x 0.11.
	/// </summary>
	protected override void showLevelObj(GameObject levelObj, int iLevel_H, int iLevel_L, int prestige) {
		
		GameObject shield = TextureMgr.instance().loadAnimationSprite("Shield", "Decoration");
		if (shield != null) {
			shield = Instantiate(shield) as GameObject;
			shield.transform.position = levelObj.transform.position;
			shield.name = "Shield";
			shield.transform.parent = levelObj.transform;
			shield.transform.localPosition = new Vector3( 0, 0, 0 );
			shield.transform.localRotation = new Quaternion(0, 0, 0, 0);
			shield.transform.localScale = new Vector3(1, 1, 1);
		}
		
		GameObject levelObj_l = TextureMgr.instance().loadAnimationSprite("lv"+iLevel_L, "Decoration");
		if(levelObj_l != null)
		{
			levelObj_l = Instantiate(levelObj_l) as GameObject;
			levelObj_l.name = "level_l";
			levelObj_l.transform.parent = levelObj.transform;
			levelObj_l.transform.localPosition = new Vector3( 0, 1, 0 );
			levelObj_l.transform.localRotation = new Quaternion(0, 0, 0, 0);
			levelObj_l.transform.localScale = new Vector3(1 ,1, 1);
		}

		GameObject levelObj_h = null;
		Vector3 vectorValue;
		if(iLevel_H > 0) {
			// levelObj_l is dereferenced here without a null check.
			vectorValue = levelObj_l.transform.localPosition;
			vectorValue.x = 0.11f; 
			levelObj_l.transform.localPosition = vectorValue;
			
			levelObj_h = TextureMgr.instance().loadAnimationSprite("lv"+ iLevel_H, "Decoration");
			if(levelObj_h != null)
			{
				levelObj_h = Instantiate(levelObj_h) as GameObject;
				levelObj_h.name = "level_h";
				levelObj_h.transform.parent = levelObj.transform;
				levelObj_h.transform.localPosition = new Vector3(-0.11f, 1, 0 );
				levelObj_h.transform.localRotation = new Quaternion(0, 0, 0, 0);
				levelObj_h.transform.localScale = new Vector3(1 ,1, 1);
			}
		}

		GameObject prestigeLevel;
		// With prestige, the digit sprites move to z -0.12 and a "Star"+prestige sprite sits at
		// the centre.
		if( prestige > 0 )				
		{
			vectorValue = levelObj_l.transform.localPosition;
			vectorValue.z = -0.12f;
			levelObj_l.transform.localPosition = vectorValue;
				
			if(levelObj_h != null) {
				vectorValue = levelObj_h.transform.localPosition;
				vectorValue.z = -0.12f;
				levelObj_h.transform.localPosition = vectorValue;
			}
				
			prestigeLevel = TextureMgr.instance().loadAnimationSprite("Star"+ prestige, "Decoration");
			if(prestigeLevel != null)
			{
				prestigeLevel = Instantiate(prestigeLevel) as GameObject;
				prestigeLevel.name = "prestigeLv";
				prestigeLevel.transform.parent = levelObj.transform;
				prestigeLevel.transform.localPosition = new Vector3(0, 1, 0);
				prestigeLevel.transform.localRotation = new Quaternion(0, 0, 0, 0);
				prestigeLevel.transform.localScale = new Vector3(1 ,1, 1);
			}
		}
		MaterialColorScheme.instance.ApplyColorScheme( levelObj, "CityBuilding" );
	}

	public override GameObject CreateAnimation( string name
		, string type
		, Vector3 positon
		, float y){
		
		GameObject pro = null;
		GameObject tempObj = TextureMgr.instance().loadAnimationSprite(name, type);
		if( tempObj != null ) {
			pro = Instantiate(tempObj) as GameObject;
			tempObj = null;
			// The world position is used with y overridden; unused assets are unloaded even when
			// no sprite was found.
			pro.transform.position = positon;
			Vector3 vectorValue = pro.transform.position;
			vectorValue.y = y ;
			pro.transform.position = vectorValue;
			pro.name = name;
		}
				
		TextureMgr.instance().unloadUnusedAssets();	
		
		return pro;	
	}

	/// <summary>
	/// Parents the sprite under parentTrans at a local position and rotation; returns null when no
	/// sprite is found.
	/// </summary>
	public override GameObject CreateAnimation( string name	//Texture Name
		, string type	//Texture Type
		, Transform parentTrans
		, Vector3 positon
		, Quaternion rotation	
	)
	{	
		GameObject prefab = null;
		GameObject tempObj = TextureMgr.instance().loadAnimationSprite( name, type );
		if( tempObj != null )
		{
			prefab = Instantiate( tempObj ) as GameObject;
			tempObj = null;
			prefab.transform.parent = parentTrans;
			prefab.transform.localPosition = positon;
			prefab.transform.localRotation = rotation;
			prefab.name = name;
		}

		TextureMgr.instance().unloadUnusedAssets();	
		
		return prefab;
	}

	public override void DestroyAnimation(string name, Transform parentTrans ){
		GameObject prefab = null;

		if( parentTrans != null) {
			// With a parent, only its direct child of that name is found. Otherwise
			// GameObject.Find searches the whole scene for an active object.
			prefab = parentTrans.Find( name ).gameObject;
			if( prefab != null ) {
				Destroy( prefab );	
			}
		} else {
			prefab = GameObject.Find( name );
			if( prefab != null ) {
				Destroy( prefab );	
			}
		}
	}
	
	protected override void AddBuildingObj( int slotId, GameObject obj ) {
		// Keeps one entry per slot; a rebuilt slot replaces the old reference.
		if( buildingObjs.ContainsKey( slotId ) ) {
			buildingObjs[slotId] = obj;
		} else {
			buildingObjs.Add( slotId, obj );
		}
	}
	
	public override void SetLevelObjsVisible( bool bVisible ) {
		Transform levelObj = null;
		foreach ( GameObject building in buildingObjs.Values ) {
			// Entries for destroyed objects compare equal to null in Unity and are skipped.
			if ( building != null ) {
				levelObj = building.transform.Find("level");
				if ( levelObj != null ) {
					levelObj.gameObject.SetActiveRecursively( bVisible );
				}
				
				// Besides "level", the children "levelPos1" to "levelPos3" are toggled.
				for ( int i = 1; i <= 3; ++i ) {
					levelObj = building.transform.Find("levelPos"+i);
					if ( levelObj != null ) {
						levelObj.gameObject.SetActiveRecursively( bVisible );
					}
				}
			}
		}	
	}
}
