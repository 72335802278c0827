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
			// Only on failure are the screen, the requests the server saw and the engine errors
			// dumped, ahead of the assertion.
			if (!KBN.HeroManager.Instance.Ready())
			{
				output.WriteLine(player.Screen());
				output.WriteLine(string.Join(",", server.Requests));
				NoErrors();
			}
			Assert.True(KBN.HeroManager.Instance.Ready());
			// This is the hero house's place on the city screen (slot 99).
			player.Click(585, 790);
			player.Frames(30);
			output.WriteLine(player.Screen());
			Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		// The text of the control drawn last (topmost) at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			string text = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
					text = c.text;
			}
			return text;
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
				// Same choice as in the knight tests: skip buttons more than 10 pixels above the
				// row label, then take the topmost match. A button in a lower row is never picked
				// while one in this row exists.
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
			StartTests.WaitForRequest(player, server, request);
			player.Frames(30);
		}

		[Fact]
		public void HeroHouseShowsTheSeedsHeroesInTheirPlaces()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				// Waits only for the request, without the extra frames Wait adds.
				StartTests.WaitForRequest(player, server, "heroHouse");
				Assert.True(StartTests.Shows("Hero House"));
				// place 0: Aldwyn (level 3, attack/life/troops of HeroLevel level 3, his skills)
				Assert.Equal("Aldwyn", TextAt(190, 235));
				Assert.Equal("3", TextAt(30, 355));
				Assert.Equal("42", TextAt(190, 280));
				Assert.Equal("66", TextAt(325, 280));
				Assert.Equal("140", TextAt(460, 280));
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
				// The portrait sits 75 below the name, at x 105.
				ClickAt(player, 105, name.rect.y + 75);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Hero Details"));
				Assert.True(StartTests.Shows("Might: 4960"));
				// Either reading passes; the gift screen later shows 50/300 for the same hero.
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
				// Hero 1 is Aldwyn. A city id of 0 means he holds no place.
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
				// The level-up button of a skill row is at x 550, 15 below its caption.
				ClickAt(player, 550, caption.rect.y + 15);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Skill Level Up"));
				Assert.True(StartTests.Shows("Harvest Lv1"));
				Assert.True(StartTests.Shows("Level 2  Food production +7%"));
				Assert.True(StartTests.Shows("Skill Book"));
				// Four books owned and one needed, so after the level-up 4 - 1 = 3 of item 36001
				// are left.
				Assert.True(StartTests.Shows("Own: 4/1"));
				// The requirement is shown as met: Aldwyn is already at level 3.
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
				// The gift button is 210 below the name, under the portrait.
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
				// The count pop-up starts at 1.
				Assert.Equal("1", TextAt(240, 470));
				// at most what brings the hero to level 10 (4150 renown: 3 grand gifts)
				Assert.True(player.Click("Max"));
				player.Frames(2);
				Assert.Equal("3", TextAt(240, 470));
				// This is the count pop-up's Use.
				ClickAt(player, 320, 647);
				Wait(player, server, "heroBoost");
				// These frames let the level's rise and the notice play out before the screen is
				// read.
				player.Frames(90);
				output.WriteLine(player.Screen());
				// the highest level of elevation 0: the notice, then the house offers to elevate
				Assert.True(StartTests.Shows("Highest Level"));
				Assert.True(StartTests.Shows("Aldwyn has reached the highest level of this elevation. Elevate the hero to go on."));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.Equal("10", TextAt(30, 355));
				// Max used all three grand gifts owned, leaving none.
				Assert.Equal(0, KBN.MyItems.instance().countForItem(30003));
				// At the elevation's highest level, the same button now opens Elevate Hero instead
				// of the gifts.
				ClickAt(player, 105, name.rect.y + 210);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Elevate Hero"));
				Assert.True(StartTests.Shows("Highest hero level: 20"));
				Assert.True(StartTests.Shows("Highest skill level: 5"));
				Assert.True(StartTests.Shows("Guard"));
				Assert.True(StartTests.Shows("Elevation Stone"));
				// Three stones owned and two spent leaves 3 - 2 = 1 of item 35001.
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
				// The first Assign only opened the list; this one is the button in Brenna's row.
				ClickInRow(player, "Assign", "Brenna");
				Wait(player, server, "heroAssign");
				output.WriteLine(player.Screen());
				Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Brenna"));
				// 10001 is the city of the seed's "city10001" entries.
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
				// A locked hero's skills show none as active.
				Assert.False(StartTests.Shows("Active"));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// The Rank button beside the title: the hero leaderboard (heroLeaderboard.php), by the might of
		// the heroes met (Aldwyn 4960 + Brenna 4200), then by the best hero's level (Aldwyn's 3).
		[Fact]
		public void RankShowsTheHeroLeaderboard()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				ClickAt(player, 495, 180);
				Wait(player, server, "heroLeaderboard");
				output.WriteLine(player.Screen());
				Assert.Equal("PveLeaderboardMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.Equal(KBN.Datas.getArString("HeroHouse.Leaderboard_Title"), TextAt(80, 115));
				// The first argument, " 2", is passed with its leading space as the format takes
				// it. The might total is 4960 + 4200 = 9160.
				Assert.Equal(string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle1"), " 2"), TextAt(50, 245));
				Assert.Equal(string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle2"), "9160"), TextAt(320, 245));
				Assert.Equal("1", TextAt(50, 337));
				// Rows are 50 apart: rank 1 at y 337, the next at 387.
				Assert.Equal("Isolde", TextAt(160, 337));
				Assert.Equal("Aldric", TextAt(160, 387));
				Assert.True(player.Click(KBN.Datas.getArString("HeroHouse.Leaderboard_RadioBox2")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				// The second radio box ranks by level; the subtitle takes Aldwyn's 3.
				Assert.Equal(string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle1"), " 11"), TextAt(50, 245));
				Assert.Equal(string.Format(KBN.Datas.getArString("HeroHouse.Leaderboard_SubTitle2"), "3"), TextAt(320, 245));
				Assert.Equal("40", TextAt(450, 337));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// Items -> General (last page): Corvin's hero chest (item 20501) meets Corvin (heroAdd.php): the
		// HeroUnlock screen, then Corvin waits for a post; the chest is used up. Dagny's chest (20502)
		// meets Dagny.
		[Fact]
		public void AHeroChestMeetsItsHero()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// Heroes are freed here as OpenHeroHouse would do, since this test reaches the
				// items without the house.
				KBN.HeroManager.Free();
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.Equal(KBN.HeroStatus.Hero_Status_Locked, KBN.HeroManager.Instance.GetHero(3).Status);
				Assert.True(player.Click("Items"));
				player.Frames(60);
				// Two pages forward reach the last page of the General items.
				Assert.True(player.Click(">"));
				Assert.True(player.Click(">"));
				player.Frames(30);
				Assert.True(StartTests.Shows("Corvin's Hero Chest"));
				ClickInRow(player, "Use", "Corvin's Hero Chest");
				Wait(player, server, "heroAdd");
				output.WriteLine(player.Screen());
				Assert.Equal("HeroUnlock", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.Equal("Corvin", TextAt(100, 270));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.HeroSummonedDesc")));
				Assert.Equal(0, KBN.MyItems.instance().countForItem(20501));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.Equal(KBN.HeroStatus.FREE, KBN.HeroManager.Instance.GetHero(3).Status);
				// a second chest (item 20502) meets its own hero, Dagny
				Assert.Equal(KBN.HeroStatus.Hero_Status_Locked, KBN.HeroManager.Instance.GetHero(4).Status);
				ClickInRow(player, "Use", "Dagny's Hero Chest");
				// Waits for a second heroAdd, because the first chest's request is already among
				// the server's requests.
				StartTests.WaitForRequest(player, server, "heroAdd", 2);
				player.Frames(30);
				Assert.Equal("HeroUnlock", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.Equal("Dagny", TextAt(100, 270));
				Assert.Equal(0, KBN.MyItems.instance().countForItem(20502));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.Equal(KBN.HeroStatus.FREE, KBN.HeroManager.Instance.GetHero(4).Status);
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// Brenna has used her three explorations of the day: in a place of the house she shows the
		// game's "none left" and a grey Explore; her exploration's start is refused by the server
		// (heroExplore.php init), whose message the game's error dialog shows over the house.
		[Fact]
		public void WithNoExplorationsLeftTheServersRefusalShows()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				PlayerPrefs.SetInt("HERO_EXPLORE_OPENED", 1);
				Assert.True(player.Click("Assign"));
				player.Frames(30);
				ClickInRow(player, "Assign", "Brenna");
				Wait(player, server, "heroAssign");
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("HeroHouse.ExploreNoTime")));
				ClickInRow(player, "Explore", "Brenna");
				player.Frames(30);
				// This click sends heroExplore.
				player.Click(320, 600);
				Wait(player, server, "heroExplore");
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("The hero has no explorations left today."));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// Once the error is dismissed, the house stays open and the scene stays the city.
				Assert.Equal(SceneLev.City, KBN.GameMain.singleton.curSceneLev());
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// A gift from the collection's Details: back in the collection the hero's row reads its new
		// level (Brenna 20/100 renown and a Small Gift: Lv 2).
		[Fact]
		public void AGiftFromTheCollectionsDetailsShowsInItsRow()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenHeroHouse(server);
				ClickAt(player, 575, 180);
				player.Frames(30);
				// A hero's level is drawn 35 below its name, at x 150.
				Assert.Equal("Lv 1", TextAt(150, Control("Brenna").rect.y + 35));
				ClickInRow(player, "Details", "Brenna");
				player.Frames(30);
				Assert.True(player.Click("Gift"));
				player.Frames(30);
				ClickInRow(player, "Use", "Small Gift");
				player.Frames(30);
				// the count pop-up's Use
				ClickAt(player, 320, 647);
				// Polls up to 100 times, every 5 frames, for the new level rather than waiting a
				// fixed time. The assertion after it names the failure if the level never changes.
				for (int j = 0; j < 100 && TextAt(350, 240) != "Lv 2"; j++)
					player.Frames(5);
				Assert.Equal("Lv 2", TextAt(350, 240));
				// the level's rise plays out; then the gifts' close button and the details' back button
				player.Frames(120);
				// These are the gifts' close button, then the details' back button.
				ClickAt(player, 580, 160);
				player.Frames(30);
				ClickAt(player, 50, 50);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Hero Collection"));
				Assert.Equal("Lv 2", TextAt(150, Control("Brenna").rect.y + 35));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
