/*
 * Shows a pop-up that lists speed-up buff items for a resource collection, with a countdown until
 * the active buff ends. OnPush picks the buff data and title depending on whether the passed
 * CollectResourcesInfo has resourcesType 7. It then fills the scroll view with copies of the item
 * template and starts the countdown if the end time lies in the future. Update refreshes the label
 * only when unixtime has advanced and hides it once the end time is reached.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MarchCarmotBuffMenu : PopMenu {

	public ScrollView scrollView;
	public Label line;
	public Label time;
	public BuffSubMenuItem item;

	private long curTimer;
	private long oldTimer;
	private bool updateTimer = false;
	private long endTimer;

	private CollectResourcesInfo info;

	public override void Init(){
		base.Init ();
		scrollView.Init ();
	}
	
	public override void Update(){
		scrollView.Update ();

		if(updateTimer){
			curTimer = KBN.GameMain.unixtime();
			// Skips work unless the clock has moved past the last refresh, so the text is rebuilt
			// at most once per clock tick.
			if(curTimer - oldTimer > 0)
				oldTimer = curTimer;
			else
				return;
			
			// For example, endTimer 1000 and curTimer 940 format a remaining time of 60.
			if(endTimer - curTimer > 0){
				if(info.resourcesType == 7)
					time.txt = string.Format(KBN.Datas.getArString("Carmot.SpeedUp_Text1"), KBN._Global.timeFormatStr(endTimer - curTimer));
				else
					time.txt = string.Format(KBN.Datas.getArString("ResourceCollect.SpeedUp_Text1"), KBN._Global.timeFormatStr(endTimer - curTimer));
			}else{
				updateTimer = false;
				time.SetVisible(false);
			}
		}
	}
	
	public override void DrawItem(){
		time.Draw();
		line.Draw ();
		scrollView.Draw();
	}

	public override void handleNotification(string type, object body){
		switch(type){
		// Closes this menu by its registered name when this notification arrives.
		case "CloseMarchCarmotBuffMenu":
			MenuMgr.getInstance().PopMenu("MarchCarmotBuff");
			break;
		default:
			break;
		}
	}

	public override void OnPush(object param){
		Hashtable hashtable = null;
		info = param as CollectResourcesInfo;
		if(info.resourcesType == 7){
			hashtable = BuffAndAlert.instance().getSubMenuInfor(6, 3000) as Hashtable;
			title.txt = KBN.Datas.getArString("Carmot.SpeedUp_Text3");
		}else{
			hashtable = BuffAndAlert.instance().getSubMenuInfor(7, 3001) as Hashtable;
			title.txt = KBN.Datas.getArString("ResourceCollect.SpeedUp_Text2");
		}
		
		curTimer = KBN.GameMain.unixtime();
		endTimer = Convert.ToInt64(hashtable["endTime"]);
		if(endTimer > curTimer){
			updateTimer = true;
			time.SetVisible(true);
		}else{
			updateTimer = false;
			time.SetVisible(false);
		}
				
		scrollView.clearUIObject();
		var itmeList = hashtable["items"] as UnityScript.Lang.Array;
		
		BuffSubMenuItem i = null;
		for (int j = 0; j < itmeList.length; j++){
			// Clones the template so that each row is a separate object in the scroll view.
			i = Instantiate(item) as BuffSubMenuItem;
			i.Init();
			i.setData(itmeList[j] as BuffItem);
			scrollView.addUIObject(i);
		}

		scrollView.AutoLayout();
		scrollView.MoveToTop ();
	}
	
	public override void OnPop(){
		base.OnPop();
		// Empties the list on pop; OnPush also clears it before refilling.
		scrollView.clearUIObject();
	}
}
