using System;
using UnityEngine;

namespace KBN
{
	// A row of the gear troop table: for one troop type, what the knight's gear adds to it, each value
	// centred under its column (CenterX, Interval: the columns' x and width in the order life, attack,
	// speed, load, defence life, defence attack). In Compare mode a value is a difference: gains green, losses red.
	[Serializable]
	public class GearTroopItem : UIObject
	{
		public enum Mode
		{
			Normal,
			Compare
		}

		// What the gear adds to one troop type (id: the troop type id; troop: the troop limit share).
		public class GearTroopItemData
		{
			public int id;
			public double troop;
			public double life;
			public double attack;
			public double speed;
			public double load;
			public double delife;
			public double deattack;

			public double[] Values()
			{
				return new double[] { life, attack, speed, load, delife, deattack };
			}
		}

		public Label background;
		public Label troopName;
		public Label valueTemplate;

		private GearTroopItemData data;
		private Mode mode = Mode.Normal;
		private bool hiLighted;
		private float[] centerX = new float[0];
		private float[] interval = new float[0];

		public Mode TheMode
		{
			get { return mode; }
			set { mode = value; }
		}

		public new GearTroopItemData Data
		{
			get { return data; }
			set { data = value; }
		}

		public bool HiLighted
		{
			get { return hiLighted; }
			set { hiLighted = value; }
		}

		public float[] CenterX
		{
			get { return centerX; }
			set { centerX = value == null ? new float[0] : value; }
		}

		public float[] Interval
		{
			get { return interval; }
			set { interval = value == null ? new float[0] : value; }
		}

		public override void Init()
		{
			base.Init();
			if (background != null)
			{
				background.Init();
			}
			if (troopName != null)
			{
				troopName.Init();
			}
		}

		protected override void prot_drawItems()
		{
			if (data == null)
				return;
			if (hiLighted && background != null)
			{
				background.rect = new Rect(0, 0, rect.width, rect.height);
				background.Draw();
			}
			if (troopName != null)
			{
				troopName.txt = Datas.getArString("unitName.u" + data.id);
				troopName.Draw();
			}
			double[] values = data.Values();
			GUIStyle style = valueTemplate != null ? new GUIStyle(valueTemplate.mystyle) : new GUIStyle();
			Color oldColor = style.normal.textColor;
			for (int i = 0; i < values.Length && i < centerX.Length && i < interval.Length; i++)
			{
				string text = FormatValue(values[i]);
				if (mode == Mode.Compare && values[i] != 0)
				{
					style.normal.textColor = values[i] > 0 ? Color.green : Color.red;
				}
				else
				{
					style.normal.textColor = oldColor;
				}
				GUI.Label(new Rect(centerX[i], 0, interval[i], rect.height), text, style);
			}
		}

		// A share (0.05) as a percentage ("+5%"); in Compare mode a gain keeps its sign.
		private string FormatValue(double v)
		{
			string number = Math.Round(v * 100, 2).ToString() + "%";
			if (v > 0)
			{
				return "+" + number;
			}
			return number;
		}

		public override void OnPopOver()
		{
			data = null;
			base.OnPopOver();
		}
	}
}
