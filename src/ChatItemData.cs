/*
 * Converts chat messages from several sources into one ChatItemData record: a server Hashtable
 * with named keys, a HashObject with numbered "a"+n keys, explicit one-to-one fields, a
 * sent-message Hashtable, or the local player's own outgoing text read from game state. Every
 * factory first stores the display string in msgDateTime and then derives msgDateTimeHash from it
 * through DateTimeChatToTicks, so both stay consistent. ToMessageItem turns a record back into a
 * Hashtable whose keys match those read by the sent-message factory. Its "time" value is rebuilt
 * from msgDateTimeHash as a Unix timestamp.
 */
using System;
using UnityEngine;
using System.Collections;
using JasonReflection;
using KBN;

/// <summary>
/// All chatdata should convert to this structure
/// </summary>
[System.Serializable]
public class ChatItemData
{
	/// <summary>
	/// Scratch id shared by the first two factories. Each writes it and copies it into chatId
	/// before returning, so afterwards it holds the last parsed id.
	/// </summary>
	[NonSerialized]
	static int tmpChatId = -1;

	/// <summary>
	/// These int constants back ChatItemState and are the values stored in chatState.
	/// </summary>
	[NonSerialized]
	public const int ChatStateHistory = 0;
	[NonSerialized]
	public const int ChatStateReaded = 1;
	[NonSerialized]
	public const int ChatStateUnread = 2;
	// the chat states as ChatMenu names them; LOCAL: a message of this client, shown before the server has it
	public enum ChatItemState { HISTORY = ChatStateHistory, READED = ChatStateReaded, UNREAD = ChatStateUnread, LOCAL }
	
	public int chatId;
	public string chatType;
	/// <summary>
	/// One of the ChatState constants; new records start as ChatStateUnread.
	/// </summary>
	public int chatState;
	public bool isIgnored;

	public int userId;
	public string userName;
	public string msgContent;
	public string msgDateTime;
	//for sorting
	public long msgDateTimeHash;

	public string allianceName;
	public int allianceId;
	public int alliancePosition;
	public string avatar;
	public string badge;
	public int attachItemId;

	//翻译内容
	public string transLate;

    //Report 分享
	public string shareReport;
	
	/// <summary>
	/// Ids default to -1 and text fields to empty so that a field absent from a source stays
	/// non-null. shareReport is not set here, so it stays null, and isIgnored stays false.
	/// </summary>
	public ChatItemData()
	{
		chatId = -1;
		chatType = string.Empty;
		chatState = ChatStateUnread;
		userId = -1;
		userName = string.Empty;
		msgContent = string.Empty;
		msgDateTime = string.Empty;
		msgDateTimeHash = -1;
		allianceName = string.Empty;
		allianceId = -1;
		alliancePosition = -1;
		avatar = string.Empty;
		badge = string.Empty;
		attachItemId = -1;
		transLate = string.Empty;
	}
	
	/// <summary>
	/// The argument must be a Hashtable, because the cast yields null otherwise and the first
	/// lookup throws. Convert.ToInt32 turns a missing "title" or "itemId" into 0, not -1.
	/// </summary>
	public static ChatItemData GetChatItemData(object @object)
	{
		Hashtable content = @object as Hashtable;
		tmpChatId = Convert.ToInt32(content["newchatid"]);
		ChatItemData cid = new ChatItemData()
		{
			chatId = tmpChatId,
			chatType = (string)content["type"],
			userId = KBN._Global.INT32(content["userid"]),
			userName = (string)content["username"],
		};
		// The alliance id is copied only when the value is truthy, so a zero or missing id keeps
		// the default -1.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(content["allianceID"]))
			cid.allianceId = KBN._Global.INT32(content["allianceID"]);
		if (!string.IsNullOrEmpty((string)content["allianceName"]))
			cid.allianceName = (string)content["allianceName"];
		if (!string.IsNullOrEmpty((string)content["avatar"]))
			cid.avatar = (string)content["avatar"];
		// These three are copied unchecked and may become null, unlike allianceName and avatar,
		// which keep their empty defaults.
		cid.badge = (string)content["badge"];
		cid.msgContent = (string)content["message"];
		cid.msgDateTime = (string)content["time"];
		cid.msgDateTimeHash = KBN._Global.DateTimeChatToTicks(cid.msgDateTime);
		cid.alliancePosition = Convert.ToInt32(content["title"]);
		cid.attachItemId = Convert.ToInt32(content["itemId"]);
		//Translate
		if (content["transLan"] != null)
			cid.transLate = (string)content["transLan"];
		//分享Report
		if (content["shareReport"] != null)
			cid.shareReport = "shareReport";
		return cid;
	}
	
	/// <summary>
	/// Reads the numbered keys a0, a3, a4, a6, a7, a8, a9, a12 and a13. chatType is never set here,
	/// so it stays empty.
	/// </summary>
	public static ChatItemData GetChatItemData(HashObject contentObj)
	{
		tmpChatId = Convert.ToInt32(contentObj["a" + 6].Value);
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = tmpChatId;

		chatItem.userId = KBN._Global.INT32(contentObj["a" + 4].Value);
		chatItem.userName = (string)contentObj["a" + 0].Value;

		// The alliance name at a9 is read only when a truthy alliance id at a8 exists.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(contentObj["a" + 8].Value))
		{
			chatItem.allianceId = KBN._Global.INT32(contentObj["a" + 8].Value);
			if (!string.IsNullOrEmpty((string)contentObj["a" + 9].Value))
				chatItem.allianceName = (string)contentObj["a" + 9].Value;
		}
		
		// Both the node and its value are checked, so a missing a12 leaves badge at its empty
		// default. The same applies to a13 and avatar below.
		if(null != contentObj["a" + 12])
		{
			if (null != contentObj["a" + 12].Value)
			{
				if (!string.IsNullOrEmpty((string)contentObj["a" + 12].Value))
					chatItem.badge = (string)contentObj["a" + 12].Value;
			}
		}
		
		if(null != contentObj["a" + 13])
		{
			if (null != contentObj["a" + 13].Value)
			{
				if (!string.IsNullOrEmpty((string)contentObj["a" + 13].Value))
				    chatItem.avatar = (string)contentObj["a" + 13].Value;
			}
		}
		
		chatItem.msgContent = (string)contentObj["a" + 3].Value;
		// a7 holds a numeric time, which is formatted into the chat date string before the ticks
		// are derived from that string.
		chatItem.msgDateTime = KBN._Global.DateTimeChatFormat(KBN._Global.INT64(contentObj["a" + 7]));
		chatItem.msgDateTimeHash = KBN._Global.DateTimeChatToTicks(chatItem.msgDateTime);
		chatItem.alliancePosition = GetAlliancePosition(chatItem.userId);
		return chatItem;
	}
	
	/// <summary>
	/// Every record built here is typed "one2one". dateTime must be a numeric string, which is
	/// parsed to a long and formatted. allianceId is never set, so it stays -1.
	/// </summary>
	public static ChatItemData GetChatItemData(int userId, string userName, string allianceName, string avatar, string badge, int chatId, string message, string dateTime, string trans, string shareReport)
	{
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = chatId;
		chatItem.chatType = "one2one";
		chatItem.userId = userId;
		chatItem.userName = userName;
		chatItem.msgContent = message;
		chatItem.msgDateTime = KBN._Global.DateTimeChatFormat(KBN._Global.INT64(dateTime));
		chatItem.msgDateTimeHash = KBN._Global.DateTimeChatToTicks(chatItem.msgDateTime);
		chatItem.allianceName = allianceName;
		chatItem.avatar = avatar;
		chatItem.badge = badge;
		chatItem.transLate = trans;
		chatItem.shareReport = shareReport;
		return chatItem;
	}

	/// <summary>
	/// Reads the same keys that ToMessageItem writes. "time" is taken as an already formatted date
	/// string and passed straight to DateTimeChatToTicks.
	/// </summary>
	public static ChatItemData GetChatItemData(Hashtable sendMsgItem)
	{
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = Convert.ToInt32(sendMsgItem["chatId"]);
		chatItem.chatType = "one2one";
		chatItem.userId = Convert.ToInt32(sendMsgItem["userid"]);
		chatItem.userName = (string)sendMsgItem["username"];
		chatItem.msgContent = (string)sendMsgItem["message"];
		chatItem.msgDateTime = (string)sendMsgItem["time"];
		chatItem.msgDateTimeHash = KBN._Global.DateTimeChatToTicks(chatItem.msgDateTime);
		chatItem.allianceId = KBN._Global.INT32(sendMsgItem["allianceID"]);
		chatItem.allianceName = (string)sendMsgItem["allianceName"];
		chatItem.avatar = (string)sendMsgItem["avatar"];
		chatItem.badge = (string)sendMsgItem["badge"];
		if (sendMsgItem["transLan"] != null)
			chatItem.transLate = (string)sendMsgItem["transLan"];
		return chatItem;
	}
	
	/// <summary>
	/// Builds the local player's outgoing message. The time comes from the current unixtime, and
	/// the name comes from the seed entry "u" plus the player's tvuid. chatId is 0.
	/// </summary>
	public static ChatItemData GetChatItemData(string sendMessage, string targetName)
	{
		string curyyyyMMddHHmm = KBN._Global.DateTimeChatFormat(KBN.GameMain.unixtime());
		HashObject seed = GameMain.instance().getSeed();
		string userName = (string)seed["players"]["u"+Datas.instance().tvuid()]["n"].Value;
		int userId = Datas.instance().tvuid();
		ChatItemData chatItem = new ChatItemData()
		{
			chatId = 0,
			chatType = "one2one",
			userId = userId,
			userName = userName,
			msgContent = sendMessage,
			msgDateTime = curyyyyMMddHHmm,
		};
		chatItem.msgDateTimeHash = KBN._Global.DateTimeChatToTicks(chatItem.msgDateTime);
		// Alliance fields are filled only when the player has an alliance; otherwise they keep -1
		// and empty.
		AllianceVO allianceVO = Alliance.getInstance().myAlliance;
		if (allianceVO != null)
		{
			chatItem.allianceId =  allianceVO.allianceId;
			chatItem.allianceName =  allianceVO.name;
		}
		chatItem.avatar = AvatarMgr.instance().PlayerAvatar;
		chatItem.badge = AvatarMgr.instance().PlayerBadge;
		return chatItem;
	}
	
	/// <summary>
	/// Copies every field except isIgnored, so the copy starts with isIgnored false.
	/// </summary>
	public static ChatItemData CopyFrom(ChatItemData data)
    {
        return new ChatItemData()
        {
            chatId = data.chatId,
            chatType = data.chatType,
            chatState = data.chatState,
            userId = data.userId,
            userName = data.userName,
            msgContent = data.msgContent,
            msgDateTime = data.msgDateTime,
            msgDateTimeHash = data.msgDateTimeHash,
            allianceId = data.allianceId,
            allianceName = data.allianceName,
            alliancePosition = data.alliancePosition,
            avatar = data.avatar,
            badge = data.badge,
		    transLate = data.transLate,
            attachItemId = data.attachItemId,
            shareReport = data.shareReport
        };
    }

	/// <summary>
	/// The outgoing "time" is recomputed from msgDateTimeHash rather than read from msgDateTime.
	/// Alliance keys are added after the initializer.
	/// </summary>
	public virtual Hashtable ToMessageItem ()
	{
		Hashtable msgObj = new Hashtable();
		long msgDateTime_int64 = KBN._Global.DateTimeTicksToUnixTimestamp(msgDateTimeHash);
		msgObj = new Hashtable()
		{
			{"chatId", chatId},
			{"username", userName},
			{"userid", userId},
			{"time", msgDateTime_int64.ToString()},
			{"message", msgContent},
			{"type", chatType},
			{"avatar", avatar},
			{"badge", badge},
			{"transLan", transLate},
			{"shareReport", shareReport},
		};
		msgObj["allianceID"] = allianceId;
		msgObj["allianceName"] = allianceName;
		return msgObj;
	}

	public static int GetAlliancePosition(int uid)
	{
		HashObject a = null;
		if(a != null && a[uid.ToString()]!=null)
			return object.Equals(a[uid.ToString()].Value, "1") ? (int)(AlliancePosition.MANAGER) : (object.Equals(a[uid.ToString()].Value, "2") ?  (int)(AlliancePosition.PRESIDENT) : (int)(AlliancePosition.MEMBER));
		else
			return (int)(AlliancePosition.MEMBER);
	}
}
