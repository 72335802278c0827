using System;
using KBN;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The world's jobs by clicks from the start: marches that come home with their report, the rally
	// point's march without a target and its recall, the coordinate bar and bookmarks, teleport and
	// truce, the watchtower and the war hall; then the game's checks they rest on.
	[Collection("Engine")]
	public class WorldTests : IDisposable
	{
		private readonly ITestOutputHelper output;

		public WorldTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// Each test's game quits as the game restarts itself, so that a test after it that resets
		// the engine without a game (WidgetTests) leaves no game half ended for the next start.
		public void Dispose()
		{
			// Without this, the next test's start would meet a game left running.
			if (GameMain.singleton != null)
			{
				GameMain.singleton.restartGame();
				// Clearing the singleton makes the next start build a new game instead of reusing
				// this one.
				GameMain.singleton = null;
			}
		}

		// Clicks the "+" of a troop's line in the march menu (the line reads "<name>  n / owned").
		private static void More(UnityPlayer.Player player, string line)
		{
			DrawnControl c = EngineHost.FindControl(line);
			Assert.NotNull(c);
			// The "+" sits at x 555, 20 pixels below the top of the line's label. One click takes
			// a tenth of the troops at home.
			player.Click(555, c.rect.y + 20);
			player.Frames(2);
		}

		// Marches run on the server's clock: from here frames run in real time and the game's clock
		// takes the server's from a seed update (the fast frames of the start ran it ahead).
		private static void InStep(UnityPlayer.Player player)
		{
			player.RealTime = true;
			UpdateSeed.instance().update_seed_ajax_Force();
			player.Frames(10);
		}

		private static int Units(int unitId)
		{
			// The seed keys the player's city as "city10001" and its troops as "unt" plus the id:
			// 2 is militiamen, 3 is scouts.
			return _Global.INT32(GameMain.instance().getSeed()["units"]["city10001"]["unt" + unitId]);
		}

		// The text on a view's row: the label right of the row's name on its line.
		private static string RowValue(string name)
		{
			DrawnControl n = EngineHost.FindControl(name);
			Assert.NotNull(n);
			// The value is the first control drawn on exactly the same y and to the right of the
			// name. Null when the row has none.
			DrawnControl v = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c != n && c.text != null && c.rect.y == n.rect.y && c.rect.x > n.rect.x; });
			return v != null ? v.text : null;
		}

		// From the rally point: March Troops, the target's X and Y typed, the march type (a key).
		private static void Target(UnityPlayer.Player player, string x, string y, string type)
		{
			Assert.True(player.Click(Datas.getArString("OpenRallyPoint.MarchTroops")));
			player.Frames(30);
			// The X field; each field is clicked and given two frames to take focus before typing.
			player.Click(170, 185);
			player.Frames(2);
			player.Type(x);
			player.Click(380, 185);
			player.Frames(2);
			player.Type(y);
			player.Frames(2);
			// The march type's button is found by its localised text, so callers pass a string
			// key.
			Assert.True(player.Click(Datas.getArString(type)));
			player.Frames(5);
		}

		// The rally point (slot 6) of the city.
		private static UnityPlayer.Player OpenRallyPoint(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click(Datas.getArString("Common.City")));
			player.Frames(30);
			// Slot 6, the rally point.
			player.Click(55, 250);
			player.Frames(30);
			return player;
		}

		[Fact]
		public void AScoutComesHomeAndItsReportArrivesInTheSameSession()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				InStep(player);
				Assert.True(player.Click(Datas.getArString("Common.World")));
				player.Frames(30);
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				Assert.True(player.Click(Datas.getArString("Common.Scout")));
				player.Frames(30);
				More(player, "Scout  0 / 40");
				// One "+" takes 4 of the 40 scouts.
				Assert.True(player.Click(Datas.getArString("Common.March") + " (4)"));
				player.Frames(10);
				// The 4 scouts leave the city's count as soon as the march is sent.
				Assert.Equal(36, Units(3));
				// 5 seconds there, 5 back: the seed updates bring the march home and the report
				player.Frames(400);
				Assert.Equal(40, Units(3));
				Assert.True(player.Click(Datas.getArString("MainChrome.MessagesTab_Title")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// The reports tab is clicked by the text it reads here.
				Assert.True(player.Click("Report(2)"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Scout report (116,250)"));
			}
			finally
			{
				server.Stop();
			}
		}
	
		// The rally point's March opens the march menu without a target: X and Y typed, Reinforce
		// chosen; the march is listed, viewed (its general) and, once encamped, recalled.
		[Fact]
		public void TheRallyPointSendsAReinforcementAndRecallsIt()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenRallyPoint(server);
				InStep(player);
				Target(player, "116", "250", "Common.Reinforce");
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Common.Target")));
				More(player, "Scout  0 / 40");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (4)"));
				player.Frames(10);
				Assert.True(player.Click(Datas.getArString("OpenRallyPoint.TroopMovement")));
				player.Frames(5);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("(116,250)"));
				// there in 5 seconds: encamped at Ashford (its row follows: no "Marching(00:00:00)"), then recalled
				player.Frames(240);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Common.Defending")));
				Assert.False(StartTests.Shows(Datas.getArString("Common.Marching") + "(00:00:00)"));
				// The march's row in Troop Movement opens its view, which asks the server for the
				// march (fetchMarch).
				player.Click(540, 215);
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "fetchMarch");
				// the march's general (the server keeps its knightName) and its state: encamped
				Assert.True(StartTests.Shows(Datas.getArString("Common.General") + ": " + General.singleton.getKnightShowNameById(101)));
				Assert.True(StartTests.Shows(Datas.getArString("Common.Type") + ": " + Datas.getArString("Common.Reinforce")));
				Assert.True(StartTests.Shows("x4"));
				Assert.True(player.Click(Datas.getArString("Common.Recall")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "undefend");
				// on the way home (the server's march), back in 5 seconds with its 4 scouts
				Assert.Equal("8", _Global.GetString(GameMain.instance().getSeed()["outgoing_marches"]["c10001"]["m1"]["marchStatus"]));
				player.Frames(330);
				// All 40 scouts are home again.
				Assert.Equal(40, Units(3));
			}
			finally
			{
				server.Stop();
			}
		}
	
		// The rally point (level 2) lets two marches out at once: a third is refused with the
		// game's message (Attack.checkOverMarch), and the server keeps two.
		[Fact]
		public void AThirdMarchIsRefusedWhenTheRallyPointsSlotsAreInUse()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				InStep(player);
				Assert.True(player.Click(Datas.getArString("Common.World")));
				player.Frames(30);
				// a "+" takes a tenth of the militiamen at home: 25, then 22, then 20
				int home = 250;
				for (int i = 0; i < 3; i++)
				{
					Assert.True(player.Click("Ashford"));
					player.Frames(5);
					Assert.True(player.Click(Datas.getArString("Common.Attack")));
					player.Frames(20);
					More(player, "Militiaman  0 / " + home);
					Assert.True(player.Click(Datas.getArString("Common.March") + " (" + home / 10 + ")"));
					player.Frames(20);
					// Only the first two marches leave, so after the second the count stays 203
					// for the third line's label.
					if (i < 2)
						home -= home / 10;
				}
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("ModalAttack.OverMarch")));
				// The refused third march takes no troops: 250 - 25 - 22 = 203.
				Assert.Equal(203, Units(2));
				// The refused march never reaches the server: only two march requests arrive.
				StartTests.WaitForRequest(player, server, "march", 2);
				Assert.Equal(2, StartTests.RequestCount(server, "march"));
			}
			finally
			{
				server.Stop();
			}
		}

		// The coordinate bar: X and Y typed, Search centres the map there; the tile's pop-up
		// bookmarks it, the bar's Bookmark lists it and a click goes back to it.
		[Fact]
		public void TheCoordinateBarSearchesATileAndItsBookmarkLeadsBack()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.World")));
				player.Frames(60);
				// The coordinate bar's X field, then its Y field at 195, 80.
				player.Click(75, 80);
				player.Frames(2);
				player.Type("116");
				player.Click(195, 80);
				player.Frames(2);
				player.Type("250");
				Assert.True(player.Click(Datas.getArString("Common.Search")));
				player.Frames(60);
				Assert.True(StartTests.Shows("(116,250)"));
				Assert.True(player.Click("[Ashford]"));
				player.Frames(5);
				// the pop-up's Bookmark (the bar has one too)
				player.Click(510, 688);
				player.Frames(30);
				StartTests.WaitForRequest(player, server, "tileBookmark");
				Assert.True(StartTests.Shows(Datas.getArString("bookmark.BookmarkSaved")));
				Assert.True(player.Click(Datas.getArString("Common.MyCity")));
				player.Frames(60);
				Assert.True(StartTests.Shows("[Stonehaven]"));
				// The bar's Bookmark button.
				player.Click(490, 80);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Bookmark.Bookmarks")));
				Assert.True(StartTests.Shows("Ashford"));
				Assert.True(player.Click("Ashford"));
				player.Frames(60);
				Assert.True(StartTests.Shows("[Ashford]"));
			}
			finally
			{
				server.Stop();
			}
		}

		// Items: a peace dove starts a truce (doveOut.php), the Advanced Teleport moves the city to
		// the tile typed (relocate.php); the world map and its bar show it there.
		[Fact]
		public void APeaceDoveAndATeleportFromTheItems()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.Inventory")));
				player.Frames(60);
				Assert.True(StartTests.Shows("Peace Dove (12h)"));
				// Use on the Peace Dove's line.
				player.Click(540, 600);
				player.Frames(30);
				StartTests.WaitForRequest(player, server, "doveOut");
				Assert.True(StartTests.Shows(Datas.getArString("ToastMsg.UseItem")));
				// The truce ends in the future once the dove is used.
				Assert.True(_Global.INT64(GameMain.instance().getSeed()["player"]["truceExpireUnixTime"]) > GameMain.unixtime());
				// the Advanced Teleport's Use: the new coordinates (the fields start at 1: typed on)
				player.Click(540, 820);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("Common.CurrentCoordinates") + "\n(120, 245)"));
				player.Click(185, 470);
				player.Frames(2);
				// The field already holds 1, so typing 18 makes 118; Y becomes 150 the same way.
				player.Type("18");
				player.Click(425, 470);
				player.Frames(2);
				player.Type("50");
				player.Frames(2);
				Assert.True(player.Click(Datas.getArString("Common.Submit")));
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("Common.OK_Button")));
				player.Frames(200);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "relocate");
				Assert.True(StartTests.Shows("[Stonehaven]"));
				Assert.Equal("118", StartTests.RightOf(EngineHost.FindControl("X")).text);
				Assert.Equal("150", StartTests.RightOf(EngineHost.FindControl("Y")).text);
				// The seed's city keeps the new X under "a0", "a2" as a string.
				Assert.Equal("118", _Global.GetString(GameMain.instance().getSeed()["cities"]["a0"]["a2"]));
			}
			finally
			{
				server.Stop();
			}
		}

		// A player whose beginner protection is in its last hours (the --beginner start): the first
		// seed update (the event board, slot 33, asks one) offers its extension in BuyPeacePopMenu,
		// with the chrome's protection buff running; Buy goes to the store and ends unpaid, the
		// protection unchanged; the offer is made once a sign-in.
		[Fact]
		public void TheTruceOfferBeforeTheBeginnersProtectionEnds()
		{
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), GameServer.Server.DefaultDataDir());
			// Beginner is set before Start, so the server's seed carries the beginner protection
			// from the first request.
			server.Beginner = true;
			server.Start();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				long ends = _Global.INT64(GameMain.instance().getSeed()["player"]["beginnerProtectionExpireUnixTime"]);
				// More than 11 hours left, which the offer's text rounds to 12.
				Assert.True(ends > GameMain.unixtime() + 11 * 3600);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				// the castle (level 4): upgrading it to 5 ends the protection, which the game says first
				player.Click(55, 160);
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("Common.Details")));
				player.Frames(10);
				output.WriteLine(player.Screen());
				Assert.True(player.Click(Datas.getArString("ModalBuild.ManualUpgrade")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// Only the start is matched; the message goes on past it.
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith("A castle at level 5 ends your beginner's protection"); }));
				Assert.True(player.Click(Datas.getArString("Common.Cancel")));
				player.Frames(10);
				player.Click(50, 50);
				player.Frames(20);
				// Cancel sent no upgrade, so the protection still stands for the offer.
				Assert.Equal(0, StartTests.RequestCount(server, "construct"));
				// The event board (slot 33) asks for the seed update that brings the offer.
				player.Click(373, 610);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(MenuMgr.getInstance().hasMenuByName("BuyPeacePopMenu"));
				Assert.True(StartTests.Shows("Your beginner's protection ends in 12 hours. Extend it by 3 days and no one can attack your city."));
				Assert.True(StartTests.Shows("Beginner's protection +3 days"));
				Assert.True(StartTests.Shows("50%"));
				Assert.True(StartTests.Shows(Datas.getArString("PopUpInfor.ButtonIgnore")));
				// Buy is clicked by its price; the store returns unpaid.
				Assert.True(player.Click("$1.99"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.False(MenuMgr.getInstance().hasMenuByName("BuyPeacePopMenu"));
				Assert.True(StartTests.Shows("The purchase was not paid."));
				// An unpaid purchase leaves the protection's end where it was.
				Assert.Equal(ends, _Global.INT64(GameMain.instance().getSeed()["player"]["beginnerProtectionExpireUnixTime"]));
				// the next update makes no second offer
				Assert.True(player.Click(Datas.getArString("Common.OK_Button")));
				// A forced update makes no second offer: it is made once a sign-in.
				UpdateSeed.instance().update_seed_ajax_Force();
				player.Frames(30);
				Assert.False(MenuMgr.getInstance().hasMenuByName("BuyPeacePopMenu"));
			}
			finally
			{
				server.Stop();
			}
		}

		// The watchtower (slot 12, level 5) lists the attack the server sends at the city: who, how
		// many, the general's level.
		[Fact]
		public void TheWatchtowerListsTheIncomingAttack()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				// Slot 12, the watchtower.
				player.Click(55, 340);
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("WatchTower.IncomingAttacks")));
				player.Frames(30);
				Assert.True(StartTests.Shows(Datas.getArString("WatchTower.IncomingAttacks") + ": 1"));
				Assert.True(StartTests.Shows("Draven (None)"));
				Assert.True(player.Click(Datas.getArString("Common.View")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Equal("100", RowValue(Datas.getArString("WatchTower.ArmySize")));
				Assert.Equal("4", RowValue(Datas.getArString("WatchTower.GeneralLevel")));
			}
			finally
			{
				server.Stop();
			}
		}

		// The title of the rally's row in the main screen's progress list (null when none).
		private static DrawnControl RallyRow()
		{
			// Rows start at y 100, below the resources, so only the progress list is searched. The
			// game writes the target's coordinates with a space after "(".
			return EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.text.StartsWith("Rallying ( 116,250) 00:") && c.rect.y >= 100; });
		}

		// A member of Iron Wolves rallies on Ashford from its tile pop-up (Rally: the march menu's rally
		// times); the war hall's Rally tab lists the rally (target, troops, marches) and its details
		// show the initiator's march once while the list is asked again, Join closed to him; its back
		// button returns to the Rally tab.
		[Fact]
		public void ARallyFromTheMapIsListedInTheWarHall()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// Joining the alliance before Play puts the membership in the first seed, which a
				// rally needs.
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.World")));
				// The map is given time to load its tiles before a tile is clicked.
				player.Frames(200);
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				Assert.True(player.Click(Datas.getArString("WarHall.Rally")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Rally Time"));
				// A 10-minute rally: the war hall's waiting time reads 00:09: a moment later.
				Assert.True(player.Click("10Min"));
				player.Frames(5);
				More(player, "Militiaman  0 / 250");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (25)"));
				player.Frames(30);
				// the rally's row under the resources: its title with the time left
				Assert.NotNull(RallyRow());
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				// Slot 13, the war hall.
				player.Click(161, 340);
				player.Frames(60);
				Assert.True(player.Click(Datas.getArString("WarHall.Rally")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Target: Corwin"));
				// 25 militiamen gathered of the rally's 4,000.
				Assert.True(StartTests.Shows("Solt: 25/4000"));
				Assert.True(StartTests.Shows("March size: 1/2"));
				Assert.True(EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith("Waiting: 00:09:"); }));
				// the row of the player's rally (Helga's, of the alliance, is listed too)
				player.Click(200, EngineHost.FindControl("Target: Corwin").rect.y);
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "getRallyDetail");
				Assert.True(StartTests.Shows("Initator: Aldric"));
				Assert.True(StartTests.Shows("Troop:25"));
				// The initiator cannot join his own rally.
				Assert.False(EngineHost.FindControl(Datas.getArString("WarHall.Jion")).enabled);
				// the list is asked again every 3 s while the rally gathers: the details stay as they are
				player.Frames(200);
				// Exactly one "Troop:25" after the reloads: the list's refresh must not redraw or
				// add the details.
				Assert.Equal(1, EngineHost.DrawList.FindAll(delegate(DrawnControl c) { return c.text == "Troop:25"; }).Count);
				// The details' back button.
				player.Click(65, 190);
				player.Frames(30);
				Assert.False(StartTests.Shows("Initator: Aldric"));
				Assert.True(StartTests.Shows("Target: Corwin"));
				// back on the main screen, the rally's row offers Stop (its ProgressSlot's button): it
				// ends the rally (rally.php), the row goes and the troops are home
				for (int i = 0; i < 4 && MenuMgr.getInstance().hasMenuByName("WarHallBuilding"); i++)
				{
					player.Click(50, 50);
					player.Frames(20);
				}
				// The 25 militiamen are out with the rally: 250 - 25 = 225.
				Assert.Equal(225, Units(2));
				// the row's Stop: the March_Stop button at the row's left
				Rect row = RallyRow().rect;
				// The Stop button lies 28 pixels right of the screen edge and 28 below the row's
				// top.
				player.Click(28, row.y + 28);
				player.Frames(150);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "rally");
				Assert.Null(RallyRow());
				// the click stayed on the row: the cottage under it did not open
				Assert.False(MenuMgr.getInstance().hasMenuByName("StandardBuilding"));
				// The troops' return shows in the count only after a seed update.
				UpdateSeed.instance().update_seed_ajax_Force();
				player.Frames(10);
				Assert.Equal(250, Units(2));
			}
			finally
			{
				server.Stop();
			}
		}

		// Helga's rally on Ravenmoor (data/map.json) in the war hall of a member of Iron Wolves: its
		// details and Join (the march menu for the rally's city); outside the Alliance vs Alliance
		// event (the client ends a joining march then) the server refuses the march and the rally
		// stays as it was.
		[Fact]
		public void AMemberSeesARallyOfTheAllianceAndItsJoin()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				player.Click(161, 340);
				player.Frames(60);
				Assert.True(player.Click(Datas.getArString("WarHall.Rally")));
				player.Frames(30);
				Assert.True(StartTests.Shows("Target: Draven"));
				Assert.True(StartTests.Shows("Solt: 450/12000"));
				player.Click(200, EngineHost.FindControl("Target: Draven").rect.y);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Initator: Helga"));
				Assert.True(StartTests.Shows("Troop:450"));
				Assert.True(player.Click(Datas.getArString("WarHall.Jion")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Target: (131,239)"));
				More(player, "Militiaman  0 / 250");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (25)"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("Rallies are joined during the Alliance vs Alliance event."));
				// The refused join takes no militiamen.
				Assert.Equal(250, Units(2));
				Assert.True(player.Click(Datas.getArString("Common.OK_Button")));
				player.Frames(10);
				// the rally as it was
				player.Click(550, 70);
				player.Frames(30);
				player.Click(65, 190);
				player.Frames(30);
				// The rally's march count stands as before the refused join.
				Assert.True(StartTests.Shows("March size: 1/4"));
			}
			finally
			{
				server.Stop();
			}
		}

		// The war hall (slot 13) opens with its building details and its rallies tab.
		[Fact]
		public void TheWarHallOpens()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				player.Click(161, 340);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows("War Hall Lv1 Prestige 1"));
				Assert.True(StartTests.Shows(Datas.getArString("WarHall.Rally")));
				StartTests.WaitForRequest(player, server, "getRallyList");
			}
			finally
			{
				server.Stop();
			}
		}

		// Frames until the screen shows what is looked for (at most the frames given); on failure the
		// errors and the screen go to the output.
		private bool Until(UnityPlayer.Player player, Func<bool> seen, int frames)
		{
			// The check runs every 10 frames, so up to the frames given, rounded up to a tenth.
			// The check after the loop reads the last state.
			for (int i = 0; i < frames && !seen(); i += 10)
				player.Frames(10);
			if (seen())
				return true;
			output.WriteLine(string.Join("\n", EngineHost.Errors));
			output.WriteLine(player.Screen());
			return false;
		}

		// The rally point's March lists the game's march types; a Transport carries the resources
		// typed in its fields (no more than its troops' load: 8 scouts carry 40) to Helga's Wolfden,
		// the player in her Iron Wolves: the city's gold goes with it, its row reads Transport, and
		// its report reads the load.
		[Fact]
		public void ATransportCarriesTheTypedResourcesAndItsReportReadsThem()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = OpenRallyPoint(server);
				InStep(player);
				Target(player, "131", "239", "Common.Transport");
				Assert.True(StartTests.Shows(Datas.getArString("Common.Reassign")));
				DrawnControl gold = EngineHost.FindControl(Datas.getArString("ResourceName.a0"));
				// The resource's input field lies 50 right and 45 below its label.
				player.Click(gold.rect.x + 50, gold.rect.y + 45);
				player.Frames(2);
				// The "\n" is the keyboard's Done, which ends the typing.
				player.Type("25\n");
				// the food field tapped a moment after the keyboard's Done
				player.Frames(5);
				DrawnControl food = EngineHost.FindControl(Datas.getArString("ResourceName.a1"));
				player.Click(food.rect.x + 50, food.rect.y + 45);
				player.Frames(2);
				player.Type("15\n");
				player.Frames(2);
				More(player, "Scout  0 / 40");
				// The second "+" makes 8 scouts, whose load of 40 holds 25 gold + 15 food exactly.
				More(player, "Scout  4 / 40");
				output.WriteLine(player.Screen());
				Assert.True(player.Click(Datas.getArString("Common.March") + " (8)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows(Datas.getArString("ToastMsg.MarchSent")); }, 60));
				Assert.True(player.Click(Datas.getArString("OpenRallyPoint.TroopMovement")));
				player.Frames(5);
				Assert.True(StartTests.Shows(Datas.getArString("Common.Transport")));
				Assert.True(StartTests.Shows("(131,239)"));
				// there in 5 s, home in 5 more with its 8 scouts; the report comes with it
				Assert.True(Until(player, delegate() { return Units(3) == 40; }, 600));
				// the 25 gold left with it (12,500 and the tax since the start)
				Assert.InRange(Resource.instance().getCountForType(0, 10001), 12475, 12575);
				player.Click(50, 50);
				player.Frames(10);
				Assert.True(player.Click(Datas.getArString("MainChrome.MessagesTab_Title")));
				player.Frames(60);
				Assert.True(player.Click("Report(2)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows("Transport report (131,239)"); }, 60));
				Assert.True(player.Click("Transport report (131,239)"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				output.WriteLine(string.Join("\n", EngineHost.Errors));
				Assert.True(StartTests.Shows(Datas.getArString("ModalMessagesViewReports.TransportTo")));
				Assert.True(StartTests.Shows(" (131,239)"));
				// the load under its title: 25 gold and 15 food
				DrawnControl load = StartTests.Below(EngineHost.FindControl(Datas.getArString("ModalMessagesViewReports.TransportSuccessfull").ToUpper()));
				Assert.Equal("25", load.text);
				Assert.Equal("15", StartTests.RightOf(load).text);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A reinforcement recalled after it has waited at Ashford turns home: its row counts down the
		// way back (5 s), not the time since it left. A new start while it waits shows its row on the
		// main screen (the seed's marches), whose Recall turns it home.
		[Fact]
		public void ARecalledMarchCountsDownItsWayHome()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenRallyPoint(server);
				InStep(player);
				Target(player, "116", "250", "Common.Reinforce");
				More(player, "Scout  0 / 40");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (4)"));
				player.Frames(10);
				Assert.True(player.Click(Datas.getArString("OpenRallyPoint.TroopMovement")));
				Assert.True(Until(player, delegate() { return StartTests.Shows(Datas.getArString("Common.Defending")); }, 600));
				// encamped for a while (15 s), then a new start and the main screen's row recalls it
				player.Frames(450);
				player = StartTests.Play(server.Url, 600);
				InStep(player);
				// The encamp status with X, Y and the troops as a string.
				string camp = Datas.getArString("March.EncampStatus", new object[] { 116, 250, "4" });
				Assert.True(Until(player, delegate() { return StartTests.Shows(camp); }, 90));
				Assert.True(player.Click(Datas.getArString("Common.Recall")));
				// Under ten seconds of the way home; the time since it left would be over 15 s.
				string back = Datas.getArString("Common.Returning") + " 00:00:0";
				Assert.True(Until(player, delegate() { return EngineHost.DrawList.Exists(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith(back); }); }, 90));
				output.WriteLine(player.Screen());
				Assert.True(Until(player, delegate() { return Units(3) == 40; }, 300));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A player who does nothing sees Draven's attack land: with the seed update that runs every
		// 30 s the chrome's might follows the troops lost, the watchtower's count goes to 0, and the
		// defence report in Messages reads the defence won.
		[Fact]
		public void AnIdlePlayerSeesAnIncomingAttackLandAndItsReport()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.RealTime = true;
				// The might before the attack lands, to compare against.
				string might = MightShown();
				Assert.NotNull(might);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				player.Click(55, 340);
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("WatchTower.IncomingAttacks")));
				player.Frames(30);
				Assert.True(StartTests.Shows(Datas.getArString("WatchTower.IncomingAttacks") + ": 1"));
				// An empty name closes the open menu.
				KBN.MenuMgr.instance.PopMenu(string.Empty);
				// about 80 s on the way, then the next seed update (at most 30 s)
				Assert.True(Until(player, delegate() { return MightShown() != null && MightShown() != might; }, 4500));
				player.Click(55, 340);
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("WatchTower.IncomingAttacks")));
				player.Frames(30);
				Assert.True(StartTests.Shows(Datas.getArString("WatchTower.IncomingAttacks") + ": 0"), player.Screen());
				KBN.MenuMgr.instance.PopMenu(string.Empty);
				player.Frames(10);
				Assert.True(player.Click(Datas.getArString("MainChrome.MessagesTab_Title")));
				player.Frames(60);
				// The tab is matched by its start, since the number after "Report(" varies.
				DrawnControl tab = EngineHost.DrawList.Find(delegate(DrawnControl c) { return c.text != null && c.text.StartsWith("Report("); });
				Assert.NotNull(tab);
				Assert.True(player.Click(tab.text));
				Assert.True(Until(player, delegate() { return StartTests.Shows("Defence report (120,245)"); }, 90));
				Assert.True(player.Click("Defence report (120,245)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows(Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyWin").ToUpper()); }, 150));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// The chrome's "Might ..." as drawn (null when the chrome is not on screen).
		private static string MightShown()
		{
			// The trailing space keeps the match to the chrome's "Might " line.
			DrawnControl c = EngineHost.DrawList.Find(delegate(DrawnControl d) { return d.text != null && d.text.StartsWith(Datas.getArString("Common.Might") + " "); });
			return c == null ? null : c.text;
		}

		// A 5-minute rally on Ashford leaves, fights (its troops on the world map) and turns home: its
		// row on the main screen reads the way home, counting down, until the militiamen are in; then
		// the row and its Troop Movement entry are gone and the survivors are counted once.
		[Fact]
		public void ARallysWayHomeIsShownUntilTheTroopsAreIn()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(Datas.getArString("Common.World")));
				player.Frames(200);
				Assert.True(player.Click("Ashford"));
				player.Frames(5);
				Assert.True(player.Click(Datas.getArString("WarHall.Rally")));
				player.Frames(30);
				Assert.True(player.Click("5Min"));
				player.Frames(5);
				More(player, "Militiaman  0 / 250");
				// The second click reads 25, so the rally sends 50.
				More(player, "Militiaman  25 / 250");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (50)"));
				player.Frames(30);
				Assert.NotNull(RallyRow());
				// a second rally, of 20 militiamen on Oakhold, where none of them survive
				player.Click(75, 80);
				player.Frames(2);
				player.Type("125");
				player.Click(195, 80);
				player.Frames(2);
				player.Type("243");
				Assert.True(player.Click(Datas.getArString("Common.Search")));
				player.Frames(60);
				Assert.True(player.Click("[Oakhold]"));
				player.Frames(5);
				Assert.True(player.Click(Datas.getArString("WarHall.Rally")));
				player.Frames(30);
				Assert.True(player.Click("5Min"));
				player.Frames(5);
				More(player, "Militiaman  0 / 200");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (20)"));
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("Common.City")));
				player.Frames(30);
				InStep(player);
				string back = Datas.getArString("Common.Returning");
				// the dead rally's row is over without an encampment or a way home
				Predicate<DrawnControl> dead = delegate(DrawnControl c) { return c.text != null && c.rect.y >= 100 && (c.text.Contains("(125,243)") || c.text.Contains("( 125,243)")); };
				// Only the status's first word, since the troop count is left empty.
				string camp = Datas.getArString("March.EncampStatus", new object[] { 125, 243, "" }).Split(' ')[0];
				bool camped = false;
				// Camping is latched across the polls. The wait ends once no row of the dead rally
				// is left; 30 * 420 frames is 420 s at 30 a second.
				Assert.True(Until(player, delegate() { camped = camped || EngineHost.DrawList.Exists(delegate(DrawnControl c) { return dead(c) && (c.text.StartsWith(camp) || c.text.StartsWith(back)); }); return !EngineHost.DrawList.Exists(dead); }, 30 * 420), player.Screen());
				Assert.False(camped, player.Screen());
				Predicate<DrawnControl> home = delegate(DrawnControl c) { return c.text != null && c.text.StartsWith(back) && c.text.Contains("00:") && c.rect.y >= 100; };
				Assert.True(Until(player, delegate() { return EngineHost.DrawList.Exists(home); }, 30 * 420));
				player.Frames(60);
				output.WriteLine(player.Screen());
				DrawnControl row = EngineHost.DrawList.Find(home);
				Assert.NotNull(row);
				string first = row.text;
				player.Frames(90);
				DrawnControl later = EngineHost.DrawList.Find(home);
				// A later row must read an earlier time as text, so the time counts down. A null
				// row means the march is already home.
				Assert.True(later == null || string.CompareOrdinal(later.text, first) < 0, first + " / " + (later != null ? later.text : ""));
				// the survivors are home on the server's clock: up to a minute and a half of real time
				int away = Units(2);
				System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
				// The server's clock runs in real seconds, so this loop waits on a stopwatch and
				// sleeps between frames.
				while (Units(2) <= away && waited.Elapsed.TotalSeconds < 90)
				{
					player.Frames(10);
					System.Threading.Thread.Sleep(100);
				}
				Assert.True(Units(2) > away, string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
				// once: the server's count as the next seed update tells it; the row and the rally
				// point's Troop Movement entry are gone
				int counted = Units(2);
				// The update is counted before it is forced, so the wait is for this update and
				// not an earlier one.
				int updates = StartTests.RequestCount(server, "updateSeed");
				UpdateSeed.instance().update_seed_ajax_Force();
				StartTests.WaitForRequest(player, server, "updateSeed", updates + 1);
				player.Frames(10);
				// The count is unchanged after the update: the survivors are not added a second
				// time.
				Assert.Equal(counted, Units(2));
				Assert.True(Until(player, delegate() { return !EngineHost.DrawList.Exists(home); }, 60));
				// (the game's queue lets the march go the second after its end)
				player.Frames(60);
				player.Click(55, 250);
				player.Frames(30);
				Assert.True(player.Click(Datas.getArString("OpenRallyPoint.TroopMovement")));
				player.Frames(10);
				Assert.False(StartTests.Shows("(116,250)") || StartTests.Shows("(125,243)"), player.Screen());
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A Transport goes to the player's own or its alliance's cities: one to Brenna's Oakhold (Iron
		// Oaks) from a member of Iron Wolves is refused, with the stand-in's reason on the screen.
		[Fact]
		public void ATransportToACityOutsideThePlayersAllianceIsRefused()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				AllianceTests.Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = OpenRallyPoint(server);
				InStep(player);
				Target(player, "125", "243", "Common.Transport");
				DrawnControl gold = EngineHost.FindControl(Datas.getArString("ResourceName.a0"));
				player.Click(gold.rect.x + 50, gold.rect.y + 45);
				player.Frames(2);
				player.Type("10\n");
				player.Frames(5);
				More(player, "Scout  0 / 40");
				Assert.True(player.Click(Datas.getArString("Common.March") + " (4)"));
				// The refusal comes from the server after the march request.
				Assert.True(Until(player, delegate() { return StartTests.Shows("Resources are transported only to your own cities and your alliance members' cities."); }, 60));
				// The refused march leaves all 40 scouts at home.
				Assert.Equal(40, Units(3));
				// The one march request reached the server and was refused.
				Assert.Equal(1, StartTests.RequestCount(server, "march"));
				// the refusal's OK: the march menu may send again
				Assert.True(player.Click(Datas.getArString("Common.OK_Button")));
				player.Frames(10);
				// The March button is enabled again after the refusal.
				Assert.True(EngineHost.FindControl(Datas.getArString("Common.March") + " (4)").enabled, player.Screen());
			}
			finally
			{
				server.Stop();
			}
		}

		// A Reassign moves troops to another of the player's cities (Ashgard, built on the plain at
		// (122,241)): its row reads Reassign, its troops stay there, and its report names both cities
		// in a header row that stays on the screen, and the troops.
		[Fact]
		public void AReassignMovesTroopsToThePlayersOtherCityAndItsReportReadsThem()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				// The second city is built before the start, so it is in the first seed.
				AllianceTests.Post(server, "buildCity", "cid=10001&tid=192122&cname=Ashgard&cityType=2");
				UnityPlayer.Player player = OpenRallyPoint(server);
				InStep(player);
				Target(player, "122", "241", "Common.Reassign");
				More(player, "Scout  0 / 40");
				More(player, "Swordsman  0 / 60");
				// One "+" on each line takes a tenth: 4 of 40 scouts and 6 of 60 swordsmen, 10 in
				// all.
				Assert.True(player.Click(Datas.getArString("Common.March") + " (10)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows(Datas.getArString("ToastMsg.MarchSent")); }, 60));
				Assert.True(player.Click(Datas.getArString("OpenRallyPoint.TroopMovement")));
				player.Frames(5);
				Assert.True(StartTests.Shows(Datas.getArString("Common.Reassign")));
				Assert.True(StartTests.Shows("(122,241)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows(Datas.getArString("March.NO_MoveMent")); }, 600));
				// The reassigned scouts stay at the other city: 40 - 4 = 36.
				Assert.Equal(36, Units(3));
				player.Click(50, 50);
				player.Frames(10);
				Assert.True(player.Click(Datas.getArString("MainChrome.MessagesTab_Title")));
				player.Frames(60);
				Assert.True(player.Click("Report(2)"));
				Assert.True(Until(player, delegate() { return StartTests.Shows("Reassign report (122,241)"); }, 60));
				Assert.True(player.Click("Reassign report (122,241)"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(Datas.getArString("ModalMessagesViewReports.ReassignFrom") + " Stonehaven"));
				Assert.True(StartTests.Shows(" " + Datas.getArString("Common.To") + " Ashgard"));
				Assert.True(StartTests.Shows(Datas.getArString("ModalMessagesViewReports.ReassignSuccessfull").ToUpper()));
				// the header row's last part, the target's coordinates, ends on the screen
				Assert.True(EngineHost.FindControl(" (122,241)").rect.xMax <= 640f, player.Screen());
				// the troops under their heading: 6 swordsmen and 4 scouts (in either order)
				DrawnControl first = StartTests.Below(EngineHost.FindControl(Datas.getArString("ScoutReport.AvaTroop")));
				string[] troops = { first.text, StartTests.RightOf(first).text };
				// Sorting makes the check hold whichever troop is drawn first.
				System.Array.Sort(troops);
				Assert.Equal(new string[] { "4", "6" }, troops);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
