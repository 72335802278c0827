using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The main chrome's menus laid out by their prefab values (src/Resources/Views): each shows
	// what its code computes from the seed, the game data and the server's answers.
	[Collection("Engine")]
	public class ViewsTests
	{
		private readonly ITestOutputHelper output;

		public ViewsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The title of a progress row of the main screen: the name, "(" its level, the time left.
		private static DrawnControl Row(string name)
		{
			// The y band keeps to the main screen's progress rows, so the same name drawn
			// elsewhere does not match.
			return EngineHost.DrawList.Find(delegate(DrawnControl d) { return d.text.StartsWith(name + " (") && d.rect.y >= 100 && d.rect.y < 400; });
		}

		private static DrawnControl Shown(string text)
		{
			DrawnControl c = EngineHost.FindControl(text);
			Assert.True(c != null, "not drawn: " + text);
			// A control found but laid out at zero size fails here too.
			Assert.True(c.rect.width > 0 && c.rect.height > 0, "drawn 0x0: " + text);
			return c;
		}

		// A tab whose name starts with text (tabs add their unread count: "Inbox(2)").
		private static void ShownTab(string text)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				// Null texts are passed over, and a zero-size match does not count as a shown tab.
				if (c.text != null && c.text.StartsWith(text) && c.rect.width > 0 && c.rect.height > 0)
				{
					return;
				}
			}
			Assert.Fail("no tab: " + text);
		}

		// The start, until the main screen is up.
		private static UnityPlayer.Player Start(GameServer.Server server)
		{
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

		private UnityPlayer.Player Open(GameServer.Server server, string button)
		{
			UnityPlayer.Player player = Start(server);
			Assert.True(player.Click(button));
			player.Frames(90);
			output.WriteLine(player.Screen());
			return player;
		}

		[Fact]
		public void QuestsShowTheQuestListAndTheRecommendedQuest()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Open(server, "Quests");
				Assert.IsType<global::Mission>(KBN.MenuMgr.instance.GetCurMenu());
				// the tabs, the recommended quest and the quests by category from the game data
				Shown(KBN.Datas.getArString("MainChrome.QuestsTab_Title"));
				Shown(KBN.Datas.getArString("Common.Recommended"));
				Quests.QuestItem rec = Quests.instance().recommandQuest;
				Assert.NotNull(rec);
				Shown(KBN.Datas.getArString("questName.q" + rec.questId));
				DrawnControl quest = null;
				// Every category's title and first quest must show. quest ends as the last
				// category's first quest, which is the one clicked.
				foreach (string title in Quests.instance().nonRecommandQuests.Keys)
				{
					Shown(title);
					Quests.QuestItem first = Quests.instance().nonRecommandQuests[title][0] as Quests.QuestItem;
					quest = Shown(KBN.Datas.getArString("questName.q" + first.questId));
				}
				Assert.NotNull(quest);
				// a quest's row opens its details with its rewards
				player.Click(quest.rect.x + 5, quest.rect.y + 5);
				player.Frames(60);
				Shown(KBN.Datas.getArString("QuestsModal.QuestRewards") + ":");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void MessagesShowTheMailTabsAndTheServersMail()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Open(server, "Messages");
				StartTests.WaitForRequest(player, server, "getEmail");
				ShownTab(KBN.Datas.getArString("Common.Inbox"));
				ShownTab(KBN.Datas.getArString("Common.Report"));
				ShownTab(KBN.Datas.getArString("Common.Sent"));
				// the first tab lists the mail the server sent: sender and subject
				HashObject mail = Message.getInstance().getMessageHeader(EmailMenu.INBOX_TYPE, 0);
				Assert.NotNull(mail);
				Shown(mail["subject"].Value as string);
				Shown(KBN.Datas.getArString("Common.Compose"));
				// Edit turns the bottom bar into the delete / mark buttons
				Assert.True(player.Click(KBN.Datas.getArString("Common.Edit")));
				player.Frames(10);
				Shown(KBN.Datas.getArString("Common.Delete"));
				Shown(KBN.Datas.getArString("Common.Mark"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void MoreShowsTheChromeButtonsInAGrid()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Open(server, "More");
				DrawnControl items = Shown(KBN.Datas.getArString("Common.Inventory"));
				DrawnControl quests = Shown(KBN.Datas.getArString("MainChrome.QuestsTab_Title"));
				DrawnControl research = Shown(KBN.Datas.getArString("Common.Research"));
				// one row across, the buttons after the sixth on the next rows
				Assert.Equal(items.rect.y, quests.rect.y);
				Assert.True(quests.rect.x >= items.rect.xMax);
				Assert.True(research.rect.y >= items.rect.yMax);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ResearchOpensTheAcademyWithItsUpgradeAndRequirements()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Open(server, "More");
				Assert.True(player.Click(KBN.Datas.getArString("Common.Research")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<KBN.AcademyBuilding>(KBN.MenuMgr.instance.GetCurMenu());
				int slot = Building.instance().getPositionForType(11);
				global::Building.BuildingInfo info = Building.instance().buildingInfo(slot, 11);
				Shown(info.description);
				Shown(KBN.Datas.getArString("ModalBuild.ManualUpgrade"));
				Shown(KBN.Datas.getArString("Common.Salvage_Button"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AClickOnABuildingInTheCityOpensItsMenu()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				// the cottage's slot in the city view
				int slot = Building.instance().getPositionForType(5);
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(slot);
				player.Click(at.x, at.y);
				player.Frames(90);
				output.WriteLine(player.Screen());
				Assert.IsType<global::StandardBuilding>(KBN.MenuMgr.instance.GetCurMenu());
				global::Building.BuildingInfo info = Building.instance().buildingInfo(slot, 5);
				Shown(info.description);
				Shown(KBN.Datas.getArString("BuildingModal.NextLevel"));
				// the next level: the people it houses (the server's 100 a level)
				Shown(KBN.Datas.getArString("buildingLevelDesc.5_Prestige").Replace("{0}", (100 * (info.curLevel + 1)).ToString()));
				Shown(KBN.Datas.getArString("ModalBuild.ManualUpgrade"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AClickOnAFieldInTheFieldsViewOpensItsMenu()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Assert.True(player.Click("Fields"));
				player.Frames(60);
				// the seed's farm on field slot 100
				int cityId = global::GameMain.instance().getCurCityId();
				// The seed holds the field's building type under a0 of its slot.
				int type = _Global.INT32(global::GameMain.instance().getSeed()["buildings"]["city" + cityId]["pos100"]["a0"]);
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(100);
				player.Click(at.x, at.y);
				player.Frames(90);
				output.WriteLine(player.Screen());
				Assert.IsType<global::StandardBuilding>(KBN.MenuMgr.instance.GetCurMenu());
				Shown(Building.instance().buildingInfo(100, type).description);
				// the next level: the production it adds (the server's 100 an hour a level)
				int level = Building.instance().buildingInfo(100, type).curLevel;
				// Same rule as the cottage: a field at level 2 shows 300.
				Shown(KBN.Datas.getArString("buildingLevelDesc." + type + "_Prestige").Replace("{0}", (100 * (level + 1)).ToString()));
				Shown(KBN.Datas.getArString("ModalBuild.ManualUpgrade"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TheCastleShowsTheTaxRateAndTheProduction()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(0);
				player.Click(at.x, at.y);
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.IsType<KBN.NewCastleMenu>(KBN.MenuMgr.instance.GetCurMenu());
				// the tax rate the seed holds, on the input and the slider
				int cityId = global::GameMain.instance().getCurCityId();
				// The seed's tax rate, under a1 of the city's gold stats.
				int tax = _Global.INT32(global::GameMain.instance().getSeed()["citystats"]["city" + cityId]["gold"]["a1"]);
				Shown(tax.ToString());
				Shown(KBN.Datas.getArString("OpenPalace.chgtaxrate"));
				// the production tab: a row a resource, named in the Type column
				Assert.True(player.Click(KBN.Datas.getArString("Common.Production")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Shown(KBN.Datas.getArString("Common.CurrentProduction"));
				DrawnControl type = Shown(KBN.Datas.getArString("Common.Type"));
				// The resource name lines up with the Type heading at the same x.
				Assert.Equal(type.rect.x, Shown(KBN.Datas.getArString("ResourceName.a4")).rect.x);
				// the conquests: the seed's wilds, as many as the castle's level allows
				Assert.True(player.Click(KBN.Datas.getArString("Common.Conquests")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				int castle = Building.instance().getMaxLevelForType(0, cityId);
				// The seed holds two wilds, at the coordinates checked below.
				Shown(KBN.Datas.getArString("Common.youOwn") + ": 2 (" + KBN.Datas.getArString("Common.Maximum") + " " + castle + ")");
				Shown("(118,243)");
				Shown("(122,241)");
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void AnEmptySlotListsTheBuildingsToBuildAndBuildsOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Start(server);
				int cityId = global::GameMain.instance().getCurCityId();
				// the first empty city slot (slots 33 and up hold the special buildings)
				int slot = 1;
				while (global::GameMain.instance().getSeed()["buildings"]["city" + cityId]["pos" + slot] != null)
				{
					slot++;
				}
				// Below 33 the slot is an ordinary city slot, where the build list applies.
				Assert.True(slot < 33);
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(slot);
				player.Click(at.x, at.y);
				player.Frames(90);
				output.WriteLine(player.Screen());
				Assert.IsType<global::CreatBuilding>(KBN.MenuMgr.instance.GetCurMenu());
				// the list of what the slot can hold, from the game data
				UnityScript.Lang.Array list = Building.instance().getCreatBuildingList(cityId, slot);
				// The first entry of the list is the one built.
				global::Building.BuildingInfo first = list[0] as global::Building.BuildingInfo;
				DrawnControl row = Shown(first.buildName);
				player.Click(row.rect.x + 5, row.rect.y + 5);
				player.Frames(60);
				Shown(first.description);
				Assert.True(player.Click(KBN.Datas.getArString("ModalBuild.ManualBuild")));
				// the building goes up: back on the main screen, its progress row shows it
				for (int i = 0; i < 30 && !(KBN.MenuMgr.instance.GetCurMenu() is MainChrom && Row(first.buildName) != null); i++)
				{
					player.Frames(10);
				}
				output.WriteLine(player.Screen());
				Assert.IsType<MainChrom>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.NotNull(Row(first.buildName));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
