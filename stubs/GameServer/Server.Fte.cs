// Stand-in for the game server: the first-time experience (tutorial). A server started with
// --new-player serves its player as not having finished it (players.u<id>.fteFinishTime 0). While
// it runs, the client's FTELocalServer answers the tutorial's requests; the client's FTEMgr reports
// the end (fte.php), and the server keeps what the tutorial did.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Set before Start: the player has not finished the tutorial.
		public bool NewPlayer;

		private void FteSeed()
		{
			if (!NewPlayer)
			{
				return;
			}
			JsonObject me = PlayerOfSeed();
			if (me != null)
			{
				me["fteFinishTime"] = 0;
			}
			// a new player's city: the castle, the academy (slot 2) and the first farm at level 1,
			// nothing else built; the player at level 1 with no research and no quest claimed
			JsonObject buildings = (JsonObject)seed["buildings"];
			foreach (KeyValuePair<string, JsonNode> city in buildings)
			{
				JsonObject slots = (JsonObject)city.Value;
				List<string> built = new List<string>();
				foreach (KeyValuePair<string, JsonNode> slot in slots)
				{
					built.Add(slot.Key);
				}
				JsonNode academy = null;
				foreach (string pos in built)
				{
					if (Num(slots[pos][0]) == 11 && academy == null)
					{
						academy = slots[pos].DeepClone();
					}
					if (pos == "pos0" || pos == "pos100")
					{
						slots[pos][1] = 1;
					}
					else
					{
						slots.Remove(pos);
					}
				}
				if (academy != null)
				{
					academy[1] = 1;
					academy[2] = 2;
					slots["pos2"] = academy;
				}
			}
			seed["quests"] = new JsonObject();
			// the chest the tutorial's items step opens (FTEConstant.Data.Used_ItemId)
			seed["items"]["i10020"] = 1;
			seed["xp"]["lvl"] = 1;
			seed["player"]["title"] = 1;
			JsonObject tech = (JsonObject)seed["tech"];
			List<string> techs = new List<string>();
			foreach (KeyValuePair<string, JsonNode> t in tech)
			{
				techs.Add(t.Key);
			}
			foreach (string t in techs)
			{
				tech[t] = 0;
			}
		}

		private JsonObject PlayerOfSeed()
		{
			JsonObject player = (JsonObject)seed["player"];
			JsonObject players = seed["players"] as JsonObject;
			if (player == null || players == null)
			{
				return null;
			}
			return players["u" + player["userId"]] as JsonObject;
		}

		// A quest the tutorial claimed (its requests answered on the client): one already claimed
		// or one that the quest list does not hold (FTEConstant's Quest_UseChestId, Quest_ResearchId)
		// gives nothing; its level quest (11002, objective [999, 0, level]) raises the player to that
		// level, as the client's tutorial seed has it.
		private void FteClaimQuest(int cid, int qid)
		{
			string key = "q" + qid;
			JsonObject quest = Obj(GameData("questlist"), key);
			if (Num(Need(seed, "quests")[key]) == 1 || quest == null)
			{
				return;
			}
			JsonArray objective = quest["objective"] as JsonArray;
			if (objective != null && objective.Count > 2 && Num(objective[0]) == 999 && Num(seed["player"]["title"]) < Num(objective[2]))
			{
				seed["player"]["title"] = Num(objective[2]);
				seed["xp"]["lvl"] = Num(objective[2]);
			}
			ClaimQuest(new Dictionary<string, string> { { "cid", cid.ToString() }, { "qid", qid.ToString() } });
		}

		// The city the tutorial leaves: {slot, building type, level} as the client's FTELocalServer
		// builds it step by step (FTEConstant.Data's slots), its requests answered on the client:
		// a cottage on slot 10, the first farm at level 2, the academy on slot 2.
		private static readonly int[][] FteBuildings = { new int[] { 10, 5, 1 }, new int[] { 100, 1, 2 }, new int[] { 2, 11, 1 } };

		// The quests the tutorial claims (FTEConstant.Data's), in its order.
		private static readonly int[] FteQuests = { 1111, 1051, 6010, 11002, 999020, 2011 };

		// The tutorial is over: its buildings, its research (Agriculture, tch1), its quests and the
		// beginner's chest it opened (10020) are kept here. Answers buildings {slot: building id}
		// and the map place of the city (xCoord, yCoord, provinceId), as
		// FTELocalServer.fillFTEEndData reads them.
		private void FteEnd(int cid, JsonObject answer)
		{
			JsonObject slots = (JsonObject)seed["buildings"]["city" + cid];
			JsonObject built = new JsonObject();
			foreach (int[] building in FteBuildings)
			{
				JsonArray slot = slots["pos" + building[0]] as JsonArray;
				if (slot == null)
				{
					slot = new JsonArray(building[1], 0, building[0], nextId++);
					slots["pos" + building[0]] = slot;
				}
				slot[1] = Math.Max(Num(slot[1]), building[2]);
				built[building[0].ToString()] = Num(slot[3]);
			}
			answer["buildings"] = built;
			seed["tech"]["tch1"] = Math.Max(1, Num(seed["tech"]["tch1"]));
			foreach (int qid in FteQuests)
			{
				FteClaimQuest(cid, qid);
			}
			if (Num(seed["items"]["i10020"]) > 0)
			{
				Php_itemChest(new Dictionary<string, string> { { "iid", "10020" } });
			}
			foreach (JsonNode city in (JsonArray)seed["cities"])
			{
				if (Num(city[0]) == cid)
				{
					answer["map"] = new JsonObject { ["xCoord"] = Num(city[2]), ["yCoord"] = Num(city[3]), ["provinceId"] = Num(city[4]) };
				}
			}
		}

		// fte.php: cid, step, act. The tutorial's last step (9999) finishes it: the player's
		// fteFinishTime becomes now, the city gets what the tutorial did (FteEnd). Answers the step
		// and the finish time.
		private string Php_fte(Dictionary<string, string> form)
		{
			int step = IntField(form, "step");
			if (step <= 0)
			{
				return Error("No tutorial step.", 100);
			}
			JsonObject me = PlayerOfSeed();
			if (me == null)
			{
				return Error("No such player.", 100);
			}
			JsonObject answer = new JsonObject();
			answer["step"] = step;
			if (step >= 9999 && Num(me["fteFinishTime"]) == 0)
			{
				FteEnd(CityIdOf(form), answer);
				me["fteFinishTime"] = Now();
			}
			answer["fteFinishTime"] = me["fteFinishTime"].DeepClone();
			return Ok(answer);
		}
	}
}
