using System;
using UnityEngine;

namespace KBN
{
	// A row of the alliance's requests to join: the player's name, might and when it asked, and
	// a tick that marks it for the accept / refuse buttons of the page.
	[Serializable]
	public class AlliancePendingItem : ListItem
	{
		public ToggleButton tb_select;
		public Label l_name;
		public Label l_might;
		public Label l_date;

		[NonSerialized]
		public AllianceMemberVO data;

		public bool IsSelected
		{
			get { return tb_select.selected; }
		}

		public override void SetRowData(object rowData)
		{
			data = rowData as AllianceMemberVO;
			if (data == null)
				return;
			ID = data.userId;
			tb_select.selected = false;
			l_name.txt = data.name;
			l_might.txt = _Global.NumSimlify(data.might);
			l_date.txt = data.lastLoginTS > 0 ? _Global.DateTime(data.lastLoginTS) : string.Empty;
		}

		public override void DrawItem()
		{
			tb_select.Draw();
			l_name.Draw();
			l_might.Draw();
			l_date.Draw();
		}
	}
}
