/*
 * Runs a nine-cell prize popup. OnPush copies the GambleParam into fields, builds the box, gift
 * and name arrays, stacks every box and gift hidden at boxesCenter, and styles them by gameType.
 * For type 1, Update waits 0.3 s and then slides picNineBoxes from the start rect to gambleCenter,
 * keeping backlight1 framed around it. setBoxDisable runs after 0.8 s for type 1, or at once for
 * type 2. It hides that picture and starts UpdateCoroutine, which deals each box and gift to its
 * grid cell. Every line animation ends in OnPlayFinish, which shows the OK button once the last
 * deal has set isFinished.
 */
using UnityEngine;
using System.Collections;
using KBN;
using UnityScript.Lang;
[System.Serializable]

public class GambleChestPopMenu : ComposedMenu
{
    [System.NonSerializedAttribute]
    static int[] POSITION_X = new int[3] { 50, 225, 400 };
    [System.NonSerializedAttribute]
    static int[] POSITION_Y = new int[3] { 50, 210, 370 };
    [System.NonSerializedAttribute]
    static int[] POSITION_GIFT_X = new int[3] { 70, 245, 420 };
    [System.NonSerializedAttribute]
    static int[] POSITION_GIFT_Y = new int[3] { 100, 260, 420 };
    [System.NonSerializedAttribute]
    static int DURATION = 10;
    [System.NonSerializedAttribute]
    static int PAUSE = 10;
    [System.NonSerializedAttribute]
    public static bool NinePlayAgain = false;
    /// <summary>
    /// Target points for the chosen box and gift; calculateSpeed divides the distance to them into
    /// DURATION equal steps.
    /// </summary>
    Vector2 movePosBox = new Vector2(230, 500);
    Vector2 movePosGift = new Vector2(285, 580);
    // 进入抽取九宫格是否结束过渡状态
    bool isTransition = false;

    // 关闭按钮
    public Button btnQuit;
    public Label back;
    public Label backFrame;
    public FlashLabel picBox1;
    public FlashLabel picBox2;
    public FlashLabel picBox3;
    public FlashLabel picBox4;
    public FlashLabel picBox5;
    public FlashLabel picBox6;
    public FlashLabel picBox7;
    public FlashLabel picBox8;
    public FlashLabel picBox9;
    public ItemPic giftPic1;
    public ItemPic giftPic2;
    public ItemPic giftPic3;
    public ItemPic giftPic4;
    public ItemPic giftPic5;
    public ItemPic giftPic6;
    public ItemPic giftPic7;
    public ItemPic giftPic8;
    public ItemPic giftPic9;
    public Label giftName1;
    public Label giftName2;
    public Label giftName3;
    public Label giftName4;
    public Label giftName5;
    public Label giftName6;
    public Label giftName7;
    public Label giftName8;
    public Label giftName9;

    public Label picNineBoxes;
    public FlashLabel backlight1;
    /// <summary>
    /// State for one chosen box and gift, filled by setBoxAndGiftByID and calculateSpeed.
    /// </summary>
    bool g_hasCalculateSpeed = false;
    FlashLabel rewardBoxes;
    ItemPic rewardGifts;
    ItemPic[] rewardsArr;
    Vector2 g_speedBox;
    Vector2 g_speedGift;

    Texture2D picOpen;
    Texture2D picUnopen;

    FlashLabel[] btnBoxes;
    ItemPic[] giftPics;
    Label[] giftNames;
    FlashLabel[] backLights;

    int boxOldPosX;
    int boxOldPosY;
    int giftOldPosX;
    int giftOldPosY;

    int[] prizes;

    public ComposedUIObj giftComposeObj;
    public ComposedUIObj boxComposeObj;

    Array posArr = new Array();
    Array posGift = new Array();

    Rect to1;
    Rect to2;
    Rect to3;
    Rect to4;
    Rect to5;
    Rect to6;
    Rect to7;
    Rect to8;
    Rect to9;
    Rect toGift1;
    Rect toGift2;
    Rect toGift3;
    Rect toGift4;
    Rect toGift5;
    Rect toGift6;
    Rect toGift7;
    Rect toGift8;
    Rect toGift9;
    Rect gambleCenter;
    Rect boxesCenter;

    /// <summary>
    /// Seconds added up in Update since Init reset it. It gates the first slide at 0.3 s.
    /// </summary>
    double timer;
    int g_tokenCount;
    bool isFinished;
    System.Action callBack;

    [System.SerializableAttribute]
    public class GambleParam
    {
        public Rect from;
        public Array ids;
        public int standard;
        public System.Action callBack;
        public int gameType;
        public Tile tile;
    }
    public override void Init()
    {
        base.Init();

        // Init only loads these two textures; changeBoxPic later swaps them onto every box.
        picOpen = TextureMgr.instance().LoadTexture("gamble_box_open", TextureType.BUTTON);
        picUnopen = TextureMgr.instance().LoadTexture("gamble_box", TextureType.BUTTON);
        picNineBoxes.mystyle.normal.background = TextureMgr.instance().LoadTexture("gamble_box1", TextureType.BUTTON);
        // 设置图片GiftPic Init
        giftPic1.Init();
        giftPic2.Init();
        giftPic3.Init();
        giftPic4.Init();
        giftPic5.Init();
        giftPic6.Init();
        giftPic7.Init();
        giftPic8.Init();
        giftPic9.Init();
        giftName1.Init();
        giftName2.Init();
        giftName3.Init();
        giftName4.Init();
        giftName5.Init();
        giftName6.Init();
        giftName7.Init();
        giftName8.Init();
        giftName9.Init();
        picNineBoxes.Init();
        isTransition = true;
        // Grid target cells, three by three, 200 px apart on both axes from (45,40). Each gift
        // cell sits 25 px right and 30 px down inside its 150x165 box cell.
        to1 = new Rect(45, 40, 150, 165);
        to2 = new Rect(245, 40, 150, 165);
        to3 = new Rect(445, 40, 150, 165);
        to4 = new Rect(45, 240, 150, 165);
        to5 = new Rect(245, 240, 150, 165);
        to6 = new Rect(445, 240, 150, 165);
        to7 = new Rect(45, 440, 150, 165);
        to8 = new Rect(245, 440, 150, 165);
        to9 = new Rect(445, 440, 150, 165);
        toGift1 = new Rect(70, 70, 100, 100);
        toGift2 = new Rect(270, 70, 100, 100);
        toGift3 = new Rect(470, 70, 100, 100);
        toGift4 = new Rect(70, 270, 100, 100);
        toGift5 = new Rect(270, 270, 100, 100);
        toGift6 = new Rect(470, 270, 100, 100);
        toGift7 = new Rect(70, 470, 100, 100);
        toGift8 = new Rect(270, 470, 100, 100);
        toGift9 = new Rect(470, 470, 100, 100);
        // gambleCenter is where the big picture lands, and also its start rect for type 2.
        // boxesCenter is the common point every box and gift is dealt from.
        gambleCenter = new Rect(225, 550, 200, 200);
        boxesCenter = new Rect(270, 600, 100, 100);
        btnQuit.Init();
        btnQuit.OnClick = new System.Action(OnQuitClick);
        btnQuit.txt = Datas.getArString("Common.OK_Button");
        btnQuit.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
        btnQuit.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
        back.Init();
        backFrame.Init();
        back.mystyle.normal.background = TextureMgr.instance().LoadTexture("black_Translucent", TextureType.DECORATION);
        // The dim layer reaches 20 px past the menu rect at the top and the bottom.
        back.rect = new Rect(0, -20, rect.width, rect.height + 40);
        isFirst = true;
        timer = 0;
        backlight1.Init();
        backlight1.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        // Flashes once from 0.4 to 1. Update keeps it sized to the big picture, and OnPlayFinish
        // hides it.
        backlight1.From = 0.4f;
        backlight1.To = 1f;
        backlight1.Times = 1;
        backlight1.Begin();
    }

    /// <summary>
    /// Id is 1-based, so Id 1 picks index 0. Any Id outside 1..9 throws IndexOutOfRangeException.
    /// The method also records the picked items' current x and y.
    /// </summary>
    void setBoxAndGiftByID(int Id)
    {
        rewardBoxes = btnBoxes[Id - 1];
        rewardGifts = giftPics[Id - 1];
        boxOldPosX = (int)rewardBoxes.rect.x;
        boxOldPosY = (int)rewardBoxes.rect.y;
        giftOldPosX = (int)rewardGifts.rect.x;
        giftOldPosY = (int)rewardGifts.rect.y;
    }

    /// <summary>
    /// Rebuilds both compose objects so that each holds all nine items in grid order. btnBoxes and
    /// giftPics must already be built by OnPush.
    /// </summary>
    void addAllBoxAndGift()
    {
        boxComposeObj.clearUIObject();
        giftComposeObj.clearUIObject();
        FlashLabel box = null;
        ItemPic gift = null;
        for (int i = 0; i < btnBoxes.Length; i++)
        {
            box = btnBoxes[i];
            gift = giftPics[i];
            boxComposeObj.addUIObject(box);
            giftComposeObj.addUIObject(gift);
        }
    }

    /// <summary>
    /// Same as addAllBoxAndGift, but leaves out the 1-based Id; for example, Id 5 skips index 4.
    /// </summary>
    void addBoxesAndGiftsExceptID(int Id)
    {
        boxComposeObj.clearUIObject();
        giftComposeObj.clearUIObject();
        FlashLabel box = null;
        ItemPic gift = null;
        for (int i = 0; i < btnBoxes.Length; i++)
        {
            if (Id != i + 1)
            {
                box = btnBoxes[i];
                gift = giftPics[i];
                boxComposeObj.addUIObject(box);
                giftComposeObj.addUIObject(gift);
            }
        }
    }

    /// <summary>
    /// For example, a box at x 30 moves (230 - 30) / 10 = 20 px per step.
    /// </summary>
    void calculateSpeed()
    {
        float x = 0;
        float y = 0;
        x = (movePosBox.x - rewardBoxes.rect.x) / DURATION;
        y = (movePosBox.y - rewardBoxes.rect.y) / DURATION;
        g_speedBox = new Vector2(x, y);
        x = (movePosGift.x - rewardGifts.rect.x) / DURATION;
        y = (movePosGift.y - rewardGifts.rect.y) / DURATION;
        g_speedGift = new Vector2(x, y);
    }

    /// <summary>
    /// Every box gets the open texture when isOpen is true and the closed texture otherwise.
    /// </summary>
    void changeBoxPic(bool isOpen)
    {
        FlashLabel btn = null;
        for (int i = 0; i < btnBoxes.Length; i++)
        {
            btn = btnBoxes[i];
            if (isOpen == true)
            {
                btn.mystyle.normal.background = picOpen;
            }
            else
            {
                btn.mystyle.normal.background = picUnopen;
            }
        }
    }

    /// <summary>
    /// Every line animation in this menu calls this method, so it refreshes the item 599 count and
    /// clears isTransition each time. The OK button appears only on a call made after
    /// UpdateCoroutine has set isFinished. Resetting isFinished makes that happen once.
    /// </summary>
    void OnPlayFinish()
    {
        bool b = true;
        g_tokenCount = (int)MyItems.instance().countForItem(599);
        isTransition = false;
        if (isFinished == b)
        {
            backlight1.SetVisible(false);
            btnQuit.SetVisible(true);
            isFinished = false;
        }
    }

    public override void DrawBackground()
    {
    }

    /// <summary>
    /// The menu is popped before the callback runs, so the callback sees this menu already removed.
    /// </summary>
    void OnQuitClick() 
    {
        MenuMgr.getInstance().PopMenu(string.Empty);
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// Later draws paint on top. Gifts cover their boxes, the backlight and big picture cover the
    /// grid, and the OK button is drawn last.
    /// </summary>
    public override void DrawItem()
    {
        back.Draw();
        backFrame.Draw();
        picBox1.Draw();
        picBox2.Draw();
        picBox3.Draw();
        picBox4.Draw();
        picBox5.Draw();
        picBox6.Draw();
        picBox7.Draw();
        picBox8.Draw();
        picBox9.Draw();
        giftName1.Draw();
        giftName2.Draw();
        giftName3.Draw();
        giftName4.Draw();
        giftName5.Draw();
        giftName6.Draw();
        giftName7.Draw();
        giftName8.Draw();
        giftName9.Draw();
        giftPic1.Draw();
        giftPic2.Draw();
        giftPic3.Draw();
        giftPic4.Draw();
        giftPic5.Draw();
        giftPic6.Draw();
        giftPic7.Draw();
        giftPic8.Draw();
        giftPic9.Draw();
        backlight1.Draw();
        picNineBoxes.Draw();
        btnQuit.Draw();

    }

    /// <summary>
    /// Passes the flag unchanged to each box's SetDisabled.
    /// </summary>
    void setBoxesDisabled(bool _enable)
    {
        FlashLabel btn = null;
        for (int i = 0; i < btnBoxes.Length; i++)
        {
            btn = btnBoxes[i];
            btn.SetDisabled(_enable);
        }
    }

    /// <summary>
    /// Restarts the flash that just ended, so each box keeps pulsing. OnPush hooks this to every
    /// box.
    /// </summary>
    void OnFlashFinish(IScreenplay screenplay)
    {
        FlashLabel o = screenplay.myObject as FlashLabel;
        o.Begin();
    }

    Rect from;
    Array idsArr = new Array();
    int standardNum;
    /// <summary>
    /// Any param that is not a GambleParam leaves the menu unchanged.
    /// </summary>
    public override void OnPush(object param)
    {
        GambleChestPopMenu self = this;
        GambleParam tparam = param as GambleParam;
        if (tparam == null)
            return;
        callBack = null;
        callBack = tparam.callBack;
        from = tparam.from;
        idsArr = tparam.ids;
        standardNum = tparam.standard;
        // These arrays are built here rather than in Init, so any helper that walks btnBoxes needs
        // OnPush to run first.
        btnBoxes = new FlashLabel[9] { picBox1, picBox2, picBox3, picBox4, picBox5, picBox6, picBox7, picBox8, picBox9 };
        int i = 0;
        for (i = 0; i < btnBoxes.Length; i++)
        {
            btnBoxes[i].Init();
            btnBoxes[i].Screenplay.OnPlayFinish = OnFlashFinish;
            btnBoxes[i].To = 1;
            btnBoxes[i].Times = 1;
            // Type 1 shows open chests at full strength with no scaling. Type 2 shows a pulsing
            // light scaled 1.3 and moves the start rect to gambleCenter. Any other gameType keeps
            // the boxes' existing style.
            if(tparam.gameType == 1)
            {
                btnBoxes[i].mystyle.normal.background = TextureMgr.instance().LoadTexture("gamble_box_open", TextureType.BUTTON);
                btnBoxes[i].From = 1;
                btnBoxes[i].scaleY = 1f;
                btnBoxes[i].scaleX = 1f;
            }
            else if(tparam.gameType == 2)
            {
                btnBoxes[i].mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
                btnBoxes[i].From = 0.4f;
                btnBoxes[i].scaleY = 1.3f;
                btnBoxes[i].scaleX = 1.3f;
                from = gambleCenter;
            }
            btnBoxes[i].Begin();
        }
        giftPics = new ItemPic[9] { giftPic1, giftPic2, giftPic3, giftPic4, giftPic5, giftPic6, giftPic7, giftPic8, giftPic9 };
        giftNames = new Label[9]{ giftName1, giftName2, giftName3, giftName4, giftName5, giftName6,
            giftName7, giftName8, giftName9};
        posArr = new Array(){to1, to2, to3, to4, to5, to6, to7, to8, to9};
        posGift = new Array(){toGift1, toGift2, toGift3, toGift4, toGift5, toGift6, toGift7, toGift8, toGift9 };

        // The name key is "itemName.i" plus the id, so id 3 looks up "itemName.i3". idsArr must
        // have no more than nine entries here. The gift loop below reads nine entries, so exactly
        // nine are needed.
        for (i = 0; i < idsArr.length; i++)
        {
            int temp = _Global.INT32(idsArr[i]);
            giftNames[i].txt = Datas.getArString("itemName.i" + temp);
            giftNames[i].SetVisible(false);
        }
        self.setBoxesDisabled(false);
        picNineBoxes.rect = from;
        picNineBoxes.SetVisible(false);
        // Puts the OK button below the grid, where it stays hidden until OnPlayFinish shows it.
        btnQuit.rect.y = 750;

        // Every box and gift starts hidden at boxesCenter, so the deal seems to spread out from
        // one point.
        for (i = 0; i < btnBoxes.Length; i++)
        {
            btnBoxes[i].rect = boxesCenter;
            giftPics[i].rect = boxesCenter;
            giftPics[i].SetVisible(false);
            btnBoxes[i].SetVisible(false);
        }

        ItemPic gift = null;
        for (i = 0; i < giftPics.Length; i++)
        {
            gift = giftPics[i];
            // This direct (int) cast needs each entry to be a boxed int, unlike the _Global.INT32
            // conversion used for the names.
            gift.SetId((int)idsArr[i]);
            giftPics[i].SetVisible(false);
        }

        btnQuit.SetVisible(false);

        // Type 1 waits 0.8 s before dealing, leaving time for Update's slide, which starts at 0.3
        // s. Type 2 deals at once, and clearing isFirst stops Update from sliding the picture.
        if (tparam.gameType == 1)
        {
            self.changeBoxPic(true);
            picNineBoxes.mystyle.normal.background = TextureMgr.instance().LoadTexture("gamble_box1", TextureType.BUTTON);
            picNineBoxes.useTile = false;
            Invoke("setBoxDisable", 0.8f);
        }
        else if (tparam.gameType == 2)
        {
            picNineBoxes.mystyle.normal.background = null;
            picNineBoxes.useTile = true;
            picNineBoxes.tile = tparam.tile;
            picNineBoxes.SetVisible(true);
            self.setBoxDisable();
            isFirst = false;
        }
    }

    /// <summary>
    /// Runs on GameMain rather than on this menu. Each pass shows box i and gift i and animates
    /// both from boxesCenter to cell i. The name appears 0.2 s later, so all nine deal in about 1.8
    /// s.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        GambleChestPopMenu self = this;
        int i;
        i = 0;
        while (i < self.btnBoxes.Length)
        {
            self.btnBoxes[i].SetVisible(true);
            self.giftPics[i].SetVisible(true);
            self.LineAnimate(self.boxesCenter, (Rect)self.posArr[i], self.btnBoxes[i],
                0f, 3, 5);
            self.LineAnimate(self.boxesCenter, (Rect)self.posGift[i], self.giftPics[i],
                0f, 3, 5);
            // Set before the last wait, so the next animation that ends after this point shows the
            // OK button.
            if (i == self.btnBoxes.Length - 1)
                self.isFinished = true;
            yield return new WaitForSeconds(0.2f);
            self.giftNames[i].SetVisible(true);
            i++;
        }
    }

    bool isFirst = true;
    /// <summary>
    /// Box flashes advance only through these per-frame Update calls; gifts and names are not
    /// updated here.
    /// </summary>
    public override void Update()
    {
        base.Update();
        timer += Time.deltaTime;
        if (isFirst)
        {
            if (timer >= 0.3f)
            {
                isFirst = false;
                picNineBoxes.SetVisible(true);
                backlight1.SetVisible(true);
                LineAnimate(from, gambleCenter, picNineBoxes, 0f, 2, 5);
            }
        }

        // The light frame is 50 px larger on each side. A picture at (225,550,200,200) gives a
        // light at (175,500,300,300).
        backlight1.rect.x = picNineBoxes.rect.x - 50;
        backlight1.rect.y = picNineBoxes.rect.y - 50;
        backlight1.rect.width = picNineBoxes.rect.width + 100;
        backlight1.rect.height = picNineBoxes.rect.height + 100;
        backlight1.Update();

        for (int i = 0; i < btnBoxes.Length; i++)
            btnBoxes[i].Update();
        
    }

    /// <summary>
    /// Invoked by name from OnPush for type 1, or called directly for type 2.
    /// </summary>
    void setBoxDisable()
    {
        GambleChestPopMenu self = this;
        picNineBoxes.SetVisible(false);
        backlight1.SetVisible(false);
        GameMain.instance().StartCoroutine(self.UpdateCoroutine());
    }

    void showGiftPic(HashObject _result, int isAdvanced)
    {
        Array prize = (object[])_Global.GetObjectValues(_result["prize"]);
        Array boxArr = (object[])_Global.GetObjectValues(_result["boxes"]);
        Array boxArr1 = new Array();
        int i;

        i = 0;
        for (; i < boxArr.length; i++)
        {
            if (!object.Equals(prize, (boxArr[i] as HashObject).Value))
                boxArr1.push(boxArr[i]);
        }

        TileSprite spt = TextureMgr.instance().ItemSpt();
    }

    /// <summary>
    /// Sends every animation's finish to OnPlayFinish. s, v and a go to Start as floats.
    /// </summary>
    protected override void LineAnimate(Rect from, Rect to, UIObject uiobject,
        double s, double v, double a)
    {
        LineGUIAnimation line = null;
        line = GUIAnimationManager.Instance().CreateLineAnimation(OnPlayFinish,
            from, to, uiobject);
        line.SetDefault(true);
        line.From = from;
        line.To = to;
        line.TheObject = uiobject;
        GUIAnimationManager.Instance().Start(line, (float)s, (float)v, (float)a);
    }
    /// <summary>
    /// The system quit or back action acts like the OK button and returns true.
    /// </summary>
    public override bool OnQuitButton()
    {
        GambleChestPopMenu self = this;
        self.OnQuitClick();
        return true;
    }
}
