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

		private static DrawnControl Shown(string text)
		{
			DrawnControl c = EngineHost.FindControl(text);
			Assert.True(c != null, "not drawn: " + text);
			Assert.True(c.rect.width > 0 && c.rect.height > 0, "drawn 0x0: " + text);
			return c;
		}

		// The game's own restart (what it does before starting over) so the next start in this
		// process begins from clean singletons.
		public static void Leave(GameServer.Server server)
		{
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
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
				Leave(server);
			}
		}

		[Fact]
		public void MessagesShowTheMailTabsAndTheServersEmptyInbox()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = Open(server, "Messages");
				Assert.Contains("getEmail", server.Requests);
				Shown(KBN.Datas.getArString("Common.Inbox"));
				Shown(KBN.Datas.getArString("Common.Report"));
				Shown(KBN.Datas.getArString("Common.Sent"));
				Shown(KBN.Datas.getArString("MessagesModal.NoEmail"));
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
				Leave(server);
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
				// one row across, the seventh button starts the next row
				Assert.Equal(items.rect.y, quests.rect.y);
				Assert.True(quests.rect.x >= items.rect.xMax);
				Assert.Equal(items.rect.x, research.rect.x);
				Assert.True(research.rect.y >= items.rect.yMax);
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				Leave(server);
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
				Leave(server);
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
				Shown(KBN.Datas.getArString("ModalBuild.ManualUpgrade"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void AMissingViewValueIsReported()
		{
			EngineHost.Reset();
			EngineHost.LogToConsole = false;
			string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kbn-views-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "Views"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(root, "Views", "Label.json"), "{ \"rect\": {\"x\": 1, \"y\": 2, \"width\": 30, \"height\": 40}, \"noSuchField\": 1 }");
			string old = EngineHost.ResourcesRoot;
			EngineHost.ResourcesRoot = root;
			try
			{
				KBN.Label label = Resources.Load("ViewsTestLabel", typeof(KBN.Label)) as KBN.Label;
				Assert.Equal(new Rect(1, 2, 30, 40), label.rect);
				Assert.Single(EngineHost.Errors);
				Assert.Contains("noSuchField", EngineHost.Errors[0]);
			}
			finally
			{
				EngineHost.ResourcesRoot = old;
				EngineHost.Reset();
			}
		}
	}
}
