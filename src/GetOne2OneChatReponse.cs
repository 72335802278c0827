/*
 * Describes the server reply for one one-to-one conversation: the partner's id, display name and
 * alliance, and their messages keyed by int, with fields read from a0 to a5.
 */
using System;
using JasonReflection;
using System.Collections.Generic;

[System.Serializable]
public class GetOne2OneChatReponse
{	
	[JasonData("ok")]
	public bool isOk;

	[JasonData("userId")]
	public int userId;
	[JasonData("displayName")]
	public string userName;

	[JasonData("allianceName")]
	public string allianceName;

	[JasonData("data")]
	public Dictionary<int, NewChat> newChats;

	/// <summary>
	/// The dictionary starts empty, so a reply without "data" still has a usable, empty map.
	/// </summary>
	public GetOne2OneChatReponse()
	{
		newChats = new Dictionary<int, NewChat>();
	}

	[System.Serializable]
	public class NewChat
	{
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
