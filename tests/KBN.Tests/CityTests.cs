using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The city's jobs from the start by clicks: buildings, troops, the wall, the hospital, research,
	// resources and speed-ups, each asserting what the screen shows.
	[Collection("Engine")]
	public class CityTests
	{
		private readonly ITestOutputHelper output;

		public CityTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static DrawnControl Shown(string text)
		{
			DrawnControl c = EngineHost.FindControl(text);
			Assert.True(c != null, "not drawn: " + text);
			Assert.True(c.rect.width > 0 && c.rect.height > 0, "drawn 0x0: " + text);
			return c;
		}

		// The start, until the main screen is up.
		private static UnityPlayer.Player Start(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			for (int i = 0; i < 20 && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom); i++)
			{
				player.Frames(30);
			}
			Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		// A click on the city's building of that type.
		private UnityPlayer.Player OpenBuilding(UnityPlayer.Player player, int type)
		{
			Vector2 at = UnityPlayer.CitySlots.ScreenOf(Building.instance().getPositionForType(type));
			player.Click(at.x, at.y);
			player.Frames(60);
			return player;
		}

		private static void Click(UnityPlayer.Player player, DrawnControl c, int frames)
		{
			player.Click(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
			player.Frames(frames);
		}

		// The food row's production as ResItem shows it (before the upkeep).
		private static string FoodProduction()
		{
			int cityId = global::GameMain.instance().getCurCityId();
			long food = Resource.instance().getFinalResourceProductivity(cityId, 1) + Resource.instance().GetFoodUpkeep(cityId);
			return KBN.Datas.getArString("Common.Production") + ": " + _Global.NumFormat(food) + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		}

		[Fact]
		public void ResourcesShowTheProductionAndABoostItemRaisesIt()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				int cityId = global::GameMain.instance().getCurCityId();
				player.Click(40, 80);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<global::ResourceMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// population, tax and each resource's production from the seed
				Shown(KBN.Datas.getArString("Common.Population") + ": " + _Global.NumFormat(Resource.instance().populationCount(cityId)));
				Shown(KBN.Datas.getArString("Common.Tax") + ": " + Resource.instance().taxRate(cityId) + "%");
				string before = FoodProduction();
				DrawnControl food = Shown(before);
				// the food row's Boost, then the food boost item
				DrawnControl boost = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (boost == null && c.text == KBN.Datas.getArString("Common.Boost") && c.rect.y >= food.rect.y - 10)
					{
						boost = c;
					}
				}
				Click(player, boost, 60);
				output.WriteLine(player.Screen());
				DrawnControl use = Shown(KBN.Datas.getArString("Common.Use_button"));
				Click(player, Shown(KBN.Datas.getArString("Common.Use_button")), 90);
				output.WriteLine(player.Screen());
				Assert.Contains("boostProduction", server.Requests);
				Assert.NotEqual(before, FoodProduction());
				Shown(FoodProduction());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
