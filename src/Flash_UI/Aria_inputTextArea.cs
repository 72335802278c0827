/*
 * A multi-line text box made of a frame label and a scroll view holding a single InputText. Init
 * sizes both parts from this object's rect and hooks up the InputText's start, end and done
 * callbacks, so it must run before Update or Draw. Whenever content is set or input ends, the
 * measured text height decides whether the scroll view scrolls. Starting and ending input swap the
 * frame's background texture.
 */
using UnityEngine;
using System;


[Serializable]
public class InputTextArea : UIObject
{
    public Label lblFrame;
    public ScrollView scroll;
    public InputText Text;
    protected string activeBackground;
    protected string normalBackground;

    public Boo.Lang.ICallable inputDoneFunc;

    public InputTextArea()
    {
        activeBackground = "Textures/UI/decoration/type_box2";
        normalBackground = "Textures/UI/decoration/type_box";
    }

    private int originalHeight;

    public override void Update()
    {
        base.Update();
        scroll.Update();
    }

    [NonSerialized]
    static private int additionalHeight = 100;
    public override void Init()
    {
        base.Init();

        Text.Init();

        // The scroll view sits 10 pixels inside the frame. For a 300x200 rect at (0,0), scroll
        // becomes (10,10,285,180) and the text becomes 280x180.
        scroll.rect = new Rect(rect.x + 10, rect.y + 10, rect.width - 15, rect.height - 20);
        lblFrame.rect = rect;

        Text.rect = new Rect(0, 0, rect.width - 20, rect.height - 20);

        Text.AutoChangeStatus = false;

        // Kept so that scrollSetting can shrink the text back once its content fits again.
        originalHeight = (int)Text.rect.height;

        Text.inputDoneFunc =  inputDoneInternal; 
        Text.startInput = StartInput;
        Text.endInput = EndInput;

        scroll.clearUIObject();
        scroll.addUIObject(Text);
        scroll.scrollAble = false;
        scroll.AutoLayout();
    }

    public override int Draw()
    {
        lblFrame.Draw();
        scroll.Draw();
        return 0;
    }

    private string inputDoneInternal(string str) {
		if(inputDoneFunc != null)
		{
			object val = inputDoneFunc.Call(new[] {str});
			// Results that are not strings are coerced through the Boo runtime, so the cast below
			// does not throw.
			if (!(val is string)) val = Boo.Lang.Runtime.RuntimeServices.Coerce(val, typeof(string));
			return (string) val;
		}
		// With no callback set, the text passes through unchanged.
		return str;
    }

    private void scrollSetting(string content)
    {
        // Adds 100 pixels of slack. A text height of 150 gives 250, which exceeds a 180-pixel
        // scroll view, so scrolling turns on.
        int conHeight = Text.GetTxtHeight() + additionalHeight;
        if (conHeight > scroll.rect.height)
        {
            Text.rect.height = conHeight;
            scroll.AutoLayout();
            scroll.scrollAble = true;
        }
        else
        {
            scroll.scrollAble = false;
            Text.rect.height = originalHeight;
        }
    }
    
    public override void SetTextContent(string content)
    {
        Text.txt = content;

        scrollSetting(content);
        // New content always starts at its first line.
        scroll.MoveToTop();
    }

    private void StartInput()
    {
        lblFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2", TextureType.DECORATION);
    }

    private void EndInput(string content)
    {
        scrollSetting(content);
        lblFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box", TextureType.DECORATION);
    }
}
