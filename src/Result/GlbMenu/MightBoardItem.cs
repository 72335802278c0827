/*
 * Draws one leaderboard row from a MightItem, striping even rows, and opens that player's profile
 * when the row is clicked.
 */
using UnityEngine;
using System;

using KBN;

[System.Serializable]
public class MightBoardItem : FullClickItem
{
    public Label lblRank;
    public Label lblName;
    public Label lblAllianceName;
    public Label lblMight;

    public Label lblBackGround;

    public override void Awake()
    {
        base.Awake();
    }

    public override void SetIndexInList(int index)
    {
        // Even rows get the stripe texture and odd rows hide it, giving alternating row
        // backgrounds.
        if (index % 2 == 0)
        {
            lblBackGround.setBackground("rank_single_background", TextureType.FTE);
            lblBackGround.SetVisible(true);
        }
        else
        {
            lblBackGround.SetVisible(false);
        }
    }

    public override void SetRowData(object data)
    {
        // Rows must be MightItem objects; other data makes item null and the next line throws.
        MightItem item = data as MightItem;

        lblRank.txt = item.Rank + "";
        lblName.txt = item.Name;
        lblAllianceName.txt = item.AllianceName;
        lblMight.txt = KBN._Global.NumSimlify(item.Might, 3, false);
        line.rect = new Rect(20f, rect.height - 4, 500f, 4f);

        // The row's own data becomes the click parameter, so onItemClick gets the same MightItem.
        btnDefault.OnClick = new Action<object>(onItemClick);
        btnDefault.clickParam = data;
    }

    public override void Update()
    {

    }

    public override void DrawItem()
    {
        base.DrawItem();

        if (lblBackGround != null)
            lblBackGround.Draw();
        lblRank.Draw();
        lblName.Draw();
        lblAllianceName.Draw();
        lblMight.Draw();
    }

    void onItemClick(object param)
    {
        UserDetailInfo info = new UserDetailInfo();
        MightItem dataInfo = param as MightItem;
        // The profile expects string ids, so the numeric ids are converted by concatenating with
        // an empty string.
        info.userId = "" + dataInfo.UserId;
        info.userName = dataInfo.Name;
        info.allianceId = "" + dataInfo.AllianceId;
        info.viewFrom = UserDetailInfo.ViewFromLeaderBoard;

        MenuMgr.getInstance().PushMenu("PlayerProfile", info, "trans_zoomComp");
    }

}
