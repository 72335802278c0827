using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// Asks the server for a page of a leaderboard and keeps the last page that came; the menus
	// hear of it by notification: "pve_leader_board_ok" (campaign board), "hero_leader_board_ok"
	// (hero house board), "pve_troopkill_leader_board_ok" (campaign troop kills), "leaderboard_data_ok"
	// with the board's name (the alliance boss boards).
	public class LeaderBoardController
	{
		public const int PAGE_SIZE = 10;

		private static LeaderBoardController singleton;

		private LeaderBoardInfoBase leaderBoard;
		private LeaderBoardInfoBase.LEADERBOARD_TYPE allianceBossType;

		public static LeaderBoardController instance()
		{
			if (singleton == null)
			{
				singleton = new LeaderBoardController();
			}
			return singleton;
		}

		public LeaderBoardInfoBase GetLeaderBoard()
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

		// The alliance boss damage board (this round's or last round's, alliances' or players').
		public void ReqAllianceBossDamageLeaderBoard(LeaderBoardInfoBase.LEADERBOARD_TYPE type, int page)
		{
			allianceBossType = type;
			Hashtable fields = new Hashtable();
			fields["type"] = (int)type;
			fields["page"] = page;
			fields["pageSize"] = PAGE_SIZE;
			UnityNet.reqWWW("allianceBossLeaderboard.php", fields, new Action<HashObject>(delegate(HashObject result)
			{
				AllianceBossDamageLeaderBoard board = new AllianceBossDamageLeaderBoard();
				board.PAGESIZE = PAGE_SIZE;
				board.curPage = page < 1 ? 1 : page;
				board.ParseDamageJson(result);
				Arrived(board, "leaderboard_data_ok", "AllianceBossDamageLeaderBoard");
			}), null);
		}

		// The alliance boss buff board.
		public void ReqAllianceBossBuffLeaderBoard(int page)
		{
			Hashtable fields = new Hashtable();
			fields["page"] = page;
			fields["pageSize"] = PAGE_SIZE;
			UnityNet.reqWWW("allianceBossBuffLeaderboard.php", fields, new Action<HashObject>(delegate(HashObject result)
			{
				LeaderBoardInfoBase board = NewBoard(page);
				board.ParseJson(result);
				Arrived(board, "leaderboard_data_ok", "AllianceBossBuffLeaderBoard");
			}), null);
		}

		// Takes the reward of the alliance boss board last loaded (its hasReward); the items of the
		// answer's reward { i<itemId>: count } go to the player's items.
		public void ReqGetLeaderBoardReward()
		{
			Hashtable fields = new Hashtable();
			fields["type"] = (int)allianceBossType;
			UnityNet.reqWWW("allianceBossLeaderboardReward.php", fields, new Action<HashObject>(delegate(HashObject result)
			{
				string[] keys = _Global.GetObjectKeys(result["reward"]);
				for (int i = 0; i < keys.Length; i++)
				{
					int itemId = _Global.INT32(keys[i].TrimStart('i'));
					MyItems.singleton.AddItem(itemId, _Global.INT32(result["reward"][keys[i]]));
				}
				if (leaderBoard != null)
					leaderBoard.hasReward = false;
				MenuMgr.getInstance().sendNotification("allinace_boss_reward_refresh", null);
			}), null);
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
			Arrived(board, notification, board);
		}

		private void Arrived(LeaderBoardInfoBase board, string notification, object body)
		{
			leaderBoard = board;
			MenuMgr.getInstance().sendNotification(notification, body);
		}
	}
}
