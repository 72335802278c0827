using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The PvE campaign: More -> Campaign enters the campaign map (pveInfo.php, level 5) under the
	// campaign's chrome; a chapter opens its map; a level opens its boss.
	[Collection("Engine")]
	public class CampaignTests
	{
		private readonly ITestOutputHelper output;

		public CampaignTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The campaign map's chapter 1 is at 80,330 and a chapter's first level at 100,330
		// (stubs/UnityPlayer/CampaignSlots.cs, ChapterSlots.cs).
		[Fact]
		public void CampaignOpensAChapterAndALevelsBoss()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("More"));
				player.Frames(20);
				Assert.True(player.Click("Campaign"));
				player.Frames(200);
				StartTests.WaitForRequest(player, server, "pveInfo");
				Assert.Equal(KBN.SceneLev.PveCampaign, KBN.GameMain.singleton.curSceneLev());
				Assert.True(StartTests.Shows("Normal"));
				Assert.True(StartTests.Shows("Elite"));

				// chapter 1, its map (the camera glides to it before the levels take a touch)
				player.Click(80, 330);
				player.Frames(400);
				Assert.Equal(KBN.SceneLev.PveChapter, KBN.GameMain.singleton.curSceneLev());
				Assert.True(StartTests.Shows("The Bandit Hills"));

				// its first level: the boss, its might and the level's rewards from pve data
				player.Click(100, 330);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<BossMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Bandit Chief"));
				Assert.True(StartTests.Shows("Score: 1200"));
				Assert.Equal("2,000", StartTests.Below(EngineHost.FindControl("Rewards")).text);
				Assert.True(StartTests.Shows("Attack"));
			}
			finally
			{
				server.Stop();
			}
		}

		// The campaign map's rank widget (181,271) opens the campaign's leader board: by score the
		// player's best level scores (1200, 14th), by stars its stars (2, 13th), among the lords'.
		[Fact]
		public void CampaignLeaderboardRanksByScoreAndByStars()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("More"));
				player.Frames(20);
				Assert.True(player.Click("Campaign"));
				player.Frames(200);
				player.Click(181, 271);
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "pveLeaderboard");
				Assert.True(StartTests.Shows("Rank 14"));
				// Beside stays on Bertrand's row, so this is his score; after Stars the same row
				// holds his stars.
				Assert.Equal("8470", Beside(EngineHost.FindControl("Bertrand")).text);
				Assert.True(player.Click("Stars"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Rank 13"));
				Assert.Equal("25", Beside(EngineHost.FindControl("Bertrand")).text);
				Assert.True(StartTests.Shows("The lords ranked by their campaign score or stars."));
			}
			finally
			{
				server.Stop();
			}
		}

		// The stamina widget (390,271) opens RefillStaminaMenu: 40 of 50; Buy & Use buys a potion for
		// 20 gems (pveRecoverStamina.php) and fills it; the menu closes, and again it reads 50/50 with
		// Buy & Use off (the menu's own check of a full stamina).
		[Fact]
		public void StaminaRefillBuysAPotionAndFillsTheStamina()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("More"));
				player.Frames(20);
				Assert.True(player.Click("Campaign"));
				player.Frames(200);
				player.Click(390, 271);
				player.Frames(60);
				// the stamina: on Buy & Use's row, left of its price
				Assert.Equal("40/50", StartTests.LeftOf(StartTests.LeftOf(EngineHost.FindControl("Buy & Use"))).text);
				long gems = KBN.Payment.instance().DisplayGems;
				Assert.True(player.Click("Buy & Use"));
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "pveRecoverStamina");
				// DisplayGems is read before the buy, so the drop must be exactly the potion's 20,
				// for example 100 -> 80.
				Assert.Equal(gems - 20, KBN.Payment.instance().DisplayGems);
				Assert.Equal(50, KBN.PveController.instance().GetSimina());
				player.Click(390, 271);
				player.Frames(60);
				output.WriteLine(player.Screen());
				// With stamina full, the stamina reads one step left of the button, unlike the two
				// steps for 40/50 above.
				Assert.Equal("50/50", StartTests.LeftOf(EngineHost.FindControl("Buy & Use")).text);
			}
			finally
			{
				server.Stop();
			}
		}

		// The campaign map's hidden-boss widget (320,271) lists the hidden bosses: the Hollow King
		// wants 6 stars (the player has 2: its card says so), the Wyrm of the Marsh is out (its
		// info, 1 of 2; the arrow goes on to the Hollow King's). The Wyrm stands at a boss slot of the map (the game picks it at random):
		// 36 pikemen (1440 against its 4000) lose and take 36% of its 300K health; its one attack
		// spent, a second march is refused with the game's message.
		[Fact]
		public void HiddenBossListedAndFoughtOnceOnTheMap()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				player.Click(320, 271);
				player.Frames(40);
				Assert.True(StartTests.Shows("A hidden boss has appeared."));
				Assert.True(StartTests.Shows("x2"));
				player.Click(300, 490);
				player.Frames(40);
				Assert.True(StartTests.Shows("The Hollow King"));
				Assert.True(StartTests.Shows("(2/6)"));
				player.Click(580, 210);
				player.Frames(30);
				player.Click(300, 650);
				player.Frames(40);
				Assert.IsType<BossMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Wyrm of the Marsh"));
				Assert.True(StartTests.Shows("1/2"));
				player.Click(590, 530);
				player.Frames(20);
				Assert.True(StartTests.Shows("The Hollow King"));
				Assert.True(StartTests.Shows("2/2"));
				player.Click(600, 100);
				player.Frames(30);
				player.Click(580, 200);
				player.Frames(30);

				// The boss slot is picked at random, so the test looks it up and clicks its screen
				// point rather than a fixed spot. Slots 101 to 110 are the map's boss slots.
				int slot = KBN.GameMain.instance().getCampaignMapController().GetSlotIdFromBossId(101000001);
				Assert.InRange(slot, 101, 110);
				Vector2 at = UnityPlayer.CampaignSlots.ScreenOf(slot);
				player.Click(at.x, at.y);
				player.Frames(40);
				Assert.True(StartTests.Shows("300K"));
				Assert.True(player.Click("Attack"));
				player.Frames(30);
				// Each click at 555,410 adds 12 pikemen. Three clicks send 36, at 40 might each
				// 1440, short of the Wyrm's 4000.
				for (int i = 0; i < 3; i++)
					player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(30);
				// This waits in real time, not in frames: the result waits on the game's
				// one-second clock, and 2100 ms lets two ticks pass with room to spare.
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				Assert.True(StartTests.Shows("Defeat"));
				player.Click("OK");
				player.Frames(60);

				player.Click(at.x, at.y);
				player.Frames(40);
				// Taking 36% off 300K leaves 300K * 0.64 = 192K, so the first battle's damage was
				// recorded.
				Assert.True(StartTests.Shows("192K"));
				Assert.True(player.Click("Attack"));
				player.Frames(30);
				// A march of any size is enough here, since the refusal comes from the spent
				// attack, not from the troops.
				player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("You have no attacks left at this boss."));
			}
			finally
			{
				server.Stop();
			}
		}

		// All 120 pikemen (4800 against the Wyrm's 4000) beat the hidden boss: its rewards (8,000
		// gold, a stamina potion), and it leaves the campaign map.
		[Fact]
		public void HiddenBossBeatenLeavesTheMap()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				int slot = KBN.GameMain.instance().getCampaignMapController().GetSlotIdFromBossId(101000001);
				Vector2 at = UnityPlayer.CampaignSlots.ScreenOf(slot);
				player.Click(at.x, at.y);
				player.Frames(40);
				Assert.True(player.Click("Attack"));
				player.Frames(30);
				// Potions are counted before the battle, so the reward shows as potions + 1
				// whatever the seed holds.
				long potions = KBN.MyItems.instance().countForItem(3001);
				// Ten clicks of 12 send all 120 pikemen: 4800 against 4000.
				for (int i = 0; i < 10; i++)
					player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(30);
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Victory"));
				Assert.Equal("8,000", StartTests.Below(EngineHost.FindControl("Rewards")).text);
				Assert.Equal(potions + 1, KBN.MyItems.instance().countForItem(3001));
				player.Click("OK");
				player.Frames(60);
				player.Click(at.x, at.y);
				player.Frames(40);
				// The same slot no longer shows the Wyrm once it is beaten.
				Assert.False(StartTests.Shows("Wyrm of the Marsh"));
			}
			finally
			{
				server.Stop();
			}
		}

		// A chapter's map: its stars widget (320,271) opens the stars' rules (PveRuleMenu); the
		// chrome's buff icon (30,162) opens the buffs (BuffMenu), the campaign's luck among them.
		[Fact]
		public void ChapterStarsOpenTheRulesAndTheChromeTheBuffs()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				player.Click(80, 330);
				player.Frames(400);
				player.Click(320, 271);
				player.Frames(40);
				Assert.True(StartTests.Shows("How stars are won"));
				Assert.True(StartTests.Shows("1 star: win the battle."));
				player.Click(580, 200);
				player.Frames(30);
				Assert.False(StartTests.Shows("How stars are won"));
				player.Click(30, 162);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Buffs"));
				Assert.True(StartTests.Shows("Better luck in the campaign."));
			}
			finally
			{
				server.Stop();
			}
		}

		// The campaign map's buff widget (459,271) opens the campaign luck buff's info
		// (SimpleBuffInfo): its description; the buff does not run (the seed's bT3501 is 0), so no
		// time left.
		[Fact]
		public void CampaignBuffWidgetShowsTheLuckBuff()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				player.Click(459, 271);
				player.Frames(30);
				output.WriteLine(player.Screen());
				SimpleBuffInfo info = KBN.MenuMgr.instance.getMenu("SimpleBuffInfo") as SimpleBuffInfo;
				Assert.NotNull(info);
				Assert.Equal("Better luck in the campaign.", info.desc.txt);
				Assert.True(StartTests.Shows("Better luck in the campaign."));
				Assert.False(info.leftTime.isVisible());
			}
			finally
			{
				server.Stop();
			}
		}

		// A level's boss menu: its info button (570,320) opens the level's records (ReportMenu): the
		// best score from pve data with its battle's efficiency, vitality and time, the last battle's
		// score (none yet this session).
		[Fact]
		public void BossInfoShowsTheLevelsRecords()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				player.Click(80, 330);
				player.Frames(400);
				player.Click(100, 330);
				player.Frames(60);
				player.Click(570, 320);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Records"));
				Assert.True(StartTests.Shows("Best score: 1200"));
				Assert.True(StartTests.Shows("Last battle"));
				Assert.Equal("92 58 9", BestRecord());
			}
			finally
			{
				server.Stop();
			}
		}

		// The records' best row: the numbers of ReportMenu's efficienceNum, vitalityNum and timeNum
		// (beside the row's icons), each drawn.
		private static string BestRecord()
		{
			ReportMenu menu = Assert.IsType<ReportMenu>(KBN.MenuMgr.instance.GetCurMenu().GetPopMenu());
			string[] names = new string[] { "efficienceNum", "vitalityNum", "timeNum" };
			string row = "";
			for (int i = 0; i < names.Length; i++)
			{
				// The fields are private, so reflection reads them. GetField returns null for a
				// renamed field, and GetValue then throws.
				KBN.Label num = (KBN.Label)typeof(ReportMenu).GetField(names[i], System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
				// A field's text counts only if this frame drew it.
				Assert.True(StartTests.Shows(num.txt), "not drawn: " + names[i]);
				// The numbers are joined with single spaces, as in "92 58 9".
				row += (i > 0 ? " " : "") + num.txt;
			}
			return row;
		}

		// The nearest control with text to the right of c on its row.
		internal static DrawnControl Beside(DrawnControl c)
		{
			Assert.NotNull(c);
			DrawnControl next = null;
			foreach (DrawnControl d in EngineHost.DrawList)
			{
				// "Same row" means exactly the same y. Of the controls right of c, the one with
				// the least x wins, and blank or whitespace text is skipped.
				if (d.visible && d.text.Trim() != "" && d.rect.y == c.rect.y && d.rect.x > c.rect.x && (next == null || d.rect.x < next.rect.x))
					next = d;
			}
			// The failure message names the anchor, so a missing neighbour points at the row it
			// was looked for on.
			Assert.True(next != null, "nothing beside: " + c.text);
			Assert.True(next.rect.width > 0 && next.rect.height > 0);
			return next;
		}

		// The Hollow King wants 6 stars: three-star wins of the chapter's two open levels (108
		// pikemen, 4320 against 2000; then pikemen, swordsmen and archers against 4000) bring the
		// player's 2 stars to 6, and back on the campaign map the Hollow King stands at a boss slot.
		[Fact]
		public void HiddenBossComesOutAtItsStars()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				// This reads 0 while the Hollow King is hidden: with 2 stars it has no slot on the
				// map.
				Assert.Equal(0, KBN.GameMain.instance().getCampaignMapController().GetSlotIdFromBossId(102000001));
				player.Click(80, 330);
				player.Frames(400);
				player.Click(100, 330);
				player.Frames(60);
				player.Click("Attack");
				player.Frames(30);
				// Nine clicks of 12 send 108 pikemen: 4320 against 2000.
				for (int i = 0; i < 9; i++)
					player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(30);
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				Assert.True(StartTests.Shows("Victory"));
				player.Click("OK");
				player.Frames(60);

				player.Click(247, 330);
				player.Frames(60);
				player.Click("Attack");
				player.Frames(30);
				// 25 of the 108 fell; the rest came home (the seed update after the march)
				Assert.True(StartTests.Shows("Pikeman  0 / 95"));
				// Ten rounds over the three troop rows add pikemen, swordsmen and archers until
				// the march passes 4000.
				for (int i = 0; i < 10; i++)
				{
					player.Click(555, 410);
					player.Click(555, 460);
					player.Click(555, 510);
				}
				player.Click(320, 875);
				player.Frames(30);
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				// the game's one-second clock may lag the server's by a second or two here
				for (int i = 0; i < 40 && !StartTests.Shows("Victory"); i++)
				{
					System.Threading.Thread.Sleep(100);
					player.Frames(10);
				}
				Assert.True(StartTests.Shows("Victory"));
				Assert.Equal(6, KBN.PveController.instance().GetPveTotalInfo().totalStar);
				player.Click("OK");
				player.Frames(90);
				for (int i = 0; i < 4; i++)
				{
					player.Click(320, 700);
					player.Frames(90);
				}

				player.Click(55, 35);
				player.Frames(300);
				Assert.Equal(KBN.SceneLev.PveCampaign, KBN.GameMain.singleton.curSceneLev());
				// The Hollow King now has a boss slot, in the same 101 to 110 range as the Wyrm's.
				int slot = KBN.GameMain.instance().getCampaignMapController().GetSlotIdFromBossId(102000001);
				Assert.InRange(slot, 101, 110);
				Vector2 at = UnityPlayer.CampaignSlots.ScreenOf(slot);
				player.Click(at.x, at.y);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("The Hollow King"));
				Assert.True(StartTests.Shows("Attack"));
			}
			finally
			{
				server.Stop();
			}
		}

		// A chapter map's rank widget opens the chapter's board: the lords' and the player's scores
		// in the chapter (Maud first with 6500, the player 13th with 1200).
		[Fact]
		public void ChapterLeaderboardRanksTheChaptersScores()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("More"));
				player.Frames(20);
				Assert.True(player.Click("Campaign"));
				player.Frames(200);
				player.Click(80, 330);
				player.Frames(400);
				Assert.Equal(KBN.SceneLev.PveChapter, KBN.GameMain.singleton.curSceneLev());
				player.Click(181, 271);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(AllianceTests.WaitFor(player, "Rank 13"));
				Assert.Equal("6500", Beside(EngineHost.FindControl("Maud")).text);
				Assert.True(StartTests.Shows("The lords ranked by their score or stars in this chapter."));
			}
			finally
			{
				server.Stop();
			}
		}

		// The campaign map's mail icon (250,271) opens the player's reports (data/mail.json); back
		// returns to the campaign map.
		[Fact]
		public void CampaignMapsMailIconOpensTheReports()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("More"));
				player.Frames(20);
				Assert.True(player.Click("Campaign"));
				player.Frames(200);
				player.Click(250, 271);
				Assert.True(AllianceTests.WaitFor(player, "Scouting at (125,243)"));
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Attack on (122,247)"));
				// its back button goes back to the campaign's chrome, not the main chrome
				player.Click(50, 50);
				player.Frames(60);
				Assert.Equal("PveMainChromMenu", KBN.MenuMgr.getInstance().GetCurMenuName());
				// No engine error was logged on the way into the reports and back.
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
