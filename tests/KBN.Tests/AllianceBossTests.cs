using System.Net.Http;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class AllianceBossTests
	{
		private readonly ITestOutputHelper output;

		public AllianceBossTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static void Post(GameServer.Server server, string page, string form)
		{
			using (HttpClient http = new HttpClient())
			{
				http.PostAsync(server.Url + "ajax/" + page + ".php", new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Wait();
			}
		}

		[Fact]
		public void Probe()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				Post(server, "allianceJoinRequest", "allianceId=101");
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("More");
				player.Frames(20);
				player.Click("Campaign");
				player.Frames(200);
				player.Click(320, 615);
				player.Frames(200);
				output.WriteLine(player.Screen());
				player.Click("Layer 1");
				player.Frames(100);
				output.WriteLine("=====");
				output.WriteLine(player.Screen());
				player.Click("Attack");
				player.Frames(40);
				output.WriteLine("=====");
				output.WriteLine(player.Screen());
				player.Click(555, 410);
				player.Frames(5);
				output.WriteLine(player.Screen());
				player.Click(320, 875);
				player.Frames(30);
				output.WriteLine("===== sent");
				output.WriteLine(player.Screen());
				System.Threading.Thread.Sleep(2100);
				player.Frames(100);
				KBN.PveMarchData m = KBN.PveController.instance().GetPveMarchInfo();
				output.WriteLine("march " + m.marchID + " ab " + m.isAllianceBoss + " end " + m.marchEndTime + " now " + KBN.GameMain.unixtime() + " reqs " + string.Join(",", server.Requests));
				output.WriteLine("cur " + KBN.MenuMgr.instance.GetCurMenuName() + " hp " + KBN.AllianceBossController.instance().curBossHp + " dmg " + KBN.AllianceBossController.instance().curDamage + " att " + KBN.AllianceBossController.instance().attackerName);
				output.WriteLine("===== arrived");
				output.WriteLine(player.Screen());
				player.Click("OK");
				player.Frames(100);
				output.WriteLine("===== ok");
				output.WriteLine(player.Screen());
				foreach (string e in EngineHost.Errors) output.WriteLine(e);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
