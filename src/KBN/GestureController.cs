/*
 * Turns each frame's Unity input into camera control. Update reads the touches, and also the mouse
 * when MouseSupport is on. Two fingers pinch-zoom through curScaleFactor and actScale. One finger
 * or the mouse runs a press, drag and release cycle through OnPress, OnDrag and OnRelease, which
 * share pressed, moving, pressPos, lastPos and lastMoveWorld; ResetState clears that state. A drag
 * past MOVE_THRESHOLD pans the camera through move and edgeCheck, while a release without movement
 * becomes a tap that hit raycasts into hitSlot. Subclasses fill the empty hooks and the building
 * and animation factories, and toFront and toBack switch the scene and its camera on and off.
 */
using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// Base of the scene controllers (city, fields, world map): it turns touches (and, where
	// MouseSupport is on, the mouse) into camera moves, zoom and taps on the scene's slots,
	// and declares the scene hooks that the city's slot controller fills.
	public partial class GestureController : MonoBehaviour
	{
		/// <summary>
		/// Static, so it applies to every controller at once. When false, Update ignores the mouse
		/// buttons and the wheel entirely.
		/// </summary>
		public static bool MouseSupport;

		public Camera curCamera;
		/// <summary>
		/// Multiplies the camera base size captured in Awake: 1 gives the base view, and 0.5 halves
		/// the orthographic size. Update clamps it into [minScaleFactor, maxScaleFactor] after
		/// every pinch or wheel change.
		/// </summary>
		public float curScaleFactor = 1.0f;
		public float minScaleFactor = 0.5f;
		public float maxScaleFactor = 1.5f;
		/// <summary>
		/// Awake replaces this with the camera's pixel rect once a camera is found.
		/// </summary>
		public Rect viewRect = new Rect(0, 0, Screen.width, Screen.height);

		// Camera auto-move state of the scenes that glide their camera to a target.
		protected bool isNeedMove;
		protected float speed;
		protected float targetValue;

		/// <summary>
		/// Captured once in Awake. actScale always scales from these base values, never from the
		/// camera's current value, so repeated zoom steps do not compound.
		/// </summary>
		protected float baseOrthographicSize;
		protected float baseFieldOfView;
		/// <summary>
		/// pressed is true between OnPress and OnRelease. moving turns true once the pointer is
		/// more than MOVE_THRESHOLD from pressPos, and it decides whether the release ends a drag
		/// or counts as a tap.
		/// </summary>
		protected bool pressed;
		protected bool moving;
		protected Vector2 pressPos;
		protected Vector2 lastPos;
		protected Vector3 lastMoveWorld;
		/// <summary>
		/// Zero means there is no pinch baseline yet, so the next two-finger frame only records a
		/// distance.
		/// </summary>
		protected float lastPinchDistance;
		/// <summary>
		/// Measured in screen pixels: a 5-pixel jitter still ends as a tap, while a 10-pixel move
		/// starts a drag.
		/// </summary>
		protected const float MOVE_THRESHOLD = 8.0f;

		public virtual void Awake()
		{
			// The camera is looked up in order: the assigned one, then a child camera, then
			// Camera.main. If none is found, the base sizes stay 0 and the camera-dependent
			// methods return early.
			if (curCamera == null)
			{
				curCamera = GetComponentInChildren<Camera>();
			}
			if (curCamera == null)
			{
				curCamera = Camera.main;
			}
			if (curCamera != null)
			{
				baseOrthographicSize = curCamera.orthographicSize;
				baseFieldOfView = curCamera.fieldOfView;
				viewRect = curCamera.pixelRect;
			}
		}

		public virtual void init()
		{
			ResetState();
		}

		public void ResetState()
		{
			// Zoom and camera position are left alone; only the press, drag and pinch state is
			// cleared.
			pressed = false;
			moving = false;
			lastMoveWorld = Vector3.zero;
			lastPinchDistance = 0;
		}

		public float getCurScaleFactor()
		{
			return curScaleFactor;
		}

		// World distance of the last finger move, for the glide after release.
		public Vector3 getInputMoveWorldDis()
		{
			// Holds only the last frame's delta, not the drag total. OnPress zeroes it, but
			// OnRelease keeps it, so it can still be read after the finger lifts.
			return lastMoveWorld;
		}

		// Faster map moves when zoomed out.
		public float getMoveMapAddSpeed()
		{
			// Example: 0.5 gives 2.0. A factor of 0.05 is raised to 0.1 and gives 10. Any factor
			// of 1 or more gives 1.
			return curScaleFactor < 1.0f ? 1.0f / Mathf.Max(curScaleFactor, 0.1f) : 1.0f;
		}

		// Screen pixels to a world move on the ground plane at the current zoom.
		protected Vector3 ScreenDeltaToWorld(Vector2 from, Vector2 to)
		{
			if (curCamera == null)
			{
				return Vector3.zero;
			}
			// Both points are unprojected at the same depth, 10 units past the near plane. For a
			// perspective camera, the size of the world move therefore depends on that fixed
			// depth.
			Vector3 a = curCamera.ScreenToWorldPoint(new Vector3(from.x, from.y, curCamera.nearClipPlane + 10.0f));
			Vector3 b = curCamera.ScreenToWorldPoint(new Vector3(to.x, to.y, curCamera.nearClipPlane + 10.0f));
			Vector3 d = b - a;
			// Dropping y keeps the camera at its height when move translates it, so the result is
			// a pan on the horizontal plane.
			d.y = 0;
			return d;
		}

		public virtual void Update()
		{
			// With two or more fingers, only the first two count, and the single-finger handling
			// is skipped. A drag already in progress is neither moved nor released during that
			// frame.
			if (Input.touchCount >= 2)
			{
				Touch t0 = Input.GetTouch(0);
				Touch t1 = Input.GetTouch(1);
				float dist = (t0.position - t1.position).magnitude;
				if (lastPinchDistance > 0 && dist > 0)
				{
					// The scale changes by the old distance over the new one. Fingers spreading
					// from 100 to 200 pixels take the factor from 1.0 to 0.5, and pinching in
					// raises it, before the clamp.
					curScaleFactor = Mathf.Clamp(curScaleFactor * lastPinchDistance / dist, minScaleFactor, maxScaleFactor);
					actScale();
				}
				lastPinchDistance = dist;
				return;
			}
			// Cleared so that a later pinch starts from a fresh baseline rather than a stale
			// distance.
			lastPinchDistance = 0;
			if (Input.touchCount == 1)
			{
				Touch t = Input.GetTouch(0);
				switch (t.phase)
				{
				case TouchPhase.Began:
					OnPress(t.position);
					break;
				case TouchPhase.Moved:
				// Stationary is sent to OnDrag too. During a drag it moves by zero and sets
				// lastMoveWorld to zero, so holding still before lifting leaves no glide distance.
				case TouchPhase.Stationary:
					OnDrag(t.position, t);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					OnRelease(t.position, t);
					break;
				}
				// Returning here keeps the mouse code from running while a finger is down.
				return;
			}
			if (!MouseSupport)
			{
				return;
			}
			Vector2 mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0))
			{
				OnPress(mouse);
			}
			else if (Input.GetMouseButton(0) && pressed)
			{
				// The mouse has no Touch, so the hooks receive a default-constructed one with
				// zeroed fields.
				OnDrag(mouse, new Touch());
			}
			else if (Input.GetMouseButtonUp(0) && pressed)
			{
				OnRelease(mouse, new Touch());
			}
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			if (wheel != 0)
			{
				// The wheel value is subtracted directly: scrolling up by 0.1 takes the factor
				// from 1.0 to 0.9.
				curScaleFactor = Mathf.Clamp(curScaleFactor - wheel, minScaleFactor, maxScaleFactor);
				actScale();
			}
		}

		protected void OnPress(Vector2 pos)
		{
			pressed = true;
			moving = false;
			pressPos = pos;
			lastPos = pos;
			lastMoveWorld = Vector3.zero;
			// Called on every press, including presses that later turn into drags.
			onTouchBegin(pos);
		}

		protected void OnDrag(Vector2 pos, Touch touch)
		{
			if (!pressed)
			{
				return;
			}
			// The threshold is measured from the press origin, not from the previous frame's
			// position.
			if (!moving && (pos - pressPos).magnitude > MOVE_THRESHOLD)
			{
				moving = true;
				// Called once per press, on the first frame the threshold is crossed.
				onMoveBegin(touch);
			}
			if (moving)
			{
				Vector3 d = ScreenDeltaToWorld(lastPos, pos);
				lastMoveWorld = d;
				if (d.magnitude > 0)
				{
					move(d);
					// moveComponentWithCamera receives the same delta that was passed to move, not
					// the value edgeCheck returns inside move.
					moveComponentWithCamera(d);
				}
			}
			// lastPos advances even before moving starts, so the distance travelled under the
			// threshold is never applied to the camera.
			lastPos = pos;
		}

		protected void OnRelease(Vector2 pos, Touch touch)
		{
			// With touch input, a release is not checked against pressed before this call; this
			// guard drops a release with no matching press.
			if (!pressed)
			{
				return;
			}
			pressed = false;
			if (moving)
			{
				moving = false;
				onMoveEnd(touch);
				// Returning here keeps the end of a drag from also counting as a tap.
				return;
			}
			hit(pos);
		}

		// A tap: the slot (collider) under the point is hit -- only while the scene is in front of the
		// player: no menu over it, not forbidden (an effect is running), not on the main screen's controls.
		public virtual void hit(Vector2 pos)
		{
			if (curCamera == null)
			{
				return;
			}
			MenuMgr menuMgr = MenuMgr.getInstance();
			// A tap is dropped when the menu manager blocks the map or the point lies on a UI
			// element. These checks run before any raycast.
			if (menuMgr != null && (!menuMgr.CanTouchMap() || menuMgr.isHitUI(pos)))
			{
				return;
			}
			if (GameMain.singleton != null && (GameMain.singleton.TouchForbidden || GameMain.singleton.ForceTouchForbidden))
			{
				return;
			}
			RaycastHit raycastHit;
			// The ray runs from the camera through the tap point, and only the nearest collider is
			// passed on; a tap on empty space does nothing.
			if (Physics.Raycast(curCamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0)), out raycastHit))
			{
				hitSlot(raycastHit);
			}
		}

		// Applies curScaleFactor to the camera.
		protected virtual void actScale()
		{
			if (curCamera == null)
			{
				return;
			}
			if (curCamera.orthographic)
			{
				curCamera.orthographicSize = baseOrthographicSize * curScaleFactor;
			}
			else
			{
				// Example: a base of 60 degrees at factor 1.5 gives 90. A base of 150 would give
				// 225, which is clamped to 179.
				curCamera.fieldOfView = Mathf.Clamp(baseFieldOfView * curScaleFactor, 1.0f, 179.0f);
			}
		}

		protected virtual void move(Vector3 touchTrans)
		{
			Vector3 trans = edgeCheck(touchTrans);
			if (curCamera != null && trans.magnitude > 0)
			{
				// The camera is translated opposite to the finger's world delta, so the scene
				// appears to follow the finger.
				curCamera.transform.Translate(-trans, Space.World);
			}
		}

		protected virtual Vector3 edgeCheck(Vector3 trans)
		{
			// The base applies no bounds; subclasses can shorten the move here.
			return trans;
		}

		protected virtual void moveComponentWithCamera(Vector3 trans)
		{
		}

		public virtual void onTouchBegin(Vector2 touchPos)
		{
		}

		protected virtual void onMoveBegin(Touch touch)
		{
		}

		protected virtual void onMoveEnd(Touch touch)
		{
		}

		public virtual void hitSlot(RaycastHit raycastHit)
		{
		}

		public virtual void toFront()
		{
			// Also activates every child. ResetState then clears any press left over from before
			// the scene was hidden.
			gameObject.SetActiveRecursively(true);
			if (curCamera != null)
			{
				curCamera.enabled = true;
			}
			ResetState();
		}

		public virtual void toBack()
		{
			// Unlike toFront, this leaves the press state as it is.
			gameObject.SetActiveRecursively(false);
			if (curCamera != null)
			{
				curCamera.enabled = false;
			}
		}

		public virtual void Unload()
		{
			// Events are unregistered before the object is destroyed.
			UnRegistEvents();
			Destroy(gameObject);
		}

		protected virtual void RegistEvents()
		{
		}

		protected virtual void UnRegistEvents()
		{
		}

		public virtual void moveFinished()
		{
		}

		public virtual void SetCityCameraPos(Vector2 pos)
		{
			if (curCamera == null)
			{
				return;
			}
			Vector3 p = curCamera.transform.localPosition;
			// The 2D point maps to local x and z, and the camera keeps its height: (10, 20) gives
			// (10, y, 20).
			curCamera.transform.localPosition = new Vector3(pos.x, p.y, pos.y);
		}

		public virtual Vector2 getSlotScreenPos(int slotId)
		{
			Transform slot = transform.Find("PosSlot" + slotId);
			if (slot == null || curCamera == null)
			{
				// A missing slot gives (0, 0), which cannot be told apart from a slot at the
				// screen corner.
				return Vector2.zero;
			}
			Vector3 p = curCamera.WorldToScreenPoint(slot.position);
			// The depth component of the screen point is dropped.
			return new Vector2(p.x, p.y);
		}

		public virtual Vector2 getBuildingPos(int slotId)
		{
			return getSlotScreenPos(slotId);
		}

		public virtual void SetLevelObjsVisible(bool bVisible)
		{
		}

		// Scene hooks of the city's slots and buildings. A scene without slots has no buildings:
		// the base adds none and finds none.
		protected virtual void sortSlot()
		{
		}

		public virtual GameObject addBuilding(int slotId, int buildingTypeId, int buildingLevel)
		{
			return null;
		}

		public virtual object addBuildingAnimation(int slotId, int buildingTypeId)
		{
			return null;
		}

		public virtual void removeBuilding(int slotId)
		{
			destroyOldBuilding(slotId);
		}

		protected virtual void destroyOldBuilding(int slotId)
		{
			// Looks for a direct child named by the slot number, such as "12", which is the name
			// addChildObjWithBuilding gives.
			Transform old = transform.Find(slotId.ToString());
			if (old != null)
			{
				// Destroy takes effect at the end of the frame, so a Find by the same name within
				// this frame can still return the old object.
				Destroy(old.gameObject);
			}
		}

		protected virtual void AddBuildingObj(int slotId, GameObject obj)
		{
		}

		protected virtual void addChildObjWithBuilding(GameObject child, int slotId, Vector3 position)
		{
			if (child == null)
			{
				return;
			}
			// The slot-number name lets destroyOldBuilding find this object again. The object is
			// then parented to the controller and placed in its local space before the
			// AddBuildingObj hook runs.
			child.name = slotId.ToString();
			child.transform.parent = transform;
			child.transform.localPosition = position;
			AddBuildingObj(slotId, child);
		}

		protected virtual GameObject instantiateBuilding(int buildingTypeId, int level)
		{
			return null;
		}

		protected virtual GameObject instantiateBuildingAnimation(int buildingTypeId)
		{
			return null;
		}

		protected virtual GameObject instantiateHeroHouse()
		{
			return null;
		}

		protected virtual GameObject instantiateNoticePad(Transform parent)
		{
			return null;
		}

		protected virtual GameObject instantiateAvaOutPost()
		{
			return null;
		}

		public virtual GameObject instantiateMonter(Transform posSlot)
		{
			return null;
		}

		public virtual GameObject instantiateMonthlyCard(Transform posSlot)
		{
			return null;
		}

		public virtual GameObject instantiateTechnologyTree(Transform posSlot, int buildingTypeId, int buildingLevel)
		{
			return null;
		}

		protected virtual void setAnimation(int _buildingTypeId, GameObject _obj, int _slotId)
		{
		}

		public virtual void setAnimationWithTypeId(int _buildingTypeId, string _animationType)
		{
		}

		public virtual void playAnimationOfSprite(int buildingTypeId)
		{
		}

		protected virtual void showLevelObj(GameObject levelObj, int iLevel_H, int iLevel_L, int prestige)
		{
		}

		protected virtual GameObject genPrestigeAni(Transform posTransform)
		{
			return null;
		}

		public virtual void addPrestigeAniWithBuilding(int slotId, int buildingTypeId, int buildingLevel)
		{
		}

		protected virtual void addPrestigeEffect(int slotId, int buildingTypeId, int buildingLevel)
		{
		}

		public virtual void showDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj)
		{
		}

		public virtual void hideDecration(BuildingDecMgr.DecrationInfor decInfor, GameObject obj)
		{
		}

		public virtual void ShowWorldBossDecration()
		{
		}

		public virtual void addHitEffect(GameObject obj, int slotId)
		{
		}

		public virtual void OnFadeOutStart(FadeInAndOut fadeInAndOut, Hashtable userData)
		{
		}

		public virtual void OnFadeOutFinish(FadeInAndOut fadeInAndOut, Hashtable userData)
		{
		}

		public virtual void OpenMonster()
		{
		}

		public virtual void OpenMonthlyCard()
		{
		}

		public virtual void buyMonthCardOk()
		{
		}

		protected virtual void OnAvaStatusChanged(object sender, GameFramework.GameEventArgs e)
		{
		}

		protected virtual void ChangeOutPostStatus(AvaEvent.AvaStatus status)
		{
		}

		// An animation object (prefab by name and kind) placed in the scene.
		public virtual GameObject CreateAnimation(string name, string type, Vector3 positon, float y)
		{
			// The prefab is requested again on every call; if it cannot be loaded, nothing is
			// created and the result is null.
			GameObject prefab = TextureMgr.instance().loadAnimationSprite(name, type);
			if (prefab == null)
			{
				return null;
			}
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.name = name;
			// The given y replaces the position's height: (3, 0, 5) with y = 2 places the object
			// at (3, 2, 5) in world space.
			obj.transform.position = new Vector3(positon.x, y, positon.z);
			return obj;
		}

		public virtual GameObject CreateAnimation(string name, string type, Transform parentTrans, Vector3 positon, Quaternion rotation)
		{
			GameObject prefab = TextureMgr.instance().loadAnimationSprite(name, type);
			if (prefab == null)
			{
				return null;
			}
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.name = name;
			obj.transform.parent = parentTrans;
			// This overload works in the parent's local space, and sets rotation as well as
			// position.
			obj.transform.localPosition = positon;
			obj.transform.localRotation = rotation;
			return obj;
		}

		public virtual void DestroyAnimation(string name, Transform parentTrans)
		{
			if (parentTrans == null)
			{
				return;
			}
			// Searches direct children only. If several have the same name, only the one Find
			// returns is destroyed.
			Transform t = parentTrans.Find(name);
			if (t != null)
			{
				Destroy(t.gameObject);
			}
		}
	}
}
