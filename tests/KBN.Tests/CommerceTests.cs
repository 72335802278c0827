/*
 * These tests start a local game server, drive the client by clicks and frame steps, and check
 * open menus, drawn text, gem totals and item counts. Each test starts its own server inside try
 * and calls Leave in finally, so the client is reset and the server stopped even when an assertion
 * fails. The player starts with 250 gems; because billing answers unpaid, that total changes only
 * through gem spending in the game (gamble plays, the monster shop). The xUnit collection
 * attribute keeps these tests from running in parallel with the others that share the engine.
 */
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The gem shop, the store's offer, VIP, the monthly card, the gamble's gems and the monster
	// event, from the start by clicks. Billing answers unpaid: no purchase grants gems.
	[Collection("Engine")]
	public class CommerceTests
	{
		/// <summary>
		/// Receives the screen dumps that the tests write after key steps, so a failure can be
		/// traced in the test output.
		/// </summary>
		private readonly ITestOutputHelper output;

		public CommerceTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// Launches the client against this server through StartTests.Play, with the same second
		/// argument that the pop-up test passes directly.
		/// </summary>
		private static UnityPlayer.Player Start(GameServer.Server server)
		{
			return StartTests.Play(server.Url, 600);
		}

		// A server started as with --offer-popup: the seed's offer pops up by itself.
		private static GameServer.Server StartServerWithPopUpOffer()
		{
			GameServer.Server server = StartTests.StartServer();
			// Must be called before the client starts, because the pop-up test checks for the
			// offer menu as soon as Play returns.
			server.PopUpOffers();
			return server;
		}

		// The text of the control drawn at x, y.
		private static string TextAt(float x, float y)
		{
			// Positions are compared with exact float equality, so x and y must match the drawn
			// rect exactly. The first matching control that has text wins, and the method returns
			// null when none matches.
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.rect.x == x && c.rect.y == y && c.text.Length > 0)
				{
					return c.text;
				}
			}
			return null;
		}

		private static void Leave(GameServer.Server server)
		{
			// The game is restarted only if the client got far enough to create its main object,
			// so a test that failed during start-up still reaches server.Stop.
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
		}

		[Fact]
		public void GemShopListsTheServersPackagesAndABuyEndsUnpaid()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				// The chrome's gem label opens the gem shop; its text also confirms the starting
				// total of 250.
				Assert.True(player.Click("Gems 250"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("PaymentMenu"));
				Assert.True(StartTests.Shows("500 Gems"));
				Assert.True(StartTests.Shows("$49.99"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("paymentLabel.Best_Value")));
				// Selects the largest package, then buys it; the purchase goes to billing, which
				// answers unpaid.
				Assert.True(player.Click("6,500 Gems (30% bonus)"));
				Assert.True(player.Click(KBN.Datas.getArString("Temple_BuyGoldModal.BuyGold_Button")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Payment.NotPaid")));
				// The total is still the starting 250, so the unpaid answer granted nothing.
				Assert.Equal(250, KBN.Payment.instance().Gems);
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(10);
				Assert.True(StartTests.Shows("Gems 250"));
			}
			finally
			{
				Leave(server);
			}
		}

		// The gem shop's offer banner opens the offer menu; the offer's page shows the seed's offer and
		// its worth, its detail button the offer's items (PopOfferSubItemsView).
		[Fact]
		public void TheOfferBannerShowsTheOfferItsWorthAndItsItems()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Assert.True(player.Click("Gems 250"));
				player.Frames(30);
				// Clicks at fixed screen positions; the menu-name assertion after each one shows
				// what it opened.
				player.Click(320, 190);
				player.Frames(30);
				Assert.Equal("OfferMenu", KBN.MenuMgr.instance.GetCurMenuName());
				player.Click(115, 238);
				player.Frames(30);
				Assert.True(StartTests.Shows("Beginner's Offer"));
				// the worth under the offer's name: the chest's value percentage times the bonus, in percent
				Assert.Equal("100%", StartTests.Below(EngineHost.FindControl("Beginner's Offer")).text);
				player.Click(560, 355);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Equal("PopOfferSubItemsView", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("itemName.i4") + " x2"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void TheOfferPopsUpAfterTheStartAndItsBuyEndsUnpaid()
		{
			GameServer.Server server = StartServerWithPopUpOffer();
			try
			{
				// Waits for the pop-up itself, since the opening test calls Play directly rather
				// than Start.
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("OfferPopMenu"));
				Assert.True(StartTests.Shows("Beginner's Offer"));
				// the offer's items, and the package of its price point at its price
				Assert.True(StartTests.Shows(KBN.Datas.getArString("itemName.i3") + " x5"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("itemName.i4") + " x2"));
				// The price is waited for rather than checked at once, because it may be drawn
				// some frames after the menu appears.
				Assert.True(AllianceTests.WaitFor(player, "$19.98"));
				Assert.True(player.Click("$9.99"));
				player.Frames(30);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Payment.NotPaid")));
				Assert.Equal(250, KBN.Payment.instance().Gems);
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(10);
				// Dismissing the unpaid notice leaves the offer pop-up open underneath it.
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("OfferPopMenu"));
				// the pop-up's close button
				player.Click(575, 105);
				player.Frames(30);
				Assert.False(KBN.MenuMgr.instance.hasMenuByName("OfferPopMenu"));
				Assert.True(StartTests.Shows("Gems 250"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void GambleGemsFollowOnTheChromeUntilTheyAreShort()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Assert.True(player.Click("Gamble"));
				player.Frames(30);
				// 3 keys: nine plays take 90 gems
				Assert.True(player.Click(KBN.Datas.getArString("Gamble.PlayNine")));
				// The long frame run lets the nine plays finish before the result dialog is
				// confirmed.
				player.Frames(200);
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// The result label is read from the gamble menu itself, not from drawn text.
				Assert.Contains("You won: ", ((KBN.GambleMenu)KBN.MenuMgr.instance.GetCurMenu()).resultLabel.txt);
				// The second set of nine plays also costs 90, so the total goes 250 − 90 − 90 =
				// 70.
				Assert.True(player.Click(KBN.Datas.getArString("Gamble.PlayNine")));
				player.Frames(200);
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(20);
				// 70 gems: the game's gems check refuses nine plays before they are asked of the server
				StartTests.WaitForRequest(player, server, "magicalboxPick", 2);
				Assert.True(player.Click(KBN.Datas.getArString("Gamble.PlayNine")));
				player.Frames(30);
				// The count stays at 2, which shows the third set of nine plays was refused in the
				// client without a request.
				Assert.Equal(2, StartTests.RequestCount(server, "magicalboxPick"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Error.NeedCash")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(10);
				// Closes the gamble menu so the chrome's gem label, now 70, can be checked.
				player.Click(595, 40);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Gems 70"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void VipButtonOpensThePrivilegesOfEachLevel()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Assert.True(player.Click("VIP 1"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<VIPMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// The player's VIP points against the next level's threshold.
				Assert.True(StartTests.Shows("40 / 100"));
				Assert.True(StartTests.Shows("VIP 1 privileges"));
				Assert.True(StartTests.Shows("Construction 5% faster"));
				// Moves the privileges view to the next level; its heading and faster construction
				// rate change to the second level.
				player.Click(585, 470);
				player.Frames(5);
				Assert.True(StartTests.Shows("VIP 2 privileges"));
				Assert.True(StartTests.Shows("Construction 10% faster"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void MonthlyCardGivesTheDaysItemsOnce()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				// Key count before collecting, so the check after the reward does not depend on
				// how many keys the seed gives.
				int keys = KBN.MyItems.instance().GetItemCount(599);
				player.Click(267, 700);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("MonthlyCardMenu"));
				Assert.True(StartTests.Shows("Monthly Card(Day3)"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("itemName.i599") + " x1"));
				Assert.True(player.Click(KBN.Datas.getArString("Monthlypack.Collect")));
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "getMonthlyCardReward");
				// Exactly one key was added, matching the listed item x1 for the day.
				Assert.Equal(keys + 1, KBN.MyItems.instance().GetItemCount(599));
				// The collect button is gone after one collect, so the day's items cannot be taken
				// twice.
				Assert.False(StartTests.Shows(KBN.Datas.getArString("Monthlypack.Collect")));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void MonsterEventAttacksTheBossAndItsShopSellsTokens()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				player.Click(55, 700);
				player.Frames(60);
				output.WriteLine(player.Screen());
				// The menu's contents depend on the event request, so the test waits for it before
				// asserting on the boss.
				StartTests.WaitForRequest(player, server, "monsterEvent");
				Assert.IsType<MonsterMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Labyrinth.Boss_Goblin")));
				Assert.True(StartTests.Shows("100%"));
				// the day's free attack takes some of the boss's blood and gives a reward
				Assert.True(player.Click(KBN.Datas.getArString("Labyrinth.Attack_Text2")));
				player.Frames(120);
				output.WriteLine(player.Screen());
				Assert.False(StartTests.Shows("100%"));
				// the tokens owned (none) open the monster shop; a pack of 5 tokens for 45 gems
				Assert.Equal("0", TextAt(500, 660));
				player.Click(560, 678);
				player.Frames(60);
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("MonsterShopMenu"));
				// The shop shows the gem total: the starting 250.
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Labyrinth.Exchang_Text2") + "250"));
				player.Click(505, 258);
				player.Frames(60);
				output.WriteLine(player.Screen());
				// One 5-token pack was bought for 45 gems: 250 − 45 = 205.
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Labyrinth.Exchang_Text2") + "205"));
				Assert.Equal(5, KBN.MyItems.instance().GetItemCount(4201));
				// The token count drawn on the event screen went from 0 to 5, matching the item
				// count.
				Assert.Equal("5", TextAt(500, 660));
				// left and opened again, the event keeps its head: title, the time left, the back button
				player.Click(570, 120);
				player.Frames(30);
				player.Click(50, 50);
				player.Frames(30);
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				player.Click(55, 700);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Labyrinth.Name")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Labyrinth.TimeEnd") + "2d"));
				player.Click(50, 50);
				player.Frames(30);
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
