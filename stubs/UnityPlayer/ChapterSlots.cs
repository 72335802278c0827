// The chapter map scene (the part of the ChapterMap scene the Player makes): its camera looks down
// on the map, and the chapter's map prefab (ChapterMap<id>, which ChapterMapController makes) holds
// its level places on layer "layer5" ("LEVELSLOT_n", the controller puts level n's icon there, with a
// collider once the level is open), kept here on a grid of the screen; the widgets the controller
// makes (200 rank, 201 chapter stars, 203 buff, 205 mail, 206 stamina) get the collider their
// prefabs held. So that "click X Y" at a place hits it (screen, top-left origin):
//   level n (from 1, in the order of the chapter's levels): x = 100 + ((n - 1) % 4) * 147,
//   y = 330 + ((n - 1) / 4) * 120
using UnityEngine;

namespace UnityPlayer
{
	public class ChapterSlots : MonoBehaviour
	{
		private const float Height = 10f;
		private const string LevelPrefix = "LEVELSLOT_";
		private Camera cam;

		public static Vector2 ScreenOf(int n)
		{
			return new Vector2(100f + ((n - 1) % 4) * 147f, 330f + ((n - 1) / 4) * 120f);
		}

		// Awake, before the map controller's (it comes first on the scene object).
		public void Awake()
		{
			cam = GameObject.Find("ChapterMapCamera").GetComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 9.2f * Screen.height / Screen.width;
			cam.transform.position = new Vector3(0f, Height, 0f);
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		}

		public void Update()
		{
			for (int c = 0; c < transform.childCount; c++)
			{
				Transform child = transform.GetChild(c);
				int n;
				if (child.name.StartsWith("ChapterMap"))
				{
					PlaceLevels(child);
				}
				else if (int.TryParse(child.name, out n) && n >= 200 && n <= 210 && child.GetComponentInChildren<BoxCollider>() == null)
				{
					GameObject hit = new GameObject("hit");
					hit.transform.parent = child;
					hit.transform.localPosition = Vector3.zero;
					hit.AddComponent<BoxCollider>();
				}
			}
		}

		private void PlaceLevels(Transform map)
		{
			for (int l = 0; l < map.childCount; l++)
			{
				Transform layer = map.GetChild(l);
				if (layer.name != "layer5")
				{
					continue;
				}
				for (int s = 0; s < layer.childCount; s++)
				{
					Transform slot = layer.GetChild(s);
					int n;
					if (slot.name.StartsWith(LevelPrefix) && int.TryParse(slot.name.Substring(LevelPrefix.Length), out n))
					{
						Vector2 p = ScreenOf(n);
						slot.position = cam.ScreenToWorldPoint(new Vector3(p.x, Screen.height - p.y, Height));
					}
				}
			}
		}
	}
}
