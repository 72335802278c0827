// Part of the game-server stand-in: how long a building, a research or a training takes, as the
// client counts it (Building.getBuildTimeForLevel, Research.getResearchAloneTime, Barracks.trainTime,
// Walls.trainTime) from the player's state: the knight leading politics or intelligence (0.5% a
// level), the Geometry research for buildings (10% a level) and the VIP level's CONSTRUCT / TECH
// percent while VIP is open.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private JsonObject vipData;

		// The level of the city's knight leading that post ("politicsKnightId", "intelligenceKnightId").
		private long LeaderLevel(int cid, string post)
		{
			JsonObject leaders = Obj(Obj(seed, "leaders"), "city" + cid);
			JsonObject knight = leaders == null ? null : Obj(Obj(Obj(seed, "knights"), "city" + cid), "knt" + Num(leaders[post]));
			return knight == null ? 0 : Num(knight["knightLevel"]);
		}

		// The VIP level's column (CONSTRUCT, TECH) while VIP is open; 0 otherwise.
		private long VipPercent(string column)
		{
			if (Num(seed["vipOpened"]) != 1)
			{
				return 0;
			}
			if (vipData == null)
			{
				vipData = (JsonObject)ReadData(System.IO.Path.Combine("gds", "Vip.json"));
			}
			JsonObject vip = Obj(seed, "vip");
			long level = Num(vip == null ? null : vip["vipLevel"]);
			if (vip != null && Num(vip["vipBuffExpireTime"]) > Now() && Num(vip["vipBuff"]) > level)
			{
				level = Num(vip["vipBuff"]);
			}
			JsonObject row = Obj(vipData, level.ToString());
			return row == null ? 0 : Num(row[column]);
		}

		private long BuildTime(int cid, long baseTime)
		{
			float delta = LeaderLevel(cid, "politicsKnightId") * 0.005f + Num(Need(seed, "tech")["tch16"]) * 0.1f + 0.01f * VipPercent("CONSTRUCT");
			return (long)(int)(baseTime / (1 + delta));
		}

		private long ResearchTimeFor(int cid, int tid, int lv, long a10)
		{
			long time = ResearchTime(tid, lv, a10);
			if (lv == 1 && tid >= 1 && tid <= 6 && tid != 5)
			{
				return time;
			}
			float delta = LeaderLevel(cid, "intelligenceKnightId") * 0.005f + 0.01f * VipPercent("TECH");
			return (long)(a10 * (float)(1L << (lv - 1)) * (1f / (1f + delta)));
		}

		// The highest level and the count and level sum of the city's buildings of that type.
		private long[] BuildingLevels(int cid, long type)
		{
			long[] levels = new long[3];
			foreach (KeyValuePair<string, JsonNode> pos in Need(Need(seed, "buildings"), "city" + cid))
			{
				JsonArray building = (JsonArray)pos.Value;
				if (Num(building[0]) == type)
				{
					levels[0] = Math.Max(levels[0], Num(building[1]));
					levels[1]++;
					levels[2] += Num(building[1]);
				}
			}
			return levels;
		}

		// A training's time as the client counts it: Barracks.trainTime (the barracks' levels, the
		// building that helps the troop, the knight leading combat, research 5) and Walls.trainTime
		// for defences (research 16, the knight leading politics). Hero skills, technology and league
		// buffs that speed training are not counted (the player has none).
		private long TrainTime(int cid, int type, long baseTime, int quant, bool wall)
		{
			JsonObject tech = Need(seed, "tech");
			if (wall)
			{
				float sf = 1 + 0.1f * Num(tech["tch16"]) + 0.005f * LeaderLevel(cid, "politicsKnightId");
				return (long)Math.Max(0, Math.Ceiling((float)(baseTime * quant) / sf));
			}
			long[] barracks = BuildingLevels(cid, 13);
			float barracksLevels = 1.0f * (barracks[2] + barracks[1] * 9) / 10;
			if (barracksLevels == 0)
			{
				return 1;
			}
			long helper = type == 7 || type == 8 ? 17 : type >= 9 && type <= 12 ? 16 : 15;
			float bonus = 1 + LeaderLevel(cid, "combatKnightId") * 0.005f + Num(tech["tch5"]) * 0.1f + BuildingLevels(cid, helper)[0] * 0.1f;
			return (long)Math.Max(1, Math.Ceiling((float)(1.0f * (baseTime * quant) / (barracksLevels * bonus))));
		}
	}
}
