using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The icons that stay on screen over the campaign and chapter maps (leader board, mail, hidden
	// bosses, stamina, stars, buffs). They follow the camera; the number ones show a count.
	public class CampaignWidgets
	{
		public const int TYPE_LEADERBOARD = 1;
		public const int TYPE_MAIL = 2;
		public const int TYPE_HIDDEN_BOSS = 3;
		public const int TYPE_STAMINA_POTION = 4;
		public const int TYPE_PVE_BUFF = 5;
		public const int TYPE_LEADERBOARD_IN_CHAPTER_VIEW = 11;
		public const int TYPE_MAIL_IN_CHAPTER_VIEW = 12;
		public const int TYPE_STAMINA_POTION_IN_CHAPTER_VIEW = 14;
		public const int TYPE_STARS_IN_CHPATER_VIEW = 16;

		public const int NUMBER_TYPE_BOSSES = 101;
		public const int NUMBER_TYPE_STAMINA_POTION = 102;
		public const int NUMBER_TYPE_STAMINA_POTION_IN_CHAPTER_VIEW = 103;
		public const int NUMBER_TYPE_STARS_IN_CHPATER_VIEW = 104;

		private class Widget
		{
			public GameObject go;
			public Camera camera;
			public Vector3 offset;
		}

		private Dictionary<int, Widget> widgets = new Dictionary<int, Widget>();
		private Dictionary<int, string> numbers = new Dictionary<int, string>();

		// Where each widget stands on the screen (a share of its width and height, from the bottom
		// left) and how far in front of the camera, in world units: a row under the chrome, at the
		// same place whatever the camera's size (the chapter map's camera zooms in).
		private static Vector3 OffsetOf(int type)
		{
			switch (type)
			{
				case TYPE_LEADERBOARD:
				case TYPE_LEADERBOARD_IN_CHAPTER_VIEW:
					// x and y are shares of the screen, z the distance from the camera. On a
					// 1136-wide screen 0.5 lands at 568 px. The chapter map icons share the spots
					// of their campaign ones.
					return new Vector3(0.283f, 0.718f, 10f);
				case TYPE_MAIL:
				case TYPE_MAIL_IN_CHAPTER_VIEW:
					return new Vector3(0.391f, 0.718f, 10f);
				case TYPE_HIDDEN_BOSS:
				case TYPE_STARS_IN_CHPATER_VIEW:
					return new Vector3(0.5f, 0.718f, 10f);
				case TYPE_STAMINA_POTION:
				case TYPE_STAMINA_POTION_IN_CHAPTER_VIEW:
					return new Vector3(0.609f, 0.718f, 10f);
				// Default covers TYPE_PVE_BUFF and any unknown type.
				default:
					return new Vector3(0.717f, 0.718f, 10f);
			}
		}

		private static int WidgetOfNumber(int numberType)
		{
			switch (numberType)
			{
				case NUMBER_TYPE_BOSSES:
					return TYPE_HIDDEN_BOSS;
				case NUMBER_TYPE_STAMINA_POTION:
					return TYPE_STAMINA_POTION;
				case NUMBER_TYPE_STAMINA_POTION_IN_CHAPTER_VIEW:
					return TYPE_STAMINA_POTION_IN_CHAPTER_VIEW;
				// Any other number type goes to the chapter map's stars.
				default:
					return TYPE_STARS_IN_CHPATER_VIEW;
			}
		}

		public void setWidgetGO(int type, GameObject go, Camera camera, Transform parent, string name)
		{
			if (go == null)
				return;
			Widget w;
			if (widgets.TryGetValue(type, out w) && w.go != null && w.go != go)
				Object.Destroy(w.go);
			w = new Widget();
			w.go = go;
			w.camera = camera;
			w.offset = OffsetOf(type);
			go.name = name;
			go.transform.parent = parent;
			widgets[type] = w;
			updatePosition(w);
			// Numbers set before this widget existed are shown on it now.
			foreach (KeyValuePair<int, string> p in numbers)
			{
				Transform numberTrans = WidgetOfNumber(p.Key) == type ? go.transform.Find("number") : null;
				TextMesh mesh = numberTrans != null ? numberTrans.gameObject.GetComponent(typeof(TextMesh)) as TextMesh : null;
				if (mesh != null)
					mesh.text = p.Value;
			}
		}

		// Shows cur (and "/max" when max is not 0) on the widget the number belongs to.
		public void setWidgetData(int numberType, int cur, int max)
		{
			// cur 3, max 5 gives "3/5". With max 0, cur 2 gives "2" and cur 0 or below gives an
			// empty text.
			string text = max != 0 ? cur + "/" + max : (cur > 0 ? cur.ToString() : string.Empty);
			// Kept even when the widget isn't there yet, so setWidgetGO can show it later.
			numbers[numberType] = text;
			Widget w;
			if (!widgets.TryGetValue(WidgetOfNumber(numberType), out w) || w.go == null)
				return;
			Transform numberTrans = w.go.transform.Find("number");
			if (numberTrans == null)
				return;
			TextMesh mesh = numberTrans.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
			if (mesh != null)
				mesh.text = text;
		}

		private void updatePosition(Widget w)
		{
			if (w.go == null || w.camera == null)
				return;
			w.go.transform.position = w.camera.ScreenToWorldPoint(new Vector3(w.offset.x * Screen.width, w.offset.y * Screen.height, w.offset.z));
		}

		/// <summary>
		/// Positions don't follow the camera by themselves; call this after the camera or screen
		/// changes.
		/// </summary>
		public void updatePositions()
		{
			foreach (KeyValuePair<int, Widget> p in widgets)
				updatePosition(p.Value);
		}
	}
}
