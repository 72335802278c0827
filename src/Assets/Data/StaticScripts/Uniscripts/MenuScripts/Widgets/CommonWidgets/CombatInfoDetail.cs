/*
 * Shows one side of a battle report: the win mark, player name, map position, might, troop counts
 * and an attack or defence title. refresh reads all of it from the report data and keeps the
 * position in x and y. The position button's GoMap handler later uses those to close the open
 * menus and jump to that map tile. refresh also shows one of two alternative layouts and hides the
 * other, depending on reportType and isAtk.
 */
using UnityEngine;
using System;


//CombatInfoDetail
[Serializable]
public class CombatInfoDetail : UIObject
{
	public ComposedUIObj detail;
	public Label winIcon;
	public Label playerIcon;
	public Label playerName;
	public Button playerPosition;
	public Label might;
	public Label fought;
	public Label servived;
	public Label death;
	public Label injured;
    public Label label_might;
    public Label label_fought;
    public Label label_servived;
    public Label label_death;
    public Label label_injured;
    public Label worldbossFought;
    public Label worldbossServerd;
    public Label label_worldbossFought;
    public Label label_worldbossServerd;
    public ComposedUIObj normal_Detail;
    public ComposedUIObj worldboss_Detail;
    public Label title;

	/// <summary>
	/// Map coordinates from the last refresh; (0, 0) counts as no position, which gives an empty
	/// button caption and makes GoMap do nothing.
	/// </summary>
	private int x = 0;
	private int y = 0;
	public override int Draw()
    {
		detail.Draw();
		
		return 0;
	}
	
	public override void refresh(HashObject data)
    {
		// The handler is reassigned on every refresh and reads x and y at click time, so it uses
		// the latest report.
		playerPosition.OnClick = new Action(GoMap);
		
		bool isWin = KBN._Global.INT32(data["isWin"]) == 1;
		winIcon.SetVisible(isWin);
		
		playerIcon.useTile = true;
		playerName.txt = data["playerName"].Value.ToString();
		x = KBN._Global.INT32(data["x"]);
		y = KBN._Global.INT32(data["y"]);	
		playerPosition.txt = (x == 0 && y == 0) ?string.Empty : ("(" + x + "," + y + ")");
		might.txt = KBN.Datas.getArString("BattleReport.Might") + data["might"].Value.ToString();
		fought.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["fought"]));
		servived.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["servived"] )) ;
		death.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["death"] ))  ;
		injured.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["injured"] )) ;
		
		label_fought.txt = KBN.Datas.getArString("BattleReport.Fought");
		label_servived.txt = KBN.Datas.getArString("BattleReport.Survived");
		label_death.txt = KBN.Datas.getArString("BattleReport.Death");
		label_injured.txt = KBN.Datas.getArString("BattleReport.Injured");


        // The world-boss labels reuse the same fought and survived numbers and are filled whether
        // or not their group is shown.
        worldbossFought.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["fought"]));
        worldbossServerd.txt = KBN._Global.NumSimlify(KBN._Global.INT64(data["combatInfo"]["servived"] )) ;
        label_worldbossFought.txt = KBN.Datas.getArString("WorldBoss.Report_Text10");
        label_worldbossServerd.txt = KBN.Datas.getArString("WorldBoss.Report_Text11");

        // reportType 101 with isAtk 0 shows worldboss_Detail with the Dragon_Avatar tile; every
        // other combination shows normal_Detail and the avatar named by playerIcon.
        if(KBN._Global.INT32(data["reportType"]) == 101 && KBN._Global.INT32(data["isAtk"]) == 0)
        {
            worldboss_Detail.SetVisible(true);
            normal_Detail.SetVisible(false);
            playerIcon.useTile = true;
            playerIcon.tile = TextureMgr.instance().UnitSpt().GetTile("Dragon_Avatar");;
        }
        else
        {
            worldboss_Detail.SetVisible(false);
            normal_Detail.SetVisible(true);
            setAvatar(data["playerIcon"].Value.ToString());
        }


		title.txt = KBN._Global.INT32(data["isAtk"]) == 1 ? KBN.Datas.getArString("BattleReport.attack") : KBN.Datas.getArString("BattleReport.defence");
	}
	
	private void setAvatar(string name)
	{
		playerIcon.useTile = true;
		playerIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(name));
	}
	private void setSystemAvatar()
	{
		playerIcon.useTile = false;
		playerIcon.setBackground("quest_point",TextureType.DECORATION);
	}
	/// <summary>
	/// With GAG_CHAT viewing, this closes the top menu plus AvaChatMenu if it is open, then uses
	/// gotoMap2; any other viewing type closes ChatMenu instead and uses gotoMap.
	/// </summary>
	private void GoMap()
	{
		if(x == 0 && y == 0) return;
		//跳转页面
		if(Message.getInstance().ReportViewingType == ReportViewingType.GAG_CHAT)
		{
			KBN.MenuMgr.instance.PopMenu("");
			AvaChatMenu amenu = MenuMgr.getInstance().getMenu("AvaChatMenu") as AvaChatMenu;
			if (amenu != null)
				MenuMgr.getInstance().PopMenu("AvaChatMenu");
			KBN.GameMain.singleton.gotoMap2(x,y);
		}
		else
		{
			KBN.MenuMgr.instance.PopMenu("");
			ChatMenu menu = MenuMgr.getInstance().getMenu("ChatMenu") as ChatMenu;
			if (menu != null)
				MenuMgr.getInstance().PopMenu("ChatMenu");
			KBN.GameMain.singleton.gotoMap(x,y);
		}
	}
}
