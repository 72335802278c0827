/*
 * Renders one Attack.TileTroopInfo as a list row showing the general's name and portrait, the
 * player and the origin. Its buttons are enabled only when the troop can be recalled. SetRowData
 * binds the row and must run before Draw, and clicks on either button pass the stored row object
 * to handlerDelegate.
 */
using UnityEngine;

[System.Serializable]
public class TileTroopItem : ListItem
{
	public Label l_Line;
	public Label generalLabel;
	public Label allianceLabel;
	public Label fromLabel;
	public Button btnDefault;
	private object data;
	
	
	public override void SetRowData(object data)
	{
		this.data = data;
		btnDefault.OnClick = new System.Action<object>(onSelected);
		btnDefault.clickParam = "view";
		btnDefault.rect = new Rect(30, 20, rect.width - 45, rect.height - 30);
		
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
		// The city sequence falls back to 1 when outside 1..MaxReleasedCityCnt (for example, 0 or
		// 7 with a maximum of 5), and then picks the general's name and portrait.
		Attack.TileTroopInfo info = data as Attack.TileTroopInfo;
		int citySequence = KBN._Global.INT32(info.fromCitySequence);
		if (citySequence < 1 || citySequence > CityQueue.instance().MaxReleasedCityCnt)
			citySequence = 1;
		
		// The player's own troops use getKnightShowName; others use the name built from city order
		// and general name.
		if (info.fromPlayerId == KBN.GameMain.singleton.getUserId())
			generalLabel.txt = KBN.Datas.getArString("Common.General") + ": " + KBN.General.singleton.getKnightShowName(info.general, citySequence);
		else
			generalLabel.txt = KBN.Datas.getArString("Common.General") + ": " + KBN.General.getKnightNameByCityOrderAndName(info.general, citySequence);
			
		allianceLabel.txt = KBN.Datas.getArString("Common.Player") + ": " + info.alliance;
		fromLabel.txt = KBN.Datas.getArString("Common.From") + ": " + info.from;
		icon.useTile = true;
		icon.tile = KBN.TextureMgr.instance().GeneralSpt().GetTile(KBN.General.getGeneralTextureName(info.general, citySequence));
		
		// Both buttons are enabled and shown only when the troop can be recalled.
		if (info.canRecall)
		{
			btnSelect.SetDisabled(false);
			btnSelect.SetVisible(true);
			btnDefault.SetDisabled(false);
			btnDefault.SetVisible(true);
		}
		else
		{
			btnSelect.SetDisabled(true);
			btnSelect.SetVisible(false);
			btnDefault.SetDisabled(true);
			btnDefault.SetVisible(false);
		}
		
		btnSelect.OnClick = new System.Action<object>(onSelected);
	}
	
	protected override void onSelected(object cp)
	{
		// The click parameter is ignored; handleItemAction receives the row's stored data.
		if (handlerDelegate != null)
        	handlerDelegate.handleItemAction("", data);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		Color c = GUI.color;
		// btnDefault is drawn with a 40%-alpha black tint, and GUI.color is restored afterwards so
		// the rest of the row draws untinted.
		GUI.color = new Color(0, 0, 0, 0.4f);
		btnDefault.Draw();
		GUI.color = c;
		
		l_Line.Draw();
		icon.Draw();
		generalLabel.Draw();
		allianceLabel.Draw();
		fromLabel.Draw();
		btnSelect.Draw();
		GUI.EndGroup();
		return 0;
	}
}
