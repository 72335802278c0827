/*
 * Shows the stamina count as "X" followed by the number on a button beside a stamina icon, and
 * clicking the button opens RefillStaminaMenu with a zoom transition.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PveStamina : UIObject {

	public Button back;
	public Label bottleIcon;
	
	public PveStamina() {
	}

	public override void Init() {
		back.setNorAndActBG("button_switch_small_R","button_switch_small_R");
		back.OnClick = handleClick;
		bottleIcon.setBackground("stamina", TextureType.ICON);
	}

	public override  int Draw() {
		
		back.Draw();
		bottleIcon.Draw();
		
		return 0;
	}

	public override void SetData(int staminaNum){
		back.txt = "X" + staminaNum;
	}

	public override void Update(){
	}

	public override  void handleClick(){
		MenuMgr.getInstance().PushMenu("RefillStaminaMenu",null, "trans_zoomComp");
	}
}
