/*
 * Shows one confirmation box with a pair of coordinates. GetInstance creates the component once on
 * a new, inactive GameObject. SetValue stores the coordinates and activates the object, so Unity
 * starts calling OnGUI. Pressing OK deactivates the object again.
 */
using UnityEngine;

namespace KBN
{
	// A check the player confirms: it shows the tile's coordinates until OK; the city's slots
	// ignore touches meanwhile.
	public class VerifyMenu : MonoBehaviour
	{
		private static VerifyMenu instance;

		private int x;
		private int y;

		public static VerifyMenu GetInstance()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("VerifyMenu");
				instance = go.AddComponent(typeof(VerifyMenu)) as VerifyMenu;
				// Awake has already run during AddComponent and set instance, so the component
				// starts out hidden.
				go.SetActive(false);
			}
			return instance;
		}

		public virtual void Awake()
		{
			instance = this;
		}

		public void SetValue(int x, int y)
		{
			this.x = x;
			this.y = y;
			gameObject.SetActive(true);
		}

		public virtual void OnGUI()
		{
			_Global.setGUIMatrix();
			Rect box = new Rect(120, 380, 400, 200);
			GUI.Box(box, Datas.getArString("Verify.Title"));
			GUI.Label(new Rect(box.x + 20, box.y + 50, box.width - 40, 40), "(" + x + ", " + y + ")");
			if (GUI.Button(new Rect(box.x + 120, box.y + 120, 160, 50), Datas.getArString("Common.OK")))
			{
				gameObject.SetActive(false);
			}
		}
	}
}
