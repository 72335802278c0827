/*
 * Shows the result screen after a campaign battle or an alliance boss fight. Init builds the
 * widgets and textures, OnPush fills them from the result data, and DrawBackground, DrawItem and
 * Update draw and animate them each frame. The reveal animation is a chain of steps in
 * stateDictionary. SetMenuState checks a step's gate, starts it and gives its widget the step's
 * over callback, and those callbacks call OnMenuStateOver to move to the next step until it
 * reaches NONE. On pop, the screen drops its texture references and may push a story, hero unlock
 * or level up menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using KBN;

[Serializable]
public class PveResultMenu : Menu
{
    /// <summary>
    /// Shakes everything drawn between ShakeMatrixBegin and ShakeMatrixEnd; OnPveStarOver starts it
    /// after each star step.
    /// </summary>
    [SerializeField]
    Shake shake;
    /// <summary>
    /// Step of the reveal chain being run. It is NONE until SetMenuState first sets it.
    /// </summary>
    public MENU_STATE curMenuState = MENU_STATE.NONE;
    /// <summary>
    /// Enum order is not chain order: the order comes from each node's nextState. For example, the
    /// normal chain runs FLOWER_BLOW_UP, STAR1, STAR2, STAR3, SCORE_TRANS, CUP_BLOW_UP,
    /// BTN_BLOW_UP, then NONE.
    /// </summary>
    [Serializable]
    public enum MENU_STATE
    {
        NONE,
        BTN_BLOW_UP,
        FLOWER_BLOW_UP,
        SCORE_TRANS,
        CUP_BLOW_UP,
        STAR1,
        STAR2,
        STAR3
    }
    /// <summary>
    /// GetMenuType picks this from the star count and the new-record flag; the alliance boss path
    /// sets it directly.
    /// </summary>
    [Serializable]
    public enum Menu_Type
    {
        MENU_TYPE_WIN,
        MENU_TYPE_NEW_RECORD,
        MENU_TYPE_LOST
    }
    /// <summary>
    /// Maps each step to its node. OnPush or AllianceBossResultPush clears and refills it through
    /// one of the two init methods.
    /// </summary>
    public Dictionary<MENU_STATE ,StateNode> stateDictionary = new Dictionary<MENU_STATE, StateNode>();
    [Serializable]
    public class StateNode
    {
        public MENU_STATE curState;
        public MENU_STATE nextState;
        public ICallable initFuncton;
        public ICallable overFunction;
        public PveMenuState uiObj;
        public ICallable additionalFuncton;
        public ICallable canDoFuncton;
        public StateNode(MENU_STATE _curState, MENU_STATE _nextState, ICallable _initFuncton, ICallable _overFunction, PveMenuState _uiObj, ICallable _additionalFuncton, ICallable _canDoFuncton)
        {
            curState = _curState;
            nextState = _nextState;
            initFuncton = _initFuncton;
            overFunction = _overFunction;
            uiObj = _uiObj;
            additionalFuncton = _additionalFuncton;
            canDoFuncton = _canDoFuncton;
        }
    }

    /// <summary>
    /// Wraps a parameterless C# method so it fits the ICallable slots of StateNode; it ignores the
    /// arguments and returns null.
    /// </summary>
    private class ActionCallable : ICallable
    {
        private Action action;
        public ActionCallable(Action _action)
        {
            action = _action;
        }
        public object Call(object[] args)
        {
            action();
            return null;
        }
    }

    /// <summary>
    /// Returns the condition's bool boxed as object; SetMenuState unboxes it with UnboxBoolean.
    /// </summary>
    private class ConditionCallable : ICallable
    {
        private Func<bool> condition;
        public ConditionCallable(Func<bool> _condition)
        {
            condition = _condition;
        }
        public object Call(object[] args)
        {
            return condition();
        }
    }

    [NonSerialized]
    static float UI_BG_WOOD_WEN_HEIGHT = 20;
    [SerializeField]
    Rect frameRect;
    [SerializeField]
    private Menu_Type menuType;
    [SerializeField]
    private Label leftTopImg;
    [SerializeField]
    private Label leftBottomImg;
    [SerializeField]
    private Label rightTopImg;
    [SerializeField]
    private Label rightBottomImg;
    [SerializeField]
    private BlowUpLabel flowerL;
    [SerializeField]
    private BlowUpLabel flowerR;
    [SerializeField]
    private SimpleLabel mask;
    [SerializeField]
    private PveResultStar star1;
    [SerializeField]
    private PveResultStar star2;
    [SerializeField]
    private PveResultStar star3;
    [SerializeField]
    private SimpleLabel backStar1;
    [SerializeField]
    private SimpleLabel backStar2;
    [SerializeField]
    private SimpleLabel backStar3;
    [SerializeField]
    private TransNumLabel score;
    [SerializeField]
    private TransNumLabel headTilte;
    [SerializeField]
    private Label reward;
    [SerializeField]
    private Label money;
    [SerializeField]
    private Label food;
    [SerializeField]
    private Label wood;
    [SerializeField]
    private Label stone;
    [SerializeField]
    private Label ore;
    [SerializeField]
    private Label moneyTxt;
    [SerializeField]
    private Label foodTxt;
    [SerializeField]
    private Label woodTxt;
    [SerializeField]
    private Label stoneTxt;
    [SerializeField]
    private Label oreTxt;
    [SerializeField]
    private Label noReward;
    [SerializeField]
    private Label noReward2;
    [SerializeField]
    private ScrollList rewardList;
    [SerializeField]
    private ListItem rewardItem;
    [SerializeField]
    private BlowUpButton okBtn;
    [SerializeField]
    private PveCup cupIcon;
    /// <summary>
    /// Filled from PveController in OnPush. The alliance boss path sets it to null, so every step
    /// gate and OnPop there checks isAllianceBoss before reading it.
    /// </summary>
    private PveResultData resultData;
    [SerializeField]
    private SimpleLabel frameSimpleLabel;
    [SerializeField]
    private SimpleLabel backImage;
    [SerializeField]
    private SimpleLabel headImage;
    [SerializeField]
    private SimpleLabel line;
    [SerializeField]
    private Color myColor;
    [SerializeField]
    private Label lightBackTop;
    [SerializeField]
    private float rotateSpeed;

    /// <summary>
    /// Sets up textures, texts and callbacks, then computes the layout. The background loads below
    /// run only when no texture is set yet, and OnPopOver clears those textures.
    /// </summary>
    public override void Init()
    {
        shake.Init();

        TextureMgr mgr = TextureMgr.instance();
        TileSprite iconAtlas = mgr.IconSpt();
        rewardList.Init(rewardItem);
        okBtn.Init();
        // The OK button pops this menu, which leads to OnPopOver and OnPop.
        okBtn.OnClick = new Action(handleBack);
        okBtn.txt = Datas.getArString("Common.OK_Button");
        okBtn.setNorAndActBG("button_60_blue_normalnew", "button_60_blue_downnew");
        flowerL.Init();
        flowerR.Init();

        flowerL.setBackground("trumpet", TextureType.DECORATION);
        flowerR.setBackground("trumpet", TextureType.DECORATION);

        if (mask.mystyle.normal.background == null)
            mask.mystyle.normal.background = mgr.LoadTexture("square_black", TextureType.BACKGROUND);

        reward.txt = Datas.getArString("Campaign.ReportSubTitle");
        money.setBackground("resource_Gold_icon",TextureType.ICON);
        food.setBackground("resource_Food_icon",TextureType.ICON);
        wood.setBackground("resource_Wood_icon",TextureType.ICON);
        stone.setBackground("resource_Stone_icon",TextureType.ICON);
        ore.setBackground("resource_Ore_icon",TextureType.ICON);
        cupIcon.Init();
        cupIcon.setBackground("cup_new-record",TextureType.DECORATION);
        
        frameSimpleLabel.Sys_Constructor();
        frameSimpleLabel.useTile = true;
        frameSimpleLabel.tile = iconAtlas.GetTile("popup1_transparent");
        if (backImage.mystyle.normal.background == null)
            backImage.mystyle.normal.background = mgr.LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        if (line.mystyle.normal.background == null)
            line.mystyle.normal.background = mgr.LoadTexture("between line", TextureType.DECORATION);
        if (headImage.mystyle.normal.background == null)
            headImage.mystyle.normal.background = mgr.LoadTexture("win-flag", TextureType.DECORATION);
        
        if (backStar1.mystyle.normal.background == null)
            backStar1.mystyle.normal.background = mgr.LoadTexture("win-blackstar", TextureType.ICON);
        if (backStar2.mystyle.normal.background == null)
            backStar2.mystyle.normal.background = mgr.LoadTexture("win-blackstar", TextureType.ICON);
        if (backStar3.mystyle.normal.background == null)
			backStar3.mystyle.normal.background = TextureMgr.instance().LoadTexture("win-blackstar",TextureType.ICON);
        allianceBossTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("Decorative_strips2", TextureType.DECORATION);
        leftTopImg.setBackground("win-top",TextureType.DECORATION);
        leftBottomImg.setBackground("bossinfo-bg-bottom",TextureType.DECORATION);
        rightTopImg.setBackground("win-top",TextureType.DECORATION);
        rightBottomImg.setBackground("bossinfo-bg-bottom",TextureType.DECORATION);
        
		star1.Init("tongyongbaopo000",7);
        star2.Init("tongyongbaopo000",7);
        star3.Init("tongyongbaopo000",7);

        star1.setBackground("BIGstar",TextureType.ICON);
        star2.setBackground("BIGstar",TextureType.ICON);
        star3.setBackground("BIGstar",TextureType.ICON);
        // Wood strip texture, drawn tiled down both sides of the frame in DrawBackground.
        marginT = mgr.LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);

        lightBackTop.setBackground("payment_light", TextureType.DECORATION);
        // Light behind the top that spins without end; DrawBackground and Update draw and turn it
        // only when the result is not lost.
        m_rotate = new Rotate();
        m_rotate.init(lightBackTop, EffectConstant.RotateType.FOREVER, Rotate.RotateDirection.RIGHT);
        m_rotate.playEffect();

        tipsMoreStar.txt = Datas.getArString("Campaign.Report_Tip");
        // The tip text width centres the tip in a 640-wide area.
        Vector2 tipsSize = tipsMoreStar.mystyle.CalcSize(new GUIContent(tipsMoreStar.txt));
        tipsMoreStarIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
        tipsMoreStarIcon.mystyle.active.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
        // The info icon sits 40 px left of where the centred text starts. For example, text 400
        // wide gives (640-400)/2-40 = 80.
        tipsMoreStarIcon.rect.x = ((640 - tipsSize.x)/2) - 40;
        tipsMoreStarIcon.OnClick = new Action(TipsMoreStarOnClick);
        tipsMoreStarBack.setBackground("Brown_Gradients2",TextureType.DECORATION);
        // The tip background starts 30 px right of the icon and is as wide as it is inset on both
        // sides. With the icon at 80 it starts at 110 and is 640-220 = 420 wide.
        int backX = (int)tipsMoreStarIcon.rect.x + 30;
        // Clamps very wide text. Text 640 wide puts the icon at -40 and backX at -10, which
        // becomes 0, so the background spans the full 640.
        if(backX < 0)
            backX = 0;
        tipsMoreStarBack.rect.x = backX;
        tipsMoreStarBack.rect.width = 640 - 2 * backX;

        resetLayout();
    }
    
    /// <summary>
    /// Full chain used for types 1 and 6. A step whose gate fails is skipped on to its nextState.
    /// The flower step also starts the right flower, the score step also starts the title, and star
    /// steps end through OnPveStarOver, which also shakes the screen.
    /// </summary>
    private void initNormalStateDictionary()
    {
        curMenuState = MENU_STATE.NONE;
        stateDictionary.Clear();
        stateDictionary.Add(MENU_STATE.FLOWER_BLOW_UP, new StateNode(MENU_STATE.FLOWER_BLOW_UP, MENU_STATE.STAR1, new ActionCallable(flowerL.Begin), new ActionCallable(OnMenuStateOver), flowerL, new ActionCallable(FlowerRBegin), new ConditionCallable(CanDoFlowerBlowUp)));
        stateDictionary.Add(MENU_STATE.STAR1, new StateNode(MENU_STATE.STAR1, MENU_STATE.STAR2, new ActionCallable(star1.Begin), new ActionCallable(OnPveStarOver), star1, null, new ConditionCallable(CanDoStar1)));
        stateDictionary.Add(MENU_STATE.STAR2, new StateNode(MENU_STATE.STAR2, MENU_STATE.STAR3, new ActionCallable(star2.Begin), new ActionCallable(OnPveStarOver), star2, null, new ConditionCallable(CanDoStar2)));
        stateDictionary.Add(MENU_STATE.STAR3, new StateNode(MENU_STATE.STAR3, MENU_STATE.SCORE_TRANS, new ActionCallable(star3.Begin), new ActionCallable(OnPveStarOver), star3, null, new ConditionCallable(CanDoStar3)));
        stateDictionary.Add(MENU_STATE.SCORE_TRANS, new StateNode(MENU_STATE.SCORE_TRANS, MENU_STATE.CUP_BLOW_UP, new ActionCallable(score.Begin), new ActionCallable(OnMenuStateOver), score, new ActionCallable(TitleBegin), new ConditionCallable(CanDoScoreTrans)));
        stateDictionary.Add(MENU_STATE.CUP_BLOW_UP, new StateNode(MENU_STATE.CUP_BLOW_UP, MENU_STATE.BTN_BLOW_UP, new ActionCallable(cupIcon.Begin), new ActionCallable(OnMenuStateOver), cupIcon, null, new ConditionCallable(CanDoCupBlowUp)));
        stateDictionary.Add(MENU_STATE.BTN_BLOW_UP, new StateNode(MENU_STATE.BTN_BLOW_UP, MENU_STATE.NONE, new ActionCallable(okBtn.Begin), new ActionCallable(OnMenuStateOver), okBtn, null, new ConditionCallable(CanDoBtnBlowUp)));
    }

    /// <summary>
    /// Short chain used for types 2, 3 and 5 and for alliance boss results: flowers, then the OK
    /// button, with no stars, score or cup.
    /// </summary>
    private void initHidenBossStateDictionary()
    {
        curMenuState = MENU_STATE.NONE;
        stateDictionary.Clear();
        stateDictionary.Add(MENU_STATE.FLOWER_BLOW_UP, new StateNode(MENU_STATE.FLOWER_BLOW_UP, MENU_STATE.BTN_BLOW_UP, new ActionCallable(flowerL.Begin), new ActionCallable(OnMenuStateOver), flowerL, new ActionCallable(FlowerRBegin), new ConditionCallable(CanDoFlowerBlowUp)));
        stateDictionary.Add(MENU_STATE.BTN_BLOW_UP, new StateNode(MENU_STATE.BTN_BLOW_UP, MENU_STATE.NONE, new ActionCallable(okBtn.Begin), new ActionCallable(OnMenuStateOver), okBtn, null, new ConditionCallable(CanDoBtnBlowUp)));
    }

    public override void resetLayout()
    {
        // Counts the whole wood tiles that fit, truncating. For example, a frame 500 high gives
        // (500-15)/20 = 24.25, which becomes 24 tiles.
        repeatTimes = (int)((frameRect.height - 15)/ (UI_BG_WOOD_WEN_HEIGHT));
        frameSimpleLabel.rect.x = frameRect.x;
        frameSimpleLabel.rect.y = frameRect.y;
        frameSimpleLabel.rect.width = frameRect.width;
        frameSimpleLabel.rect.height = frameRect.height - 3;
    }

    public override void DrawBackground()
    {
        // The spinning light is drawn before the shake matrix, so it stays still while the frame
        // shakes.
        if (menuType != Menu_Type.MENU_TYPE_LOST)
            m_rotate.drawItems();

        shake.ShakeMatrixBegin();
        //背景
        GUI.BeginGroup(frameRect);
        {
            backImage.rect = new Rect(13, 13, frameRect.width - 26, frameRect.height - 26);
            backImage.Draw();

            // A texture-coordinate height of repeatTimes draws the texture that many times down a
            // strip 23 px wide and 20*repeatTimes px high, 9 px in from the left edge.
            GUI.DrawTextureWithTexCoords(new Rect(9, 10, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes), true);
            // Mirrors the left strip: it starts 9 px plus the 23 px strip width in from the right
            // edge.
            GUI.DrawTextureWithTexCoords(new Rect(frameRect.width - 9 - 23, 10, 23, UI_BG_WOOD_WEN_HEIGHT * repeatTimes), marginT, new Rect(0, 0, 1, repeatTimes), true);//画右边木板
        }
        GUI.EndGroup();

        frameSimpleLabel.Draw();

        leftTopImg.Draw();
        leftBottomImg.Draw();
        rightTopImg.Draw();
        rightBottomImg.Draw();


        // Lost results tint the flowers and the head image with myColor; the old GUI color is
        // restored afterwards so later drawing is not tinted.
        Color old = GUI.color;
        if (menuType == Menu_Type.MENU_TYPE_LOST)
            GUI.color = myColor;

        //喇叭
        flowerL.Draw();
        flowerR.Draw();
        //头部
        headImage.Draw();

        GUI.color = old;

        shake.ShakeMatrixEnd();
    }

    public override void DrawItem()
    {
        // Draw order sets layering: black back stars first, then the gold stars over them.
        // Everything is inside the shake matrix.
        shake.ShakeMatrixBegin();
        //星星
        backStar1.Draw();
        backStar3.Draw();
        backStar2.Draw();
        star1.Draw();
        star2.Draw();
        star3.Draw();
        headTilte.Draw();
        score.Draw();
        reward.Draw();
        money.Draw();
        food.Draw();
        wood.Draw();
        stone.Draw();
        ore.Draw();
        moneyTxt.Draw();
        foodTxt.Draw();
        woodTxt.Draw();
        stoneTxt.Draw();
        oreTxt.Draw();
        noReward.Draw();
        noReward2.Draw();
        rewardList.Draw();
        rewardItem.Draw();
        okBtn.Draw();
        cupIcon.Draw();
        line.Draw();

        tipsMoreStarBack.Draw();
        tipsMoreStar.Draw();
        tipsMoreStarIcon.Draw();

        allianceBossTime.Draw();
        allianceBossFailTips1.Draw();
        allianceBossFailTips2.Draw();
        allianceBossWinTips.Draw();
        shake.ShakeMatrixEnd();
    }

    /// <summary>
    /// The string "alliance_boss" switches to a separate setup path and skips the campaign setup
    /// below.
    /// </summary>
    public override void OnPush(object param)
    {
        checkIphoneXAdapter();
        // Reset on every push, because OnPop, OnPopOver and the step gates read it later.
        isAllianceBoss = false;
        if (param as string == "alliance_boss")
        {
            AllianceBossResultPush();
            return;
        }
        // Hides the alliance boss texts that an earlier alliance boss push may have shown.
        ClearAllianceBossUI();
        resultData = PveController.instance().GetResultInfo() as PveResultData;
        // With no result data, the method stops here and the widgets keep whatever state they had.
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(resultData, null))
            return;
        
        GetMenuType();
        score.Init(Datas.getArString("Campaign.ReportScore"), 0, resultData.score, "lizisankai_000", 5);
        // Adds a research bonus to every resource; the product is truncated to long before
        // shortening. For example, gold 1000 with adder 0.2 shows 1200.
        float adder = Technology.instance().getIncreaseNumOfResInCampaign();//资源加成

        moneyTxt.txt = KBN._Global.NumSimlify((long)(resultData.gold * (1 + adder))) + string.Empty;
        foodTxt.txt = KBN._Global.NumSimlify((long)(resultData.food * (1 + adder))) + string.Empty;
        woodTxt.txt = KBN._Global.NumSimlify((long)(resultData.wood * (1 + adder))) + string.Empty;
        stoneTxt.txt = KBN._Global.NumSimlify((long)(resultData.stone * (1 + adder))) + string.Empty;
        oreTxt.txt = KBN._Global.NumSimlify((long)(resultData.ore * (1 + adder))) + string.Empty;

        // itemList holds one item ID per unit won, so duplicates are counted. For example, [5, 5,
        // 7] becomes {5: 2, 7: 1}, giving two rows in the list.
        Dictionary<int, int> itemsDic = new Dictionary<int, int>();
        for (int i = 0; i < resultData.itemList.Count; ++i)
        {
            object item = resultData.itemList[i];
            if (itemsDic.ContainsKey(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(item)))
                itemsDic[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(item)] += 1;
            else itemsDic.Add(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(item), 1);
        }
        System.Collections.Generic.List<System.Collections.Hashtable> itemDatas = new System.Collections.Generic.List<System.Collections.Hashtable>();
        foreach (var item in itemsDic)
        {
            Hashtable itemHs = new Hashtable();
            itemHs.Add("type", 1);
            itemHs.Add("itemID", item.Key);
            itemHs.Add("itemNum", item.Value);
            itemDatas.Add(itemHs);
        }


        // Each star is shown only up to resultData.star. A lost result uses DefaultShow on the
        // title, score and button, because OnFadeinEnd never starts the reveal chain for lost
        // results.
        switch (menuType)
        {
            /******通关******/
            case Menu_Type.MENU_TYPE_WIN:
                headTilte.Init(Datas.getArString("Campaign.Report_Win"));
                headTilte.SetNormalTxtColor(ColorForNative.Green);
                star1.SetVisible(resultData.star >= 1);
                star2.SetVisible(resultData.star >= 2);
                star3.SetVisible(resultData.star >= 3);
                rewardList.Clear();
                rewardList.SetData(itemDatas.ToArray());
                rewardList.UpdateData();
                rewardList.ResetPos();
                SetItemsVisable(true);
                noReward.SetVisible(false);
                noReward2.SetVisible(false);
                cupIcon.SetVisible(false);
                line.SetVisible(true);
                break;
            /******破纪录******/
            case Menu_Type.MENU_TYPE_NEW_RECORD:
                headTilte.Init(Datas.getArString("Campaign.Report_Win"));
                headTilte.SetNormalTxtColor(ColorForNative.Green);
                star1.SetVisible(resultData.star >= 1);
                star2.SetVisible(resultData.star >= 2);
                star3.SetVisible(resultData.star >= 3);
                rewardList.Clear();
                rewardList.SetData(itemDatas.ToArray());
                rewardList.UpdateData();
                rewardList.ResetPos();
                SetItemsVisable(true);
                noReward.SetVisible(false);
                noReward2.SetVisible(false);
                cupIcon.SetVisible(true);
                line.SetVisible(true);
                break;
            /******未通关******/
            case Menu_Type.MENU_TYPE_LOST:
                SoundMgr.instance().PlayEffect("kbn_pve_failed", "Audio/Pve/");
                headTilte.Init(Datas.getArString("Campaign.Report_Lose"));
                headTilte.SetNormalTxtColor(ColorForNative.Red);
                star1.SetVisible(resultData.star >= 1);
                star2.SetVisible(resultData.star >= 2);
                star3.SetVisible(resultData.star >= 3);
                SetItemsVisable(false);
                noReward.SetVisible(true);
                noReward2.SetVisible(true);
                noReward.txt = string.Empty;
                noReward2.txt = Datas.getArString("Campaign.Report_LoseText");
                cupIcon.SetVisible(false);
                line.SetVisible(false);
                headTilte.DefaultShow();
                score.DefaultShow();
                okBtn.DefaultShow();
                break;
        }
        
        // The result type decides the layout. Types 1 and 6 show stars and score and use the full
        // chain; types 2, 3 and 5 hide them, show the title at once and use the short chain.
        if (resultData.type == 1 || resultData.type == 6)
        {
            headTilte.rect = headTilteRect1;
            headTilte.SetFont(FontSize.FONT_40);
            initNormalStateDictionary();
            score.SetVisible(true);
            backStar1.SetVisible(true);
            backStar2.SetVisible(true);
            backStar3.SetVisible(true);
        }
        else if (resultData.type == 2 || resultData.type == 3 || resultData.type == 5)
        {
            headTilte.rect = headTilteRect2;
            headTilte.SetFont(FontSize.FONT_44);
            star1.SetVisible(false);
            star2.SetVisible(false);
            star3.SetVisible(false);
            score.SetVisible(false);
            cupIcon.SetVisible(false);
            backStar1.SetVisible(false);
            backStar2.SetVisible(false);
            backStar3.SetVisible(false);
            headTilte.NormalShow();
            initHidenBossStateDictionary();
        }
        tipsMoreStar.SetVisible(false);
        tipsMoreStarIcon.SetVisible(false);
        tipsMoreStarBack.SetVisible(false);
        // The more-stars tip appears only for types 1 and 6 with one or two stars; zero or three
        // stars keep it hidden.
        if (resultData.type == 1 || resultData.type == 6)
        {
            if (resultData.star >= 1 && resultData.star < 3)
            {
                tipsMoreStar.SetVisible(true);
                tipsMoreStarIcon.SetVisible(true);
                tipsMoreStarBack.SetVisible(true);
            }
        }
    }

    /// <summary>
    /// Drops the texture references so the textures are no longer held by this menu after it
    /// closes.
    /// </summary>
    public override void OnPopOver()
    {
        base.OnPopOver();
        rewardList.Clear();
        tipsMoreStarIcon.mystyle.normal.background = null;
        tipsMoreStarIcon.mystyle.active.background = null;
        tipsMoreStarBack.mystyle.normal.background = null;
        okBtn.setNorAndActBG("none", "none");
        flowerL.Background = null;
        flowerR.Background = null;
        mask.mystyle.normal.background = null;
        money.Background = null;
        food.Background = null;
        wood.Background = null;
        stone.Background = null;
        ore.Background = null;
        cupIcon.Background = null;
        frameSimpleLabel.mystyle.normal.background = null;
        backImage.mystyle.normal.background = null;
        line.mystyle.normal.background = null;
        headImage.mystyle.normal.background = null;
        backStar1.mystyle.normal.background = null;
        backStar2.mystyle.normal.background = null;
        backStar3.mystyle.normal.background = null;
        leftTopImg.Background = null;
        leftBottomImg.Background = null;
        rightTopImg.Background = null;
        rightBottomImg.Background = null;
        star1.Background = null;
        star2.Background = null;
        star3.Background = null;
        lightBackTop.Background = null;
        // After an alliance boss result, sends one notification for a win and a different one
        // otherwise.
        if (isAllianceBoss)
        {
            if (menuType == Menu_Type.MENU_TYPE_WIN)
            {
                KBN.MenuMgr.instance.sendNotification("allinace_boss_other_attack", null);
            }
            else
            {
                KBN.MenuMgr.instance.sendNotification("pve_update_march_data", "updateAttackBtn");
            }
        }
    }

    /// <summary>
    /// Decides what follows the closed result. Alliance boss results return at once, before
    /// resultData (null there) is read.
    /// </summary>
    public override void OnPop()
    {
        base.OnPop();
        if (isAllianceBoss)
            return;
        PveLevelInfo pveLevelInfo = PveController.instance().GetPveLevelInfo(resultData.levelID) as PveLevelInfo;
        if (menuType == Menu_Type.MENU_TYPE_LOST)
        {
            // A lost level with a fail story (ID above 0) plays that story; without one, nothing
            // more happens here.
            if (pveLevelInfo.failStoryID > 0)
            {
                HashObject hs = new HashObject(new Hash() { { "storyID", pveLevelInfo.failStoryID }, { "heroID", 0 }, { "chapterID", 0 } });
                MenuMgr.getInstance().PushMenu("StoryMenu", hs, "trans_immediate");
            }
        }
        else
        {
            if (resultData.isFirstWin)
            {
                // Chapter ID is the level ID divided by 1,000,000. For example, level 3000012
                // gives chapter 3.
                int chapterId = resultData.levelID / 1000000;
                int lastLevelID = PveController.instance().GetLastLevelID(chapterId);
                // The chapter is passed on only when this level is the chapter's last and its type
                // is 1 or 6; otherwise 0 means no chapter completion.
                if (lastLevelID != resultData.levelID || (pveLevelInfo.type != 1 && pveLevelInfo.type != 6))
                    chapterId = 0;
                // Only one follow-up is pushed, in this order: success story, then hero unlock,
                // then chapter level up. When one is pushed, the unlock check and popup callback
                // below are not called here.
                bool popBefore = true;
                if (pveLevelInfo.successStoryID > 0)
                {
                    HashObject hs = new HashObject(new Hash() { { "storyID", pveLevelInfo.successStoryID }, { "heroID", resultData.unlockHeroID }, { "chapterID", chapterId }, { "isWin", true } });
                    MenuMgr.getInstance().PushMenu("StoryMenu", hs, "trans_immediate");
                    popBefore = false;
                }
                else
                {
                    if (resultData.unlockHeroID > 0)
                    {
                        HashObject hs = new HashObject(new Hash() { { "heroID", resultData.unlockHeroID }, { "chapterID", chapterId }, { "isWin", true } });
                        MenuMgr.getInstance().PushMenu("UnlockHeroMenu", hs, "trans_zoomComp");
                        popBefore = false;
                    }
                    else
                    {
                        if (chapterId > 0)
                        {
                            HashObject hs = new HashObject(new Hash() { { "chapterID", chapterId }, { "isWin", true } });
                            MenuMgr.getInstance().PushMenu("LevelupMenu", hs, "trans_zoomComp");
                            PveController.instance().PushUnlockEliteChapterMsg(chapterId);
                            popBefore = false;
                        }
                    }
                }
                if (popBefore)
                {
                    PveController.instance().CheckUnlockNext();
                    GameMain.instance().onPveResultMenuPopUp();
                }
            }
            else
            {
                // Repeat wins push no follow-up and go straight to the unlock check and popup
                // callback.
                PveController.instance().CheckUnlockNext();
                GameMain.instance().onPveResultMenuPopUp();
            }
        }
    }

    /// <summary>
    /// Ticks every animated widget each frame so their effects can run and end.
    /// </summary>
    public override void Update(){
        shake.Update();
        rewardList.Update();
        okBtn.Update();
        flowerR.Update();
        flowerL.Update();
        score.Update();
        headTilte.Update();
        cupIcon.Update();
        star1.Update();
        star3.Update();
        star2.Update();

        if (menuType != Menu_Type.MENU_TYPE_LOST)
        {
            // The speed is truncated to an int each frame, so a value of 2.7 spins at 2.
            m_rotate.rotateMultiple = (int)rotateSpeed;
            m_rotate.updateEffect();
        }
    }

    public override void DrawMask()
    {
        Color oldColor = GUI.color;
        // Draws the full-screen mask as half-transparent black; the old color is restored so later
        // drawing is not tinted.
        GUI.color = new Color(0f, 0f, 0f, 0.5f);
        mask.Draw();
        GUI.color = oldColor;
    }

    private void handleBack()
    {
        MenuMgr.getInstance().PopMenu("PveResultMenu");
    }

    /// <summary>
    /// Returns fixed sample values.
    /// </summary>
    public override Hashtable getTestDate()
    {
        Hashtable hash = new Hash();
        hash.Add("score", "5677299");
        hash.Add("gold", -9999);
        hash.Add("food", -9999);
        hash.Add("wood", -9999);
        hash.Add("stone", -9999);
        hash.Add("ore", -9999);

        return hash;
    }

    public override ArrayList getTestListDate()
    {
        Hashtable item1 = new Hash();
        item1.Add("Icon", "BIGstar");
        item1.Add("Desc1", "Divine Inspration");
        item1.Add("Desc2", "Allows you upgrade a building from Lv.9 to Lv.10.");

        Hashtable item2 = new Hash();
        item2.Add("Icon", "BIGstar");
        item2.Add("Desc1", "Divine Inspration");
        item2.Add("Desc2", "Allows you upgrade a building from Lv.9 to Lv.10.");

        Hashtable item3 = new Hash();
        item3.Add("Icon", "BIGstar");
        item3.Add("Desc1", "Divine Inspration");
        item3.Add("Desc2", "Allows you upgrade a building from Lv.9 to Lv.10.");

        ArrayList newList = new ArrayList();

        newList.Add(item1);
        newList.Add(item2);
        newList.Add(item3);
        return newList;
    }

    public override void SetItemsVisable(bool isVisable)
    {
        rewardList.SetVisible(isVisable);
        reward.SetVisible(isVisable);
        money.SetVisible(isVisable);
        food.SetVisible(isVisable);
        wood.SetVisible(isVisable);
        stone.SetVisible(isVisable);
        ore.SetVisible(isVisable);
        moneyTxt.SetVisible(isVisable);
        foodTxt.SetVisible(isVisable);
        woodTxt.SetVisible(isVisable);
        stoneTxt.SetVisible(isVisable);
        oreTxt.SetVisible(isVisable);

    }

    void GetMenuType()
    {
        // Zero or fewer stars counts as lost even when isNewrecord is set; a new record is checked
        // only for wins.
        if (resultData.star <= 0)
            menuType = Menu_Type.MENU_TYPE_LOST;
        else if (resultData.isNewrecord)
            menuType = Menu_Type.MENU_TYPE_NEW_RECORD;
        else
            menuType = Menu_Type.MENU_TYPE_WIN;
    }

    /// <summary>
    /// Enters a step. curMenuState is set first, so OnMenuStateOver, called when the gate fails,
    /// advances from this step. A state missing from the dictionary starts nothing, so the chain
    /// stops there.
    /// </summary>
    public virtual void SetMenuState(MENU_STATE _state)
    {
        curMenuState = _state;
        if (stateDictionary.ContainsKey(curMenuState))
        {
            StateNode node = stateDictionary[curMenuState] as StateNode;
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(node.canDoFuncton,null))
            {
                // Failed gates cascade through nested calls. For example, with 1 star, STAR2
                // fails, which calls STAR3, which also fails, so SCORE_TRANS starts next.
                if (!Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(node.canDoFuncton.Call(new object[0])))
                {
                    OnMenuStateOver();
                    return;
                }
            }
            // The step is started before its over callback is attached to the widget.
            node.initFuncton.Call(new object[0]);
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(node.additionalFuncton,null))
                node.additionalFuncton.Call(new object[0]);
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(node.uiObj,null))
                node.uiObj.OverFuncton = node.overFunction;
        }
    }

    public override void MenuStateBegin()
    {
        SetMenuState(MENU_STATE.FLOWER_BLOW_UP);
    }

    /// <summary>
    /// Moves on from the current step; a nextState of NONE ends the chain, and so does an unknown
    /// current state.
    /// </summary>
    public override void OnMenuStateOver()
    {
        if (stateDictionary.ContainsKey(curMenuState))
        {
            StateNode node = stateDictionary[curMenuState] as StateNode;
            if (node.nextState != MENU_STATE.NONE)
                SetMenuState(node.nextState);
        }
    }
	

	//PVE特效
    private void FlowerRBegin()
    {
        flowerR.Begin();
        SoundMgr.instance().PlayEffect("kbn_pve_rewards", "Audio/Pve/");
    }
    private void TitleBegin()
    {
        headTilte.Begin();
    }

    /// <summary>
    /// Moves to the next step first, then starts the screen shake.
    /// </summary>
    public override void OnPveStarOver()
    {
        OnMenuStateOver();
        shake.Begin();
    }

    /// <summary>
    /// Campaign results need at least one star; alliance boss results need a win.
    /// </summary>
    private bool CanDoFlowerBlowUp()
    {
        return (!isAllianceBoss ? resultData.star > 0 : menuType == PveResultMenu.Menu_Type.MENU_TYPE_WIN);
    }

    /// <summary>
    /// The star gates run star k only when the star count is at least k, so two stars run STAR1 and
    /// STAR2 and skip STAR3.
    /// </summary>
    private bool CanDoStar1()
    {
        return resultData.star > 0;
    }

    private bool CanDoStar2()
    {
        return resultData.star > 1;
    }

    private bool CanDoStar3()
    {
        return resultData.star > 2;
    }

    private bool CanDoScoreTrans()
    {
        return resultData.star > 0;
    }

    /// <summary>
    /// The cup shows only for a win that set a new record.
    /// </summary>
    private bool CanDoCupBlowUp()
    {
        return resultData.star > 0 ? resultData.isNewrecord : false;
    }

    private bool CanDoBtnBlowUp()
    {
        return (!isAllianceBoss ? resultData.star > 0 : menuType == PveResultMenu.Menu_Type.MENU_TYPE_WIN);
    }

    /// <summary>
    /// Lost results never start the chain, so their widgets stay in the state that OnPush set with
    /// DefaultShow.
    /// </summary>
    public override void OnFadeinEnd()
    {
        if (menuType != Menu_Type.MENU_TYPE_LOST) 
            MenuStateBegin();
    }

    private void SetStarsOriginMatrix()
    {
        star1.SetOriginMatrix();
        star2.SetOriginMatrix();
        star3.SetOriginMatrix();
    }

    //跳转星星规则界面
    private void TipsMoreStarOnClick()
    {
        MenuMgr.getInstance().PushMenu("PveRuleSmallMenu", null, "trans_zoomComp");
    }

    //联盟boss领地特效
    private void ClearAllianceBossUI()
    {
        allianceBossTime.SetVisible(false);
        allianceBossFailTips1.SetVisible(false);
        allianceBossFailTips2.SetVisible(false);
        allianceBossWinTips.SetVisible(false);
    }


    [SerializeField]
    private Rect headTilteRect1;
    [SerializeField]
    private Rect headTilteRect2;

    private Rotate m_rotate;

    [SerializeField]
    private Label tipsMoreStar;
    [SerializeField]
    private Button tipsMoreStarIcon;
    [SerializeField]
    private SimpleLabel tipsMoreStarBack;
    [SerializeField]
    private SimpleLabel allianceBossTime;
    [SerializeField]
    private SimpleLabel allianceBossFailTips1;
    [SerializeField]
    private SimpleLabel allianceBossFailTips2;
    [SerializeField]
    private SimpleLabel allianceBossWinTips;
    private bool isAllianceBoss = false;

    /// <summary>
    /// Sets up the screen from AllianceBossController instead of result data. Stars, cup and tip
    /// are hidden, and the short chain is used for both outcomes.
    /// </summary>
    private void AllianceBossResultPush()
    {
        isAllianceBoss = true;
        resultData = null;
        // Passes curDamage as both numeric arguments, where the campaign path passes 0 and the
        // score.
        score.Init(Datas.getArString("Dungeon.Report_SubTitle"), AllianceBossController.instance().curDamage, AllianceBossController.instance().curDamage, "lizisankai_000", 5);
        headTilte.rect = headTilteRect2;
        headTilte.SetFont(FontSize.FONT_44);
        star1.SetVisible(false);
        star2.SetVisible(false);
        star3.SetVisible(false);
        score.DefaultShow();
        score.SetVisible(true);
        cupIcon.SetVisible(false);
        backStar1.SetVisible(false);
        backStar2.SetVisible(false);
        backStar3.SetVisible(false);
        tipsMoreStarIcon.SetVisible(false);
        tipsMoreStarBack.SetVisible(false);
        tipsMoreStar.SetVisible(false);
        if(AllianceBossController.instance().IsFail())
        {
            SetItemsVisable(false);
            score.SetVisible(false);
            reward.SetVisible(false);
            line.SetVisible(false);
            menuType = Menu_Type.MENU_TYPE_LOST;
            headTilte.Init(Datas.getArString("Campaign.Report_Lose"));
            allianceBossWinTips.SetVisible(false);

            allianceBossTime.SetVisible(true);
            allianceBossFailTips1.SetVisible(false);
            allianceBossFailTips2.SetVisible(true);
            // Time left in the event. A positive value shows a countdown; zero or less shows the
            // event-ended text.
            long remainTime = AllianceBossController.instance().eventEndTime - GameMain.unixtime();
            if (remainTime > 0)
                allianceBossTime.txt = string.Format(Datas.getArString("Dungeon.Countdown"), KBN._Global.timeFormatShortStrNotNull(remainTime));
            else
                allianceBossTime.txt = Datas.getArString("Dungeon.Countdown_BossEventEnd");
            allianceBossFailTips1.txt = string.Format(Datas.getArString("Dungeon.Report_SubTitle"), AllianceBossController.instance().curDamage);
            allianceBossFailTips2.txt = Datas.getArString("Dungeon.Report_Fail_Desc");
            noReward.SetVisible(false);
            noReward2.SetVisible(false);
            okBtn.DefaultShow();
        }
        else
        {
            menuType = Menu_Type.MENU_TYPE_WIN;
            headTilte.Init(Datas.getArString("Dungeon.Report_Succeed_Title"));
            SetItemsVisable(true);
            reward.SetVisible(true);
            line.SetVisible(true);

            allianceBossTime.SetVisible(false);
            allianceBossFailTips1.SetVisible(false);
            allianceBossFailTips2.SetVisible(false);
            allianceBossWinTips.SetVisible(true);
            allianceBossWinTips.txt = Datas.getArString("Dungeon.Report_Succeed_Desc");
            Hashtable preInfo = AllianceBossController.instance().GetPreLevelInfo();
            int levelID = KBN._Global.INT32(preInfo["levelID"]);
            // Bonus factor in percent over the base. For example, factor 50 gives (50+100)/100 =
            // 1.5, so base gold 2000 shows 3000.
            float addFactor = (KBN._Global.INT32(preInfo["factor"]) + 100) / 100f; //额外收获系数
            PveLevelInfo pLevel = PveController.instance().GetPveLevelInfo(levelID) as PveLevelInfo;
            moneyTxt.txt = KBN._Global.NumSimlify((long)(pLevel.gold * addFactor)) + string.Empty;
            foodTxt.txt = KBN._Global.NumSimlify((long)(pLevel.food * addFactor)) + string.Empty;
            woodTxt.txt = KBN._Global.NumSimlify((long)(pLevel.wood * addFactor)) + string.Empty;
            stoneTxt.txt = KBN._Global.NumSimlify((long)(pLevel.stone * addFactor)) + string.Empty;
            oreTxt.txt = KBN._Global.NumSimlify((long)(pLevel.ore * addFactor)) + string.Empty;

            // rewardItem maps item ID strings to counts; each entry becomes one list row with the
            // ID converted to int.
            if (AllianceBossController.instance().rewardItem != null)
            {
                System.Collections.Generic.List<System.Collections.Hashtable> newitemList = new System.Collections.Generic.List<System.Collections.Hashtable>();
                foreach (string _itemId in AllianceBossController.instance().rewardItem.Keys)
                {
                    int _itemNum = KBN._Global.INT32(AllianceBossController.instance().rewardItem[_itemId]);
                    Hashtable ht = new Hashtable();
                    ht.Add("type", 1);
                    ht.Add("itemID", KBN._Global.INT32(_itemId));
                    ht.Add("itemNum", _itemNum);
                    newitemList.Add(ht);
                }
                rewardList.Clear();
                rewardList.SetData(newitemList.ToArray());
                rewardList.UpdateData();
                rewardList.ResetPos();
            }
        }
        initHidenBossStateDictionary();
        // Shows the title in its normal state.
        headTilte.NormalShow();
    }
}
