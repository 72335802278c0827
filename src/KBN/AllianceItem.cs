using System;
using UnityEngine;

namespace KBN
{
	// A row of an alliance list (the alliance ranking, the list to join from): the alliance's
	// place, name and chancellor, members and the value it is ranked by (level, league or
	// might, as Alliance.RankType says). Its button opens the alliance's details
	// ("alliance_item_next" to the list's handler).
	[Serializable]
	public class AllianceItem : ListItem
	{
		public Label l_rank;
		public Label l_name;
		public Label l_leader;
		public Label l_members;
		public Label l_value;
		public Button btn_next;

		[NonSerialized]
		public AllianceVO data;

		public override void Init()
		{
			base.Init();
			btn_next.OnClick = new Action<object>(priv_next);
			btn_next.txt = Datas.getArString("Common.View");
		}

		public override void SetRowData(object rowData)
		{
			data = rowData as AllianceVO;
			if (data == null)
				return;
			ID = data.allianceId;
			l_rank.txt = data.ranking > 0 ? data.ranking.ToString() : (indexInList + 1).ToString();
			l_name.txt = data.name;
			l_leader.txt = data.leaderName;
			l_members.txt = data.membersCount.ToString();
			string rankType = Alliance.singleton == null ? "might" : Alliance.singleton.RankType;
			if (rankType == "level")
				l_value.txt = data.level.ToString();
			else if (rankType == "league")
				l_value.txt = data.league.ToString();
			else
				l_value.txt = _Global.NumSimlify(data.might);
		}

		private void priv_next(object param)
		{
			if (handlerDelegate != null && data != null)
				handlerDelegate.handleItemAction("alliance_item_next", data);
		}

		public override void DrawItem()
		{
			l_rank.Draw();
			l_name.Draw();
			l_leader.Draw();
			l_members.Draw();
			l_value.Draw();
			btn_next.Draw();
		}
	}
}
