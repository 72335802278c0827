// The city scene's building slots (the part of the City scene the Player makes): slot n is an
// object named n holding a collider (SlotBuildController.hitSlot reads the slot id from the hit
// collider's parent), kept on a grid of the screen in front of the city camera, so that
// "click X Y" at a slot's place hits it. The level sets its slot ids: first and count (the City
// level: 0 and 42 with the hero house, slot 99, at 585,790; the Fields level: 100 and 40, the field
// slots FieldsController fills). Slot first + i's centre: x = 55 + (i % 6) * 106, y = 160 + (i / 6) * 90
// (screen, top-left origin). PlaceGround lays the scene's slot marks (PosSlot<n>, where the game
// builds) on the ground under those places, the camera looking down on them.
using UnityEngine;

namespace UnityPlayer
{
	public class CitySlots : MonoBehaviour
	{
		public const int Count = 42;
		public const int HeroHouse = 99;
		private const float Depth = 100f;

		public int first = 0;
		public int count = Count;

		private GameObject[] slots;

		public static Vector2 ScreenOf(int n)
		{
			if (n == HeroHouse)
			{
				return new Vector2(585f, 790f);
			}
			int i = n % 100;
			return new Vector2(55f + (i % 6) * 106f, 160f + (i / 6) * 90f);
		}

		private int IdOf(int index)
		{
			return index < count ? first + index : HeroHouse;
		}

		// The city scene's ground and its slot marks (PosSlot<n>, where CityController builds the
		// building of slot n): the camera looks down on the city from above (the ground is the x-z
		// plane, the game's buildings stand at a height y of about 4, below the slots' touch
		// boxes), and each mark lies on the ground under slot n's place on the screen.
		public static void PlaceGround(Transform city, Camera cam, int first, int count)
		{
			float ground = Depth + 6f;
			cam.transform.position = new Vector3(0f, ground + 4f, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			// the game scene's main camera (GameMain.CurrentCamera) sees the city as its camera does
			Camera main = KBN.GameMain.singleton != null ? KBN.GameMain.singleton.CurrentCamera : null;
			if (main != null)
			{
				main.transform.position = cam.transform.position;
				main.transform.rotation = cam.transform.rotation;
			}
			float halfH = ground * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfW = halfH * cam.aspect;
			for (int n = 0; n <= count; n++)
			{
				int id = n < count ? first + n : (first == 0 ? HeroHouse : -1);
				if (id < 0)
				{
					break;
				}
				Vector2 s = ScreenOf(id);
				GameObject mark = new GameObject("PosSlot" + id);
				mark.transform.parent = city;
				mark.transform.position = cam.transform.TransformPoint(new Vector3((s.x / 640f * 2f - 1f) * halfW, ((960f - s.y) / 960f * 2f - 1f) * halfH, ground));
			}
		}

		// Start, not Awake: the level sets first and count after adding the component.
		public void Start()
		{
			slots = new GameObject[first == 0 ? count + 1 : count];
			for (int n = 0; n < slots.Length; n++)
			{
				GameObject slot = new GameObject(IdOf(n).ToString());
				// the slots face the camera
				slot.transform.SetParent(transform, false);
				GameObject hit = new GameObject("hit");
				hit.transform.SetParent(slot.transform, false);
				hit.AddComponent<BoxCollider>();
				slots[n] = slot;
			}
			Layout();
		}

		public void Update()
		{
			Layout();
		}

		// Places the slots for the camera's present view (its field of view changes with the zoom).
		private void Layout()
		{
			Camera cam = GetComponent<Camera>();
			float halfH = cam.orthographic ? cam.orthographicSize : Depth * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfW = halfH * cam.aspect;
			for (int n = 0; n < slots.Length; n++)
			{
				Vector2 s = ScreenOf(IdOf(n));
				slots[n].transform.localPosition = new Vector3((s.x / 640f * 2f - 1f) * halfW, ((960f - s.y) / 960f * 2f - 1f) * halfH, Depth);
				BoxCollider box = slots[n].transform.Find("hit").GetComponent<BoxCollider>();
				box.size = new Vector3(halfW * 2f * 90f / 640f, halfH * 2f * 70f / 960f, 1f);
			}
		}
	}
}
