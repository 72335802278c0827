/*
 * Shows a pop-up for one resource type. It lists production, upkeep, the owned amount and
 * capacity, a countdown for any active boost, and a scroll list of boost items. OnPush reads the
 * type and its data table from the parameter and fills the labels through initComponent. It then
 * asks the shop for data, and the SetItems callback fills the list. On an "AddResource" or
 * "Boost_Resource" notification, handleNotification reloads the data with isInit false. That run
 * parks the new owned amount and boost end in ownedNum and buffNum. setAnimation then picks a
 * label to blink, and playAnimation writes the parked value into it once the blink ends.
 */
using System;
using System.Collections;
using KBN;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class BoostResource : PopMenu
{
	public Label seperateLine;
	public Label seperateLine1;
	public ScrollList scrollList;
	public BoostItem boostItem;
	public ComposedUIObj composed;
	public Label buff;
	/// <summary>
	/// Resource type read from "recType". It picks the item ids, the label layout, which label
	/// blinks, and the boost percentage: 0 shows +100%, and every other type shows +25%.
	/// </summary>
	private int resourceId;
	private System.Collections.Hashtable m_data;
	/// <summary>
	/// Boost end time that the countdown in Update uses. It is set on push, and later replaced by
	/// buffNum only when a boost blink finishes or when no boost end was recorded.
	/// </summary>
	private long buffEndTime ;
	public Label label1;
	public Label label2;
	public Label label3;
	public Label label4;
	public Label itemName;
	public Label icon;
	/// <summary>
	/// Value of GameMain.unixtime() at the last countdown rewrite, so Update rebuilds the text only
	/// when that value has advanced.
	/// </summary>
	long lastTime;
	long remainTime;
	[SerializeField]
	float buffLeftMargin = 10f;
	/// <summary>
	/// Label currently blinking, or null when idle; OnPush makes any leftover label visible again
	/// before clearing it.
	/// </summary>
	Label aniOwnedLabel;
	Label aniBuffLabel;
	/// <summary>
	/// Owned amount and boost end from a non-init refresh, held back until playAnimation finishes
	/// blinking and shows them.
	/// </summary>
	long ownedNum;
	long buffNum;
	int countForOwned;
	int countForBuff;
	float timerOwned;
	float timerbuff;
	/// <summary>
	/// Seconds per blink step and number of toggling steps; with 0.2 and 8, the blink toggles eight
	/// times and the new value appears after about 1.8 seconds.
	/// </summary>
	float duration = 0.2f;
	int maxCount = 8;
	
	public override void Init()
	{
		base.Init();
		title.txt = Datas.getArString("Common.ProductionBoost_Title");
		scrollList.Init(boostItem);
		seperateLine.setBackground(("between line"), TextureType.DECORATION);
		seperateLine1.setBackground(("between line"), TextureType.DECORATION);
		
		buff.Init();
		label1.Init();
		label2.Init();
		label3.Init();
		label4.Init();
		itemName.Init();
		icon.Init();
		seperateLine1.Init();
		seperateLine.Init();
		// These six labels are drawn together through composed in DrawItem, while icon and
		// separators are drawn on their own.
		composed.component = new Label[]{itemName,buff,label1,label2,label3,label4};
	}
		
	public override void OnPush(object param)
	{
		base.OnPush(param);
		
		if(aniOwnedLabel)
		{
			aniOwnedLabel.SetVisible(true);
			aniOwnedLabel = null;
		}
		
		if(aniBuffLabel)
		{
			aniBuffLabel.SetVisible(true);
			aniBuffLabel = null;
		}
		
		// The parameter must be a Hashtable holding an int "recType" and a Hashtable "data", the
		// shape ResItem's Boost button pushes.
		resourceId = RuntimeServices.UnboxInt32((param as Hashtable)["recType"]);
		m_data = (param as Hashtable)["data"] as Hashtable;
		itemName.txt = Datas.getArString("ResourceName."+"a"+resourceId);
		// Places the boost label just right of the item name, so it must run after itemName.txt is
		// set, because the width depends on the text.
		buff.rect.x = itemName.rect.x + itemName.GetWidth()+ buffLeftMargin;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_rec"+resourceId);
		initComponent(resourceId ,true);
		// The list is filled only when the shop data callback runs SetItems.
		Shop.instance().getShopData(new CallableAction(SetItems));
	}
		
	public override void OnPopOver()
	{
		scrollList.Clear();
	}
		
	public override void Update()
	{		
		scrollList.Update();
			
		// The countdown text is rebuilt only while the boost is still running and at most once per
		// tick of GameMain.unixtime().
		if(buffEndTime > GameMain.unixtime() && GameMain.unixtime() - lastTime >0)
		{
			remainTime = buffEndTime - GameMain.unixtime();
			if(resourceId == 0)
				buff.txt = "(+100% " + _Global.timeFormatStr(remainTime) + ")";
			else
				buff.txt = "(+25% " + _Global.timeFormatStr(remainTime) + ")";
			lastTime = GameMain.unixtime();
		}
		playAnimation();
	}
		
	public override void DrawItem()
	{
		icon.Draw();
		composed.Draw();
		seperateLine.Draw();
		seperateLine1.Draw();
		scrollList.Draw();		
	}
		
	void SetItems()
	{
		// Each case yields five item ids for its resource type; case order does not matter.
		int[] itemIds= null;
		switch(resourceId)
		{
			case 0:
				itemIds = new int[]{101,102,1005,1006,1007};
				break;
			case 1:
				itemIds = new int[]{111,112,1015,1016,1017};
				break;
			case 3:
				itemIds = new int[]{131,132,1035,1036,1037};
				break;
			case 4:
				itemIds = new int[]{141,142,1045,1046,1047};
				break;	
			case 2:
				itemIds = new int[]{121,122,1025,1026,1027};
				break;	
		}
		
		Hashtable dataAll= null;
		UnityScript.Lang.Array arrayList =new UnityScript.Lang.Array();
		int itemOwned = 0;
		Hashtable tmpItemData = null;
		// Builds one row per item with its id, the resource type, how many the player owns and the
		// shop entry from getItem.
		for(int tmpIdx =0;tmpIdx<itemIds.Length;tmpIdx++)
		{
			itemOwned = (int)MyItems.instance().countForItem(itemIds[tmpIdx]);
			tmpItemData = Shop.instance().getItem(4,itemIds[tmpIdx]);
			dataAll = new Hashtable();
			dataAll["ID"] = itemIds[tmpIdx];
			dataAll["recType"] = resourceId;
			dataAll["count"] = itemOwned;
			dataAll["item"] = tmpItemData;
			arrayList.Push(dataAll);
		}
		scrollList.SetData(arrayList);
	}
		
	public override void initComponent(int type, bool isInit)
	{		
		string strHr = "/"+Datas.getArString("TimeStr.timeHr");	
		var tmpSeed = GameMain.instance().getSeed();
		ownedNum = _Global.INT64(m_data["owned"]);
		switch(type)
		{
		// Type 1 shows production as product plus upkeep, so product 500 and upkeep 200 display as
		// 700 per hour, with upkeep listed apart.
		case 1:
			label1.txt = Datas.getArString("Common.Production")+": "
				+ _Global.NumFormat(_Global.INT64(m_data["product"])+_Global.INT64(m_data["upkeep"]))+strHr;
			label2.txt =  Datas.getArString("Common.UpKeep")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["upkeep"]))+strHr;
			// On a refresh the owned line is left alone, and playAnimation writes ownedNum into it
			// after the blink.
			if(isInit)
				label3.txt = Datas.getArString("Common.youOwn")+": "
					+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["owned"]));
			label4.txt = Datas.getArString("Common.Capacity")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["cap"]));
			break;
			
		case 2:
		case 3:
		case 4:
			label1.txt = Datas.getArString("Common.Production")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["product"]))+strHr;
			if(isInit)
				label2.txt = Datas.getArString("Common.youOwn")+": "
					+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["owned"]));
			label3.txt = Datas.getArString("Common.Capacity")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["cap"]));
			label4.txt = string.Empty;
			break;	
		// Type 0 shows its upkeep as a salary and has no capacity line.
		case 0:
			label1.txt = Datas.getArString("Common.Production")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["product"]))+strHr;
			label2.txt = Datas.getArString("Generals.salary")+": "
				+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["upkeep"]))+strHr;
			if(isInit)
				label3.txt = Datas.getArString("Common.youOwn")+": "
					+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["owned"]));
			label4.txt = string.Empty;
			break;
		}
		buff.txt = string.Empty;
		long time = 0;
		if(type == 0)
			time = _Global.INT64(tmpSeed["bonus"]["bC1000"]["bT1001"]);
		else if(type == 1)
			time = _Global.INT64(tmpSeed["bonus"]["bC1100"]["bT1101"]);
		else if(type == 2)
			time = _Global.INT64(tmpSeed["bonus"]["bC1200"]["bT1201"]);	
		else if(type == 3)
			time = _Global.INT64(tmpSeed["bonus"]["bC1300"]["bT1301"]);
		else if(type == 4)
			time = _Global.INT64(tmpSeed["bonus"]["bC1400"]["bT1401"]);
		
		// A refresh parks the new end time in buffNum, so setAnimation and playAnimation decide
		// when the countdown switches to it.
		if(isInit)
			buffEndTime = time;
		else
			buffNum = time;

		if(time > GameMain.unixtime())
		{
			if(isInit)
			{
				if(type == 0)
				buff.txt = "( +100% " + _Global.timeFormatStr(remainTime)+" )";
			else
				buff.txt = "( +25% " + _Global.timeFormatStr(remainTime)+" )";
			}
			buff.SetVisible(true);
		}
		else
		{
			buff.SetVisible(false);
		}
	}
	
	public override void setAnimation(string type)
	{
		if(type == "AddResource")
		{
			switch(resourceId)
			{
				case 3:
				case 4:	
				case 2:
					aniOwnedLabel = label2;
					break;
				case 1:
				case 0:
					aniOwnedLabel = label3;
					break;
			}
			countForOwned = 0;
			timerOwned = 0;
		}
		else if(type == "Boost_Resource")
		{
			// Zero means no boost end was recorded, so the new boost is shown at once without
			// blinking.
			if(buffEndTime == 0)
			{
				remainTime = buffNum - GameMain.unixtime();
				if(resourceId == 0)
					buff.txt = "( +100% " + _Global.timeFormatStr(remainTime)+" )";
				else
					buff.txt = "( +25% " + _Global.timeFormatStr(remainTime)+" )";
				buff.SetVisible(true);
				buffEndTime = buffNum;
				aniBuffLabel = null;
			}
			else
			{
				// An already running boost blinks its label, and the countdown moves to buffNum
				// when the blink ends.
				aniBuffLabel = (buff as Label);
			}
			countForBuff = 0;
			timerbuff = 0;
		}
	}
	
	public override void playAnimation()
	{
		if(aniOwnedLabel)
		{
			timerOwned += Time.deltaTime;
			// Each step waits until the timer passes duration times the step count. Even steps
			// hide the label and odd steps show it, so with 8 steps it ends visible.
			if(timerOwned > duration*countForOwned)
			{
				if(countForOwned < maxCount)
					aniOwnedLabel.SetVisible(countForOwned %2 >0? true:false);
				countForOwned++;
				// After two extra steps past maxCount, the label gets the held value and the
				// animation stops.
				if(countForOwned > maxCount+1)
				{
					aniOwnedLabel.txt = Datas.getArString("Common.youOwn")+": "
						+ _Global.NumFormat(ownedNum);
					aniOwnedLabel.SetVisible(true);
					aniOwnedLabel = null;
					countForOwned = 0;
				}
			}
		}
		
		if(aniBuffLabel)
		{
			timerbuff += Time.deltaTime;
			if(timerbuff > duration*countForBuff)
			{
				if(countForBuff < maxCount)
					aniBuffLabel.SetVisible(countForBuff %2 >0? true:false);
				countForBuff++;
				if(countForBuff > maxCount+1)
				{
					remainTime = buffNum - GameMain.unixtime();
					if(resourceId == 0)
						aniBuffLabel.txt = "( +100% " + _Global.timeFormatStr(remainTime)+" )";
					else
						aniBuffLabel.txt = "( +25% " + _Global.timeFormatStr(remainTime)+" )";
					aniBuffLabel.SetVisible(true);
					countForBuff = 0;
					aniBuffLabel = null;
					buffEndTime = buffNum;
				}
			}
		}
	}
	
	public override void handleNotification(string type, object body)
	{
		if(type == "AddResource")
		{
			// Both branches reload the data, refresh the labels without init and rebuild the list
			// so the owned counts are current.
			m_data = Resource.instance().getData(resourceId);
			initComponent(resourceId,false);
			SetItems();
		}
		else if(type == "Boost_Resource")
		{
			m_data = Resource.instance().getData(resourceId);
			initComponent(resourceId,false);
			SetItems();
		}
		setAnimation(type);
	}	
}
