using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The tutorial (first time experience) of a new player.
	[Collection("Engine")]
	public class FteTests
	{
		private readonly ITestOutputHelper output;

		public FteTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// Clicks a point and runs frames until the tutorial is at the step (the server's clock and
		// the game's keep step: the stand-in builds in the tutorial's 5 s).
		private void ClickTo(UnityPlayer.Player player, float x, float y, int step)
		{
			// This waits up to 40 x 10 frames for the step, then 10 more so the step's screen is
			// drawn before it is printed. The step is checked last, so a timeout fails with the
			// screen on the output.
			player.Click(x, y);
			for (int i = 0; i < 40 && FTEMgr.getInstance().curStep != step; i++)
			{
				player.Frames(10);
			}
			player.Frames(10);
			output.WriteLine("---- " + step);
			output.WriteLine(player.Screen());
			Assert.Equal(step, FTEMgr.getInstance().curStep);
		}

		// The guide's words typed out, a click on the guide shows the step's control.
		private void Talk(UnityPlayer.Player player, float x, float y)
		{
			// 40 frames let the guide's words finish typing before the click.
			player.Frames(40);
			player.Click(x, y);
			player.Frames(10);
		}

		// A player who has not finished the tutorial, on a fresh device, goes through it by clicks
		// from the start: the story card and Arthur's words, the cottage built on the empty plot
		// the step points at, its quest's reward, the fields and the farm's upgrade, the second
		// quest, back to the castle, the academy's first research, its speed-up from the main
		// screen's progress list, the level-up, the items' chests, Arthur's last words and Play.
		[Fact]
		public void NewPlayerGoesThroughTheTutorialByClicks()
		{
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), GameServer.Server.DefaultDataDir());
			server.NewPlayer = true;
			server.Start();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// ahead is how many seconds the game's clock leads the real one. At 3 the test
				// sleeps 3.5 s. At -2 it runs 60 frames, counting 30 frames per second.
				long ahead = GameMain.unixtime() - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				// the game's clock catches up with the server's, then keeps step with it
				if (ahead > 0)
				{
					System.Threading.Thread.Sleep((int)ahead * 1000 + 500);
				}
				else
				{
					player.Frames((int)(-ahead * 30));
				}
				// Real time only starts once the clocks agree, so the server's timed builds finish
				// when the game expects them to.
				player.RealTime = true;
				Assert.True(FTEMgr.isFTERuning());
				Assert.Equal(FTEConstant.Step.MAP_1, FTEMgr.getInstance().curStep);
				Assert.True(StartTests.Shows("Welcome, my lord! I am Arthur. This land is yours to rule. Let us build your city together."));
				Assert.True(player.Click("Next"));
				player.Frames(30);
				Assert.True(player.Click("Next"));
				player.Frames(60);
				Assert.Equal(FTEConstant.Step.BUILD_HOUSE_CLICK_SLOT, FTEMgr.getInstance().curStep);
				Assert.True(StartTests.Shows("Tap the empty plot, then choose the cottage and build it."));
				// Morgause's words, then the plot of slot 10 (the city's own building object)
				Talk(player, 440, 538);
				ClickTo(player, 477, 252, FTEConstant.Step.BUILD_HOUSE_CLICK_NEXT);
				Assert.IsType<global::CreatBuilding>(MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Cottage"));
				ClickTo(player, 320, 175, FTEConstant.Step.BUILD_HOUSE_CLICK_BUILD);
				ClickTo(player, 240, 332, FTEConstant.Step.TASK_1_CLICK_QUESTS);
				// the cottage stands on slot 10
				Assert.Equal(5, _Global.INT32(GameMain.instance().getSeed()["buildings"]["city" + GameMain.instance().getCurCityId()]["pos10"]["a0"]));
				player.Frames(40);
				ClickTo(player, 53, 905, FTEConstant.Step.TASK_1_CLICK_NEXT);
				ClickTo(player, 320, 275, FTEConstant.Step.TASK_1_CLICK_REWARD);
				Assert.True(StartTests.Shows("Build a Cottage."));
				Talk(player, 440, 360);
				ClickTo(player, 370, 810, FTEConstant.Step.TASK_1_CLICK_HOME);
				Assert.Null(EngineHost.FindControl("OK"));
				ClickTo(player, 47, 42, FTEConstant.Step.VIEW_CHANGE);
				Talk(player, 440, 538);
				ClickTo(player, 200, 820, FTEConstant.Step.UP_BUILD_CLICK_FARM);
				Talk(player, 440, 538);
				ClickTo(player, 60, 166, FTEConstant.Step.UP_BUILD_CLICK_UPGRADE);
				Assert.True(StartTests.Shows("Farm Lv1 Prestige 1"));
				ClickTo(player, 247, 367, FTEConstant.Step.UP_BUILD_WAIT);
				// The farm's upgrade gets up to 40 x 15 = 600 frames, longer than ClickTo's 400.
				for (int i = 0; i < 40 && FTEMgr.getInstance().curStep != FTEConstant.Step.TASK_2_CLICK_QUEST; i++)
				{
					player.Frames(15);
				}
				Assert.Equal(FTEConstant.Step.TASK_2_CLICK_QUEST, FTEMgr.getInstance().curStep);
				Talk(player, 440, 538);
				ClickTo(player, 53, 905, FTEConstant.Step.TASK_2_CLICK_REWARD);
				Assert.True(StartTests.Shows("Richer Harvests"));
				ClickTo(player, 545, 288, FTEConstant.Step.TASK_2_CLICK_HOME);
				ClickTo(player, 47, 42, FTEConstant.Step.TASK_2_CLICK_SWITCH);
				Talk(player, 440, 538);
				ClickTo(player, 320, 480, FTEConstant.Step.UP_TECH_CLICK_ACADEMY);
				Talk(player, 440, 538);
				ClickTo(player, 268, 165, FTEConstant.Step.UP_TECH_CLICK_TAB);
				Assert.IsType<AcademyBuilding>(MenuMgr.instance.GetCurMenu());
				Talk(player, 440, 518);
				ClickTo(player, 470, 127, FTEConstant.Step.UP_TECH_CLICK_NEXT);
				ClickTo(player, 320, 240, FTEConstant.Step.UP_TECH_CLICK_RESEARCH);
				Assert.True(StartTests.Shows("Agriculture (Lv0)"));
				ClickTo(player, 215, 355, FTEConstant.Step.SPEED_UP_OPEN);
				// the academy closes to the main screen: the research's row and its Speed Up button
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text.StartsWith("Agriculture (Lv1) 00:") && c.rect.y == 100; }));
				Assert.Equal(new Rect(380, 100, 110, 57), EngineHost.FindControl("Speed Up").rect);
				Talk(player, 440, 538);
				ClickTo(player, 429, 125, FTEConstant.Step.SPEED_UP_CLICK_INSTANT);
				Assert.True(StartTests.Shows("Speed Up 1m"));
				// Use on Speed Up 1m finishes the research: the tutorial's level-up
				player.Click(515, 375);
				// Up to 600 frames for the research to finish and the level-up step to come.
				for (int i = 0; i < 40 && FTEMgr.getInstance().curStep != FTEConstant.Step.LEVEL_UP_CLAIM; i++)
				{
					player.Frames(15);
				}
				Assert.Equal(FTEConstant.Step.LEVEL_UP_CLAIM, FTEMgr.getInstance().curStep);
				Assert.Equal(4, MyItems.instance().GetItemCount(1));
				player.Frames(60);
				Assert.True(StartTests.Shows("You reached a new level! Claim your reward."));
				Talk(player, 440, 760);
				// Claim: the tutorial's level quest (11002), the server raises the player to level 2
				ClickTo(player, 330, 527, FTEConstant.Step.LEVEL_UP_OK);
				Assert.False(StartTests.Shows("The quest is not finished yet."));
				ClickTo(player, 330, 864, FTEConstant.Step.ITEMS_CLICK_ITEMS);
				Assert.True(StartTests.Shows("Items help you in many ways. Tap Items."));
				Talk(player, 440, 538);
				ClickTo(player, 373, 905, FTEConstant.Step.ITEMS_CLICK_TAB_1);
				Assert.IsType<InventoryMenu>(MenuMgr.instance.GetCurMenu());
				Talk(player, 440, 538);
				ClickTo(player, 473, 115, FTEConstant.Step.ITEMS_CLICK_TAB_2);
				// the chests tab
				ClickTo(player, 555, 202, FTEConstant.Step.ITEMS_CLICK_USE);
				Assert.True(StartTests.Shows("Wooden Chest"));
				Assert.True(StartTests.Shows("Use the chest to see what is inside."));
				Talk(player, 440, 538);
				ClickTo(player, 540, 310, FTEConstant.Step.END_NPC_1);
				Assert.True(StartTests.Shows("You have learned the ways of a lord."));
				Talk(player, 440, 600);
				Assert.Equal(FTEConstant.Step.END_NPC_2, FTEMgr.getInstance().curStep);
				Talk(player, 440, 600);
				Assert.Equal(FTEConstant.Step.END_NPC_3, FTEMgr.getInstance().curStep);
				player.Frames(40);
				output.WriteLine(player.Screen());
				// Play ends the tutorial (fte.php)
				Assert.True(player.Click("Play"));
				player.Frames(100);
				Assert.False(FTEMgr.isFTERuning());
				StartTests.WaitForRequest(player, server, "fte");
				// the Items menu of the last steps is closed: the main screen is on top
				Assert.Same(MenuMgr.getInstance().MainChrom, MenuMgr.getInstance().GetCurMenu());
				// the guide quests the tutorial claims on its way (a chest's use, a research) are answered
				Assert.False(StartTests.Shows("No such quest to claim."));
				// the tutorial's requests were answered on the client (FTELocalServer); the server keeps
				// what it did: the farm at level 2, the research, the player's level
				Assert.Equal(0, StartTests.RequestCount(server, "research"));
				Assert.Equal(0, StartTests.RequestCount(server, "construct"));
				Assert.Equal(2, _Global.INT32(GameMain.instance().getSeed()["buildings"]["city" + GameMain.instance().getCurCityId()]["pos100"]["a1"]));
				Assert.Equal(1, _Global.INT32(GameMain.instance().getSeed()["tech"]["tch1"]));
				Assert.Equal(2, GameMain.instance().getPlayerLevel());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				// The restart is in finally, so a failed run does not leave its game for the next
				// test in the process.
				if (KBN.GameMain.singleton != null)
				{
					global::GameMain.instance().restartGame();
				}
				server.Stop();
			}
		}
	}
}
