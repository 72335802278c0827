/*
 * Implements a two-state toggle button. SetOn swaps the button's background between the on and off
 * textures. Draw paints that background, then overlays the caption for the current state inside
 * the button's own rect. A click flips the state and, only when a handler is attached, forwards
 * the new state through Click(on).
 */
using UnityEngine;

using Boo.Lang;
using UnityScript.Lang;
using KBN;

[System.Serializable]
public class SwitchButton : Button
{
	public Texture2D textureOn;
	public Texture2D textureOff;
	public GUIStyle styleOn;
	public GUIStyle styleOff;
	public Rect textRectOn;
	public Rect textRectOff;
	public string textOn;
	public string textOff;
	public bool on;
	
	public override void SetDefaultInfo(){
		TextureMgr tm = TextureMgr.singleton;
		textureOn = tm.LoadTexture("button_switch_small_L", TextureType.BUTTON);
		textureOff = tm.LoadTexture("button_switch_small_R", TextureType.BUTTON);
		textOn = Datas.getArString("Settings.On");
		textOff = Datas.getArString("Settings.Off");
	}
	
	/// <summary>
	/// Keeping mystyle's background in step with on means the next Draw shows the right half of the
	/// switch without any further checks.
	/// </summary>
	public override void SetOn(bool b){
		on = b;
		if(on)
			mystyle.normal.background = textureOn;
		else
			mystyle.normal.background = textureOff;
	}
	
	// skip disabled function
	public override int Draw(){
		if(!visible) return 0;
		// While the switch is disabled, only Repaint events get past this point, so it still shows
		// but cannot receive clicks.
		if(Event.current.type != EventType.Repaint && disabled) return 0;
		if(GUI.Button(rect,string.Empty,mystyle)) Click();
		// The caption rects are relative to the button, so the group places them inside it.
		GUI.BeginGroup(rect);
		if(on)
			GUI.Label(textRectOn,textOn,styleOn);
		else
			GUI.Label(textRectOff,textOff,styleOff);
		GUI.EndGroup();
		return 0;
	}
	
	// change on var when click
	public override int Click(){
		SetOn(!on);
		if(m_onClick != null)
			Click(on);
		return 0;
	}
}
