/*
 * Lists the other alliances a page at a time, ranked by might, so a relation can be set for each.
 * Init routes the scroll rows' actions to handleItemAction and the page buttons to priv_gotoPage.
 * Each page request comes back in priv_loaded. A relation chosen on a row goes to the server, and
 * then the rows are refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The page where the alliance's leaders set its diplomacy: the other alliances (a page of
	// the ranking at a time), each with its relation and the buttons that declare it friendly,
	// hostile or neutral.
	[Serializable]
	public class Info2_DipSet : UIObject, IEventHandler
	{
		public Label l_tip;
		public ScrollList scroll;
		public AllianceDipItem item;
		public Button4Page b4g;

		public override void Init()
		{
			base.Init();
			item.setMode = true;
			scroll.Init(item);
			scroll.itemDelegate = this;
			b4g.Init();
			b4g.pageChangedHandler = new Action<int>(priv_gotoPage);
			l_tip.txt = Datas.getArString("AllianceInfo.SetDiplomacyTip");
		}

		public void show()
		{
			priv_gotoPage(1);
		}

		private void priv_gotoPage(int page)
		{
			Alliance.singleton.reqAllianceGetOtherInfO("might", page, string.Empty, new Action<HashObject, AllianceVO[]>(priv_loaded));
		}

		private void priv_loaded(HashObject result, AllianceVO[] list)
		{
			List<AllianceVO> others = new List<AllianceVO>();
			for (int i = 0; i < list.Length; i++)
			{
				// The player's own alliance is left out, so a page can show one row fewer than the
				// ranking returned.
				if (list[i].allianceId != Alliance.singleton.MyAllianceId())
					others.Add(list[i]);
			}
			scroll.ResetPos();
			scroll.SetData(others.ToArray());
			// At least one page is kept, so a ranking with noOfPages 0 still shows a page count of
			// 1.
			b4g.setPages(_Global.INT32(result["currentPage"]), Math.Max(1, _Global.INT32(result["noOfPages"])));
		}

		public override void handleItemAction(string action, object param)
		{
			// Only the row's alliance_dip_set action is handled. Its param carries the other
			// alliance and the relation string.
			if (action != "alliance_dip_set")
				return;
			Hashtable h = param as Hashtable;
			AllianceVO other = h["alliance"] as AllianceVO;
			string relation = h["relation"] as string;
			Alliance.singleton.reqSetDiplomacy(other.allianceId, other.name, relation, new Action(priv_changed));
		}

		private void priv_changed()
		{
			scroll.UpdateData();
			MenuMgr.instance.PushMessage(Datas.getArString("AllianceInfo.DiplomacyChanged"));
		}

		public override void Update()
		{
			scroll.Update();
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			l_tip.Draw();
			scroll.Draw();
			b4g.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			scroll.Clear();
		}
	}
}
