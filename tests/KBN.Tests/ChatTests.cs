using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The chat (main screen chat line -> ChatMenu) and the mail's Sent tab, reached by clicks from
	// the start, then the server stand-in's chat rules they rest on.
	[Collection("Engine")]
	public class ChatTests
	{
		private readonly ITestOutputHelper output;

		public ChatTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static bool ShowsPart(string part)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text != null && c.text.Contains(part))
				{
					return true;
				}
			}
			return false;
		}

		[Fact]
		public void ComposedMailReachesTheSentTab()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Messages"));
				player.Frames(60);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Compose")));
				player.Frames(30);
				// To, Subject and the message: each field opens the keyboard; a return ends the line
				player.Click(350, 180);
				player.Frames(2);
				player.Type("Corwin\n");
				player.Frames(2);
				player.Click(380, 240);
				player.Frames(2);
				player.Type("Stone for food\n");
				player.Frames(2);
				player.Click(320, 500);
				player.Frames(2);
				player.Type("I can spare 5000 stone.\n");
				player.Frames(2);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "sendeEmail");
				Assert.True(player.Click(KBN.Datas.getArString("Common.Sent")));
				Assert.True(AllianceTests.WaitFor(player, "Stone for food"));
				output.WriteLine(player.Screen());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A forwarded mail of 30 lines fills the compose's message area: the area's text is as
		// high as those lines (InputTextArea.SetTextContent), above the area's own 460.
		[Fact]
		public void ForwardedLongMailIsAsHighAsItsLinesInTheMessageArea()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				string lines = "";
				for (int i = 1; i <= 30; i++)
				{
					lines += "Line " + i + "\n";
				}
				AllianceTests.Post(server, "sendeEmail", "emailTo=Aldric&subject=Long+mail&message=" + Uri.EscapeDataString(lines));
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Messages"));
				player.Frames(60);
				DrawnControl inbox = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.visible && c.kind == "Toggle" && c.text != null && c.text.StartsWith(KBN.Datas.getArString("Common.Inbox")); });
				player.Click(inbox.rect.center.x, inbox.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, "Long mail"));
				Assert.True(player.Click("Long mail"));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("MessagesModal.FWD")));
				Assert.True(player.Click(KBN.Datas.getArString("MessagesModal.FWD")));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("MessagesModal.FWD") + ":Long mail"));
				DrawnControl body = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.visible && c.text != null && c.text.Contains("Line 30"); });
				output.WriteLine(player.Screen());
				Assert.True(body.rect.height > 460, body.rect.ToString());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void PrivateTabListsTheConversationsAndDeletesOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// chat.json's private lines: Brenna's and Corwin's conversations
				UnityPlayer.Player player = OpenPrivate(server);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Thanks for the help with the barracks."));
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("Chat.ConversationNumber"), 2, 20)));
				// Edit: tick Brenna's conversation, Delete
				Assert.True(player.Click(KBN.Datas.getArString("Common.Edit")));
				player.Frames(5);
				AllianceTests.ClickOnRow(player, "Aldric, do you still need stone? I can send some.", null);
				player.Frames(2);
				Assert.True(player.Click(KBN.Datas.getArString("MessagesModal.Delete_button")));
				player.Frames(5);
				Assert.False(StartTests.Shows("Brenna"));
				Assert.True(StartTests.Shows("Corwin"));
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("Chat.ConversationNumber"), 1, 20)));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void LinesAvatarOpensThePlayersProfile()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				Assert.True(AllianceTests.WaitFor(player, "Corwin"));
				// the avatar left of Brenna's line, then of Corwin's
				DrawnControl brenna = AllianceTests.Find("Brenna");
				player.Click(40, brenna.rect.y + 28);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("MainChrome.MightInfo_Title") + ": 4,200"));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.PlayerProfile_Tilte")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("MainChrome.LevelInfo_Title") + ": 7"));
				Assert.True(StartTests.Shows("Iron Oaks"));
				Assert.True(StartTests.Shows("Alliance diplomacy: Neutral"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Whisper")));
				StartTests.WaitForRequest(player, server, "getUserInformation");
				// Whisper goes back to the chat, its bar holding the whisper's start
				Assert.True(player.Click(KBN.Datas.getArString("Common.Whisper")));
				Assert.True(AllianceTests.WaitFor(player, "Corwin"));
				Assert.True(StartTests.Shows("/Brenna "));
				DrawnControl corwin = AllianceTests.Find("Corwin");
				player.Click(40, corwin.rect.y + 28);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("MainChrome.MightInfo_Title") + ": 860"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("MainChrome.LevelInfo_Title") + ": 3"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void IgnoredPlayerIsListedInUserSettingsUntilRemoved()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				Assert.True(AllianceTests.WaitFor(player, "Corwin"));
				// Brenna's profile, Ignore, OK
				DrawnControl brenna = AllianceTests.Find("Brenna");
				player.Click(40, brenna.rect.y + 28);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Common.Ignore")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Ignore")));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Common.OK_Button")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(60);
				// the chat's user settings (the icon beside the title): the ignored players
				player.Click(440, 34);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Settings.UserRemove")));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Settings.UserSettings")));
				DrawnControl row = AllianceTests.Find("Brenna");
				Assert.True(row != null && row.rect.y > 140);
				// Remove: the list is empty
				Assert.True(player.Click(KBN.Datas.getArString("Settings.UserRemove")));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Settings.UserBlockNone")));
				Assert.False(StartTests.Shows("Brenna"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AllianceChannelShowsTheAlliancesLinesAfterJoining()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = AllianceTests.OpenAllianceList(server);
				AllianceTests.ClickOnRow(player, "Iron Wolves", KBN.Datas.getArString("Common.View"));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("AllianceInfo.JoinAlliance")));
				Assert.True(player.Click(KBN.Datas.getArString("AllianceInfo.JoinAlliance")));
				AllianceTests.WaitForMainScreen(player);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Alliance")));
				// chat.json's alliance lines: Iron Wolves' (Helga's), not Silver Crown's, from the
				// chat's next poll
				for (int i = 0; i < 20 && !StartTests.Shows("Wolves, gather at the pass before nightfall."); i++)
				{
					AllianceTests.WaitFor(player, "Wolves, gather at the pass before nightfall.");
				}
				Assert.True(StartTests.Shows("Wolves, gather at the pass before nightfall."));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Helga"));
				Assert.False(StartTests.Shows("The Crown holds the river fords."));
				// the chat bar's "+" (on the alliance channel) opens the help request's modal
				Assert.True(player.Click("+"));
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Alliance.ReqHelpModal")));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Alliance.ReqResource")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Destination")));
				// the modal's Send (below the chat's): asking for nothing is refused by the game's check
				DrawnControl submit = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.visible && c.text == KBN.Datas.getArString("Common.Send_button") && c.rect.y < 850)
					{
						submit = c;
					}
				}
				Assert.NotNull(submit);
				player.Click(submit.rect.center.x, submit.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Error.err_1408")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(30);
				// 1000 gold (the first resource's amount field), Send
				DrawnControl gold = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (gold == null && c.visible && c.kind == "Button" && c.text == "0")
					{
						gold = c;
					}
				}
				Assert.NotNull(gold);
				player.Click(gold.rect.center.x, gold.rect.center.y);
				player.Frames(2);
				player.Type("1000\n");
				player.Frames(2);
				player.Click(submit.rect.center.x, submit.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Common.actionSucess")));
				StartTests.WaitForRequest(player, server, "allianceRequest");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ChatLineOpensTheChatWhichShowsTheServersLinesAndSendsOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// the chat is asked for when due
				for (int i = 0; i < 60 && !ShowsPart("Corwin:"); i++)
				{
					player.Frames(10);
				}
				output.WriteLine(player.Screen());
				// the main screen's chat line: the two lines of data/chat.json (name:text  hh:mm)
				Assert.True(ShowsPart("Corwin:Anyone trading stone for food?"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Global")));
				Assert.True(StartTests.Shows("Brenna"));
				Assert.True(StartTests.Shows("[Iron Oaks]"));
				Assert.True(StartTests.Shows("Barbarians sighted near the lake, careful out there."));
				Assert.True(StartTests.Shows("Anyone trading stone for food?"));
				// a row's name line above its balloon's text (MessageBalloon.layout)
				Assert.True(AllianceTests.Find("Brenna").rect.yMax <= AllianceTests.Find("Barbarians sighted near the lake, careful out there.").rect.y, player.Screen());
				// an empty line: the game's own check sends nothing
				Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
				player.Frames(30);
				Assert.Equal(0, StartTests.RequestCount(server, "sendChat"));
				// the phone's chat bar: a tap on its field brings up the keyboard, the line is typed
				Assert.True(player.Click(KBN.Datas.getArString("Common.MaxCharacters")));
				player.Frames(2);
				player.Type("Stone for sale at the lake");
				player.Frames(2);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
				player.Frames(400);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "sendChat");
				// the line sent: one balloon under the player's name below the two lines of the other
				// players (the server's next lines leave out the player's own)
				int mine = 0;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.text == "Stone for sale at the lake" && c.rect.y > 400)
					{
						mine++;
					}
				}
				Assert.Equal(1, mine);
				Assert.True(StartTests.Shows("Aldric"));
				// the main screen's two chat lines: Corwin's, then the player's once
				player.Click(40, 40);
				player.Frames(60);
				Assert.True(ShowsPart("Corwin:Anyone trading stone for food?"));
				Assert.True(ShowsPart("Aldric:Stone for sale at the lake"));
			}
			finally
			{
				server.Stop();
			}
		}

		// Chat's Private tab, once Brenna's conversation (chat.json) is listed.
		internal static UnityPlayer.Player OpenPrivate(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
			player.Frames(30);
			Assert.True(player.Click(KBN.Datas.getArString("Chat.PrivateTab")));
			Assert.True(AllianceTests.WaitFor(player, "Aldric, do you still need stone? I can send some."));
			return player;
		}

		// Sends a line from the phone's chat bar.
		private static void SendLine(UnityPlayer.Player player, string line)
		{
			player.Click(200, 920);
			player.Frames(2);
			player.Type(line);
			player.Frames(2);
			Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
			player.Frames(30);
		}

		// Two lines sent: the list follows the second, which no longer fits the view (one line still
		// fits, so it alone passes without the follow), and nothing covers the screen.
		[Fact]
		public void SentLinesAreFollowed()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				Assert.True(AllianceTests.WaitFor(player, "Corwin"));
				SendLine(player, "Stone for sale at the lake");
				SendLine(player, "Iron wanted for food");
				bool seen = AllianceTests.WaitFor(player, "Iron wanted for food");
				output.WriteLine(player.Screen());
				Assert.True(seen, string.Join("\n", EngineHost.Errors));
				Assert.True(StartTests.Shows("Stone for sale at the lake"));
				Assert.False(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.visible && c.rect.width >= 640 && c.rect.height >= 960; }));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A whisper to Brenna from her profile before Private is opened: it is her conversation's
		// newest line (her older line came before it); her conversation shows the older line above.
		[Fact]
		public void AWhisperSentBeforePrivateIsOpenedIsTheConversationsNewest()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				Assert.True(AllianceTests.WaitFor(player, "Corwin"));
				DrawnControl lord = AllianceTests.Find("Brenna");
				player.Click(40, lord.rect.y + 28);
				Assert.True(AllianceTests.WaitFor(player, KBN.Datas.getArString("Common.Whisper")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Whisper")));
				Assert.True(AllianceTests.WaitFor(player, "/Brenna "));
				SendLine(player, "Hello Brenna");
				Assert.True(player.Click(KBN.Datas.getArString("Chat.PrivateTab")));
				bool seen = AllianceTests.WaitFor(player, "Hello Brenna");
				output.WriteLine(player.Screen());
				Assert.True(seen, string.Join("\n", EngineHost.Errors));
				Assert.False(StartTests.Shows("Aldric, do you still need stone? I can send some."));
				DrawnControl hello = AllianceTests.Find("Hello Brenna");
				player.Click(hello.rect.center.x, hello.rect.center.y);
				seen = AllianceTests.WaitFor(player, "Aldric, do you still need stone? I can send some.");
				output.WriteLine(player.Screen());
				Assert.True(seen, string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
				Assert.True(AllianceTests.Find("Aldric, do you still need stone? I can send some.").rect.yMax <= AllianceTests.Find("Hello Brenna").rect.y);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A reply typed in a conversation opened from Private comes under its lines, in the list's
		// view above the chat bar.
		[Fact]
		public void AReplyInAConversationComesUnderItsLines()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenPrivate(server);
				DrawnControl line = AllianceTests.Find("Aldric, do you still need stone? I can send some.");
				player.Click(line.rect.center.x, line.rect.center.y);
				player.Frames(30);
				SendLine(player, "Yes, 5000 please");
				bool seen = AllianceTests.WaitFor(player, "Yes, 5000 please");
				output.WriteLine(player.Screen());
				Assert.True(seen && AllianceTests.Find("Yes, 5000 please").rect.yMax <= AllianceTests.Find(KBN.Datas.getArString("Common.MaxCharacters")).rect.y, string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
				Assert.True(AllianceTests.Find("Aldric, do you still need stone? I can send some.").rect.yMax <= AllianceTests.Find("Yes, 5000 please").rect.y);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
