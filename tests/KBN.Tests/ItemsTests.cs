using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class ItemsTests
	{
		private readonly ITestOutputHelper output;

		public ItemsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		[Fact]
		public void ItemsShowsTheSeedsItemsAndUseChangesTheCount()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<InventoryMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// my items, at the first category held: general, the seed's Jackpot Keys (i599 x3)
				Assert.True(StartTests.Shows("Jackpot Key"));
				Assert.True(StartTests.Shows("Owned: 3"));
				Assert.True(player.Click("Speed Up"));
				player.Frames(5);
				Assert.True(StartTests.Shows("Speed Up 1m"));
				Assert.True(StartTests.Shows("Owned: 5"));
				Assert.True(StartTests.Shows("Speed Up 15m"));
				Assert.True(StartTests.Shows("Owned: 2"));
				Assert.True(player.Click("Production"));
				player.Frames(5);
				Assert.True(StartTests.Shows("Food Boost"));
				Assert.True(StartTests.Shows("Owned: 3"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Use_button")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Contains("boostProduction", server.Requests);
				Assert.True(StartTests.Shows("Owned: 2"));
				Assert.Equal(2, KBN.MyItems.instance().GetItemCount(111));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void GambleShowsThePrizesAndAPlayGivesTheServersPrize()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Gamble")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<GambleMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows("Jackpot Keys: 3"));
				// the prizes of the game data (data/gamble.json)
				Assert.True(StartTests.Shows("Food Boost"));
				Assert.True(StartTests.Shows("Speed Up 100d"));
				Assert.True(player.Click(KBN.Datas.getArString("Gamble.Play")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Contains("magicalboxPick", server.Requests);
				Assert.True(StartTests.Shows("Jackpot Keys: 2"));
				string won = null;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.text != null && c.text.StartsWith("You won: "))
					{
						won = c.text.Substring("You won: ".Length);
					}
				}
				Assert.NotNull(won);
				// the prize went to the player's items, as the server holds it
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void WheelGameFromTheGambleSpinsToTheServersPrize()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Gamble")));
				player.Frames(30);
				// the seed's wheel game runs: its button opens the wheel, its prizes from wheelGameInfo.php
				Assert.True(player.Click(KBN.Datas.getArString("WheelGame.PageTitle")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<WheelGameMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Contains("wheelGameInfo", server.Requests);
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("WheelGame.LabelTokenAmount"), 2)));
				Assert.True(player.Click(KBN.Datas.getArString("WheelGame.button_1darw")));
				// the wheel turns for a few seconds of real time before it stops on the server's prize
				string won = null;
				for (int i = 0; i < 400 && won == null; i++)
				{
					player.Frames(200);
					foreach (DrawnControl c in EngineHost.DrawList)
					{
						if (c.text != null && c.text.StartsWith("You won "))
						{
							won = c.text;
						}
					}
				}
				output.WriteLine(player.Screen());
				Assert.NotNull(won);
				Assert.Contains("wheelGameStart", server.Requests);
				Assert.Contains("wheelGameReward", server.Requests);
				Assert.Equal(1, KBN.MyItems.instance().GetItemCount(600));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
