using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Asks the server for a page of a leaderboard and keeps the last page that came; the menus
	// hear of it by notification: "pve_leader_board_ok" (campaign board), "hero_leader_board_ok"
	// (hero house board), "pve_troopkill_leader_board_ok" (campaign troop kills).
	public class LeaderBoardController
	{
		public const int PAGE_SIZE = 10;

		private static LeaderBoardController singleton;

		private LeaderBoardInfoBase leaderBoard;

		public static LeaderBoardController instance()
		{
			if (singleton == null)
			{
				singleton = new LeaderBoardController();
			}
			return singleton;
		}

		public object GetLeaderBoard()
		{
			return leaderBoard;
		}

		public object GetDataList()
		{
			return leaderBoard == null ? null : leaderBoard.leaderBoardList;
		}

		// type: 1 the campaign stars, 3 a chapter's board (chapterId).
		public void ReqPveLeaderBoard(int type, int chapterId, int page)
		{
			Hashtable fields = new Hashtable();
			fields["type"] = type;
			fields["chapterId"] = chapterId;
			fields["page"] = page;
			fields["pageSize"] = PAGE_SIZE;
			RequestJson("pveLeaderboard.php", fields, page, "pve_leader_board_ok");
		}

		// dateIndex: the period tab of the troop-kill board.
		public void ReqPveTroopKillLeaderBoard(int dateIndex, int page)
		{
			Hashtable fields = new Hashtable();
			fields["dateType"] = dateIndex;
			fields["page"] = page;
			fields["pageSize"] = PAGE_SIZE;
			RequestJson("pveTroopKillLeaderboard.php", fields, page, "pve_troopkill_leader_board_ok");
		}

		// index: the hero board's tab.
		public void ReqHeroLeaderBoard(int index, int page)
		{
			PBMsgReqHeroLeaderboard.PBMsgReqHeroLeaderboard req = new PBMsgReqHeroLeaderboard.PBMsgReqHeroLeaderboard();
			req.leaderboardType = index;
			req.page = page;
			req.pageSize = PAGE_SIZE;
			OKHandler ok = delegate(byte[] data)
			{
				LeaderBoardInfoBase board = NewBoard(page);
				board.ParsePB(_Global.DeserializePBMsgFromBytes<PBMsgPveLeaderboard.PBMsgPveLeaderboard>(data));
				Arrived(board, "hero_leader_board_ok");
			};
			UnityNet.RequestForGPB("heroLeaderboard.php", req, ok, null);
		}

		private void RequestJson(string url, Hashtable fields, int page, string notification)
		{
			UnityNet.reqWWW(url, fields, new Action<HashObject>(delegate(HashObject result)
			{
				LeaderBoardInfoBase board = NewBoard(page);
				board.ParseJson(result);
				Arrived(board, notification);
			}), null);
		}

		private LeaderBoardInfoBase NewBoard(int page)
		{
			LeaderBoardInfoBase board = new LeaderBoardInfoBase();
			board.PAGESIZE = PAGE_SIZE;
			board.curPage = page < 1 ? 1 : page;
			return board;
		}

		private void Arrived(LeaderBoardInfoBase board, string notification)
		{
			leaderBoard = board;
			MenuMgr.getInstance().sendNotification(notification, board);
		}
	}
}
