// Stand-in for the game server: sharing (the share menu's invite code, and the rewards of a share).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// inviteCode.php, op get_invite_code (Php_inviteCode of Server.Settings.cs sends it here): the
		// player's invite code (the seed's player.inviteCode) and what a Facebook post of it links to
		// (data/share.json: the world's name, the link with the code in it, the picture).
		private string InviteCodeOfPlayer()
		{
			JsonObject player = (JsonObject)seed["player"];
			string code = (string)player["inviteCode"];
			if (string.IsNullOrEmpty(code))
			{
				return Error("The player has no invite code.", 100);
			}
			JsonObject share = (JsonObject)ReadData("share.json");
			JsonObject answer = new JsonObject();
			answer["invite_code"] = code;
			answer["callback_url"] = string.Format((string)share["callbackUrl"], Uri.EscapeDataString(code));
			answer["image_url"] = (string)share["imageUrl"];
			answer["world_name"] = (string)share["worldName"];
			return Ok(answer);
		}

		// share.php: type (fb / email / sms) and action: login (the player signed in to Facebook from
		// the game: loginReward, once) or invite (invites friends invited, inviteIds who: inviteReward
		// for each friend, up to maxRewardedInvites in all). The reward goes into the seed (gems, items)
		// and is answered as the client reads it: gems, items {item_<id>: count}.
		private string Php_share(Dictionary<string, string> form)
		{
			string type = Field(form, "type");
			if (type != "fb" && type != "email" && type != "sms")
			{
				return Error("Unknown share type.", 100);
			}
			JsonObject data = (JsonObject)ReadData("share.json");
			JsonObject done = Need(seed, "share");
			JsonObject answer = new JsonObject();
			string action = Field(form, "action");
			if (action == "login")
			{
				if (type != "fb")
				{
					return Error("Only Facebook has a login.", 100);
				}
				if (Num(done["loginRewarded"]) == 0)
				{
					done["loginRewarded"] = 1;
					GiveShareReward((JsonObject)data["loginReward"], 1, answer);
				}
				return Ok(answer);
			}
			if (action == "invite")
			{
				int invites = IntField(form, "invites");
				if (invites <= 0)
				{
					return Error("Nobody was invited.", 100);
				}
				long rewarded = Num(done["invitesRewarded"]);
				long count = Math.Min(invites, Math.Max(0, Num(data["maxRewardedInvites"]) - rewarded));
				done["invitesRewarded"] = rewarded + count;
				done["invites"] = Num(done["invites"]) + invites;
				if (count > 0)
				{
					GiveShareReward((JsonObject)data["inviteReward"], count, answer);
				}
				return Ok(answer);
			}
			return Error("Unknown share action.", 100);
		}

		// times the reward's gems and items, into the seed and into the answer
		private void GiveShareReward(JsonObject reward, long times, JsonObject answer)
		{
			JsonObject player = (JsonObject)seed["player"];
			long gems = Num(reward["gems"]) * times;
			if (gems > 0)
			{
				player["gems"] = Num(player["gems"]) + gems;
				answer["gems"] = gems;
			}
			JsonObject rewardItems = reward["items"] as JsonObject;
			if (rewardItems == null || rewardItems.Count == 0)
			{
				return;
			}
			JsonObject items = Need(seed, "items");
			JsonObject given = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> item in rewardItems)
			{
				long n = Num(item.Value) * times;
				items["i" + item.Key] = Num(items["i" + item.Key]) + n;
				given["item_" + item.Key] = n;
			}
			answer["items"] = given;
		}
	}
}
