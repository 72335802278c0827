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

		[Fact]
		public void RankShowsTheMightLeaderboardFromTheServer()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenFromMore(server, "Rank");
				Assert.True(StartTests.Shows("Might Rank"));
				Assert.True(StartTests.Shows("City Siege Rank"));
				// the first row of the rank list: the might board
				player.Click(300, 300);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.Contains("getLeaderboard", server.Requests);
				Assert.IsType<LeaderboardMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// the mightiest lord of the data first, with the alliance; ten a page of 15
				Assert.True(StartTests.Shows("Isolde"));
				Assert.True(StartTests.Shows("Silver Crown"));
				Assert.True(StartTests.Shows("90.5K"));
				Assert.True(StartTests.Shows("1/2") || StartTests.Shows("/2"));
				Assert.False(StartTests.Shows("Aldric"));
				// the next page has the player, ranked by the seed's might
				player.Click(490, 910);
				player.Frames(30);
				Assert.True(StartTests.Shows("Aldric"));
				Assert.True(StartTests.Shows("1,520"));
				Assert.True(StartTests.Shows("13"));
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
				Assert.True(StartTests.Shows("54.3K"));
				Assert.True(StartTests.Shows("All Time"));
				// a search needs three letters; then only the names holding them
				Assert.True(player.Click("Search"));
				player.Frames(5);
				Assert.True(StartTests.Shows("Enter at least 3 letters to search."));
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
				Assert.Contains("pveTroopKillLeaderboard", server.Requests);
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
				Assert.Equal(1, PlayerPrefs.GetInt("GAME_MUSIC", 1));
				player.Click(500, 240);
				player.Frames(5);
				Assert.Equal(0, PlayerPrefs.GetInt("GAME_MUSIC", 1));
				Assert.True(StartTests.Shows("OFF"));
				// the page read again shows the switch as saved
				Assert.True(player.Click("Back"));
				player.Frames(40);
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
				Assert.Equal(0, Datas.instance().getGameLanguage());
				// Français's radio button, OK: the game keeps the language and restarts
				player.Click(540, 340);
				player.Frames(3);
				Assert.True(player.Click("OK"));
				player.Frames(60);
				Assert.Equal(1, Datas.instance().getGameLanguage());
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
				long gems = Payment.instance().NormalGems;
				// Privetor ID (first row) -> Create a Privetor ID
				player.Click(300, 240);
				player.Frames(40);
				Assert.True(StartTests.Shows("Create a Privetor ID"));
				player.Click(300, 525);
				player.Frames(40);
				Assert.True(StartTests.Shows("Create Account"));
				player.Click(300, 290);
				player.Frames(3);
				player.Type("lord@example.com");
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
				Assert.Contains("privetorId", server.Requests);
				// the account is the player's, with the server's sign-up gems
				Assert.Equal(501001L, Datas.instance().getPrivetorId());
				Assert.Equal("lord@example.com", Datas.instance().getEmail());
				Assert.Equal(gems + 50, Payment.instance().NormalGems);
				// a second sign-up of the player is refused by the server: no second reward
				bool answered = false;
				UnityNet.Register("lord2@example.com", "secret1", new Action<HashObject>(delegate(HashObject r) { answered = true; }), null);
				player.Frames(30);
				Assert.False(answered);
				Assert.Equal(gems + 50, Payment.instance().NormalGems);
				Assert.Equal("lord@example.com", Datas.instance().getEmail());
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
