/*
 * Shows a pop-up report for one campaign level, with its best and most recent scores, tactics,
 * vitality and speed values, and up to three earned stars. Init runs first and sets each texture,
 * tile and localized caption that does not depend on the level. OnPush then reads a levelID, looks
 * up that level's data through PveController and fills the number labels and star tiles. DrawItem
 * paints everything each frame, briefly changing the GUI alpha for the rings and the dark
 * backdrop. The close button removes the menu from MenuMgr by its name.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ReportMenu : PopMenu
{
    [SerializeField]
    Label darkBack;
    [SerializeField]
    Label line;
    [SerializeField]
    Label star1;
    [SerializeField]
    Label star2;
    [SerializeField]
    Label star3;
    [SerializeField]
    Label score;
    [SerializeField]
    Label efficienceIcon1;
    [SerializeField]
    Label vitalityIcon1;
    [SerializeField]
    Label timeIcon1;
    [SerializeField]
    Label cupIcon1;
    [SerializeField]
    Label efficienceIcon2;
    [SerializeField]
    Label vitalityIcon2;
    [SerializeField]
    Label timeIcon2;
    [SerializeField]
    Label cupIcon2;
    [SerializeField]
    Label efficienceNum;
    [SerializeField]
    Label vitalityNum;
    [SerializeField]
    Label timeNum;
    [SerializeField]
    Label lastEfficience;
    [SerializeField]
    Label lastVitality;
    [SerializeField]
    Label lastTime;
    [SerializeField]
    Label efficienceScore;
    [SerializeField]
    Label vitalityScore;
    [SerializeField]
    Label timeScore;
    [SerializeField]
    Label lastBattle;
    [SerializeField]
    Label lastScore;
    [SerializeField]
    Label lastScoreTxt;
    [SerializeField]
    Label scoreLine1;
    [SerializeField]
    Label scoreLine2;
    [SerializeField]
    Label scoreLine3;
    [SerializeField]
    Label scoreLine4;

    [SerializeField]
    SimpleLabel topFram;
    [SerializeField]
    SimpleLabel circle1;
    [SerializeField]
    SimpleLabel circle2;
    [SerializeField]
    SimpleLabel circle3;
    [SerializeField]
    SimpleLabel roundBack;
    [SerializeField]
    SimpleLabel lightBack;
    [SerializeField]
    SimpleLabel belt;
    [SerializeField]
    SimpleLabel bottomDesc;

    /// <summary>
    /// Alpha that DrawItem applies to GUI.color only while drawing darkBack.
    /// </summary>
    [SerializeField]
    private float myAlpha;
    /// <summary>
    /// Alpha that DrawItem applies only while drawing the three ring labels.
    /// </summary>
    [SerializeField]
    private float circleAlpha;

    /// <summary>
    /// Set by OnPush from the "levelID" entry of its parameter.
    /// </summary>
    private int levelID;
    /// <summary>
    /// Level record found for levelID; stays null when the lookup does not return a PveLevelData,
    /// and the labels are then left unfilled.
    /// </summary>
    private KBN.PveLevelData data;

    public ReportMenu()
    {
        // Default ring alpha of 0.5, so the rings draw half transparent.
        circleAlpha = 0.5f;
    }

    public override void Init()
    {
        base.Init();

        darkBack.Init();
        btnClose.Init();
        // Closing the menu goes through handleBack, which pops this menu by name.
        btnClose.OnClick = handleBack;
        title.Init();

        line.Init();
        star1.Init();
        star2.Init();
        star3.Init();
        score.Init();

        efficienceIcon1.Init();
        vitalityIcon1.Init();
        timeIcon1.Init();

        efficienceIcon2.Init();
        vitalityIcon2.Init();
        timeIcon2.Init();

        lastEfficience.Init();
        lastVitality.Init();
        lastTime.Init();
        efficienceScore.Init();
        vitalityScore.Init();
        timeScore.Init();

        lastBattle.Init();
        lastScore.Init();
        efficienceNum.Init();
        vitalityNum.Init();
        timeNum.Init();

        scoreLine1.Init();
        scoreLine2.Init();

        darkBack.setBackground("Brown_Gradients2", TextureType.DECORATION);
        line.setBackground("between line", TextureType.DECORATION);

        efficienceIcon1.setBackground("report-tactics", TextureType.DECORATION);
        vitalityIcon1.setBackground("report-courage", TextureType.DECORATION);
        timeIcon1.setBackground("report-speed", TextureType.DECORATION);
        // The first cup comes from a tile in the ElseIconSpt sprite sheet, while the second cup
        // below uses a plain background texture.
        cupIcon1.useTile = true;
        cupIcon1.tile = TextureMgr.instance().ElseIconSpt().GetTile("trophy");

        efficienceIcon2.setBackground("report-tactics", TextureType.DECORATION);
        vitalityIcon2.setBackground("report-courage", TextureType.DECORATION);
        timeIcon2.setBackground("report-speed", TextureType.DECORATION);
        cupIcon2.setBackground("cup_new-record", TextureType.DECORATION);

        scoreLine1.setBackground("between line_list_small", TextureType.DECORATION);
        scoreLine2.setBackground("between line_list_small", TextureType.DECORATION);
        scoreLine3.setBackground("between line_list_small", TextureType.DECORATION);
        scoreLine4.setBackground("between line_list_small", TextureType.DECORATION);

        // Captions here come from localized strings and do not depend on the level, so they are
        // set once; level values are filled later in OnPush.
        title.txt = Datas.getArString("Campaign.Level_Record_Title");
        lastBattle.txt = Datas.getArString("Campaign.Level_Record_Subtitle1");

        lastEfficience.txt = Datas.getArString("Campaign.Level_Record_Text4");
        lastVitality.txt = Datas.getArString("Campaign.Level_Record_Text3");
        lastTime.txt = Datas.getArString("Campaign.Level_Record_Text2");

        this.bottomDesc.txt = Datas.getArString("Campaign.Level_Record_Tip");

        // SimpleLabel fields get their texture through the style's normal background rather than
        // setBackground.
        this.topFram.mystyle.normal.background = TextureMgr.instance().LoadTexture("Quest_kuang", TextureType.DECORATION);
        this.circle1.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_ring_dark", TextureType.DECORATION);
        this.circle2.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_ring_dark", TextureType.DECORATION);
        this.circle3.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_ring_dark", TextureType.DECORATION);
        this.roundBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("report-cup-bg", TextureType.DECORATION);
        this.lightBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        this.belt.mystyle.normal.background = TextureMgr.instance().LoadTexture("Event_mytiao", TextureType.DECORATION);
        topFram.txt = Datas.getArString("Campaign.Level_Record_Subtitle3");
    }

    public override void DrawItem()
    {
        // Unity's immediate-mode GUI paints in call order, so each label drawn later appears above
        // the ones before it.
        this.topFram.Draw();
        this.roundBack.Draw();
        this.lightBack.Draw();
        this.cupIcon1.Draw();
        this.belt.Draw();

        // This local shadows the field of the same name and saves the current GUI alpha so it can
        // be restored after the rings.
        float circleAlpha = UnityEngine.GUI.color.a;
        Color circleColor = UnityEngine.GUI.color;
        circleColor.a = this.circleAlpha;
        GUI.color = circleColor;
        this.circle1.Draw();
        this.circle2.Draw();
        this.circle3.Draw();

        // Restores the saved alpha; without this the half-transparent ring alpha would carry over
        // to every later label.
        Color circleColor2 = UnityEngine.GUI.color;
        circleColor2.a = circleAlpha;
        GUI.color = circleColor2;

        // Same save, set and restore pattern, this time using myAlpha for the dark backdrop only.
        float a = UnityEngine.GUI.color.a;
        Color color = UnityEngine.GUI.color;
        color.a = this.myAlpha;
        GUI.color = color;
        darkBack.Draw();

        Color color2 = UnityEngine.GUI.color;
        color2.a = a;
        GUI.color = color2;


        line.Draw();
        star1.Draw();
        star2.Draw();
        star3.Draw();
        score.Draw();

        efficienceIcon1.Draw();
        vitalityIcon1.Draw();
        timeIcon1.Draw();

        efficienceIcon2.Draw();
        vitalityIcon2.Draw();
        timeIcon2.Draw();

        // The second cup is drawn after the score rows, so it sits above labels drawn earlier.
        cupIcon2.Draw();

        lastEfficience.Draw();
        lastVitality.Draw();
        lastTime.Draw();
        efficienceScore.Draw();
        vitalityScore.Draw();
        timeScore.Draw();

        lastBattle.Draw();
        lastScore.Draw();
        // lastScore holds the caption and lastScoreTxt holds the number, so both are drawn.
        lastScoreTxt.Draw();
        efficienceNum.Draw();
        vitalityNum.Draw();
        timeNum.Draw();
        scoreLine1.Draw();
        scoreLine2.Draw();
        scoreLine3.Draw();
        scoreLine4.Draw();

        bottomDesc.Draw();
    }
    /// <summary>
    /// Nothing changes per frame; all values are set in OnPush.
    /// </summary>
    public override void Update()
    {
    }
    public override void OnPush(object param)
    {
        // A parameter that is not a HashObject ends the call at once, leaving labels with whatever
        // text they had before.
        var p = param as HashObject;
        if (p == null)
            return;
        this.levelID = p["levelID"] ._Int32();
        this.data = PveController.instance().FindLeveData(this.levelID) as PveLevelData;
        if (data != null)
        {
            // The localized subtitle is a format string that receives highestScore as its only
            // argument.
            score.txt = string.Format(Datas.getArString("Campaign.Level_Record_Subtitle2"), data.highestScore);
            // Appending an empty string turns each number into its text form.
            efficienceNum.txt = data.highestTactics + "";
            vitalityNum.txt = data.highestVitality + "";
            timeNum.txt = data.highestSpeed + "";

            lastScore.txt = Datas.getArString("Campaign.Level_Record_Text1");
            this.lastScoreTxt.txt = data.lastScore + "";
            this.efficienceScore.txt = data.lastTactics + "";
            this.vitalityScore.txt = data.lastVitality + "";
            this.timeScore.txt = data.lastSpeed+"";
            // Stars switch to tile drawing so the tiles chosen below are shown instead of a
            // background texture.
            star1.useTile = true;
            star2.useTile = true;
            star3.useTile = true;

            TextureMgr tm = TextureMgr.instance();
            TileSprite ts = tm.IconSpt();
            Tile t = ts.GetTile("button_star_chapter");
            Tile t1 = ts.GetTile("bossinfo-blackstar");
            // Each star is filled when highestStar reaches its index; with highestStar 2, star1
            // and star2 get the filled tile and star3 gets the black one, and with 0 all three are
            // black.
            star1.tile = data.highestStar < 1 ? t1 : t;
            star2.tile = data.highestStar < 2 ? t1 : t;
            star3.tile = data.highestStar < 3 ? t1 : t;
        }
    }

    /// <summary>
    /// Only delegates to the base class; no state is cleared, so data and levelID stay until the
    /// next OnPush.
    /// </summary>
    public override void OnPop()
    {
        base.OnPop();
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
    }

    private void handleBack()
    {
        // The name passed here must match the name under which this menu was pushed.
        MenuMgr.getInstance().PopMenu("ReportMenu");
    }

    /// <summary>
    /// Returns fixed sample values whose keys follow the label field names; it has no "levelID"
    /// entry, which OnPush needs.
    /// </summary>
    public override Hashtable getTestDate()
    {
        Hashtable ret = new Hashtable() {
            {"curScore", 5677299 },
            {"lastScore", 123455 },
            {"efficienceScore", 241 },
            {"vitalityScore", 241 },
            {"timeScore", 241 },
            {"efficienceNum", 12 },
            {"vitalityNum", 12 },
            {"timeNum", 12 }
        };
        return ret;
    }
}
