using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// Reports, the embassy and the tournament's notice pad, reached by clicks from the start.
	[Collection("Engine")]
	public class SocialTests
	{
		private readonly ITestOutputHelper output;

		public SocialTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// The game's localized string for key.
		/// </summary>
		private static string S(string key)
		{
			return KBN.Datas.getArString(key);
		}

		// The mail menu's report tab (its label counts the unread reports: "Report(1)").
		private static DrawnControl ReportTab(string name = null)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.kind == "Toggle" && c.text != null && c.text.StartsWith(name ?? S("Common.Report")))
				{
					return c;
				}
			}
			return null;
		}

		private static void OpenReports(UnityPlayer.Player player)
		{
			Assert.True(player.Click("Messages"));
			// Up to 200 tries of two frames and 10 ms of real time each, about 2 s at least, for
			// the mail menu to load.
			for (int i = 0; i < 200 && ReportTab() == null; i++)
			{
				player.Frames(2);
				System.Threading.Thread.Sleep(10);
			}
			// the menu's slide-in, then the tab where it stays
			player.Frames(30);
			DrawnControl tab = ReportTab();
			Assert.NotNull(tab);
			player.Click(tab.rect.center.x, tab.rect.center.y);
		}

		[Fact]
		public void ScoutReportShowsTheTroopsTheScoutsSaw()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Scouting at (125,243)"));
				Assert.True(player.Click("Scouting at (125,243)"));
				Assert.True(AllianceTests.WaitFor(player, S("ScoutReport.AvaTroop")));
				output.WriteLine(player.Screen());
				// mail.json's scout report: 300, 150 and 40 troops seen, the row under Troops (in the
				// order of the report's table)
				Assert.True(StartTests.Shows(S("ModalMessagesViewReports.ScoutingReport") + "\n"));
				DrawnControl first = StartTests.Below(EngineHost.FindControl(S("ScoutReport.AvaTroop")));
				// The three cells to the right of the first cell under Troops.
				System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>(new string[] { first.text, StartTests.RightOf(first).text, StartTests.RightOf(StartTests.RightOf(first)).text });
				// The sort is by string, so "40" comes after "300": the order is "150", "300",
				// "40".
				seen.Sort();
				Assert.Equal(new string[] { "150", "300", "40" }, seen);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void CombatReportsLogListsTheRounds()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Attack on (122,247)"));
				// the attack's report is the one New (mail.json's scout report is read)
				Assert.Equal(S("Common.Report") + "(1)", ReportTab().text);
				Assert.True(player.Click("Attack on (122,247)"));
				Assert.True(AllianceTests.WaitFor(player, S("BattleReport.Boost")));
				// mail.json's battle: 160 fought, 142 came through (the attack's Survived row, drawn
				// before the defence's)
				DrawnControl survived = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.visible && c.text == S("BattleReport.Survived"); });
				Assert.Equal("142", StartTests.RightOf(survived).text);
				Assert.True(player.Click(S("BattleReport.Log")));
				Assert.True(AllianceTests.WaitFor(player, S("BattleReport.BattleLog_Abscissa")));
				output.WriteLine(player.Screen());
				// The log is drawn from getReportLog's answer.
				StartTests.WaitForRequest(player, server, "getReportLog");
				// the rounds' losses, and the troops standing: 160 at the start, 2 rounds
				Assert.True(StartTests.Shows(string.Format(S("BattleReport.Round"), 2)));
				Assert.True(StartTests.Shows(S("Common.Attackers") + ": -6 " + S("unitName.u2") + ", -1 " + S("unitName.u4") + "\n" + S("Common.Defenders") + ": -25 " + S("unitName.u1") + ", -18 " + S("unitName.u2")));
				// the graph's title (drawn after the menu's title of the same words), the y-axis's top
				// under it at its left edge
				DrawnControl graph = EngineHost.DrawList.FindLast(delegate(DrawnControl c) { return c.visible && c.text == S("BattleReport.BattleLog_GraphTitle"); });
				// The first control at the graph's left edge below the graph title is the top of
				// the y-axis.
				DrawnControl top = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.visible && c.rect.x == graph.rect.x && c.rect.y >= graph.rect.yMax; });
				Assert.Equal("160", top.text);
				// opened, it stays read on a new start: the tab counts no New report
				player = StartTests.Play(server.Url, 600);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Attack on (122,247)"));
				Assert.Equal(S("Common.Report"), ReportTab().text);
				Assert.True(StartTests.Shows("0 " + S("Common.New")), player.Screen());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void CombatReportIsSharedToTheChat()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Attack on (122,247)"));
				Assert.True(player.Click("Attack on (122,247)"));
				Assert.True(AllianceTests.WaitFor(player, S("BattleReport.Boost")));
				// the report's Share (its header has no boxContent): the chat opens with the report
				Assert.True(player.Click(S("Common.Share")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<ChatMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ReportsDeletedInEditModeLeaveTheListAtOnce()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Attack on (122,247)"));
				Assert.True(player.Click(S("Common.Edit")));
				player.Frames(20);
				// the tick box of the attack's row
				AllianceTests.ClickOnRow(player, "Attack on (122,247)", null);
				player.Frames(5);
				Assert.True(player.Click(S("MessagesModal.Delete_button")));
				player.Frames(5);
				output.WriteLine(player.Screen());
				// The row leaves before the server answers. The request is only confirmed
				// afterwards.
				Assert.False(StartTests.Shows("Attack on (122,247)"));
				Assert.True(StartTests.Shows("Scouting at (125,243)"));
				StartTests.WaitForRequest(player, server, "deleteCheckedReports");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// Ten mails to the player himself: 12 inbox rows, above the 10 under which the menu lists a
		// box again after a delete (EmailMenu.changePageWhenDelMessageNew). Mail 9 (the second row)
		// deleted, the row below it opens its own mail.
		[Fact]
		public void AnInboxOfTenRowsOrMoreDeletesAMailAndOpensTheRowBelow()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// The mails are posted to the server before the game starts, so the first inbox
				// load already holds them. The endpoint's name is spelled as the server expects
				// it.
				for (int i = 1; i <= 10; i++)
				{
					// The form is URL-encoded: "+" stands for a space.
					AllianceTests.Post(server, "sendeEmail", "emailTo=Aldric&subject=Mail+" + i + "&message=Body+of+mail+" + i + ".");
				}
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Messages"));
				player.Frames(60);
				DrawnControl inbox = ReportTab(S("Common.Inbox"));
				player.Click(inbox.rect.center.x, inbox.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, "Mail 9"), player.Screen());
				Assert.True(player.Click(S("Common.Edit")));
				player.Frames(20);
				AllianceTests.ClickOnRow(player, "Mail 9", null);
				player.Frames(5);
				Assert.True(player.Click(S("MessagesModal.Delete_button")));
				player.Frames(30);
				Assert.False(StartTests.Shows("Mail 9"), player.Screen());
				// Twelve rows minus the deleted one leaves 11.
				Assert.True(StartTests.Shows("11 " + S("Common.NoMessages")), player.Screen());
				DrawnControl row = AllianceTests.Find("Mail 8");
				player.Click(row.rect.center.x, row.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, "Body of mail 8."), string.Join("; ", EngineHost.Errors) + player.Screen());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void PrivateConversationShowsItsMessages()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = ChatTests.OpenPrivate(server);
				// Brenna's conversation: chat.json's line from her, in the message list (the list of
				// conversations, Corwin's with it, gone)
				Assert.True(player.Click("Brenna"));
				DrawnControl line = null;
				// Loops until the conversation's line is drawn and the conversation list's line is
				// gone, at most 100 tries.
				for (int i = 0; i < 100 && (line == null || StartTests.Shows("Thanks for the help with the barracks.")); i++)
				{
					player.Frames(2);
					System.Threading.Thread.Sleep(10);
					line = AllianceTests.Find("Aldric, do you still need stone? I can send some.");
				}
				output.WriteLine(player.Screen());
				// below the header (her name), in the list above the input bar
				Assert.True(line != null && line.rect.y > AllianceTests.Find("Brenna").rect.yMax && line.rect.yMax < 890, player.Screen());
				Assert.False(StartTests.Shows("Thanks for the help with the barracks."));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void EmbassyLeadsAPlayerWithoutAnAllianceToCreatingOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// the embassy: slot 9 of the city
				player.Click(373, 250);
				Assert.True(AllianceTests.WaitFor(player, S("Embassy.EncampedAllies")));
				Assert.True(player.Click(S("Embassy.EncampedAllies")));
				player.Frames(10);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(S("Embassy.NotInAlliance")));
				Assert.True(player.Click(S("Embassy.ViewAlliance")));
				Assert.True(AllianceTests.WaitFor(player, S("AllianceInfo.CreateAlliance")));
				AllianceTests.ClickOnRow(player, S("AllianceInfo.CreateAlliance"), "Create");
				Assert.True(AllianceTests.WaitFor(player, S("Alliance.CreateAlliance_button")));
				player.Click(320, 253);
				player.Frames(2);
				// The "\n" ends the text input.
				player.Type("Embassy Guard\n");
				player.Frames(2);
				Assert.True(player.Click(S("Alliance.CreateAlliance_button")));
				Assert.True(AllianceTests.WaitFor(player, S("Common.Done")));
				// An alliance ID above 0 means the player now belongs to the alliance.
				Assert.True(KBN.Alliance.singleton.MyAllianceId() > 0);
				Assert.True(StartTests.Shows(S("Alliance.Position") + ": " + S("Alliance.Officer_1")));
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void EmbassyListsTheAlliesEncampedInTheCity()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// a member of Iron Wolves, whose Helga and Osric have troops in the city (seed queue_atkinc)
				UnityPlayer.Player player = AllianceTests.OpenAllianceList(server);
				AllianceTests.ClickOnRow(player, "Iron Wolves", S("Common.View"));
				Assert.True(AllianceTests.WaitFor(player, S("AllianceInfo.JoinAlliance")));
				Assert.True(player.Click(S("AllianceInfo.JoinAlliance")));
				AllianceTests.WaitForMainScreen(player);
				// The join reaches the seed a little later. Without this wait, the embassy would
				// still show the player outside any alliance.
				for (int i = 0; i < 100 && KBN._Global.INT32(KBN.GameMain.singleton.getSeed()["player"]["allianceId"]) == 0; i++)
				{
					player.Frames(5);
					System.Threading.Thread.Sleep(10);
				}
				player.Click(373, 250);
				Assert.True(AllianceTests.WaitFor(player, S("Embassy.EncampedAllies")));
				Assert.True(player.Click(S("Embassy.EncampedAllies")));
				player.Frames(10);
				output.WriteLine(player.Screen());
				// each ally's upkeep: its troops' food (Militiaman 3, Pikeman 6, Supply Troop 2 each)
				Assert.True(StartTests.Shows("Helga"));
				Assert.True(StartTests.Shows(S("Common.UpKeep") + ": 900 " + S("ResourceName.a1")));
				Assert.True(StartTests.Shows(S("Embassy.SentFrom") + ": (131, 239)"));
				Assert.True(StartTests.Shows("Osric"));
				Assert.True(StartTests.Shows(S("Common.UpKeep") + ": 240 " + S("ResourceName.a1")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TournamentRowOfTheEventBoardOpensTheNoticePad()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// a member of Iron Wolves (the tournament is for alliances)
				UnityPlayer.Player player = AllianceTests.OpenAllianceList(server);
				AllianceTests.ClickOnRow(player, "Iron Wolves", S("Common.View"));
				Assert.True(AllianceTests.WaitFor(player, S("AllianceInfo.JoinAlliance")));
				Assert.True(player.Click(S("AllianceInfo.JoinAlliance")));
				AllianceTests.WaitForMainScreen(player);
				// the seed's update after joining
				for (int i = 0; i < 100 && KBN._Global.INT32(KBN.GameMain.singleton.getSeed()["player"]["allianceId"]) == 0; i++)
				{
					player.Frames(5);
					System.Threading.Thread.Sleep(10);
				}
				// the event board (slot 33), its tournament row (the campaign's closed notice first)
				player.Click(373, 610);
				Assert.True(AllianceTests.WaitFor(player, S("PVP.Event_Title")));
				player.Frames(60);
				// The campaign's closed notice shows only sometimes, so it is dismissed only if
				// its OK is drawn.
				if (StartTests.Shows(S("Common.OK_Button")))
				{
					player.Click(S("Common.OK_Button"));
					player.Frames(30);
				}
				DrawnControl row = AllianceTests.Find(S("PVP.Event_Title"));
				// The tournament row lies 60 below the board's title.
				player.Click(row.rect.center.x, row.rect.center.y + 60);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(AllianceTests.WaitFor(player, "1st place"));
				output.WriteLine(player.Screen());
				// tournament.json's text and reward rows, the time left
				Assert.True(StartTests.Shows("Alliances fight over the tournament tiles of the world map: each tile held gives points every hour."));
				Assert.True(StartTests.Shows("2nd - 3rd place"));
				Assert.True(AllianceTests.Find(S("PVP.Event_Detail_Title")) != null);
				// the players' rewards
				Assert.True(player.Click(S("Event.IndividualRewards")));
				Assert.True(AllianceTests.WaitFor(player, "4th - 20th place"));
				Assert.True(StartTests.Shows("1st - 3rd place"));
				// The individual tab replaces the alliance's rank bands with its own.
				Assert.False(StartTests.Shows("2nd - 3rd place"));
				if (StartTests.Shows(S("Common.OK_Button")))
				{
					player.Click(S("Common.OK_Button"));
					player.Frames(30);
				}
				// the tiles the alliance shares
				Assert.True(player.Click(S("PVP.Event_Share_Title")));
				Assert.True(AllianceTests.WaitFor(player, "(130,352)"));
				Assert.True(StartTests.Shows("Helga"));
				Assert.True(StartTests.Shows("(120,340)"));
				StartTests.WaitForRequest(player, server, "tournamentShared");
			}
			finally
			{
				server.Stop();
			}
		}

		// A scout sent to Ashford comes home while the Report tab is open: its report joins the
		// list's rows on top (newest first), the counts follow, and each row, the new and an older
		// one, opens its own report.
		[Fact]
		public void ReportArrivingInTheOpenListIsDrawnAsItIsClicked()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// marches run on the server's clock (WorldTests.InStep)
				player.RealTime = true;
				// The seed is refreshed before the march so the world and the troop counts are
				// current.
				UpdateSeed.instance().update_seed_ajax_Force();
				player.Frames(10);
				Assert.True(player.Click(S("Common.World")));
				player.Frames(30);
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				Assert.True(player.Click(S("Common.Scout")));
				player.Frames(30);
				// The label is matched with its two spaces, as drawn.
				DrawnControl scouts = EngineHost.FindControl("Scout  0 / 40");
				Assert.NotNull(scouts);
				player.Click(555, scouts.rect.y + 20);
				player.Frames(2);
				Assert.True(player.Click(S("Common.March") + " (4)"));
				player.Frames(10);
				OpenReports(player);
				Assert.True(AllianceTests.WaitFor(player, "Scouting at (125,243)"));
				bool seen = false;
				// Up to 60 × 10 frames of real time for the scout to return and its report to join
				// the list.
				for (int i = 0; i < 60 && !seen; i++)
				{
					player.Frames(10);
					seen = StartTests.Shows("Scout report (116,250)");
				}
				output.WriteLine(player.Screen());
				Assert.True(seen, string.Join("\n", EngineHost.Errors));
				string screen = player.Screen();
				// The newest report is drawn higher up, with a smaller y.
				Assert.True(EngineHost.FindControl("Scout report (116,250)").rect.y < EngineHost.FindControl("Attack on (122,247)").rect.y, screen);
				// "3 total" is the two reports of the seed plus the new one.
				Assert.True(StartTests.Shows("3 total"), screen);
				Assert.True(player.Click("Scout report (116,250)"));
				Assert.True(AllianceTests.WaitFor(player, " (116,250)"));
				// Each row opens its own report, not the one opened before.
				Assert.False(StartTests.Shows(" (125,243)"));
				// (47,42) is the back button to the report list.
				player.Click(47, 42);
				Assert.True(AllianceTests.WaitFor(player, "Scouting at (125,243)"));
				Assert.True(player.Click("Scouting at (125,243)"));
				Assert.True(AllianceTests.WaitFor(player, " (125,243)"));
				Assert.False(StartTests.Shows(" (116,250)"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// Block on Corwin's mail asks first, in the game's words.
		[Fact]
		public void BlockOnAMailAsksToBlockItsSender()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Messages"));
				player.Frames(60);
				// The inbox tab, found the same way as ReportTab does.
				DrawnControl inbox = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.visible && c.kind == "Toggle" && c.text != null && c.text.StartsWith(S("Common.Inbox")); });
				Assert.NotNull(inbox);
				player.Click(inbox.rect.center.x, inbox.rect.center.y);
				Assert.True(AllianceTests.WaitFor(player, "Trade?"));
				Assert.True(player.Click("Trade?"));
				Assert.True(AllianceTests.WaitFor(player, S("Common.Block")));
				Assert.True(player.Click(S("Common.Block")));
				bool seen = AllianceTests.WaitFor(player, "Block this player? You will no longer get mail from them.");
				output.WriteLine(player.Screen());
				Assert.True(seen, string.Join("\n", EngineHost.Errors));
				Assert.True(player.Click(S("Common.OK_Button")));
				// The toast shows only after the block is confirmed with OK.
				Assert.True(AllianceTests.WaitFor(player, S("ToastMsg.BlockSuccess")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
