/*
 * Turns one side's troop data from a battle or scout report into label rows and draws them
 * stacked. Data.Create or CreateWithMarchType parses the report into sorted Row values, SetUIData
 * makes one label per row (or a single tip or "none" label), and LayoutRows places the optional
 * title, the header and the rows 30 pixels apart and sizes the view to fit. Init must run first,
 * because it alone creates the title and header labels that SetTitleNane, SetUIData, Clear and
 * Draw use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// One side's troops in a battle report's detail (DetailObj): an optional title (a rally
	// member's name or "Total"), a header row and one row a troop type: its name, how many fought
	// and how many survived. The rows come from the report's "fght" part of that side:
	// { "u<troopId>": [fought, survived], ... }.
	[Serializable]
	public class ReportDetailTroopsView : UIObject
	{
		public const float ROW_HEIGHT = 30f;

		public class Row
		{
			public int troopId;
			public long fought;
			public long survived;

			public Row(int troopId, long fought, long survived)
			{
				this.troopId = troopId;
				this.fought = fought;
				this.survived = survived;
			}

			/// <summary>
			/// Troops lost in the fight: 100 fought and 60 survived gives 40. Rows read from a bare
			/// count or from scouted units have both numbers equal, so they give 0.
			/// </summary>
			public long Lost
			{
				get { return fought - survived; }
			}
		}

		public class Data
		{
			public int cityId;
			public int marchType;
			// The side hid its troops from the report (too weak to inspect it).
			public bool unrevealed;
			public List<Row> rows = new List<Row>();

			/// <summary>
			/// Only the fought/survived rows are read here, and marchType stays 0. For an
			/// unrevealed side no rows are read, and the view shows the unreveal tip instead.
			/// </summary>
			public static Data Create(HashObject cityId, HashObject fight, bool tooWeakToInspect)
			{
				Data d = new Data();
				d.cityId = _Global.INT32(cityId);
				d.unrevealed = tooWeakToInspect;
				if (!tooWeakToInspect)
					d.ReadFight(fight);
				return d;
			}

			// The defender's side: its troops of the fight ("fght"."s0"), and for a scout report
			// (no fight) the troops the scouts saw ("unts").
			public static Data CreateWithMarchType(HashObject cityId, HashObject reportData, HashObject marchType, bool tooWeakToInspect)
			{
				Data d = new Data();
				d.cityId = _Global.INT32(cityId);
				d.marchType = _Global.INT32(marchType);
				d.unrevealed = tooWeakToInspect;
				if (tooWeakToInspect || reportData == null)
					return d;
				// When both are present, the fight part is used instead of the scouted units.
				if (reportData["fght"] != null && reportData["fght"]["s0"] != null)
					d.ReadFight(reportData["fght"]["s0"]);
				else if (reportData["unts"] != null)
					d.ReadUnits(reportData["unts"]);
				return d;
			}

			private void ReadFight(HashObject fight)
			{
				if (fight == null)
					return;
				string[] keys = _Global.GetObjectKeys(fight);
				for (int i = 0; i < keys.Length; i++)
				{
					string key = keys[i];
					if (!key.StartsWith("u"))
						continue;
					int id = _Global.INT32(key.Substring(1));
					HashObject v = fight[key];
					long fought;
					long survived;
					// A troop value comes in one of two shapes. An object { a0: fought, a1:
					// survived } counts every troop as survived when a1 is missing. A bare count
					// is read as both fought and survived. For example, "u5": { a0: 100, a1: 60 }
					// becomes Row(5, 100, 60).
					if (v["a0"] != null)
					{
						fought = _Global.INT64(v["a0"]);
						survived = v["a1"] != null ? _Global.INT64(v["a1"]) : fought;
					}
					else
					{
						fought = _Global.INT64(v);
						survived = fought;
					}
					rows.Add(new Row(id, fought, survived));
				}
				// Rows are ordered by numeric troop id, so u2 comes before u10 whatever order the
				// keys arrived in.
				rows.Sort(delegate(Row a, Row b) { return a.troopId.CompareTo(b.troopId); });
			}

			private void ReadUnits(HashObject units)
			{
				string[] keys = _Global.GetObjectKeys(units);
				for (int i = 0; i < keys.Length; i++)
				{
					string key = keys[i];
					if (!key.StartsWith("u"))
						continue;
					long n = _Global.INT64(units[key]);
					rows.Add(new Row(_Global.INT32(key.Substring(1)), n, n));
				}
				rows.Sort(delegate(Row a, Row b) { return a.troopId.CompareTo(b.troopId); });
			}
		}

		// Style of the rows (prefab data); the labels themselves are made for each view.
		public Label rowTemplate;

		[NonSerialized] private Label titleName;
		[NonSerialized] private Label header;

		[NonSerialized] private Data data = new Data();
		[NonSerialized] private List<Label> rowLabels = new List<Label>();

		public Data CurrentData
		{
			get { return data; }
		}

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(0f, 0f, 560f, ROW_HEIGHT);
			titleName = new Label();
			header = new Label();
			// A missing template is replaced by an empty label, so NewRow and the style copies
			// below never dereference null.
			if (rowTemplate == null)
				rowTemplate = new Label();
			titleName.mystyle = rowTemplate.mystyle;
			header.mystyle = rowTemplate.mystyle;
			titleName.txt = string.Empty;
			// The title stays hidden until SetTitleNane gets a non-empty name, so by default the
			// header is the first line.
			titleName.SetVisible(false);
			header.txt = Datas.getArString("Common.Troops") + "  /  " + Datas.getArString("Common.Fought") + "  /  " + Datas.getArString("Common.Survived");
		}

		public void SetTitleNane(string name)
		{
			titleName.txt = name;
			titleName.SetVisible(!string.IsNullOrEmpty(name));
			LayoutRows();
		}

		public override void SetUIData(object param)
		{
			data = param as Data;
			if (data == null)
				data = new Data();
			rowLabels = new List<Label>();
			// The label list always ends up with at least one entry: the tip for an unrevealed
			// side, the troop rows, or a single "none" label when there are no rows.
			if (data.unrevealed)
			{
				Label l = NewRow();
				l.txt = Datas.getArString("Report.UnrevealTips");
				rowLabels.Add(l);
			}
			else
			{
				for (int i = 0; i < data.rows.Count; i++)
				{
					Row r = data.rows[i];
					Label l = NewRow();
					l.txt = Datas.getArString("unitName.u" + r.troopId) + "  " + _Global.NumFormat(r.fought) + "  /  " + _Global.NumFormat(r.survived);
					rowLabels.Add(l);
				}
				if (data.rows.Count == 0)
				{
					Label l = NewRow();
					l.txt = Datas.getArString("Common.None");
					rowLabels.Add(l);
				}
			}
			LayoutRows();
		}

		private Label NewRow()
		{
			Label l = new Label();
			l.mystyle = rowTemplate.mystyle;
			l.font = rowTemplate.font;
			l.rect = new Rect(0f, 0f, rect.width, ROW_HEIGHT);
			return l;
		}

		private void LayoutRows()
		{
			float y = 0f;
			if (titleName.isVisible())
			{
				titleName.rect = new Rect(0f, y, rect.width, ROW_HEIGHT);
				y += ROW_HEIGHT;
			}
			header.rect = new Rect(0f, y, rect.width, ROW_HEIGHT);
			y += ROW_HEIGHT;
			for (int i = 0; i < rowLabels.Count; i++)
			{
				rowLabels[i].rect = new Rect(0f, y, rect.width, ROW_HEIGHT);
				y += ROW_HEIGHT;
			}
			// The view grows to cover every placed line: a visible title, the header and three
			// rows give 5 × 30 = 150.
			rect.height = y;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			titleName.Draw();
			header.Draw();
			for (int i = 0; i < rowLabels.Count; i++)
				rowLabels[i].Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			rowLabels = new List<Label>();
			data = new Data();
			titleName.txt = string.Empty;
			titleName.SetVisible(false);
			// After Clear only the header remains, so the height drops to one row height.
			LayoutRows();
		}
	}
}
