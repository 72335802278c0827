/*
 * Draws one sound-setting row: a label, an on/off switch with localized captions and a divider
 * line, all placed relative to the row's rect.
 */
using UnityEngine;
using Boo.Lang;

using KBN;
using UnityScript.Lang;

[System.Serializable]
public class SoundItem : UIObject
{
	public Label l_text;
	public SwitchButton b_switch;
	public SimpleLabel line;


	public override void Init(bool selected)
	{
		b_switch.textOn = Datas.getArString("Settings.On");
		b_switch.textOff = Datas.getArString("Settings.Off");
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		l_text.Draw();
		b_switch.Draw();
		line.Draw();
		GUI.EndGroup();
		
		return 0;
	}	


}
