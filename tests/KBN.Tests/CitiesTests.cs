using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class CitiesTests
	{
		private readonly ITestOutputHelper output;

		public CitiesTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		[Fact]
		public void UsingTheCitiesItemOpensTheCitiesMenuWithThePlayersStats()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Inventory")));
				player.Frames(30);
				// the seed's Cities item (i1202) is on the general category's second page
				Assert.True(player.Click(">"));
				player.Frames(10);
				Assert.True(StartTests.Shows("Cities"));
				player.Click(540, 600);
				player.Frames(40);
				output.WriteLine(player.Screen());
				Assert.Contains("showSkill", server.Requests);
				Assert.True(StartTests.Shows("Add a City"));
				Assert.True(StartTests.Shows("City Stats"));
				// the player's might of the seed (1520), and the seed's troops' count in the row below
				Assert.True(StartTests.Shows("Total might"));
				Assert.True(StartTests.Shows("1.52K"));
				Assert.Empty(EngineHost.Errors);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
