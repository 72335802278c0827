/*
 * Holds the notices read from the seed's "chatSales" entry and a rotating index that Update
 * advances with frame time. GetCurrentNotice first removes expired notices. It then takes the
 * index modulo the count, so a removal cannot leave it out of range.
 */
using System.Collections.Generic;

namespace KBN
{
	// The sale notices of the chat (seed "chatSales"); the chat shows them in turn, one every
	// ROTATE_SECONDS.
	public class ChatNotices
	{
		public const float ROTATE_SECONDS = 8f;

		private static ChatNotices singleton;

		private List<Notice> notices = new List<Notice>();
		private int current;
		private float elapsed;

		public static ChatNotices instance()
		{
			if (singleton == null)
				singleton = new ChatNotices();
			return singleton;
		}

		/// <summary>
		/// Starts over: it clears the list, the index and the timer before reloading from the seed.
		/// </summary>
		public void InitChatNotices()
		{
			notices.Clear();
			current = 0;
			elapsed = 0;
			HashObject seed = GameMain.instance().getSeed();
			object[] list = _Global.GetObjectValues(seed == null ? null : seed["chatSales"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject h = list[i] as HashObject;
				if (h != null)
					notices.Add(Notice.FromHash(h));
			}
		}

		public List<Notice> GetNoticesList()
		{
			return notices;
		}

		public Notice GetCurrentNotice()
		{
			removeExpired();
			if (notices.Count == 0)
				return null;
			return notices[current % notices.Count];
		}

		private void removeExpired()
		{
			long now = GameMain.unixtime();
			for (int i = notices.Count - 1; i >= 0; i--)
			{
				// An EndTime of zero or less means the notice never expires.
				if (notices[i].EndTime > 0 && notices[i].EndTime <= now)
					notices.RemoveAt(i);
			}
		}

		public void Update(float deltaTime)
		{
			// With one notice or none the timer stands still; on rotation elapsed goes back to 0,
			// so any time past 8 seconds is dropped.
			if (notices.Count <= 1)
				return;
			elapsed += deltaTime;
			if (elapsed >= ROTATE_SECONDS)
			{
				elapsed = 0;
				current = (current + 1) % notices.Count;
			}
		}
	}
}
