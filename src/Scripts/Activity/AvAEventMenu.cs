/*
 * Shows the AVA or league board, depending on how the menu was pushed. Init builds the header and
 * list once. Each OnPush resets the labels and rows and asks for page 1, and priv_onBoard fills
 * the list when the reply arrives. Update keeps the countdown current. OnPopOver clears the rows
 * and destroys the header.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

// The Alliance-vs-Alliance event: what GameMain.Ava.Event holds (the stage's description and the
// time left in it) over a board of the alliances. The event board's AVA row opens it on the AVA
// board; the Rank menu opens it with "FromRank" (the AVA board) or "FromLeagueRank" (the alliances
// by league). The board is asked of the server (avaLeaderboard.php: type "ava" or "league").
[Serializable]
public class AvAEventMenu : Menu
{
	public MenuHead clone_menuHead;
	private MenuHead menuHead;
	public Label lblDesc;
	public Label lblTime;
	public Label lblRank;
	public Label lblName;
	public Label lblScore;
	public Label lblMyRank;
	public Label lblNoResult;
	public ScrollList rankList;
	public ListItem rankItem;

	private string boardType;

	public override void Init()
	{
		base.Init();
		if (clone_menuHead != null)
			menuHead = (MenuHead)Instantiate(clone_menuHead);
		menuHead.Init();
		menuHead.btn_back.OnClick = new Action(delegate { MenuMgr.getInstance().PopMenu("AvAEventMenu"); });
		rankItem.Init();
		rankList.Init(rankItem);
		lblRank.txt = Datas.getArString("Rank.CampaignRank_Tex1");
		lblName.txt = Datas.getArString("AVA.Rank_Alliance");
		lblNoResult.txt = Datas.getArString("AVA.Rank_NoAlliance");
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		HashObject options = param as HashObject;
		// Only a "FromLeagueRank" key picks the league board. A null param, or any other param,
		// falls to "ava", and only a "FromRank" key then changes the title from the event's own
		// title.
		boardType = options != null && options["FromLeagueRank"] != null ? "league" : "ava";
		if (boardType == "league")
			menuHead.setTitle(Datas.getArString("AVA.LeagueLeaderboard_Title"));
		else if (options != null && options["FromRank"] != null)
			menuHead.setTitle(Datas.getArString("AVA.leaderboard_title"));
		else
			menuHead.setTitle(Datas.getArString("Event.AVA_AVAactivitytitle"));
		lblDesc.txt = GameMain.Ava.Event.GetEventDesc();
		lblTime.txt = GameMain.Ava.Event.GetLeftTimeTips();
		lblScore.txt = Datas.getArString(boardType == "league" ? "AVA.Rank_League" : "AVA.Rank_Score");
		lblMyRank.txt = string.Empty;
		lblNoResult.SetVisible(false);
		// Rows from the last push are cleared before the request goes out, so an old board never
		// shows while the new one loads.
		rankList.Clear();

		WWWForm form = new WWWForm();
		form.AddField("type", boardType);
		form.AddField("page", 1);
		UnityNet.shortRequest("avaLeaderboard.php", form, new Action<HashObject>(priv_onBoard), null);
	}

	private void priv_onBoard(HashObject result)
	{
		ArrayList rows = new ArrayList();
		// Rows are read under keys a0, a1, a2 and so on, stopping at the first missing key. Keys
		// a0, a1 and a3 give two rows, and a missing "list" gives none, which shows the no-result
		// label.
		for (int i = 0; result["list"] != null && result["list"]["a" + i] != null; i++)
			rows.Add(result["list"]["a" + i]);
		int count = rows.Count;
		rankList.SetData(rows.ToArray());
		rankList.ResetPos();
		lblNoResult.SetVisible(count == 0);
		int position = _Global.INT32(result["position"]);
		// A position of 0 or below puts an empty string into the my-rank text instead of a number.
		lblMyRank.txt = string.Format(Datas.getArString("Rank.CampaignRank_MyRank"), position > 0 ? position.ToString() : string.Empty);
	}

	public override void Update()
	{
		base.Update();
		menuHead.Update();
		// The time left is set again every frame so the countdown keeps moving while the menu
		// stays open.
		lblTime.txt = GameMain.Ava.Event.GetLeftTimeTips();
		rankList.Update();
	}

	public override void DrawBackground()
	{
		menuHead.Draw();
		DrawMiddleBg();
	}

	public override void DrawItem()
	{
		lblDesc.Draw();
		lblTime.Draw();
		lblMyRank.Draw();
		lblRank.Draw();
		lblName.Draw();
		lblScore.Draw();
		rankList.Draw();
		lblNoResult.Draw();
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		// The header is a clone made in Init, so it is destroyed here and the reference dropped.
		rankList.Clear();
		if (menuHead != null)
		{
			UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
	}
}
