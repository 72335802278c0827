using System;
using UnityEngine;

namespace KBN
{
	// The page of the players asking to join the alliance (for the ranks that may see them):
	// the list, ticked rows, and the accept / refuse buttons that the alliance info tab handles
	// with the ticked players' ids (getSelectedIDs).
	[Serializable]
	public class Info2_Pending : UIObject
	{
		public NavigatorHead nav_head;
		public ScrollList scroll;
		public AlliancePendingItem item;
		public Label l_empty;
		public Button btn_accept;
		public Button btn_refuse;

		public override void Init()
		{
			base.Init();
			nav_head.Init();
			nav_head.titleTxt = Datas.getArString("AllianceInfo.ViewRequests");
			scroll.Init(item);
			btn_accept.txt = Datas.getArString("Common.Accept");
			btn_refuse.txt = Datas.getArString("Common.Reject");
			btn_refuse.changeToRedNew();
			l_empty.txt = Datas.getArString("AllianceInfo.NoRequests");
			l_empty.SetVisible(false);
		}

		// Loads the requests to join.
		public void showMemberList()
		{
			nav_head.updateBackButton();
			scroll.Clear();
			Alliance.singleton.reqPendingList(new Action<AllianceMemberVO[]>(priv_loaded));
		}

		private void priv_loaded(AllianceMemberVO[] list)
		{
			scroll.ResetPos();
			scroll.SetData(list);
			l_empty.SetVisible(list.Length == 0);
		}

		// The user ids of the ticked rows.
		public UnityScript.Lang.Array getSelectedIDs()
		{
			UnityScript.Lang.Array ids = new UnityScript.Lang.Array();
			scroll.ForEachItem(new Action<ListItem>(delegate(ListItem li)
			{
				AlliancePendingItem row = li as AlliancePendingItem;
				if (row != null && row.data != null && row.IsSelected)
					ids.Add(row.data.userId);
			}));
			return ids;
		}

		public override void Update()
		{
			nav_head.Update();
			scroll.Update();
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			nav_head.Draw();
			scroll.Draw();
			l_empty.Draw();
			btn_accept.Draw();
			btn_refuse.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			scroll.Clear();
		}
	}
}
