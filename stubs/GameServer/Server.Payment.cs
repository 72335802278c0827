// Stand-in for the game server: the gem store (payments.php). The packages for sale are game data
// (data/payments.json); the store's offer (the notice) is the seed's live "activity" offer with the
// lowest display position. Billing is not there: a purchase, and the store's receipt check of a
// purchase made in an app store, answer unpaid and grant nothing. The monthly card the player
// already holds (the seed's "monthlyCard") gives its items once a day. The offers pop up by
// themselves only with the program's --offer-popup.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonArray PaymentPackages()
		{
			return (JsonArray)((JsonObject)ReadData("payments.json"))["packages"];
		}

		// payments.php: type payouts (the packages, {"<payoutId>": package}), notice (the offer the
		// store puts first), orders (the player's paid orders: none, as nothing is ever paid), buy
		// (payoutid, productid, offerId) and verifyresponse (an app store's receipt): unpaid.
		private string Php_payments(Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			string type = Field(form, "type");
			switch (type)
			{
				case "payouts":
					JsonObject data = new JsonObject();
					foreach (JsonNode package in PaymentPackages())
					{
						// the protection's extension is for sale while the player's protection runs
						if (Num(package["beginnerProtectionDays"]) > 0 && ProtectionLeft() <= 0)
						{
							continue;
						}
						data[Num(package["payoutId"]).ToString()] = package.DeepClone();
					}
					answer["data"] = data;
					return Ok(answer);
				case "notice":
					JsonObject offer = StoreOffer();
					if (offer != null)
					{
						JsonObject notice = new JsonObject();
						notice["type"] = Num(offer["type"]);
						notice["offerId"] = Num(offer["id"]);
						notice["pricePoint"] = Num(offer["pricePoint"]);
						notice["worthBonus"] = Num(offer["worthBonus"]);
						notice["rewardChestId"] = Num(offer["rewardChestId"]);
						notice["rewardValue"] = Num(offer["rewardChestValue"]);
						notice["endTime"] = Num(offer["endTime"]);
						answer["notice"] = notice;
					}
					return Ok(answer);
				case "orders":
					answer["data"] = new JsonArray();
					return Ok(answer);
				case "buy":
				case "verifyresponse":
					if (PaymentPackage(IntField(form, "payoutid")) == null)
					{
						return Error("No such gem package.", 100);
					}
					answer["paid"] = 0;
					answer["gems"] = Num(((JsonObject)seed["player"])["gems"]);
					return Ok(answer);
				default:
					return Error("The gem store does not know the request " + type + ".", 100);
			}
		}

		private JsonObject PaymentPackage(int payoutId)
		{
			foreach (JsonNode package in PaymentPackages())
			{
				if (Num(package["payoutId"]) == payoutId)
				{
					return (JsonObject)package;
				}
			}
			return null;
		}

		// The live offer of the seed's activity with the lowest display position, or null.
		private JsonObject StoreOffer()
		{
			JsonObject best = null;
			JsonObject offers = Obj(seed["activity"], "offers");
			if (offers == null)
			{
				return null;
			}
			foreach (KeyValuePair<string, JsonNode> pair in offers)
			{
				JsonObject offer = pair.Value as JsonObject;
				if (offer == null || Num(offer["displayPosition"]) <= 0 || Num(offer["surplusTimes"]) <= 0 || (Num(offer["endTime"]) != 0 && Num(offer["endTime"]) <= Now()))
				{
					continue;
				}
				if (best == null || Num(offer["displayPosition"]) < Num(best["displayPosition"]))
				{
					best = offer;
				}
			}
			return best;
		}

		// Every offer of the seed's activity pops up by itself after the start (the client shows it once
		// a day), only when the stand-in is started so (the program's --offer-popup), as the pop-up
		// covers the main screen in every other job.
		public void PopUpOffers()
		{
			JsonObject offers = Obj(seed["activity"], "offers");
			if (offers == null)
			{
				return;
			}
			foreach (KeyValuePair<string, JsonNode> pair in offers)
			{
				pair.Value["popup"] = true;
			}
		}

		// getMonthlyCardReward.php: the day's items of the player's monthly card, once a day while the
		// card lasts. Answers subItems {"<itemId>": count}.
		private string Php_getMonthlyCardReward(Dictionary<string, string> form)
		{
			JsonObject card = seed["monthlyCard"] as JsonObject;
			if (card == null || Num(card["endTime"]) <= Now())
			{
				return Error("You have no monthly card.", 100);
			}
			long today = Now() / 86400;
			if (Num(card["receiveDay"]) != today)
			{
				card["isReceive"] = false;
			}
			if (card["isReceive"] != null && card["isReceive"].GetValue<bool>())
			{
				return Error("The monthly card's reward of today is collected.", 100);
			}
			JsonObject items = Need(seed, "items");
			JsonObject given = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> pair in Obj(card, "subItems"))
			{
				long id = Num(pair.Value["itemId"]);
				long count = Num(pair.Value["count"]);
				items["i" + id] = Num(items["i" + id]) + count;
				given[id.ToString()] = count;
			}
			card["isReceive"] = true;
			card["receiveDay"] = today;
			card["day"] = Num(card["day"]) + 1;
			JsonObject answer = new JsonObject();
			answer["subItems"] = given;
			return Ok(answer);
		}
	}
}
