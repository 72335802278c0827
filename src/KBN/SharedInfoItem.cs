using System;
using UnityEngine;

namespace KBN
{
	// A row of the tournament notice pad's shared tiles: the tile's coordinates, level, occupant
	// and its alliance, might and points. While the alliance's leader edits the list (IsEdit
	// and IsLeader) the row has a tick that marks it for delete / move up.
	[Serializable]
	public class SharedInfoItem : ListItem
	{
		public Label l_coord;
		public Label l_level;
		public Label l_occupant;
		public Label l_alliance;
		public Label l_might;
		public Label l_integration;
		public ToggleButton tb_select;

		[NonSerialized]
		public SharedTileInfoData data;

		private bool isEdit;
		private bool isLeader;

		public bool IsEdit
		{
			get { return isEdit; }
			set { isEdit = value; }
		}

		public bool IsLeader
		{
			get { return isLeader; }
			set { isLeader = value; }
		}

		public override void Init()
		{
			base.Init();
			tb_select.valueChangedFunc = new Action<bool>(priv_selected);
		}

		private void priv_selected(bool value)
		{
			if (data != null)
				data.isTb_Selected = value;
		}

		public override void SetRowData(object rowData)
		{
			data = rowData as SharedTileInfoData;
			if (data == null)
				return;
			ID = data.tileid;
			l_coord.txt = "(" + data.coordinateX + "," + data.coordinateY + ")";
			l_level.txt = Datas.getArString("Common.Lv") + data.level;
			l_occupant.txt = data.s_occupantName;
			l_alliance.txt = data.s_allinaceName;
			l_might.txt = _Global.NumSimlify(data.might);
			l_integration.txt = data.intergration.ToString();
			tb_select.selected = data.isTb_Selected;
		}

		public override void DrawItem()
		{
			l_coord.Draw();
			l_level.Draw();
			l_occupant.Draw();
			l_alliance.Draw();
			l_might.Draw();
			l_integration.Draw();
			if (isEdit && isLeader)
				tb_select.Draw();
		}
	}
}
