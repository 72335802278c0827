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

		// The title of a row of the main screen's progress list: the name, "(" its level or count,
		// the time left.
		private static DrawnControl RowShown(string name)
		{
			// A row's title is the name then " (". Only controls with y from 100 up to 400, the
			// progress list's band, count.
			DrawnControl c = EngineHost.DrawList.Find(delegate(DrawnControl d) { return d.text.StartsWith(name + " (") && d.rect.y >= 100 && d.rect.y < 400; });
			Assert.True(c != null, "no progress row: " + name);
			return c;
		}

		private static DrawnControl Shown(string text)
		{
			// Found is not enough: a control drawn at zero size counts as not shown.
			DrawnControl c = EngineHost.FindControl(text);
			Assert.True(c != null, "not drawn: " + text);
			Assert.True(c.rect.width > 0 && c.rect.height > 0, "drawn 0x0: " + text);
			return c;
		}

		// The start, until the main screen is up.
		private static UnityPlayer.Player Start(GameServer.Server server)
		{
			// The loop runs up to 300 rounds of 10 frames and 100 ms of real time, about 30
			// seconds, because the server's answers are real requests.
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			// the answers come in real time: up to half a minute on a busy machine
			for (int i = 0; i < 300 && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom); i++)
			{
				player.Frames(10);
				System.Threading.Thread.Sleep(100);
			}
			Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		// A click on the city's building of that type.
		private UnityPlayer.Player OpenBuilding(UnityPlayer.Player player, int type)
		{
			// The building's slot comes from the client's own layout, then is turned into a screen
			// point.
			Vector2 at = UnityPlayer.CitySlots.ScreenOf(Building.instance().getPositionForType(type));
			player.Click(at.x, at.y);
			player.Frames(60);
			return player;
		}

		private static void Click(UnityPlayer.Player player, DrawnControl c, int frames)
		{
			// The click goes to the control's centre.
			player.Click(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
			player.Frames(frames);
		}

		// The food row's production as ResItem shows it (before the upkeep).
		// The count field left of a row's max button: a click, then the count typed.
		private static void TypeCount(UnityPlayer.Player player, DrawnControl max, int count)
		{
			// The count field sits 60 points left of the row's max button.
			player.Click(max.rect.x - 60, max.rect.y + max.rect.height / 2);
			player.Frames(5);
			player.Type(count.ToString());
			player.Frames(5);
		}

		// A control whose text starts with text.
		private static DrawnControl ShownStart(string text)
		{
			// Only the first match counts. Assert.Fail throws, so the return after it is never
			// reached.
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text != null && c.text.StartsWith(text) && c.rect.width > 0 && c.rect.height > 0)
				{
					return c;
				}
			}
			Assert.Fail("not drawn: " + text + "...");
			return null;
		}

		private static long Units(GameServer.Server server, int type)
		{
			// This is the client's count of that unit type in the city the player is in.
			return Barracks.instance().getUnitCountForType(type, global::GameMain.instance().getCurCityId());
		}

		// A server whose player has only that many gems (a copy of the data with the seed's gems set).
		private static GameServer.Server StartServerWithGems(long gems)
		{
			// The data is copied to a new temp directory named by a Guid, so the change to gems
			// never reaches the default data and no two servers share a copy.
			string from = GameServer.Server.DefaultDataDir();
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kbn-city-" + Guid.NewGuid().ToString("N"));
			foreach (string file in System.IO.Directory.GetFiles(from, "*", System.IO.SearchOption.AllDirectories))
			{
				string to = System.IO.Path.Combine(dir, System.IO.Path.GetRelativePath(from, file));
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
				System.IO.File.Copy(file, to);
			}
			string seedFile = System.IO.Path.Combine(dir, "seed.json");
			System.Text.Json.Nodes.JsonNode seed = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(seedFile));
			// The seed's "player" object must exist, or the indexer gives null and the set throws.
			seed["player"]["gems"] = gems;
			System.IO.File.WriteAllText(seedFile, seed.ToJsonString());
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), dir);
			server.Start();
			return server;
		}

		// The last control that reads text (the menu's own button after the rows').
		private static DrawnControl LastShown(string text)
		{
			DrawnControl last = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// Only interactive controls count. The last in draw order is the menu's own
				// button, drawn after the rows' buttons of the same text.
				if (c.text == text && c.interactive)
				{
					last = c;
				}
			}
			Assert.True(last != null, "not drawn: " + text);
			return last;
		}

		// The max button (50x44 in its view) of the n-th row of troop counts (TroopSelectionListItem) on show.
		private static DrawnControl MaxButton(int n)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// n counts down only over 50x44 interactive controls, because && skips the
				// decrement for others. n = 1 passes the first and returns the second.
				if (c.interactive && c.rect.width == 50 && c.rect.height == 44 && n-- == 0)
				{
					return c;
				}
			}
			Assert.Fail("no max button");
			return null;
		}

		/// <summary>
		/// The final productivity with the upkeep added back, in the row's format
		/// "&lt;Production&gt;: &lt;number&gt;/&lt;hour&gt;".
		/// </summary>
		private static string FoodProduction()
		{
			int cityId = global::GameMain.instance().getCurCityId();
			// Resource type 1 is food.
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
					// The first Boost at or below the food row, with 10 points of slack, is the
					// food row's own.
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
				StartTests.WaitForRequest(player, server, "boostProduction");
				Assert.NotEqual(before, FoodProduction());
				Shown(FoodProduction());
				// a crate the player has none of: Buy & Use pays its price in gems and adds its food
				long gems = Payment.instance().Gems;
				long owned = (long)Resource.instance().getCountForTypeInSeed(1, cityId);
				int price = Shop.instance().getPriceOfItem(4, 1015);
				DrawnControl crate = Shown(KBN.Datas.getArString("itemName.i1015"));
				// The price sits about 25 points under the crate's name (±10), Buy & Use about 45
				// points under (±20).
				Assert.NotNull(EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.text == price.ToString() && Math.Abs(c.rect.y - crate.rect.y - 25) < 10; }));
				DrawnControl buy = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.interactive && c.text == KBN.Datas.getArString("Common.BuyAndUse_button") && Math.Abs(c.rect.y - crate.rect.y - 45) < 20; });
				Click(player, buy, 90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "resourceCrate");
				Assert.Equal(gems - price, Payment.instance().Gems);
				// The crate adds at least 10000 food. Production goes on during the wait, hence >=
				// rather than equality.
				Assert.True(Resource.instance().getCountForTypeInSeed(1, cityId) >= owned + 10000);
				Shown(KBN.Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(Resource.instance().getCountForTypeInSeed(1, cityId)));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void HospitalHealsAndDismissesWounded()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 22);
				Assert.True(player.Click(KBN.Datas.getArString("Hospital.BuildingTabname")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				// the seed's wounded, a row a troop type
				Shown(KBN.Datas.getArString("unitName.u2"));
				Shown("40");
				Assert.True(player.Click(KBN.Datas.getArString("Hospital.Healbutton")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// all the militiamen (the row's max button), then Heal: they leave the wounded list
				// and the healing row shows their count
				Click(player, MaxButton(0), 10);
				// the count to heal of the capacity, beside the troops' icon, and the cost rows' resources
				Assert.Equal("40/100", EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.image == "icon_solider"; }).text);
				Shown(KBN.Datas.getArString("ResourceName.a1"));
				Click(player, Shown(KBN.Datas.getArString("Hospital.Healbutton")), 90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "heal");
				Assert.IsType<global::HospitalMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Shown(KBN.Datas.getArString("Hospital.Subtitle_1"));
				// Healed troops leave the wounded list, so their name is no longer drawn.
				Assert.Null(EngineHost.FindControl(KBN.Datas.getArString("unitName.u2")));
				// all the wounded pikemen dismissed: the list is empty
				Assert.True(player.Click(KBN.Datas.getArString("Hospital.Dismiss_Button")));
				player.Frames(60);
				Click(player, MaxButton(0), 10);
				Click(player, Shown(KBN.Datas.getArString("Hospital.Dismiss_Button")), 30);
				// the game's warning first
				Shown(KBN.Datas.getArString("Hospital.Dismiss_Waring"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "dismissWounded");
				// After the dismiss no pikemen row remains.
				Assert.Null(EngineHost.FindControl(KBN.Datas.getArString("unitName.u4")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void DismissingWoundedCostsNoResources()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 22);
				int cityId = global::GameMain.instance().getCurCityId();
				Assert.True(player.Click(KBN.Datas.getArString("Hospital.BuildingTabname")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Hospital.Dismiss_Button")));
				player.Frames(60);
				Click(player, MaxButton(0), 10);
				HashObject wood = global::GameMain.instance().getSeed()["resources"]["city" + cityId]["rec2"];
				// This is the wood amount before the dismiss.
				float before = _Global.FLOAT(wood["a0"]);
				Click(player, Shown(KBN.Datas.getArString("Hospital.Dismiss_Button")), 30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.OK_Button")));
				player.Frames(90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "dismissWounded");
				// the dismissed militiamen's heal cost stays with the city
				Assert.True(_Global.FLOAT(wood["a0"]) >= before);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TrainingTwoTypesQueuesBothTheThirdIsRefusedAndTheNextStartShowsTheTraining()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 13);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// the troops to train, each up to what the resources allow (Barracks.trainMax)
				Shown(KBN.Datas.getArString("unitName.u1"));
				// The first row shows the most the resources allow for unit type 1.
				Shown(Barracks.instance().trainMax(1).ToString());
				TypeCount(player, MaxButton(0), 50);
				TypeCount(player, MaxButton(1), 30);
				// the keyboard's Done: the time of the two counts (Barracks.trainTime), which the queue gets
				player.Type("\n");
				player.Frames(5);
				// Each count's own time, so the form's total is their sum.
				long supply = (long)Barracks.instance().trainTime(1, 50);
				long militia = (long)Barracks.instance().trainTime(2, 30);
				Shown(KBN.Datas.getArString("Common.Time") + ": " + _Global.timeFormatStr(supply + militia));
				Click(player, LastShown(KBN.Datas.getArString("Common.Train")), 90);
				output.WriteLine(player.Screen());
				foreach (Barracks.TrainInfo queued in Barracks.instance().Queue.GetTraiQueue())
				{
					// The 50 entry is the first row's and the other the second's; each must carry
					// its own time.
					Assert.Equal(queued.quant == 50 ? supply : militia, queued.needed);
				}
				// both in the city's one queue (two barracks: two places), on the Training tab: the
				// second waits for the first
				Assert.True(player.Click(KBN.Datas.getArString("OpenBarracks.Training")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				Shown(KBN.Datas.getArString("unitName.u1"));
				Shown(KBN.Datas.getArString("unitName.u2"));
				Shown(KBN.Datas.getArString("Common.Train") + ":50");
				Shown(KBN.Datas.getArString("OpenBarracks.TroopsWaitTraining"));
				// a third type: the game's message
				Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
				player.Frames(20);
				// The third row's max button is the third troop type.
				TypeCount(player, MaxButton(2), 10);
				Click(player, LastShown(KBN.Datas.getArString("Common.Train")), 60);
				Shown(KBN.Datas.getArString("Error.NoTrainSlot"));
				Assert.Empty(EngineHost.Errors);
				// the next start reaches the main screen; its progress list shows the training
				player = Start(server);
				output.WriteLine(player.Screen());
				RowShown(KBN.Datas.getArString("unitName.u1"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void DismissingTroopsTakesThemFromTheCity()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 13);
				Assert.True(player.Click(KBN.Datas.getArString("OpenBarracks.MyTroops")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				long owned = Units(server, 1);
				Shown(owned.ToString());
				TypeCount(player, MaxButton(0), 10);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Dismiss")));
				player.Frames(90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "dismissUnits");
				Assert.Equal(owned - 10, Units(server, 1));
				Shown((owned - 10).ToString());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TheWallBuildsDefencesUpToItsRoom()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 19);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				int cityId = global::GameMain.instance().getCurCityId();
				// This is the wall's room in the city; "6_1" is passed as it stands.
				int room = global::Walls.instance().getWallSpace(cityId, "6_1");
				int crossbows = (int)global::Walls.instance().trainMax(53);
				// Below 999, typing 999 is sure to be more than may be built.
				Assert.True(crossbows < 999);
				// more than the wall holds: the count stops at the wall's room
				TypeCount(player, MaxButton(0), 999);
				TypeCount(player, MaxButton(1), 10);
				// The first row's count now reads the cap, not the 999 typed.
				Shown(crossbows.ToString());
				Click(player, LastShown(KBN.Datas.getArString("Common.Train")), 90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "fortify");
				ShownStart(KBN.Datas.getArString("Wall.Space") + ": " + _Global.NumFormat(room) + "/" + _Global.NumFormat(room));
				// Once the wall is full, no more of type 53 can be trained.
				Assert.Equal(0, (int)global::Walls.instance().trainMax(53));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// Academy, Research, a technology's page (the row n of the list).
		private UnityPlayer.Player OpenTechnology(UnityPlayer.Player player, string name)
		{
			Assert.True(player.Click(KBN.Datas.getArString("Common.Research")));
			player.Frames(20);
			DrawnControl row = ShownStart(name + " (");
			// The click lands 5 points inside the row's top left corner.
			player.Click(row.rect.x + 5, row.rect.y + 5);
			player.Frames(20);
			return player;
		}

		[Fact]
		public void ResearchRunsWithItsTimerAndASecondIsRefused()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenTechnology(OpenBuilding(Start(server), 11), KBN.Datas.getArString("techName.t3"));
				output.WriteLine(player.Screen());
				long time = Research.getResearchAloneTime(3, 0);
				Shown(KBN.Datas.getArString("Common.Time") + ":" + _Global.timeFormatStr(time));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Research")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				ShownStart(KBN.Datas.getArString("Common.TimeRemining"));
				// the server queued it for the time the client counts
				Research.ResearchQueueElement q = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, global::GameMain.instance().getCurCityId());
				// The server's queue entry spans exactly the time the client showed.
				Assert.Equal(time, q.endTime - q.startTime);
				// back, another technology: refused with the game's message
				DrawnControl back = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.interactive && c.rect.x == 10 && c.rect.y == 160; });
				Click(player, back, 20);
				DrawnControl row = ShownStart(KBN.Datas.getArString("techName.t4") + " (");
				player.Click(row.rect.x + 5, row.rect.y + 5);
				player.Frames(20);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Research")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Shown(KBN.Datas.getArString("ResearchModal.QueueFull"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void SpeedUpOfAResearchTakesAnItemsTime()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenTechnology(OpenBuilding(Start(server), 11), KBN.Datas.getArString("techName.t5"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Research")));
				player.Frames(60);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Speedup")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// the speed-up items the player has: the 1-minute item takes a minute off, one item less
				Research.ResearchQueueElement q = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, global::GameMain.instance().getCurCityId());
				long before = q.endTime;
				long count = MyItems.instance().countForItem(1);
				Shown(KBN.Datas.getArString("Common.Own") + ": " + count);
				DrawnControl name = Shown(KBN.Datas.getArString("itemName.i1"));
				DrawnControl use = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.interactive && c.text == KBN.Datas.getArString("Common.Use_button") && Math.Abs(c.rect.y - name.rect.y - 45) < 20; });
				Click(player, use, 90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "speedupResearch");
				Assert.Equal(count - 1, MyItems.instance().countForItem(1));
				Shown(KBN.Datas.getArString("Common.Own") + ": " + (count - 1));
				q = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, global::GameMain.instance().getCurCityId());
				// The 1-minute item moves the end 60 seconds earlier.
				Assert.Equal(before - 60, q.endTime);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ALevelOneBuildingOffersUpgradeAndBuildNowRaisesItForGems()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 22);
				output.WriteLine(player.Screen());
				global::Building.BuildingInfo info = Building.instance().buildingInfo(Building.instance().getPositionForType(22), 22);
				Shown(KBN.Datas.getArString("ModalBuild.ManualUpgrade"));
				Assert.Null(EngineHost.FindControl(KBN.Datas.getArString("Common.PrestigeBtn")));
				long gems = Payment.instance().Gems;
				Assert.True(player.Click(KBN.Datas.getArString("ModalBuild.InstantBuild")));
				player.Frames(90);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "construct");
				ShownStart(info.buildName + " " + KBN.Datas.getArString("Common.Lv") + (info.curLevel + 1));
				Assert.True(Payment.instance().Gems < gems);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void SpeedUpOfATrainingTakesAnItemAndTooFewGemsShowTheGamesMessage()
		{
			// The player starts with only 10 gems.
			GameServer.Server server = StartServerWithGems(10);
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 13);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
				player.Frames(20);
				Click(player, MaxButton(0), 10);
				Click(player, LastShown(KBN.Datas.getArString("Common.Train")), 90);
				Assert.True(player.Click(KBN.Datas.getArString("OpenBarracks.Training")));
				player.Frames(20);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Speedup")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Barracks.TrainInfo train = Barracks.instance().Queue.First();
				long before = train.endTime;
				// the 15-minute item
				DrawnControl name = Shown(KBN.Datas.getArString("itemName.i2"));
				DrawnControl use = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.interactive && c.text == KBN.Datas.getArString("Common.Use_button") && Math.Abs(c.rect.y - name.rect.y - 45) < 20; });
				Click(player, use, 90);
				StartTests.WaitForRequest(player, server, "speedupTraining");
				// The 15-minute item moves the end 15 * 60 = 900 seconds earlier.
				Assert.Equal(before - 15 * 60, Barracks.instance().Queue.First().endTime);
				// finishing now costs more gems than the player has: the game's message
				int cost = SpeedUp.instance().getTotalGemCost((int)Barracks.instance().Queue.First().timeRemaining);
				// With more than 10 gems needed, the player cannot pay.
				Assert.True(cost > 10);
				// the menu's button reads the cost of the time left after the item (its queue item is the queue's)
				Click(player, Shown(cost + " " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish")), 30);
				output.WriteLine(player.Screen());
				Shown(KBN.Datas.getArString("Error.NeedCash"));
				// The refusal comes from the client; no speedupUseGems reaches the server.
				Assert.Equal(0, StartTests.RequestCount(server, "speedupUseGems"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void SpeedUpOfABuildFinishesItForGems()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 13);
				global::Building.BuildingInfo info = Building.instance().buildingInfo(Building.instance().getPositionForType(13), 13);
				Assert.True(player.Click(KBN.Datas.getArString("ModalBuild.ManualUpgrade")));
				player.Frames(60);
				// the upgrade runs in the chrome's progress list; the building's page speeds it up
				output.WriteLine(player.Screen());
				RowShown(info.buildName);
				OpenBuilding(player, 13);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Speedup")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// Finish now for the gems of the time left: the building's level goes up, the gems down
				int cityId = global::GameMain.instance().getCurCityId();
				QueueItem build = BuildingQueueMgr.instance().first(cityId) as QueueItem;
				long gems = Payment.instance().Gems;
				// The cost is taken from the client's time left; the button's text starts with it
				// and a space.
				int cost = SpeedUp.instance().getTotalGemCost((int)build.timeRemaining);
				Click(player, ShownStart(cost + " "), 120);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "speedupUseGems");
				ShownStart(info.buildName + " " + KBN.Datas.getArString("Common.Lv") + (info.curLevel + 1));
				// Exactly the shown cost is taken.
				Assert.Equal(gems - cost, Payment.instance().Gems);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A wall training finished by a speed-up: the seed update's fortifications reach the wall's
		// Train tab (the owned count and the room).
		[Fact]
		public void AWallTrainingFinishedByASpeedUpReachesTheTrainCounts()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenBuilding(Start(server), 19);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
				player.Frames(20);
				string owned = KBN.Datas.getArString("Common.Owned") + ": " + KBN.Datas.getArString("fortName.f53") + " ";
				// Before the training there are 20 of type 53; after it, the tab should read 21.
				ShownStart(owned + "20,");
				TypeCount(player, MaxButton(0), 1);
				Click(player, LastShown(KBN.Datas.getArString("Common.Train")), 90);
				StartTests.WaitForRequest(player, server, "fortify");
				// the main screen's row of the training, its Speed Up, the 1-minute item
				player.Click(50, 50);
				player.Frames(30);
				player.Click(429, 125);
				player.Frames(60);
				DrawnControl name = Shown(KBN.Datas.getArString("itemName.i1"));
				DrawnControl use = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.interactive && c.text == KBN.Datas.getArString("Common.Use_button") && Math.Abs(c.rect.y - name.rect.y - 45) < 20; });
				Click(player, use, 90);
				StartTests.WaitForRequest(player, server, "speedupFortifying");
				// the wall again: its Train tab reads the new count once the seed update has come
				bool shown = false;
				// There are up to 20 tries, each reopening the wall and waiting 500 ms, for the
				// seed update to arrive.
				for (int i = 0; i < 20 && !shown; i++)
				{
					OpenBuilding(player, 19);
					Assert.True(player.Click(KBN.Datas.getArString("Common.Train")));
					player.Frames(20);
					// the room counts the slot too while its end is ahead of the client's clock (set to
					// the server's by each answer)
					shown = EngineHost.FindControl(KBN.Datas.getArString("Common.Owned") + ": " + KBN.Datas.getArString("fortName.f53") + " 21, " + KBN.Datas.getArString("fortName.f60") + " 0") != null
						&& EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith(KBN.Datas.getArString("Wall.Space") + ": 21/"); }) != null;
					if (!shown)
					{
						// Back to the main screen before the next try, so the next OpenBuilding
						// starts from there.
						player.Click(50, 50);
						player.Frames(10);
						System.Threading.Thread.Sleep(500);
					}
				}
				output.WriteLine(player.Screen());
				Assert.True(shown, string.Join("\n", EngineHost.Errors));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
