/*
 * Shows a help screen with five buttons, wired in Init, under localized help text. The FAQ,
 * contact and forum buttons request help with codes 1, 2 and 3, and GetHlepOk opens the URL in the
 * response. Refresh restarts the game. Clear cache deletes stored mail and reports, resets
 * messages and confirms with a popup. Draw overrides the base drawing, so only the title and items
 * are drawn.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HelpMenu : SubMenu
{
    public SimpleLabel helpContent;

    public Button btnFaq;

    public Button btnRefresh;

    public Button btnClearMailCache;

    public Button btnContact;

    public Button btnForum;

    public HelpMenu()
    {
    }

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        this.title.txt = KBN.Datas.getArString("Settings.Help");
        this.btnFaq.txt = KBN.Datas.getArString("Settings.FAQs");
        this.btnRefresh.txt = KBN.Datas.getArString("Common.Refresh");
        this.btnClearMailCache.txt = KBN.Datas.getArString("Settings.ClearCache");
        this.btnContact.txt = KBN.Datas.getArString("Settings.ContactUs");
        this.btnForum.txt = KBN.Datas.getArString("Settings.VisitForum");
        this.helpContent.txt = KBN.Datas.getArString("Settings.HelpContent");
        this.btnFaq.OnClick = new UIObject.OnClickHandle(this.OnFAQ);
        this.btnRefresh.OnClick = new UIObject.OnClickHandle(this.OnRefresh);
        this.btnClearMailCache.OnClick = new UIObject.OnClickHandle(this.OnClearMailCache);
        this.btnContact.OnClick = new UIObject.OnClickHandle(this.OnContact);
        this.btnForum.OnClick = new UIObject.OnClickHandle(this.OnForum);
        // The back button is hidden, but DrawItem still calls its Draw every frame.
        this.btnBack.SetVisible(false);
    }

    public override void DrawItem()
    {
        this.btnBack.Draw();
        this.helpContent.Draw();
        this.btnFaq.Draw();
        this.btnRefresh.Draw();
        this.btnClearMailCache.Draw();
        this.btnContact.Draw();
        this.btnForum.Draw();
    }

    /// <summary>
    /// Returns -1 when hidden or after a normal draw, and 0 when disabled outside a repaint event.
    /// </summary>
    public override int Draw()
    {
        int num;
        if (!this.visible)
        {
            num = -1;
            return num;
        }
        // While disabled, only repaint events draw the screen, so the buttons are skipped for
        // input events.
        if (this.disabled && Event.current.type != EventType.Repaint)
        {
            num = 0;
            return num;
        }
        this.DrawTitle();
        this.DrawItem();
        num = -1;
        return num;
    }

    public virtual void DrawTitle()
    {
        this.title.Draw();
    }

    private void OnFAQ(object param)
    {
        // Code 1 is used for FAQ; contact uses 2 and forum uses 3. All three share GetHlepOk and
        // pass no failure callback.
        UnityNet.GetHelp(1, new UnityNet.DFunc(this.GetHlepOk), null);
    }

    private void OnRefresh(object param)
    {
        GameMain.instance().restartGame();
    }

    private void OnClearMailCache(object param)
    {
        // Stored mail and reports are cleared before the message state is reset, and the
        // confirmation is shown last.
        Datas.instance().clearMailAndReport();
        Message.getInstance().ResetMessage();
        MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Settings.ClearCacheSuccess"));
    }

    private void OnForum(object param)
    {
        UnityNet.GetHelp(3, new UnityNet.DFunc(this.GetHlepOk), null);
    }

    private void OnContact(object param)
    {
        UnityNet.GetHelp(2, new UnityNet.DFunc(this.GetHlepOk), null);
    }

    private void GetHlepOk(HashObject result)
    {
        // Reads the "url" field of the response as a string and opens it.
        Application.OpenURL((string)result["url"].Value);
    }
}
