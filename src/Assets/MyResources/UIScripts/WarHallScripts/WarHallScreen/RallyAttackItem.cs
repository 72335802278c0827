/*
 * One row of the rally list, showing a rally's initiator photo and name, the target with its
 * coordinates, slot and march counts, and a live time bar. Init prepares the bar and buttons, then
 * binds data through updateData, which can be called again to rebind the row to another
 * PBMsgRallySocket message. The select button asks for the detail view by sending the rally id in
 * a RallyRequestDetailedInfo notification. The coordinate button pops the current menu and moves
 * the map to that spot.
 */
using UnityEngine;
using System.Collections;
using KBN;

[System.Serializable]
public class RallyAttackItem : ListItem
{	
	public ProgressBarWithBg timeProgressBar;
	public Label fromUserPhoto;
	public Label fromName;
	public Label toName;
	public Label slot;
	public Label marchSize;
	public Button toXYBtn;
	public Button select;
	public Label line;
	public Label updateTime;
	/// <summary>
	/// Message this row displays; each updateData call replaces it.
	/// </summary>
	public PBMsgRallySocket.PBMsgRallySocket rallyData;
	public override void Init(object param)
	{
		timeProgressBar.Init();
		timeProgressBar.thumb.setBackground ("payment_Progressbar_Orange", TextureType.DECORATION);
		timeProgressBar.SetBg ("progress_bar_bottom", TextureType.DECORATION);
		timeProgressBar.HideTips ();
		toXYBtn.OnClick = locatePos;
		select.OnClick = selectCurRally;
		// Binding runs after the bar and handlers are set up. Update reads rallyData, so the row
		// must be initialized before its first tick.
		updateData(param);
	}
	
	public override void Update()
	{
		UpdateTimeProgressBar();
	}
	
	void UpdateTimeProgressBar()
	{
		long currentTime = GameMain.unixtime();
		// Remaining time is clamped to 0 once the end has passed. The label changes only for
		// status 1 (Waiting) or 2 (Attacking). The bar shows elapsed time over the total span:
		// start 1000, end 1600 and now 1300 give 300 of 600.
		int leftTime = (int)(rallyData.endTimeStamp - currentTime);
		if (leftTime < 0)
			leftTime = 0;
		string strTime = _Global.timeFormatStr(leftTime);
		
		if (rallyData.rallyStatus == 1)
		{
			string waitSpan = "Waiting: {0}";
			updateTime.txt = string.Format (waitSpan, strTime);
		}
		
		else if (rallyData.rallyStatus == 2)
		{
			string attackSpan = "Attacking: {0}";
			updateTime.txt = string.Format (attackSpan, strTime);
		}
		
		timeProgressBar.SetValue((int)(currentTime - rallyData.startTimeStamp), rallyData.endTimeStamp - rallyData.startTimeStamp);
	}
	
	void locatePos(object clickParam)
	{
		MenuMgr.getInstance().PopMenu (string.Empty);
		int posx = _Global.INT32((clickParam as Hashtable)["x"]);
		int posy = _Global.INT32((clickParam as Hashtable)["y"]);
		
		Message.getInstance().GoToMapFromReport(posx, posy);
	}
	
	void selectCurRally(object clickParam)
	{
		MenuMgr.instance.sendNotification ("RallyRequestDetailedInfo", rallyData.rallyId);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		fromUserPhoto.Draw ();
		fromName.Draw ();
		toName.Draw ();
		timeProgressBar.Draw ();
		toXYBtn.Draw ();
		slot.Draw ();
		marchSize.Draw ();
		line.Draw ();
		select.Draw ();
		updateTime.Draw ();
		GUI.EndGroup();
		return 0;
	}
	
	public override void updateData (object param)
	{
		rallyData = param as PBMsgRallySocket.PBMsgRallySocket;
		fromUserPhoto.useTile = true;
		fromUserPhoto.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(rallyData.fromUserPhoto));
		fromName.txt =  rallyData.fromName;
		string targetName = "Target: {0}";
		toName.txt = string.Format(targetName, rallyData.toName);
		toXYBtn.txt = " (" + rallyData.toX + "," + rallyData.toY + ")";
		// The coordinates travel in the button's clickParam, and locatePos reads them back as a
		// Hashtable.
		toXYBtn.clickParam = new Boo.Lang.Hash(){{"x",rallyData.toX},{"y",rallyData.toY}};
		
		string rallySlot = "Solt: {0}/{1}";
		slot.txt = string.Format(rallySlot, rallyData.curSize, rallyData.maxSize);
		
		string marchCount = "March size: {0}/{1}";
		marchSize.txt = string.Format(marchCount, rallyData.curCount, rallyData.maxCount);
	}
	
	public override void FixedUpdate()
	{
		
	}
	
	public override void Clear()
	{
		
	}
}
