/*
 * Shows a popup with a localized notice title, a description and a blue OK button; pressing OK
 * pops the menu by its name "HeroOpened". Its layout comes from frameOffset through
 * ResetLayoutWithRectOffset. The caption is drawn in DrawLastItem, while head, message and button
 * are drawn in DrawItem.
 */
using UnityEngine;
using System;
using KBN;

[System.Serializable]
public class HeroOpened : PopMenu
{
    [SerializeField] private Label head;
    [SerializeField] private Label caption;
    [SerializeField] private Label message;
    [SerializeField] private Button ok;

    [SerializeField] private RectOffset frameOffset;

    public override void Init()
    {
        base.Init();

        caption.txt = Datas.getArString("Hero.Notice_Title");
        message.txt = Datas.getArString("Hero.Notice_Desc");
        ok.txt = Datas.getArString("Common.OK_Button");
        ok.changeToBlueNew();

        ok.OnClick = new Action<object>(OnOKClick);
    }

    public override void Update()
    {
        base.Update();
    }

    public override void resetLayout()
    {
        // The popup frame is laid out from the serialized frameOffset margins.
        ResetLayoutWithRectOffset(this.frameOffset);
    }

    public override void DrawLastItem()
    {
        caption.Draw();
    }

    public override void DrawItem()
    {
        head.Draw();
        message.Draw();
        ok.Draw();
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
    }

    public override void OnPushOver()
    {
        base.OnPushOver();
    }

    public override void OnPop()
    {
        base.OnPop();
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
    }

    private void OnOKClick(object param)
    {
        MenuMgr.getInstance().PopMenu("HeroOpened");
    }
}
