using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace KBN.Tests
{
	[Collection("Engine")]
	public class StringsTests
	{
		// A text the game shows when Datas.getArString finds no text for a key: the key itself,
		// "Group.Key" (letters first, no spaces).
		private static readonly Regex RawKey = new Regex(@"(?<![\w.])[A-Za-z][A-Za-z0-9]*\.[A-Za-z_][A-Za-z0-9_]*(?![\w.])");

		private static void AddRawKeys(string screen, List<string> found)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text == null)
				{
					continue;
				}
				foreach (Match m in RawKey.Matches(c.text))
				{
					found.Add(screen + ": " + m.Value);
				}
			}
		}

		[Fact]
		public void ScreensOfTheMainChromeShowNoRawKey()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// the server's answers come in real time: on a busy machine the main screen may take more frames
				for (int i = 0; i < 60 && !(MenuMgr.instance.GetCurMenu() is MainChrom); i++)
				{
					player.Frames(10);
				}
				List<string> found = new List<string>();
				AddRawKeys("main", found);
				string[] buttons = { "Quests", "Messages", "Alliance", "Items", "Gamble", "More", "Daily Login" };
				foreach (string button in buttons)
				{
					Assert.True(player.Click(button));
					player.Frames(30);
					AddRawKeys(button, found);
					// The menu is closed so the next button is clicked on the main screen.
					MenuMgr.instance.PopMenu(MenuMgr.instance.GetCurMenuName());
					player.Frames(10);
				}
				// Checked after all screens, so a failure lists every raw key with its screen.
				Assert.Empty(found);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
