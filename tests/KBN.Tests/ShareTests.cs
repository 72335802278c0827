using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The More menu's Share: the player's invite code and the rewards of a share.
	[Collection("Engine")]
	public class ShareTests
	{
		private readonly ITestOutputHelper output;

		public ShareTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		/// <summary>
		/// Share asks inviteCode.php for the player's code as it opens.
		/// </summary>
		private static UnityPlayer.Player OpenShare(GameServer.Server server)
		{
			UnityPlayer.Player player = StartTests.Play(server.Url, 600);
			Assert.True(player.Click("More"));
			player.Frames(30);
			Assert.True(player.Click("Share"));
			player.Frames(60);
			return player;
		}

		/// <summary>
		/// Restarts the game if it still runs, then stops the server, so the next test starts a
		/// fresh game.
		/// </summary>
		private static void Leave(GameServer.Server server)
		{
			if (KBN.GameMain.singleton != null)
			{
				global::GameMain.instance().restartGame();
			}
			server.Stop();
		}

		[Fact]
		public void ShareShowsTheInviteCodeFromTheServer()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenShare(server);
				output.WriteLine(player.Screen());
				Assert.IsType<NewShareMenu>(KBN.MenuMgr.instance.GetCurMenu());
				StartTests.WaitForRequest(player, server, "inviteCode");
				// the seed's invite code, in the menu's description of it
				Assert.True(StartTests.Shows(string.Format(KBN.Datas.getArString("Share.InviteCodeDesc"), "KBN1001")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Share.Btn_Connect")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Share.Btn_Mail")));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Share.Btn_SMS")));
			}
			finally
			{
				Leave(server);
			}
		}

		[Fact]
		public void FacebookLoginIsRewardedOnce()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = OpenShare(server);
				// The gems and the count of item 1 before the login, to measure the reward.
				long gems = KBN.Payment.instance().Gems;
				int items = KBN.MyItems.instance().GetItemCount(1);
				// the phone's Facebook side answers the login the Connect button asked for
				KBN.MenuMgr.getInstance().sendNotification("ShareLogInOK", KBN.NativeCaller.SHARE_FB + ":{\"uid\":\"42\"}");
				player.Frames(60);
				output.WriteLine(player.Screen());
				StartTests.WaitForRequest(player, server, "share");
				// data/share.json loginReward: 10 gems and one item 1
				Assert.Equal(gems + 10, KBN.Payment.instance().Gems);
				Assert.Equal(items + 1, KBN.MyItems.instance().GetItemCount(1));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Share.Logged_Title")));
				// a second login of the same session: the menu does not ask share.php again (its login
				// was sent), nothing more is given
				int shares = StartTests.RequestCount(server, "share");
				KBN.MenuMgr.getInstance().sendNotification("ShareLogInOK", KBN.NativeCaller.SHARE_FB + ":{\"uid\":\"42\"}");
				player.Frames(60);
				Assert.Equal(shares, StartTests.RequestCount(server, "share"));
				Assert.Equal(gems + 10, KBN.Payment.instance().Gems);
				Assert.Equal(items + 1, KBN.MyItems.instance().GetItemCount(1));
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Share.Logged_Title")));
			}
			finally
			{
				Leave(server);
			}
		}
	}
}
