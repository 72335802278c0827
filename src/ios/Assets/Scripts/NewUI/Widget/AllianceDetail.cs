/*
 * Shows an alliance's details in a panel. Init fills the fixed captions and the decoration and
 * icon backgrounds. setAllianceInfo then fills the values from an AllianceVO: it looks up the
 * language's flag and name in the alliance-language table by languageId, measures the description
 * and adds it to the scroll view, and colours the level and might join requirements according to
 * whether the player meets them. Draw and Update call the base class first and then the scroll
 * view.
 */
using System;
using UnityEngine;
using KBN.DataTable;

using KBN;

[Serializable]
public class AllianceDetail : ComposedUIObj
{
    public Label ald_l_name;
    public Label ld_name;

    public Label ald_l_leader;
    public Label ld_leader;

    public Label ald_l_members;
    public Label ld_members;

    public Label ald_l_ranking;
    public Label ld_ranking;

    public Label ald_l_might;
    public Label ld_might;


    public Label ald_l_desc;
    public Label ld_desc;

    public Label language_icon;
    public Label l_language;
    public Label id_language;

    public Label language_icon_l;

    public Label ld_joinLimit;
    public Label ald_l_joinLimitMight;
    public Label ald_l_joinLimitLevel;

    public Label l_bg;
    public Label l_line1;
    public Label l_line2;
    public Label l_line3;
    public Label l_line4;
    public Label l_line5;
    public Label l_line6;
    public Label l_line7;
    public Label l_line8;
    public Label l_line9;

    public Label l_nameIcon;
    public Label l_leaderIcon;
    public Label l_memberIcon;
    public Label l_rankingIcon;
    public Label l_mightIcon;
    public Label l_levelIcon;

    public Label l_level;
    public Label ld_level;
    public Label l_leagueIcon;
    public Label l_league;
    public Label ld_leagueName;
    public Label l_leagueImg;

    public ScrollView scrollView;

    public override void Init()
    {

        ld_joinLimit.txt = Datas.getArString("Alliance.InfoJoinReqs");

        ald_l_name.txt = Datas.getArString("Common.Name") + ":";
        ald_l_leader.txt = Datas.getArString("allianceTitle.title1") + ":";
        ald_l_members.txt = Datas.getArString("Alliance.Members") + ":";
        ald_l_ranking.txt = Datas.getArString("Common.Ranking") + ":";
        ald_l_might.txt = Datas.getArString("Common.Might") + ":";
        ald_l_desc.txt = Datas.getArString("Common.Description") + ":";
        l_league.txt = Datas.getArString("Alliance.InviteLeague");
        l_level.txt = Datas.getArString("Alliance.InviteLevel");

        l_bg.setBackground("square_blackorg", TextureType.DECORATION);
        l_line1.setBackground("between line_list_small", TextureType.DECORATION);
        l_line2.setBackground("between line_list_small", TextureType.DECORATION);
        l_line3.setBackground("between line_list_small", TextureType.DECORATION);
        l_line4.setBackground("between line_list_small", TextureType.DECORATION);
        l_line5.setBackground("between line_list_small", TextureType.DECORATION);
        l_line6.setBackground("between line_list_small", TextureType.DECORATION);
        l_line7.setBackground("between line_list_small", TextureType.DECORATION);
        l_line8.setBackground("between line_list_small", TextureType.DECORATION);
        l_line9.setBackground("between line_list_small", TextureType.DECORATION);

        l_nameIcon.setBackground("icon_A_name", TextureType.ICON);
        l_leaderIcon.setBackground("icon_A_Chancellor", TextureType.ICON);
        l_memberIcon.setBackground("icon_A_Members", TextureType.ICON);
        l_rankingIcon.setBackground("icon_A_Ranking", TextureType.ICON);
        l_mightIcon.setBackground("icon_A_Might", TextureType.ICON);
        l_levelIcon.setBackground("icon_A_Level", TextureType.ICON);

        scrollView.Init();
    }

    public override int Draw()
    {
        base.Draw();

        scrollView.Draw();
        return 0;
    }

    public override void Update()
    {
        base.Update();
        scrollView.Update();
    }

    public override void setRectHeight(int hgt)
    {
        rect.height = hgt;
        // Gives the description whatever is left below its top edge minus a 65-pixel margin, e.g.
        // height 400 and y 200 give 135.
        ld_desc.rect.height = hgt - ld_desc.rect.y - 65;
    }

    public override void setAllianceInfo(AllianceVO avo)
    {

        // Looks up the flag icon and name key for the alliance's language by avo.languageId.
        AllianceLanguage alVo = KBN.GameMain.GdsManager.GetGds<GDS_Alliancelanguage>().GetItemById(avo.languageId);
        l_language.txt = Datas.getArString("Alliance.Language");
        language_icon.mystyle.normal.background = TextureMgr.instance().LoadTexture(alVo.flagicon, TextureType.ALLIANCELANGUAGE);
        id_language.txt = Datas.getArString(alVo.LanguageName);

        ld_name.txt = avo.name;
        ld_leader.txt = avo.leaderName;
        ld_members.txt = "" + avo.membersCount;
        // Appends a rank-type string, looked up by the current alliance RankType, directly after
        // the ranking number.
        ld_ranking.txt = "" + avo.ranking + Datas.getArString("Alliance.Rank_" + KBN.Alliance.singleton.RankType);
        ld_might.txt = KBN._Global.NumFormat(avo.might);
        ld_desc.maxChar = avo.description.Length;
        ld_desc.txt = avo.description;
		// Sets the font before CalcHeight so the height is measured with the font the label will
		// draw with.
		ld_desc.SetFont();
        // Height of the text wrapped at the label's width; it sizes the description so the scroll
        // view can lay it out.
        int height = (int)ld_desc.mystyle.CalcHeight( new GUIContent( ld_desc.txt ), ld_desc.rect.width );
		ld_desc.rect.height = height;

        scrollView.addUIObject(ld_desc);
        scrollView.AutoLayout();

        ld_leagueName.txt = Datas.getArString(("LeagueName.League_" + avo.league));
        l_leagueIcon.setBackground("league_icon", TextureType.DECORATION);
        l_leagueImg.setBackground(SeasonLeagueMgr.instance().GetLeagueIconName(avo.league), TextureType.DECORATION);
        ld_level.txt = avo.level.ToString();

        // These colours are overwritten by the comparisons at the end of the method.
        if (KBNPlayer.Instance().getMight() < avo.minMightCanJoin)
            ald_l_joinLimitMight.mystyle.normal.textColor = KBN._Global.RGB(255, 48, 48);
        else
            ald_l_joinLimitMight.mystyle.normal.textColor = KBN._Global.RGB(96, 59, 13);

        if (KBNPlayer.Instance().getTitle() < avo.minLevelCanJoin)
            ald_l_joinLimitLevel.mystyle.normal.textColor = KBN._Global.RGB(255, 48, 48);
        else
            ald_l_joinLimitLevel.mystyle.normal.textColor = KBN._Global.RGB(96, 59, 13);

        int myLevel = GameMain.instance().getPlayerLevel();
        long myMight = GameMain.instance().getPlayerMight();

        string mStr = KBN.Datas.getArString("Alliance.InfoRequired");
        // Builds the requirement text, e.g. "Level Required 5", from the Level caption, the shared
        // "required" string and the minimum.
        ald_l_joinLimitLevel.txt = string.Format("{0} {1} {2}"
                                             , Datas.getArString("Common.Level")
                                             , mStr
                                             , avo.minLevelCanJoin.ToString());
        ald_l_joinLimitMight.txt = string.Format("{0} {1} {2}"
                                             , Datas.getArString("Common.Might")
                                             , mStr
                                             , KBN._Global.NumFormat(avo.minMightCanJoin));

        // Sets the final colour: red when the player's level or might is below the minimum, tan
        // otherwise.
        if (myLevel < avo.minLevelCanJoin)
            ald_l_joinLimitLevel.mystyle.normal.textColor = KBN._Global.RGB(243, 20, 62);
        else
            ald_l_joinLimitLevel.mystyle.normal.textColor = KBN._Global.RGB(207, 169, 114);

        if (myMight < avo.minMightCanJoin)
            ald_l_joinLimitMight.mystyle.normal.textColor = KBN._Global.RGB(243, 20, 62);
        else
            ald_l_joinLimitMight.mystyle.normal.textColor = KBN._Global.RGB(207, 169, 114);
    }
}
