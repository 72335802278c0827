using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The hero exploration (Explore of the hero house: the HeroExplore scene, heroExplore.php).
	[Collection("Engine")]
	public class ExploreTests
	{
		private readonly ITestOutputHelper output;

		public ExploreTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private void NoErrors()
		{
			foreach (string e in EngineHost.Errors)
				output.WriteLine(e);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void ExploreRunsTheOrbGameThenAStepFindsAReward()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// Both tests free the hero manager before each start, so the hero's strength and
				// explorations come only from this run.
				KBN.HeroManager.Free();
				// With the key gone, Merlin's first-time talk shows. The Explore helper sets it to
				// 1 to skip the talk.
				PlayerPrefs.DeleteKey("HERO_EXPLORE_OPENED");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// the hero house of the city
				player.Click(585, 790);
				player.Frames(30);
				Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Explorations: 3/3"));
				Assert.True(player.Click("Explore"));
				player.Frames(30);
				// the scene of the orb; the first time Merlin talks (three taps), then tells how it works
				Assert.IsType<HeroExplore>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Equal(SceneLev.HeroExplore, KBN.GameMain.singleton.curSceneLev());
				Assert.True(StartTests.Shows("Welcome, traveller. I am Merlin, keeper of the orb."));
				for (int i = 0; i < 3; i++)
				{
					player.Click(320, 600);
					player.Frames(20);
				}
				Assert.True(StartTests.Shows("Tap to start. Rub the orb until the time runs out; every step of the exploration spends one strength and finds a reward."));
				player.Click(320, 600);
				player.Frames(5);
				Assert.True(StartTests.Shows("Press and rub the orb!"));
				player.Click(320, 600);
				player.Frames(400);
				output.WriteLine(player.Screen());
				// the exploration runs: strength 3 (no fire lit), the rewards, one exploration used
				StartTests.WaitForRequest(player, server, "heroExplore");
				Assert.True(StartTests.Shows("x 3"));
				Assert.True(StartTests.Shows("Aldwyn"));
				HeroExplore menu = (HeroExplore)KBN.MenuMgr.instance.GetCurMenu();
				Assert.Equal(1, menu.HeroInfo.Explored);
				// The count is taken before the step, so the check below expects exactly one more,
				// whatever the seed held.
				long gifts = MyItems.singleton.countForItem(30001);
				Assert.True(player.Click("Explore"));
				player.Frames(400);
				output.WriteLine(player.Screen());
				// a step: one strength spent, the first reward (Small Gift) found and owned
				Assert.True(StartTests.Shows("x 2"));
				Assert.Equal(1, KBN.HeroManager.Instance.GetHeroExploreItem(0).Count);
				Assert.Equal(gifts + 1, MyItems.singleton.countForItem(30001));
				// Finish -> End: back to the city
				Assert.True(player.Click("Finish"));
				player.Frames(30);
				Assert.True(player.Click("End"));
				player.Frames(60);
				Assert.Equal(SceneLev.City, KBN.GameMain.singleton.curSceneLev());
				// the house counts the exploration used
				player.Click(585, 790);
				player.Frames(30);
				// One exploration of three is used, so the house reads 2 of 3, formatted with the
				// game's own string.
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("HeroHouse.ExploreTime"), 2, 3)));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// Straight to exploring (Merlin has talked before): the orb game runs out, the exploration starts.
		private UnityPlayer.Player Explore(GameServer.Server server)
		{
			KBN.HeroManager.Free();
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			// This is set before the house's Explore is clicked, so one tap on the orb starts the
			// game with no talk.
			PlayerPrefs.SetInt("HERO_EXPLORE_OPENED", 1);
			player.Click(585, 790);
			player.Frames(30);
			Assert.True(player.Click("Explore"));
			player.Frames(30);
			player.Click(320, 600);
			player.Frames(400);
			Assert.True(StartTests.Shows("x 3"));
			return player;
		}

		[Fact]
		public void WithoutStrengthTheDraughtRefillsItAndTheStepIsTaken()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Explore(server);
				// Three steps spend the full strength, 3 down to 0.
				for (int i = 0; i < 3; i++)
				{
					Assert.True(player.Click("Explore"));
					player.Frames(400);
				}
				Assert.True(StartTests.Shows("x 0"));
				// no strength: the refill offer (one Explorer's Draught owned)
				Assert.True(player.Click("Explore"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<HeroExploreBuy>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Out of Strength"));
				Assert.True(StartTests.Shows("Owned: 1"));
				Assert.True(player.Click("Use"));
				player.Frames(400);
				output.WriteLine(player.Screen());
				// refilled to 3, one spent on the step; the draught is used up
				Assert.True(StartTests.Shows("x 2"));
				Assert.Equal(0, MyItems.singleton.countForItem(37001));
				// steps 0..3 found Small Gift, Fine Gift, Small Gift, Skill Book
				Assert.Equal(2, KBN.HeroManager.Instance.GetHeroExploreItem(0).Count);
				Assert.Equal(1, KBN.HeroManager.Instance.GetHeroExploreItem(3).Count);
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
