using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace KBN.Tests
{
	// The chat (main screen chat line -> ChatMenu) and the mail's Sent tab, reached by clicks from
	// the start, then the server stand-in's chat rules they rest on.
	[Collection("Engine")]
	public class ChatTests
	{
		private readonly ITestOutputHelper output;

		public ChatTests(ITestOutputHelper output)
		{
			this.output = output;
		}

		private static bool ShowsPart(string part)
		{
			foreach (DrawnControl c in EngineHost.DrawList)
			{
				if (c.text != null && c.text.Contains(part))
				{
					return true;
				}
			}
			return false;
		}

		private static JsonObject Ask(GameServer.Server server, string page, Dictionary<string, string> form)
		{
			using (HttpClient http = new HttpClient())
			{
				HttpResponseMessage response = http.PostAsync(server.Url + "world1/ajax/" + page + ".php", new FormUrlEncodedContent(form)).Result;
				return (JsonObject)JsonNode.Parse(response.Content.ReadAsStringAsync().Result);
			}
		}

		[Fact]
		public void SentTabListsTheMailThePlayerSent()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				form["emailTo"] = "Corwin";
				form["subject"] = "Stone for food";
				form["message"] = "I can spare 5000 stone.";
				Assert.True((bool)Ask(server, "sendeEmail", form)["ok"]);
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				Assert.True(player.Click("Messages"));
				player.Frames(60);
				Assert.True(player.Click("Sent"));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(ShowsPart("Stone for food"));
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ChatLineOpensTheChatWhichShowsTheServersLinesAndSendsOne()
		{
			GameServer.Server server = StartTests.StartServer();
			try
			{
				UnityPlayer.Player player = StartTests.Play(server.Url, 600);
				// the chat is asked for when due
				for (int i = 0; i < 60 && !ShowsPart("Corwin:"); i++)
				{
					player.Frames(10);
				}
				output.WriteLine(player.Screen());
				// the main screen's chat line: the two lines of data/chat.json (name:text  hh:mm)
				Assert.True(ShowsPart("Corwin:Anyone trading stone for food?"));
				Assert.True(player.Click(KBN.Datas.getArString("Common.Chat")));
				player.Frames(60);
				output.WriteLine(player.Screen());
				Assert.True(StartTests.Shows(KBN.Datas.getArString("Common.Global")));
				Assert.True(StartTests.Shows("Brenna"));
				Assert.True(StartTests.Shows("[Iron Oaks]"));
				Assert.True(StartTests.Shows("Barbarians sighted near the lake, careful out there."));
				Assert.True(StartTests.Shows("Anyone trading stone for food?"));
				// an empty line: the game's own check sends nothing
				Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
				player.Frames(30);
				Assert.DoesNotContain("sendChat", server.Requests);
				// the phone's chat bar: a tap on its field brings up the keyboard, the line is typed
				Assert.True(player.Click(KBN.Datas.getArString("Common.MaxCharacters")));
				player.Frames(2);
				player.Type("Stone for sale at the lake");
				player.Frames(2);
				Assert.True(player.Click(KBN.Datas.getArString("Common.Send_button")));
				player.Frames(400);
				output.WriteLine(player.Screen());
				Assert.Contains("sendChat", server.Requests);
				// the line sent comes back from the server: a balloon under the player's name below
				// the two lines of the other players
				bool mine = false;
				foreach (DrawnControl c in EngineHost.DrawList)
				{
					if (c.text == "Stone for sale at the lake" && c.rect.y > 400)
					{
						mine = true;
					}
				}
				Assert.True(mine);
				Assert.True(StartTests.Shows("Aldric"));
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
