using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The Quests menu: a quest's detail and claim, and the daily quests.
	[Collection("Engine")]
	public class QuestsTests
	{
		private readonly ITestOutputHelper output;

		public QuestsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// The recommended quest's detail: q1001_1's objective, story and reward list, with no
		/// engine error.
		/// </summary>
		[Fact]
		public void AQuestsDetailReadsItsObjectiveAndStory()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("MainChrome.Quests")));
				player.Frames(30);
				// the recommended quest's button
				player.Click(320, 275);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("questObjectives.q1001_1")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("questDesc.q1001_1")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("QuestsModal.QuestRewards") + ":"));
				Assert.True(StartTests.Shows("Gold 500"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		// A quest whose objective the player meets (Strong Barracks: the barracks raised to level 4
		// with Build now) is the recommended one, and its Claim gives its reward (quest.php).
		[Fact]
		public void AFinishedQuestIsClaimedForItsReward()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// The city is fixed before the build so that the gold is read for the same city
				// before and after the claim.
				int cityId = GameMain.instance().getCurCityId();
				Vector2 at = UnityPlayer.CitySlots.ScreenOf(Building.instance().getPositionForType(13));
				player.Click(at.x, at.y);
				player.Frames(60);
				// Instant Build finishes the upgrade at once, which meets the quest's objective
				// without waiting on a timer.
				Assert.True(player.Click(KBN.Datas.getArString("ModalBuild.InstantBuild")));
				player.Frames(90);
				// Back to the main chrome, where the Quests button is drawn.
				MenuMgr.getInstance().pop2Menu("MainChrom");
				player.Frames(10);
				Assert.True(player.Click(KBN.Datas.getArString("MainChrome.Quests")));
				player.Frames(30);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("questName.q1002")));
				// Gold is resource type 0, the one the claim message names as a0.
				double gold = Resource.instance().getCountForType(0, cityId);
				Assert.True(player.Click("Claim"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "quest");
				// The seed marks a claimed quest with 1.
				Assert.Equal(1, _Global.INT32(GameMain.instance().getSeed()["quests"]["q1002"]));
				// the game's message names the reward
				Assert.Contains(EngineHost.DrawList, c => c.text != null && c.text.StartsWith(KBN.Datas.getArString("QuestsModal.ClaimReward") + "\n" + KBN.Datas.getArString("ResourceName.a0") + ": 800"));
				// The range allows up to 100 gold above the reward for whatever the city gains
				// during the claim's frames.
				Assert.InRange(Resource.instance().getCountForType(0, cityId), gold + 800, gold + 900);
				Assert.False(StartTests.Shows(KBN.Datas.getArString("questName.q1002")));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ADailyQuestDoneIsClaimedForItsRewards()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("MainChrome.Quests")));
				player.Frames(30);
				// The daily tab asks dailyQuest.php for its list.
				Assert.True(player.Click(KBN.Datas.getArString("DailyQuest.Title")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "dailyQuest");
				// the seed's daily quests: one done (claim), two under way (their progress, Go)
				Assert.True(StartTests.Shows("Train 50 troops"));
				Assert.True(StartTests.Shows("Send 3 marches (1/3)"));
				Assert.True(StartTests.Shows("Upgrade buildings 2 times (0/2)"));
				// The item counts before the claim: items 1 and 111 are the two the quest rewards.
				int speedUps = KBN.MyItems.instance().GetItemCount(1);
				int boosts = KBN.MyItems.instance().GetItemCount(111);
				Assert.True(player.Click(KBN.Datas.getArString("EventCenter.ClaimBtn")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				// its rewards (2 Speed Up 1m, a Food Boost) are the player's; the quest leaves the list
				Assert.Equal(speedUps + 2, KBN.MyItems.instance().GetItemCount(1));
				Assert.Equal(boosts + 1, KBN.MyItems.instance().GetItemCount(111));
				Assert.False(StartTests.Shows("Train 50 troops"));
				Assert.True(StartTests.Shows("Send 3 marches (1/3)"));
				// the menu opened again on its daily tab lists them again
				player.Click(50, 50);
				player.Frames(20);
				Assert.True(player.Click(KBN.Datas.getArString("MainChrome.Quests")));
				player.Frames(30);
				Assert.True(StartTests.Shows("Send 3 marches (1/3)"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
