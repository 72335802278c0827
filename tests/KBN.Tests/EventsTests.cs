/*
 * Tests for events, their leaderboards, treasure chests, migration and server merge, driving the
 * game with clicks and frame steps against a local server and reading what the engine drew. Each
 * test starts its own server, reaches a screen through a helper (OpenRank, OpenChest) or a click
 * at a fixed point, and asserts on shown text and on row values found by OnRowOf. Every test here
 * ends in a finally that calls Leave, so the game is restarted and the server stopped before the
 * next test of the shared "Engine" collection runs.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace KBN.Tests
{
	// Events and their boards: the City Siege, League and AVA leaderboards, the event board's AVA row,
	// treasure and stakes, server merge, season events and migration.
	[Collection("Engine")]
	public class EventsTests
	{
		private static void Leave(GameServer.Server server)
		{
			// A test that fails before the game comes up leaves no singleton, so the restart is
			// skipped then; the server is stopped in either case.
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
		}

		// The text of the row's control in the column at x on the row of the named lord or alliance.
		private static string OnRowOf(string name, float x)
		{
			// The named lord or alliance fixes the row: its rect's y is the line the column's cell
			// has to cover.
			DrawnControl row = EngineHost.FindControl(name);
			Assert.NotNull(row);
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// A cell matches when its x equals the column exactly and its span [y, y + height)
				// holds the row's y; e.g. a row at y 300 matches a cell at y 290 with height 40.
				// The first non-empty match in draw order wins.
				if (c.rect.x == x && c.rect.y <= row.rect.y && row.rect.y < c.rect.y + c.rect.height && c.text != null && c.text.Length > 0)
				{
					return c.text;
				}
			}
			// No drawn control in that column covers the row.
			return null;
		}

		private static UnityPlayer.Player OpenRank(GameServer.Server server, string board)
		{
			// Each click waits some frames so the menu it opens is drawn before the next click
			// looks for its control.
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click("More"));
			player.Frames(20);
			Assert.True(player.Click("Rank"));
			player.Frames(30);
			Assert.True(player.Click(board));
			player.Frames(40);
			return player;
		}

		[Fact]
		public void CitySiegeRankShowsTheAttackAndDefenseBoards()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenRank(server, "City Siege Rank");
				Assert.True(StartTests.Shows("Attack points: 140"));
				// Column 20 holds the rank and column 450 the points; after Defense the same rows
				// are read again, so Isolde's 530 becomes 410.
				Assert.Equal("1", OnRowOf("Isolde", 20));
				Assert.Equal("530", OnRowOf("Isolde", 450));
				Assert.Equal("7", OnRowOf("Aldric", 20));
				Assert.True(player.Click("Defense"));
				player.Frames(40);
				Assert.True(StartTests.Shows("Defense points: 95"));
				Assert.True(StartTests.Shows("My rank:7"));
				Assert.Equal("1", OnRowOf("Isolde", 20));
				Assert.Equal("410", OnRowOf("Isolde", 450));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void RankShowsTheAvaAndLeagueBoardsOfTheAlliances()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenRank(server, "AVA Leaderboard");
				Assert.True(StartTests.Shows("AVA Points"));
				Assert.Equal("1", OnRowOf("Silver Crown", 20));
				// The points are compared as drawn, with the thousands separator.
				Assert.Equal("6,150", OnRowOf("Silver Crown", 450));
				Assert.Equal("3", OnRowOf("Dawn Riders", 20));
				player.Click(50, 50);
				player.Frames(20);
				Assert.True(player.Click("League Leaderboard"));
				player.Frames(40);
				// On the League board, column 450 holds the league's name instead of points, while
				// the rank column stays at 20.
				Assert.Equal("Bronze League", OnRowOf("Dawn Riders", 450));
				Assert.Equal("3", OnRowOf("Dawn Riders", 20));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void EventBoardAvaRowOpensTheAvaEvent()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// A click at a fixed point opens the event board, whose AVA row is then clicked by
				// its text.
				player.Click(373, 610);
				player.Frames(30);
				Assert.False(StartTests.Shows("The campaign is closed now."));
				Assert.True(player.Click("Alliance vs Alliance"));
				player.Frames(40);
				Assert.NotNull(EngineHost.FindControl("AVA Points"));
				// With no AVA event running, the board still lists the alliances' ranks, as the
				// next assertion checks.
				Assert.True(StartTests.Shows("No Alliance vs Alliance event is running. Alliances earn AVA points in each event; the board shows the best."));
				Assert.Equal("2", OnRowOf("Iron Wolves", 20));
			}
			finally
			{
				Leave(server);
			}
		}
	
		// The storehouse (slot 7), its Treasure tab, a chest's Use: the stakes to put on it.
		private static UnityPlayer.Player OpenChest(GameServer.Server server, float useY)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			player.Click(161, 250);
			player.Frames(30);
			Assert.True(player.Click("Treasure"));
			player.Frames(30);
			// useY picks the chest row whose Use button sits at x 550; the tests pass 331 and 461.
			player.Click(550, useY);
			player.Frames(40);
			return player;
		}

		[Fact]
		public void TreasureChestOpensWithAStakeForMoreOfItsTreasure()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenChest(server, 331);
				Assert.True(StartTests.Shows("Copper Stake"));
				Assert.True(StartTests.Shows("Stake it on a treasure chest for 2 more Speed Up 1m."));
				Assert.True(StartTests.Shows("Holds 5 Speed Up 1m and a Food Boost."));
				Assert.True(player.Click("Use and Open"));
				player.Frames(40);
				// The chest's 5 Speed Up 1m plus the stake's 2 more give the 7 shown.
				Assert.True(StartTests.Shows("Speed Up 1m ( x 7 )"));
				Assert.True(player.Click("OK"));
				player.Frames(20);
				Assert.True(StartTests.Shows("Owned: 1"));
				// the Silver Chest with a Golden Stake bought on the way (60 gems)
				player.Click(550, 461);
				player.Frames(40);
				Assert.True(player.Click("Buy and Open"));
				player.Frames(60);
				Assert.True(StartTests.Shows("Speed Up 15m ( x 7 )"));
				Assert.True(player.Click("OK"));
				player.Frames(20);
				// After opening, the Silver Chest is gone from the list and the Wooden Chest is
				// still there.
				Assert.False(StartTests.Shows("Silver Chest"));
				Assert.True(StartTests.Shows("Wooden Chest"));
			}
			finally
			{
				Leave(server);
			}
		}
	
		[Fact]
		public void WaitingMigrationShowsItsDialogAtTheStartAndQuitLeavesTheGame()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// The migration is started before Play, so the seed loaded at start carries
				// playerMigrateStatus.
				server.StartMigration();
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				long arrives = KBN._Global.INT64(KBN.GameMain.singleton.getSeed()["playerMigrateStatus"]["migrateTime"]);
				// The expected text is built from the seed's migrateTime with the game's own
				// formatter, so the assertion does not depend on the clock.
				DrawnControl message = EngineHost.FindControl("Your city is migrating to another world. It arrives at " + KBN._Global.DateTimeChatFormat2(arrives) + ".");
				Assert.NotNull(message);
				// the message's lines, from the top of its rect, end above Quit (whose rect the game lays over the message's)
				Label messageLabel = ((MigrateDialog)KBN.MenuMgr.instance.getMenu("MigrateDialog")).m_message;
				// The message's height is measured with its label's style wrapped to the drawn
				// width; its bottom must be above the top of Quit.
				Assert.True(message.rect.y + messageLabel.mystyle.CalcHeight(new GUIContent(messageLabel.txt), message.rect.width) < EngineHost.FindControl("Quit").rect.y);
				Assert.True(StartTests.Shows("Cancel"));
				// Items is part of the main screen, so its absence shows the city was not reached.
				Assert.False(StartTests.Shows("Items"));
				Assert.True(player.Click("Quit"));
				player.Frames(2);
				// After two frames the engine's quit flag is set.
				Assert.True(EngineHost.QuitRequested);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void CancellingAWaitingMigrationGivesItsItemsBackAndGoesOnToTheCity()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				server.StartMigration();
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Cancel"));
				player.Frames(30);
				// the seed's migration spent 4 Province Teleports; cancelling it keeps 1
				Assert.True(StartTests.Shows("Cancel the migration? 1 of its items are kept; the rest come back to you."));
				Assert.True(player.Click("Yes"));
				player.Frames(60);
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(player.Click("Items"));
				player.Frames(30);
				// the count under the item's name
				DrawnControl name = EngineHost.FindControl("Province Teleport");
				Assert.NotNull(name);
				string owned = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					// The count is the control right under the name: same x, and y at the name's
					// bottom edge. The last such control wins.
					if (c.rect.x == name.rect.x && c.rect.y == name.rect.y + name.rect.height)
					{
						owned = c.text;
					}
				}
				Assert.Equal("Owned: 3", owned);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void CancelOfAMigrationTakenBackMeanwhileShowsTheGamesError()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				server.StartMigration();
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// another device of the player takes the migration back first
				JsonObject answer = JsonNode.Parse(AllianceTests.Post(server, "migrateCancel", "type=CancelMigrate")) as JsonObject;
				// The ok field is compared as JSON text, so only the boolean true passes.
				Assert.Equal("true", answer["ok"].ToJsonString());
				Assert.True(player.Click("Cancel"));
				player.Frames(30);
				Assert.True(StartTests.Shows("No migration is waiting."));
				Assert.True(StartTests.Shows("Restart"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void ForcedServerMergeOpensTheMergeMenuAndKeepsTheChosenAccount()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// The merge is forced before Play, so the merge menu opens at the start instead of
				// the city.
				server.ForceServerMerge();
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(StartTests.Shows("World Merge"));
				Assert.True(StartTests.Shows("Merging into Camelot"));
				Assert.True(StartTests.Shows("Might: 1520"));
				Assert.False(StartTests.Shows("Reset"));
				// the second account (Lyonesse), its toggle beside it
				player.Click(75, 520);
				player.Frames(10);
				Assert.True(StartTests.Shows("Gems returned: 200"));
				Assert.True(player.Click("Choose"));
				player.Frames(20);
				Assert.True(StartTests.Shows("Keep your account on Lyonesse when the worlds merge into Camelot?"));
				Assert.True(player.Click("Confirm"));
				player.Frames(30);
				// Once the choice is confirmed, Reset is offered and Choose is gone.
				Assert.True(StartTests.Shows("Reset"));
				Assert.False(StartTests.Shows("Choose"));
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
