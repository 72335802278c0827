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

		private static bool Shows(string text)
		{
			return EngineHost.FindControl(text) != null;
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
				Assert.True(Shows("Hero House"));
				// place 0: Aldwyn (level 3, attack/life/troops of HeroLevel level 3, his skills)
				Assert.True(Shows("Aldwyn"));
				Assert.True(Shows("3"));
				Assert.True(Shows("42"));
				Assert.True(Shows("66"));
				Assert.True(Shows("140"));
				Assert.True(Shows("Harvest"));
				Assert.True(Shows("Woodcraft"));
				Assert.True(Shows("Old Friends"));
				// place 1 open and empty (player level 5), place 2 opens at level 10
				Assert.True(Shows("Empty post: assign a hero"));
				Assert.True(Shows("Opens at player level 10"));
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
				Assert.True(Shows("Hero Details"));
				Assert.True(Shows("Might: 4960"));
				Assert.True(Shows("350/600") || Shows("50/300"));
				// skills: level, effect at that level, what switches them on
				Assert.True(Shows("Harvest Lv 1"));
				Assert.True(Shows("Active"));
				Assert.True(Shows("Food production +5%"));
				Assert.True(Shows("Active at elevation 1"));
				Assert.True(player.Click("Fates"));
				player.Frames(5);
				Assert.True(Shows("Old Friends Lv 1"));
				Assert.True(Shows("Stone production +5%"));
				Assert.True(player.Click("Legend"));
				player.Frames(5);
				Assert.True(Shows("A knight of the old guard who knows every field of the valley."));
				// an idle hero leaves its place: back in the house, the place is empty
				Assert.True(player.Click("Unassign"));
				Wait(player, server, "heroUnassign");
				output.WriteLine(player.Screen());
				Assert.Equal(0, KBN.HeroManager.Instance.GetHero(1).CityId);
				Assert.True(Shows("Hero House"));
				Assert.False(Shows("Aldwyn"));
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
				Assert.True(Shows("Skill Level Up"));
				Assert.True(Shows("Harvest Lv1"));
				Assert.True(Shows("Level 2  Food production +7%"));
				Assert.True(Shows("Skill Book"));
				Assert.True(Shows("Own: 4/1"));
				Assert.True(Shows("The hero must reach level 3."));
				Assert.True(player.Click("Level Up"));
				Wait(player, server, "heroSkillLevelUp");
				output.WriteLine(player.Screen());
				Assert.True(Shows("Harvest Lv 2"));
				Assert.True(Shows("Food production +7%"));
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
				Assert.True(Shows("Gifts"));
				Assert.True(Shows("Small Gift"));
				Assert.True(Shows("Owned:10"));
				Assert.True(Shows("Grand Gift"));
				Assert.True(Shows("Owned:3"));
				Assert.True(Shows("Lv 3"));
				Assert.True(Shows("50/300"));
				ClickInRow(player, "Use", "Grand Gift");
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Use Items"));
				Assert.True(Shows("1"));
				// at most what brings the hero to level 10 (4150 renown: 3 grand gifts)
				Assert.True(player.Click("Max"));
				Assert.True(Shows("3"));
				ClickAt(player, 320, 647);
				Wait(player, server, "heroBoost");
				player.Frames(90);
				output.WriteLine(player.Screen());
				// the highest level of elevation 0: the notice, then the house offers to elevate
				Assert.True(Shows("Highest Level"));
				Assert.True(Shows("Aldwyn has reached the highest level of this elevation. Elevate the hero to go on."));
				Assert.True(player.Click("OK"));
				player.Frames(30);
				Assert.True(Shows("10"));
				Assert.Equal(0, KBN.MyItems.instance().countForItem(30003));
				ClickAt(player, 105, name.rect.y + 210);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Elevate Hero"));
				Assert.True(Shows("Highest hero level: 20"));
				Assert.True(Shows("Highest skill level: 5"));
				Assert.True(Shows("Guard"));
				Assert.True(Shows("Elevation Stone"));
				Assert.True(Shows("Own: 3/2"));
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
				Assert.False(Shows("Brenna"));
				Assert.True(player.Click("Assign"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Assign a Hero"));
				Assert.True(Shows("Brenna"));
				Assert.True(Shows("Waiting for a post"));
				ClickInRow(player, "Assign", "Brenna");
				Wait(player, server, "heroAssign");
				output.WriteLine(player.Screen());
				Assert.IsType<HeroMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(Shows("Brenna"));
				Assert.Equal(10001, KBN.HeroManager.Instance.GetHero(2).CityId);
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		private static System.Text.Json.Nodes.JsonNode Post(GameServer.Server server, string page, string form)
		{
			using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			{
				System.Net.Http.StringContent body = new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
				string text = http.PostAsync(server.Url + "ajax/" + page, body).Result.Content.ReadAsStringAsync().Result;
				return System.Text.Json.Nodes.JsonNode.Parse(text);
			}
		}

		[Fact]
		public void ServerRefusesHeroActionsTheRulesDoNotAllow()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// elevation before the highest level, a gift the player lacks, a skill above the
				// elevation's highest skill level, a locked place, a locked hero
				Assert.Equal(4011, (int)Post(server, "heroElevate.php", "heroId=1")["error_code"]);
				Assert.Equal(26, (int)Post(server, "heroBoost.php", "heroId=1&itemId=30003&count=4")["error_code"]);
				Assert.Equal(4004, (int)Post(server, "heroAssign.php", "heroId=2&cid=10001&slot=2")["error_code"]);
				Assert.Equal(4001, (int)Post(server, "heroBoost.php", "heroId=3&itemId=30001&count=1")["error_code"]);
				Assert.True((bool)Post(server, "heroSkillLevelUp.php", "heroId=1&skillType=101")["ok"]);
				Assert.True((bool)Post(server, "heroSkillLevelUp.php", "heroId=1&skillType=101")["ok"] == false);
				// renown stops at the end of the elevation's highest level
				System.Text.Json.Nodes.JsonNode hero = Post(server, "heroBoost.php", "heroId=1&itemId=30002&count=5")["hero"];
				Assert.Equal(2850, (int)hero["renown"]);
				Assert.Equal(8, (int)hero["level"]);
				hero = Post(server, "heroBoost.php", "heroId=1&itemId=30003&count=3")["hero"];
				Assert.Equal(4500, (int)hero["renown"]);
				Assert.Equal(10, (int)hero["level"]);
				Assert.Equal(4008, (int)Post(server, "heroBoost.php", "heroId=1&itemId=30001&count=1")["error_code"]);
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
				Assert.True(Shows("Hero Collection"));
				Assert.True(Shows("Aldwyn"));
				Assert.True(Shows("Serves in Stonehaven"));
				Assert.True(Shows("Brenna"));
				Assert.True(Shows("Waiting for a post"));
				Assert.True(Shows("Corvin"));
				Assert.True(Shows("Locked"));
				ClickInRow(player, "Details", "Corvin");
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows("Hero Details"));
				Assert.True(Shows("Meet Corvin in a hero chest."));
				Assert.True(Shows("Bulwark Lv 1"));
				Assert.False(Shows("Active"));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void KnightExperienceItemRaisesTheKnightByTheClientsLevelRule()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// knight 102: level 2, 60 experience; a Knight's Lesson (held: 2) adds 100 -> 160,
				// level 4 (level L starts at 10 L (L - 1): 120 for 4, 200 for 5)
				System.Text.Json.Nodes.JsonNode answer = Post(server, "experienceKnight.php", "iid=361&cid=10001&kid=102&g=0");
				Assert.Equal(160, (int)answer["experience"]);
				Assert.Equal(4, (int)answer["newlevel"]);
				Assert.True((bool)Post(server, "experienceKnight.php", "iid=361&cid=10001&kid=102&g=0")["ok"]);
				// none left and no gems offered: refused; with the price in gems: paid
				Assert.Equal(26, (int)Post(server, "experienceKnight.php", "iid=361&cid=10001&kid=102&g=0")["error_code"]);
				answer = Post(server, "experienceKnight.php", "iid=361&cid=10001&kid=102&g=10");
				Assert.Equal(360, (int)answer["experience"]);
				Assert.Equal(6, (int)answer["newlevel"]);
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
				Assert.True(Shows("Experience"));
				Assert.True(Shows("Knight's Lesson"));
				Assert.True(Shows("Own: 2"));
				Assert.True(Shows("Knight's Mastery"));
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
