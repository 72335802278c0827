using System.Collections.Generic;

namespace KBN
{
	// A page of a leaderboard as the server sent it: the rows, how many rows the board has (total),
	// the player's own place and score, and whether the player has a reward to take.
	public class LeaderBoardInfoBase
	{
		public enum LEADERBOARD_TYPE
		{
			SHENGWANG,
			ALLIANCEBOSS_CUR_DAMAGE_ALLIANCE_LEADERBOARD,
			ALLIANCEBOSS_CUR_DAMAGE_PLAYER_LEADERBOARD,
			ALLIANCEBOSS_LAST_DAMAGE_ALLIANCE_LEADERBOARD,
			ALLIANCEBOSS_LAST_DAMAGE_PLAYER_LEADERBOARD
		}

		public int PAGESIZE = 10;
		public int curPage = 1;
		public int total;
		public int position;
		public long score;
		public bool hasReward;
		public List<LeaderBoardItemInfo> leaderBoardList = new List<LeaderBoardItemInfo>();

		// Reads a JSON answer { total, position, score, hasReward, data: [ { rank, userId, displayName,
		// allianceId, allianceName, score, reward { itemId: count } } ] }; a row without rank takes its
		// place on the page.
		public void ParseJson(HashObject result)
		{
			total = _Global.INT32(result["total"]);
			position = _Global.INT32(result["position"]);
			score = _Global.INT64(result["score"]);
			hasReward = _Global.GetBoolean(result["hasReward"]);
			leaderBoardList.Clear();
			object[] rows = _Global.GetObjectValues(result["data"]);
			for (int i = 0; i < rows.Length; i++)
			{
				HashObject row = rows[i] as HashObject;
				if (row == null)
					continue;
				LeaderBoardItemInfo item = new LeaderBoardItemInfo();
				item.rank = row["rank"] == null ? (curPage - 1) * PAGESIZE + i + 1 : _Global.INT32(row["rank"]);
				item.userID = _Global.INT32(row["userId"]);
				item.displayName = _Global.GetString(row["displayName"]);
				item.allianceId = _Global.INT32(row["allianceId"]);
				item.allianceName = _Global.GetString(row["allianceName"]);
				item.score = _Global.INT64(row["score"]);
				item.reward = row["reward"];
				leaderBoardList.Add(item);
			}
		}

		// Reads a protobuf answer (PBMsgPveLeaderboard); rows take their places on the page.
		public void ParsePB(PBMsgPveLeaderboard.PBMsgPveLeaderboard result)
		{
			total = result.total;
			position = result.position;
			score = result.score;
			hasReward = false;
			leaderBoardList.Clear();
			for (int i = 0; i < result.data.Count; i++)
			{
				PBMsgPveLeaderboard.PBMsgPveLeaderboard.PBMsgPveLeaderboardList row = result.data[i];
				LeaderBoardItemInfo item = new LeaderBoardItemInfo();
				item.rank = (curPage - 1) * PAGESIZE + i + 1;
				item.userID = row.userId;
				item.displayName = row.displayName;
				item.allianceId = row.allianceId;
				item.allianceName = row.allianceNameSpecified ? row.allianceName : string.Empty;
				item.score = row.score;
				leaderBoardList.Add(item);
			}
		}
	}
}
