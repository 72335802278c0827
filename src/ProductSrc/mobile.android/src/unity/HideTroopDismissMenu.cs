/*
 * Popup for a city's hidden troops. OnPush takes a Hashtable whose "size" and "time" values are
 * appended to the labels and whose "troopInfos" array fills the troop list. Recall asks the server
 * to dismiss the hidden troops, and rearrange only sends a "DismissTroop" notification. Closing
 * the popup clears the list.
 */
using System;

using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[Serializable]
public class HideTroopDimissMenu : PopMenu
{
	
	public Label size_label;
	public Label time_label;
	public Label bg;
	public ScrollList scroll;
	public RallyTroopItem prefab;
	public Button recall_btn;
	public Button Rearrange_btn;
	
	
	
	
	public override void Init()
	{
		
		base.Init();
		scroll.Init(prefab);
		recall_btn.txt = KBN.Datas.getArString("HideTroops.Text11");
		recall_btn.OnClick = recall;
		Rearrange_btn.txt = KBN.Datas.getArString("HideTroops.Text12");
		Rearrange_btn.OnClick = Rearrange;
		title.txt = KBN.Datas.getArString("HideTroops.Text4");
	}
	
	void recall()
	{
		Callback cb = delegate(HashObject result) {
			// "HideTroopInfo" is sent only when the reply has an "ok" entry, but the popup closes
			// whether or not the call succeeded.
			if(result["ok"] != null)
			{
				MenuMgr.getInstance().sendNotification("HideTroopInfo",null);
			}
			
			MenuMgr.getInstance().PopMenu("");
		};
	UnityNet.dismissCityHideTroop(cb,null);
	
	}
	
    void Rearrange()
    {
		MenuMgr.getInstance().sendNotification("DismissTroop",null);
    }
	
	public override void OnPush(object param)
	{
		Hashtable table = param as Hashtable;
		
		size_label.txt = KBN.Datas.getArString("HideTroops.Text9")+table["size"];
		time_label.txt =KBN.Datas.getArString("HideTroops.Text10")+table["time"];
		UnityScript.Lang.Array arr = table["troopInfos"] as UnityScript.Lang.Array;
		scroll.SetData(arr);
		
		
	}
	
	
	public override void Update()
	{
		scroll.Update();
	}
	
	public override void DrawItem()
	{
		size_label.Draw();
		time_label.Draw();
		bg.Draw();
		scroll.Draw();
		recall_btn.Draw();
		Rearrange_btn.Draw();
	}
	
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		// Clears the list on close so the next OnPush starts from fresh troop data.
		scroll.Clear();
	}
	
	
	/// <summary>
	/// Ignores every notification type.
	/// </summary>
	public override void handleNotification(string type,object body)
	{
	}
}
