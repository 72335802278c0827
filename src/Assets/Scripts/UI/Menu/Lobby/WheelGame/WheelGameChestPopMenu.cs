/*
 * Shows one won item in a popup. OnPush resizes the caller's rect to the chest size around its
 * centre and uses it as the start. It also sets a target centred at x 320 and midway between the
 * two descriptions, fills the texts by rewardType, and hides OK. Update waits 0.3 s and then
 * slides the chest to the target, keeping a looping backlight framed around it. When the slide
 * ends, OnPlayFinish shows OK. OK or back runs the callback first and then pops the menu.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class WheelGameChestPopMenu : PopMenu
{
    [System.SerializableAttribute]
    public class WheelGameParam
    {
        public Rect from;
        public int id;
        public System.Action callBack;
        public Tile tile;
        public int rewardType;//0表示为key 1表示为普通道具但不属于key 2表示为其他
        public WheelGameParam()
        {
        }
    }
    bool isTransition = false;
    public Label description1;
    public Label description2;
    public Label chestName;
    public ItemPic chest;
    public Button confirm;
    public Label back;
    Rect to;

    public FlashLabel backlight;

    bool isFirst;
    Rect from;
    System.Action callBack;
    int id;
    Rect chestPosition;
    /// <summary>
    /// Seconds since Init; the chest slide starts once this reaches 0.3.
    /// </summary>
    double timer;

    public WheelGameChestPopMenu()
    {
        isFirst = true;
    }

    public override void Init()
    {
        base.Init();
        LockRadio = false;
        timer = 0;
        isTransition = true;
        // Only a starting size; OnPush replaces every part of this rect.
        to = new Rect(290, 300, 100, 100);
        description1.Init();
        description2.Init();
        chestName.Init();
        chest.Init();
        confirm.Init();
        confirm.OnClick = new System.Action(OnOKClick);
        confirm.txt = Datas.getArString("Common.OK_Button");
        frameSimpleLabel.mystyle.normal.background = null;
        back.mystyle.normal.background = TextureMgr.instance().LoadTexture("black_Translucent", TextureType.DECORATION);
        back.rect = new Rect(0, -20, rect.width, rect.height + 40);
        backlight.Init();
        backlight.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        // OnFlashFinish restarts the flash each time it ends, so the light keeps pulsing.
        backlight.Screenplay.OnPlayFinish = OnFlashFinish;
        backlight.From = 0.4f;
        backlight.To = 1f;
        backlight.Times = 1;
        isFirst = true;
    }

    void OnFlashFinish(IScreenplay screenplay)
    {
        backlight.Begin();
    }

    public override void Update()
    {
        WheelGameChestPopMenu self = this;
        base.Update();
        timer += Time.deltaTime;
        description1.Update();
        description2.Update();
        chestName.Update();
        if (isFirst)
        {
            if (timer >= 0.3f)
            {
                isFirst = false;
                LineAnimate(from, to, chest, 0f, 1, 5);
            }
        }
        self.UpdateLight();

        backlight.Update();
    }

    /// <summary>
    /// The light is 50 px larger than the chest on each side, so a 100x100 chest gets a 200x200
    /// light.
    /// </summary>
    void UpdateLight()
    {
        backlight.rect.x = chest.rect.x - 50;
        backlight.rect.y = chest.rect.y - 50;
        backlight.rect.width = chest.rect.width + 100;
        backlight.rect.height = chest.rect.height + 100;
    }

    public override void DrawBackground()
    {
    }

    /// <summary>
    /// Unlike the gamble popup, the callback runs before the menu is popped.
    /// </summary>
    void OnOKClick() 
    {
        if (callBack != null)
            callBack();
        MenuMgr.getInstance().PopMenu("");
    }

    public override void DrawItem()
    {
        back.Draw();
        description1.Draw();
        description2.Draw();
        chestName.Draw();
        confirm.Draw();
        backlight.Draw();
        chest.Draw();

    }

    /// <summary>
    /// Called when the chest slide ends; this is the only place OK becomes visible.
    /// </summary>
    void OnPlayFinish()
    {
        isTransition = false;
        confirm.SetVisible(true);
    }

    public override void OnPush(object param)
    {
        WheelGameChestPopMenu self = this;
        this.checkIphoneXAdapter();
        offsetY = 49;
        WheelGameParam tparam = param as WheelGameParam;
        // Any param that is not a WheelGameParam leaves the menu unchanged.
        if (tparam == null)
            return;
        callBack = null;
        from = tparam.from;
        id = tparam.id;
        callBack = tparam.callBack;
        chest.SetId(id);
        Rect tempTo = chest.rect;
        to.width = tempTo.width;
        to.height = tempTo.height;
        // The start rect keeps the caller's centre but takes the chest's size. A caller rect
        // (100,200,50,50) with a 100x100 chest gives (75,175,100,100).
        Vector2 tempVec2 = from.center;
        from.width = to.width;
        from.height = to.height;
        from.x = tempVec2.x - 0.5f * from.width;
        from.y = tempVec2.y - 0.5f * from.height;


        // Centres the chest at x 320. For example, a width of 100 gives x 270.
        to.x = 320 - to.width / 2;
        // The target centres the chest in the gap from description2's text bottom to
        // description1's top. For example, description2 at y 100 with text height 40 and
        // description1 at y 300 give 140 + 80 - 50 = 170.
        float tempHeight = description2.rect.y + description2.GetTxtHeight();
        float tempHeight1 = description1.rect.y - tempHeight;
        to.y = tempHeight + tempHeight1 / 2 - to.height / 2;
        chest.rect = from;
        chestName.txt = Datas.getArString("itemName.i" + id);
        description1.txt = Datas.getArString("itemDesc.i" + id);
        // Types 1 and 2 use the same text. Any other value leaves description2's text unchanged.
        if (tparam.rewardType == 0)
            description2.txt = string.Format(Datas.getArString("WheelGame.TextWonKey"), Datas.getArString("WheelGame.Key"));
        else if (tparam.rewardType == 1)
            description2.txt = string.Format(Datas.getArString("WheelGame.TextWonCommonPrize"), Datas.getArString("itemName.i" + id));
        else if (tparam.rewardType == 2)
            description2.txt = string.Format(Datas.getArString("WheelGame.TextWonCommonPrize"), Datas.getArString("itemName.i" + id));
        // Places OK 105 px below where description1's text starts.
        confirm.rect.y = description1.GetTxtHeight() + description1.rect.y + 105;
        self.UpdateLight();
        backlight.SetVisible(true);
        backlight.Begin();

        confirm.SetVisible(false);
    }

    protected override void LineAnimate(Rect from, Rect to, UIObject uiobject,
        double s, double v, double a)
    {
        LineGUIAnimation line = null; ;
        line = GUIAnimationManager.Instance().CreateLineAnimation(OnPlayFinish,
            from, to, uiobject);
        line.SetDefault(true);
        line.From = from;
        line.To = to;
        line.TheObject = uiobject;
        GUIAnimationManager.Instance().Start(line, (float)s, (float)v, (float)a);
    }

    /// <summary>
    /// Exposes the computed target rect of the chest slide.
    /// </summary>
    public override Rect TargetRect { get { return to; } }

    // 返回值为是否从popMenuStack删除此项
    public override bool OnBackButton()
    {
        WheelGameChestPopMenu self = this;
        self.OnOKClick();
        return true;
    }
}
