using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The world map and marches, reached by clicks from the start.
	[Collection("Engine")]
	public class MarchTests
	{
		private readonly ITestOutputHelper output;

		public MarchTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static UnityPlayer.Player OpenWorld(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click(KBN.Datas.getArString("Common.World")));
			// 200 frames give the map time to load before the tests look for tiles.
			player.Frames(200);
			return player;
		}

		[Fact]
		public void WorldShowsTheTilesAroundTheCityAndATileOpensItsPopUp()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenWorld(server);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "fetchMapTilesForPlayer");
				// the view is centred on the player's city (seed: Stonehaven at 120,245); Corwin's
				// city Ashford (map.json, 116,250) is in sight
				Assert.True(StartTests.Shows("[Stonehaven]"));
				Assert.True(StartTests.Shows("(120,245)"));
				Assert.True(StartTests.Shows("Ashford"));
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("(116,250) Lv 3"));
				Assert.True(StartTests.Shows("Corwin"));
				Assert.True(StartTests.Shows("Might: 860"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Attack")));
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AttackSendsAMarchWithTheChosenTroops()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenWorld(server);
				// the march runs on the server's clock: frames in real time, the game's clock the
				// server's (a seed update)
				player.RealTime = true;
				UpdateSeed.instance().update_seed_ajax_Force();
				player.Frames(10);
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Attack")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.NotNull(KBN.MenuMgr.instance.getMenu("MarchMenu") as MarchMenu);
				Assert.True(StartTests.Shows("Militiaman  0 / 250"));
				// the Militiaman line's "+" (a tenth of the 250 a click)
				float plusY = EngineHost.FindControl("Militiaman  0 / 250").rect.y + 20;
				player.Click(555, plusY);
				player.Frames(2);
				player.Click(555, plusY);
				player.Frames(2);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Militiaman  50 / 250"));
				// The March button's label carries the total chosen, so it only matches once the
				// 50 are set.
				Assert.True(player.Click(KBN.Datas.getArString("Common.March") + " (50)"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "march");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("ToastMsg.MarchSent")));
				// the march's row on the main screen: attacking Ashford; the city keeps 200
				string row = KBN.Datas.getArString("March.AttackStatus", new object[] { 116, 250 }) + " 00:";
				Assert.NotNull(EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith(row); }));
				// Of the 250 Militiamen, the 50 sent leave 200 in city 10001's seed.
				Assert.Equal(200, KBN._Global.INT32(KBN.GameMain.instance().getSeed()["units"]["city10001"]["unt2"]));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
