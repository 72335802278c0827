/*
 * Requests a page of the player's alliance's member performance and, when the answer arrives,
 * turns members a0, a1, ... into AllianceMemberVO rows for the scroll list. It then sets the page
 * buttons and shows the empty label when there are no rows. opened is set by OnPush and cleared by
 * OnPopOver, so rank notifications only reload while the board is shown. curPage holds the page
 * last reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The alliance members' performance board (allianceMemberPerformance.php): the members ranked
	// by what they did for the alliance, a page at a time; it loads when its tab is opened and
	// again when a member's rank changes (alliace_member_promote).
	[Serializable]
	public class AllianceLeaderBoard : UIObject
	{
		public ScrollList scroll_list;
		public ListItem rankItem;
		public Button4Page b4g;
		public Label l_noData;

		protected int curPage = 1;
		protected bool opened;

		public override void Init()
		{
			scroll_list.Init(rankItem);
			if (b4g != null)
			{
				b4g.Init();
				b4g.pageChangedHandler = new Action<int>(priv_gotoPage);
			}
			if (l_noData != null)
			{
				l_noData.txt = Datas.getArString("Alliance.NO_Alliances");
				l_noData.SetVisible(false);
			}
		}

		public void OnPush(object param)
		{
			opened = true;
			// Each opening starts again from page 1.
			priv_gotoPage(1);
		}

		public void OnPopOver()
		{
			opened = false;
			scroll_list.Clear();
		}

		public void handleNotification(string type, object body)
		{
			// Reloads the page being looked at, not the first.
			if (opened && type == "alliace_member_promote")
				priv_gotoPage(curPage);
		}

		private void priv_gotoPage(int page)
		{
			WWWForm form = new WWWForm();
			form.AddField("allianceId", Alliance.singleton.MyAllianceId());
			form.AddField("page", page);
			UnityNet.shortRequest("allianceMemberPerformance.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				List<AllianceMemberVO> list = new List<AllianceMemberVO>();
				HashObject members = result["members"];
				// Reading stops at the first missing index: members a0, a1, a3 give two rows.
				for (int i = 0; members != null && members["a" + i] != null; i++)
					list.Add(AllianceMemberVO.FromHash(members["a" + i]));
				// The page the server answers with wins; the requested page is used when it sends
				// none.
				curPage = result["page"] != null ? _Global.INT32(result["page"]) : page;
				if (b4g != null)
					b4g.setPages(curPage, Math.Max(1, _Global.INT32(result["totalPages"])));
				if (l_noData != null)
					l_noData.SetVisible(list.Count == 0);
				// Scrolling back to the top before setting the rows shows a new page from its
				// start.
				scroll_list.ResetPos();
				scroll_list.SetData(list.ToArray());
			}), null);
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			// Children are positioned relative to this board's rect inside the group.
			GUI.BeginGroup(rect);
			scroll_list.Draw();
			if (b4g != null)
				b4g.Draw();
			if (l_noData != null)
				l_noData.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Update()
		{
			scroll_list.Update();
		}
	}
}
