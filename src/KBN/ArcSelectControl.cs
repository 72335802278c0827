using System;
using UnityEngine;

namespace KBN
{
	// A row of choices laid out on an arc (the gear screens' stone-kind and gear-kind selectors):
	// touching one turns the arc until it sits in the middle and reports its index. The view gives
	// each choice its picture (tileNames, a tile of SPT when UseTile) and its name (textKeys, string keys).
	public class ArcSelectControl : UIObject, ITouchable
	{
		public int itemCount = 5;
		public string[] tileNames = new string[0];
		public string[] textKeys = new string[0];
		public float radius = 260;
		public float arcDegrees = 120;
		public float itemSize = 80;
		public float degreesPerSecond = 240;
		public GUIStyle itemStyle = new GUIStyle();

		[NonSerialized]
		public TileSprite SPT;
		[NonSerialized]
		public bool UseTile;
		[NonSerialized]
		public bool DisableInput;
		[NonSerialized]
		public Action<int> OnTouchEnd;

		private int currentItem;
		private float angle;
		private float targetAngle;

		public int CurrentItem
		{
			get
			{
				return currentItem;
			}
		}

		public override void Init()
		{
			base.Init();
			currentItem = 0;
			angle = 0;
			targetAngle = 0;
		}

		private float Step
		{
			get
			{
				return itemCount > 1 ? arcDegrees / (itemCount - 1) : 0;
			}
		}

		// Turns the arc so that the item sits in the middle.
		public void SetCurrentItem(int index)
		{
			if (index < 0 || index >= itemCount)
			{
				return;
			}
			currentItem = index;
			targetAngle = -index * Step;
		}

		// Ends the turning: the arc stands where it was going.
		public void Stop()
		{
			angle = targetAngle;
		}

		public override void Update()
		{
			float delta = degreesPerSecond * Time.deltaTime;
			if (Math.Abs(targetAngle - angle) <= delta)
			{
				angle = targetAngle;
			}
			else
			{
				angle += targetAngle > angle ? delta : -delta;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			GUI.BeginGroup(rect);
			float cx = rect.width / 2;
			float cy = radius + itemSize / 2;
			for (int i = 0; i < itemCount; i++)
			{
				float a = (angle + i * Step) * Mathf.Deg2Rad;
				float x = cx + Mathf.Sin(a) * radius - itemSize / 2;
				float y = cy - Mathf.Cos(a) * radius - itemSize / 2;
				Rect r = new Rect(x, y, itemSize, itemSize);
				string name = i < tileNames.Length ? tileNames[i] : "";
				Tile tile = UseTile && SPT != null && name != "" ? SPT.GetTile(name) : null;
				if (tile != null)
				{
					tile.Draw(r);
				}
				string text = i < textKeys.Length && !string.IsNullOrEmpty(textKeys[i]) ? Datas.getArString(textKeys[i]) : "";
				bool pressed = GUI.Button(r, text, itemStyle);
				if (pressed && !DisableInput)
				{
					SetCurrentItem(i);
					if (OnTouchEnd != null)
					{
						OnTouchEnd(i);
					}
				}
			}
			GUI.EndGroup();
			return 0;
		}

		public override void OnPopOver()
		{
			base.OnPopOver();
			Stop();
		}
	}
}
