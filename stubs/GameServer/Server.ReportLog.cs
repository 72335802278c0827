// Part of the game server stand-in: what a combat report's detail carries for the report's new
// layout (NewCommonRepertDetail) and its battle log (ReportLogMenu): the heroes' part, both sides'
// boosts and might lost, and rnds (per side's player id: the troops standing at the start and
// after each round), all from the battle as the stand-in fought it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private void AddBattleInfo(JsonObject header, JsonObject detail, JsonArray rounds)
		{
			if (detail["fght"] == null || detail["unts"] != null)
			{
				return;
			}
			JsonObject troops = TroopData();
			JsonObject heroes = new JsonObject();
			JsonObject heroBoosts = new JsonObject();
			heroBoosts["s1"] = new JsonObject();
			heroBoosts["s0"] = new JsonObject();
			heroes["heroBoosts"] = heroBoosts;
			detail["newHeroInfo"] = heroes;
			JsonObject boosts = new JsonObject();
			JsonObject info = new JsonObject();
			JsonObject rnds = new JsonObject();
			long me = Num(seed["player"]["userId"]);
			foreach (string side in new string[] { "s1", "s0" })
			{
				// the stand-in's fight uses no boosts: none on either side
				JsonObject b = new JsonObject();
				b["atkBoost"] = 0;
				b["lifeBoost"] = 0;
				b["lifeFoeBoost"] = 0;
				b["atkFoeBoost"] = 0;
				boosts[side] = b;
				info[side + "SpeedBoost"] = 0;
				info[side + "LoadBoost"] = 0;
				info[side + "MarchSizeBoost"] = 0;
				long might = 0;
				long standing = 0;
				foreach (KeyValuePair<string, JsonNode> u in (JsonObject)detail["fght"][side])
				{
					JsonArray pair = (JsonArray)u.Value;
					JsonNode t = troops[u.Key.Substring(1)];
					might += (Num(pair[0]) - Num(pair[1])) * (t != null ? Num(t["MIGHT"]) : 1);
					standing += Num(pair[0]);
				}
				info[side + "MightLost"] = might;
				JsonArray line = new JsonArray();
				line.Add(standing);
				foreach (JsonNode round in rounds)
				{
					foreach (KeyValuePair<string, JsonNode> u in (JsonObject)round[side])
					{
						standing -= Num(u.Value);
					}
					line.Add(standing);
				}
				// s1 attacks: the player in their own march's report, else the attacker (no id known)
				long id = side == "s0" ? Num(header["defid"]) : (Num(header["side"]) == 1 ? me : 0);
				rnds[id.ToString()] = line;
			}
			detail["playerBoost"] = boosts;
			detail["newEmailInfo"] = info;
			detail["rnds"] = rnds;
		}
	}
}
