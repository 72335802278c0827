/*
 * Shows one troop-training queue entry. SetRowData takes a Barracks.TrainInfo and sets the texts,
 * the icon, the progress range and the button handlers. It also picks one of two looks: a boosted
 * look with the ratio label and orange decorations when ratio is above zero, and a plain look with
 * the ratio button otherwise. Update refreshes the remaining time and the progress every frame
 * once training has started. Draw shows either the running-training controls or the waiting text,
 * depending on whether startTime has passed. Cancel goes to Barracks, and speed-up opens
 * SpeedUpMenu with the same record.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using KBN;

[System.Serializable ]
public class TrainItem : ListItem
{
	public Label trainTime;	
	public Label leftTime;
	protected Barracks.TrainInfo troopInfo;
	public Label owned;
	public Label seperateLine;
	public Button btnCancel;
	public ProgressBar progress;
	public SimpleLabel wait;
	[SerializeField]
	private Label l_ratio;
	[SerializeField]
	private Label l_progressShine;
	[SerializeField]
	private Label ratioBackground1;
	[SerializeField]
	private Label ratioBackground2;
	public	SimpleButton ratioBtn;
	public SimpleLabel ratioIcon;

	protected bool bWait;

	/// <summary>
	/// Only sets captions, textures and flat button borders. Per-row content waits for SetRowData,
	/// and the ratio button starts hidden until SetRowData decides whether to show it.
	/// </summary>
	public override void Init()
	{
		btnCancel.txt = Datas.getArString("Common.Cancel");
		btnSelect.txt = Datas.getArString("Common.Speedup");
		if (ratioBackground1 != null) ratioBackground1.setBackground("Orange_AndDown_gradient", TextureType.DECORATION);
		if (ratioBackground2 != null) ratioBackground2.setBackground("Brown_Gradients", TextureType.DECORATION);
		if (l_progressShine != null) l_progressShine.setBackground("Progress_Glow", TextureType.DECORATION);
		seperateLine.setBackground("between line_list_small", TextureType.DECORATION);
		progress.setBackground("progress_bar_bottom",TextureType.DECORATION);
		icon.useTile = true;
		
		btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normalnew", TextureType.BUTTON);
		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_downnew", TextureType.BUTTON);
		btnSelect.mystyle.border.left = 0;
		btnSelect.mystyle.border.right = 0;
		btnSelect.mystyle.border.top = 0;
		btnSelect.mystyle.border.bottom = 0;
		ratioBtn.SetVisible(false);
		ratioIcon.SetVisible(false);
		ratioBtn.OnClick = new System.Action(MoveCityDialog);
	}
	
	void UseBonusTroopItem(){
		MyItems.instance().Use(2501);
	}
	
	/// <summary>
	/// Sets up the shared confirm dialog's size and captions before pushing it. Confirming calls
	/// UseBonusTroopItem, which uses item 2501 through MyItems.
	/// </summary>
	void MoveCityDialog(){
        string strContent =Datas.getArString("ConscriptHotKey.Confirm");
        ConfirmDialog cf = MenuMgr.getInstance().getConfirmDialog();
        cf.setLayout(600,450);
        cf.setTitleY(0);
        cf.setContentRect(70, 80 ,0 , 100 );
        cf.setButtonText(Datas.getArString("Common.OK_Button"),Datas.getArString("Common.Cancel"));
		MenuMgr.getInstance().PushConfirmDialog(strContent, string.Empty, delegate(System.Object param) { UseBonusTroopItem(); }, null, true, 2501, 1);
	}
	
	public override void SetRowData( System.Object data )
	{
		// Uses an as-cast, so data must be a Barracks.TrainInfo; anything else leaves troopInfo
		// null and the next line throws.
		troopInfo = data as Barracks.TrainInfo;
		//icon do not need to set,since it's set in the base class based on the order
		//set text to text area
		title.SetFont(FontSize.F_18,FontType.EDGE);
	
		title.txt = troopInfo.itemName;
		owned.txt = Datas.getArString("Common.Train") + ":" + troopInfo.quant; 
		//set Onclick button's param and OnClick method
		
		btnSelect.clickParam = troopInfo;
		btnSelect.OnClick = new System.Action<object>(delegate(System.Object param) {
		});

		btnCancel.SetVisible(troopInfo.canCancel);
		if (troopInfo.ratio > 0) 
		{
			ratioBackground1.SetVisible(true);
			ratioBackground2.SetVisible(true);
			l_progressShine.SetVisible(true);

			// Puts the owned label left of the ratio label with a 10 px gap; for example, a ratio
			// x of 400 and an owned width of 100 give x 290.
			owned.rect.x = l_ratio.rect.x - owned.rect.width - 10;
			l_ratio.txt = "x" + troopInfo.ratio;
			l_ratio.rect.width = 70;
			progress.thumb.setBackground("payment_Progressbar_Orange", TextureType.DECORATION);
			title.SetNormalTxtColor(FontColor.FC6);
			// The expected multiplier is 1 plus the barracks tech value scaled by 0.0001, so a
			// tech value of 2000 gives 1.2. The buff icon appears only when the record's ratio
			// differs from it.
			var num2 = Barracks.instance().GetTechGetIncreaseNumOfBarracks () * 0.0001f + 1;
			if (troopInfo.ratio - num2 != 0)   owned.image = TextureMgr.instance().LoadTexture("buff_i2501",TextureType.ICON);
			ratioBtn.SetVisible(false);
			ratioIcon.SetVisible(false);
		}
		else
		{
			ratioBackground1.SetVisible(false);
			ratioBackground2.SetVisible(false);
			l_progressShine.SetVisible(false);
			
			owned.rect.x = 430;
	
			l_ratio.txt = null;
			owned.image = null;
			progress.thumb.setBackground("progress_bar2_rate", TextureType.DECORATION);
			title.SetNormalTxtColor(FontColor.FC8);
			ratioBtn.SetVisible(true);
			
			ratioIcon.SetVisible(true);
		}
		btnCancel.OnClick = new System.Action<object>(CancelTrain);
		// These assignments replace the empty handler set earlier, so Select opens the speed-up
		// menu.
		btnSelect.OnClick = new System.Action<object>(SpeedUp);
		bWait = troopInfo.startTime > GameMain.unixtime();
		//set text:remainTime and totalTime
		trainTime.txt = _Global.timeFormatStr(troopInfo.needed);
		// The troop sprite tile is looked up by "ui_" plus the item type.
		string itemURL = "ui_" + troopInfo.itemType;
		//load troop photo icon and trainning status
		this.icon.tile = TextureMgr.instance().UnitSpt().GetTile(itemURL);
		//setProgress
		progress.Init(troopInfo, 0, troopInfo.needed);
		// Before training starts, Draw shows the description holding the total training time
		// instead of the progress bar.
		description.txt= trainTime.txt;
		wait.txt = Datas.getArString("OpenBarracks.TroopsWaitTraining");
	}
	
	public override void SetTrainInfo(Barracks.TrainInfo info)
	{ 
		troopInfo = info; 
	}

	public override int Draw()
	{
		// A row with no record draws nothing.
		if (troopInfo == null)
			return 0;
		GUI.BeginGroup(rect);

		// Chosen each frame against the current unix time, so a queued entry switches to the
		// progress view by itself once its start time passes.
		if (troopInfo.startTime <= GameMain.unixtime())
		{
			if (ratioBackground1 != null) ratioBackground1.Draw();
			if (ratioBackground2 != null) ratioBackground2.Draw();
			if (l_ratio != null) l_ratio.Draw();
			if (l_progressShine != null) l_progressShine.Draw();

			//draw train info
			btnSelect.Draw();
			progress.Draw();
			leftTime.Draw();
		}
		else
		{
			description.Draw();	
			wait.Draw();
		}
		title.Draw();
		icon.Draw();	
		owned.Draw();	
		btnCancel.Draw();
		seperateLine.Draw();
		ratioBtn.Draw();
		ratioIcon.Draw();
		GUI.EndGroup();
		// Returns -1, unlike the 0 most other Draw methods here return.
		return -1;
	}
	
	public override void CancelTrain(System.Object param)
	{
		// After Barracks removes the training, the callback sends the "cancel_trian" notification
		// through MenuMgr.
		System.Action uiCancelTrain = delegate() {MenuMgr.getInstance().sendNotification("cancel_trian", null);};
		Barracks.instance().removeTraining(troopInfo.id,troopInfo.cityId,troopInfo.itemType,troopInfo.quant,troopInfo.endTime,troopInfo.startTime,troopInfo.needed,new CallableAction(uiCancelTrain));
	}
	
	public void SpeedUp(System.Object param)
	{		
		MenuMgr.getInstance().PushMenu("SpeedUpMenu", troopInfo, "trans_zoomComp");
	}
	
	public override void Update()
	{
		if (troopInfo != null && troopInfo.startTime <= GameMain.unixtime())
		{
			// Progress runs from 0 to needed, so the value is the time already spent; for example,
			// needed 600 with 150 remaining sets it to 450.
			long leftTimeNum = troopInfo.timeRemaining;
			leftTime.txt = _Global.timeFormatStr(leftTimeNum);
			progress.SetCurValue(troopInfo.needed -  troopInfo.timeRemaining);
		}
		else
		{
			// While the entry is still waiting, or has no record, the ratio button and icon are
			// hidden. Nothing here shows them again, so they return only through the next
			// SetRowData.
			ratioBtn.SetVisible(false);
			ratioIcon.SetVisible(false);
		}	
	}
}
