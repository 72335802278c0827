using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The world boss event: the event board's (city slot 33) World Boss row opens the event's
	// detail (worldBossEventDetail.php) and its ranking of the lords' damage.
	[Collection("Engine")]
	public class WorldBossTests
	{
		private readonly ITestOutputHelper output;

		public WorldBossTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		// The text of the control drawn last at the top left corner x, y of its rect.
		private static string TextAt(float x, float y)
		{
			string text = null;
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.visible && c.text.Length > 0 && Mathf.Abs(c.rect.x - x) < 0.5f && Mathf.Abs(c.rect.y - y) < 0.5f)
					text = c.text;
			}
			return text;
		}

		[Fact]
		public void TheEventBoardsWorldBossRowOpensTheEventAndItsRanking()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click(373, 610);
				player.Frames(30);
				player.Click(320, 420);
				player.Frames(30);
				output.WriteLine(player.Screen());
				Assert.IsType<WorldBossEventMenu>(KBN.MenuMgr.instance.GetCurMenu());
				Assert.Contains("worldBossEventDetail", server.Requests);
				Assert.True(StartTests.Shows(KBN.Datas.getArString("WorldBoss.Desc_Text1")));
				// the damage steps of the event's score rewards
				Assert.Equal("50K", TextAt(146, 735));
				Assert.True(player.Click(KBN.Datas.getArString("WorldBoss.Title_Text2")));
				player.Frames(20);
				output.WriteLine(player.Screen());
				// the lords ranked by damage; the player has none yet
				Assert.Equal("1", TextAt(63, 350));
				Assert.Equal("184,000", TextAt(348, 350));
				Assert.Equal("96,500", TextAt(348, 420));
				Assert.Equal("-", TextAt(40, 785));
				Assert.Equal("0", TextAt(340, 785));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
