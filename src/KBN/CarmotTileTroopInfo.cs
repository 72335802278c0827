/*
 * Shows the Carmot marches headed to one map tile, with a countdown for each. SetData filters the
 * march list through TileFilter, builds one label per matching march stacked ROW_HEIGHT apart, and
 * fills the labels at once. Update then rewrites the text whenever the clock second changes, but
 * only while the page is open. onClose stops the refresh, and Clear also drops the marches and
 * labels. The marches and rows lists are built together and have the same length, so rows[i] shows
 * marches[i].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

namespace KBN
{
	// The Carmot tile's page of TileTroopMenu: the player's marches that collect Carmot on the
	// tile, one line each with the general, the troops sent and the time until the collecting
	// ends (counted down each second while the page shows).
	[Serializable]
	public class CarmotTileTroopInfo : UIObject
	{
		public const float ROW_HEIGHT = 40f;

		// Style of the lines (prefab data); the labels are made for the marches shown.
		public Label rowTemplate;
		public Label emptyLabel;

		[NonSerialized] private int coordX;
		[NonSerialized] private int coordY;
		[NonSerialized] private System.Collections.Generic.List<MarchVO> marches = new System.Collections.Generic.List<MarchVO>();
		[NonSerialized] private System.Collections.Generic.List<Label> rows = new System.Collections.Generic.List<Label>();
		[NonSerialized] private long lastSecond;
		[NonSerialized] private bool open;

		private class TileFilter : ICallable
		{
			private int x;
			private int y;

			public TileFilter(int x, int y)
			{
				this.x = x;
				this.y = y;
			}

			/// <summary>
			/// args[0] should be a march; with no argument or any other object the result is false.
			/// Only a CARMOT march whose target is (x, y) returns true, as a boxed bool.
			/// </summary>
			public object Call(object[] args)
			{
				MarchVO m = args.Length > 0 ? args[0] as MarchVO : null;
				return m != null && m.toXCoord == x && m.toYCoord == y && m.marchType == MarchType.CARMOT;
			}
		}

		public int CoordX
		{
			get { return coordX; }
		}

		public int CoordY
		{
			get { return coordY; }
		}

		public int MarchCount
		{
			get { return marches.Count; }
		}

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(20f, 140f, 600f, 600f);
			if (emptyLabel != null)
			{
				if (emptyLabel.rect.width <= 0f)
					emptyLabel.rect = new Rect(0f, 0f, rect.width, ROW_HEIGHT);
				emptyLabel.txt = Datas.getArString("March.NO_MoveMent");
			}
		}

		public void SetData(int x, int y)
		{
			coordX = x;
			coordY = y;
			open = true;
			marches = new System.Collections.Generic.List<MarchVO>();
			UnityScript.Lang.Array list = March.instance().getMarchListByFilter(new TileFilter(x, y));
			for (int i = 0; i < list.length; i++)
			{
				MarchVO m = list[i] as MarchVO;
				if (m != null)
					marches.Add(m);
			}
			rows = new System.Collections.Generic.List<Label>();
			for (int i = 0; i < marches.Count; i++)
			{
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				// Row i sits at y = i * 40, so the third march's line starts at y 80 within the
				// group.
				l.rect = new Rect(0f, i * ROW_HEIGHT, rect.width, ROW_HEIGHT);
				rows.Add(l);
			}
			lastSecond = 0;
			Refresh();
		}

		private void Refresh()
		{
			long now = GameMain.unixtime();
			lastSecond = now;
			for (int i = 0; i < marches.Count; i++)
			{
				MarchVO m = marches[i];
				long left = m.endTime - now;
				// Clamped so that a march past its end time shows 0 instead of a negative time.
				if (left < 0)
					left = 0;
				rows[i].txt = m.knightShowName + "  " + _Global.NumFormat(TroopCount(m)) + "  " + _Global.timeFormatStr(left);
			}
		}

		// The troops a march took (MarchVO.UnitCountHash: "a<unitId>" -> count).
		private static long TroopCount(MarchVO m)
		{
			long n = 0;
			foreach (System.Collections.DictionaryEntry e in m.UnitCountHash)
				n += _Global.INT64(e.Value);
			return n;
		}

		public override void Update()
		{
			// Compares whole seconds, so the text is rebuilt at most once per second however often
			// Update runs.
			if (open && GameMain.unixtime() != lastSecond)
				Refresh();
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			// The empty label shows only when no march matched the tile.
			if (rows.Count == 0 && emptyLabel != null)
				emptyLabel.Draw();
			for (int i = 0; i < rows.Count; i++)
				rows[i].Draw();
			GUI.EndGroup();
			return 0;
		}

		public void onClose()
		{
			open = false;
		}

		public override void Clear()
		{
			open = false;
			marches = new System.Collections.Generic.List<MarchVO>();
			rows = new System.Collections.Generic.List<Label>();
		}
	}
}
