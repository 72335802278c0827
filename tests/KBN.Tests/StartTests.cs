using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class StartTests
	{
		private readonly ITestOutputHelper output;

		public StartTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// A fresh engine, then the Player started against the server at url: its server button
		// clicked, then n frames.
		public static UnityPlayer.Player Play(string url, int frames)
		{
			// the game of an earlier start in this process quits the way it restarts itself
			if (KBN.GameMain.singleton != null)
			{
				KBN.GameMain.singleton.restartGame();
				KBN.GameMain.singleton = null;
			}
			EngineHost.Reset();
			EngineHost.LogToConsole = false;
			EngineHost.DataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kbn-start-" + Guid.NewGuid().ToString("N"));
			UnityPlayer.Player player = new UnityPlayer.Player(url);
			player.Start();
			player.Frames(2);
			// the loading screen's server button starts the game
			Assert.True(player.Click(KBN.UnityNet.URL_US_OFFICIAL));
			player.Frames(frames);
			// the answers come in real time: a loaded machine takes longer to reach the city, so
			// more frames while it still loads, up to a minute
			System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
			while (!AtTheCity() && !StoppedAtADialog() && waited.Elapsed.TotalSeconds < 60)
			{
				player.Frames(5);
			}
			if (!AtTheCity())
			{
				// a start that stops before the city waits for the player at a dialog: its slide-in
				Assert.True(StoppedAtADialog(), "the start never reached the city\n" + string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
				player.Frames(60);
			}
			return player;
		}

		// The city is loaded and the main screen shows.
		private static bool AtTheCity()
		{
			return KBN.GameMain.singleton != null && KBN.GameMain.singleton.curSceneLev() >= KBN.SceneLev.City && Shows("More");
		}

		// The start waits for the player before the city: the game's error dialog (no answer from
		// the server) or a menu of its own (a waiting migration's dialog).
		private static bool StoppedAtADialog()
		{
			return (KBN.ErrorMgr.instance() != null && KBN.ErrorMgr.instance().IsShow()) || (KBN.MenuMgr.instance != null && KBN.MenuMgr.instance.GetCurMenu() != null && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom));
		}

		// Whether a visible control of the frame reads text.
		public static bool Shows(string text)
		{
			return EngineHost.FindControl(text) != null;
		}

		// The text control right of c on its row (crossing the line through c's middle), nearest
		// first: the value beside its label.
		public static DrawnControl RightOf(DrawnControl c)
		{
			Assert.NotNull(c);
			DrawnControl next = null;
			foreach (DrawnControl d in EngineHost.DrawList)
			{
				if (d.visible && d.text.Trim() != "" && d.rect.x > c.rect.x && d.rect.y <= c.rect.center.y && d.rect.yMax >= c.rect.center.y && (next == null || d.rect.x < next.rect.x))
				{
					next = d;
				}
			}
			Assert.True(next != null, "nothing right of " + c.text);
			return next;
		}

		// The text control left of c on its row, nearest first.
		public static DrawnControl LeftOf(DrawnControl c)
		{
			Assert.NotNull(c);
			DrawnControl next = null;
			foreach (DrawnControl d in EngineHost.DrawList)
			{
				if (d.visible && d.text.Trim() != "" && d.rect.x < c.rect.x && d.rect.y <= c.rect.center.y && d.rect.yMax >= c.rect.center.y && (next == null || d.rect.x > next.rect.x))
				{
					next = d;
				}
			}
			Assert.True(next != null, "nothing left of " + c.text);
			return next;
		}

		// The text control under c (overlapping its columns), the nearest line first, its leftmost:
		// the first value under its heading.
		public static DrawnControl Below(DrawnControl c)
		{
			Assert.NotNull(c);
			DrawnControl next = null;
			foreach (DrawnControl d in EngineHost.DrawList)
			{
				if (d.visible && d.text.Trim() != "" && d.rect.y >= c.rect.yMax && d.rect.x < c.rect.xMax && d.rect.xMax > c.rect.x && (next == null || d.rect.y < next.rect.y || (d.rect.y == next.rect.y && d.rect.x < next.rect.x)))
				{
					next = d;
				}
			}
			Assert.True(next != null, "nothing under " + c.text);
			return next;
		}

		// Runs frames until the server has been asked for the page times times (a request goes out
		// on a thread of its own: a busy machine takes a while), up to half a minute of real time;
		// a request that never comes fails the test with EngineHost.Errors and the screen.
		public static void WaitForRequest(UnityPlayer.Player player, GameServer.Server server, string page, int times)
		{
			System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
			while (RequestCount(server, page) < times && waited.Elapsed.TotalSeconds < 30)
			{
				player.Frames(1);
				System.Threading.Thread.Sleep(5);
			}
			Assert.True(RequestCount(server, page) >= times, "no " + page + " request\n" + string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
		}

		public static void WaitForRequest(UnityPlayer.Player player, GameServer.Server server, string page)
		{
			WaitForRequest(player, server, page, 1);
		}

		// How many times the server has been asked for the page (its list grows on its threads).
		public static int RequestCount(GameServer.Server server, string page)
		{
			int count = 0;
			lock (server.Requests)
			{
				foreach (string r in server.Requests)
				{
					if (r == page)
					{
						count++;
					}
				}
			}
			return count;
		}

		public static GameServer.Server StartServer()
		{
			GameServer.Server server = new GameServer.Server(FreePort(), GameServer.Server.DefaultDataDir());
			server.Start();
			return server;
		}

		[Fact]
		public void StartReachesTheMainScreen()
		{
			GameServer.Server server = StartServer();
			try
			{
				UnityPlayer.Player player = Play(server.Url, 600);
				string screen = player.Screen();
				output.WriteLine(screen);
				StartTests.WaitForRequest(player, server, "getSeed");
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				// the player's name, might, gems and resources come from the seed
				Assert.Contains("\"Aldric\"", screen);
				Assert.Contains("Might 1,520", screen);
				Assert.Contains("Gems 250", screen);
				Assert.Contains("Food 50K", screen);
				Assert.NotNull(EngineHost.FindControl("Quests"));
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void StoppedServerShowsTheRetryDialog()
		{
			Play("http://127.0.0.1:" + FreePort() + "/", 300);
			// no answer to the server-time request: the client's error dialog, not a crash
			Assert.True(KBN.ErrorMgr.instance().IsShow());
			bool message = false;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				message |= c.text == KBN.Datas.getArString("Error.Network_error");
			}
			Assert.True(message);
			Assert.Empty(EngineHost.Errors);
		}

		[Fact]
		public void ASignUpWithATooShortPasswordShowsTheServersMessage()
		{
			GameServer.Server server = StartServer();
			try
			{
				UnityPlayer.Player player = Play(server.Url, 600);
				// More -> Settings -> Privetor ID -> Create a Privetor ID
				Assert.True(player.Click("More"));
				player.Frames(30);
				Assert.True(player.Click("Settings"));
				player.Frames(30);
				player.Click(300, 240);
				player.Frames(40);
				player.Click(300, 525);
				player.Frames(40);
				Assert.True(Shows("Create Account"));
				player.Click(300, 290);
				player.Frames(3);
				player.Type("lord@example.com");
				player.Click(300, 410);
				player.Frames(3);
				player.Type("abc");
				player.Click(300, 530);
				player.Frames(3);
				player.Type("abc");
				player.Frames(3);
				Assert.True(player.Click("Create"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// the sign-up passes no error callback: the game's error dialog shows the refusal
				StartTests.WaitForRequest(player, server, "privetorId");
				Assert.True(KBN.ErrorMgr.instance().IsShow());
				Assert.True(Shows("The password needs at least 6 characters."));
				Assert.Equal(0L, KBN.Datas.instance().getPrivetorId());
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AnUpgradeWhileTheBuildingQueueIsBusyShowsTheGamesDialog()
		{
			GameServer.Server server = StartServer();
			try
			{
				UnityPlayer.Player player = Play(server.Url, 600);
				// the cottage of slot 3 upgrades: its menu closes for the main screen
				player.Click(373, 160);
				player.Frames(30);
				Assert.True(player.Click("Upgrade"));
				player.Frames(60);
				StartTests.WaitForRequest(player, server, "construct");
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				// the other cottage (slot 2) while the queue builds: the game's dialog, with the
				// gems that would finish the first now
				player.Click(267, 160);
				player.Frames(30);
				Assert.True(player.Click("Upgrade"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows(KBN.Datas.getArString("BuildingModal.QueueFull")));
				bool finishNow = false;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					finishNow |= c.text.EndsWith(" " + KBN.Datas.getArString("SpeedUp.BuyInstantFinish"));
				}
				Assert.True(finishNow);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AShopBuyWithTooFewGemsShowsTheGamesMessage()
		{
			GameServer.Server server = StartServer();
			try
			{
				UnityPlayer.Player player = Play(server.Url, 600);
				Assert.True(player.Click("Items"));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Shop")));
				player.Frames(30);
				Assert.True(player.Click("Speed Up"));
				player.Frames(20);
				Assert.True(player.Click(">"));
				player.Frames(20);
				// the second row of the second page costs 450 gems; the player has 250
				Assert.True(Shows("Price: 450  Owned: 0"));
				player.Click(540, 380);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(Shows(KBN.Datas.getArString("Error.NeedCash")));
				Assert.True(KBN.ErrorMgr.instance().IsShow());
				Assert.Equal(0, StartTests.RequestCount(server, "buyItemBatch"));
				Assert.Equal(250L, KBN.Payment.instance().Gems);
			}
			finally
			{
				server.Stop();
			}
		}

		// The test world's socket server (GameMain.initSocketConnection): two messages in one write
		// and one message split across two writes (inside a character) each reach their handler.
		[Fact]
		public void TheSocketServersMessagesReachTheirHandlersHoweverTheyAreRead()
		{
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			SocketCallBack done = new SocketCallBack();
			done.Operation = "job_completed";
			SocketAdapter.RegisterHandler(done);
			SocketCallBack note = new SocketCallBack();
			note.Operation = "note";
			SocketAdapter.RegisterHandler(note);
			int before = SocketAdapter.HandlersQueue == null ? 0 : SocketAdapter.HandlersQueue.length;
			SocketAdapter.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port, "{\"player_id\": \"1_2\"}");
			using (TcpClient peer = server.AcceptTcpClient())
			{
				NetworkStream s = peer.GetStream();
				byte[] two = Encoding.UTF8.GetBytes("{\"type\":\"job_completed\"}{\"type\":\"note\",\"text\":\"} \\\" {\"}");
				s.Write(two, 0, two.Length);
				System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
				while ((SocketAdapter.HandlersQueue == null ? 0 : SocketAdapter.HandlersQueue.length) < before + 2 && waited.Elapsed.TotalSeconds < 10)
				{
					System.Threading.Thread.Sleep(20);
				}
				Assert.Equal(before + 2, SocketAdapter.HandlersQueue.length);
				Assert.Equal("} \" {", ((HashObject)note.Param)["text"].Value);
				byte[] split = Encoding.UTF8.GetBytes("{\"type\":\"note\",\"text\":\"\u00e9\"}");
				s.Write(split, 0, split.Length - 3);
				// the first part read on its own before the rest is sent
				System.Threading.Thread.Sleep(300);
				s.Write(split, split.Length - 3, 3);
				waited.Restart();
				while (SocketAdapter.HandlersQueue.length < before + 3 && waited.Elapsed.TotalSeconds < 10)
				{
					System.Threading.Thread.Sleep(20);
				}
				Assert.Equal(before + 3, SocketAdapter.HandlersQueue.length);
				Assert.Equal("\u00e9", ((HashObject)note.Param)["text"].Value);
			}
			server.Stop();
		}
	}
}
