using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	/// <summary>
	/// xUnit runs the classes of one collection one after another, not in parallel. These tests
	/// share EngineHost's one game and its static state (singletons, DrawList), which parallel runs
	/// would mix.
	/// </summary>
	[Collection("Engine")]
	public class AllianceTests
	{
		private readonly ITestOutputHelper output;

		public AllianceTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// Runs frames until the screen shows text (server answers come in over the network: up to
		// half a minute of real time on a busy machine), then lets the page's slide-in finish
		// (clicks wait for it).
		internal static bool WaitFor(UnityPlayer.Player player, string text)
		{
			System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
			while (waited.Elapsed.TotalSeconds < 30)
			{
				if (StartTests.Shows(text))
				{
					player.Frames(30);
					return true;
				}
				player.Frames(2);
				// A short real-time sleep each round gives answers coming over the network time to
				// land between frames.
				System.Threading.Thread.Sleep(10);
			}
			// After 30 s one last look decides. A false lets the caller's Assert.True fail at its
			// own line.
			return StartTests.Shows(text);
		}

		// Runs frames until the top menu is the main screen (the alliance menu closed).
		internal static void WaitForMainScreen(UnityPlayer.Player player)
		{
			System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
			while (!(KBN.MenuMgr.instance.GetCurMenu() is MainChrom) && waited.Elapsed.TotalSeconds < 30)
			{
				player.Frames(2);
				System.Threading.Thread.Sleep(10);
			}
			// Asserted after the loop, so a menu still open after 30 s fails here.
			Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
			// the closing menu's slide-out
			player.Frames(60);
		}

		/// <summary>
		/// The first visible control, in drawing order, whose text is exactly text; null when none
		/// is.
		/// </summary>
		internal static DrawnControl Find(string text)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text == text)
				{
					return c;
				}
			}
			return null;
		}

		// Clicks the button reading buttonText on the list row that shows rowText (null: the row's
		// control that reads nothing, a tick box or an image button).
		internal static void ClickOnRow(UnityPlayer.Player player, string rowText, string buttonText)
		{
			DrawnControl row = Find(rowText);
			Assert.NotNull(row);
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// With no button text, only a clickable control that reads nothing and is narrower
				// than 200 is taken. With one, the text must match exactly.
				bool match = buttonText == null ? c.interactive && string.IsNullOrEmpty(c.text) && c.rect.width < 200 : c.text == buttonText;
				// The control and the row must overlap in height; one that only touches the row's
				// edge does not count. The first match in drawing order is clicked.
				if (c.visible && match && c.rect.yMax > row.rect.y && c.rect.y < row.rect.yMax)
				{
					player.Click(c.rect.center.x, c.rect.center.y);
					return;
				}
			}
			Assert.Fail("no " + buttonText + " on the row of " + rowText);
		}

		internal static string S(string key)
		{
			// Strings come through the game's own tables, so the tests follow the game's wording
			// rather than fixed text.
			return KBN.Datas.getArString(key);
		}

		// From the main screen: the alliance menu, its join page (the list of alliances).
		internal static UnityPlayer.Player OpenAllianceList(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click(S("ModalTitle.Alliance")));
			player.Frames(60);
			Assert.IsType<AllianceMenu>(KBN.MenuMgr.instance.GetCurMenu());
			Assert.True(WaitFor(player, S("AllianceInfo.NoAlliance")));
			Assert.True(player.Click(S("Alliance.JoinAlliance_Button")));
			Assert.True(WaitFor(player, "Iron Wolves"));
			return player;
		}

		internal static string Post(GameServer.Server server, string page, string form)
		{
			using (HttpClient http = new HttpClient())
			{
				// Straight to the server's ajax page, bypassing the game. It blocks on the answer
				// and returns its body whatever the status code.
				HttpResponseMessage r = http.PostAsync(server.Url + "ajax/" + page + ".php", new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
				return r.Content.ReadAsStringAsync().Result;
			}
		}

		[Fact]
		public void PlayerWithoutAllianceJoinsAnOpenAllianceAndSeesItsInfo()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenAllianceList(server);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "allianceList");
				// the world's alliances (data/alliances.json), ranked
				Assert.True(StartTests.Shows("Iron Wolves"));
				Assert.True(StartTests.Shows("Silver Crown"));
				Assert.True(StartTests.Shows("Dawn Riders"));
				ClickOnRow(player, "Iron Wolves", S("Common.View"));
				Assert.True(WaitFor(player, S("AllianceInfo.JoinAlliance")));
				Assert.True(StartTests.Shows(S("Alliance.AllianceInfo")));
				Assert.True(player.Click(S("AllianceInfo.JoinAlliance")));
				WaitForMainScreen(player);
				StartTests.WaitForRequest(player, server, "allianceJoinRequest");
				// the game's word after joining
				Assert.True(StartTests.Shows(string.Format(S("AllianceJoin.toaster"), "Iron Wolves")));
				// the menu again: the alliance's info (the server's: the player is in it now), the
				// player a member of it
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("Common.Name") + ": Iron Wolves"));
				// 101 is Iron Wolves' id, the one the other tests join with allianceId=101.
				Assert.Equal(101, KBN.Alliance.singleton.MyAllianceId());
				Assert.True(StartTests.Shows(S("Alliance.Members") + ": 5"));
				Assert.True(StartTests.Shows(S("Alliance.Position") + ": " + S("Alliance.Officer_4")));
				// its diplomacy (the alliance's friends and foes), its members (the server's list)
				Assert.True(player.Click(S("AllianceInfo.ViewDiplomacy")));
				Assert.True(WaitFor(player, "Dawn Riders"));
				Assert.True(StartTests.Shows(S("Alliance.relationFriendly")));
				Assert.True(StartTests.Shows("Silver Crown"));
				Assert.True(StartTests.Shows(S("Alliance.relationHostile")));
				Assert.True(player.Click(S("Alliance.Members")));
				Assert.True(WaitFor(player, "Helga"));
				Assert.True(StartTests.Shows("Bertrand"));
				Assert.Equal("48.2K", StartTests.RightOf(Find("Bertrand")).text);
				// The player's own name, read from the game's seed, is among the members.
				Assert.True(StartTests.Shows(KBN.GameMain.singleton.getSeed()["player"]["name"].Value.ToString()));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void MemberPostsOnTheWallAndLeaves()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("Common.Name") + ": Iron Wolves"));
				// the wall: the alliance's post, then the player's
				Assert.True(player.Click(S("Common.AllianceWall")));
				Assert.True(WaitFor(player, "Welcome, wolves. Send help requests when you build."));
				AllianceMenu menu = (AllianceMenu)KBN.MenuMgr.instance.GetCurMenu();
				// The message is put into the wall's field directly, not typed through the
				// keyboard.
				menu.tab_report.wallCon.it_message.txt = "Hello wolves";
				Assert.True(player.Click(S("Common.Post")));
				Assert.True(WaitFor(player, "Hello wolves"));
				// leave: the confirm dialog, then the menu shows the join page again
				Assert.True(player.Click(S("Common.Info")));
				player.Frames(30);
				Assert.True(player.Click(S("AllianceInfo.LeaveAlliance")));
				Assert.True(WaitFor(player, S("Alliance.LeaveAllianceDescription")));
				Assert.True(player.Click(S("Common.Leave")));
				WaitForMainScreen(player);
				// After leaving, the alliance id is 0 again.
				Assert.Equal(0, KBN.Alliance.singleton.MyAllianceId());
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("AllianceInfo.NoAlliance")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AskingToJoinACheckedAllianceWaitsForItsAnswer()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenAllianceList(server);
				ClickOnRow(player, "Silver Crown", S("Common.View"));
				Assert.True(WaitFor(player, S("Alliance.RequestJoin_Button")));
				Assert.True(player.Click(S("Alliance.RequestJoin_Button")));
				WaitForMainScreen(player);
				// Asking a checked alliance leaves the player outside it, id 0, until the alliance
				// answers.
				Assert.Equal(0, KBN.Alliance.singleton.MyAllianceId());
				Assert.True(StartTests.Shows(S("ToastMsg.Alliance_RequestJoin")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// From the main screen: an alliance of the player's own (the creation page's name), at its
		// join conditions.
		internal static UnityPlayer.Player CreateAlliance(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click(S("ModalTitle.Alliance")));
			Assert.True(WaitFor(player, S("AllianceInfo.NoAlliance")));
			ClickOnRow(player, S("AllianceInfo.CreateAlliance"), "Create");
			Assert.True(WaitFor(player, S("Alliance.Language")));
			// the name field (the keyboard opens on a click; the line typed ends with a return)
			player.Click(320, 253);
			player.Frames(2);
			player.Type("Oakshield\n");
			player.Frames(2);
			Assert.True(player.Click(S("Alliance.CreateAlliance_button")));
			Assert.True(WaitFor(player, S("Common.Done")));
			return player;
		}

		// An alliance of the player's own, its join conditions closed, the players who asked to join
		// (data/alliances.json newAllianceApplicants) accepted; the menu's info page.
		internal static UnityPlayer.Player FoundAllianceWithMembers(GameServer.Server server)
		{
			UnityPlayer.Player player = CreateAlliance(server);
			Assert.True(player.Click(S("Common.Done")));
			Assert.True(WaitFor(player, S("AllianceInfo.ViewRequests")));
			Assert.True(player.Click(S("AllianceInfo.ViewRequests")));
			Assert.True(WaitFor(player, "Wulfric"));
			// Both applicants are ticked before Accept, so one Accept takes in both.
			ClickOnRow(player, "Tamsin", null);
			ClickOnRow(player, "Wulfric", null);
			Assert.True(player.Click(S("Common.Accept")));
			player.Frames(60);
			return player;
		}

		[Fact]
		public void ChancellorPromotesMakesMvpAndRemovesMembersFromTheirProfiles()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = FoundAllianceWithMembers(server);
				Assert.True(player.Click(S("Alliance.Members")));
				Assert.True(WaitFor(player, "Wulfric"));
				// each member's position under the name
				DrawnControl tamsin = Find("Tamsin");
				DrawnControl position = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					// The position line starts below the name's top and at most 10 px past its
					// bottom. With no break, the last such control found is kept.
					if (c.text == S("Alliance.Officer_4") && c.rect.y > tamsin.rect.y && c.rect.y < tamsin.rect.yMax + 10)
					{
						position = c;
					}
				}
				Assert.NotNull(position);
				// Tamsin's profile: her might and rank, her city, then Position: Officer
				Assert.True(player.Click("Tamsin"));
				Assert.True(WaitFor(player, S("Common.Might") + ": 5,200"));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(S("Profile.AlliancePosition") + " " + S("Alliance.Officer_4")));
				Assert.True(StartTests.Shows(S("Common.Cities") + ": 1"));
				Assert.True(StartTests.Shows("(118,256)"));
				Assert.True(player.Click(S("Alliance.PositionLabel")));
				Assert.True(WaitFor(player, S("Alliance.PermissionListLabel")));
				Assert.True(player.Click(S("Alliance.Officer_3")));
				player.Frames(5);
				Assert.True(player.Click(S("Common.OK_Button")));
				Assert.True(WaitFor(player, S("ToastMsg.Alliance_PromoteSuccess")));
				Assert.True(StartTests.Shows(S("Profile.AlliancePosition") + " " + S("Alliance.Officer_3")));
				// then the alliance's MVP
				Assert.True(player.Click(S("Alliance.MakeMvpBtn")));
				Assert.True(WaitFor(player, string.Format(S("Alliance.ToasterMvpIsMade"), "Tamsin")));
				player.Click(570, 185);
				player.Frames(60);
				// Wulfric leaves the alliance: the members list without him
				Assert.True(player.Click("Wulfric"));
				Assert.True(WaitFor(player, S("Common.Might") + ": 2,900"));
				Assert.True(player.Click(S("Common.Remove")));
				Assert.True(WaitFor(player, S("ToastMsg.Alliance_Kicksuccess")));
				Assert.True(player.Click(S("Alliance.Members")));
				player.Frames(60);
				Assert.True(WaitFor(player, "Tamsin"));
				// The list is asked for again, and Wulfric must be gone from it.
				Assert.False(StartTests.Shows("Wulfric"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ChancellorChangesTheAlliancesLanguage()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = FoundAllianceWithMembers(server);
				Assert.True(player.Click(S("Common.Info")));
				Assert.True(WaitFor(player, S("Alliance.Language") + ": English"));
				Assert.True(player.Click(S("Alliance.Language") + ": English"));
				Assert.True(WaitFor(player, S("Alliance.Language_Title")));
				output.WriteLine(player.Screen());
				Assert.True(player.Click(S("Alliance.Language_German")));
				player.Frames(5);
				Assert.True(player.Click(S("paymentLabel.ok")));
				Assert.True(WaitFor(player, S("Alliance.Language") + ": " + S("Alliance.Language_German")));
				StartTests.WaitForRequest(player, server, "allianceSetLanguage");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TooShortAllianceNameIsRefused()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("AllianceInfo.NoAlliance")));
				ClickOnRow(player, S("AllianceInfo.CreateAlliance"), "Create");
				Assert.True(WaitFor(player, S("Alliance.CreateAlliance_button")));
				player.Click(320, 253);
				player.Frames(2);
				player.Type("Ab\n");
				player.Frames(2);
				Assert.True(player.Click(S("Alliance.CreateAlliance_button")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(WaitFor(player, "The alliance name is too short."));
				// Refused: the player stays outside any alliance, id 0.
				Assert.Equal(0, KBN.Alliance.singleton.MyAllianceId());
			}
			finally
			{
				server.Stop();
			}
		}

		// An Iron Wolves member's Members, Performance: the alliance's members ranked by might,
		// each with its position and might.
		[Fact]
		public void PerformanceTabRanksTheMembers()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("Common.Name") + ": Iron Wolves"));
				Assert.True(player.Click(S("Alliance.Members")));
				Assert.True(WaitFor(player, "Helga"));
				Assert.True(player.Click(S("Alliance.members_performancetab")));
				player.Frames(10);
				bool seen = WaitFor(player, "Maud");
				output.WriteLine(player.Screen());
				// On failure the message lists the game's logged errors.
				Assert.True(seen, string.Join("\n", EngineHost.Errors));
				StartTests.WaitForRequest(player, server, "allianceMemberPerformance");
				DrawnControl bertrand = Find("Bertrand");
				DrawnControl maud = Find("Maud");
				// Ranked by might, higher first: Bertrand's 48.2K stands above Maud's 6,400, a
				// smaller y being higher on the screen.
				Assert.True(bertrand.rect.y < maud.rect.y);
				// On the same line as the name: within 10 px of its y.
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text == "48.2K" && Math.Abs(c.rect.y - bertrand.rect.y) < 10; }));
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text == "6,400" && Math.Abs(c.rect.y - maud.rect.y) < 10; }));
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text == S("Alliance.Officer_1") && c.rect.y > bertrand.rect.y && c.rect.y < maud.rect.y; }));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A member's alliance info: its War Hall opens on its Rally tab, listing the alliance's rallies.
		[Fact]
		public void TheAlliancesWarHallListsItsRallies()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(S("ModalTitle.Alliance")));
				Assert.True(WaitFor(player, S("Common.Name") + ": Iron Wolves"));
				Assert.True(player.Click(S("AllianceInfo.WarHall")));
				Assert.True(WaitFor(player, "Target: Draven"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A new alliance's join conditions: "Anyone may join" and its switch, on; off shows the
		// conditions (no level asked: at least 1), on again the note.
		[Fact]
		public void ANewAlliancesRecruitingSwitchShowsItsConditions()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = CreateAlliance(server);
				Assert.True(StartTests.Shows(S("AllianceRecruitingMode.text")));
				DrawnControl on = Find(S("Settings.On"));
				Assert.NotNull(on);
				// The switch is clicked at its place, by its rect, not by its text, which changes
				// with each click.
				player.Click(on.rect.center.x, on.rect.center.y);
				Assert.True(WaitFor(player, S("Alliance.InfoReqDesc")));
				Assert.True(StartTests.Shows(S("Settings.Off")));
				// With no level asked for, the least, 1, shows.
				Assert.Equal("1", CampaignTests.Beside(Find(S("Common.Level"))).text);
				// The same place again: on holds the control found before the first click, so this
				// click hits the switch though it now reads Off.
				player.Click(on.rect.center.x, on.rect.center.y);
				Assert.True(WaitFor(player, S("AllianceRecruitingMode.Tips")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A new alliance's conditions left as they come, "Anyone may join" on: Done stores the
		// alliance as one that checks no join request.
		[Fact]
		public void ANewAlliancesDoneKeepsItOpenToAnyone()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = CreateAlliance(server);
				Assert.True(StartTests.Shows(S("Settings.On")));
				Assert.True(player.Click(S("Common.Done")));
				StartTests.WaitForRequest(player, server, "allianceJoinLimit");
				Assert.True(WaitFor(player, S("AllianceInfo.ViewRequests")));
				// Read from the server itself, not from the game's screen.
				JsonObject answer = JsonNode.Parse(Post(server, "getAllianceInfo", "allianceId=0")) as JsonObject;
				// ToJsonString gives false for a JSON boolean; a string "false" would come with
				// its quotes and fail.
				Assert.Equal("false", answer["allianceInfo"]["joinCheckMode"].ToJsonString());
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
