/*
 * Shows a confirmation popup for sharing the gear screenshot to Facebook. Init wires close and
 * cancel to pop the popup. OK pops it, sends ShowGearLoading so GearMenu shows its loading label,
 * and starts the share through GameMain. OnPush loads the background and shows the texture from
 * GameMain in sharePhoto.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class GearShareMenu : ComposedMenu, IEventHandler
{
    public Label bgFrame;
    public Button closeBtn;
    public Label messageLabel;
    public Label sharePhoto;
    public Label logoPhoto;
    public Button okBtn;
    public Button cancelBtn;

    private Rect backRect;

    public override void Init()
    {
        base.Init();

        TextureMgr texMgr = TextureMgr.instance();

        bgFrame.useTile = true;
        bgFrame.tile = texMgr.IconSpt().GetTile("popup1_transparent");

        closeBtn.OnClick = new Action<object>(CloseMenu);
        okBtn.OnClick = new Action<object>(OnOk);
        cancelBtn.OnClick = new Action<object>(CloseMenu);

        okBtn.txt = Datas.getArString("Common.OK_Button");
        cancelBtn.txt = Datas.getArString("Common.Cancel_Button");

        messageLabel.txt = Datas.getArString("Gear.ShareFaceText");
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        showIphoneXFrame = false;
        TextureMgr texMgr = TextureMgr.instance();
        Texture2D bgbg = texMgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(bgbg, "ui_paper_bottomSystem");

        // Insets the background 5 px from the left and top and trims 10 px of height;
        // DrawBackground clips to this rect.
        backRect = new Rect(5, 5, rect.width, rect.height - 10);

        Texture photo = GameMain.instance().GetGearShareTexture();
        // With no texture, sharePhoto keeps whatever background its style already had.
        if (photo != null)
        {
            sharePhoto.mystyle.normal.background = (Texture2D)photo;
        }
    }

    public override void handleNotification(string type, System.Object body)
    {

    }

    public override void CloseMenu(object param)
    {
        MenuMgr.getInstance().PopMenu(string.Empty);
    }

    public override void OnOk(object param)
    {
        // The popup is removed first, so the loading notification reaches GearMenu before the
        // share call starts.
        MenuMgr.getInstance().PopMenu(string.Empty);
        KBN.MenuMgr.instance.sendNotification("ShowGearLoading", string.Empty);
        GameMain.instance().ShareFBPhoto();
    }


    public override void DrawItem()
    {
        bgFrame.Draw();
        closeBtn.Draw();
        messageLabel.Draw();
        sharePhoto.Draw();
        logoPhoto.Draw();
        okBtn.Draw();
        cancelBtn.Draw();
    }


    public override void DrawBackground()
    {
        // The background is painted only on Repaint events, skipping layout and input passes.
        if (Event.current.type != EventType.Repaint)
        {
            return;
        }

        GUI.BeginGroup(backRect);
        {
            // Coordinates here are relative to backRect because of the enclosing group.
            DrawMiddleBg((int)(rect.width - 22), 6);
            this.prot_drawFrameLine();
        }
        GUI.EndGroup();
    }

    public override void handleItemAction(string action, object param)
    {
    }
}
