/*
 * Notice pop-up about the PVE campaign. It shows a header, a faint round badge with a check-box
 * tile, a rotating light behind the campaign image, and rows of localized text with fist icons and
 * separator lines. Init loads the textures and strings and starts the rotation. After that, Update
 * feeds rotateSpeed into the effect each frame and advances it, while DrawItem paints the layers
 * back to front. Both the close button and the OK button pop the menu by name, and OnPop then
 * calls PveController.SetPveFteStep(1).
 */
using System;
using KBN;
using UnityEngine;
[Serializable]
public class PveFteMenu : Menu
{
    [UnityEngine.SerializeField]
    private SimpleLabel topLine;
    [UnityEngine.SerializeField]
    private SimpleLabel roundBack;
    [UnityEngine.SerializeField]
    private SimpleLabel roundCheckBox;
    [UnityEngine.SerializeField]
    private Label lightBack;
    [UnityEngine.SerializeField]
    private SimpleLabel pveImage;
    [UnityEngine.SerializeField]
    private SimpleLabel middleDesc;
    [UnityEngine.SerializeField]
    private SimpleLabel darkBack;
    [UnityEngine.SerializeField]
    private SimpleLabel desc1;
    [UnityEngine.SerializeField]
    private SimpleLabel desc2;
    [UnityEngine.SerializeField]
    private SimpleLabel desc3;
    [UnityEngine.SerializeField]
    private SimpleLabel desc4;
    [UnityEngine.SerializeField]
    private SimpleLabel desc5;
    [UnityEngine.SerializeField]
    private SimpleLabel leftImage1;
    [UnityEngine.SerializeField]
    private SimpleLabel leftImage2;
    [UnityEngine.SerializeField]
    private SimpleLabel leftImage3;
    [UnityEngine.SerializeField]
    private SimpleLabel leftImage4;
    [UnityEngine.SerializeField]
    private SimpleLabel leftImage5;
    [UnityEngine.SerializeField]
    private SimpleLabel line1;
    [UnityEngine.SerializeField]
    private SimpleLabel line2;
    [UnityEngine.SerializeField]
    private SimpleLabel line3;
    [UnityEngine.SerializeField]
    private SimpleLabel line4;
    [UnityEngine.SerializeField]
    private Button goCampaignBtn;
    [UnityEngine.SerializeField]
    private float rotateSpeed;
    private Rotate m_rotate;
    [UnityEngine.SerializeField]
    private Rect backRect;
    [UnityEngine.SerializeField]
    private SimpleLabel frameSimpleLabel;
    [UnityEngine.SerializeField]
    private SimpleLabel backGround;
    [NonSerialized]
    private static float UI_BG_WOOD_WEN_HEIGHT = 20f;
    public PveFteMenu()
    {
    }
    public override void Init()
    {
        base.Init();
        // The icon sprite sheet is fetched once and reused for the frame tile at the end of Init.
        TextureMgr textureMgr = TextureMgr.instance();
        TileSprite tileSprite = textureMgr.IconSpt();
        // The background is only filled when the style has none, which keeps a texture assigned in
        // the inspector.
        if (this.backGround.mystyle.normal.background == null)
        {
            this.backGround.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        }
        this.title.txt = KBN.Datas.getArString("Campaign.Notice_Title");
        // Close and OK are wired to the same handler, so both of them just pop this menu.
        btnClose.OnClick = new Action(this.handleClick);
        topLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);
        roundBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("report-cup-bg", TextureType.DECORATION);
        this.roundCheckBox.tile = TextureMgr.instance().GetGearIcon("Round_CheckBox");
        this.roundCheckBox.useTile = true;
        pveImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_icon_campaign", TextureType.BUTTON);
        this.lightBack.setBackground("payment_light", TextureType.DECORATION);
        // The rotation effect drives lightBack and is created and started here, so Update and
        // DrawItem rely on Init having run first.
        this.m_rotate = new Rotate();
        this.m_rotate.init(this.lightBack, EffectConstant.RotateType.REPEAT, Rotate.RotateDirection.TO_RIGHT, 0f, 0f);
        this.m_rotate.playEffect();
        this.middleDesc.txt = KBN.Datas.getArString("Campaign.Notice_Desc");
        this.darkBack.mystyle.normal.background = textureMgr.LoadTexture("square_black2", TextureType.DECORATION);
        this.desc1.txt = KBN.Datas.getArString("Campaign.Notice_Text1");
        this.desc2.txt = KBN.Datas.getArString("Campaign.Notice_Text2");
        this.desc3.txt = KBN.Datas.getArString("Campaign.Notice_Text3");
        this.desc4.txt = KBN.Datas.getArString("Campaign.Notice_Text4");
        this.desc5.txt = KBN.Datas.getArString("Campaign.Notice_Desc");
        this.leftImage1.mystyle.normal.background = textureMgr.LoadTexture("icon_alliance_Fist", TextureType.ICON);
        this.leftImage2.mystyle.normal.background = textureMgr.LoadTexture("icon_alliance_Fist", TextureType.ICON);
        this.leftImage3.mystyle.normal.background = textureMgr.LoadTexture("icon_alliance_Fist", TextureType.ICON);
        this.leftImage4.mystyle.normal.background = textureMgr.LoadTexture("icon_alliance_Fist", TextureType.ICON);
        this.leftImage5.mystyle.normal.background = textureMgr.LoadTexture("icon_alliance_Fist", TextureType.ICON);
        this.line1.mystyle.normal.background = textureMgr.LoadTexture("between line_list_small", TextureType.DECORATION);
        this.line2.mystyle.normal.background = textureMgr.LoadTexture("between line_list_small", TextureType.DECORATION);
        this.line3.mystyle.normal.background = textureMgr.LoadTexture("between line_list_small", TextureType.DECORATION);
        this.line4.mystyle.normal.background = textureMgr.LoadTexture("between line_list_small", TextureType.DECORATION);
        this.goCampaignBtn.OnClick = new Action(this.handleClick);
        this.goCampaignBtn.txt = KBN.Datas.getArString("Common.OK_Button");
        this.frameSimpleLabel.useTile = true;
        this.frameSimpleLabel.tile = tileSprite.GetTile("popup1_transparent");
    }

    public override void DrawItem()
    {
        this.backGround.Draw();
        GUI.BeginGroup(this.backRect);
        GUI.EndGroup();
        this.title.Draw();
        this.topLine.Draw();
        // GUI.color is global state that applies to every later draw call. The old alpha is saved
        // so that only the two round layers draw at 20% opacity. Color is a struct, so it is
        // copied, changed and assigned back.
        float oldAlpha = GUI.color.a;
        Color color = GUI.color;
        color.a = 0.2f;
        GUI.color = color;
        this.roundBack.Draw();
        this.roundCheckBox.Draw();
        // Restoring the saved alpha keeps the light, the image and the texts at their previous
        // opacity; without this they would all draw at 0.2.
        color = GUI.color;
        color.a = oldAlpha;
        GUI.color = color;
        // The rotating light is drawn through the effect before pveImage, so the image sits on top
        // of it.
        this.m_rotate.drawItems();
        this.pveImage.Draw();
        this.middleDesc.Draw();
        this.darkBack.Draw();
        this.desc1.Draw();
        this.desc2.Draw();
        this.desc3.Draw();
        this.desc4.Draw();
        this.leftImage1.Draw();
        this.leftImage2.Draw();
        this.leftImage3.Draw();
        this.leftImage4.Draw();
        this.line1.Draw();
        this.line2.Draw();
        this.line3.Draw();
        this.goCampaignBtn.Draw();
        this.frameSimpleLabel.Draw();
        btnClose.Draw();
    }

    public override void Update()
    {
        // rotateSpeed is cast to int every frame, so 2.9 becomes a multiplier of 2 and any value
        // from 0 up to just under 1 gives 0.
        this.m_rotate.rotateMultiple = (int)this.rotateSpeed;
        this.m_rotate.updateEffect();
    }

    public override void OnPush(object param)
    {
    }

    public override void OnPop()
    {
        base.OnPop();
        // Runs after base.OnPop, so the step is set whenever this menu is popped, no matter which
        // button closed it.
        PveController.instance().SetPveFteStep(1);
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
    }

    private void handleClick()
    {
        MenuMgr.getInstance().PopMenu("PveFteMenu");
    }

    /// <summary>
    /// The override has an empty body, so this hook draws no frame line for this menu.
    /// </summary>
    protected override void prot_drawFrameLine()
    {
    }
}
