using System;
using UnityEngine;

namespace KBN
{
	// The small number badge on a tab (unread chats, ...): hidden at 0.
	[Serializable]
	public class NotifyBug : UIObject
	{
		[NonSerialized] private int cnt;

		public int GetCnt()
		{
			return cnt;
		}

		public void SetCnt(int cnt)
		{
			this.cnt = cnt;
		}

		public override int Draw()
		{
			if (!visible || cnt <= 0)
				return -1;
			GUI.Label(rect, cnt > 99 ? "99+" : cnt.ToString(), mystyle);
			return -1;
		}
	}
}
