/*
 * Builds one shared list of sale notices from the seed's "chatSalesChrome" table, keeping notices
 * whose EndTime is 0 or still after the current time. GetNoticesList hands out the live list,
 * which is empty until InitsaleNotices runs, and each later init clears and refills that same
 * list.
 */
using System.Collections.Generic;

namespace KBN
{
	// The sale notices of the main chrome's sales icon (seed "chatSalesChrome").
	public class saleNotices
	{
		private static saleNotices singleton;

		private List<Notice> notices = new List<Notice>();

		public static saleNotices instance()
		{
			if (singleton == null)
				singleton = new saleNotices();
			return singleton;
		}

		public void InitsaleNotices()
		{
			notices.Clear();
			HashObject seed = GameMain.instance().getSeed();
			object[] list = _Global.GetObjectValues(seed == null ? null : seed["chatSalesChrome"]);
			long now = GameMain.unixtime();
			for (int i = 0; i < list.Length; i++)
			{
				HashObject h = list[i] as HashObject;
				if (h == null)
					continue;
				Notice n = Notice.FromHash(h);
				if (n.EndTime == 0 || n.EndTime > now)
					notices.Add(n);
			}
		}

		public List<Notice> GetNoticesList()
		{
			return notices;
		}
	}
}
