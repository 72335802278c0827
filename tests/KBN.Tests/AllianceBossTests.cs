using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The alliance boss: the campaign map's alliance boss (320,615) or the event board's row (slot 33,
	// its third row at 320,610) open the boss's layers (AllianceBossListMenu, level 8); a layer opens
	// its boss (AllianceBossMenu); Attack sends the type-12 march (MarchMenu), whose battle
	// (allianceBoss.php) shows in PveResultMenu.
	[Collection("Engine")]
	public class AllianceBossTests
	{
		private readonly ITestOutputHelper output;

		public AllianceBossTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static bool Shows(string text)
		{
			return StartTests.Shows(text);
		}

		// The boss menu's attacks left: the value beside its "Attacks left: " label.
		private static string AttacksLeft()
		{
			return CampaignTests.Beside(EngineHost.FindControl("Attacks left: ")).text;
		}

		// A member of Iron Wolves from the start: More, Campaign, the campaign map's alliance boss.
		private static UnityPlayer.Player OpenBoss(GameServer.Server server)
		{
			// Joined on the server before the game starts, so the game starts already in the
			// alliance without going through the alliance menu.
			AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click("More"));
			player.Frames(20);
			Assert.True(player.Click("Campaign"));
			player.Frames(200);
			player.Click(320, 615);
			player.Frames(200);
			return player;
		}

		// From the boss menu: Attack, the troops (+ on a row of MarchMenu: a tenth of what the city
		// holds), March; the march takes two seconds, then its battle shows.
		private static void Attack(UnityPlayer.Player player, int pikemenSteps, int swordsmenSteps)
		{
			Assert.True(player.Click("Attack"));
			player.Frames(40);
			for (int i = 0; i < pikemenSteps; i++)
				player.Click(555, 432);
			for (int i = 0; i < swordsmenSteps; i++)
				player.Click(555, 482);
			player.Click(320, 875);
			player.Frames(30);
			// The march's two seconds pass on the server in real time, which frames alone may not
			// cover. Sleeping 2.1 s lets the march end before the frames that follow fetch its
			// battle.
			System.Threading.Thread.Sleep(2100);
			player.Frames(150);
		}

		// A member of Iron Wolves: the campaign map's alliance boss, its first layer, its first boss
		// (5000 health). Twelve pikemen (attack 40 each, 480, +2.5% buff) deal 492; a hundred pikemen and
		// twelve swordsmen (4720) deal 4838 and kill it: its item, and the second boss with the
		// alliance's 20 attacks again and the buff at 3.0%; the damage and buff boards count them,
		// the battle reports show them.
		[Fact]
		public void TwoAttacksOnTheAllianceBossFromTheCampaignMap()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBoss(server);
				Assert.Equal(KBN.SceneLev.AllianceBoss, KBN.GameMain.singleton.curSceneLev());
				Assert.IsType<AllianceBossListMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(Shows("Ends in 2d 22h"));
				Assert.True(Shows("Layer 1"));
				Assert.Equal("1/3", StartTests.Below(EngineHost.FindControl("Layer 1")).text);

				Assert.True(player.Click("Layer 1"));
				player.Frames(100);
				Assert.IsType<AllianceBossMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Equal("20", AttacksLeft());

				Attack(player, 1, 0);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Victory"));
				// Damage is the troops' attack raised by the buff: 480 × 1.025 = 492. The second
				// attack's 4,720 × 1.025 = 4,838.
				Assert.True(Shows("Damage: 492"));
				// the first boss's resources, doubled by the layer's factor
				Assert.Equal("6,000", StartTests.Below(EngineHost.FindControl("Rewards")).text);
				Assert.True(player.Click("OK"));
				player.Frames(100);
				// Each battle spends one of the alliance's attacks: 20, then 19.
				Assert.Equal("19", AttacksLeft());

				Attack(player, 10, 2);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Damage: 4,838"));
				Assert.True(Shows("Speed Up 1m"));
				Assert.True(player.Click("OK"));
				player.Frames(150);
				output.WriteLine(player.Screen());
				// the buff label grows back from the kill's blow-up; the second boss has the alliance's 20 attacks
				Assert.True(EngineHost.FindControl("+3.0%").rect.width > 0);
				Assert.Equal("20", AttacksLeft());
				// the boards: Iron Wolves' damage with the player's 5,330 (3,500 + 5,330), the player
				// second among the players; the player's kill raised the buff by 0.5%
				player.Click(575, 210);
				player.Frames(60);
				Assert.Equal("8830", StartTests.RightOf(EngineHost.FindControl("Iron Wolves")).text);
				Assert.True(player.Click("Player"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Iron Wolves\nAldric"));
				// The player's two battles together: 492 + 4,838 = 5,330.
				Assert.Equal("5330", StartTests.RightOf(EngineHost.FindControl("Iron Wolves\nAldric")).text);
				Assert.True(Shows("Iron Wolves\nHelga"));
				player.Click(580, 120);
				player.Frames(40);
				player.Click(65, 560);
				player.Frames(60);
				Assert.True(Shows("Aldric"));
				Assert.Equal("0.5%", StartTests.RightOf(EngineHost.FindControl("Aldric")).text);
				// the battle reports, the newest first: the kill, the boss's troops fallen
				player.Click(580, 120);
				player.Frames(40);
				player.Click(575, 560);
				player.Frames(60);
				output.WriteLine(player.Screen());
				// the pager: page 1 (its field) of 2
				Assert.Equal("1", StartTests.LeftOf(EngineHost.FindControl("/2")).text);
				Assert.True(Shows("Militiaman  300  /  0"));
				// Any error the game logged during the run fails the test, even when every screen
				// read right.
				Assert.Empty(UnityEngine.EngineHost.Errors);
			}
			finally
			{
				// Stopped even when an assertion fails, so the next test, which starts a server of
				// its own, finds none left running.
				server.Stop();
			}
		}

		// A level failed: the alliance's 20 attacks, each of a tenth of the militia (the second row's
		// +, 240 damage at most), leave the first boss (5000 health) standing; the last battle reads
		// Defeat and the layer offers Retry (its round button at 110,245), which shows the seed's
		// Dungeon Retry Scroll (item 999); Use (allianceBoss.php act reset) spends it and gives the
		// boss its health and the alliance its 20 attacks again.
		[Fact]
		public void AFailedLevelIsFoughtAgainWithADungeonRetryScroll()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBoss(server);
				Assert.True(player.Click("Layer 1"));
				player.Frames(100);
				// Twenty attacks of 240 damage at most deal 4,800 at most. That is under the
				// boss's 5,000, so the boss outlives them all.
				for (int i = 0; i < 20; i++)
				{
					Assert.True(player.Click("Attack"));
					player.Frames(40);
					player.Click(555, 332);
					player.Click(320, 875);
					player.Frames(30);
					System.Threading.Thread.Sleep(2100);
					player.Frames(150);
					Assert.True(Shows(i < 19 ? "Victory" : "Defeat"));
					Assert.True(player.Click("OK"));
					player.Frames(100);
				}
				Assert.Equal("0", AttacksLeft());
				player.Click(45, 35);
				player.Frames(100);
				Assert.True(Shows("Current level"));
				player.Click(110, 245);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Retry"));
				Assert.True(Shows("Owned: 1"));
				Assert.True(player.Click("Use"));
				player.Frames(90);
				// The scroll's count is read only after the server has had the reset request.
				StartTests.WaitForRequest(player, server, "allianceBoss");
				Assert.True(Shows("Layer 1"));
				Assert.Equal(0, KBN.MyItems.singleton.countForItem(999));
				Assert.True(player.Click("Layer 1"));
				player.Frames(100);
				Assert.Equal("20", AttacksLeft());
				Assert.True(player.Click("Attack"));
				player.Frames(40);
				// Attack opens the march again with no troops chosen yet, since the alliance's
				// attacks are back.
				Assert.True(Shows("March (0)"));
				Assert.Empty(UnityEngine.EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// The alliance boss's rewards by place (the round button at 490,765): a place's View lists the
		// band's items (data "rewards": the first alliance place, 3 Jackpot Keys and 2 one-hour
		// Speed Ups); its close button returns to the rewards.
		[Fact]
		public void ARewardPlacesViewListsItsItems()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBoss(server);
				player.Click(540, 805);
				player.Frames(60);
				Assert.True(Shows("Rank 1-1"));
				player.Click(500, 375);
				player.Frames(30);
				Assert.True(Shows("Alliance Rewards"));
				Assert.True(Shows("Jackpot Key x3"));
				Assert.True(Shows("Speed Up 1h x2"));
				player.Click(557, 192);
				player.Frames(30);
				Assert.False(Shows("Jackpot Key x3"));
				Assert.True(Shows("Rank 1-1"));
				Assert.Empty(UnityEngine.EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// For a member the event board's alliance boss row enters the campaign map (the loading, the
		// campaign tables, pveInfo.php), where the alliance boss stands.
		[Fact]
		public void EventBoardAllianceBossRowLeadsToTheBoss()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click(373, 610);
				player.Frames(100);
				Assert.True(Shows("Fight the alliance boss with your alliance."));
				player.Click(320, 610);
				player.Frames(200);
				Assert.Equal(KBN.SceneLev.PveCampaign, KBN.GameMain.singleton.curSceneLev());
				player.Click(320, 615);
				player.Frames(200);
				output.WriteLine(player.Screen());
				Assert.IsType<AllianceBossListMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(Shows("Layer 1"));
				Assert.Empty(UnityEngine.EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// Without an alliance the event board's alliance boss row answers with the game's word.
		[Fact]
		public void EventBoardAllianceBossWithoutAllianceShowsTheGamesMessage()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click(373, 610);
				player.Frames(100);
				Assert.True(Shows("Alliance Boss"));
				player.Click(320, 610);
				// Only 20 frames: the message needs no scene load, and the scene stays the city.
				player.Frames(20);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Join an alliance to take part in the tournament."));
				Assert.Equal(KBN.SceneLev.City, KBN.GameMain.singleton.curSceneLev());
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
