/*
 * Shows the star count as the caption of a button with a score background next to a star icon;
 * clicking it asks PveController to check for a level up.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PveStar : UIObject {

	public Button back;
	public Label star;
	
	public PveStar() {
	}

	public override void Init() {
		back.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_score_bg",TextureType.DECORATION);
		back.mystyle.active.background = TextureMgr.instance().LoadTexture("button_score_bg",TextureType.DECORATION);

		back.OnClick = handleClick;

		star.setBackground("BIGstar", TextureType.ICON);

	}

	public override  int Draw() {

		back.Draw();
		star.Draw();
		return 0;
	}

	public override void Update(){
	}

	public override void SetData(int starNum){
		back.txt = starNum + "";
	}

	public override  void handleClick(){
		KBN.PveController.instance().CheckLevelUp();
	}
}
