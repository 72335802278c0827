/*
 * A UI object that draws its single mask label only while visible, inside a GUI group placed at
 * its computed screen rectangle; Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class NewFteBGMask : UIObject {

	public Label maskLabel;
	
	public NewFteBGMask(){}
	
	public override void Init(){
		base.Init();
		InitVariables();
	}

	void InitVariables() {

	}
	
	public override int Draw(){
		if(!visible)
			return 0;
		
		base.prot_calcScreenRect();
		// The group makes maskLabel's coordinates relative to this mask's rectangle, so BeginGroup
		// and EndGroup must stay paired around the draw.
		GUI.BeginGroup(rect);
		maskLabel.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update(){
	}
	
	public override void SetVisible(bool visible){
		base.SetVisible(visible);
	}
}
