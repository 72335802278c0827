/*
 * Declares, with no code of its own, what the chat menu can ask of its private chat page: drawing,
 * a per-frame update, clearing and visibility, sub-menus, moving with the input box, sending a
 * message, and keeping conversation data that is merged from server responses, looked up, added,
 * updated, removed and saved.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The private chat page of the chat menu: the base of the global PrivateChatSheet, which
	// keeps the conversations and draws them.
	[Serializable]
	public abstract class PrivateChatSheet : MonoBehaviour
	{
		public abstract int CurrPageIndex { get; set; }

		public abstract void Init();

		public abstract void Draw();

		public abstract void Update();

		public abstract void OnClear();

		public abstract void SetVisible(bool visible);

		public abstract void PopSubMenu(UIObject subMenu, Boo.Lang.ICallable endDel);

		public abstract void AdjustRectByInputboxMoving(int moveSpeed);

		public abstract void resetBottomOriginalPos();

		public abstract void SendChat(string message, bool isshare, string realMsg);

		public abstract void CombineConvDatasAndSort(GetConversationsReponse newDatas);

		public abstract void CombineConvDatasAndSort(GetOne2OneChatReponse newDatas);

		public abstract SingleConvData GetSingleConvData(int targetId);

		public abstract SingleConvData GetSingleConvData(string targetName);

		/// <summary>
		/// Conversations are addressed by target id or by target name; add, get and remove each
		/// come in both forms, and several of them return object rather than void.
		/// </summary>
		public abstract object AddSingleConvData(int targetId, ChatItemData chatItemData);

		public abstract object AddSingleConvData(string targetName, ChatItemData chatItemData);

		public abstract object UpdateSingleConvData(string targetName, int targetId);

		public abstract object UpdateSendNewChatId(string targetName, int chatId);

		public abstract void RemoveSingleConvData(int targetId);

		public abstract object RemoveSingleConvData(string targetName);

		public abstract void SaveConvDatas();

		public abstract void RemoveConvItem(string targetName);
	}
}
