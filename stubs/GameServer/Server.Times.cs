// Part of the game-server stand-in: how long a building or a research takes, as the client counts
// it (Building.getBuildTimeForLevel, Research.getResearchAloneTime) from the player's state: the
// knight leading politics or intelligence (0.5% a level), the Geometry research for buildings (10%
// a level) and the VIP level's CONSTRUCT / TECH percent while VIP is open.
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
	}
}
