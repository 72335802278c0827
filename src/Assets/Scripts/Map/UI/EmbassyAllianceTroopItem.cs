/*
 * Fills one list row with an ally's encamped troop data (name, upkeep, sending coordinates) and
 * draws it clipped to the row rect; the row's button opens the email menu in compose mode
 * addressed to that ally.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AllianceTroopItem : ListItem
{
	public Label bgLabel;
	public Label nameLabel;
	public AllianceTroopItem()
	{
	}
	public override void SetRowData (object data)
	{
		Embassy.EncampedAlliesInfo troopInfo = data as Embassy.EncampedAlliesInfo;
		nameLabel.txt = troopInfo.allyName;
		title.txt = KBN.Datas.getArString("Common.UpKeep")+": "+KBN._Global.NumSimlify2(troopInfo.upkeep)+" "+KBN.Datas.getArString("ResourceName."+"a"+"1");
		description.txt = KBN.Datas.getArString("Embassy.SentFrom")+": (" + troopInfo.x + ", " + troopInfo.y+")";
		
		btnSelect.txt = KBN.Datas.getArString("Common.Message");
		btnSelect.clickParam = data;
		
		// The handler ignores its parameter and reads the ally name from the data captured when
		// this row was filled.
		btnSelect.OnClick = delegate(object param){
			Hashtable ht = new Hashtable();
			ht["subMenu"] = "compose";
			ht["name"] = (data as Embassy.EncampedAlliesInfo).allyName;
			MenuMgr.getInstance().PushMenu("EmailMenu", ht);
		};
		
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		bgLabel.Draw();
		nameLabel.Draw();
		title.Draw();
		description.Draw();
		if(btnSelect)btnSelect.Draw();
		GUI.EndGroup();
		return -1;
	}
}
