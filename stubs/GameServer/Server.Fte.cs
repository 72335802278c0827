// Stand-in for the game server: the first-time experience (tutorial). A server started with
// --new-player serves its player as not having finished it (players.u<id>.fteFinishTime 0); the
// client's FTEMgr reports the end (fte.php), which the server keeps.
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

		// The tutorial's building time (the client's FTEConstant.Data.Build_Time).
		private const long FteBuildSeconds = 5;

		// Whether the player is still in the tutorial (has not finished it).
		private bool InTutorial()
		{
			JsonObject me = PlayerOfSeed();
			return me != null && me["fteFinishTime"] != null && Num(me["fteFinishTime"]) == 0;
		}

		// claimQuest.php while the tutorial runs: the tutorial claims its quests as its steps pass,
		// some of them a second time after the player claimed them; a quest already claimed
		// answers done again without a second reward; so does a guide quest of the tutorial that
		// the quest list does not hold (FTEConstant's Quest_UseChestId, Quest_ResearchId), as the
		// game's FTELocalServer answers quest.php.
		private string FteClaimQuest(Dictionary<string, string> form)
		{
			string key = "q" + IntField(form, "qid");
			JsonObject quest = Obj(GameData("questlist"), key);
			if (InTutorial() && (Num(Need(seed, "quests")[key]) == 1 || quest == null))
			{
				return Ok(new JsonObject());
			}
			// the tutorial's level-up (its quest of player level, 11002): the player reaches the
			// level the quest's objective [999, 0, level] names, as the client's tutorial seed has it
			JsonArray objective = quest != null ? quest["objective"] as JsonArray : null;
			if (InTutorial() && objective != null && objective.Count > 2 && Num(objective[0]) == 999 && Num(seed["player"]["title"]) < Num(objective[2]))
			{
				seed["player"]["title"] = Num(objective[2]);
				seed["xp"]["lvl"] = Num(objective[2]);
			}
			return ClaimQuest(form);
		}

		// fte.php: cid, step, act. The tutorial's last step (9999) finishes it: the player's
		// fteFinishTime becomes now. Answers the step and the finish time.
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
			if (step >= 9999)
			{
				me["fteFinishTime"] = Now();
			}
			answer["fteFinishTime"] = me["fteFinishTime"].DeepClone();
			return Ok(answer);
		}
	}
}
