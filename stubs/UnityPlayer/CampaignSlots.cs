// The campaign map scene's slots (the part of the CampaignMap scene the Player makes): the scene
// holds a place "PosSlot_n" for each chapter (1-12, elite 61-72), boss (101-110) and the alliance
// boss (401), where CampaignMapController puts the chapter or boss it makes (a child named n whose
// icon gets a collider), and its camera looks down on the map. The widgets the controller makes
// (200 rank, 201 total stars / hidden bosses, 202 stamina potion, 203 buff, 204 mail) stand in
// front of the camera; the prefab would have held a collider on each, given here. So that
// "click X Y" at a place hits it (screen, top-left origin):
//   chapter n (1-12, 61-72, i = n % 60 - 1): x = 80 + (i % 4) * 160, y = 330 + (i / 4) * 110
//   boss 101-110 (i = n - 101): x = 64 + (i % 5) * 128, y = 680 + (i / 5) * 90
//   alliance boss 401: 320, 615
//   widgets 200, 204, 201, 202, 203: y = 271, x = 181, 250, 320, 390, 459
using UnityEngine;

namespace UnityPlayer
{
	public class CampaignSlots : MonoBehaviour
	{
		private const float Height = 10f;
		private Camera cam;

		public static Vector2 ScreenOf(int n)
		{
			if (n >= 101 && n <= 110)
			{
				int b = n - 101;
				return new Vector2(64f + (b % 5) * 128f, 680f + (b / 5) * 90f);
			}
			if (n == 401)
			{
				return new Vector2(320f, 615f);
			}
			int i = n % 60 - 1;
			return new Vector2(80f + (i % 4) * 160f, 330f + (i / 4) * 110f);
		}

		// Awake, before the map controller's (it comes first on the scene object): the controller
		// fills the places as it wakes.
		public void Awake()
		{
			cam = GameObject.Find("CampaignMapCamera").GetComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 9.2f * Screen.height / Screen.width;
			cam.transform.position = new Vector3(0f, Height, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			for (int n = 1; n <= 12; n++)
			{
				Place(n);
				Place(60 + n);
			}
			for (int n = 101; n <= 110; n++)
			{
				Place(n);
			}
			Place(401);
		}

		private void Place(int n)
		{
			Vector2 s = ScreenOf(n);
			GameObject slot = new GameObject("PosSlot_" + n);
			slot.transform.parent = transform;
			slot.transform.position = cam.ScreenToWorldPoint(new Vector3(s.x, Screen.height - s.y, Height));
		}

		// The widgets' colliders (the prefabs held one each), and the end of the animation into a
		// chapter (IntoChapterMap, put on the chapter's slot): its animation event loads the
		// chapter map.
		private GameObject intoChapter;
		private int intoChapterFrames;

		public void Update()
		{
			UpdateIntoChapter();
			for (int c = 0; c < transform.childCount; c++)
			{
				Transform widget = transform.GetChild(c);
				int n;
				if (!int.TryParse(widget.name, out n) || n < 200 || n > 210 || widget.GetComponentInChildren<BoxCollider>() != null)
				{
					continue;
				}
				GameObject hit = new GameObject("hit");
				hit.transform.parent = widget;
				hit.transform.localPosition = Vector3.zero;
				hit.AddComponent<BoxCollider>();
			}
		}

		private void UpdateIntoChapter()
		{
			if (intoChapter != null)
			{
				if (++intoChapterFrames == 30)
				{
					Destroy(intoChapter);
					intoChapter = null;
					KBN.GameMain.singleton.loadLevel(KBN.SceneLev.PveChapter);
				}
				return;
			}
			for (int c = 0; c < transform.childCount; c++)
			{
				Transform slot = transform.GetChild(c);
				for (int a = 0; a < slot.childCount; a++)
				{
					if (slot.GetChild(a).name == "IntoChapterMap")
					{
						intoChapter = slot.GetChild(a).gameObject;
						intoChapterFrames = 0;
						return;
					}
				}
			}
		}
	}
}
