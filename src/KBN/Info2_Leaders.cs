using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The alliance's leaders page: the officers (chancellor, vice chancellors, officers, regent)
	// among all members, in a list whose rows the owning tab handles (name: profile, mail).
	[Serializable]
	public class Info2_Leaders : UIObject
	{
		public ScrollList scroll_list;
		public ListItem leaderItem;
		public Label l_title;

		public override void Init()
		{
			scroll_list.Init(leaderItem);
			if (l_title != null)
				l_title.txt = Datas.getArString("Alliance.Leader");
		}

		// Loads all members and lists the officers, highest rank first.
		public void showLeaders()
		{
			Alliance.singleton.reqAllianceMemberNames(new Action<object[]>(delegate(object[] members)
			{
				List<AllianceMemberVO> leaders = new List<AllianceMemberVO>();
				for (int rank = AllianceMemberVO.MemberPosition.Chancellor; rank <= AllianceMemberVO.MemberPosition.Regent; rank++)
				{
					if (rank == AllianceMemberVO.MemberPosition.Member)
						continue;
					for (int i = 0; i < members.Length; i++)
					{
						AllianceMemberVO vo = members[i] as AllianceMemberVO;
						if (vo != null && vo.positionType == rank)
						{
							leaders.Add(vo);
							Alliance.singleton.addLeaderbyId(vo.userId, rank);
						}
					}
				}
				scroll_list.ResetPos();
				scroll_list.SetData(leaders.ToArray());
			}));
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			if (l_title != null)
				l_title.Draw();
			scroll_list.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Update()
		{
			scroll_list.Update();
		}

		public override void Clear()
		{
			scroll_list.Clear();
		}
	}
}
