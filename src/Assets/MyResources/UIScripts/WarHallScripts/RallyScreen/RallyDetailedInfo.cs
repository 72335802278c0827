/*
 * Detail panel for one rally, hosted by a NavigatorController. It shows the initiator and target
 * with clickable coordinates, a time bar, slot and march counts, a scrolling list of partners and
 * a join button. Init wires the buttons and creates the partner list, so it must come before
 * OnPush, which reads a RallyDetailedData and its socket message. Update ticks the timer each
 * frame. popedFunc destroys the partner rows, and both the back button and removal of the shown
 * rally send the RallyDetailedInfoBack notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class RallyDetailedInfo : UIObject {
	/// <summary>
	/// Navigator hosting this panel, kept from Init.
	/// </summary>
	NavigatorController nc;
	public KBN.RallyDetailedData detailedData;
	public PBMsgRallySocket.PBMsgRallySocket rallyData;
	//BACK BUTTON
	public Button btnBack;
	//TARGET ROW
	public Label toName;
	//INITIATOR ROW
	public Label fromName;
	//PROGRESS BAR
	public Button toXYBtn;
	public Button fromXYBtn;
	public ProgressBarWithBg timeProgressBar;
	public Label updateTime;
	//SUMMARY
	public Label toUserPhoto;
	public Label slot;
	public Label marchSize;
	public Label toUserName;
	public ScrollView scrollView;
	public Label line;
	public Label backGround;
	public Button btnJion; 
	public RallyParnerInfoItem parnerInfoItem;
	/// <summary>
	/// Holds every partner row created by SetParnerList, so that Clear can destroy them.
	/// </summary>
	public List<RallyParnerInfoItem> rallyParnerInfoItems;
	#region init
	public override void Init(NavigatorController nc)
	{
		this.nc = nc;
		//DELEGATE
		btnBack.OnClick = backToRallyPanel;
		btnJion.OnClick = jionRally;
		btnJion.txt = Datas.getArString("WarHall.Jion");
		toXYBtn.OnClick = locatePos;
		fromXYBtn.OnClick = locatePos;
		
		//PROGRESSBAR
		timeProgressBar.Init();
		timeProgressBar.thumb.setBackground ("payment_Progressbar_Orange", TextureType.DECORATION);
		timeProgressBar.SetBg ("progress_bar_bottom", TextureType.DECORATION);
		timeProgressBar.HideTips ();
		rallyParnerInfoItems = new List<RallyParnerInfoItem> ();
	}
	#endregion
	#region user action delegate method
	public override void OnPush (object param)
	{
		detailedData = param as RallyDetailedData;
		rallyData = detailedData.pBMsgRallySocket;
		toUserPhoto.useTile = true;
		toUserPhoto.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(detailedData.toUserPhoto));
		toUserName.txt = "(" + detailedData.toAllianceName + ")" + detailedData.toUserName;
		string targetName = "Initator: {0}";
		fromName.txt = string.Format(targetName, rallyData.fromName);
		targetName = "Target: {0}";
		toName.txt = string.Format(targetName, rallyData.toName);
		toXYBtn.txt = " (" + rallyData.toX + "," + rallyData.toY + ")";
		// Boo.Lang.Hash derives from Hashtable, which is how locatePos reads x and y back from the
		// click parameter.
		toXYBtn.clickParam = new Boo.Lang.Hash(){{"x",rallyData.toX},{"y",rallyData.toY}};
		fromXYBtn.txt = " (" + rallyData.fromX + "," + rallyData.fromY + ")";
		fromXYBtn.clickParam = new Boo.Lang.Hash(){{"x",rallyData.fromX},{"y",rallyData.fromY}};
		
		string rallySlot = "Solt: {0}/{1}";
		slot.txt = string.Format(rallySlot, rallyData.curSize, rallyData.maxSize);
		
		string marchCount = "March size: {0}/{1}";
		marchSize.txt = string.Format(marchCount, rallyData.curCount, rallyData.maxCount);
		SetParnerList ();
		
		int userID = GameMain.singleton.getUserId ();
		// Joining is disabled for the initiator and for any user already in the partner
		// dictionary, which is keyed by user id.
		if (userID == rallyData.fromUserId || detailedData.partnerInfos.ContainsKey (userID)) {
			btnJion.SetDisabled(true);
			btnJion.changeToGreyNew();
		}
		else
		{
			btnJion.SetDisabled(false);
			btnJion.changeToGreenNew();
		}
	}
	protected override void pushedFunc (NavigatorController nc,UIObject prevObj)
	{
		
	}
	
	protected override void popedFunc (NavigatorController nc, UIObject prevObj)
	{
		Clear ();
	}
	
	public override void SetParnerList ()
	{
		Dictionary<int, RallyPartnerInfo> parnerInfos = detailedData.partnerInfos;
		// scrollView is initialized again on each call. Then one row per partner is instantiated,
		// recorded in rallyParnerInfoItems and added.
		scrollView.Init ();
		foreach (KeyValuePair<int, RallyPartnerInfo> pair in parnerInfos) {
			RallyParnerInfoItem newItem = (RallyParnerInfoItem)Instantiate (parnerInfoItem);
			rallyParnerInfoItems.Add (newItem);
			newItem.Init (pair.Value);
			scrollView.addUIObject (newItem);
		}
		scrollView.AutoLayout ();
		scrollView.MoveToTop ();
	}
	#endregion
	#region basic funcion
	public override int Draw()
	{
		// Inside the group, child rects are relative to rect. The background is drawn first so
		// everything else paints over it.
		GUI.BeginGroup (rect);
		backGround.Draw ();
		scrollView.Draw ();
		btnBack.Draw ();
		toName.Draw ();
		fromName.Draw ();
		toXYBtn.Draw ();
		fromXYBtn.Draw ();
		timeProgressBar.Draw ();
		updateTime.Draw ();
		toUserPhoto.Draw ();
		slot.Draw ();
		marchSize.Draw ();
		toUserName.Draw ();
		line.Draw ();
		btnJion.Draw ();
		GUI.EndGroup ();
		return 0;
	}
	
	public override void Update()
	{
		scrollView.Update ();
		UpdateTimeProgressBar();
	}
	void UpdateTimeProgressBar()
	{
		long currentTime = GameMain.unixtime();
		// Remaining time is clamped to 0 once the end has passed. Status 1 shows Waiting and 2
		// shows Attacking; any other status leaves the previous text. The bar gets elapsed time
		// against the total span: start 1000, end 1600 and now 1300 give 300 of 600, with 300
		// left.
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
	//BACK FUNCTION
	void backToRallyPanel(object clickParam)
	{
		// Goes back only by sending a notification; nothing is popped or cleared here.
		MenuMgr.instance.sendNotification ("RallyDetailedInfoBack", null);
	}
	void jionRally(object clickParam)
	{
		// Opens MarchMenu aimed at the initiator's coordinates, with the relief march type and
		// this rally's id.
		MenuMgr.getInstance ().PushMenu ("MarchMenu", new Boo.Lang.Hash() {{ "x", rallyData.fromX }, { "y", rallyData.fromY }, { "type", (int)march_t.action_t.MARCH_RELIEF },{"rallyId",rallyData.rallyId}}, "trans_zoomComp");
	}
	public override void rallyDataRemove (int removeRallyId)
	{
		// Only the removal of the rally on display triggers the back path.
		if (removeRallyId == rallyData.rallyId)
			backToRallyPanel (null);
	}
	void locatePos (object clickParam)
	{
		// The current menu is popped before the map moves to the coordinates stored in the
		// button's clickParam.
		MenuMgr.getInstance ().PopMenu (string.Empty);
		int posx = _Global.INT32 ((clickParam as Hashtable) ["x"]);
		int posy = _Global.INT32 ((clickParam as Hashtable) ["y"]);
		Message.getInstance ().GoToMapFromReport (posx, posy);
	}
	
	public override void Clear()
	{
		// Null entries are skipped. Each row is cleared before its game object is destroyed, and
		// the list is then emptied, so a repeat call does nothing.
		if (rallyParnerInfoItems == null)
			return;
		foreach (RallyParnerInfoItem i in rallyParnerInfoItems) {
			if(i == null)
				continue;
			i.Clear();
			Destroy(i.gameObject);
		}
		rallyParnerInfoItems.Clear();
	}
	#endregion
}
