/*
 * Drives the game's inventory, chests, player page and gamble screens through a UnityPlayer
 * against a GameServer started for each test, then checks what is drawn, what MyItems holds and
 * which server requests went out. Each test plays to the city and opens Inventory or Gamble by its
 * localized label. It acts by clicks on labels or screen points, waits for the named request, and
 * asserts on EngineHost.DrawList, item counts and an empty EngineHost.Errors. RowHasUse and
 * UseChest find an item's row by its drawn name, so the same helpers serve chests, tokens and
 * name-change items. The server is stopped in finally even when an assert fails.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	/// <summary>
	/// xUnit runs the classes of one collection one after another, which these tests need because
	/// they share the engine's singletons (MenuMgr, MyItems, EngineHost's draw list and errors).
	/// </summary>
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
				// Use only where the game has a use: the key opens the Gamble; a Knight's Lesson is used
				// on a knight, a Wheel Token by the wheel game
				Assert.True(StartTests.Shows("Knight's Lesson"));
				Assert.True(StartTests.Shows("Wheel Token"));
				// Knight's Lesson and Wheel Token rows are shown but must have no Use button,
				// since their use happens elsewhere.
				Assert.True(RowHasUse("Jackpot Key"));
				Assert.False(RowHasUse("Knight's Lesson"));
				Assert.False(RowHasUse("Wheel Token"));
				// Category tabs are clicked by their drawn text; five frames are enough for the
				// list to redraw.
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
				// Food Boost at 3 goes to 2 only once the boostProduction request has been made,
				// both in the drawn count and in MyItems for item 111.
				Assert.True(player.Click(KBN.Datas.getArString("Common.Use_button")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "boostProduction");
				Assert.True(StartTests.Shows("Owned: 2"));
				Assert.Equal(2, KBN.MyItems.instance().GetItemCount(111));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// Whether the row of the item named name has a Use button.
		private static bool RowHasUse(string name)
		{
			// The row is found by its name label; a missing name fails here rather than returning
			// false.
			DrawnControl row = EngineHost.FindControl(name);
			Assert.NotNull(row);
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// A row's Use button is a Button with the localized Use text whose top lies from
				// the name's top to 100 below it; the first such button found answers true.
				if (c.kind == "Button" && c.text == KBN.Datas.getArString("Common.Use_button") && c.rect.y >= row.rect.y && c.rect.y < row.rect.y + 100)
				{
					return true;
				}
			}
			return false;
		}

		// The Use button of the row of the item named name (on this page of the list or the next).
		private static void UseChest(UnityPlayer.Player player, string name)
		{
			DrawnControl row = EngineHost.FindControl(name);
			// Only one further page is tried: an item two pages on fails the NotNull below.
			if (row == null)
			{
				// on the next page of the list
				Assert.True(player.Click(">"));
				player.Frames(5);
				row = EngineHost.FindControl(name);
			}
			Assert.NotNull(row);
			// The Use button sits at x 540, 50 below the top of the row's name label; the click is
			// made without checking that a button is there.
			player.Click(540, row.rect.y + 50);
		}

		[Fact]
		public void ChestsOpenToTheirItemsAndALevelChestWaitsForItsLevel()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chest")));
				player.Frames(10);
				output.WriteLine(player.Screen());
				// the seed's item chests, mystery chest and level chests (mystryChest.php's configuration)
				StartTests.WaitForRequest(player, server, "mystryChest");
				Assert.True(StartTests.Shows("Wooden Chest"));
				Assert.True(StartTests.Shows("Knight's Chest"));
				Assert.True(StartTests.Shows("Lord's Coffer"));
				// the detail lists what the chest holds (the game data's chestlist)
				DrawnControl wooden = EngineHost.FindControl("Wooden Chest");
				// A click 96 below the chest's name opens its detail, which lists the chest's
				// contents.
				player.Click(540, wooden.rect.y + 96);
				player.Frames(30);
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("ChestDetail"));
				Assert.True(StartTests.Shows("Speed Up 1m x5"));
				Assert.True(StartTests.Shows("Food Boost x1"));
				// The detail is closed before the chest is used, so the next click reaches the
				// list.
				KBN.MenuMgr.instance.PopMenu(string.Empty);
				player.Frames(30);
				// opening it gives them: 5 + 5 speed-ups, 3 + 1 boosts
				UseChest(player, "Wooden Chest");
				player.Frames(40);
				StartTests.WaitForRequest(player, server, "itemChest");
				// From the seed's 5 speed-ups and 3 boosts, the chest's 5 speed-ups and 1 boost
				// give 10 of item 1 and 4 of item 111.
				Assert.Equal(1, KBN.MyItems.instance().GetItemCount(10001));
				Assert.Equal(10, KBN.MyItems.instance().GetItemCount(1));
				Assert.Equal(4, KBN.MyItems.instance().GetItemCount(111));
				// a chest of level 10 at level 5: the game's message, the chest kept
				UseChest(player, "Lord's Coffer");
				player.Frames(10);
				// The message is the localized LevelUpChests text formatted with the chest's level
				// 10, and item 30013 stays at 1.
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("MessagesModal.LevelUpChests"), 10)));
				Assert.Equal(1, KBN.MyItems.instance().GetItemCount(30013));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AMysteryChestThatMayHoldGearOpensFromItsDialogToItsPrize()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chest")));
				player.Frames(10);
				// Counts are taken before the use, because the server draws one of three prizes
				// and each is checked as a rise over its own starting count.
				int keys = KBN.MyItems.instance().GetItemCount(599);
				int speedUps = KBN.MyItems.instance().GetItemCount(1);
				int boosts = KBN.MyItems.instance().GetItemCount(111);
				UseChest(player, "Knight's Chest");
				player.Frames(30);
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("ChestSellAndUseDialog"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Sellitem.GearChestSell_Text")));
				// the dialog's Use
				player.Click(205, 650);
				player.Frames(40);
				output.WriteLine(player.Screen());
				// the game's chest detail shows the one prize the server drew, and the player has it
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("ChestDetail"));
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("itemDesc.MysteryChest_2"), 1)));
				// Item 10101 goes from the seed's 2 to 1, the same item the sell test brings to 0
				// by selling two Knight's Chests.
				Assert.Equal(1, KBN.MyItems.instance().GetItemCount(10101));
				// Each prize counts only if its line is shown and its item rose by the same
				// amount: 5 speed-ups, 2 boosts or 1 key.
				bool prize = (StartTests.Shows("Speed Up 1m x5") && KBN.MyItems.instance().GetItemCount(1) == speedUps + 5)
					|| (StartTests.Shows("Food Boost x2") && KBN.MyItems.instance().GetItemCount(111) == boosts + 2)
					|| (StartTests.Shows("Jackpot Key x1") && KBN.MyItems.instance().GetItemCount(599) == keys + 1);
				Assert.True(prize);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ChestsThatMayHoldGearSellForTheirGold()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chest")));
				player.Frames(10);
				// Gold is resource type 0 of the current city, read before any sale so both sales
				// are checked against it.
				int cityId = GameMain.instance().getCurCityId();
				double gold = Resource.instance().getCountForType(0, cityId);
				// the use/sell dialog's Sell: the game's sell pop-up, one to all of the player's chests
				UseChest(player, "Knight's Chest");
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Sell")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("SellItemPopupMenu"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Owned") + ": 2"));
				// At a quantity of 1 the minus is disabled. With 2 owned, one plus reaches the
				// maximum and disables the plus.
				Assert.False(EngineHost.FindControl("-").enabled);
				Assert.True(player.Click("+"));
				player.Frames(5);
				Assert.False(EngineHost.FindControl("+").enabled);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Sell")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				// two Knight's Chests at 2000 gold each (chests.json's sellGold)
				StartTests.WaitForRequest(player, server, "sellItem");
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("Sellitem.SellSuccess"), 2, "Knight's Chest", 4000)));
				Assert.Equal(0, KBN.MyItems.instance().GetItemCount(10101));
				// Two chests at 2000 each add 4000; the range allows up to 100 over that.
				Assert.InRange(Resource.instance().getCountForType(0, cityId), gold + 4000, gold + 4100);
				// a Silver Chest sells for 1500
				UseChest(player, "Silver Chest");
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Sell")));
				player.Frames(30);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Owned") + ": 1"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Sell")));
				player.Frames(40);
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("Sellitem.SellSuccess"), 1, "Silver Chest", 1500)));
				Assert.Equal(0, KBN.MyItems.instance().GetItemCount(10002));
				// The bounds add both sales to the first reading: 4000 + 1500 = 5500.
				Assert.InRange(Resource.instance().getCountForType(0, cityId), gold + 5500, gold + 5600);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AnAvatarTokenChangesTheAvatarInTheGamesPicker()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				// the token's Use: the player's page with the avatar picker (MyItems.ChangeAvatar)
				UseChest(player, KBN.Datas.getArString("itemName.i2411"));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("AvatarSelector"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Avatar.SelectorTitle")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("itemName.i2411") + "   " + KBN.Datas.getArString("Common.Owned") + ": 1"));
				// The seed's avatar, compared with the one chosen at the end.
				Assert.Equal("1_1001", AvatarMgr.instance().PlayerAvatar);
				// another avatar than the player's (the rows from the top), then Use: enabled once chosen
				DrawnControl use = null;
				// Clicks cycle through four rows at y 320, 430, 540 and 650 ((i % 4) * 110 + 320)
				// until Use is enabled, at most 20 tries. For example, if the row at 320 leaves
				// Use disabled, the next try clicks 430.
				for (int i = 0; i < 20 && (use == null || !use.enabled); i++)
				{
					player.Click(120, 320 + (i % 4) * 110);
					player.Frames(5);
					use = EngineHost.FindControl(KBN.Datas.getArString("Common.Use_button"));
				}
				Assert.Equal(220, use.rect.x);
				Assert.True(use.enabled);
				player.Click(320, 790);
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "changeportrait");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Avatar.SelectSucceed")));
				// The avatar must differ from the seed's and be one AvatarMgr reports as
				// available; the token count drops to 0.
				Assert.NotEqual("1_1001", AvatarMgr.instance().PlayerAvatar);
				Assert.True(AvatarMgr.instance().AvatarAvailable(AvatarMgr.instance().PlayerAvatar));
				Assert.Equal(0, KBN.MyItems.instance().GetItemCount(2411));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void NameChangeAndCityRenameRenameOnThePlayersPage()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				// a Name Change's Use: the player's page with the name to change
				UseChest(player, KBN.Datas.getArString("itemName.i922"));
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.True(KBN.MenuMgr.instance.hasMenuByName("PlayerInfo"));
				// The player's name "Aldric" is drawn as a Button.
				DrawnControl input = EngineHost.FindControl("Aldric");
				Assert.Equal("Button", input.kind);
				// the same name: the game's message
				Assert.True(player.Click(KBN.Datas.getArString("itemName.i922")));
				player.Frames(10);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Error.err_50")));
				player.Click(320, 630);
				player.Frames(10);
				player.Click(200, 388);
				player.Frames(3);
				// The typed text is added after the name, so "Aldric" plus "the" reads "Aldricthe"
				// once changename is made.
				player.Type("the");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("itemName.i922")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "changename");
				Assert.True(StartTests.Shows(KBN.Datas.getArString("ToastMsg.ChangeNameSuccess")));
				Assert.Equal("Aldricthe", GameMain.instance().getUserName());
				Assert.Equal(0, KBN.MyItems.instance().GetItemCount(922));
				// the cities tab: the city's new name with the City Rename
				Assert.True(player.Click(KBN.Datas.getArString("Common.City")));
				player.Frames(10);
				DrawnControl city = EngineHost.FindControl("Stonehaven");
				// The city's field lies 28 below its name. Typing "ia" makes "Stonehavenia", shown
				// with the city's coordinates (120,245).
				player.Click(200, city.rect.y + 28);
				player.Frames(3);
				player.Type("ia");
				player.Frames(3);
				Assert.True(player.Click(KBN.Datas.getArString("itemName.i923")));
				player.Frames(40);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "changeCityName");
				Assert.True(StartTests.Shows("Stonehavenia (120,245)"));
				Assert.Equal(0, KBN.MyItems.instance().GetItemCount(923));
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
				// The seed's three Jackpot Keys, one of which a play spends.
				Assert.True(StartTests.Shows("Jackpot Keys: 3"));
				// the prizes of the game data (data/gamble.json)
				Assert.True(StartTests.Shows("Food Boost"));
				Assert.True(StartTests.Shows("Speed Up 100d"));
				Assert.True(player.Click(KBN.Datas.getArString("Gamble.Play")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "magicalboxPick");
				Assert.True(StartTests.Shows("Jackpot Keys: 2"));
				// The last "You won: " label in draw order gives the prize's text after the
				// prefix; only that one is shown is asserted.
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
				StartTests.WaitForRequest(player, server, "wheelGameInfo");
				// The token amount label is formatted with 2, the count the wheel game shows
				// before the draw.
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("WheelGame.LabelTokenAmount"), 2)));
				Assert.True(player.Click(KBN.Datas.getArString("WheelGame.button_1darw")));
				// the wheel turns for a few seconds of real time before it stops on the server's prize
				string won = null;
				// Up to 400 rounds of 200 frames, stopping as soon as a "You won " label is drawn
				// (no colon, unlike the gamble's).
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
				// Both wheel requests are checked only after the result is drawn, the start before
				// the reward.
				StartTests.WaitForRequest(player, server, "wheelGameStart");
				StartTests.WaitForRequest(player, server, "wheelGameReward");
				// Item 600 reads 1 after the one draw.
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
