using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The Quests menu: a quest's detail and the daily quests.
	[Collection("Engine")]
	public class QuestsTests
	{
		private readonly ITestOutputHelper output;

		public QuestsTests(ITestOutputHelper output)
		{
			this.output = output;
		}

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

		[Fact]
		public void ADailyQuestDoneIsClaimedForItsRewards()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("MainChrome.Quests")));
				player.Frames(30);
				Assert.True(player.Click(KBN.Datas.getArString("DailyQuest.Title")));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Contains("dailyQuest", server.Requests);
				// the seed's daily quests: one done (claim), two under way (their progress, Go)
				Assert.True(StartTests.Shows("Train 50 troops"));
				Assert.True(StartTests.Shows("Send 3 marches (1/3)"));
				Assert.True(StartTests.Shows("Upgrade buildings 2 times (0/2)"));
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
