/*
 * Builds the diplomacy list from the seed each time showDipList is called, with no server request.
 * Friendly entries come first and hostile ones after them, and the empty label shows when neither
 * group has an entry. setNController gives the navigator head its controller and refreshes its
 * back button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The page of the alliance's diplomacy: the alliances it has declared friendly or hostile
	// (seed allianceDiplomacies), one row each with the relation.
	[Serializable]
	public class Info2_DipView : UIObject
	{
		public NavigatorHead nav_head;
		public ScrollList scroll;
		public AllianceDipItem item;
		public Label l_empty;

		public override void Init()
		{
			base.Init();
			nav_head.Init();
			nav_head.titleTxt = Datas.getArString("AllianceInfo.ViewDiplomacy");
			item.setMode = false;
			scroll.Init(item);
			l_empty.txt = Datas.getArString("AllianceInfo.NoDiplomacy");
			// Stays hidden until showDipList finds the list empty.
			l_empty.SetVisible(false);
		}

		public void setNController(NavigatorController nc)
		{
			nav_head.controller = nc;
			nav_head.updateBackButton();
		}

		public void showDipList()
		{
			List<AllianceVO> list = new List<AllianceVO>();
			HashObject seed = GameMain.instance().getSeed();
			HashObject dip = seed == null ? null : seed["allianceDiplomacies"];
			if (dip != null)
			{
				priv_add(list, dip["friendly"]);
				priv_add(list, dip["hostile"]);
			}
			scroll.ResetPos();
			scroll.SetData(list.ToArray());
			l_empty.SetVisible(list.Count == 0);
		}

		private void priv_add(List<AllianceVO> list, HashObject group)
		{
			// A missing group, or one with no table, adds nothing.
			if (group == null || group.Table == null)
				return;
			foreach (DictionaryEntry e in group.Table)
			{
				HashObject h = e.Value as HashObject;
				if (h == null)
					continue;
				AllianceVO vo = new AllianceVO();
				vo.readFrom(h);
				// When an entry gives no alliance id, the id is taken from the entry's key with
				// its leading 'a' characters removed. For example, key a123 gives 123.
				if (vo.allianceId == 0)
					vo.allianceId = _Global.INT32(e.Key.ToString().TrimStart('a'));
				list.Add(vo);
			}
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
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			scroll.Clear();
		}
	}
}
