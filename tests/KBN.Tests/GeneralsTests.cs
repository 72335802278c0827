using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The Knights Hall (city slot 14): its generals (knights 101 "Knight 1", level 3, and 102
	// "Knight 2", level 2) and the posts they hold (101 construction, 102 praetorian).
	[Collection("Engine")]
	public class GeneralsTests
	{
		private readonly ITestOutputHelper output;

		public GeneralsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// Every error is written to the test output before the assertion, so a failure shows the
		/// messages and not only that the list was not empty.
		/// </summary>
		private void NoErrors()
		{
			foreach (string e in EngineHost.Errors)
				output.WriteLine(e);
			Assert.Empty(EngineHost.Errors);
		}

		// The text of the control drawn last (topmost) at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			// Stays null when no visible control with text has its corner within half a pixel of
			// x, y. The unassign test relies on that null for an emptied post.
			string text = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
					text = c.text;
			}
			return text;
		}

		private static void Wait(UnityPlayer.Player player, GameServer.Server server, string request)
		{
			StartTests.WaitForRequest(player, server, request);
			// The 30 frames after the request let the screen catch up before the next TextAt reads
			// the draw list.
			player.Frames(30);
		}

		private UnityPlayer.Player OpenKnightsHall(GameServer.Server server, string tab)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			// Slot 14 is the Knights Hall named in the class comment.
			Vector2 at = UnityPlayer.CitySlots.ScreenOf(14);
			player.Click(at.x, at.y);
			player.Frames(60);
			// The tab is looked up by its localized text, so the tap must have opened GeneralMenu
			// first.
			Assert.IsType<GeneralMenu>(KBN.MenuMgr.instance.GetCurMenu());
			Assert.True(player.Click(KBN.Datas.getArString(tab)));
			player.Frames(30);
			output.WriteLine(player.Screen());
			return player;
		}

		[Fact]
		public void TheGeneralsTabShowsEachKnightsLevelStatsAndExperience()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenKnightsHall(server, "Common.Generals");
				Assert.Equal(KBN.Datas.getArString("knightName.1"), TextAt(165, 165));
				// level 3 below the star levels (KnightDefaultStartLevel 200): shown as it is
				Assert.Equal("3", TextAt(30, 265));
				Assert.Equal("39", TextAt(200, 207));
				Assert.Equal("30/60", TextAt(165, 247));
				Assert.Equal(KBN.Datas.getArString("knightName.2"), TextAt(165, 335));
				Assert.Equal("2", TextAt(30, 435));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// +EXP of knight 102 opens the experience items; a Knight's Lesson (100) takes it from 60 to 160,
		// level 2 to 4: its attack, the level and its gear's 2, follows.
		[Fact]
		public void PlusExpUsesAnExperienceItemOnTheKnight()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenKnightsHall(server, "Common.Generals");
				// Before the lesson, knight 102's attack is its level 2 plus its gear's 2: 4.
				Assert.Equal("4", TextAt(200, 377));
				player.Click(265, 469);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Knight's Lesson"));
				DrawnControl row = EngineHost.FindControl("Knight's Lesson");
				DrawnControl use = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					// Takes the topmost interactive Use at or below the Knight's Lesson row, with
					// 10 pixels of leeway, so the Use buttons of rows further down are passed
					// over.
					if (c.visible && c.interactive && c.text == "Use" && c.rect.y >= row.rect.y - 10 && (use == null || c.rect.y < use.rect.y))
						use = c;
				}
				Assert.NotNull(use);
				player.Click(use.center.x, use.center.y);
				Wait(player, server, "experienceKnight");
				// 60 experience plus the lesson's 100 gives 160.
				Assert.Equal(160, KBN._Global.INT32(KBN.GameMain.singleton.getSeed()["knights"]["city10001"]["knt102"]["experience"]));
				// the list puts the knight of the higher level first: its row found by its name
				DrawnControl title = EngineHost.FindControl(KBN.Datas.getArString("knightName.2"));
				// The attack sits 42 below the name: level 4 plus gear 2 gives 6.
				Assert.Equal("6", TextAt(200, title.rect.y + 42));
				Assert.Equal(1, KBN.MyItems.instance().countForItem(361));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// Knight 2 leaves the praetorian post (unassignKnight.php), then takes the urban one
		// (assignknight.php); with both knights in posts the assign list has no one.
		[Fact]
		public void AKnightLeavesItsPostAndTakesAnother()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenKnightsHall(server, "Common.Position");
				Assert.Equal("Urban", TextAt(290, 165));
				Assert.Equal(KBN.Datas.getArString("knightName.2"), TextAt(290, 463));
				// Both knights still hold posts here, so the assign list names no one.
				player.Click(510, 320);
				player.Frames(60);
				Assert.Equal("AssignGeneralMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("AVA.Outpost_mytroops_NoGeneral")));
				// The pop-up is closed through the menu manager rather than through one of its
				// buttons.
				KBN.MenuMgr.instance.PopMenu("");
				player.Frames(60);
				Assert.True(player.Click("Unassign"));
				Wait(player, server, "unassignKnight");
				Assert.Null(TextAt(290, 463));
				// An empty post reads 0 in the seed.
				Assert.Equal("0", KBN.GameMain.singleton.getSeed()["leaders"]["city10001"]["combatKnightId"].Value.ToString());
				player.Click(510, 320);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal(KBN.Datas.getArString("knightName.2"), TextAt(195, 255));
				player.Click(485, 338);
				Wait(player, server, "assignknight");
				output.WriteLine(player.Screen());
				Assert.IsType<GeneralMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Equal(KBN.Datas.getArString("knightName.2"), TextAt(290, 263));
				// 102 is knight 2's id; resourcefulnessKnightId holds the urban post.
				Assert.Equal("102", KBN.GameMain.singleton.getSeed()["leaders"]["city10001"]["resourcefulnessKnightId"].Value.ToString());
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}

		// The pen beside a knight's name renames it (changeKnightRemark.php); the field takes at most
		// maxPlayerNameCharactor (16) letters. Out of its post, the Assign pop-up names it so too.
		[Fact]
		public void RenameGivesTheKnightANewName()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenKnightsHall(server, "Common.Generals");
				player.Click(492, 353);
				player.Frames(60);
				Assert.Equal("RenameKnightMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("RenameKnight.Title")));
				Assert.True(StartTests.Shows("16 characters at most"));
				// The field takes focus before typing.
				player.Click(320, 470);
				player.Frames(5);
				// This is 24 characters. The field keeps the first 16, "Sir Lancelot of ", and the
				// name is expected without that last space.
				player.Type("Sir Lancelot of the Lake");
				player.Frames(5);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Submit")));
				Wait(player, server, "changeKnightRemark");
				output.WriteLine(player.Screen());
				// Knight 2 stays in the second row, since its level 2 is below knight 101's 3.
				Assert.Equal("Sir Lancelot of", TextAt(165, 335));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Position")));
				player.Frames(30);
				Assert.True(player.Click("Unassign"));
				Wait(player, server, "unassignKnight");
				player.Click(510, 320);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal("AssignGeneralMenu", KBN.MenuMgr.instance.GetCurMenuName());
				// The Assign list shows the freed knight under its new name, so the rename must
				// reach the list too.
				Assert.Equal("Sir Lancelot of", TextAt(195, 255));
				NoErrors();
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
