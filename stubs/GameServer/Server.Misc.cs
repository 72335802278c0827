// Stand-in for the game server: the login calendar (daily login rewards) and the help pages.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Sign-up's "loginTime": the player's logins of this month. At the first sign-in of a month the
		// month's reward calendar (data/dailylogin.json: cols, days [{ itemId, itemCnt, special }])
		// goes into the seed (seed["dailyLoginReward"]: month, cols, days, claimed) and the count
		// starts again; each day's first sign-in counts one more day.
		//   dayInMonth: the days logged in this month, firstTimeToday, autoPopup: the client opens the
		//   calendar by itself (the data file's "autoPopup", on a first sign-in of the day while a
		//   reached reward is unclaimed).
		private JsonObject LoginTime()
		{
			JsonObject reward = Need(seed, "dailyLoginReward");
			JsonObject calendar = (JsonObject)ReadData("dailylogin.json");
			DateTime today = DateTimeOffset.FromUnixTimeSeconds(Now()).UtcDateTime;
			if (Num(reward["month"]) != today.Month || !(reward["days"] is JsonArray) || ((JsonArray)reward["days"]).Count == 0)
			{
				reward["month"] = today.Month;
				reward["cols"] = Num(calendar["cols"]);
				reward["days"] = calendar["days"].DeepClone();
				reward["claimed"] = new JsonArray();
				reward["loginDays"] = 0;
				reward["lastLogin"] = "";
			}
			string day = today.ToString("yyyy-MM-dd");
			bool firstTimeToday = (string)reward["lastLogin"] != day;
			if (firstTimeToday)
			{
				reward["loginDays"] = Math.Min(Num(reward["loginDays"]) + 1, ((JsonArray)reward["days"]).Count);
				reward["lastLogin"] = day;
			}
			int loginDays = (int)Num(reward["loginDays"]);
			bool unclaimed = false;
			for (int d = 1; d <= loginDays; d++)
			{
				if (!Claimed(reward, d))
				{
					unclaimed = true;
				}
			}
			JsonObject loginTime = new JsonObject();
			loginTime["dayInMonth"] = loginDays;
			loginTime["firstTimeToday"] = firstTimeToday;
			loginTime["autoPopup"] = calendar["autoPopup"] != null && calendar["autoPopup"].GetValue<bool>() && firstTimeToday && unclaimed;
			return loginTime;
		}

		private static bool Claimed(JsonObject reward, int day)
		{
			JsonArray claimed = reward["claimed"] as JsonArray;
			if (claimed == null)
			{
				return false;
			}
			foreach (JsonNode node in claimed)
			{
				if (Num(node) == day)
				{
					return true;
				}
			}
			return false;
		}

		// dailyLoginReward.php: day (1..). The reward of a day the player has logged in for, once:
		// its items go to the player's items. Answers itemId, itemCnt.
		private string Php_dailyLoginReward(Dictionary<string, string> form)
		{
			int day = IntField(form, "day");
			JsonObject reward = Need(seed, "dailyLoginReward");
			JsonArray days = reward["days"] as JsonArray;
			if (days == null || day < 1 || day > days.Count)
			{
				return Error("There is no reward for that day.", 100);
			}
			if (day > Num(reward["loginDays"]))
			{
				return Error("Log in on more days to claim this reward.", 100);
			}
			if (Claimed(reward, day))
			{
				return Error("You have claimed this reward already.", 100);
			}
			JsonObject cell = (JsonObject)days[day - 1];
			long itemId = Num(cell["itemId"]);
			long itemCnt = Num(cell["itemCnt"]);
			JsonObject items = Need(seed, "items");
			items["i" + itemId] = Num(items["i" + itemId]) + itemCnt;
			if (!(reward["claimed"] is JsonArray))
			{
				reward["claimed"] = new JsonArray();
			}
			((JsonArray)reward["claimed"]).Add(day);
			JsonObject answer = new JsonObject();
			answer["itemId"] = itemId;
			answer["itemCnt"] = itemCnt;
			return Ok(answer);
		}

		// help.php: type (1 FAQ / knowledge base, 2 contact / bug report, 3 forum). Answers the page's
		// url from data/help.json.
		private string Php_help(Dictionary<string, string> form)
		{
			JsonObject pages = (JsonObject)ReadData("help.json");
			JsonNode url = pages[Field(form, "type")];
			if (url == null)
			{
				return Error("No such help page.", 100);
			}
			JsonObject answer = new JsonObject();
			answer["url"] = url.GetValue<string>();
			return Ok(answer);
		}
	}
}
