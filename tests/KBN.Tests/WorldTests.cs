using System;
using KBN;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class WorldTests
	{
		private readonly ITestOutputHelper output;

		public WorldTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		[Fact]
		public void Scratch()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				player.Click("City"); player.Frames(60);
				player.Click(55, 250); player.Frames(30);
				player.Click("March"); player.Frames(30);
				player.Click(170, 185); player.Frames(2); player.Type("116"); player.Frames(2);
				player.Click(380, 185); player.Frames(2); player.Type("250"); player.Frames(2);
				player.Click("Reinforce"); player.Frames(5);
				player.Click(555, 598); player.Frames(2);
				player.Click("March (25)"); player.Frames(30);
				HashObject seed = GameMain.instance().getSeed();
				output.WriteLine(_Global.GetString(seed["outgoing_marches"]["c10001"]["m1"]["toXCoord"]));
				output.WriteLine("list " + global::March.instance().getMarchListByFilter((Boo.Lang.ICallable)null).length);
				output.WriteLine("unixtime " + GameMain.unixtime() + " " + _Global.GetString(seed["outgoing_marches"]["c10001"]["m1"]["destinationUnixTime"]));
				UpdateSeed.instance().update_seed_ajax_Force();
				player.Frames(60);
				output.WriteLine("list1b " + global::March.instance().getMarchListByFilter((Boo.Lang.ICallable)null).length);
				player.Click("Troop Movement"); player.Frames(2);
				output.WriteLine("list2 " + global::March.instance().getMarchListByFilter((Boo.Lang.ICallable)null).length);
				output.WriteLine("rp " + KBN.RallyPoint.instance().getMoveMentList(10001).length + " cur " + GameMain.instance().getCurCityId());
				output.WriteLine(player.Screen());
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
