/*
 * Lets the player pick a map panning speed from 1 to 10 and stores it in PlayerPrefs under
 * "MoveAddSpeedKey". A slider and a numeric text field mirror each other: slider changes write the
 * number into the field through valueChangedFunc, and finishing input in the field moves the
 * slider. OnPush loads the stored value, or 1, into both. The save button clamps the field's text,
 * writes it back and pops the menu.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class MapSubMenu : SubMenu
{
	public Label l_bg;
	public Label l_des;
	public InputText speedInput;
	public Slider slider ;
	public Button btnSave;
    
	public MapSubMenu()
	{
	}

	public override  void Init(ComposedMenu parent)
	{
		base.Init(parent);
		speedInput.filterInputFunc = new Func<string, string, string>(handlerFilterInputFunc);
		speedInput.inputDoneFunc = new Func<string, string>(handlerInputDoneFunc);
		speedInput.type = TouchScreenKeyboardType.NumberPad;
		speedInput.Init();
		title.txt = KBN.Datas.getArString("Settings.Map");
		btnSave.txt = KBN.Datas.getArString("SettingMap.SaveButton");
		l_des.txt = KBN.Datas.getArString("SettingMap.PanningSpeed");
		btnSave.OnClick = new Del.DelObjectFunc(OnSaveSpeed);
		// OnPush calls slider.Init again with bounds 1 and 10 and wires the slider callbacks.
		slider.Init(10L);
	}

	private void OnSaveSpeed(object param)
	{
		// Text with no digits saves the minimum speed 1. Otherwise the number is clamped to 1..10,
		// so 0 saves 1 and 25 saves 10.
		if (KBN._Global.FilterStringToNumberStr(speedInput.txt) == string.Empty)
		{
			PlayerPrefs.SetInt("MoveAddSpeedKey", 1);
		}
		else
		{
			int myspeed = KBN._Global.INT32(speedInput.txt);
			int maxSpeed = 10;
			myspeed = ((myspeed >= 1 ? myspeed : 1));
			myspeed = ((myspeed < maxSpeed ? myspeed : maxSpeed));
			PlayerPrefs.SetInt("MoveAddSpeedKey", myspeed);
		}
		MenuMgr.getInstance().PopMenu(string.Empty);
	}

	public override  string handlerFilterInputFunc(string oldStr, string newStr)
	{
		int maxSpeed = 10;
		string temStr = KBN._Global.FilterStringToNumberStr(newStr);
		long myspeed = 0L;
		if (temStr == string.Empty)
		{
			 myspeed = 0L;
		} else {
			myspeed = KBN._Global.INT64(temStr);
		}
		// While typing, the value is clamped to 0..10 and 0 comes back as an empty string, so the
		// field can be cleared. For example, 37 becomes "10".
		myspeed = ((myspeed >= 0L ? myspeed : 0L));
		myspeed = ((myspeed < maxSpeed ? myspeed : maxSpeed));
		return myspeed != 0 ? string.Empty + myspeed : string.Empty;
	}

	public override  string handlerInputDoneFunc(string input)
	{
		string str;
		// An empty or non-numeric entry resets the slider and the field to 1. Otherwise the slider
		// gets the value clamped to 1..10, but the returned text is the raw input.
		if (KBN._Global.FilterStringToNumberStr(input) == string.Empty)
		{
			slider.SetCurValue(1);
			valueChangedFunc(1);
			str = "1";
		}
		else
		{
			long myspeed = KBN._Global.INT64(input);
			int maxSpeed = 10;
			myspeed = ((myspeed >= 1 ? myspeed : 1));
			myspeed = ((myspeed < maxSpeed ? myspeed : maxSpeed));
			slider.SetCurValue(myspeed);
			valueChangedFunc(myspeed);
			MouseFunc(false);
			str = input;
		}
		return str;
	}
    
	public override  void OnPush(object param)
	{
		slider.valueChangedFunc = new Action<long>(valueChangedFunc);
		slider.onMouseFunc = new Action<bool>(MouseFunc);
		slider.Init(1L, 10L, true);
		// With no saved value the speed shows as 1, the same default that OnSaveSpeed writes for
		// empty input.
		if (PlayerPrefs.HasKey("MoveAddSpeedKey"))
		{
			int value = PlayerPrefs.GetInt("MoveAddSpeedKey");
			slider.SetCurValue(value);
			valueChangedFunc(value);
		} else {
			slider.SetCurValue(1);
			valueChangedFunc(1);
		}
	}

	private void MouseFunc(bool isDown)
	{
	}
    
	protected override  void valueChangedFunc(long v)
	{
		speedInput.txt = v.ToString();
	}
    
	public override  void Update()
	{
	}
    
	public override  void DrawItem()
	{
		l_bg.Draw();
		title.Draw();
		btnBack.Draw();
		l_des.Draw();
		speedInput.Draw();
		slider.Draw();
		btnSave.Draw();
	}

	public override  void DrawBackground()
	{
	}

}
