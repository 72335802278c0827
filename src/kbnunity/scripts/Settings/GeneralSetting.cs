/*
 * A settings list item with music and sound-effect switches, a map panning speed of 1 to 10, and,
 * on Android, a three-way frame-rate choice. Init wires the handlers and applies the stored sound
 * flags immediately. On Android it also preselects the toggle that matches the current frame
 * value. SetUIData loads the speed from "MoveAddSpeedKey" into the slider and text field. Typing,
 * slider moves and saving keep that value within 1 to 10. Saving writes PlayerPrefs and pops the
 * menu. A frame-rate choice is applied and stored under "AndroidFrameKey" as soon as it is picked.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GeneralSetting : ListItem
{
    public Label l_bg;

    public SoundItem item1;

    public SoundItem item2;

    public Label l_bgMap;

    public Label l_des;

    public InputText speedInput;

    public Slider slider;

    public Button btnSave;

	public ToggleButton lowToggle;
	
	public ToggleButton mediumToggle;
	
	public ToggleButton highToggle;
	
	public Label lowLabel;
	
	public Label mediumLabel;
	
	public Label highLabel;
	
    public Label l_frameBg;
	
	public Label frameTitle;
	
	public Label frameDes;
	
	public SimpleLabel frameline1;
	
	public SimpleLabel frameline2;

    public SimpleLabel frameline3;
	
    /// <summary>
    /// Groups the three frame-rate toggles; changes arrive through buttonChangedFunc.
    /// </summary>
    protected RadioGroup btn_group;
	
    public GeneralSetting()
    {
        this.btn_group = new RadioGroup();
    }

    public override void Init()
    {
        base.Init();
        this.item1.l_text.txt = KBN.Datas.getArString("Settings.Music");
        this.item1.b_switch.OnClick = new UIObject.OnClickHandle(this.item1_Click);
        this.item2.l_text.txt = KBN.Datas.getArString("Settings.Sound_Effects");
        this.item2.b_switch.OnClick = new UIObject.OnClickHandle(this.item2_Click);
        this.item1.b_switch.textOn = (this.item2.b_switch.textOn = KBN.Datas.getArString("Settings.On"));
        this.item1.b_switch.textOff = (this.item2.b_switch.textOff = KBN.Datas.getArString("Settings.Off"));
        // A default of 1 means both sounds start on when no preference has been stored.
        this.item1.b_switch.SetOn(PlayerPrefs.GetInt("GAME_MUSIC", 1) == 1);
        this.item2.b_switch.SetOn(PlayerPrefs.GetInt("GAME_SFX", 1) == 1);
        // Calling the click handlers with null pushes the stored switch state into SoundMgr
        // without waiting for a tap.
        this.item1_Click(null);
        this.item2_Click(null);
        this.speedInput.filterInputFunc = new Func<string, string, string>(this.handlerFilterInputFunc);
        this.speedInput.inputDoneFunc = new Func<string, string>(this.handlerInputDoneFunc);
        this.speedInput.type = TouchScreenKeyboardType.NumberPad;
        this.speedInput.Init();
        this.btnSave.txt = KBN.Datas.getArString("SettingMap.SaveButton");
        this.l_des.txt =  KBN.Datas.getArString("SettingMap.PanningSpeed");
        this.btnSave.OnClick = new UIObject.OnClickHandle(this.OnSaveSpeed);
        // SetUIData later calls slider.Init again with a 1 to 10 range.
        this.slider.Init(10L);
		
		if(Application.platform == RuntimePlatform.Android)
		{
            int androidFrame =  KBN._Global.GetAndroidFrame();
			
			// If the stored frame value is none of 18, 25 or 30, no toggle starts selected.
			this.lowToggle.selected = (androidFrame == 18);
			this.mediumToggle.selected = (androidFrame == 25);
			this.highToggle.selected = (androidFrame == 30);
			
			this.btn_group.addButton(this.lowToggle);
		    this.btn_group.addButton(this.mediumToggle);
		    this.btn_group.addButton(this.highToggle);
			
			this.btn_group.buttonChangedFunc = new Action<ToggleButton>(this.buttonChangedFunc);
			
			this.lowLabel.txt = KBN.Datas.getArString("Setting.PerformanceLow");
			
			this.mediumLabel.txt = KBN.Datas.getArString("Setting.PerformanceMedium");
			
			this.highLabel.txt = KBN.Datas.getArString("Setting.PerformanceHigh");
			
			this.frameTitle.txt = KBN.Datas.getArString("Setting.PerformanceTitle");
			
			this.frameDes.txt = KBN.Datas.getArString("Setting.PerformanceText");
			
			// On Android the save button moves lower, below the frame-rate panel that is drawn
			// only there.
			btnSave.rect.y = 900;
		}
		else
		{
			btnSave.rect.y = 710;
		}
    }

	/// <summary>
	/// Selects the tapped toggle and clears the other two. It then sets Application.targetFrameRate
	/// to 18, 25 or 30 and stores the same value. An unknown toggle changes nothing.
	/// </summary>
	public virtual void buttonChangedFunc(ToggleButton tb)
	{ 
		ToggleButton androidFrameTb = tb;
		
	    if (androidFrameTb == this.lowToggle)
		{
			this.lowToggle.selected = true;
			this.mediumToggle.selected = false;
			this.highToggle.selected = false;
			
			Application.targetFrameRate = 18;
			PlayerPrefs.SetInt("AndroidFrameKey", 18); 
		}
		else if(androidFrameTb == this.mediumToggle)
		{
			this.mediumToggle.selected = true;
			this.lowToggle.selected = false;
			this.highToggle.selected = false;
			
			Application.targetFrameRate = 25;
			PlayerPrefs.SetInt("AndroidFrameKey", 25); 
		}
		else if(androidFrameTb == this.highToggle)
		{
			this.highToggle.selected = true;
			this.mediumToggle.selected = false;
			this.lowToggle.selected = false;
			
			Application.targetFrameRate = 30;
			PlayerPrefs.SetInt("AndroidFrameKey", 30);
		}
	}


    public override void SetUIData(object param)
    {
        this.slider.valueChangedFunc = new Action<long>(this.valueChangedFunc);
        this.slider.onMouseFunc = new Action<bool>(this.MouseFunc);
        this.slider.Init(1, 10, true);
        // With no stored speed, the slider and text field start at 1.
        if (PlayerPrefs.HasKey("MoveAddSpeedKey"))
        {
            int moveAddSpeed = PlayerPrefs.GetInt("MoveAddSpeedKey");
            this.slider.SetCurValue(moveAddSpeed);
            this.valueChangedFunc((long)moveAddSpeed);
        }
        else
        {
            this.slider.SetCurValue(1L);
            this.valueChangedFunc(1L);
        }
    }

    public virtual void item1_Click(object param)
    {
        SoundMgr.instance().SetMusicEnable(this.item1.b_switch.on);
    }

    public virtual void item2_Click(object param)
    {
        SoundMgr.instance().SetEffectEnable(this.item2.b_switch.on);
    }

    private void OnSaveSpeed(object param)
    {
        // Input with no digits saves 1. Otherwise the parsed value is clamped, so "25" saves 10
        // and "0" saves 1.
        if (KBN._Global.FilterStringToNumberStr(this.speedInput.txt) == string.Empty)
        {
            PlayerPrefs.SetInt("MoveAddSpeedKey", 1);
        }
        else
        {
            int num = KBN._Global.INT32(this.speedInput.txt);
            int num1 = 10;
            num = (num >= 1 ? num : 1);
            num = (num < num1 ? num : num1);
            PlayerPrefs.SetInt("MoveAddSpeedKey", num);
        }
        MenuMgr.getInstance().PopMenu(string.Empty);
    }

    /// <summary>
    /// Filters keystrokes: the text is reduced to a number and clamped to 0..10, and 0 becomes an
    /// empty string. For example, "15" becomes "10" and "0" becomes "".
    /// </summary>
    public virtual string handlerFilterInputFunc(string oldStr, string newStr)
    {
        int num = 10;
        string str = KBN._Global.FilterStringToNumberStr(newStr);
        long num1 = 0;
        num1 = (!(str == string.Empty) ? KBN._Global.INT64(str) : 0);
        num1 = (num1 >= 0 ? num1 : 0);
        num1 = (num1 < num ? num1 : num);
        return num1 == 0 ? string.Empty : string.Concat(string.Empty, num1);
    }

    /// <summary>
    /// When editing ends, empty input resets the slider and field to 1 and returns "1". Otherwise
    /// the slider and field get the clamped value, while the raw input string is returned.
    /// </summary>
    public virtual string handlerInputDoneFunc(string input)
    {
        string str;
        if (KBN._Global.FilterStringToNumberStr(input) == string.Empty)
        {
            this.slider.SetCurValue(1L);
            this.valueChangedFunc(1L);
            str = "1";
        }
        else
        {
            long num = KBN._Global.INT64(input);
            int num1 = 10;
            num = (num >= 1 ? num : 1);
            num = (num < num1 ? num : num1);
            this.slider.SetCurValue(num);
            this.valueChangedFunc(num);
            this.MouseFunc(false);
            str = input;
        }
        return str;
    }

    private void MouseFunc(bool isDown)
    {
        if (!isDown)
        {
        }
    }

	
    /// <summary>
    /// Mirrors slider changes into the text field, so the field always shows the slider's number.
    /// </summary>
    protected virtual void valueChangedFunc(long v)
    {
        this.speedInput.txt = v.ToString();
    }

    public override void Update()
    {
        // Pins this item at y = -120 on every update.
        this.rect.y = -120f;
    }

    public override void DrawItem()
    {
        this.l_bg.Draw();
        this.item1.Draw();
        this.item2.Draw();
        this.l_bgMap.Draw();
        this.l_des.Draw();
        this.speedInput.Draw();
        this.slider.Draw();
        this.btnSave.Draw();
        // The frame-rate widgets are drawn only on Android, matching where Init sets them up.
        if (Application.platform == RuntimePlatform.Android)
        {
            this.l_frameBg.Draw();
            this.frameTitle.Draw();
            this.frameDes.Draw();
            this.lowToggle.Draw();
            this.mediumToggle.Draw();
            this.highToggle.Draw();
            this.lowLabel.Draw();
            this.mediumLabel.Draw();
            this.highLabel.Draw();
            this.frameline1.Draw();
            this.frameline2.Draw();
            this.frameline3.Draw();
        }
    }

    public override void DrawBackground()
    {
    }

}
