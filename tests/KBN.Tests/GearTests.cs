using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class GearTests
	{
		private readonly ITestOutputHelper output;

		public GearTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// The 30 frames after the request let its answer reach the screen.
		/// </summary>
		private static void Wait(UnityPlayer.Player player, GameServer.Server server, string request)
		{
			StartTests.WaitForRequest(player, server, request);
			player.Frames(30);
		}

		// More -> Gear: the first knight (101) with the seed's gear on it.
		private static UnityPlayer.Player OpenGear(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			for (int i = 0; i < 20 && EngineHost.FindControl("More") == null; i++)
			{
				player.Frames(30);
			}
			Assert.True(player.Click("More"));
			player.Frames(60);
			// the gear entry shows once the game data and the gear list have come
			for (int i = 0; i < 10 && EngineHost.FindControl(KBN.Datas.getArString("Gear.ChromeEntrance")) == null; i++)
			{
				player.Frames(30);
			}
			Assert.True(player.Click(KBN.Datas.getArString("Gear.ChromeEntrance")));
			player.Frames(100);
			Assert.IsType<GearMenu>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		// The gear screens' touchables and the last tap's time live in the gesture manager, which
		// outlives the engine's reset between tests: the next start gets a fresh one, as a fresh
		// start of the app does.
		private static void Leave()
		{
			if (KBN.GestureManager.singleton != null)
			{
				KBN.GestureManager.singleton.Clear();
				KBN.GestureManager.singleton = null;
			}
		}

		// The text of the control drawn last (topmost) at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			// A later match replaces an earlier one, so the topmost control wins. The result is
			// null when nothing is drawn within half a unit of x, y.
			string text = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
				{
					text = c.text;
				}
			}
			return text;
		}

		private static void NoErrors(ITestOutputHelper output)
		{
			foreach (string e in EngineHost.Errors)
			{
				output.WriteLine(e);
			}
			Assert.Empty(EngineHost.Errors);
		}

		private static void DoubleClick(UnityPlayer.Player player, float x, float y)
		{
			// Two frames apart keeps the pair well inside the double click window.
			player.Click(x, y);
			player.Frames(2);
			player.Click(x, y);
		}

		// Waits until a click stands on its own: the game's gesture manager takes two clicks within
		// 1.5 s of real time on Android as a double click, and the tests' frames run faster than that.
		private static void Apart()
		{
			// 1.6 s is 0.1 s past the 1.5 s window, so the next click is not paired with the last
			// one.
			System.Threading.Thread.Sleep(1600);
		}

		// The icon of the item (image "i<id>") drawn in the Level Up tab's hammer strip (y 760 on).
		private static DrawnControl Hammer(int itemId)
		{
			return Icon(itemId, 760);
		}

		private static DrawnControl Icon(int itemId, float minY)
		{
			// The last match is the topmost one. minY leaves out the same image drawn higher on
			// the screen. A missing icon fails here.
			DrawnControl icon = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.image == "i" + itemId && c.rect.y >= minY)
				{
					icon = c;
				}
			}
			Assert.NotNull(icon);
			return icon;
		}

		// The text drawn just under an icon, within its width (a hammer's count, the material's).
		private static string TextUnder(DrawnControl icon)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// The first control is taken whose top lies within 40 below the icon and whose
				// centre lies within its width.
				if (c.visible && c.text.Length > 0 && c.rect.y >= icon.rect.yMax && c.rect.y < icon.rect.yMax + 40 && c.rect.center.x > icon.rect.x && c.rect.center.x < icon.rect.xMax)
				{
					return c.text;
				}
			}
			return null;
		}

		[Fact]
		public void GearMenuShowsTheKnightsGearAndADoubleClickEquipsAPiece()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				output.WriteLine(player.Screen());
				// knight 101 wears sword 70001 (star 1: attack 24, troops 200) and helmet 70003 (star 2:
				// attack 12, life 30, troops 180)
				// the knight panel's level, attack, life and troops (attack and life: the level 3 and the gear's)
				Assert.Equal("3", TextAt(60, 325));
				// Attack 39 = level 3 + sword 24 + helmet 12. Life 33 = 3 + 30. Troops 380 = 200 +
				// 180.
				Assert.Equal("39", TextAt(60, 365));
				Assert.Equal("33", TextAt(60, 405));
				Assert.Equal("380", TextAt(60, 445));
				// the depot's swords: 70004 (gear 1011, star 1: attack 40, troops 300) first
				DoubleClick(player, 70, 810);
				player.Frames(300);
				output.WriteLine(player.Screen());
				// With 70004 in place of 70001, attack is 3 + 40 + 12 = 55 and troops 300 + 180 =
				// 480.
				Assert.Equal("55", TextAt(60, 365));
				Assert.Equal("480", TextAt(60, 445));
				StartTests.WaitForRequest(player, server, "knightGearSave");
				// the kind arc's Greaves lists greaves 70002 (gear 1002, star 0: life 8, troops 80)
				Assert.True(player.Click(KBN.Datas.getArString("Gear.EquipmentType2")));
				player.Frames(60);
				DoubleClick(player, 70, 810);
				player.Frames(300);
				output.WriteLine(player.Screen());
				// With the greaves added, life is 33 + 8 = 41 and troops 480 + 80 = 560.
				Assert.Equal("41", TextAt(60, 405));
				Assert.Equal("560", TextAt(60, 445));
				// a double click on the greaves drawn on the knight takes them off
				Apart();
				// The count is taken first, so the wait is for one more save, not one already
				// answered.
				int saves = StartTests.RequestCount(server, "knightGearSave");
				DoubleClick(player, 320, 575);
				StartTests.WaitForRequest(player, server, "knightGearSave", saves + 1);
				for (int i = 0; i < 20 && TextAt(60, 405) != "33"; i++)
				{
					player.Frames(30);
				}
				output.WriteLine(player.Screen());
				Assert.Equal("33", TextAt(60, 405));
				Assert.Equal("480", TextAt(60, 445));
				// the knight info tab lists the pieces worn
				Assert.True(player.Click(KBN.Datas.getArString("Common.KnightEquipInfoTab")));
				player.Frames(30);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("gearName.g1011")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("gearName.g1003")));
				Assert.False(StartTests.Shows(KBN.Datas.getArString("gearName.g1002")));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		[Fact]
		public void FeedingAPieceRaisesTheExperienceOfTheOneInTheBlacksmith()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.KnightEquipInfoTab")));
				player.Frames(30);
				// the sword's reinforce button opens the arm menu on it
				player.Click(580, 415);
				player.Frames(100);
				Assert.IsType<ArmMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.EquipmentEXP") + "   120/250"));
				// the list of the pieces to feed starts with sword 70004 (toExp 120); 70001 itself is not in it
				DoubleClick(player, 70, 810);
				player.Frames(300);
				output.WriteLine(player.Screen());
				// Feeding 70004 adds its toExp 120: 120 + 120 = 240 of 250.
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.EquipmentEXP") + "   240/250"));
				StartTests.WaitForRequest(player, server, "knightGearUnlockSkill");
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// Knight info -> the sword's reinforce button -> ArmMenu on the sword.
		private static UnityPlayer.Player OpenSwordArmMenu(GameServer.Server server)
		{
			UnityPlayer.Player player = OpenGear(server);
			Assert.True(player.Click(KBN.Datas.getArString("Common.KnightEquipInfoTab")));
			player.Frames(30);
			player.Click(580, 415);
			player.Frames(100);
			Assert.IsType<ArmMenu>(KBN.MenuMgr.instance.GetCurMenu());
			return player;
		}

		[Fact]
		public void TheGemsTabListsTheStonesOfTheSeed()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentInfoTab")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// the seed's stones: 42001 x3, 42003 x1, 42101 x2, 42201 x1, 42301 x2 (item list category 14)
				List<KBN.InventoryInfo> stones = KBN.MyItems.instance().GetList(KBN.MyItems.Category.Stone);
				Assert.Equal(5, stones.Count);
				// Type 0 returns as many as the item list's five kinds.
				Assert.Equal(5, GearManager.Instance().GetStonesByType(0).Count);
				Assert.Equal(2, GearManager.Instance().GetStonesByType(42000).Count);
				// the list's row of stones shows the counts above one
				int counts = 0;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.rect.y == 830 && (c.text == "3" || c.text == "2"))
					{
						counts++;
					}
				}
				// Three stones show a count: 42001 x3, 42101 x2 and 42301 x2. The two held once
				// show none.
				Assert.Equal(3, counts);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// A long press on the first stone of the Gems tab (42001 x3), a move and a release on the first
		// skill slot (screen rect 20,340 140x180) mount it: knightGearMount.php sets it into the sword's
		// skill a0 and takes it from the items; the list shows 2 left and the slot what it adds.
		[Fact]
		public void DraggingAStoneOntoASkillSlotMountsIt()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentInfoTab")));
				player.Frames(60);
				// The drag ends at 90, 430, inside the first slot's rect 20..160 by 340..520.
				// DragFrames runs the drag, and 60 more frames let the mount show.
				EngineHost.Drag(70, 810, 90, 430);
				player.Frames(EngineHost.DragFrames(15, 10) + 60);
				output.WriteLine(player.Screen());
				// Mounting takes one of the three 42001 stones.
				Assert.Equal(2L, KBN.MyItems.instance().countForItem(42001));
				bool shown = false;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.rect.x == 20 && c.rect.y == 830 && c.text == "2")
					{
						shown = true;
					}
				}
				Assert.True(shown);
				// the mount goes out from GearNet's queue (every 0.5 s); the server keeps it: a new start
				// shows the stone in the sword's first slot
				Wait(player, server, "knightGearMount");
				Leave();
				player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentInfoTab")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				// 2 after a fresh start shows the server kept the stone taken.
				Assert.Equal("2", TextAt(20, 830));
				bool inSlot = false;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.image == "i42001" && new Rect(20, 340, 140, 180).Contains(c.rect.center))
					{
						inSlot = true;
					}
				}
				Assert.True(inSlot);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		[Fact]
		public void DoubleClickingAHammerStrengthensThePiece()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentLvUpTab")));
				player.Frames(60);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.EquipmentNextLvDesc") + ":2"));
				// the first skill's rise to the next level, a coloured rich text without its markup; its
				// name and value within the screen
				Assert.Equal("+0.03 %", TextAt(130, 290));
				// An x of 0 or more keeps the skill's line inside the screen.
				Assert.True(EngineHost.FindControl(KBN.Datas.getArString("GearSkill.Name_101") + " +3").rect.x >= 0);
				// the second hammer (5102: sure from level 1 to 2, gearLevelUp l2 itemRates)
				DoubleClick(player, Hammer(5102).center.x, Hammer(5102).center.y);
				player.Frames(300);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "gearStrengthen");
				// Level 2 becomes 3 and the skill's +3 becomes +6.
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.EquipmentNextLvDesc") + ":3"));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("GearSkill.Name_101") + " +6"));
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The seed has two 5102 hammers: a third double click shows the game's word for none left.
		[Fact]
		public void AHammerWithNoneLeftShowsTheGamesWord()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentLvUpTab")));
				player.Frames(60);
				Vector2 steel = Hammer(5102).center;
				// Two strengthenings spend both 5102 hammers in the seed.
				for (int i = 0; i < 2; i++)
				{
					DoubleClick(player, steel.x, steel.y);
					player.Frames(300);
				}
				Assert.Equal(0L, KBN.MyItems.instance().countForItem(5102));
				DoubleClick(player, steel.x, steel.y);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.TipsOfNoHammer")));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}


		// The arrow beside the knight slides to the next knight (102, level 2, wearing nothing).
		[Fact]
		public void TheArrowSlidesToTheNextKnight()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				player.Click(612, 460);
				player.Frames(100);
				output.WriteLine(player.Screen());
				Assert.Equal(KBN.Datas.getArString("knightName.2"), TextAt(82, 20));
				Assert.Equal("2", TextAt(60, 325));
				// 120 troops: knight 102 wears no gear adding troops.
				Assert.Equal("120", TextAt(60, 445));
				Assert.Equal(102, KBN.GearData.singleton.CurrentKnight.KnightID);
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// Knight 102 (level 2) and the depot's swords: 70001 (worn by knight 101, level 1) and 70004
		// (gear 1011, level 3). A blank cell does nothing; 70004 is not for a level 2 knight.
		[Fact]
		public void AKnightBelowAPiecesLevelCannotWearIt()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				player.Click(612, 460);
				player.Frames(100);
				string tooLow = KBN.Datas.getArString("Gear.KnightsLvNotMet");
				// two clicks count as a double click within 0.8 s of real time
				System.Threading.Thread.Sleep(1000);
				DoubleClick(player, 510, 810);
				player.Frames(10);
				// A blank cell shows no level tip.
				Assert.False(StartTests.Shows(tooLow));
				// the piece's level against the knight's: 70004 (level 3) fits knight 101, not knight 102
				Arm sword = GearManager.Instance().GearWeaponry.GetArm(70004);
				Assert.Equal(3, GearManager.Instance().GetArmReqLevel(sword));
				// The current knight is 102 at level 2, below the sword's 3. Knight 101 at level 3
				// meets it.
				Assert.False(GearManager.Instance().CanPutArm(sword, KBN.GearData.singleton.CurrentKnight));
				Assert.True(GearManager.Instance().CanPutArm(sword, GearManager.Instance().GearKnights.GetKnight(101)));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// Share (beside the knight) keeps the picture of the knight and opens the share menu.
		[Fact]
		public void ShareOpensTheShareMenu()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				player.Click(590, 240);
				player.Frames(120);
				output.WriteLine(player.Screen());
				Assert.Equal("GearShareMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.ShareFaceText")));
				// A texture here shows the knight's picture was kept for sharing.
				Assert.NotNull(KBN.GameMain.singleton.GetGearShareTexture());
				Assert.True(player.Click(KBN.Datas.getArString("Common.Cancel_Button")));
				player.Frames(60);
				Assert.IsType<GearMenu>(KBN.MenuMgr.instance.GetCurMenu());
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// Details: what the knight's gear adds to each troop.
		[Fact]
		public void DetailsListWhatTheGearGivesEachTroop()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				Assert.True(player.Click("Details"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal("KnightInformationPopMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.Equal(KBN.Datas.getArString("unitName.u1"), TextAt(45, 474));
				Assert.Equal("+6%", TextAt(190, 474));
				Assert.Equal(KBN.Datas.getArString("Gear.EquipmentAttributeAttack"), TextAt(190, 430));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The skill button under the knight: the gear skills, what each adds and to which troops.
		[Fact]
		public void TheSkillButtonListsTheGearSkills()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenGear(server);
				player.Click(42, 672);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<SkillInformationMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Equal(KBN.Datas.getArString("Gear.EquipmentAttributeTitle"), TextAt(100, 20));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("GearSkill.Name_101")));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The blacksmith (slot 15): its equipment tab lists the swords best first; a piece's rename
		// button names it (changeGearRemark.php).
		[Fact]
		public void TheBlacksmithListsThePiecesAndRenamesOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(15);
				player.Click(at.x, at.y);
				player.Frames(60);
				Assert.IsType<BlackSmithMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.True(player.Click(KBN.Datas.getArString("Common.BlacksmithEquipTab")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.Equal(KBN.Datas.getArString("gearName.g1011"), TextAt(140, 214));
				Assert.Equal("+40", TextAt(140, 250));
				Assert.Equal(KBN.Datas.getArString("gearName.g1001"), TextAt(140, 314));
				player.Click(495, 230);
				player.Frames(60);
				Assert.Equal("RenameKnightMenu", KBN.MenuMgr.instance.GetCurMenuName());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Gear.rename_title")));
				player.Click(320, 470);
				player.Frames(5);
				// The name field starts with the piece's name, so typing X appends to it, as the
				// check below expects.
				player.Type("X");
				player.Frames(5);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Submit")));
				player.Frames(90);
				output.WriteLine(player.Screen());
				// The list is read only after the rename's request, so it shows the server's
				// answer.
				StartTests.WaitForRequest(player, server, "changeGearRemark");
				string renamed = KBN.Datas.getArString("gearName.g1011") + "X";
				Assert.Equal(renamed, TextAt(140, 214));
				Assert.Equal(renamed, GearManager.Instance().GearWeaponry.GetArm(70004).RemarkName);
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The Level Up tab's strip: the seed's hammers in a row within the strip, each with its count,
		// and the material slot (Forge Accelerant 5111, gearLevelUp's BaseItem: 4 held, 1 asked). A
		// strengthening spends a hammer and a material.
		[Fact]
		public void TheHammerStripShowsEachHammersCountAndTheMaterial()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentLvUpTab")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				DrawnControl iron = Hammer(5101);
				DrawnControl steel = Hammer(5102);
				Assert.Equal(iron.rect.y, steel.rect.y);
				Assert.True(steel.rect.x >= iron.rect.xMax);
				// The strip ends at or above y 960.
				Assert.True(steel.rect.yMax <= 960);
				Assert.Equal("x5", TextUnder(iron));
				Assert.Equal("x2", TextUnder(steel));
				// minY 0 accepts the material's icon wherever it is drawn.
				Assert.Equal("4/1", TextUnder(Icon(5111, 0)));
				DoubleClick(player, steel.center.x, steel.center.y);
				// Up to 100 x 5 = 500 frames for the count to drop.
				for (int i = 0; i < 100 && TextUnder(steel) != "x1"; i++)
				{
					player.Frames(5);
				}
				Assert.Equal("x1", TextUnder(steel));
				// The strengthening spent one hammer, 2 to 1, and one material, 4 to 3.
				Assert.Equal("3/1", TextUnder(Icon(5111, 0)));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The material slot opens the material's menu (StrengthenMatMenu): the Forge Accelerant, its
		// text and count above the chests that hold it (gearItemChest); the pack's Buy & Use buys it
		// for gems and opens it, and the count and the slot read the 2 more.
		[Fact]
		public void TheMaterialSlotOpensTheChestsThatHoldTheMaterial()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				Assert.True(player.Click(KBN.Datas.getArString("Common.EquipmentLvUpTab")));
				player.Frames(60);
				player.Click(Icon(5111, 0).center.x, Icon(5111, 0).center.y);
				// the menu zooms in: its rows at their place once the pack's name is its full width
				for (int i = 0; i < 100 && (!StartTests.Shows("Forge Accelerant Pack") || EngineHost.FindControl("Forge Accelerant Pack").rect.width < 290); i++)
				{
					player.Frames(5);
				}
				output.WriteLine(player.Screen());
				DrawnControl owned = EngineHost.FindControl("Owned: 4");
				DrawnControl pack = EngineHost.FindControl("Forge Accelerant Pack");
				// The rows are checked top to bottom: name, owned count, pack, then crate.
				Assert.True(EngineHost.FindControl("Forge Accelerant").rect.yMax <= owned.rect.y);
				Assert.True(owned.rect.yMax <= pack.rect.y);
				Assert.True(EngineHost.FindControl("Forge Accelerant Crate").rect.y >= pack.rect.yMax);
				player.Click(pack.rect.x + 380, pack.rect.y + 70);
				StartTests.WaitForRequest(player, server, "itemChest");
				// The pack adds 2: 4 + 2 = 6.
				for (int i = 0; i < 100 && !StartTests.Shows("Owned: 6"); i++)
				{
					player.Frames(5);
				}
				// The message carries the engine's errors and the screen, so a failed purchase
				// shows why.
				Assert.True(StartTests.Shows("Owned: 6"), string.Join("\n", EngineHost.Errors) + "\n" + player.Screen());
				player.Click(577, 142);
				player.Frames(60);
				Assert.Equal("6/1", TextUnder(Icon(5111, 0)));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}

		// The feed list offers only what a feed can take: the sword kind's free blade shows its tip,
		// the breastplate kind lists none (the one piece is Knight 2's).
		[Fact]
		public void TheFeedListOffersOnlyThePiecesAFeedCanTake()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenSwordArmMenu(server);
				// a click on the list's first place shows its piece's tip
				Apart();
				player.Click(70, 810);
				player.Frames(60);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("gearName.g1011")));
				// the kinds' wheel turned a kind a click, on to the breastplate
				Apart();
				// Clicks on types 2 to 5, four in all, turn the wheel on to the breastplate.
				for (int i = 2; i <= 5; i++)
				{
					Assert.True(player.Click(KBN.Datas.getArString("Gear.EquipmentType" + i)));
					player.Frames(100);
				}
				Apart();
				player.Click(70, 810);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.False(StartTests.Shows(KBN.Datas.getArString("gearName.g1005")));
				NoErrors(output);
			}
			finally
			{
				Leave();
				server.Stop();
			}
		}
	}
}
