/*
 * Describes the reply to sending a one-to-one chat: the ok flag, recipient id and chatId.
 */
using System;
using JasonReflection;

[System.Serializable]
public class SetOne2OneChatReponse
{
	[JasonData("ok")]
	public bool isOk;
	
	[JasonData("recipient")]
	public int userId;
	
	[JasonData("chatId")]
	public int chatId;
}
