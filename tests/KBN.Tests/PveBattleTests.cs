using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The campaign battle: a level's Attack opens MarchMenu for the campaign march (no target to
	// type); the march (pveMarch.php) arrives and pveInfo.php brings the battle, shown in PveResultMenu.
	[Collection("Engine")]
	public class PveBattleTests
	{
		private readonly ITestOutputHelper output;

		public PveBattleTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// From the main screen to level one's Attack: More, Campaign, the first chapter at
		/// (80,330), then the first level at (100,330). The frame counts let each menu finish
		/// opening before the next click lands on it.
		/// </summary>
		private static UnityPlayer.Player AttackLevelOne(GameServer.Server server)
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
			Assert.True(player.Click("Attack"));
			player.Frames(30);
			return player;
		}

		// The bandit chief fields 200 supply troops and 100 militiamen (attack 2000): 36 pikemen
		// (attack 40 each, 1440) lose and fall, and the level's defeat story follows; ten steps of the 84 left (80: 3200, ratio 1.6) win two
		// stars, score 1600 and the level's rewards.
		[Fact]
		public void CampaignMarchWinsWithPikemenAndLosesWithFew()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = AttackLevelOne(server);
				Assert.True(StartTests.Shows("March (0)"));
				Assert.False(StartTests.Shows("Target"));
				// Each click at (555,410) adds pikemen to the march. Three clicks make the march
				// that loses.
				for (int i = 0; i < 3; i++)
					player.Click(555, 410);
				// (320,875) sends the march.
				player.Click(320, 875);
				player.Frames(30);
				// the march takes two seconds of real time
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				// The result comes from pveMarch's answer, so the request must have reached the
				// server before the Defeat screen is checked.
				StartTests.WaitForRequest(player, server, "pveMarch");
				Assert.True(StartTests.Shows("Defeat"));
				Assert.True(StartTests.Shows("You lost. No rewards."));
				// the level's defeat story (PveStory 201) once the result closes
				player.Click("OK");
				player.Frames(120);
				Assert.IsType<StoryMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("We were driven back, my lord. We must gather more troops before we try again."));
				player.Click(320, 700);
				player.Frames(60);

				// The same level's button again, once the defeat story has closed.
				player.Click(100, 330);
				player.Frames(60);
				player.Click("Attack");
				player.Frames(30);
				for (int i = 0; i < 10; i++)
					player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(30);
				// the march takes two seconds of real time
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				player.Frames(200);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Victory"));
				Assert.True(StartTests.Shows("Score: 1600"));
				Assert.True(StartTests.Shows("Speed Up 1m"));
			}
			finally
			{
				server.Stop();
			}
		}

		// Stories (PveStory): the bandit chief's dialog button tells the level's story, two lines by
		// two speakers; a first win over the orc warlord (level 2: 400 supply troops and 200
		// militiamen, 4000) with all 120 pikemen (4800) tells the level's story of a win.
		[Fact]
		public void BossDialogAndAFirstWinTellTheirStories()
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
				// (500,320) is the bandit chief's dialog button. It opens StoryMenu rather than
				// the march.
				player.Click(500, 320);
				player.Frames(120);
				Assert.IsType<StoryMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Sir Aldric"));
				Assert.True(StartTests.Shows("My lord, the bandits hold the pass. Their chief will not yield without a fight."));
				player.Click(320, 700);
				player.Frames(120);
				Assert.True(StartTests.Shows("Bandit Chief"));
				Assert.True(StartTests.Shows("Turn back, little lord. These hills are mine!"));
				player.Click(320, 700);
				player.Frames(60);
				Assert.IsType<BossMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// (600,100) closes BossMenu so the level list takes the next click.
				player.Click(600, 100);
				player.Frames(30);

				// Level two's button sits to the right of level one's on the same row.
				player.Click(247, 330);
				player.Frames(60);
				Assert.True(StartTests.Shows("Orc Warlord"));
				Assert.True(player.Click("Attack"));
				player.Frames(30);
				// Ten clicks send all 120 pikemen: 120 × 40 = 4800 attack, against the warlord's
				// 4000.
				for (int i = 0; i < 10; i++)
					player.Click(555, 410);
				player.Click(320, 875);
				player.Frames(30);
				System.Threading.Thread.Sleep(2100);
				player.Frames(300);
				Assert.True(StartTests.Shows("Victory"));
				player.Click("OK");
				player.Frames(120);
				output.WriteLine(player.Screen());
				Assert.IsType<StoryMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Enough! The pass is yours... for now."));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
