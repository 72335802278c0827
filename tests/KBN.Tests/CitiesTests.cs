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
				// This is a fixed point on the Cities item's button.
				player.Click(540, 600);
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "showSkill");
				Assert.True(StartTests.Shows("Add a City"));
				Assert.True(StartTests.Shows("City Stats"));
				// the player's might of the seed (1520)
				Assert.Equal("1.52K", RowValue("Total might"));
				// the marches the city may send: its rally point's (level 2) two
				Assert.Equal("2", RowValue("Marches"));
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
			// The first control starting with "Gold " is the chrome's resource line.
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text != null && c.text.StartsWith("Gold "))
				{
					return c.text;
				}
			}
			// An empty string rather than null makes the StartsWith and EndsWith asserts fail with
			// a message.
			return string.Empty;
		}

		// The value on the row of the stat named name (the Cities menu's stats): the control next to
		// its right.
		private static string RowValue(string name)
		{
			// A value counts only at exactly the label's y and to the right of its right edge; the
			// nearest such control wins. The result is null if there is none.
			DrawnControl row = EngineHost.FindControl(name);
			Assert.NotNull(row);
			DrawnControl value = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.rect.y == row.rect.y && c.rect.x > row.rect.x + row.rect.width && (value == null || c.rect.x < value.rect.x))
				{
					value = c;
				}
			}
			return value == null ? null : value.text;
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
			// Opening is checked by the menu's name, because the click is by position.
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
				// The short name is refused on the client; the server gets no buildCity.
				Assert.Equal(0, StartTests.RequestCount(server, "buildCity"));
				Assert.True(player.Click("OK"));
				player.Frames(10);
				player.Click(300, 595);
				player.Frames(3);
				// The field still holds "ab", so "bey" makes the name "abbey", as asserted below.
				player.Type("bey");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Create")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "buildCity");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("AdditionalCity.RestartNotif")));
				// the game restarts itself; the server's seed has the city on the plain
				player.Frames(250);
				// After the restart, the server list is shown again and the US entry is picked.
				Assert.True(player.Click(KBN.UnityNet.URL_US_OFFICIAL));
				player.Frames(600);
				Assert.Equal(2, GameMain.instance().getCitiesNumber());
				// 10002 is the new city's id; 10001 is the seed's first city.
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
				// the city view is the new city's: its castle of level 1
				Vector2 castle = UnityPlayer.CitySlots.ScreenOf(0);
				player.Click(castle.x, castle.y);
				player.Frames(40);
				Assert.IsType<KBN.NewCastleMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Castle Lv1 Prestige 1"));
				KBN.MenuMgr.instance.PopMenu(string.Empty);
				player.Frames(20);
				// back to the first city (the stats are the new city's: no rally point, no marches)
				OpenCities(player);
				// The stats still read the new city's, because the switch happens only on the
				// slot's click below.
				Assert.Equal("0", RowValue("Marches"));
				player.Click(94, 219);
				player.Frames(40);
				player.Click(595, 40);
				player.Frames(20);
				Assert.Equal(10001, GameMain.instance().getCurCityId());
				// the chrome's resources are the first city's again (its 12.5K gold)
				Assert.StartsWith("Gold 12.", ResourcesBar());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
		[Fact]
		public void TheServerRefusesANewCityNamedAsAnotherCity()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				OpenCities(player);
				player.Click(206, 219);
				player.Frames(40);
				// "Stonehaven" is the name the player's city already has in the seed.
				Assert.True(player.Click("Plain(Lv 4) (118,243)"));
				player.Frames(40);
				player.Click(300, 595);
				player.Frames(3);
				player.Type("Stonehaven");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Create")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				// buildCity.php's refusal in the game's error dialog; no restart, one city
				StartTests.WaitForRequest(player, server, "buildCity");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Error.err_405")));
				Assert.False(StartTests.Shows(KBN.Datas.getArString("AdditionalCity.RestartNotif")));
				Assert.Equal(1, GameMain.instance().getCitiesNumber());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
