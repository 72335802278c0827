using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The More menu's Rank (leaderboards) and Settings (general settings, language, Privetor ID).
	[Collection("Engine")]
	public class SettingsTests
	{
		private readonly ITestOutputHelper output;

		public SettingsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// Restarts the game only while it still runs. The Privetor sign-in leaves no
		/// GameMain.singleton, since it has already restarted the game. The next test in the Engine
		/// collection then starts from a fresh game.
		/// </summary>
		private static void Leave(GameServer.Server server)
		{
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
		}

		// From the main screen: More, then the button of the More menu.
		private static UnityPlayer.Player OpenFromMore(GameServer.Server server, string button)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click("More"));
			player.Frames(30);
			Assert.True(player.Click(button));
			player.Frames(30);
			return player;
		}

		// The text of the leaderboard row's control in the column at x (rank 20, score 450) on the
		// row of the lord named name.
		private static string OnRowOf(string name, float x)
		{
			DrawnControl lord = EngineHost.FindControl(name);
			Assert.NotNull(lord);
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.rect.x == x && c.rect.y <= lord.rect.y && lord.rect.y < c.rect.y + c.rect.height && c.text != null && c.text.Length > 0)
				{
					return c.text;
				}
			}
			return null;
		}

		[Fact]
		public void RankShowsTheMightLeaderboardFromTheServer()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// Rank opens the list of leaderboards. Each board is fetched only once its row is
				// clicked.
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				Assert.True(StartTests.Shows("Might Rank"));
				Assert.True(StartTests.Shows("City Siege Rank"));
				// the first row of the rank list: the might board
				player.Click(300, 300);
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "getLeaderboard");
				Assert.IsType<LeaderboardMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// the mightiest lord of the data first, with the alliance; ten a page of 15
				Assert.Equal("1", OnRowOf("Isolde", 20));
				Assert.Equal("90.5K", OnRowOf("Isolde", 450));
				// A page holds ten rows, so rank 13 is not on the first page.
				Assert.False(StartTests.Shows("Aldric"));
				// the next page has the player, ranked by the seed's might
				player.Click(490, 910);
				player.Frames(30);
				Assert.Equal("13", OnRowOf("Aldric", 20));
				// A score under a thousand-fold short form keeps its digits with a comma: "1,520".
				Assert.Equal("1,520", OnRowOf("Aldric", 450));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void ALeaderboardRowOpensThatLordsProfile()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				player.Click(300, 300);
				player.Frames(40);
				// a lord of an alliance, then one without: each its own profile (getUserInformation)
				Assert.True(player.Click("Bertrand"));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Common.PlayerProfile_Tilte")));
				Assert.True(StartTests.Shows(Datas.getArString("MainChrome.MightInfo_Title") + ": 48,200"));
				Assert.True(StartTests.Shows("Iron Wolves"));
				// (580,147) closes the profile before the next row is clicked.
				player.Click(580, 147);
				player.Frames(30);
				Assert.True(player.Click("Wulfric"));
				player.Frames(40);
				Assert.True(StartTests.Shows(Datas.getArString("MainChrome.LevelInfo_Title") + ": 9"));
				Assert.True(StartTests.Shows(Datas.getArString("MainChrome.MightInfo_Title") + ": 22,100"));
				// The profiles are already drawn by now. The wait only confirms that they came
				// from getUserInformation.
				StartTests.WaitForRequest(player, server, "getUserInformation");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void LeaderboardTabsAndSearchRankByTheirScore()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				player.Click(300, 300);
				player.Frames(40);
				// might gained of all time: Isolde 54,300
				Assert.True(player.Click("Might Gained"));
				player.Frames(30);
				Assert.Equal("54.3K", OnRowOf("Isolde", 450));
				Assert.True(StartTests.Shows("All Time"));
				// a search needs three letters; then only the names holding them
				Assert.True(player.Click("Search"));
				player.Frames(5);
				Assert.True(StartTests.Shows("Enter at least 3 letters to search."));
				// (320,638) closes the message. (200,240) puts the focus in the search box before
				// typing.
				player.Click(320, 638);
				player.Frames(10);
				player.Click(200, 240);
				player.Frames(3);
				player.Type("ric");
				player.Frames(3);
				Assert.True(player.Click("Search"));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Aldric"));
				Assert.True(StartTests.Shows("Osric"));
				// "ric" is found inside two names and not in the third, so the results are
				// filtered by substring.
				Assert.False(StartTests.Shows("Isolde"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void RankShowsTheCampaignTroopKillBoard()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				// the fourth row of the rank list: the campaign board
				player.Click(300, 750);
				player.Frames(40);
				StartTests.WaitForRequest(player, server, "pveTroopKillLeaderboard");
				Assert.IsType<LeaderBoardPveMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Isolde"));
				Assert.True(StartTests.Shows("18.1K"));
				// the player has no campaign kills: no rank of its own
				Assert.True(StartTests.Shows("My rank: "));
				Assert.True(StartTests.Shows("My kills: 0"));
			}
			finally
			{
				Leave(server);
			}
		}

		// The server stand-in on a copy of its data files whose seed is changed by edit.
		private static GameServer.Server StartServerWithSeed(Func<string, string> edit)
		{
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kbn-data-" + Guid.NewGuid().ToString("N"));
			CopyDir(GameServer.Server.DefaultDataDir(), dir);
			string seed = System.IO.Path.Combine(dir, "seed.json");
			System.IO.File.WriteAllText(seed, edit(System.IO.File.ReadAllText(seed)));
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), dir);
			server.Start();
			return server;
		}

		/// <summary>
		/// Copies files and subfolders, recursing. File.Copy throws if the target file exists, so
		/// `to` must be a new folder; the Guid folder always is.
		/// </summary>
		private static void CopyDir(string from, string to)
		{
			System.IO.Directory.CreateDirectory(to);
			foreach (string file in System.IO.Directory.GetFiles(from))
			{
				System.IO.File.Copy(file, System.IO.Path.Combine(to, System.IO.Path.GetFileName(file)));
			}
			foreach (string sub in System.IO.Directory.GetDirectories(from))
			{
				CopyDir(sub, System.IO.Path.Combine(to, System.IO.Path.GetFileName(sub)));
			}
		}

		[Fact]
		public void PrivetorIdSignsInToTheAccountTheServerHolds()
		{
			// the player has a Privetor ID on the server, not yet on this device
			GameServer.Server server = StartServerWithSeed(delegate(string seed)
			{
				// Puts the account in just before the dailyQuests key, written with one tab of
				// indent. If that text is not in the seed, Replace changes nothing and the server
				// holds no account.
				return seed.Replace("\t\"dailyQuests\": [", "\t\"privetorAccount\": {\"privetorId\": 501001, \"email\": \"lord@example.com\", \"password\": \"secret1\", \"naid\": \"naid1001\"},\n\t\"dailyQuests\": [");
			});
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				// 0 means the device holds no Privetor ID yet.
				Assert.Equal(0L, Datas.instance().getPrivetorId());
				// Privetor ID (first row) -> I already have a Privetor ID: the sign-in screen
				player.Click(300, 240);
				player.Frames(40);
				player.Click(300, 605);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.IsType<PrivetorLogin>(((PlayerSetting)KBN.MenuMgr.instance.GetCurMenu()).GetTopSubMenu());
				Assert.True(StartTests.Shows(Datas.getArString("Settings.Email")));
				Assert.True(StartTests.Shows(Datas.getArString("Settings.ForgetPassword")));
				// without a password: the game's message
				player.Click(320, 500);
				player.Frames(10);
				Assert.True(StartTests.Shows(Datas.getArString("Error.err_1600")));
				// (320,630) closes the message. (300,293) and (300,413) are the email and password
				// fields.
				player.Click(320, 630);
				player.Frames(10);
				player.Click(300, 293);
				player.Frames(3);
				player.Type("lord@example.com");
				player.Click(300, 413);
				player.Frames(3);
				player.Type("secret1");
				player.Frames(3);
				player.Click(320, 500);
				player.Frames(30);
				// signed in: the account is the device's, and the game starts again on it
				StartTests.WaitForRequest(player, server, "privetorId");
				Assert.Equal(501001L, Datas.instance().getPrivetorId());
				Assert.Equal("lord@example.com", Datas.instance().getEmail());
				// Signing in restarts the game on the account, so no GameMain is left. Leave then
				// only stops the server.
				Assert.Null(KBN.GameMain.singleton);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void SettingsHelpRowOpensTheGamesHelpPages()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				Assert.True(player.Click(Datas.getArString("Settings.Help")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Settings.HelpContent")));
				// the FAQ and the contact page: the addresses the server gives (data/help.json)
				Assert.True(player.Click(Datas.getArString("Settings.FAQs")));
				player.Frames(30);
				Assert.Contains("https://help.example.com/faq", EngineHost.OpenedUrls);
				Assert.True(player.Click(Datas.getArString("Settings.ContactUs")));
				player.Frames(30);
				Assert.Contains("https://help.example.com/contact", EngineHost.OpenedUrls);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void SettingsRedeemsAFriendsInviteCode()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				Assert.True(player.Click(Datas.getArString("Settings.RedeemInviteCode")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Settings.InviteCodeInputDesc")));
				// a code the game's pattern refuses: its message
				player.Click(320, 330);
				player.Frames(3);
				player.Type("abc");
				player.Frames(3);
				player.Click(320, 420);
				player.Frames(10);
				Assert.True(StartTests.Shows(Datas.getArString("Settings.InviteCodeInvalid")));
				player.Click(320, 630);
				player.Frames(10);
				// a friend's code: redeemed, with the friend's name
				Assert.True(player.Click("Back"));
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("Settings.RedeemInviteCode")));
				player.Frames(40);
				player.Click(320, 330);
				player.Frames(3);
				player.Type("kbn2002");
				player.Frames(3);
				player.Click(320, 420);
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "inviteCode");
				Assert.True(StartTests.Shows(string.Format(Datas.getArString("Settings.InviteCodeAlreadyUsed"), "Isolde")));
			}
			finally
			{
				Leave(server);
			}
		}

		// ON / OFF of the switch beside the setting named name.
		private static string SwitchOf(string name)
		{
			DrawnControl setting = EngineHost.FindControl(name);
			Assert.NotNull(setting);
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if ((c.text == "ON" || c.text == "OFF") && c.rect.y >= setting.rect.y && c.rect.y < setting.rect.y + setting.rect.height)
				{
					return c.text;
				}
			}
			return null;
		}

		[Fact]
		public void SettingsNotificationSwitchesArePlayersToSet()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				Assert.True(player.Click(Datas.getArString("Settings.Notification")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				// the phone allows notifications: the switches are the player's, with the tip saying so
				Assert.True(StartTests.Shows(Datas.getArString("Settings.Notification_GlobalOn_Tip")));
				DrawnControl city = EngineHost.FindControl(Datas.getArString("Settings.Notification_Title1"));
				// The city notification switch sits at x 490, 35 below the top of its title.
				player.Click(490, city.rect.y + 35);
				player.Frames(5);
				Assert.Equal("OFF", SwitchOf(Datas.getArString("Settings.Notification_Title1")));
				// back: the settings go to the server, which keeps them
				Assert.True(player.Click("Back"));
				player.Frames(30);
				// The switches are sent on leaving the page, not on each click.
				StartTests.WaitForRequest(player, server, "pushNotification");
				// The server keeps a switched-off setting as 0.
				Assert.Equal(0, KBN._Global.INT32(GameMain.instance().getSeed()["push"]["city_set"]));
				Assert.True(player.Click(Datas.getArString("Settings.Notification")));
				player.Frames(40);
				// Only the switch that was clicked has changed; the second one stays ON.
				Assert.Equal("OFF", SwitchOf(Datas.getArString("Settings.Notification_Title1")));
				Assert.Equal("ON", SwitchOf(Datas.getArString("Settings.Notification_Title2")));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void SettingsGeneralSettingSwitchesTheMusic()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				Assert.IsType<PlayerSetting>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Privetor ID"));
				Assert.True(StartTests.Shows("General Setting"));
				Assert.True(StartTests.Shows("Language"));
				// General Setting (third row): music on, as the player left it
				player.Click(300, 380);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Music"));
				// The default of 1 means a missing key reads as music on.
				Assert.Equal(1, PlayerPrefs.GetInt("GAME_MUSIC", 1));
				// (500,240) is the music switch. It writes GAME_MUSIC at once.
				player.Click(500, 240);
				player.Frames(5);
				Assert.Equal(0, PlayerPrefs.GetInt("GAME_MUSIC", 1));
				Assert.True(StartTests.Shows("OFF"));
				// the page read again shows the switch as saved
				Assert.True(player.Click("Back"));
				player.Frames(40);
				// (300,380) is General Setting again. The page reads the switch back from
				// PlayerPrefs.
				player.Click(300, 380);
				player.Frames(40);
				Assert.True(StartTests.Shows("OFF"));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void SettingsLanguageChangesTheGameLanguage()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				// Language (sixth row): the languages of the game, English chosen
				player.Click(300, 590);
				player.Frames(40);
				Assert.True(StartTests.Shows("English"));
				Assert.True(StartTests.Shows("Français"));
				// Language 0 is English and 1 is Français.
				Assert.Equal(0, Datas.instance().getGameLanguage());
				// Français's radio button, OK: the game keeps the language and restarts
				player.Click(540, 340);
				player.Frames(3);
				Assert.True(player.Click("OK"));
				player.Frames(60);
				Assert.Equal(1, Datas.instance().getGameLanguage());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void SettingsPrivetorIdCreatesTheAccountWithItsRewards()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Settings");
				// The gems before the sign-up. The server gives 50 on creation.
				long gems = Payment.instance().NormalGems;
				// Privetor ID (first row) -> Create a Privetor ID
				player.Click(300, 240);
				player.Frames(40);
				Assert.True(StartTests.Shows("Create a Privetor ID"));
				// (300,525) is "Create a Privetor ID". The field clicks follow: email at 290,
				// password at 410, confirmation at 530.
				player.Click(300, 525);
				player.Frames(40);
				Assert.True(StartTests.Shows("Create Account"));
				player.Click(300, 290);
				player.Frames(3);
				player.Type("lord@example.com");
				// passwords that differ: the game's message, both password fields emptied
				player.Click(300, 410);
				player.Frames(3);
				player.Type("secret1");
				player.Click(300, 530);
				player.Frames(3);
				player.Type("secret2");
				player.Frames(3);
				Assert.True(player.Click("Create"));
				player.Frames(10);
				Assert.True(StartTests.Shows(Datas.getArString("Settings.InvalidPassword")));
				// (320,630) closes the message about the differing passwords.
				player.Click(320, 630);
				player.Frames(10);
				Assert.False(StartTests.Shows("secret1"));
				Assert.False(StartTests.Shows("secret2"));
				player.Click(300, 410);
				player.Frames(3);
				player.Type("secret1");
				player.Click(300, 530);
				player.Frames(3);
				player.Type("secret1");
				player.Frames(3);
				Assert.True(player.Click("Create"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "privetorId");
				// the account is the player's, with the server's sign-up gems
				Assert.Equal(501001L, Datas.instance().getPrivetorId());
				Assert.Equal("lord@example.com", Datas.instance().getEmail());
				Assert.Equal(gems + 50, Payment.instance().NormalGems);
				// the settings close on the sign-up: the main screen shows the gems it gave
				player.Frames(60);
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows(Datas.getArString("Common.Gems") + " " + (gems + 50)));
			}
			finally
			{
				Leave(server);
			}
		}

		// The help button (570,155) of the Might board: its help page tells what the board shows.
		[Fact]
		public void TheMightBoardsHelpTellsWhatItShows()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				player.Click(300, 300);
				player.Frames(40);
				// The Might board's help button opens its help page.
				player.Click(595, 180);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.Leaderboard_Text1")));
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.Leaderboard_Text3")));
				Assert.True(StartTests.Shows(Datas.getArString("IngameHelp.HelpLink")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
