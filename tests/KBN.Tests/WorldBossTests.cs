using KBN;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The world boss event: the event board's (city slot 33) World Boss row opens the event's
	// detail (worldBossEventDetail.php) and its ranking of the lords' damage; the bosses on the world
	// map (getWorldBossList.php): a boss tile selects the boss, the chrome's World Boss button opens
	// WorldBossInfoMenu, whose Attack marches against it.
	[Collection("Engine")]
	public class WorldBossTests
	{
		private readonly ITestOutputHelper output;

		public WorldBossTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The text of the control drawn last at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			string text = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// The last match wins because a control drawn later lies over an earlier one at
				// the same corner. Rects are floats, so a half pixel either way counts as the
				// corner. Invisible and empty controls are skipped so a background there does not
				// hide the label.
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
					text = c.text;
			}
			// Null when nothing matches, so a failed Assert.Equal shows null rather than throwing
			// here.
			return text;
		}

		[Fact]
		public void TheEventBoardsWorldBossRowOpensTheEventAndItsRanking()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// Slot 33, the event board; the click at 320, 420 is its World Boss row.
				player.Click(373, 610);
				player.Frames(30);
				player.Click(320, 420);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<WorldBossEventMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// The description and reward steps come from this response, so the text checks
				// wait for it.
				StartTests.WaitForRequest(player, server, "worldBossEventDetail");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("WorldBoss.Desc_Text1")));
				// the damage steps of the event's score rewards
				Assert.Equal("50K", TextAt(130, 735));
				// The 200K step's label ends inside the screen rather than running off its right
				// edge.
				Assert.True(EngineHost.FindControl("200K").rect.xMax <= Screen.width);
				Assert.True(player.Click(KBN.Datas.getArString("WorldBoss.Title_Text2")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// the lords ranked by damage; the player has none yet
				Assert.Equal("1", TextAt(63, 350));
				Assert.Equal("184,000", TextAt(348, 350));
				Assert.Equal("96,500", TextAt(348, 420));
				// A player without damage shows "-" for rank and 0 for score on the bottom row.
				Assert.Equal("-", TextAt(40, 785));
				Assert.Equal("0", TextAt(340, 785));
			}
			finally
			{
				server.Stop();
			}
		}

		// Marches run on the server's clock: from here frames run in real time and the game's clock
		// takes the server's from a seed update.
		private static void InStep(UnityPlayer.Player player)
		{
			// Real time is switched on before the forced seed update, so the clock taken from the
			// server is not outrun by fast frames.
			player.RealTime = true;
			UpdateSeed.instance().update_seed_ajax_Force();
			player.Frames(10);
		}

		// The boss tile that reads text on the world map selects the boss; the chrome's World Boss
		// button opens its WorldBossInfoMenu.
		private static void OpenBoss(UnityPlayer.Player player, string tile)
		{
			Assert.True(player.Click(tile));
			player.Frames(5);
			Assert.True(player.Click(KBN.Datas.getArString("WorldBoss.Title")));
			player.Frames(20);
		}

		// Clicks the "+" of a troop's line in the march menu n times.
		private static void More(UnityPlayer.Player player, string line, int n)
		{
			DrawnControl c = EngineHost.FindControl(line);
			Assert.NotNull(c);
			for (int i = 0; i < n; i++)
			{
				// The "+" sits at x 555, 20 pixels below the top of the line's label.
				player.Click(555, c.rect.y + 20);
				player.Frames(2);
			}
		}

		[Fact]
		public void ABossOnTheWorldMapOpensItsInfoFromTheChromesWorldBossButton()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.World")));
				player.Frames(30);
				StartTests.WaitForRequest(player, server, "getWorldBossList");
				// no boss chosen yet: no World Boss button
				Assert.False(StartTests.Shows(KBN.Datas.getArString("WorldBoss.Title")));
				OpenBoss(player, "Gorrath the Frost Troll 100%");
				output.WriteLine(player.Screen());
				Assert.IsType<WorldBossInfoMenu2>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Equal("Gorrath the Frost Troll", TextAt(50, 200));
				Assert.Equal("100%", TextAt(330, 250));
				Assert.Equal("(122,243)", TextAt(450, 200));
				Assert.Equal(KBN.Datas.getArString("WorldBoss.Boss_Normal1"), TextAt(50, 460));
				// the city (120,245) lies below the boss's row
				Assert.Equal(KBN.Datas.getArString("WorldBoss.AttackBoss_Text8"), TextAt(270, 330));
			}
			finally
			{
				server.Stop();
			}
		}

		// Two bosses attacked with different troops lose the blood their attacks computed (each
		// round's attack of the troops left), the damage is the player's score in the ranking, and
		// with a march out against each boss a third Attack is refused with the game's message.
		[Fact]
		public void AttacksTakeTheBossesBloodScoreTheDamageAndAThirdIsRefused()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				InStep(player);
				Assert.True(player.Click(KBN.Datas.getArString("Common.World")));
				player.Frames(30);
				OpenBoss(player, "Gorrath the Frost Troll 100%");
				Assert.True(player.Click("Attack"));
				player.Frames(20);
				// Ten clicks take all 120 pikemen, as the March button's "(120)" checks.
				More(player, "Pikeman  0 / 120", 10);
				Assert.True(player.Click(KBN.Datas.getArString("Common.March") + " (120)"));
				player.Frames(20);
				OpenBoss(player, "Vexara the Ash Drake 100%");
				Assert.True(player.Click("Attack"));
				player.Frames(20);
				More(player, "Swordsman  0 / 60", 10);
				Assert.True(player.Click(KBN.Datas.getArString("Common.March") + " (60)"));
				player.Frames(20);
				// a march out against each of the two bosses: no third
				OpenBoss(player, "Gorrath the Frost Troll 100%");
				Assert.True(player.Click("Attack"));
				player.Frames(10);
				output.WriteLine(player.Screen());
				// The refusal shows while both marches are still out; once they are home the slots
				// would be free.
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Error.err_1553")));
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(5);
				// Closing the boss menu leaves the world map behind it for the waits and clicks
				// that follow.
				KBN.MenuMgr.instance.PopMenu("WorldBossInfoMenu");
				// both arrive within 10 seconds; the map asks for the bosses again
				player.Frames(330);
				// Going to the city and back to the world makes the map ask for the bosses again,
				// so the percentages are fresh.
				Assert.True(player.Click(KBN.Datas.getArString("Common.City")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.World")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				// 120 pikemen: 4,800 + 4,440 of the troll's 60,000; 60 swordsmen: 3,600 + 2,580
				// of the drake's 150,000
				Assert.True(StartTests.Shows("Gorrath the Frost Troll 84.6%"));
				Assert.True(StartTests.Shows("Vexara the Ash Drake 95.88%"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.City")));
				player.Frames(30);
				// The event board (slot 33) again, then its World Boss row.
				player.Click(373, 610);
				player.Frames(30);
				player.Click(320, 420);
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("WorldBoss.Title_Text2")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// the player's damage ranks fourth
				Assert.Equal("4", TextAt(40, 785));
				// The score is the sum of all four rounds: 4,800 + 4,440 + 3,600 + 2,580 = 15,420.
				Assert.Equal("15,420", TextAt(340, 785));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
