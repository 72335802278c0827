/*
 * Draws one conversation row inside the list's rect and keeps its labels in step with the
 * conversation data. The list hands each row its data through SetRowData, which goes through the
 * Data setter so that refresh copies the name, last message, time and unread state into the
 * labels. The list also sets the tap callback and turns selection mode on or off. In selection
 * mode Draw shows a toggle that writes straight back into selected; otherwise a borderless button
 * over the whole row calls the callback.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A row of the private chat's conversation list: the other player, the last message and
	// the time; in edit mode a tick box to select it for deletion. A touch opens the conversation.
	[Serializable]
	public class ConversationItem : ListItem
	{
		public Label nameLabel;
		public Label lastMsgLabel;
		public Label timeLabel;
		public Label unreadMark;

		[NonSerialized] private SingleConvData data;
		[NonSerialized] private bool selected;
		[NonSerialized] private bool showSelect;
		[NonSerialized] private Action<ConversationItem> gotoDetail;

		public SingleConvData Data
		{
			get { return data; }
			set
			{
				data = value;
				refresh();
			}
		}

		public override void SetRowData(object rowData)
		{
			// A rowData of any other type becomes null, and refresh then returns early, so the
			// labels keep whatever text they had.
			Data = rowData as SingleConvData;
		}

		private void refresh()
		{
			if (data == null)
				return;
			if (nameLabel != null)
				nameLabel.txt = data.targetName;
			// The last element of the conversation is its newest message; an empty conversation
			// shows empty text.
			ChatItemData last = data.Count > 0 ? data[data.Count - 1] : null;
			if (lastMsgLabel != null)
				lastMsgLabel.txt = last == null ? string.Empty : last.msgContent;
			if (timeLabel != null)
				timeLabel.txt = data.newestDateTime;
			if (unreadMark != null)
				unreadMark.SetVisible(data.HasUnreadMsg());
		}

		public void SetGotoDetailDelegate(Action<ConversationItem> func)
		{
			gotoDetail = func;
		}

		public bool IsSelected()
		{
			return selected;
		}

		public void SetSelect(bool select)
		{
			selected = select;
		}

		public void ShowSelect(bool show)
		{
			showSelect = show;
			// Leaving edit mode also drops the tick, so a row cannot stay marked once its box is
			// hidden.
			if (!show)
				selected = false;
		}

		public override void OnClear()
		{
			// Clearing data and callback lets the row be reused for another conversation without
			// keeping the old one; showSelect is left as it was.
			data = null;
			gotoDetail = null;
			selected = false;
			base.OnClear();
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			if (nameLabel != null)
				nameLabel.Draw();
			else if (data != null)
				GUI.Label(new Rect(10, 5, rect.width - 120, 30), data.targetName);
			if (lastMsgLabel != null)
				lastMsgLabel.Draw();
			if (timeLabel != null)
				timeLabel.Draw();
			if (unreadMark != null)
				unreadMark.Draw();
			if (showSelect)
			{
				// A 40x40 box, 60 from the right edge and centred in height: in a 400x100 row it
				// sits at (340, 30).
				selected = GUI.Toggle(new Rect(rect.width - 60, rect.height / 2 - 20, 40, 40), selected, string.Empty);
			}
			else if (GUI.Button(new Rect(0, 0, rect.width, rect.height), string.Empty, GUIStyle.none))
			{
				if (gotoDetail != null)
					gotoDetail(this);
			}
			GUI.EndGroup();
			return -1;
		}
	}
}
