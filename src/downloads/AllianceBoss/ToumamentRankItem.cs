/*
 * List row for one ranking entry. SetRowData reads the viewer's alliance id and name from the game
 * seed, then fills the rank, name, score and alliance labels from a ToumamentRankData. It also
 * makes the whole row open the chest detail for that entry's bonus. When the row is the viewer's
 * own on the board chosen in NoticePadMenu, it turns yellow with a ribbon and icon, and a claim
 * button appears if the status is 1. Draw shows the alliance column and moves the name only for
 * the individual board.
 */
using System;
using UnityEngine;
using KBN;
using Boo.Lang;

[Serializable]
public class ToumamentRankItem : FullClickItem
{
    // Item
    public Label lineUp;
    public Label label_FirstPic;
    public Label label_Rank;
    public Label label_Name;
    public Label label_Integration;
    public Label label_AllianceOfPlayer;
    public Button btn_Reward;
    public Label red_ribbon;

    /// <summary>
    /// This field is static, so every row shares it, and each SetRowData call overwrites it with
    /// the viewer's name from the seed.
    /// </summary>
    [NonSerialized]
    public static string playerName = string.Empty;
    [NonSerialized]
    public static string myAllianceName = string.Empty;
    /// <summary>
    /// Stays -1 until a seed with an alliance id is read, and then keeps the last value read across
    /// later calls. A value of -1 blocks the alliance match below.
    /// </summary>
    private long r_MyAllianceId = -1;

    private Rect startRect = new Rect(525f, -10.5f, 57.1f, 80.1f);
    private Rect specialRect = new Rect(505f, 5f, 95f, 50f);
    private RectOffset startBorder = new RectOffset(0, 0, 0, 0);
    private RectOffset specialBorder = new RectOffset(30, 30, 0, 0);

    private HashObject m_bonus;

    public ToumamentRankItem()
    {
    }

    public override void Init()
    {
        base.Init();
        // The default button covers a 700 by 60 area starting 40 left of the row origin and serves
        // as the click target for the row.
        btnDefault.rect = new Rect(-40f, 0f, 700f, 60f);
    }

    public override void SetRowData(object data)
    {
        bool boo = true;
        HashObject hash = GameMain.instance().getSeed();
        if (!(hash == null || hash["player"]["allianceId"] == null)) r_MyAllianceId = _Global.INT32(hash["player"]["allianceId"].Value);
        // The seed keys players by "u" plus the viewer's id. The "n" entry holds the name that is
        // compared with each row's r_Name.
        playerName = (string)hash["players"]["u"+Datas.instance().tvuid()]["n"].Value;
        ToumamentRankData itemData = (data as ToumamentRankData);
        m_bonus = itemData.m_bonus;
        label_Rank.txt = itemData.r_position + "";
        label_Name.txt = ShortSpellString(itemData.r_Name + "");
        label_Integration.txt = itemData.r_Integration + "";
        label_AllianceOfPlayer.txt = ShortSpellString(itemData.r_AllianceOfPlayer + "");
        lineUp.setBackground("bg_line_bright", TextureType.DECORATION);
        btnDefault.SetVisible(true);
        btnDefault.OnClick = new Action<object>(delegate(object param)
        {
            HashObject hash2 = new HashObject(new Hash{
                {"Category", "Chest"},
                {"inShop", false},
                {"bonus", m_bonus},
                {"hasReward", false},
                {"isAlliance", NoticePadMenu.isAllianRank}
            });
            MenuMgr.getInstance().PushMenu("ChestDetail4IndividualProps", hash2, "trans_zoomComp");
        });
        // On the individual board, the row name must equal the viewer's name. On the alliance
        // board, the row's alliance id must equal the viewer's and must not be -1, so a viewer
        // without a read alliance id never matches.
        if ((playerName.Equals(itemData.r_Name) && NoticePadMenu.isIndiviRank == boo) || (itemData.r_AllianceIdOfPlayer == r_MyAllianceId && NoticePadMenu.isAllianRank == boo && r_MyAllianceId != -1))
        {
            red_ribbon.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_hero_tiao", TextureType.DECORATION);
            red_ribbon.visible = true;
            label_FirstPic.mystyle.normal.background = TextureMgr.instance().LoadTexture("gems_box", TextureType.DECORATION);
            label_FirstPic.visible = true;
            label_Rank.normalTxtColor = FontColor.Yellow;
            label_Name.normalTxtColor = FontColor.Yellow;
            label_AllianceOfPlayer.normalTxtColor = FontColor.Yellow;
            label_Integration.normalTxtColor = FontColor.Yellow;
            // Status 1 on the viewer's row shows the blue claim button at specialRect with
            // 30-pixel side borders. Its click opens the detail with hasReward true and
            // acqBonusOccasion "pvp", whereas a plain row click passes false.
            if (itemData.status == 1)
            {
                btn_Reward.visible = true;
                btn_Reward.normalTxtColor = FontColor.Yellow;
                btn_Reward.changeToBlueNew();
                btn_Reward.txt = Datas.getArString("PVP.Event_Leaderboard_Claim");
                btn_Reward.rect = specialRect;
                btn_Reward.mystyle.border = specialBorder;
                btn_Reward.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
                btn_Reward.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
                btn_Reward.OnClick = new Action<object>(delegate(object param)
                {
                    HashObject hash2 = new HashObject(new Hash{
                        {"Category", "Chest"},
                        {"inShop", false},
                        {"hasReward", true},
                        {"bonus", m_bonus},
                        {"acqBonusOccasion", "pvp"},
                        {"isAlliance", NoticePadMenu.isAllianRank}
                    });
                    MenuMgr.getInstance().PushMenu("ChestDetail4IndividualProps", hash2, "trans_zoomComp");
                });
            }
            else
            {
                btn_Reward.visible = false;
            }
        }
        else
        {
            // Every style the matching branch sets is reset here, so a row object filled earlier
            // as the viewer's row does not keep the highlight.
            label_FirstPic.visible = false;
            red_ribbon.visible = false;
            label_Rank.normalTxtColor = FontColor.New_Normal_Des;
            label_Name.normalTxtColor = FontColor.New_Normal_Des;
            label_AllianceOfPlayer.normalTxtColor = FontColor.New_Normal_Des;
            label_Integration.normalTxtColor = FontColor.New_Normal_Des;
            btn_Reward.visible = false;
        }
    }

    public override string ShortSpellString(string s)
    {
        // Strings of 12 or more characters are cut to 10 plus "...", so a 12-character name
        // becomes 13 characters. An 11-character name is kept whole.
        if (s.Length >= 12)
        {
            s = s.Substring(0, 10) + "...";
        }
        return s;
    }

    public override int Draw()
    {
        bool boo = true;
        if (!visible) return 0;
        GUI.BeginGroup(rect);
        if (red_ribbon.visible == true) red_ribbon.Draw();
        lineUp.Draw();
        label_FirstPic.Draw();
        label_Rank.Draw();
        label_Integration.Draw();
        btn_Reward.Draw();
        if (NoticePadMenu.isIndiviRank == boo) label_AllianceOfPlayer.Draw();
        label_Name.Draw();
        // The name moves to y 14.5 on the individual board and to 5.5 otherwise. label_Name was
        // already drawn above, so the new y takes effect on the next Draw.
        if (NoticePadMenu.isIndiviRank == boo) label_Name.rect.y = 14.5F;
        else label_Name.rect.y = 5.5F;
        GUI.EndGroup();
        base.Draw();
        return 0;
    }
}
