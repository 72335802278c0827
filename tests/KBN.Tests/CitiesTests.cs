using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class CitiesTests
	{
		private readonly ITestOutputHelper output;

		public CitiesTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		[Fact]
		public void UsingTheCitiesItemOpensTheCitiesMenuWithThePlayersStats()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				// the seed's Cities item (i1202) is on the general category's second page
				Assert.True(player.Click(">"));
				player.Frames(10);
				Assert.True(StartTests.Shows("Cities"));
				player.Click(540, 600);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.Contains("showSkill", server.Requests);
				Assert.True(StartTests.Shows("Add a City"));
				Assert.True(StartTests.Shows("City Stats"));
				// the player's might of the seed (1520), and the seed's troops' count in the row below
				Assert.True(StartTests.Shows("Total might"));
				Assert.True(StartTests.Shows("1.52K"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
		// The chrome's resources of the city the player is in.
		private static string ResourcesBar()
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text != null && c.text.StartsWith("Gold "))
				{
					return c.text;
				}
			}
			return string.Empty;
		}

		// Items -> Cities (page 2 of General): the Cities menu of the city slots and the city's stats.
		private static void OpenCities(UnityPlayer.Player player)
		{
			Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
			player.Frames(30);
			Assert.True(player.Click(">"));
			player.Frames(10);
			player.Click(540, 600);
			player.Frames(40);
			Assert.True(KBN.MenuMgr.instance.hasMenuByName("Cities"));
		}

		[Fact]
		public void ANewCityIsBuiltOnAPlainAndTheCitiesMenuSwitchesBetweenTheCities()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenCities(player);
				// the second slot: its requirements met (level 5, a plain), the game's new city menu
				// lists the player's plains
				player.Click(206, 219);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("CreatNewCity"));
				Assert.True(StartTests.Shows("Plain(Lv 4) (118,243)"));
				Assert.True(StartTests.Shows("Plain(Lv 5) (122,241)"));
				Assert.True(player.Click("Plain(Lv 5) (122,241)"));
				player.Frames(40);
				// a name under 3 letters: the game's message, nothing sent
				player.Click(300, 595);
				player.Frames(3);
				player.Type("ab");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Create")));
				player.Frames(10);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Error.NameNotAllowed")));
				Assert.DoesNotContain("buildCity", server.Requests);
				Assert.True(player.Click("OK"));
				player.Frames(10);
				player.Click(300, 595);
				player.Frames(3);
				player.Type("bey");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Create")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Contains("buildCity", server.Requests);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("AdditionalCity.RestartNotif")));
				// the game restarts itself; the server's seed has the city on the plain
				player.Frames(250);
				Assert.True(player.Click(KBN.UnityNet.URL_US_OFFICIAL));
				player.Frames(600);
				Assert.Equal(2, GameMain.instance().getCitiesNumber());
				Assert.Equal(new Vector2(122, 241), GameMain.instance().getCurCityCoor(10002));
				OpenCities(player);
				// the new city's slot enters it: the chrome shows its resources, its stats its marches
				player.Click(206, 219);
				player.Frames(40);
				player.Click(595, 40);
				player.Frames(20);
				output.WriteLine(player.Screen());
				Assert.Equal(10002, GameMain.instance().getCurCityId());
				Assert.Equal("abbey", GameMain.instance().getCityNameById(10002));
				Assert.EndsWith("Food 1K  Wood 1K  Stone 1K  Ore 1K", ResourcesBar());
				// back to the first city
				OpenCities(player);
				player.Click(94, 219);
				player.Frames(40);
				player.Click(595, 40);
				player.Frames(20);
				Assert.Equal(10001, GameMain.instance().getCurCityId());
				Assert.EndsWith("Food 50K  Wood 30K  Stone 20K  Ore 10K", ResourcesBar());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
