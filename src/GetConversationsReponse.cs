/*
 * Holds a conversations response whose fields are bound to JSON keys by JasonData attributes. The
 * two Hashtables map integer keys to nested player and chat records, and ToString reports only the
 * ok flag.
 */
using System;
using System.Collections;
using JasonReflection;
using System.Text;

[System.Serializable]
public class GetConversationsReponse
{	
	[JasonData("ok")]
	public bool isOk;
	
	/// <summary>
	/// MapKey and MapValue set keys to be read as int and values as PlayerInfo.
	/// </summary>
	[JasonData("players", MapKey = typeof(int), MapValue = typeof(PlayerInfo))]
	public Hashtable playerInfos;
 
 	[JasonData("data", MapKey = typeof(int), MapValue = typeof(PlayerChatInfo))]
	public Hashtable playerChats;
	
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder(1024);
		// Only isOk is written, so the tables are left out of the text.
		BuildString(sb, "ok=" + isOk);
		return sb.ToString();
	}
	
	void BuildString(StringBuilder sb, string content)
	{
		sb.AppendLine(content);
	}
	
	[System.Serializable]
	public class PlayerInfo
	{
		[JasonData("playerName")]
		public string userName;
		[JasonData("allianceName")]
		public string allianceName;
	}

	[System.Serializable]
	public class PlayerChatInfo
	{
		[JasonData("newChats", MapKey = typeof(int), MapValue = typeof(NewChat))]
		public Hashtable newChats;

		[System.Serializable]
		public class NewChat
		{
			/// <summary>
			/// Keys a0 to a5 bind, in order, to the fields below.
			/// </summary>
			[JasonData("a0")]
			public string message;
			[JasonData("a1")]
			public string dateTime;
			[JasonData("a2")]
			public string badge;
			[JasonData("a3")]
			public string avatar;
			[JasonData("a4")]
			public string transLate;
			[JasonData("a5")]
			public string shareReport;
		}
	}
}
