/*
 * Shows the two newest chat lines, each with its channel's icon, in a bar that opens the chat menu
 * when clicked. Update asks the chat menu to fetch when a fetch is due. At most once a second it
 * reloads the lines if the chat reports new ones, through UpdateMessage and showLine, which fill
 * the labels from the chat's line tables.
 */
using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The chat bar that full-screen menus (the alliance boss maps) keep at their foot: the two
	// latest chat lines with the channel's icon; a click opens the chat.
	public class ChatItem : UIObject
	{
		public SimpleButton chatBack;
		public Label chatText1;
		public Label chatText2;
		public Label chatIcon1;
		public Label chatIcon2;
		public Texture2D TextureGlobal;
		public Texture2D TextureWhisper;
		public Texture2D TextureAlliance;

		private Color redColor = new Color(1f, 0f, 0f, 1f);
		private Color blackColor = new Color(0f, 0f, 0f, 1f);
		private long lastUpdate;

		public override void Init()
		{
			base.Init();
			chatBack.Init();
			chatBack.OnClick = new Action(OpenChat);
			chatText1.Init();
			chatText2.Init();
			chatIcon1.Init();
			chatIcon2.Init();
			chatText1.txt = string.Empty;
			chatText2.txt = string.Empty;
			UpdateMessage();
		}

		private void OpenChat()
		{
			MenuMgr.getInstance().PushMenu("ChatMenu", null);
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			chatBack.Draw();
			chatIcon1.Draw();
			chatText1.Draw();
			chatIcon2.Draw();
			chatText2.Draw();
			GUI.EndGroup();
			return -1;
		}

		// Fetches new chat when it is due and shows it once a second.
		public override void Update()
		{
			ChatMenu chat = MenuMgr.getInstance().getChatMenu();
			if (chat == null)
				return;
			if (chat.whetherGetChat(false))
				chat.getChat(true);
			long now = GameMain.unixtime();
			// lastUpdate starts at 0, so the first call refreshes at once; after that, each
			// refresh waits until the unix time has moved on by at least one second.
			if (now - lastUpdate >= 1)
			{
				lastUpdate = now;
				if (chat.isNeedUpdateMes)
					UpdateMessage();
			}
		}

		// The two latest lines the chat gives the main screens.
		public void UpdateMessage()
		{
			ChatMenu chat = MenuMgr.getInstance().getChatMenu();
			// Both lines and icons are blanked first, so a missing chat menu or fewer than two
			// lines leaves empty slots instead of stale text.
			chatText1.txt = string.Empty;
			chatText2.txt = string.Empty;
			chatIcon1.mystyle.normal.background = null;
			chatIcon2.mystyle.normal.background = null;
			if (chat == null)
				return;
			UnityScript.Lang.Array texData = chat.generateMesForMainChrom();
			if (texData == null)
				return;
			if (texData.length > 0)
				showLine(texData[0] as Hashtable, chatText1, chatIcon1);
			if (texData.length > 1)
				showLine(texData[1] as Hashtable, chatText2, chatIcon2);
		}

		private void showLine(Hashtable line, Label text, Label icon)
		{
			if (line == null)
				return;
			string type = line["type"] == null ? string.Empty : line["type"].ToString();
			text.txt = line["message"] as string;
			icon.mystyle.normal.background = getTextureByType(type);
			// Lines of type "exception" are drawn in red, every other line in black.
			text.mystyle.normal.textColor = type == "exception" ? redColor : blackColor;
		}

		private Texture2D getTextureByType(string type)
		{
			switch (type)
			{
				case "globle":
					return TextureGlobal;
				case "whisper":
					return TextureWhisper;
				case "alliance":
				case "allianceOfficer":
				case "fInitiate":
				case "hConfirm":
				case "alliance_req":
					return TextureAlliance;
			}
			// Any type not listed above gets no icon, since the label's background becomes null.
			return null;
		}
	}
}
