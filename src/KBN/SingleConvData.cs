using System;
using System.Collections.Generic;

namespace KBN
{
	// One private conversation: the messages exchanged with one player, oldest first, and who
	// that player is.
	public class SingleConvData : List<ChatItemData>
	{
		public static readonly Comparison<ChatItemData> SortCompareByChatId = delegate(ChatItemData a, ChatItemData b)
		{
			if (a == null && b == null)
				return 0;
			if (a == null)
				return -1;
			if (b == null)
				return 1;
			return a.chatId.CompareTo(b.chatId);
		};

		public int targetId;
		public string targetName = string.Empty;
		public string targetAvatar = string.Empty;
		public string targetBadge = string.Empty;
		public int targetAllianceId;
		public string targetAllianceName = string.Empty;
		public int newestChatId;
		public string newestDateTime = string.Empty;
		public int lastestReadedChatId;

		// Adds a message in its place by chat id (one the server gives later may be older than a
		// line the player sent; a sent line without its id yet stays last); one from the other
		// player tells who that player is.
		public new void Add(ChatItemData data)
		{
			if (data == null)
				return;
			int at = Count;
			while (data.chatId > 0 && at > 0 && this[at - 1] != null && this[at - 1].chatId > data.chatId)
				at--;
			Insert(at, data);
			if (data.chatId > newestChatId)
				newestChatId = data.chatId;
			if (!string.IsNullOrEmpty(data.msgDateTime) && string.Compare(data.msgDateTime, newestDateTime) > 0)
				newestDateTime = data.msgDateTime;
			bool fromTarget = targetId != 0 ? data.userId == targetId : (targetName == string.Empty || data.userName == targetName);
			if (fromTarget && data.userId != Datas.instance().tvuid())
			{
				if (targetId == 0)
					targetId = data.userId;
				if (!string.IsNullOrEmpty(data.userName))
					targetName = data.userName;
				if (!string.IsNullOrEmpty(data.avatar))
					targetAvatar = data.avatar;
				if (!string.IsNullOrEmpty(data.badge))
					targetBadge = data.badge;
				targetAllianceId = data.allianceId;
				if (data.allianceName != null)
					targetAllianceName = data.allianceName;
			}
			if (data.chatState != ChatItemData.ChatStateUnread && data.chatId > lastestReadedChatId)
				lastestReadedChatId = data.chatId;
		}

		public ChatItemData GetChatData(int index)
		{
			if (index < 0 || index >= Count)
				return null;
			return this[index];
		}

		public bool HasUnreadMsg()
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i] != null && this[i].chatState == ChatItemData.ChatStateUnread && !this[i].isIgnored)
					return true;
			}
			return false;
		}

		public void MarkReaded(int start, int count)
		{
			int end = Math.Min(Count, start + count);
			for (int i = Math.Max(0, start); i < end; i++)
			{
				if (this[i] == null)
					continue;
				if (this[i].chatState == ChatItemData.ChatStateUnread)
					this[i].chatState = ChatItemData.ChatStateReaded;
				if (this[i].chatId > lastestReadedChatId)
					lastestReadedChatId = this[i].chatId;
			}
		}

		// The server has given the message the player just sent (still without id) its id.
		public void UpdateSendNewChatId(int chatId)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i] != null && this[i].chatId == 0)
				{
					this[i].chatId = chatId;
					break;
				}
			}
			if (chatId > newestChatId)
				newestChatId = chatId;
			if (chatId > lastestReadedChatId)
				lastestReadedChatId = chatId;
		}

		public void CopyFrom(SingleConvData other)
		{
			if (other == null)
				return;
			Clear();
			AddRange(other);
			targetId = other.targetId;
			targetName = other.targetName;
			targetAvatar = other.targetAvatar;
			targetBadge = other.targetBadge;
			targetAllianceId = other.targetAllianceId;
			targetAllianceName = other.targetAllianceName;
			newestChatId = other.newestChatId;
			newestDateTime = other.newestDateTime;
			lastestReadedChatId = other.lastestReadedChatId;
		}
	}
}
