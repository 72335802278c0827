using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The daily login reward calendar and the buildings' help.
	[Collection("Engine")]
	public class FteMiscTests
	{
		private readonly ITestOutputHelper output;

		public FteMiscTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The game's own restart (its managers forget this player), then the server stops: the next
		// start in the same process begins afresh.
		private static void Leave(GameServer.Server server)
		{
			// When the game never came up there is nothing to restart, but the server must still
			// stop.
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
		}

		// A start after any earlier test's game is restarted (an earlier test may have left it running).
		private static UnityPlayer.Player Start(GameServer.Server server)
		{
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			return StartTests.Play(server.Url, 600);
		}

		// The server stand-in on a copy of its data files whose login calendar opens by itself at
		// the day's first sign-in (dailylogin.json autoPopup).
		private static GameServer.Server StartServerWithCalendarPopup()
		{
			string source = GameServer.Server.DefaultDataDir();
			// Each call gets a new directory. File.Copy without overwrite throws on an existing
			// file, so reusing a directory would fail.
			string dir = Path.Combine(Path.GetTempPath(), "kbn-data-" + Guid.NewGuid().ToString("N"));
			CopyDir(source, dir);
			string calendar = Path.Combine(dir, "dailylogin.json");
			// Replace needs the exact text "autoPopup": false with one space. With any other
			// spacing the file is left as it was and the calendar does not open by itself.
			File.WriteAllText(calendar, File.ReadAllText(calendar).Replace("\"autoPopup\": false", "\"autoPopup\": true"));
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), dir);
			server.Start();
			return server;
		}

		private static void CopyDir(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			}
			foreach (string sub in Directory.GetDirectories(from))
			{
				CopyDir(sub, Path.Combine(to, Path.GetFileName(sub)));
			}
		}

		[Fact]
		public void LoginCalendarOpensAtTheFirstSignInAndShowsADaysReward()
		{
			GameServer.Server server = StartServerWithCalendarPopup();
			try
			{
				UnityPlayer.Player player = Start(server);
				// The loop waits up to 20 x 60 = 1200 frames and stops as soon as the calendar is
				// there. The assertion below fails if it never came.
				for (int i = 0; i < 20 && !KBN.MenuMgr.instance.hasMenuByName("DailyLoginRewardMenu"); i++)
				{
					player.Frames(60);
				}
				output.WriteLine(player.Screen());
				Menu calendar = KBN.MenuMgr.instance.GetCurMenu().GetPopMenu();
				Assert.Equal("DailyLoginRewardMenu", calendar.GetType().Name);
				// the month of the calendar and the days logged in come from sign-up and the seed
				string month = Datas.getArString("Common.Month" + DateTime.UtcNow.Month);
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Dailylogin.Logintitle"), month)));
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Dailylogin.Logindesc_1"), 1)));
				DailyLoginRewardData data = DailyLoginRewardMgr.Instance.Data;
				// 28 days are 7 columns by 4 rows.
				Assert.Equal(28, data.Length);
				Assert.Equal(7, data.ColCnt);
				Assert.Equal(4, data.RowCnt);
				// day 1's cell (first row, first column): its item and count, claimable
				Rect menu = calendar.rect;
				player.Click(menu.x + 16 + 38, menu.y + 158 + 38);
				player.Frames(5);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("itemName.i1") + "\nx 3"));
				Assert.True(StartTests.Shows(Datas.getArString("fortuna_gamble.win_claimButton")));
				// day 2 is not reached yet
				player.Click(menu.x + 16 + 38, menu.y + 158 + 38);
				player.Frames(5);
				// Day 2 is the next column, 82 to the right of day 1, with the same 38 offset into
				// the cell.
				player.Click(menu.x + 16 + 82 + 38, menu.y + 158 + 38);
				player.Frames(5);
				Assert.True(StartTests.Shows(Datas.getArString("itemName.i111") + "\nx 1"));
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Dailylogin.ClaimTip"), 1)));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void DailyLoginButtonOfTheMainScreenOpensTheCalendar()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				for (int i = 0; i < 20 && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom); i++)
				{
					player.Frames(30);
				}
				// the server's calendar does not open by itself; the main screen's button opens it
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(player.Click(Datas.getArString("Dailylogin.Button")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("DailyLoginRewardMenu"));
				string month = Datas.getArString("Common.Month" + DateTime.UtcNow.Month);
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Dailylogin.Logintitle"), month)));
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Dailylogin.Logindesc_1"), 1)));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void ClaimingADaysRewardGivesItsItemsOnlyOnce()
		{
			GameServer.Server server = StartServerWithCalendarPopup();
			try
			{
				UnityPlayer.Player player = Start(server);
				for (int i = 0; i < 20 && !KBN.MenuMgr.instance.hasMenuByName("DailyLoginRewardMenu"); i++)
				{
					player.Frames(60);
				}
				// Day 1 gives 3 of item 1, as its cell showed ("x 3").
				long before = MyItems.instance().countForItem(1);
				DailyLoginRewardMgr.Instance.ClaimReward(1);
				player.Frames(30);
				StartTests.WaitForRequest(player, server, "dailyLoginReward");
				Assert.True(DailyLoginRewardMgr.Instance.HasClaimedOnDay(1));
				Assert.Equal(before + 3, MyItems.instance().countForItem(1));
				// Only day 1 is reached, so one claim claims everything.
				Assert.True(DailyLoginRewardMgr.Instance.AllClaimed);
				player.Frames(5);
				Assert.True(StartTests.Shows(Datas.getArString("Dailylogin.Logindesc_2")));
				// a second claim of the day, and a claim of a day not reached: the server refuses,
				// the calendar shows its message, no items come
				DailyLoginRewardMgr.Instance.ClaimReward(1);
				player.Frames(30);
				Assert.True(ErrorMgr.instance().IsShow());
				Assert.True(StartTests.Shows("You have claimed this reward already."));
				Assert.Equal(before + 3, MyItems.instance().countForItem(1));
				// The error is closed before the day 2 claim, so the IsShow check after that claim
				// is about that claim alone.
				Assert.True(player.Click(Datas.getArString("Common.OK")));
				player.Frames(5);
				Assert.False(ErrorMgr.instance().IsShow());
				long day2Item = MyItems.instance().countForItem(111);
				DailyLoginRewardMgr.Instance.ClaimReward(2);
				player.Frames(30);
				Assert.True(ErrorMgr.instance().IsShow());
				Assert.False(DailyLoginRewardMgr.Instance.HasClaimedOnDay(2));
				Assert.Equal(day2Item, MyItems.instance().countForItem(111));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void BuildingHelpButtonShowsTheBuildingsHelp()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				for (int i = 0; i < 20 && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom); i++)
				{
					player.Frames(30);
				}
				// the cottage's slot in the city, then its menu's help button (top right of its content)
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(Building.instance().getPositionForType(5));
				player.Click(at.x, at.y);
				player.Frames(90);
				player.Click(598, 128);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal("InGameHelp", KBN.MenuMgr.instance.GetCurMenu().GetType().Name);
				// the help of the building type: its name, then each section of the strings
				Assert.True(StartTests.Shows(Datas.getArString("buildingName.b5")));
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.Cottage_Subtitle1")));
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.Cottage_Text1")));
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.HelpLink")));
			}
			finally
			{
				Leave(server);
			}
		}
	

		// Settings, Language, another language, OK: the game restarts to the loading screen with
		// the language kept, and no script of the old city runs after the restart.
		[Fact]
		public void LanguageChangeRestartsWithoutAnException()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Assert.True(player.Click("More"));
				player.Frames(30);
				Assert.True(player.Click("Settings"));
				player.Frames(30);
				player.Click(300, 590);
				player.Frames(40);
				player.Click(540, 340);
				player.Frames(3);
				Assert.True(player.Click("OK"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal(1, Datas.instance().getGameLanguage());
				Assert.True(StartTests.Shows("release"));
				// The joined errors are the failure message, so they print when the check fails.
				Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
