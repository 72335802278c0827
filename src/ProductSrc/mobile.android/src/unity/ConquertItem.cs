/*
 * Draws one conquered-wild row and keeps it updated. SetRowData picks the row's state. A tile that
 * cannot be surveyed shows "cannot survey". A surveyable tile shows surveying, recovering or
 * ready. Recovering is chosen when its cooldown end is still in the future, and it reveals the
 * speed-up button and countdown. Update then redraws the countdown each second until the cooldown
 * passes, and switches the row to ready. Abandoning confirms first, then asks the server. On
 * success it removes the wild locally and makes the castle menu's conquer panel reload its list.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class ConquertItem : ListItem
{
    public Label labelTypeAndCoor;
    public Label labelLevel;
    public Label labelStatus;
    public Label labelPosition;
    public Label labelDivideline;
    public Button btnAbandon;
    public SimpleButton btnPositionWild;
    public Button btnSpeed;
    public Label timeIcon;
    public Label leftTime;
    public Label tilePic;
    public Label stateLabel;
    /// <summary>
    /// Row data from SetRowData; every handler reads its id and coordinates.
    /// </summary>
    Castle.ConquerItem conquerItem;

    public override void Init()
    {
        btnPositionWild.OnClick = handlePositionWild;
        btnAbandon.OnClick = handleAbandon;
        btnSpeed.OnClick = handleSpeedup;
        labelDivideline.setBackground("between line_list_small", TextureType.DECORATION);
        // The locate button is drawn with this alpha and a dark tint in Draw.
        btnPositionWild.alpha = 0.3f;

    }

    void handlePositionWild()
    {
        MenuMgr.getInstance().PopMenu("");
        GameMain.instance().setSearchedTileToHighlight(conquerItem.xCoor, conquerItem.yCoor);
        GameMain.instance().gotoMap(conquerItem.xCoor, conquerItem.yCoor);
        // Passes 2 to keep the world map from forcing an immediate refresh right after the jump.
        MapMoveAnim.avoidForceUpdateWorldMapWithinSecond(2);
    }

	
    void handleSpeedup()
    {
        // The speed-up button is only made visible while the tile is recovering, so hidden clicks
        // are ignored.
        if (btnSpeed.isVisible())
        {
            WildernessVO wilder = WildernessMgr.instance().getWilderness(conquerItem.id);
            MenuMgr.getInstance().PushMenu("SpeedUpMenu", wilder, "trans_zoomComp");
        }
    }

    public override int Draw()
    {
        // Children are drawn inside a group, so their rects are relative to this row's rect.
        GUI.BeginGroup(rect);
        labelDivideline.Draw();
        labelTypeAndCoor.Draw();
        labelPosition.Draw();
        labelLevel.Draw();
        labelStatus.Draw();
        btnAbandon.Draw();
        btnSpeed.Draw();
        timeIcon.Draw();
        leftTime.Draw();
        tilePic.Draw();
        stateLabel.Draw();
        Color old = GUI.color;
        // Tints only the locate button 40% black, then restores the previous colour so later GUI
        // calls are unaffected.
        GUI.color = new Color(0, 0, 0, 0.4f);
        btnPositionWild.Draw();
        GUI.color = old;
        GUI.EndGroup();
        return 0;
    }

    void handleAbandon()
    {
        // A surveying tile gets a different confirmation text; both texts lead to the same
        // confirmAbandon.
        if (conquerItem.isSurveying)
            MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("MessagesModal.AbandonTile"), "", confirmAbandon, null);
        else
            MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Common.SureAbandon"), "", confirmAbandon, null);
    }

    void confirmAbandon()
    {
		Attack.instance().wildernessAbandon(conquerItem.id, conquerItem.xCoor, conquerItem.yCoor, new CallableAction(r => successFunc(r)));
        // The menu is popped right after the request is sent; successFunc runs later when the
        // server answers.
        MenuMgr.getInstance().PopMenu("");
    }

    void successFunc(object result)
    {
        WildernessMgr.instance().abandonWilder(conquerItem.id);
        MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.AbandonWildSuccess"));
        NewCastleMenu menu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
        // Passing null makes the panel reload the wilds while keeping its stored building info.
        if (menu)
            menu.conquerContent.setData(null);
    }

    public override void Update()
    {
        if (isNeedTimeCounter)
        {
            curTime = GameMain.unixtime();
            // Ticks at most once per unixtime second. oldTime starts at 0 and is never reset, so
            // the first Update after a fresh row refreshes at once. For example, with a cooldown
            // end of 1000 and curTime 940, the row shows timeFormatStr(60).
            if (curTime - oldTime >= 1)
            {
                oldTime = curTime;
                if (conquerItem.coldDownTime > curTime)
                {
                    leftTime.txt = _Global.timeFormatStr(conquerItem.coldDownTime - curTime);
                }
                else
                {
                    // Once the cooldown has passed, the counter stops and the row takes the same
                    // ready look that SetRowData gives an expired tile.
                    isNeedTimeCounter = false;
                    btnSpeed.SetVisible(false);
                    timeIcon.SetVisible(false);
                    leftTime.SetVisible(false);
                    stateLabel.txt = Datas.getArString("OpenPalace.ReadyToSurvey");
                }

            }
        }

    }

    bool isNeedTimeCounter;
    long curTime;
    long oldTime;

    public override void SetRowData(object _data)
    {
        conquerItem = _data as Castle.ConquerItem;
        // The timer widgets are hidden and the counter is stopped first, so a reused row does not
        // keep the previous item's countdown.
        btnSpeed.SetVisible(false);
        timeIcon.SetVisible(false);
        leftTime.SetVisible(false);
        isNeedTimeCounter = false;

        curTime = GameMain.unixtime();

        if (WildernessMgr.instance().canTileSurvey(conquerItem.type))
            if (conquerItem.isSurveying)
            {
                stateLabel.txt = Datas.getArString("Common.Surveying");
            }
            else
            {
                if (conquerItem.coldDownTime > curTime)
                {
                    stateLabel.txt = Datas.getArString("OpenPalace.TileRecovering");

                    btnSpeed.SetVisible(true);
                    timeIcon.SetVisible(true);
                    leftTime.SetVisible(true);
                    isNeedTimeCounter = true;
                }
                else
                {
                    stateLabel.txt = Datas.getArString("OpenPalace.ReadyToSurvey");
                }
            }
        else
        {
            stateLabel.txt = Datas.getArString("Common.CannotSurvey");
        }


        tilePic.mystyle.normal.background = TextureMgr.instance().LoadTexture(conquerItem.tilePicName, TextureType.MAP17D3A_TILE);
        labelTypeAndCoor.txt = conquerItem.tileName;
        labelPosition.txt = "(" + conquerItem.xCoor + "," + conquerItem.yCoor + ")";
        labelLevel.txt = Datas.getArString("Common.Lv") + " " + conquerItem.level;
        labelStatus.txt = conquerItem.status;
        btnAbandon.txt = Datas.getArString("Common.Abandon");
        btnSpeed.txt = Datas.getArString("Common.Speedup");
    }
}
