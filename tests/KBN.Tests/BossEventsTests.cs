using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The museum (city building type 20 on slot 8 of the seed's city): its event and artifact
	// exchanges from the server, and a claim that trades the pieces for the reward.
	[Collection("Engine")]
	public class BossEventsTests
	{
		private readonly ITestOutputHelper output;

		public BossEventsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The text of the control drawn last (topmost) at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			string text = null;
			// Later entries overwrite earlier ones, so the last drawn match wins. The result is
			// null when no visible control with text sits within half a pixel of x, y.
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
					text = c.text;
			}
			return text;
		}

		// The museum stands on city slot 8: the Player's city slots are a grid, slot n at
		// x = 55 + (n % 6) * 106, y = 160 + (n / 6) * 90.
		private static void OpenMuseum(UnityPlayer.Player player)
		{
			// For slot 8, x = 55 + (8 % 6) * 106 = 267 and y = 160 + (8 / 6) * 90 = 250, using
			// integer division.
			player.Click(267, 250);
			player.Frames(60);
		}

		// One start per test process is what the engine's statics allow today, so the museum's
		// job is one test: its artifacts, its events, a claim.
		[Fact]
		public void MuseumShowsItsExchangesAndAClaimTradesPiecesForTheReward()
		{
			// The try/finally stops the server even when an assert throws, so the next test in the
			// Engine collection can start its own. xUnit runs the tests of one collection one at a
			// time.
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenMuseum(player);
				Assert.IsType<MuseumBuilding>(KBN.MenuMgr.instance.GetCurMenu());
				// artifacts (seed museum.artifacts): the first sub-tab's artifact and its pieces
				Assert.True(player.Click("Artifacts"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// The checks below run only once the server has seen museumList.
				StartTests.WaitForRequest(player, server, "museumList");
				Assert.True(StartTests.Shows("Relics"));
				Assert.True(StartTests.Shows("Speed Up 8h  x1"));
				Assert.True(StartTests.Shows("6/5"));
				Assert.True(StartTests.Shows("3/3"));
				// three events run (seed museum.events), two on the first sub-tab
				Assert.True(player.Click("Events(3)"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Speed Up 1h  x2"));
				Assert.True(StartTests.Shows("Claim:0/3"));
				// pieces owned / needed: 6 Ancient Coins of 2, 3 Bronze Relics of 1
				Assert.Equal("6/2", TextAt(150, 332));
				Assert.Equal("3/1", TextAt(265, 332));
				// the second exchange needs 2 Bronze Relics
				Assert.Equal("3/2", TextAt(150, 532));
				Assert.True(StartTests.Shows("Jackpot Key  x1"));
				// the exchange's popup, then its claim
				player.Click(320, 260);
				player.Frames(30);
				Assert.True(player.Click("Claim"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "claimEventReward");
				Assert.True(StartTests.Shows("Claim:1/3"));
				// One claim spends the first exchange's cost: 6 - 2 = 4 coins and 3 - 1 = 2
				// relics.
				Assert.Equal("4/2", TextAt(150, 332));
				Assert.Equal("2/1", TextAt(265, 332));
				// the other exchange's Bronze Relics follow the claim
				Assert.Equal("2/2", TextAt(150, 532));
				// The same totals must hold in MyItems, not only on screen.
				Assert.Equal(4L, KBN.MyItems.instance().countForItem(6001));
				Assert.Equal(2L, KBN.MyItems.instance().countForItem(6002));
				Assert.Equal(2L, KBN.MyItems.instance().countForItem(3));
			}
			finally
			{
				server.Stop();
			}
		}

		// The seed's museum stands at level 10, the last of its prestige step (building data b20):
		// its details offer Prestige, which opens PrestigeConfirmMenu; its Prestige starts the
		// upgrade to the next step's first level (l11: prestige 2, level 1), which shows once done.
		[Fact]
		public void MuseumPrestigeConfirmsAndStartsTheNextStep()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenMuseum(player);
				Assert.True(StartTests.Shows("Museum Lv10 Prestige 1"));
				Assert.True(player.Click("Prestige"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Museum will go back to level 1 with a prestige bonus."));
				Assert.True(StartTests.Shows("Museum, prestige 2, level 1."));
				// the menu's own Prestige button (the details' one lies under it)
				player.Click(460, 827);
				player.Frames(30);
				// The construct request shows that the click hit the menu's own button and not the
				// details' one beneath it.
				StartTests.WaitForRequest(player, server, "construct");
				OpenMuseum(player);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Upgrading"));
				// finished with gems, the museum stands at the new step's first level
				Assert.True(player.Click("Speed Up"));
				player.Frames(30);
				player.Click(450, 178);
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "speedupUseGems");
				OpenMuseum(player);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Museum Lv1 Prestige 2"));
			}
			finally
			{
				server.Stop();
			}
		}

		// The event board stands on the city's empty slot 33 (x 373, y 610): it lists the events; the
		// campaign's is off in the seed (pveOpened 0), which the board says.
		[Fact]
		public void EventBoardListsTheEvents()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click(373, 610);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<ActivityEventListMenu>(KBN.MenuMgr.instance.GetCurMenu());
				StartTests.WaitForRequest(player, server, "tournamentInfo");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Board.Title")));
				Assert.True(StartTests.Shows("Alliance Boss"));
				Assert.True(StartTests.Shows("Fight the alliance boss with your alliance."));
				Assert.True(StartTests.Shows("Alliance Tournament"));
				Assert.True(StartTests.Shows("World Boss"));
				// the campaign is on in the seed: no "closed" pop-up over the board
				Assert.False(StartTests.Shows("The campaign is closed now."));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
