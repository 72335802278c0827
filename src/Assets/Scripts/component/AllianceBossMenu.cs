/*
 * Drives the alliance boss screen: it shows one layer's row of boss levels, lets the player step
 * between them, and offers attack, speed-up, info, rank, buff and report actions. Init wires the
 * widgets once. OnPush takes a layer number, picks the level to select and calls ShowCurrentBoss,
 * which rebuilds the list, boss model, chat balloon, timers and buttons. Update and DrawItem then
 * run every frame for countdowns and drawing. Controller notices arrive through handleNotification
 * and chain into animation steps. Throughout, bossChangeType blocks navigation, info and attack
 * input until a later notice sets it back to NONE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hash = Boo.Lang.Hash;

[Serializable]
public class AllianceBossMenu : Menu
{
    /// <summary>
    /// Wraps the disappear-time and attack-count labels in DrawItem; UiLeftTransOut and
    /// UiRightTransIn drive it as one half of the slide transition, and shake2 is used by the other
    /// two transition methods.
    /// </summary>
    [SerializeField]
    private Shake shake;
    [SerializeField]
    private Shake shake2;
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Label topBackImage;
    [SerializeField]
    private SimpleLabel backImg1;
    [SerializeField]
    private SimpleLabel backImg2;
    [SerializeField]
    private SimpleLabel topTips;
    [SerializeField]
    private SimpleLabel topTips2;
    [SerializeField]
    private SimpleLabel topLine;
    [SerializeField]
    private CircleButtonItem buffBtn;
    [SerializeField]
    private CircleButtonItem rankBtn;
    [SerializeField]
    private CircleButtonItem reportBtn;
    [SerializeField]
    private Button attackBtn;
    [SerializeField]
    private Button speedUpBtn;
    [SerializeField]
    private SimpleLabel marchTime;
    [SerializeField]
    private SimpleLabel disappearTip;
    [SerializeField]
    private FlickerLabel disappearTime;
    [SerializeField]
    private Label disappearTimeBack;
    [SerializeField]
    private SimpleLabel attackTimesTip;
    [SerializeField]
    private FlickerLabel attackTimes;
    [SerializeField]
    private Label attackTimesBack;
    [SerializeField]
    private SimpleLabel tipsBg;
    [SerializeField]
    private FlickerLabel redWarning;
    [SerializeField]
    private Button infoBtn;
    [SerializeField]
    private ChatBalloon chatBalloon;
    [SerializeField]
    private Button leftBtn;
    [SerializeField]
    private Button rightBtn;
    /// <summary>
    /// Backing field for bossChangeType; anything other than NONE means a boss transition or shake
    /// animation is running.
    /// </summary>
    private AllianceBossMenu.BOSS_CHANGE_TYPE _bossChangeType;

    /// <summary>
    /// Layer shown by this menu. It can be lower or higher than the controller's curLayer, and most
    /// visibility and HP rules compare the two.
    /// </summary>
    private int curLayer;

    /// <summary>
    /// Level list, messages, avatars and factor for curLayer; ShowCurrentBoss and the navigation
    /// handlers index into its lists.
    /// </summary>
    private KBN.AllianceBossLayerInfo curLayerData;

    /// <summary>
    /// Level ID of the selected boss, used for the data table lookup, BossMenu and chat messages;
    /// curSelectLevelIndex is its position in curLayerData.levelList.
    /// </summary>
    private int curSelectLevel;

    private int curSelectLevelIndex;

    /// <summary>
    /// Number of levels treated as reached in this layer; levelUnlockCount - 1 is the index of the
    /// level that can be attacked, as sent to list rows and checked in RefreshDisappearTime.
    /// </summary>
    private int levelUnlockCount;

    /// <summary>
    /// Feeds swipe gestures into toucherLeft and toucherRight; it is updated every frame in Update.
    /// </summary>
    private Toucher toucher;

    /// <summary>
    /// March state read from PveController in OnPush; isAllianceBoss and marchEndTime decide
    /// whether the attack or the speed-up button is shown.
    /// </summary>
    private KBN.PveMarchData marchData;

    /// <summary>
    /// Height in pixels of one tile of the wood margin strip, used both to count repeats in Init
    /// and to size the strips in DrawItem.
    /// </summary>
    [NonSerialized]
    private static float UI_BG_WOOD_WEN_HEIGHT = 20f;

    /// <summary>
    /// Selected boss's HP as a fraction from 0 to 1, sent to BossMenu; 0 for beaten levels, 1 for
    /// levels not reached yet.
    /// </summary>
    private float curHp;
    [SerializeField]
    private SimpleLabel bossIndex;
    [SerializeField]
    private ScrollList allianceBossList;
    [SerializeField]
    private AllianceBossListItem allianceBossItem;
    [SerializeField]
    private SimpleLabel killInfo;
    [SerializeField]
    private RiseTips otherAttackInfo;
    [SerializeField]
    private SimpleLabel bgTop1;
    [SerializeField]
    private SimpleLabel bgTop2;
    [SerializeField]
    private SimpleLabel bgTop3;
    [SerializeField]
    private SimpleLabel bgTop4;
    [SerializeField]
    private SimpleLabel bgBottom1;
    [SerializeField]
    private SimpleLabel bgBottom2;
    [SerializeField]
    private SimpleLabel bgBottom3;
    [SerializeField]
    private SimpleLabel bgBottom4;
    [SerializeField]
    private RiseTips damageTips;
    [SerializeField]
    private AnimationLabel animLabel;
    [SerializeField]
    private ChatItem itemChat;
    [SerializeField]
    private Button bossBtn;
    /// <summary>
    /// Speed and pause pair 1 is used by ShowDamageInfo when the boss survived or was the last one;
    /// pair 2 when a non-last boss died.
    /// </summary>
    [SerializeField]
    private float damageTipsSpeed1;
    [SerializeField]
    private float damageTipsSpeed2;
    [SerializeField]
    private float damageTipsPauseTime1;
    [SerializeField]
    private float damageTipsPauseTime2;

    public AllianceBossMenu()
    {
        // Sets the field rather than the property, so bossBtn is not touched while constructing;
        // an explicit NONE is needed because LEFT is the enum's default value.
        this._bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.NONE;
        this.toucher = new Toucher();
    }

    /// <summary>
    /// Setting any value other than NONE also disables bossBtn, so the boss can't be opened
    /// mid-animation; NONE enables it again.
    /// </summary>
    private AllianceBossMenu.BOSS_CHANGE_TYPE bossChangeType
    {
        get
        {
            return this._bossChangeType;
        }
        set
        {
            this._bossChangeType = value;
            if (this._bossChangeType == AllianceBossMenu.BOSS_CHANGE_TYPE.NONE)
                this.bossBtn.SetDisabled(false);
            else
                this.bossBtn.SetDisabled(true);
        }
    }

    /// <summary>
    /// Runs once to set up every widget. Textures are loaded only where the serialized style has
    /// none, and each button is bound to its handler.
    /// </summary>
    public override void Init()
    {
        base.Init();
        shake.Init();
        shake2.Init();
        // shake2 reports each step to OnShake2Next, which pushes it past step 1 on its own.
        shake2.SetNextFunction(new Action<int>(OnShake2Next));
        animLabel.Init("tongyongbaopo000", 6, KBN.AnimationLabel.LABEL_STATE.LOOP_ONCE);
        animLabel.Stop();
        this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.NONE;
        // The 30f value is passed to Toucher unchanged; toucherLeft and toucherRight play a sound
        // only when a move really started.
        this.toucher.Init((Action)(() => toucherLeft()), (Action)(() => toucherRight()), null, null, 30f);
        allianceBossItem.Init();
        // allianceBossItem is the row template for the list; ShowCurrentBoss later feeds it one
        // hashtable per level.
        allianceBossList.Init((ListItem)allianceBossItem);
        ((UIObject)backBtn).OnClick = (MulticastDelegate)new Action(handleBack);
        topBackImage.useTile = true;
        Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
        topBackImage.tile = TileSprite.CreateTile(texture2D, "ui_bg_wood");
        ((UIObject)infoBtn).OnClick = (MulticastDelegate)new Action(handleInfo);
        ((UIObject)bossBtn).OnClick = (MulticastDelegate)new Action(handleInfo);
        ((SimpleUIObj)infoBtn).mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
        ((SimpleUIObj)infoBtn).mystyle.active.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
        this.backBtn.setNorAndActBG("button_back2_normal", "button_back2_down");
        this.attackBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
        this.speedUpBtn.setNorAndActBG("button_60_green_normalnew", "button_60_green_downnew");
        ((SimpleUIObj)speedUpBtn).txt = KBN.Datas.getArString("Common.Speedup");
        ((UIObject)speedUpBtn).OnClick = (MulticastDelegate)new Action(handleSpeedUp);
        this.DisableSpeedUpBtn(false);
        if (((SimpleUIElement)marchTime).mystyle.normal.background == null)
            ((SimpleUIElement)marchTime).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_time", TextureType.ICON);
        ((SimpleUIObj)attackBtn).txt = KBN.Datas.getArString("Common.Attack");
        ((UIObject)attackBtn).OnClick = (MulticastDelegate)new Action(handleAttack);
        if (((SimpleUIElement)bgTop1).mystyle.normal.background == null)
            ((SimpleUIElement)bgTop1).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgTop2).mystyle.normal.background == null)
            ((SimpleUIElement)bgTop2).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgTop3).mystyle.normal.background == null)
            ((SimpleUIElement)bgTop3).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgTop4).mystyle.normal.background == null)
            ((SimpleUIElement)bgTop4).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgBottom1).mystyle.normal.background == null)
            ((SimpleUIElement)bgBottom1).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgBottom2).mystyle.normal.background == null)
            ((SimpleUIElement)bgBottom2).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgBottom3).mystyle.normal.background == null)
            ((SimpleUIElement)bgBottom3).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)bgBottom4).mystyle.normal.background == null)
            ((SimpleUIElement)bgBottom4).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-bg1", TextureType.DECORATION);
        if (((SimpleUIElement)backImg1).mystyle.normal.background == null)
            ((SimpleUIElement)backImg1).mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);
        if (((SimpleUIElement)backImg2).mystyle.normal.background == null)
            ((SimpleUIElement)backImg2).mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);
        if (((SimpleUIElement)topLine).mystyle.normal.background == null)
            ((SimpleUIElement)topLine).mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
        this.redWarning.Init();
        this.redWarning.setBackground("Attack_warning_red", TextureType.DECORATION);
        if (((SimpleUIElement)bossIndex).mystyle.normal.background == null)
            ((SimpleUIElement)bossIndex).mystyle.normal.background = TextureMgr.instance().LoadTexture("hiddenbossname", TextureType.DECORATION);
        if (((SimpleUIElement)tipsBg).mystyle.normal.background == null)
            ((SimpleUIElement)tipsBg).mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Hexagon-bg", TextureType.DECORATION);
        this.marginT = TextureMgr.instance().LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);
        // Counts how many 20-pixel margin tiles fit beside the header: a 135-pixel-high header
        // gives (135 - 15) / 20 + 1 = 7, truncated to int, so DrawItem draws a 140-pixel strip.
        this.repeatTimes = (int)((double)(((UIObject)topBackImage).rect.height - 15f) / (double)AllianceBossMenu.UI_BG_WOOD_WEN_HEIGHT + 1.0);
        itemChat.Init();
        this.buffBtn.Init();
        this.buffBtn.txt = string.Empty;
        this.buffBtn.tile = TextureMgr.instance().ElseIconSpt().GetTile("rank_icon_citysiege");
        this.buffBtn.OnClick = (MulticastDelegate)new Action(handleClickBuff);
        this.rankBtn.Init();
        this.rankBtn.txt = string.Empty;
        this.rankBtn.Image = TextureMgr.instance().LoadTexture("button_icon_leaderboard", TextureType.BUTTON);
        this.rankBtn.OnClick = (MulticastDelegate)new Action(handleClickRank);
        this.reportBtn.Init();
        this.reportBtn.txt = string.Empty;
        this.reportBtn.Image = TextureMgr.instance().LoadTexture("fuction_icon_smallMail1", TextureType.DECORATION);
        this.reportBtn.OnClick = (MulticastDelegate)new Action(handleClickReport);
        this.chatBalloon.Init();
        this.chatBalloon.SetMaxLength(60);
        // Text typed in the balloon goes to SendMsg for the current layer and level.
        this.chatBalloon.setOnInputFunction((Action<string>)(msg => this.SendMsg(msg)));
        // The detail button depends on alliance edit rights, checked once here; rights that change
        // later are not seen until Init runs again.
        this.chatBalloon.ShowDetailBtn(this.CanInput());
        this.leftBtn.setNorAndActBG("gear_button_flip_left_normal", "gear_button_flip_left_down");
        this.rightBtn.setNorAndActBG("gear_button_flip_right_normal", "gear_button_flip_right_down");
        ((UIObject)leftBtn).OnClick = (MulticastDelegate)new Func<bool>(handleClickLeft);
        ((UIObject)rightBtn).OnClick = (MulticastDelegate)new Func<bool>(handleClickRight);
        this.damageTips.Init();
        otherAttackInfo.Init();
    }

    /// <summary>
    /// Draw order sets stacking: backgrounds and the warning first, then header, list and buttons,
    /// then the shaken timer group, tips and the icon buttons, with topLine last.
    /// </summary>
    public override void DrawItem()
    {
        bgTop1.Draw();
        bgTop2.Draw();
        bgTop3.Draw();
        bgTop4.Draw();
        bgBottom1.Draw();
        bgBottom2.Draw();
        bgBottom3.Draw();
        bgBottom4.Draw();
        redWarning.Draw();
        this.topBackImage.Draw();
        // Two 23-pixel margin strips at x 0 and x 617 frame the 640-wide layout; the texture
        // coordinates repeat the image repeatTimes times vertically instead of stretching it.
        GUI.DrawTextureWithTexCoords(new Rect(0.0f, 0.0f, 23f, AllianceBossMenu.UI_BG_WOOD_WEN_HEIGHT * (float)this.repeatTimes), (Texture)this.marginT, new Rect(0.0f, 0.0f, 1f, (float)this.repeatTimes), true);
        GUI.DrawTextureWithTexCoords(new Rect(617f, 0.0f, 23f, AllianceBossMenu.UI_BG_WOOD_WEN_HEIGHT * (float)this.repeatTimes), (Texture)this.marginT, new Rect(0.0f, 0.0f, 1f, (float)this.repeatTimes), true);
        Color color = GUI.color;
        this.backImg1.Draw();
        this.backImg2.Draw();
        this.topTips.Draw();
        this.topTips2.Draw();
        this.backBtn.Draw();
        this.damageTips.Draw();
        this.allianceBossList.Draw();
        this.bossIndex.Draw();
        this.infoBtn.Draw();
        this.bossBtn.Draw();
        this.attackBtn.Draw();
        this.speedUpBtn.Draw();
        this.marchTime.Draw();
        this.chatBalloon.Draw();
        this.tipsBg.Draw();
        // Begin and End calls are nested, so both shakes' transforms apply to the labels between
        // them and are removed in reverse order.
        this.shake.ShakeMatrixBegin();
        this.shake2.ShakeMatrixBegin();
        this.disappearTip.Draw();
        this.disappearTimeBack.Draw();
        this.disappearTime.Draw();
        this.attackTimesTip.Draw();
        this.attackTimesBack.Draw();
        this.attackTimes.Draw();
        this.shake2.ShakeMatrixEnd();
        this.shake.ShakeMatrixEnd();
        this.itemChat.Draw();
        this.leftBtn.Draw();
        this.rightBtn.Draw();
        this.killInfo.Draw();
        otherAttackInfo.Draw();
        animLabel.Draw();
        this.buffBtn.Draw();
        this.rankBtn.Draw();
        this.reportBtn.Draw();
        this.topLine.Draw();
    }

    /// <summary>
    /// Refreshes countdowns and the march timer each frame before updating child widgets and both
    /// shakes.
    /// </summary>
    public override void Update()
    {
        this.UpdateDisappearTime();
        this.UpdateEventTime();
        this.buffBtn.Update();
        this.rankBtn.Update();
        this.reportBtn.Update();
        this.itemChat.Update();
        this.chatBalloon.Update();
        this.toucher.Update();
        // During a boss march the timer counts down from marchEndTime; once it reaches zero or
        // less, speed-up is greyed out while the zero time is still shown.
        if (this.marchData.isAllianceBoss)
        {
            long time = this.marchData.marchEndTime - KBN.GameMain.unixtime();
            ((SimpleUIElement)marchTime).txt = KBN._Global.timeFormatStrPlus(time);
            if (time <= 0L)
                this.DisableSpeedUpBtn(true);
        }
        else if (this.speedUpBtn.isVisible())
        {
            this.DisableSpeedUpBtn(true);
            ((SimpleUIElement)marchTime).txt = KBN._Global.timeFormatStrPlus(0L);
        }
        this.shake.Update();
        this.shake2.Update();
    }

    /// <summary>
    /// The controller returns a time and a phase type: types 1 and 2 show two countdown texts, 3
    /// shows the end title and greys out speed-up, and any other type leaves topTips unchanged.
    /// </summary>
    private void UpdateEventTime()
    {
        Hashtable hashtable = KBN.AllianceBossController.instance().GetShowTime() as Hashtable;
        int num1 = KBN._Global.INT32(hashtable[(object) "time"]);
        int num2 = KBN._Global.INT32(hashtable[(object) "type"]);
        if (num2 == 1)
            ((SimpleUIElement)topTips).txt = string.Format(KBN.Datas.getArString("Dungeon.Countdown1"), (object)KBN._Global.timeFormatShortStrNotNull((long)num1, false));
        else if (num2 == 2)
            ((SimpleUIElement)topTips).txt = string.Format(KBN.Datas.getArString("Dungeon.Countdown2"), (object)KBN._Global.timeFormatShortStrNotNull((long)num1, false));
        else if (num2 == 3)
        {
            ((SimpleUIElement)topTips).txt = KBN.Datas.getArString("Event.End_Title");
            this.DisableSpeedUpBtn(true);
        }
    }

    /// <summary>
    /// Runs only during the event and only when the menu shows the controller's current layer and
    /// the level being attacked, so viewing another level freezes these labels.
    /// </summary>
    private void UpdateDisappearTime()
    {
        if (!KBN.AllianceBossController.instance().IsInProgress())
            return;
        int curLayer = KBN.AllianceBossController.instance().curLayer;
        // levelUnlockCount - 1 is the attackable index, so this check means the selected level is
        // the one under attack.
        if (this.curLayer != curLayer || this.curSelectLevelIndex != this.levelUnlockCount - 1)
            return;
        long num = KBN.AllianceBossController.instance().disappearTime - KBN.GameMain.unixtime();
        // flag1 is true when 600 seconds or less remain; flag2 is true when 10 or fewer attacks
        // remain. Example: 450 seconds and 25 attacks left show the red warning and the time label
        // but hide the attack count.
        bool flag1 = 600L >= num;
        bool flag2 = 10L >= KBN.AllianceBossController.instance().leftAttackNum;
        // The warning needs the event neither failed nor over, at least one flag set, and not the
        // case of the last boss already at zero HP.
        if (!KBN.AllianceBossController.instance().IsFail() && !KBN.AllianceBossController.instance().IsOver() && (flag1 || flag2) && (!KBN.AllianceBossController.instance().IsLast() || KBN.AllianceBossController.instance().curBossHp > 0L))
        {
            ((UIObject)redWarning).SetVisible(true);
            if (this.disappearTimeBack != null && flag1)
                ((UIObject)disappearTime).SetVisible(true);
            else
                ((UIObject)disappearTime).SetVisible(false);
            if (this.attackTimesBack != null && flag2)
                ((UIObject)attackTimes).SetVisible(true);
            else
                ((UIObject)attackTimes).SetVisible(false);
        }
        else
        {
            ((UIObject)redWarning).SetVisible(false);
            ((UIObject)disappearTime).SetVisible(false);
            ((UIObject)attackTimes).SetVisible(false);
        }
        ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull(num, false);
        ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull(num, false);
    }

    /// <summary>
    /// The parameter is the layer number. If the controller has no data for it, the method returns
    /// early and nothing else is set up.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);
        this.curLayer = KBN._Global.INT32(param);
        this.curLayerData = KBN.AllianceBossController.instance().GetLayerData(this.curLayer) as KBN.AllianceBossLayerInfo;
        if (object.Equals((object)this.curLayerData, (object)null))
            return;
        this.marchData = KBN.PveController.instance().GetPveMarchInfo() as KBN.PveMarchData;
        // Picks a default level from the unlock rule, then shows it through the same path a list
        // click uses.
        this.GetCurSelectLevel();
        this.OnBossItemClick(this.curSelectLevel, this.curSelectLevelIndex);
        if (KBN.AllianceBossController.instance().isHaveReward)
            this.rankBtn.BeginNotice();
        else
            this.rankBtn.EndNotice();
        ((SimpleUIElement)topTips2).txt = KBN.Datas.getArString("Dungeon.Desc");
        ((SimpleUIElement)disappearTip).txt = string.Format(KBN.Datas.getArString("Dungeon.Boss_Countdown"), (object)string.Empty);
        // The tip text is measured with an empty time argument, and both time labels are placed 5
        // pixels right of its end; the attack-count labels below use the same rule.
        Vector2 vector2_1 = ((SimpleUIElement)disappearTip).mystyle.CalcSize(new GUIContent(((SimpleUIElement)disappearTip).txt));
        ((UIObject)disappearTime).rect.x = ((UIObject)disappearTimeBack).rect.x = ((UIElement)disappearTip).rect.x + vector2_1.x + 5f;
        this.disappearTime.Init();
        ((SimpleUIElement)attackTimesTip).txt = string.Format(KBN.Datas.getArString("Dungeon.Boss_Chance"), (object)string.Empty);
        Vector2 vector2_2 = ((SimpleUIElement)attackTimesTip).mystyle.CalcSize(new GUIContent(((SimpleUIElement)attackTimesTip).txt));
        ((UIObject)attackTimes).rect.x = ((UIObject)attackTimesBack).rect.x = ((UIElement)attackTimesTip).rect.x + vector2_2.x + 5f;
        this.attackTimes.Init();
        // The controller's buff is stored in tenths of a percent: 125 shows as "+12.5%".
        float num = (float)KBN.AllianceBossController.instance().buff / 10f;
        this.buffBtn.txt = "+" + num.ToString("f1") + "%";
        ((SimpleUIElement)killInfo).txt = string.Empty;
        // Asks the scene to show the boss effect and second background; OnPopOver reverses this.
        GameMain.instance().getAllianceBossController().ShowEffect();
        GameMain.instance().getAllianceBossController().ShowSecondBg();
    }

    /// <summary>
    /// Clears the list and, only when the scene level is 8, hides the boss, effect and head and
    /// restores the first background.
    /// </summary>
    public override void OnPopOver()
    {
        base.OnPopOver();
        this.allianceBossList.Clear();
        if (GameMain.instance().curSceneLev() == 8)
        {
            GameMain.instance().getAllianceBossController().HideBoss();
            GameMain.instance().getAllianceBossController().HideEffect();
            GameMain.instance().getAllianceBossController().ShowFirstBg();
            GameMain.instance().getAllianceBossController().ClearBossHead();
        }
        this.chatBalloon.OnPopOver();
    }

    private void handleBack()
    {
        MenuMgr.getInstance().PopMenu("AllianceBossMenu");
    }

    /// <summary>
    /// Also bound to bossBtn, and ignored while a transition runs. It opens BossMenu with the
    /// selected level's ID, layer factor, HP fraction, and canAttack as 1 or 0 from CanAttack.
    /// </summary>
    private void handleInfo()
    {
        if (this.bossChangeType != AllianceBossMenu.BOSS_CHANGE_TYPE.NONE)
            return;
        int num = 0;
        if (this.CanAttack())
            num = 1;
        HashObject hashObject = new HashObject((object)new Hash()
        {
            {
                (object) "levelID",
                (object) this.curSelectLevel
            },
            {
                (object) "isHIdeBossInfo",
                (object) 0
            },
            {
                (object) "isAllianceBoss",
                (object) 1
            },
            {
                (object) "factor",
                (object) this.curLayerData.factor
            },
            {
                (object) "canAttack",
                (object) num
            },
            {
                (object) "curHp",
                (object) this.curHp
            }
        });
        MenuMgr.getInstance().PushMenu("BossMenu", (object)hashObject, "transition_BlowUp");
    }

    /// <summary>
    /// Same rule as GetCurUnlockCount, and it also selects the highest reached level: a layer below
    /// the controller's is fully reached, the same layer is reached up to curLevelIndex, and a
    /// higher layer only has level 0.
    /// </summary>
    private void GetCurSelectLevel()
    {
        int curLayer = KBN.AllianceBossController.instance().curLayer;
        if (this.curLayer < curLayer)
        {
            this.levelUnlockCount = this.curLayerData.levelList.Count;
            this.curSelectLevelIndex = this.levelUnlockCount - 1;
            this.curSelectLevel = this.curLayerData.levelList[this.curSelectLevelIndex];
        }
        else if (this.curLayer == curLayer)
        {
            // Example: controller curLevelIndex 2 gives levelUnlockCount 3 and selects index 2,
            // the boss that can be attacked.
            this.levelUnlockCount = KBN.AllianceBossController.instance().curLevelIndex + 1;
            this.curSelectLevelIndex = this.levelUnlockCount - 1;
            this.curSelectLevel = this.curLayerData.levelList[this.curSelectLevelIndex];
        }
        else
        {
            this.levelUnlockCount = 1;
            this.curSelectLevelIndex = 0;
            this.curSelectLevel = this.curLayerData.levelList[this.curSelectLevelIndex];
        }
    }

    /// <summary>
    /// Applies a selection and redraws; the LeftOut and RightOut notices also call it once the
    /// slide-out finishes.
    /// </summary>
    public override void OnBossItemClick(int clickLevel, int clickLevelIndex)
    {
        this.curSelectLevelIndex = clickLevelIndex;
        this.curSelectLevel = clickLevel;
        this.ShowCurrentBoss();
    }

    /// <summary>
    /// Rebuilds the whole view for curSelectLevelIndex. Each list row receives its level ID,
    /// position, selected index, attackable index and total count.
    /// </summary>
    public override void ShowCurrentBoss()
    {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int index = 0;
        // index is captured by the lambda and advances once per level, so it matches each level's
        // position in levelList.
        this.curLayerData.levelList.ForEach((Action<int>)(level =>
    {
        Hashtable unitData = new Hash()
        {
      {
        (object) "levelID",
        (object) level
      },
      {
        (object) "index",
        (object) index
      },
      {
        (object) "curSelectLevelIndex",
        (object) this.curSelectLevelIndex
      },
      {
        (object) "curAttackLevelIndex",
        (object) (this.levelUnlockCount - 1)
      },
      {
        (object) "totalLevelCount",
        (object) this.curLayerData.levelList.Count
      }
        };
        array.Add((object)unitData);
        index = index + 1;
    }));
        // The list is centred in the 640-pixel layout with integer math: 5 levels with colDist 100
        // gives x = (640 - 500) / 2 = 70. The label below shows the index 1-based.
        this.allianceBossList.SetData((IEnumerable)array);
        ((UIObject)allianceBossList).rect.x = (float)((640 - this.allianceBossList.colDist * array.length) / 2);
        ((SimpleUIElement)bossIndex).txt = (object)(this.curSelectLevelIndex + 1) + string.Empty;
        GameMain.instance().getAllianceBossController().ShowBoss(this.curSelectLevel, this.curLayerData.factor, this.curSelectLevelIndex);
        // leaveMsg and avatar may be shorter than levelList, so each is read only when its count
        // covers the index; with no message, text and avatar are both cleared.
        if (this.curSelectLevelIndex <= this.curLayerData.leaveMsg.Count - 1)
        {
            this.chatBalloon.txt = this.curLayerData.leaveMsg[this.curSelectLevelIndex];
            if (this.curSelectLevelIndex <= this.curLayerData.avatar.Count - 1)
                this.chatBalloon.HeadTile = (object)this.curLayerData.avatar[this.curSelectLevelIndex];
        }
        else
        {
            this.chatBalloon.txt = string.Empty;
            this.chatBalloon.HeadTile = (object) string.Empty;
        }
        this.RefreshDisappearTime();
        this.updateAttackBtn();
        this.leftBtn.SetVisible(true);
        this.rightBtn.SetVisible(true);
        // The arrows hide at the ends of the list, so a layer with one level shows neither.
        if (this.curSelectLevelIndex == 0)
            this.leftBtn.SetVisible(false);
        if (this.curSelectLevelIndex == this.curLayerData.levelList.Count - 1)
            this.rightBtn.SetVisible(false);
    }

    /// <summary>
    /// Sets HP, timer text and label visibility for the selected level. Static values come from the
    /// PveBoss table entry, and a missing entry throws ApplicationException.
    /// </summary>
    private void RefreshDisappearTime()
    {
        int curLayer = KBN.AllianceBossController.instance().curLayer;
        KBN.DataTable.PveBoss itemById = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveBoss>().GetItemById(this.curSelectLevel);
        if (object.Equals((object)itemById, (object)null))
            throw new ApplicationException("AllianceBossMenu ShowCurrentBoss Error.");
        ((UIObject)redWarning).SetVisible(false);
        ((UIObject)disappearTime).SetVisible(false);
        ((UIObject)attackTimes).SetVisible(false);
        // Earlier layer: every boss is beaten, so HP is 0 (sent as 0 of 1) and the table's full
        // disappear time is shown.
        if (this.curLayer < curLayer)
        {
            this.curHp = 0.0f;
            GameMain.instance().getAllianceBossController().SetHp(0.0, 1.0);
            ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
            ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
            ((UIObject)disappearTimeBack).SetVisible(false);
            ((UIObject)attackTimesBack).SetVisible(false);
        }
        else if (this.curLayer == curLayer)
        {
            // Only the boss under attack uses live controller values. Example: curBossHp 3000 of
            // 12000 gives curHp 0.25 and a countdown of disappearTime minus now.
            if (this.curSelectLevelIndex == this.levelUnlockCount - 1)
            {
                this.curHp = (float)((double)KBN.AllianceBossController.instance().curBossHp / (double)KBN._Global.DOULBE64((object)KBN.AllianceBossController.instance().totalBossHp));
                GameMain.instance().getAllianceBossController().SetHp((double)KBN.AllianceBossController.instance().curBossHp, (double)KBN.AllianceBossController.instance().totalBossHp);
                ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull(KBN.AllianceBossController.instance().disappearTime - KBN.GameMain.unixtime(), false);
                ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull(KBN.AllianceBossController.instance().disappearTime - KBN.GameMain.unixtime(), false);
                if (KBN.AllianceBossController.instance().IsLast() && KBN.AllianceBossController.instance().curBossHp <= 0L)
                {
                    ((UIObject)disappearTimeBack).SetVisible(false);
                    ((UIObject)attackTimesBack).SetVisible(false);
                }
                else
                {
                    ((UIObject)disappearTimeBack).SetVisible(true);
                    ((UIObject)attackTimesBack).SetVisible(true);
                }
            }
            else if (this.curSelectLevelIndex < this.levelUnlockCount - 1)
            {
                // Levels before the attackable one are beaten: HP 0 and the table time.
                this.curHp = 0.0f;
                GameMain.instance().getAllianceBossController().SetHp(0.0, 1.0);
                ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
                ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
                ((UIObject)disappearTimeBack).SetVisible(false);
                ((UIObject)attackTimesBack).SetVisible(false);
            }
            else if (this.curSelectLevelIndex > this.levelUnlockCount - 1)
            {
                // Levels after the attackable one, like any level in a higher layer below, are
                // untouched: full HP and the table time.
                this.curHp = 1f;
                GameMain.instance().getAllianceBossController().SetHp(1.0, 1.0);
                ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
                ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
                ((UIObject)disappearTimeBack).SetVisible(true);
                ((UIObject)attackTimesBack).SetVisible(true);
            }
        }
        else
        {
            this.curHp = 1f;
            GameMain.instance().getAllianceBossController().SetHp(1.0, 1.0);
            ((SimpleUIObj)disappearTimeBack).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
            ((SimpleUIObj)disappearTime).txt = KBN._Global.timeFormatShortStrNotNull((long)itemById.DISPPEAR_TIME, false);
            ((UIObject)disappearTimeBack).SetVisible(true);
            ((UIObject)attackTimesBack).SetVisible(true);
        }
        ((SimpleUIObj)attackTimesBack).txt = ((SimpleUIObj)attackTimes).txt = (itemById.ATTACK_NUM + (string)null);
        // These two checks run after every branch above, so they set the final visibility of both
        // back labels: shown only when the table value is positive and the event state is
        // StartToEnd.
        if (itemById.ATTACK_NUM <= 0 || KBN.AllianceBossController.instance().EventState != KBN.AllianceBossController.EVENT_TIME_STATE.StartToEnd)
            ((UIObject)attackTimesBack).SetVisible(false);
        else
            ((UIObject)attackTimesBack).SetVisible(true);
        if (itemById.DISPPEAR_TIME <= 0 || KBN.AllianceBossController.instance().EventState != KBN.AllianceBossController.EVENT_TIME_STATE.StartToEnd)
            ((UIObject)disappearTimeBack).SetVisible(false);
        else
            ((UIObject)disappearTimeBack).SetVisible(true);
    }

    private void handleClickRank()
    {
        MenuMgr.getInstance().PushMenu("AllianceBossLeaderBoardMenu", (object)null, "trans_zoomComp");
    }

    private void handleClickTroopInfo()
    {
        KBN.AllianceBossController.instance().ReqAllianceBossTroopInfo();
    }

    private void handleClickBuff()
    {
        MenuMgr.getInstance().PushMenu("AllianceBossBuffLeaderBoardMenu", (object)null, "trans_zoomComp");
    }

    /// <summary>
    /// Ignored during transitions or when CanAttack fails; otherwise opens MarchMenu with x and y
    /// of -1 and type 12.
    /// </summary>
    private void handleAttack()
    {
        if (this.bossChangeType != AllianceBossMenu.BOSS_CHANGE_TYPE.NONE || !this.CanAttack())
            return;
        MenuMgr.getInstance().PushMenu("MarchMenu", (object)new Hash()
        {
            {
                (object) "x",
                (object) -1
            },
            {
                (object) "y",
                (object) -1
            },
            {
                (object) "type",
                (object) 12
            }
        }, "trans_zoomComp");
    }

    /// <summary>
    /// Plays the tap sound only when handleClickRight actually started a move to the next level.
    /// </summary>
    private void toucherLeft()
    {
        if (!this.handleClickRight())
            return;
        SoundMgr.instance().PlayEffect("on_tap", "Audio/");
    }

    private void toucherRight()
    {
        if (!this.handleClickLeft())
            return;
        SoundMgr.instance().PlayEffect("on_tap", "Audio/");
    }

    /// <summary>
    /// Moves the selection one level back but only starts the out animations; curSelectLevel and
    /// the list refresh wait for the LeftOut or RightOut notice.
    /// </summary>
    private bool handleClickLeft()
    {
        if (this.bossChangeType != AllianceBossMenu.BOSS_CHANGE_TYPE.NONE)
            return false;
        if (this.curSelectLevelIndex > 0)
        {
            this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.LEFT;
            // The index is lowered now, so the later notice handler reads the new level from
            // levelList at this index.
            --this.curSelectLevelIndex;
            GameMain.instance().getAllianceBossController().PlayAnimationRightOut();
            this.UiRightTransOut();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Mirror of handleClickLeft: moves one level forward, bounded by the last index of levelList.
    /// </summary>
    private bool handleClickRight()
    {
        if (this.bossChangeType != AllianceBossMenu.BOSS_CHANGE_TYPE.NONE)
            return false;
        if (this.curSelectLevelIndex < this.curLayerData.levelList.Count - 1)
        {
            this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.RIGHT;
            ++this.curSelectLevelIndex;
            GameMain.instance().getAllianceBossController().PlayAnimationLeftOut();
            this.UiLeftTransOut();
            return true;
        }
        else
            return false;
    }

    private void TestDamageTipsEndFunc()
    {
        this.damageTips.txt = string.Format(KBN.Datas.getArString("Dungeon.Report_SubTitle"), (object)"123") + "          " + KBN.Datas.getArString("Dungeon.Buff_Subtitle3") + "+" + "11" + "%";
        this.damageTips.Begin();
    }

    /// <summary>
    /// Requests the report list, passing 10, and hands the result to onAllianceBossReportDataRedy
    /// through the ICallable adapter.
    /// </summary>
    private void handleClickReport()
    {
        Message.getInstance().viewAllianceBossReport((Boo.Lang.ICallable)new ReportDataReadyCallback(this.onAllianceBossReportDataRedy), 10);
    }

    /// <summary>
    /// A non-empty list opens the mail detail view marked as an alliance boss report; an empty one
    /// only shows a toast.
    /// </summary>
    private void onAllianceBossReportDataRedy(List<Hashtable> resultList)
    {
        if (resultList.Count > 0)
        {
            Hashtable hashtable = new Hash()
            {
                {
                    (object) "AllianceBoss",
                    (object) 1
                },
                {
                    (object) "data",
                    (object) resultList
                }
            };
            MenuMgr.getInstance().PushMenu("SubEmailDetail", (object)hashtable, "trans_zoomComp");
        }
        else
            MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Dungeon.Report_EmptyToaster"));
    }

    /// <summary>
    /// Routes controller and network notices by name; the strings must match the senders exactly,
    /// including their spelling.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "pve_update_march_data":
                this.OnMarchChange(body);
                break;
            case "allinace_boss_animation_notice":
                this.OnBossAnimationOver(body);
                break;
            case "allinace_boss_report":
                this.reportBtn.BeginShake();
                break;
            case "allinace_boss_msg":
                this.OnMsgChange(body);
                break;
            case "allinace_boss_other_attack":
                this.OnOtherAttack();
                break;
            // The rank button's notice badge follows the controller's isHaveReward flag, as in
            // OnPush.
            case "allinace_boss_reward_refresh":
                if (KBN.AllianceBossController.instance().isHaveReward)
                {
                    this.rankBtn.BeginNotice();
                    break;
                }
                else
                {
                    this.rankBtn.EndNotice();
                    break;
                }
            case "alliance_boss_state_change":
                this.RefreshDisappearTime();
                this.updateAttackBtn();
                break;
            // A reset, socket error, reconnect or boss error closes this menu.
            case "allinace_boss_reset":
            case "socket_error":
            case "socket_re_connect":
            case "alliance_boss_error":
                this.handleBack();
                break;
        }
    }

    /// <summary>
    /// A running boss march shows the timer and speed-up button in place of attack. The attack
    /// button's look and enabled state follow CanAttack.
    /// </summary>
    private void updateAttackBtn()
    {
        if (this.marchData.isAllianceBoss)
        {
            ((SimpleUIElement)marchTime).txt = KBN._Global.timeFormatStrPlus(this.marchData.marchEndTime - KBN.GameMain.unixtime());
            ((UIElement)marchTime).SetVisible(true);
            ((UIObject)speedUpBtn).SetVisible(true);
            ((UIObject)attackBtn).SetVisible(false);
            this.DisableSpeedUpBtn(false);
        }
        else
        {
            ((UIElement)marchTime).SetVisible(false);
            ((UIObject)speedUpBtn).SetVisible(false);
            ((UIObject)attackBtn).SetVisible(true);
        }
        if (this.CanAttack())
        {
            this.attackBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
            ((SimpleUIObj)attackBtn).SetNormalTxtColor(FontColor.Blue_Btn_N);
            ((UIObject)attackBtn).SetDisabled(false);
        }
        else
        {
            this.attackBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
            ((SimpleUIObj)attackBtn).SetNormalTxtColor(FontColor.GRAY_btn_D);
            ((UIObject)attackBtn).SetDisabled(true);
        }
        // Only for the level the controller is currently on, the live leftAttackNum replaces the
        // table ATTACK_NUM text set by RefreshDisappearTime.
        if (KBN.AllianceBossController.instance().curLayer != this.curLayer || KBN.AllianceBossController.instance().curLevelIndex != this.curSelectLevelIndex)
            return;
        ((SimpleUIObj)attackTimes).txt = ((SimpleUIObj)attackTimesBack).txt = (KBN.AllianceBossController.instance().leftAttackNum + (string)null);
    }

    /// <summary>
    /// Called after a non-last boss dies. When the controller's level index is back at 0,
    /// AllianceBossChangeMenu is shown first and the same out animation starts in OnChangeMenuClose
    /// once it closes; otherwise it starts at once.
    /// </summary>
    private void RefreshCurrentBoss()
    {
        if (KBN.AllianceBossController.instance().curLevelIndex == 0)
        {
            Hashtable hashtable = new Hashtable();
            hashtable[(object)"overFunction"] = (object)((Action)(() => OnChangeMenuClose()));
            MenuMgr.getInstance().PushMenu("AllianceBossChangeMenu", (object)hashtable, "trans_zoomComp");
        }
        else
        {
            this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.MIDDLE;
            GameMain.instance().getAllianceBossController().PlayAnimationMiddleOut();
            this.UiLeftTransOut();
            this.ShowDamageInfo();
        }
    }

    /// <summary>
    /// Same steps as the else branch of RefreshCurrentBoss, run from the change menu's
    /// overFunction.
    /// </summary>
    private void OnChangeMenuClose()
    {
        this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.MIDDLE;
        GameMain.instance().getAllianceBossController().PlayAnimationMiddleOut();
        this.UiLeftTransOut();
        this.ShowDamageInfo();
    }

    /// <summary>
    /// Applies an incoming boss message only when its layer and level index match what is being
    /// viewed.
    /// </summary>
    private void OnMsgChange(object param)
    {
        Hashtable hashtable = param as Hashtable;
        int num1 = KBN._Global.INT32(hashtable[(object) "layer"]);
        int num2 = KBN._Global.INT32(hashtable[(object) "levelIndex"]);
        if (num1 != this.curLayer || this.curSelectLevelIndex != num2)
            return;
        this.chatBalloon.txt = KBN._Global.ToString(hashtable[(object) "msg"]);
        this.chatBalloon.HeadTile = (object)KBN._Global.ToString(hashtable[(object) "avatar"]);
    }

    /// <summary>
    /// Continues a transition from the boss animation's notices. LeftOut and RightOut apply the
    /// index set by the click handlers, then play the matching in animations.
    /// </summary>
    private void OnBossAnimationOver(object param)
    {
        switch (param as string)
        {
            // End of a transition: input is unlocked and the default boss animation resumes.
            case "Over":
                this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.NONE;
                GameMain.instance().getAllianceBossController().PlayAnimationDefalt();
                break;
            case "LeftOut":
                this.OnBossItemClick(this.curLayerData.levelList[this.curSelectLevelIndex], this.curSelectLevelIndex);
                GameMain.instance().getAllianceBossController().PlayAnimationRightIn();
                this.UiRightTransIn();
                break;
            case "RightOut":
                this.OnBossItemClick(this.curLayerData.levelList[this.curSelectLevelIndex], this.curSelectLevelIndex);
                GameMain.instance().getAllianceBossController().PlayAnimationLeftIn();
                this.UiLeftTransIn();
                break;
            // After a surviving boss's hit animation, this unlocks input, refreshes unlock count,
            // buttons and HP, then shows this player's damage tip.
            case "ShakeOver":
                this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.NONE;
                GameMain.instance().getAllianceBossController().PlayAnimationDefalt();
                this.OnAttackOver();
                this.ShowDamageInfo();
                break;
            // After a death, this jumps to the controller's new attack boss and plays the
            // explosion label. Unlike ShakeOver it does not reset bossChangeType, so input stays
            // locked until a later notice does.
            case "DieOver":
                this.OnAttackOver();
                this.ShowCurAttackBoss();
                GameMain.instance().getAllianceBossController().PlayAnimationRightIn();
                animLabel.Start();
                this.UiRightTransIn();
                break;
        }
    }

    /// <summary>
    /// "over" starts the hit animation with bossChangeType SHAKE; "start" and "updateAttackBtn"
    /// only refresh the buttons.
    /// </summary>
    private void OnMarchChange(object param)
    {
        switch (param as string)
        {
            case "over":
                this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.SHAKE;
                GameMain.instance().getAllianceBossController().PlayAnimationShake();
                break;
            case "start":
            case "updateAttackBtn":
                this.updateAttackBtn();
                break;
        }
    }

    /// <summary>
    /// Opens SpeedUpMenu for the PvE queue item, only while a boss march is running.
    /// </summary>
    private void handleSpeedUp()
    {
        if (!this.marchData.isAllianceBoss)
            return;
        MarchVO pveQueItem = March.instance().getPveQueItem();
        MenuMgr.getInstance().PushMenu("SpeedUpMenu", (object)pveQueItem, "trans_zoomComp");
    }

    /// <summary>
    /// Rechecks the unlock count, then updates the buttons and HP from the controller; curHp is
    /// curBossHp over totalBossHp.
    /// </summary>
    private void OnAttackOver()
    {
        this.GetCurUnlockCount();
        this.updateAttackBtn();
        this.curHp = (float)((double)KBN.AllianceBossController.instance().curBossHp / (double)KBN._Global.DOULBE64((object)KBN.AllianceBossController.instance().totalBossHp));
        GameMain.instance().getAllianceBossController().SetHp((double)KBN.AllianceBossController.instance().curBossHp, (double)KBN.AllianceBossController.instance().totalBossHp);
    }

    /// <summary>
    /// Shows a rising damage tip only when the last attacker is the local user, and greys out
    /// speed-up without changing its style.
    /// </summary>
    private void ShowDamageInfo()
    {
        if (!(KBN.AllianceBossController.instance().attackerName == GameMain.instance().getUserName()))
            return;
        long curDamage = KBN.AllianceBossController.instance().curDamage;
        this.speedUpBtn.SetDisabled(true);
        // increbuff is in tenths of a percent and formatted without a format string: 15 shows as
        // "1.5".
        float num1 = (float)KBN.AllianceBossController.instance().increbuff / 10f;
        float num2 = (float)KBN.AllianceBossController.instance().buff / 10f;
        if (!(KBN.AllianceBossController.instance().attackerName == GameMain.instance().getUserName()))
            return;
        // A surviving boss or the last boss uses speed and pause pair 1; a killed non-last boss
        // uses pair 2.
        if (!KBN.AllianceBossController.instance().isBossDie || KBN.AllianceBossController.instance().IsLast())
        {
            this.damageTips.RiseSpeed = (object)this.damageTipsSpeed1;
            this.damageTips.PauseTime = (object)this.damageTipsPauseTime1;
        }
        else
        {
            this.damageTips.RiseSpeed = (object)this.damageTipsSpeed2;
            this.damageTips.PauseTime = (object)this.damageTipsPauseTime2;
        }
        this.damageTips.txt = string.Format(KBN.Datas.getArString("Dungeon.Report_SubTitle"), (object)(curDamage + string.Empty)) + "          " + KBN.Datas.getArString("Dungeon.Buff_Subtitle3") + "+" + (num1.ToString() + (string)null) + "%";
        this.damageTips.Begin();
    }

    /// <summary>
    /// Switches the view to the previous level the controller reports, so the beaten boss is shown
    /// before RefreshCurrentBoss plays its exit. It does nothing if the controller returns no info
    /// or no layer data.
    /// </summary>
    private void ShowPreAllianceBoss()
    {
        Hashtable hashtable = KBN.AllianceBossController.instance().GetPreLevelInfo() as Hashtable;
        if (object.Equals((object)hashtable, (object)null))
            return;
        this.curLayer = KBN._Global.INT32(hashtable[(object) "layerID"]);
        this.curSelectLevel = KBN._Global.INT32(hashtable[(object) "levelID"]);
        // The key is read as "leveIndex", so the sender must use that spelling.
        this.curSelectLevelIndex = KBN._Global.INT32(hashtable[(object) "leveIndex"]);
        // Setting the unlock count to index + 1 makes the shown level count as the attackable one.
        this.levelUnlockCount = this.curSelectLevelIndex + 1;
        this.curLayerData = KBN.AllianceBossController.instance().GetLayerData(this.curLayer) as KBN.AllianceBossLayerInfo;
        if (object.Equals((object)this.curLayerData, (object)null))
            return;
        this.ShowCurrentBoss();
    }

    /// <summary>
    /// Points the view at the boss the controller is on now and redraws it.
    /// </summary>
    private void ShowCurAttackBoss()
    {
        this.curLayer = KBN.AllianceBossController.instance().curLayer;
        this.curSelectLevel = KBN.AllianceBossController.instance().curLevel;
        this.curSelectLevelIndex = KBN.AllianceBossController.instance().curLevelIndex;
        this.levelUnlockCount = this.curSelectLevelIndex + 1;
        this.curLayerData = KBN.AllianceBossController.instance().GetLayerData(this.curLayer) as KBN.AllianceBossLayerInfo;
        this.ShowCurrentBoss();
    }

    /// <summary>
    /// True only when the event hasn't failed and is in progress, the view shows the controller's
    /// current layer and level index, no PvE march is active (marchID below 0), and the target
    /// isn't the last boss already at zero HP.
    /// </summary>
    private bool CanAttack()
    {
        return !KBN.AllianceBossController.instance().IsFail() && KBN.AllianceBossController.instance().IsInProgress() && (KBN.AllianceBossController.instance().curLayer == this.curLayer && KBN.AllianceBossController.instance().curLevelIndex == this.curSelectLevelIndex && ((KBN.PveController.instance().GetPveMarchInfo().marchID < 0 && (!KBN.AllianceBossController.instance().IsLast() || KBN.AllianceBossController.instance().curBossHp > 0L))));
    }

    /// <summary>
    /// Closes any open SpeedUpMenu. The name checks below skip the toasts when the attacker is the
    /// local user.
    /// </summary>
    private void OnOtherAttack()
    {
        MenuMgr.getInstance().PopMenu("SpeedUpMenu");
        float num1 = (float)KBN.AllianceBossController.instance().increbuff / 10f;
        float num2 = (float)KBN.AllianceBossController.instance().buff / 10f;
        // Example: buff 125 and increbuff 15 animate "+11.0%", "+1.5%" and "+12.5%", meaning old
        // value, gain and new total.
        if ((double)num1 > 0.0)
            this.buffBtn.PlayTipsAni("+" + (num2 - num1).ToString("f1") + "%", "+" + num1.ToString("f1") + "%", "+" + num2.ToString("f1") + "%");
        // After a kill, either the event's last boss is done and the change menu closes the run,
        // or the previous boss is shown and the change to the next one starts.
        if (KBN.AllianceBossController.instance().isBossDie)
        {
            if (KBN.AllianceBossController.instance().attackerName != GameMain.instance().getUserName())
            {
                this.otherAttackInfo.txt = string.Format(KBN.Datas.getArString("Dungeon.Kill"), (object)KBN.AllianceBossController.instance().attackerName);
                this.otherAttackInfo.Begin();
            }
            if (KBN.AllianceBossController.instance().IsLast() && KBN.AllianceBossController.instance().curBossHp <= 0L)
            {
                this.OnLastLevelOver();
            }
            else
            {
                this.ShowPreAllianceBoss();
                this.RefreshCurrentBoss();
            }
        }
        else
        {
            if (KBN.AllianceBossController.instance().attackerName != GameMain.instance().getUserName())
            {
                this.otherAttackInfo.txt = string.Format(KBN.Datas.getArString("Dungeon.Damage"), (object)KBN.AllianceBossController.instance().attackerName, (object)KBN.AllianceBossController.instance().curDamage);
                this.otherAttackInfo.Begin();
            }
            // If a shake or middle transition is already running, only the damage tip is added;
            // otherwise the view jumps to the attacked boss and starts its hit animation.
            if (this.bossChangeType == AllianceBossMenu.BOSS_CHANGE_TYPE.SHAKE || this.bossChangeType == AllianceBossMenu.BOSS_CHANGE_TYPE.MIDDLE)
            {
                this.ShowDamageInfo();
            }
            else
            {
                this.ShowCurAttackBoss();
                this.bossChangeType = AllianceBossMenu.BOSS_CHANGE_TYPE.SHAKE;
                GameMain.instance().getAllianceBossController().PlayAnimationShake();
            }
        }
    }

    /// <summary>
    /// Starts shake with the PAUSE next type; UiRightTransIn later resumes it with ForceNext and
    /// RecoverShake.
    /// </summary>
    private void UiLeftTransOut()
    {
        this.shake.SetNextType(Shake.NEXT_TYPE.PAUSE);
        this.shake.Begin();
    }

    /// <summary>
    /// Switches shake to NOT_PAUSE, forces its next step and recovers it, ending the transition
    /// started by UiLeftTransOut.
    /// </summary>
    private void UiRightTransIn()
    {
        this.shake.SetNextType(Shake.NEXT_TYPE.NOT_PAUSE);
        this.shake.ForceNext();
        this.shake.RecoverShake();
    }

    /// <summary>
    /// Counterpart of UiLeftTransOut on shake2, undone by UiLeftTransIn.
    /// </summary>
    private void UiRightTransOut()
    {
        this.shake2.SetNextType(Shake.NEXT_TYPE.PAUSE);
        this.shake2.Begin();
    }

    /// <summary>
    /// Unlike UiRightTransIn there is no ForceNext here; OnShake2Next advances shake2 when it
    /// reaches step 1.
    /// </summary>
    private void UiLeftTransIn()
    {
        this.shake2.SetNextType(Shake.NEXT_TYPE.NOT_PAUSE);
        this.shake2.RecoverShake();
    }

    private void SendMsg(string msg)
    {
        // Sends the level ID, not its index, with the layer as curLayer + 1.
        KBN.AllianceBossController.instance().ReqAllianceBossMsg(msg, this.curSelectLevel, this.curLayer + 1);
    }

    /// <summary>
    /// Requires alliance membership (an ID other than 0) and the alliance boss edit right.
    /// </summary>
    private bool CanInput()
    {
        return KBN.Alliance.singleton.MyAllianceId() != 0 && KBN.Alliance.singleton.IsHaveRights(AllianceRights.RightsType.Alliance_Boss_Edit);
    }

    /// <summary>
    /// Bound in Init as shake2's step callback; only step 1 is pushed forward at once.
    /// </summary>
    private void OnShake2Next(int index)
    {
        if (index != 1)
            return;
        shake2.ForceNext();
    }

    /// <summary>
    /// Swaps the button between the grey and green styles with matching text colour, and sets its
    /// disabled state to match.
    /// </summary>
    private void DisableSpeedUpBtn(bool disable)
    {
        if (disable)
        {
            this.speedUpBtn.setNorAndActBG("button_60_grey_normalnew", "button_60_grey_normalnew");
            ((SimpleUIObj)speedUpBtn).SetNormalTxtColor(FontColor.GRAY_btn_D);
            ((UIObject)speedUpBtn).SetDisabled(true);
            ((UIObject)speedUpBtn).SetDisabled(true);
        }
        else
        {
            this.speedUpBtn.setNorAndActBG("button_60_green_normalnew", "button_60_green_downnew");
            ((SimpleUIObj)speedUpBtn).SetNormalTxtColor(FontColor.Blue_Btn_N);
            ((UIObject)speedUpBtn).SetDisabled(false);
            ((UIObject)speedUpBtn).SetDisabled(false);
        }
    }

    /// <summary>
    /// Same three-case unlock rule as GetCurSelectLevel, but it leaves the current selection
    /// unchanged.
    /// </summary>
    private void GetCurUnlockCount()
    {
        int curLayer = KBN.AllianceBossController.instance().curLayer;
        if (this.curLayer < curLayer)
            this.levelUnlockCount = this.curLayerData.levelList.Count;
        else if (this.curLayer == curLayer)
            this.levelUnlockCount = KBN.AllianceBossController.instance().curLevelIndex + 1;
        else
            this.levelUnlockCount = 1;
    }

    /// <summary>
    /// Shows AllianceBossChangeMenu after the final boss dies; on close, only the damage tip and
    /// state refresh run, with no level change.
    /// </summary>
    private void OnLastLevelOver()
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(object)"overFunction"] = (object)((Action)(() => OnChangeMenuCloseLast()));
        MenuMgr.getInstance().PushMenu("AllianceBossChangeMenu", (object)hashtable, "trans_zoomComp");
    }

    private void OnChangeMenuCloseLast()
    {
        this.ShowDamageInfo();
        this.OnAttackOver();
    }

    /// <summary>
    /// Adapts an Action to the Boo ICallable that the report request expects.
    /// </summary>
    private class ReportDataReadyCallback : Boo.Lang.ICallable
    {
        private readonly Action<List<Hashtable>> callback;

        public ReportDataReadyCallback(Action<List<Hashtable>> callback)
        {
            this.callback = callback;
        }

        public object Call(object[] args)
        {
            // Passes the first argument as List<Hashtable>, or null if there are no arguments or
            // it is another type.
            this.callback(args != null && args.Length > 0 ? args[0] as List<Hashtable> : null);
            return null;
        }
    }

    /// <summary>
    /// NONE means idle; LEFT and RIGHT are set by the navigation handlers, MIDDLE by the change
    /// after a kill, and SHAKE by a hit.
    /// </summary>
    [Serializable]
    public enum BOSS_CHANGE_TYPE
    {
        LEFT,
        RIGHT,
        MIDDLE,
        SHAKE,
        NONE,
    }
}
