using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The hero house: the seed's heroes in their places, their details and skills, and the actions
	// (gift, elevate, skill level, assign) that the server stand-in applies to the seed.
	[Collection("Engine")]
	public class HeroTests
	{
		private readonly ITestOutputHelper output;

		public HeroTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private void NoErrors()
		{
			foreach (string e in EngineHost.Errors)
				output.WriteLine(e);
			Assert.Empty(EngineHost.Errors);
		}

		// The start, then a tap on the hero house of the city (slot 99: the city's tap handler
		// reports the slot to GameMain.onHitSlot, which opens the hero house).
		private UnityPlayer.Player OpenHeroHouse(GameServer.Server server)
		{
			// a fresh program: no heroes known from an earlier run in this process
			KBN.HeroManager.Free();
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			if (!KBN.HeroManager.Instance.Ready())
			{
				output.WriteLine(player.Screen());
				output.WriteLine(string.Join(",", server.Requests));
				NoErrors();
			}
			Assert.True(KBN.HeroManager.Instance.Ready());
			player.Click(585, 790);
			player.Frames(30);
			output.WriteLine(player.Screen());
			Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		private static DrawnControl Control(string text)
		{
			DrawnControl c = EngineHost.FindControl(text);
			Assert.NotNull(c);
			return c;
		}

		// Clicks the button reading text in the row of the label rowText (the nearest below or
		// beside it), e.g. the Use button of one gift.
		private static void ClickInRow(UnityPlayer.Player player, string text, string rowText)
		{
			DrawnControl row = Control(rowText);
			DrawnControl best = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (!c.visible || !c.interactive || c.text != text || c.rect.y < row.rect.y - 10)
					continue;
				if (best == null || c.rect.y < best.rect.y)
					best = c;
			}
			Assert.NotNull(best);
			player.Click(best.center.x, best.center.y);
			player.Frames(2);
		}

		// Clicks an icon button (no text) whose rect holds the point.
		private static void ClickAt(UnityPlayer.Player player, float x, float y)
		{
			player.Click(x, y);
			player.Frames(2);
		}

		private static void Wait(UnityPlayer.Player player, GameServer.Server server, string request)
		{
			for (int i = 0; i < 100 && !server.Requests.Contains(request); i++)
				player.Frames(5);
			player.Frames(30);
		}

		[Fact]
		public void HeroHouseShowsTheSeedsHeroesInTheirPlaces()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				Assert.Contains("heroHouse", server.Requests);
				Assert.True(StartTests.Shows("Hero House"));
				// place 0: Aldwyn (level 3, attack/life/troops of HeroLevel level 3, his skills)
				Assert.True(StartTests.Shows("Aldwyn"));
				Assert.True(StartTests.Shows("3"));
				Assert.True(StartTests.Shows("42"));
				Assert.True(StartTests.Shows("66"));
				Assert.True(StartTests.Shows("140"));
				Assert.True(StartTests.Shows("Harvest"));
				Assert.True(StartTests.Shows("Woodcraft"));
				Assert.True(StartTests.Shows("Old Friends"));
				// place 1 open and empty (player level 5), place 2 opens at level 10
				Assert.True(StartTests.Shows("Empty post: assign a hero"));
				Assert.True(StartTests.Shows("Opens at player level 10"));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void DetailsShowTheHerosSkillsFatesAndLegend()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				// the portrait of the hero in place 0 opens its details
				DrawnControl name = Control("Aldwyn");
				ClickAt(player, 105, name.rect.y + 75);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Hero Details"));
				Assert.True(StartTests.Shows("Might: 4960"));
				Assert.True(StartTests.Shows("350/600") || StartTests.Shows("50/300"));
				// skills: level, effect at that level, what switches them on
				Assert.True(StartTests.Shows("Harvest Lv 1"));
				Assert.True(StartTests.Shows("Active"));
				Assert.True(StartTests.Shows("Food production +5%"));
				Assert.True(StartTests.Shows("Active at elevation 1"));
				Assert.True(player.Click("Fates"));
				player.Frames(5);
				Assert.True(StartTests.Shows("Old Friends Lv 1"));
				Assert.True(StartTests.Shows("Stone production +5%"));
				Assert.True(player.Click("Legend"));
				player.Frames(5);
				Assert.True(StartTests.Shows("A knight of the old guard who knows every field of the valley."));
				// an idle hero leaves its place: back in the house, the place is empty
				Assert.True(player.Click("Unassign"));
				Wait(player, server, "heroUnassign");
				output.WriteLine(player.Screen());
				Assert.Equal(0, KBN.HeroManager.Instance.GetHero(1).CityId);
				Assert.True(StartTests.Shows("Hero House"));
				Assert.False(StartTests.Shows("Aldwyn"));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// Opens the details of the hero in place 0 (its portrait).
		private void OpenDetails(UnityPlayer.Player player)
		{
			DrawnControl name = Control("Aldwyn");
			ClickAt(player, 105, name.rect.y + 75);
			player.Frames(30);
		}

		[Fact]
		public void SkillLevelUpSpendsTheBooksAndRaisesTheSkill()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				OpenDetails(player);
				// the level-up button of the first skill row (Harvest)
				DrawnControl caption = Control("Harvest Lv 1");
				ClickAt(player, 550, caption.rect.y + 15);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Skill Level Up"));
				Assert.True(StartTests.Shows("Harvest Lv1"));
				Assert.True(StartTests.Shows("Level 2  Food production +7%"));
				Assert.True(StartTests.Shows("Skill Book"));
				Assert.True(StartTests.Shows("Own: 4/1"));
				Assert.True(StartTests.Shows("The hero must reach level 3."));
				Assert.True(player.Click("Level Up"));
				Wait(player, server, "heroSkillLevelUp");
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Harvest Lv 2"));
				Assert.True(StartTests.Shows("Food production +7%"));
				Assert.Equal(3, KBN.MyItems.instance().countForItem(36001));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void GiftsRaiseTheLevelToTheElevationsMaxThenElevate()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				// the gift button under the portrait of the hero in place 0
				DrawnControl name = Control("Aldwyn");
				ClickAt(player, 105, name.rect.y + 210);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Gifts"));
				Assert.True(StartTests.Shows("Small Gift"));
				Assert.True(StartTests.Shows("Owned:10"));
				Assert.True(StartTests.Shows("Grand Gift"));
				Assert.True(StartTests.Shows("Owned:3"));
				Assert.True(StartTests.Shows("Lv 3"));
				Assert.True(StartTests.Shows("50/300"));
				ClickInRow(player, "Use", "Grand Gift");
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Use Items"));
				Assert.True(StartTests.Shows("1"));
				// at most what brings the hero to level 10 (4150 renown: 3 grand gifts)
				Assert.True(player.Click("Max"));
				Assert.True(StartTests.Shows("3"));
				ClickAt(player, 320, 647);
				Wait(player, server, "heroBoost");
				player.Frames(90);
				output.WriteLine(player.Screen());
				// the highest level of elevation 0: the notice, then the house offers to elevate
				Assert.True(StartTests.Shows("Highest Level"));
				Assert.True(StartTests.Shows("Aldwyn has reached the highest level of this elevation. Elevate the hero to go on."));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.True(StartTests.Shows("10"));
				Assert.Equal(0, KBN.MyItems.instance().countForItem(30003));
				ClickAt(player, 105, name.rect.y + 210);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Elevate Hero"));
				Assert.True(StartTests.Shows("Highest hero level: 20"));
				Assert.True(StartTests.Shows("Highest skill level: 5"));
				Assert.True(StartTests.Shows("Guard"));
				Assert.True(StartTests.Shows("Elevation Stone"));
				Assert.True(StartTests.Shows("Own: 3/2"));
				Assert.True(player.Click("Elevate"));
				Wait(player, server, "heroElevate");
				output.WriteLine(player.Screen());
				Assert.Equal(1, KBN.HeroManager.Instance.GetHero(1).Elevate);
				Assert.Equal(1, KBN.MyItems.instance().countForItem(35001));
				// elevation 1 switches Guard on and lets renown raise the level again
				Assert.True(KBN.HeroManager.Instance.GetHero(1).CanLevelup);
				Assert.True(KBN.HeroManager.Instance.GetHero(1).Skill[2].Actived);
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AssignPutsAWaitingHeroInTheEmptyPlace()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				Assert.False(StartTests.Shows("Brenna"));
				Assert.True(player.Click("Assign"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Assign a Hero"));
				Assert.True(StartTests.Shows("Brenna"));
				Assert.True(StartTests.Shows("Waiting for a post"));
				ClickInRow(player, "Assign", "Brenna");
				Wait(player, server, "heroAssign");
				output.WriteLine(player.Screen());
				Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Brenna"));
				Assert.Equal(10001, KBN.HeroManager.Instance.GetHero(2).CityId);
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void CollectionShowsEveryHeroAndTheLockedOnesUnlock()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				// the collection button beside the title
				ClickAt(player, 575, 180);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<KBN.HeroCollect>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Hero Collection"));
				Assert.True(StartTests.Shows("Aldwyn"));
				Assert.True(StartTests.Shows("Serves in Stonehaven"));
				Assert.True(StartTests.Shows("Brenna"));
				Assert.True(StartTests.Shows("Waiting for a post"));
				Assert.True(StartTests.Shows("Corvin"));
				Assert.True(StartTests.Shows("Locked"));
				ClickInRow(player, "Details", "Corvin");
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Hero Details"));
				Assert.True(StartTests.Shows("Meet Corvin in a hero chest."));
				Assert.True(StartTests.Shows("Bulwark Lv 1"));
				Assert.False(StartTests.Shows("Active"));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void KnightExperienceMenuListsTheItemsAndUseRaisesTheKnight()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// what the Experience button of a knight's screen opens (GearKnightInfoMenu, GeneralItem)
				Boo.Lang.Hash param = new Boo.Lang.Hash();
				param["kid"] = 102;
				KBN.MenuMgr.instance.PushMenu("GenExpBoostMenu", param, "trans_zoomComp");
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Experience"));
				Assert.True(StartTests.Shows("Knight's Lesson"));
				Assert.True(StartTests.Shows("Own: 2"));
				Assert.True(StartTests.Shows("Knight's Mastery"));
				ClickInRow(player, "Use", "Knight's Lesson");
				Wait(player, server, "experienceKnight");
				output.WriteLine(player.Screen());
				Assert.Equal(160, KBN._Global.INT32(KBN.GameMain.singleton.getSeed()["knights"]["city10001"]["knt102"]["experience"]));
				Assert.Equal(1, KBN.MyItems.instance().countForItem(361));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
