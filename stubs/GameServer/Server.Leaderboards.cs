// The City Siege and AVA leaderboards of the game-server stand-in.
// leaderboardlist.php is a protocol-buffer request like heroLeaderboard.php: its "pbdata" is a
// PBMsgReqHeroLeaderboard (1 leaderboardType: 1 attack, 0 defense; 2 page from 1; 3 pageSize), its
// answer a PBMsgPveLeaderboard (1 total, 2 the player's position, 3 the player's score, 4 the rows:
// 1 userId, 2 displayName, 3 score, 4 allianceId, 5 allianceName). The other lords' points are
// "citySiege" { attack, defend } of data/leaderboard.json, the player's the seed's player.citySiege.
// avaLeaderboard.php: type ("ava" or "league"), page (from 1) -> {ok, total, page, pageSize, position,
// list: [{rank, allianceId, allianceName, league, score}]}: the alliances by their AVA points ("avaScore" of
// data/alliances.json) or by league (then might), highest first; position is the player's alliance's.
// A profile (getUserInformation.php) reads its kills, might rank and best knight from the same data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private byte[] Pb_leaderboardlist(Dictionary<string, string> form)
		{
			Dictionary<int, long> req = ReadPb(Convert.FromBase64String(Field(form, "pbdata")));
			string board = PbField(req, 1) == 1 ? "attack" : "defend";
			int page = Math.Max((int)PbField(req, 2), 1);
			int pageSize = Math.Max((int)PbField(req, 3), 1);
			List<JsonObject> lords = new List<JsonObject>();
			List<long> scores = new List<long>();
			foreach (JsonNode node in (JsonArray)((JsonObject)ReadData("leaderboard.json"))["players"])
			{
				JsonObject lord = (JsonObject)node;
				lords.Add(lord);
				scores.Add(Num(Obj(lord, "citySiege") == null ? null : Obj(lord, "citySiege")[board]));
			}
			JsonObject player = (JsonObject)seed["player"];
			long selfScore = Num(Obj(player, "citySiege") == null ? null : Obj(player, "citySiege")[board]);
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			lords.Add(self);
			scores.Add(selfScore);
			List<int> order = RankByScore(scores);
			MemoryStream answer = new MemoryStream();
			PbVarint(answer, 1, order.Count);
			PbVarint(answer, 2, order.IndexOf(lords.Count - 1) + 1);
			PbVarint(answer, 3, selfScore);
			for (int r = (page - 1) * pageSize; r < page * pageSize && r < order.Count; r++)
			{
				JsonObject lord = lords[order[r]];
				MemoryStream row = new MemoryStream();
				PbVarint(row, 1, Num(lord["userId"]));
				PbString(row, 2, (string)lord["name"]);
				PbVarint(row, 3, scores[order[r]]);
				if (Num(lord["allianceId"]) > 0)
				{
					PbVarint(row, 4, Num(lord["allianceId"]));
					PbString(row, 5, (string)lord["allianceName"]);
				}
				PbBytes(answer, 4, row.ToArray());
			}
			return answer.ToArray();
		}

		// avaLeaderboard.php: type ("ava": by AVA points; "league": by league, then might), page (from 1).
		private string Php_avaLeaderboard(Dictionary<string, string> form)
		{
			bool league = Field(form, "type") == "league";
			List<JsonObject> ranked = RankedAlliances(league ? "league" : "might");
			List<long> scores = new List<long>();
			foreach (JsonObject a in ranked)
			{
				scores.Add(league ? Num(a["league"]) : Num(a["avaScore"]));
			}
			List<int> order = RankByScore(scores);
			int size = AlliancePageSize();
			int page = Math.Max(1, IntField(form, "page"));
			JsonArray list = new JsonArray();
			long position = 0;
			for (int r = 0; r < order.Count; r++)
			{
				JsonObject a = ranked[order[r]];
				if (Num(a["allianceId"]) == PlayerAllianceId())
				{
					position = r + 1;
				}
				if (r < (page - 1) * size || r >= page * size)
				{
					continue;
				}
				JsonObject row = new JsonObject();
				row["rank"] = r + 1;
				row["allianceId"] = Num(a["allianceId"]);
				row["allianceName"] = (string)a["name"];
				row["league"] = Num(a["league"]);
				if (!league)
				{
					row["score"] = Num(a["avaScore"]);
				}
				list.Add(row);
			}
			JsonObject answer = new JsonObject();
			answer["total"] = order.Count;
			answer["page"] = page;
			answer["pageSize"] = size;
			answer["position"] = position;
			answer["list"] = list;
			return Ok(answer);
		}

		// A profile's numbers as the boards hold them (getUserInformation.php), for a lord of
		// data/leaderboard.json or the player: mightKilled the all-time score of the troops-killed
		// board, rankKilled the place on the might board (getLeaderboard.php's order: higher might
		// first, of two equal the earlier in the file, the player last) and a lord's best knight.
		private void BoardProfile(long uid, JsonObject info)
		{
			JsonObject player = (JsonObject)seed["player"];
			List<long> might = new List<long>();
			int at = -1;
			JsonObject killed = null;
			foreach (JsonNode node in (JsonArray)((JsonObject)ReadData("leaderboard.json"))["players"])
			{
				if (Num(node["userId"]) == uid)
				{
					at = might.Count;
					killed = Obj(node, "killed");
					info["maxkinghtlevel"] = Num(node["maxKnightLevel"]);
				}
				might.Add(Num(node["might"]));
			}
			if (uid == PlayerId())
			{
				at = might.Count;
				// the player's kills: those of the battle reports, as the Cities stats count them
				killed = new JsonObject { ["all"] = PlayerKills() };
			}
			if (at < 0)
			{
				return;
			}
			might.Add(Num(player["might"]));
			int rank = 1;
			for (int i = 0; i < might.Count; i++)
			{
				if (might[i] > might[at] || (might[i] == might[at] && i < at))
				{
					rank++;
				}
			}
			info["mightKilled"] = killed == null ? 0 : Num(killed["all"]);
			info["rankKilled"] = rank;
		}

		// The indexes of the positive scores, highest first; the earlier of two equal scores first.
		private static List<int> RankByScore(List<long> scores)
		{
			List<int> order = new List<int>();
			for (int i = 0; i < scores.Count; i++)
			{
				if (scores[i] <= 0)
				{
					continue;
				}
				int at = order.Count;
				while (at > 0 && scores[order[at - 1]] < scores[i])
				{
					at--;
				}
				order.Insert(at, i);
			}
			return order;
		}
	}
}
