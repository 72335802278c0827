/*
 * Shows a PvE score as a button with a chapter icon. Init sets textures and the click handler,
 * SetData writes the number, and a click opens the leaderboard menu.
 */
using System;
using UnityEngine;
[System.Serializable]
public class PveScore : UIObject{
	public Button back;
	public Label scoreIcon;


	public override void Init(){
		back.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_score_bg",TextureType.DECORATION);
		// Pressed state reuses the normal texture, so the button looks the same when held.
		back.mystyle.active.background = TextureMgr.instance().LoadTexture("button_score_bg",TextureType.DECORATION);
		back.OnClick = new onClickBtn(this.handleClick);
        scoreIcon.setBackground("button_score_chapter", TextureType.BUTTON);
	}
	public override int Draw(){
		back.Draw();
        scoreIcon.Draw();
		return 0;
	}
	public override void Update(){
	}
	
	public override void SetData(int scoreNum){
		// Concatenating with an empty string turns the int into its text, e.g. 1250 becomes
		// "1250".
		back.txt = scoreNum + string.Empty;
	}

	public override void handleClick(){
        MenuMgr.getInstance().PushMenu("PveLeaderboardMenu", Constant.PveLeaderboardMenuType.Menu_Type.ACTIVITY_CAMPAIGN_LEADBOARD, "trans_zoomComp");
	}
}
