// The hero leaderboard of the game-server stand-in (heroLeaderboard.php), a protocol-buffer request:
// its "pbdata" is a PBMsgReqHeroLeaderboard (1 leaderboardType, 2 page from 1, 3 pageSize), its answer
// a PBMsgPveLeaderboard (1 total, 2 the player's position, 3 the player's score, 4 the page's rows:
// 1 userId, 2 displayName, 3 score, 4 allianceId, 5 allianceName). The boards (the hero house's
// tabs): 0 the might of the heroes met, 1 the level of the best hero, 2 their renown; the other
// lords' scores are "heroes" { might, level, renown } of data/leaderboard.json, the player's come from
// its heroes (seed heroHouse.heroes, as heroHouse.php answers them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private static readonly string[] HeroBoards = new string[] { "might", "level", "renown" };

		private byte[] Pb_heroLeaderboard(Dictionary<string, string> form)
		{
			LoadHeroRules();
			Dictionary<int, long> req = ReadPb(Convert.FromBase64String(Field(form, "pbdata")));
			int type = (int)PbField(req, 1);
			string board = type >= 0 && type < HeroBoards.Length ? HeroBoards[type] : HeroBoards[0];
			int page = Math.Max((int)PbField(req, 2), 1);
			int pageSize = Math.Max((int)PbField(req, 3), 1);
			List<JsonObject> lords = new List<JsonObject>();
			List<long> scores = new List<long>();
			foreach (JsonNode node in (JsonArray)((JsonObject)ReadData("leaderboard.json"))["players"])
			{
				JsonObject lord = (JsonObject)node;
				lords.Add(lord);
				scores.Add(Num(Obj(lord, "heroes") == null ? null : Obj(lord, "heroes")[board]));
			}
			// the player's heroes: those met (not locked)
			long might = 0, level = 0, renown = 0;
			foreach (KeyValuePair<string, JsonNode> pair in HeroStates())
			{
				JsonObject hero = (JsonObject)pair.Value;
				if (Num(hero["status"]) == 0)
				{
					continue;
				}
				JsonObject h = HeroJson(hero);
				might += Num(h["might"]);
				level = Math.Max(level, Num(h["level"]));
				renown += Num(h["renown"]);
			}
			long selfScore = board == "might" ? might : board == "level" ? level : renown;
			JsonObject player = (JsonObject)seed["player"];
			JsonObject self = new JsonObject();
			self["userId"] = Num(player["userId"]);
			self["name"] = (string)player["displayName"];
			self["allianceId"] = Num(player["allianceId"]);
			self["allianceName"] = AllianceNameOf(Num(player["allianceId"]));
			lords.Add(self);
			scores.Add(selfScore);
			// highest first; the earlier of two equal scores first
			List<int> order = new List<int>();
			for (int i = 0; i < lords.Count; i++)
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

		// The varint fields of a protocol-buffer message by field number (others skipped).
		private static Dictionary<int, long> ReadPb(byte[] data)
		{
			Dictionary<int, long> fields = new Dictionary<int, long>();
			int at = 0;
			while (at < data.Length)
			{
				long key = ReadVarint(data, ref at);
				int wire = (int)(key & 7);
				if (wire == 0)
				{
					fields[(int)(key >> 3)] = ReadVarint(data, ref at);
				}
				else if (wire == 2)
				{
					at += (int)ReadVarint(data, ref at);
				}
				else
				{
					at += wire == 1 ? 8 : 4;
				}
			}
			return fields;
		}

		private static long PbField(Dictionary<int, long> fields, int number)
		{
			long value;
			return fields.TryGetValue(number, out value) ? value : 0;
		}

		private static long ReadVarint(byte[] data, ref int at)
		{
			long value = 0;
			for (int shift = 0; at < data.Length; shift += 7)
			{
				byte b = data[at++];
				value |= (long)(b & 0x7f) << shift;
				if ((b & 0x80) == 0)
				{
					break;
				}
			}
			return value;
		}

		private static void WriteVarint(Stream to, ulong value)
		{
			while (value >= 0x80)
			{
				to.WriteByte((byte)(value | 0x80));
				value >>= 7;
			}
			to.WriteByte((byte)value);
		}

		private static void PbVarint(Stream to, int number, long value)
		{
			WriteVarint(to, (ulong)(number << 3));
			WriteVarint(to, (ulong)value);
		}

		private static void PbBytes(Stream to, int number, byte[] value)
		{
			WriteVarint(to, (ulong)((number << 3) | 2));
			WriteVarint(to, (ulong)value.Length);
			to.Write(value, 0, value.Length);
		}

		private static void PbString(Stream to, int number, string value)
		{
			PbBytes(to, number, Encoding.UTF8.GetBytes(value ?? ""));
		}
	}
}
