using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The tutorial (first time experience) of a new player.
	[Collection("Engine")]
	public class FteTests
	{
		private readonly ITestOutputHelper output;

		public FteTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// A player who has not finished the tutorial, on a fresh device: the story card, then
		// Arthur's words with Next, then the first step of building a cottage.
		[Fact]
		public void NewPlayerGoesThroughTheFirstSteps()
		{
			GameServer.Server server = new GameServer.Server(StartTests.FreePort(), GameServer.Server.DefaultDataDir());
			server.NewPlayer = true;
			server.Start();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				output.WriteLine(player.Screen());
				Assert.True(FTEMgr.isFTERuning());
				Assert.Equal(FTEConstant.Step.MAP_1, FTEMgr.getInstance().curStep);
				Assert.True(StartTests.Shows("Welcome, my lord! I am Arthur. This land is yours to rule. Let us build your city together."));
				Assert.True(player.Click("Next"));
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.Equal(FTEConstant.Step.BUILD_HOUSE_BEGIN, FTEMgr.getInstance().curStep);
				Assert.True(StartTests.Shows("Your people need homes. Tap the empty plot to build a cottage."));
				Assert.False(StartTests.Shows("Welcome, my lord! I am Arthur. This land is yours to rule. Let us build your city together."));
			}
			finally
			{
				if (KBN.GameMain.singleton != null)
				{
					global::GameMain.instance().restartGame();
				}
				server.Stop();
			}
		}
	}
}
