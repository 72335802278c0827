/*
 * Shows the not-enough-gems confirm dialog. Its confirm button closes the dialog and opens the
 * payment menu with argument 2, and no handler is passed for the second button.
 */
using System;

using Boo.Lang;
using KBN;

[System.Serializable]
public class NoGemDialog : ConfirmDialog
{
    
    public NoGemDialog() : base() {
    }
    
    public override void OnPush(object param)
    {
        this.m_msg.rect.height = 110;
        setButtonText(Datas.getArString("Common.GetMore"), Datas.getArString("Common.NotNow"));
        SetAction(Datas.getArString("Error.NeedCash"), string.Empty, (object obj) => OKfunction(), null);
    }
    
    private void OKfunction()
    {
        MenuMgr.getInstance().PopMenu(string.Empty);
        MenuMgr.getInstance().PushPaymentMenu(2);
    }
}
