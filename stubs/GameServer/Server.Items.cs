// Stand-in for the game server: the games of chance. The gamble (the magical boxes): its settings
// and prizes, with the weight of each prize in the draw, are game data (data/gamble.json); a play
// is paid with a free play of the seed (hasFreePlay), else the gamble's token item (the Jackpot
// Key), else gems. The wheel game: its eight segments with their weights, costs and grand prize are
// game data (data/wheelgame.json), the player's state of it (paid spins waiting, keys in the
// chest's locks) is the seed's "wheelgame". Prizes drawn are added to the seed's items.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject gambleData;
		private readonly Random gambleRandom = new Random();

		private JsonObject Gamble()
		{
			if (gambleData == null)
			{
				gambleData = (JsonObject)ReadData("gamble.json");
			}
			return gambleData;
		}

		// getMagicalBox.php: the gamble's settings as SeniorGambleInfor reads them: hasEvent (the
		// advanced play is on), eventDesc, token (tokens an advanced play costs), icon {a<i>: "i<id>"}
		// (the prizes); what a play costs, and the wheel game that runs (wheelGameId, 0 if none).
		private string Php_getMagicalBox(Dictionary<string, string> form)
		{
			JsonObject gamble = Gamble();
			JsonObject data = new JsonObject();
			data["hasEvent"] = Num(gamble["hasEvent"]);
			data["eventDesc"] = (string)gamble["eventDesc"];
			data["token"] = Num(gamble["advancedToken"]);
			JsonObject icons = new JsonObject();
			JsonArray prizes = (JsonArray)gamble["prizes"];
			for (int i = 0; i < prizes.Count; i++)
			{
				icons["a" + i] = "i" + Num(prizes[i]["id"]);
			}
			data["icon"] = icons;
			data["tokenItem"] = Num(gamble["tokenItem"]);
			data["gemsCost"] = Num(gamble["gemsCost"]);
			data["freePlay"] = Num(seed["hasFreePlay"]);
			JsonObject wheel = seed["wheelgame"] as JsonObject;
			data["wheelGameId"] = wheel != null && Num(wheel["endTime"]) > Now() ? Num(wheel["id"]) : 0;
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			return Ok(answer);
		}

		// magicalboxPick.php: advanced (0/1), isNinePlay (0/1), advancedGambleAmount (tokens of an
		// advanced play). One play draws one prize (nine plays nine) by the prizes' weights; the
		// advanced play draws from the prizes marked advanced. Answers prize (the first prize), prizes
		// {a<i>: id} (every prize drawn), boxes {a0..a8} (what the nine boxes held: the prizes drawn,
		// the rest filled by further draws), paid (tokens / gems / freePlay) and the counts left.
		private string Php_magicalboxPick(Dictionary<string, string> form)
		{
			JsonObject gamble = Gamble();
			JsonObject player = (JsonObject)seed["player"];
			JsonObject items = Need(seed, "items");
			bool advanced = IntField(form, "advanced") == 1;
			bool nine = IntField(form, "isNinePlay") == 1;
			int plays = nine ? 9 : 1;
			string tokenKey = "i" + Num(gamble["tokenItem"]);
			long tokens = Num(items[tokenKey]);
			long freePlays = Num(seed["hasFreePlay"]);
			long tokenCost = advanced ? Math.Max(1, Num(gamble["advancedToken"])) : plays;
			long gemsCost = Num(gamble["gemsCost"]) * plays;
			JsonObject paid = new JsonObject();
			if (advanced && Num(gamble["hasEvent"]) != 1)
			{
				return Error("The advanced gamble is not on.", 100);
			}
			if (!advanced && !nine && freePlays > 0)
			{
				seed["hasFreePlay"] = freePlays - 1;
				paid["freePlay"] = 1;
			}
			else if (tokens >= tokenCost)
			{
				items[tokenKey] = tokens - tokenCost;
				paid["tokens"] = tokenCost;
			}
			else if (!advanced && Num(player["gems"]) >= gemsCost)
			{
				player["gems"] = Num(player["gems"]) - gemsCost;
				paid["gems"] = gemsCost;
			}
			else
			{
				return Error("Not enough keys or gems to play.", 100);
			}
			JsonArray pool = new JsonArray();
			foreach (JsonNode prize in (JsonArray)gamble["prizes"])
			{
				if (!advanced || Num(prize["advanced"]) == 1)
				{
					pool.Add(prize.DeepClone());
				}
			}
			JsonObject won = new JsonObject();
			JsonObject boxes = new JsonObject();
			for (int i = 0; i < 9; i++)
			{
				int id = Draw(pool);
				boxes["a" + i] = id;
				if (i < plays)
				{
					won["a" + i] = id;
					items["i" + id] = Num(items["i" + id]) + 1;
				}
			}
			JsonObject answer = new JsonObject();
			answer["prize"] = Num(won["a0"]);
			answer["prizes"] = won;
			answer["boxes"] = boxes;
			answer["paid"] = paid;
			answer["tokens"] = Num(items[tokenKey]);
			answer["gems"] = Num(player["gems"]);
			answer["hasFreePlay"] = Num(seed["hasFreePlay"]);
			return Ok(answer);
		}

		// One prize id drawn by weight.
		private int Draw(JsonArray pool)
		{
			return (int)Num(pool[DrawIndex(pool)]["id"]);
		}

		private JsonObject wheelData;

		private JsonObject Wheel()
		{
			if (wheelData == null)
			{
				wheelData = (JsonObject)ReadData("wheelgame.json");
			}
			return wheelData;
		}

		// The seed's wheel game, or null when the wheel asked for is not the one running.
		private JsonObject WheelState(Dictionary<string, string> form)
		{
			JsonObject state = seed["wheelgame"] as JsonObject;
			if (state == null || Num(state["id"]) != IntField(form, "wheelid") || Num(state["endTime"]) <= Now())
			{
				return null;
			}
			if (!(state["keyslot"] is JsonArray))
			{
				JsonArray slots = new JsonArray();
				for (int i = 0; i < Num(Wheel()["keySlots"]); i++)
				{
					slots.Add(0);
				}
				state["keyslot"] = slots;
			}
			return state;
		}

		// wheelGameInfo.php: wheelid. The wheel as WheelGameData reads it: gems / tokens a spin costs,
		// prizeinbox (the grand prize in the chest), startflag (1: a paid spin waits, 2: nine paid
		// spins wait), segment / segmenttype (the eight prizes and their kinds), keyslot (the locks, 1 opened).
		private string Php_wheelGameInfo(Dictionary<string, string> form)
		{
			JsonObject state = WheelState(form);
			if (state == null)
			{
				return Error("The wheel game is over.", 100);
			}
			JsonObject wheel = Wheel();
			JsonArray ids = new JsonArray();
			JsonArray types = new JsonArray();
			foreach (JsonNode segment in (JsonArray)wheel["segments"])
			{
				ids.Add(Num(segment["id"]));
				types.Add(Num(segment["type"]));
			}
			JsonObject answer = new JsonObject();
			answer["gems"] = Num(wheel["gems"]);
			answer["tokens"] = Num(wheel["tokens"]);
			answer["prizeinbox"] = Num(wheel["prizeinbox"]);
			answer["startflag"] = Num(state["startflag"]);
			answer["segment"] = ids;
			answer["segmenttype"] = types;
			answer["keyslot"] = state["keyslot"].DeepClone();
			return Ok(answer);
		}

		// wheelGameStart.php: wheelid, wheeltype (0 a spin for tokens, 1 a spin for gems, 2 nine spins),
		// wheelprice (tokens or gems of one spin; the tokens of nine spins), gems (the gems of nine spins,
		// for the tokens the player lacks). Pays, and the spins wait for wheelGameReward.php.
		private string Php_wheelGameStart(Dictionary<string, string> form)
		{
			JsonObject state = WheelState(form);
			if (state == null)
			{
				return Error("The wheel game is over.", 100);
			}
			if (Num(state["startflag"]) != 0)
			{
				return Error("A spin is already paid for.", 100);
			}
			JsonObject wheel = Wheel();
			JsonObject player = (JsonObject)seed["player"];
			JsonObject items = Need(seed, "items");
			string tokenKey = "i" + Num(wheel["tokenItem"]);
			int type = IntField(form, "wheeltype");
			long tokens = 0;
			long gems = 0;
			if (type == 0)
			{
				tokens = Num(wheel["tokens"]);
			}
			else if (type == 1)
			{
				gems = Num(wheel["gems"]);
			}
			else
			{
				tokens = Math.Min(Num(items[tokenKey]), Num(wheel["tokens"]) * 9);
				gems = (Num(wheel["tokens"]) * 9 - tokens) * (Num(wheel["gems"]) / Math.Max(1, Num(wheel["tokens"])));
			}
			if (Num(items[tokenKey]) < tokens || Num(player["gems"]) < gems)
			{
				return Error("Not enough tokens or gems to spin.", 100);
			}
			items[tokenKey] = Num(items[tokenKey]) - tokens;
			player["gems"] = Num(player["gems"]) - gems;
			state["startflag"] = type == 2 ? 2 : 1;
			JsonObject answer = new JsonObject();
			answer["tokens"] = Num(items[tokenKey]);
			answer["gems"] = Num(player["gems"]);
			return Ok(answer);
		}

		// wheelGameReward.php: wheelid, wheelCount (1 or 9). Draws the paid spins by the segments'
		// weights. A key opens the next lock; the last lock opens the chest: its grand prize is won
		// and the locks close again. Answers type 1 with the spin's itemid, slot, keyslot (the locks
		// after it) and prize (the grand prize, 0 if none), or type 3 with rewards {a<i>: the same}.
		private string Php_wheelGameReward(Dictionary<string, string> form)
		{
			JsonObject state = WheelState(form);
			if (state == null)
			{
				return Error("The wheel game is over.", 100);
			}
			int spins = IntField(form, "wheelCount") == 9 ? 9 : 1;
			if (Num(state["startflag"]) != (spins == 9 ? 2 : 1))
			{
				return Error("No spin is paid for.", 100);
			}
			state["startflag"] = 0;
			JsonObject wheel = Wheel();
			JsonArray segments = (JsonArray)wheel["segments"];
			JsonObject items = Need(seed, "items");
			JsonArray slots = (JsonArray)state["keyslot"];
			JsonObject rewards = new JsonObject();
			JsonObject last = null;
			for (int i = 0; i < spins; i++)
			{
				int slot = DrawIndex(segments);
				long itemId = Num(segments[slot]["id"]);
				JsonObject reward = new JsonObject();
				reward["itemid"] = itemId;
				reward["slot"] = slot;
				reward["prize"] = 0;
				if (itemId == Num(wheel["keyItem"]))
				{
					bool full = true;
					for (int k = 0; k < slots.Count; k++)
					{
						if (Num(slots[k]) == 0)
						{
							slots[k] = 1;
							break;
						}
					}
					for (int k = 0; k < slots.Count; k++)
					{
						full &= Num(slots[k]) != 0;
					}
					reward["keyslot"] = slots.DeepClone();
					if (full)
					{
						long prize = Num(wheel["prizeinbox"]);
						reward["prize"] = prize;
						items["i" + prize] = Num(items["i" + prize]) + 1;
						for (int k = 0; k < slots.Count; k++)
						{
							slots[k] = 0;
						}
					}
				}
				else
				{
					reward["keyslot"] = new JsonArray();
					items["i" + itemId] = Num(items["i" + itemId]) + 1;
				}
				rewards["a" + i] = reward;
				last = reward;
			}
			JsonObject answer;
			if (spins == 1)
			{
				answer = last;
				answer["type"] = 1;
			}
			else
			{
				answer = new JsonObject();
				answer["type"] = 3;
				answer["rewards"] = rewards;
			}
			return Ok(answer);
		}

		// The index of an entry drawn by weight.
		private int DrawIndex(JsonArray pool)
		{
			long total = 0;
			foreach (JsonNode entry in pool)
			{
				total += Num(entry["weight"]);
			}
			long pick = total <= 0 ? 0 : (long)(gambleRandom.NextDouble() * total);
			for (int i = 0; i < pool.Count; i++)
			{
				pick -= Num(pool[i]["weight"]);
				if (pick < 0)
				{
					return i;
				}
			}
			return pool.Count - 1;
		}
	}
}
