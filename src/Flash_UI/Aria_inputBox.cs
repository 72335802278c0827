/*
 * Makes an input field drawn as a GUI button that hands editing to a native text box placed over
 * the same screen area when clicked. A static field tracks the box currently editing, and clicking
 * another box, hiding this one or calling OutInputBox_OnPop ends that session through Done. While
 * focused, text is read and written through the native box and the button holds none. Done copies
 * the native text back into the button and hides the native box.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

[Serializable]
public class InputBox : SimpleUIObj
{
    protected string activeBackground;
    protected string normalBackground;
    public Button button;
    public Boo.Lang.ICallable ActiveClick;

    [NonSerialized]
    public static Boo.Lang.ICallable OnOutInputBox;

    public int Guid;
    protected bool onfocus = false;

    /// <summary>
    /// Shared by all instances, so only one box at a time holds the native editor.
    /// </summary>
    [NonSerialized]
    static private InputBox currentInputBox;

    public InputBox()
        : base()
    {
        activeBackground = "Textures/UI/decoration/type_box2";
        normalBackground = "Textures/UI/decoration/type_box";
    }

    /// <summary>
    /// Closes the focused box, then fires OnOutInputBox; does nothing when no box is focused.
    /// </summary>
    public static void OutInputBox_OnPop()
    {
        if (currentInputBox != null)
        {
            currentInputBox.Done();

            if (OnOutInputBox != null)
            {
                OnOutInputBox.Call(new object[0]);
            }
        }
    }

    public override void Init()
    {
        onfocus = false;

        button.SetDisabled(false);
        button.OnClick = new Action(inner_Click);
        button.SetFont(FontSize.Middle, FontType.Type_1);
    }

    public override bool OnFocus
    {
        get { return onfocus; }
    }

    public override int Draw()
    {
        if (!visible)
            return 0;

        // While disabled, only repaint events get through, so input events never reach the button.
        if ( Event.current.type != EventType.Repaint && disabled)
            return 0;

        SetFont();

        SetNormalTxtColor();

        button.rect = this.rect;

        if (Application.platform != RuntimePlatform.Android)
            button.Draw();

        return 0;
    }

    public override String GetText()
    {
        // The text is read from the native box while focused and from the button otherwise.
        return onfocus ? NativeCaller.GetInputBoxText() : button.txt;
    }

    public override void SetText(string txt)
    {
        if (onfocus)
            NativeCaller.SetInputBoxText(txt);
        else
            button.txt = txt;
    }

    private void inner_Click()
    {
        // Ends another box's session first, so two native editors are never open at once.
        if (currentInputBox != null && currentInputBox != this)
            currentInputBox.Done();

        currentInputBox = this;
        onfocus = true;

        button.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2", TextureType.DECORATION);
        button.SetDisabled(true);

        Rect rc = KBN._Global.UnitySizeToReal(this.rect);

        NativeCaller.ShowInputBoxAt(rc.x, rc.y, rc.width, rc.height, Guid);

        NativeCaller.SetInputBoxText(button.txt);
        // The text now lives in the native box, and the button stays empty until Done copies it
        // back.
        button.txt = string.Empty;

        if (ActiveClick != null)
            ActiveClick.Call(null);
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        if (!visible)
            Done();
    }

    public override void Done()
    {
        // Clears the shared slot unconditionally, even when this box is not the current one.
        currentInputBox = null;

        // Must run before onfocus is cleared, or GetText would return the empty button text
        // instead of the native text.
        button.txt = GetText();
        onfocus = false;

        button.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box", TextureType.DECORATION);
        button.SetDisabled(false);
        NativeCaller.HideInputBox();
    }

    public override void ChangeInputBoxAt(float x, float y, float width, float height)
    {
        NativeCaller.ChangeInputBoxAt(x, y, width, height);
    }

    public override void SetFocus()
    {
        inner_Click();
    }

    public override void SetInputBoxMaxChars(int max)
    {
        NativeCaller.SetInputBoxMaxChars(max);
    }
}
