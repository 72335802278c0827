using System;
using UnityEngine;

namespace KBN
{
	// The alliance wall (a page of the alliance menu's wall tab): the members' posts, newest
	// first, and the input bar under them to post. The bar moves up over the on-screen keyboard
	// (setMoveSpeed: the keyboard's height) and back down (resetBottomOriginalPos). The
	// alliance's admins may delete posts.
	[Serializable]
	public class AllianceWallCon : UIObject, IEventHandler
	{
		public ScrollList scroll;
		public AllianceWallItem item;
		public Label l_empty;
		public InputText it_message;
		public Button btn_post;
		public int maxChar = 140;

		protected AndroidChat androidChat;
		protected int adminFromIndex = -1;
		protected float bottomOriginalY;
		protected float bottomY;

		public override void Init()
		{
			base.Init();
			scroll.Init(item);
			scroll.itemDelegate = this;
			it_message.Init();
			it_message.maxChar = maxChar;
			it_message.txt = string.Empty;
			btn_post.txt = Datas.getArString("Common.Post");
			btn_post.OnClick = new Action<object>(priv_post);
			l_empty.txt = Datas.getArString("Alliance.WallEmpty");
			l_empty.SetVisible(false);
			bottomOriginalY = it_message.rect.y;
			bottomY = bottomOriginalY;
		}

		public void SetAndroidChat(AndroidChat chat)
		{
			androidChat = chat;
			androidChat.sendChat = new CallableAction(delegate(object text)
			{
				priv_send(text == null ? androidChat.GetText() : text.ToString());
			});
		}

		// The posts from wall row index on are shown with the admin's delete button (admin) or without.
		public void setWallItemAdmin(int index, bool admin)
		{
			adminFromIndex = admin ? index : -1;
			priv_applyAdmin();
		}

		private void priv_applyAdmin()
		{
			scroll.ForEachItem(new Action<ListItem>(delegate(ListItem li)
			{
				AllianceWallItem row = li as AllianceWallItem;
				if (row != null)
					row.isAdmin = adminFromIndex >= 0 && row.indexInList >= adminFromIndex;
			}));
		}

		// Loads the posts.
		public void getWallContext()
		{
			Alliance.singleton.reqWallPosts(new Action<HashObject[]>(priv_loaded));
		}

		private void priv_loaded(HashObject[] list)
		{
			scroll.ResetPos();
			scroll.SetData(list);
			priv_applyAdmin();
			l_empty.SetVisible(list.Length == 0);
		}

		private void priv_post(object param)
		{
			priv_send(it_message.txt);
		}

		private void priv_send(string text)
		{
			if (text == null || text.Trim().Length == 0)
				return;
			Alliance.singleton.reqWallPost(text.Trim(), new Action<HashObject[]>(priv_loaded));
			it_message.setKeyboardTxt(string.Empty);
			it_message.txt = string.Empty;
			InputBoxKeyboard_OnOut();
		}

		public override void handleItemAction(string action, object param)
		{
			if (action != "alliance_wall_delete")
				return;
			HashObject post = param as HashObject;
			Alliance.singleton.reqWallDelete(_Global.INT32(post["postId"]), new Action<HashObject[]>(priv_loaded));
		}

		// The keyboard's return key: posts what was typed.
		public void Return()
		{
			priv_send(it_message.txt);
		}

		// The keyboard went away.
		public void Hide()
		{
			resetBottomOriginalPos();
		}

		// The keyboard came up keyboardHeight high: the input bar goes up above it.
		public void setMoveSpeed(float keyboardHeight)
		{
			bottomY = Mathf.Max(0, bottomOriginalY - keyboardHeight);
			it_message.rect.y = bottomY;
			btn_post.rect.y = bottomY;
		}

		public void resetBottomOriginalPos()
		{
			bottomY = bottomOriginalY;
			it_message.rect.y = bottomY;
			btn_post.rect.y = bottomY;
		}

		// Leaving the input (another tab, another page): the keyboard closes, the bar goes down.
		public void InputBoxKeyboard_OnOut()
		{
			InputText.closeActiveInput();
			resetBottomOriginalPos();
		}

		public override void Update()
		{
			scroll.Update();
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			scroll.Draw();
			l_empty.Draw();
			it_message.Draw();
			btn_post.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			scroll.Clear();
			InputBoxKeyboard_OnOut();
		}
	}
}
