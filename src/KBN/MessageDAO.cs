namespace KBN
{
	// Mail data as the mail box keeps it.
	public class MessageDAO
	{
		// The items a mail gives, once claimed (claimMessageRewards.php) before it expires.
		public class PrizeItems
		{
			public int[] items = new int[0];
			public int[] itemsCount = new int[0];
			public bool claimed;
			public long expireTime;

			public bool HasExpired
			{
				get { return expireTime > 0 && GameMain.unixtime() >= expireTime; }
			}

			// prize = { items: {a0: itemId, ...}, counts: {a0: n, ...}, claimed, expireTime }
			public static PrizeItems FromHash(HashObject prize)
			{
				if (prize == null)
					return null;
				PrizeItems p = new PrizeItems();
				object[] ids = _Global.GetObjectValues(prize["items"]);
				object[] counts = _Global.GetObjectValues(prize["counts"]);
				p.items = new int[ids.Length];
				p.itemsCount = new int[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					p.items[i] = _Global.INT32(ids[i]);
					p.itemsCount[i] = i < counts.Length ? _Global.INT32(counts[i]) : 1;
				}
				p.claimed = _Global.INT32(prize["claimed"]) != 0;
				p.expireTime = _Global.INT64(prize["expireTime"]);
				return p;
			}
		}
	}
}
