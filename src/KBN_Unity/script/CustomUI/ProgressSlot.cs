/*
 * Draws one row of a queue list: a progress bar with the time left on a QueueItem, a title, up to
 * three prestige stars, up to four buff icons, a main action button and an extra button. Init
 * binds the item and lays out every rect for the current resolution. UpdateData is then called
 * repeatedly to recompute the remaining time, title text, button textures and bar width, and Draw
 * renders everything inside one GUI group. Clicks are dispatched on the item's btnAction and
 * extraBtnAction strings. Init must run before UpdateData, Draw or the click handlers, because
 * they all read the bound element.
 */
using System;
using UnityEngine;
using System.Collections;
using KBN;

[System.Serializable]
public class ProgressSlot : ListItem
{
	public ProgressBar  progressBar;
	
	public int level;
	public string buildingName;
	
	public Button btnExtra;
	
	public Label l_star1;
	public Label l_star2;
	public Label l_star3;
	
	public SimpleLabel l_buff1;
	public SimpleLabel l_buff2;
	public SimpleLabel l_buff3;
	public SimpleLabel l_buff4;
	
	/// <summary>
	/// Shows the "x&lt;ratio&gt;" multiplier beside a barracks title; its position and width are
	/// set in priv_updateTitleText and priv_leaveBlank.
	/// </summary>
	[SerializeField] private Label l_ratio;
	private QueueItem element;

	/// <summary>
	/// Frame-time accumulator for chenckUpdateCarmotState. It starts at 2, so the first call fires
	/// at once.
	/// </summary>
	float timmer  = 2;
	/// <summary>
	/// Counts refresh requests sent by this slot. Once it passes 3, no more are sent, which caps
	/// them at four; the shown code never resets it.
	/// </summary>
	int reqCount = 0;

	/// <summary>
	/// Static and overwritten by every Init, so it holds the item bound most recently by any slot.
	/// </summary>
	[NonSerialized]
	public static QueueItem carmotElement;
	
	public override void Awake(){
		base.Awake();
		btnSelect.OnClick = new System.Action<object>(buttonHandler);btnExtra.OnClick = new System.Action<object>(extraButtonHandler);
	}
	
	public override int Draw ()
	{		
		GUI.BeginGroup(rect);
		// Feeds the bar the value last computed by Init or UpdateData.
		progressBar.SetRemainingValue((float)timeRemaining);
		progressBar.Draw();
		l_buff1.Draw();
		l_buff2.Draw();
		l_buff3.Draw();
		l_buff4.Draw();
		title.Draw();
		btnSelect.Draw();
		// Unlike the other widgets, btnExtra is tested for a Unity null before drawing.
		if(btnExtra) btnExtra.Draw();
		l_ratio.Draw();
		l_star1.Draw();
		l_star2.Draw();
		l_star3.Draw();

		GUI.EndGroup();
		return -1;
	}

	[NonSerialized]
	static int STAR_WIDTH = 25,STAR_OFFSET = 14;
	private int timeRemaining;

	/// <summary>
	/// True after clearElement or once the item flags itself for removal from the bar.
	/// </summary>
	public override bool willBeRemoved() {
		return element == null || element.willBeRemoveFromBar;
	}

	public override void UpdateData ()
	{
		// The title is built here, before timeRemaining is recomputed below, so it uses the value
		// left from the previous call or from Init.
		priv_updateTitleText();
		updateBuffIcons();

		btnSelect.SetVisible(element.showSpeedUp);
		btnExtra.SetVisible(element.showExtraButton);
		
		TextureMgr tmInst = TextureMgr.instance();
		
		timeRemaining = (int)element.timeRemaining;
		if(element.classType == QueueType.MARCH) {
			MarchVO mavo = element as MarchVO;
			if((mavo.marchStatus == MarchStatus.Marching) || (mavo.marchStatus == MarchStatus.Retreated)
				|| (mavo.marchStatus == MarchStatus.AtDestination)){
				timeRemaining = (int)element.timeRemaining;
			}
				
			// For research and CARMOT marches on the move, the time left is taken from server unix
			// times. For example, with marchUnixTime 1000, destinationUnixTime 1600 and now 1300,
			// it gives 300 left on a bar maximum of 600.
			if(mavo.marchType == MarchType.Research || mavo.marchType == MarchType.CARMOT) {
				if(mavo.marchStatus == MarchStatus.Marching || mavo.marchStatus == MarchStatus.Retreated) {
					int timeoutFlg = 0;
					long preTime1 = 0;
					long preTime2 = 0;
					if(timeoutFlg == 0) {
						preTime1 = KBN._Global.INT64(mavo.marchUnixTime);
						preTime2 = KBN._Global.INT64(mavo.destinationUnixTime);
					}

					long currentTime = KBN.GameMain.unixtime();
					long marchTime;
					
					if(mavo.marchStatus == MarchStatus.Retreated) {
						marchTime = (long)(preTime2 - currentTime);
					} else {
						marchTime = (long)(preTime2 - currentTime);
					}

					timeRemaining = (int)(marchTime);
					// Past the destination time, the value is clamped to 0, the time text is
					// hidden and a throttled data refresh is requested.
					if(timeRemaining <= 0) {
						progressBar.SetMaxValue(100);
						timeRemaining = 0;
						element.showTime = false;
						if(timeoutFlg < 2)
							chenckUpdateCarmotState();
						
					} else {
						progressBar.SetMaxValue((float)(preTime2 - preTime1));
						element.showTime = true;
					}
				}
			}
		}

		
		// The brown speed-up textures go to marches and to research items labelled with the
		// "Manage" string. Research items labelled "Speedup" get the green ones. Textures load
		// only when the current background name differs, so repeated calls don't reload them. The
		// current background must be non-null; Init sets it.
		if(!string.IsNullOrEmpty(element.btnStr)) {
			if(element.classType == QueueType.MARCH
				|| (element.classType == QueueType.RESEARCH_ITEM && element.btnStr == KBN.Datas.getArString("Common.ManageButton"))) {
				if(System.String.Compare(this.btnSelect.mystyle.normal.background.name,
					"button_speed_up_Brown_normal") != 0) {
					Texture2D texture = 
							tmInst.LoadTexture("button_speed_up_Brown_normal" , TextureType.BUTTON);
					btnSelect.mystyle.normal.background = texture;						
					texture = 
							tmInst.LoadTexture("button_speed_up_Brown_down" , TextureType.BUTTON);
					btnSelect.mystyle.active.background = texture;					
				}
					
				btnSelect.txt = element.btnStr;
			} else if(!string.IsNullOrEmpty(element.btnStr)
				&& element.btnStr == KBN.Datas.getArString("Common.Speedup")
				&& element.classType == QueueType.RESEARCH_ITEM) {
				if(System.String.Compare(this.btnSelect.mystyle.normal.background.name,
					"button_speed up_green_normal") != 0) {
					Texture2D texture = 
							tmInst.LoadTexture("button_speed up_green_normal" , TextureType.DECORATION);
					btnSelect.mystyle.normal.background = texture;						
					texture = 
							tmInst.LoadTexture("button_speed up_green_down" , TextureType.DECORATION);
					btnSelect.mystyle.active.background = texture;					
				}
					
				btnSelect.txt = element.btnStr;
			}
			
		}
		// The "operate" label gets the green textures whatever the item's class type.
		if(element.btnStr == KBN.Datas.getArString("Newresource.march_button_operate")
			&& System.String.Compare(this.btnSelect.mystyle.normal.background.name,
				"button_speed up_green_normal") != 0) {
			Texture2D texture = 
					tmInst.LoadTexture("button_speed up_green_normal" , TextureType.DECORATION);
			btnSelect.mystyle.normal.background = texture;						
			texture = 
					tmInst.LoadTexture("button_speed up_green_down" , TextureType.DECORATION);
			btnSelect.mystyle.active.background = texture;					
		}

		if(!string.IsNullOrEmpty(element.btnStr))
			btnSelect.txt = element.btnStr;
		
		// The pressed texture is reloaded on every call. The normal texture switches between Stop
		// and Survey by comparing against the localized "Stop" text.
		if(!string.IsNullOrEmpty(element.extraBtnStr)) {
			Texture2D texture = 
				tmInst.LoadTexture("March_down",
					TextureType.BUTTON);
			btnExtra.mystyle.active.background = texture;
			
			if(element.extraBtnStr == KBN.Datas.getArString("Common.Stop")) {
				if(btnExtra.mystyle.normal.background == null
					|| System.String.Compare(btnExtra.mystyle.normal.background.name,
							"March_Stop") != 0) {
					texture = 
						tmInst.LoadTexture("March_Stop",
							TextureType.BUTTON);
					btnExtra.mystyle.normal.background = texture;
				}
			} else {
				if(btnExtra.mystyle.normal.background == null
					|| System.String.Compare(btnExtra.mystyle.normal.background.name,
							"March_Survey") != 0) {
					texture = 
						tmInst.LoadTexture("March_Survey",
							TextureType.BUTTON);
					btnExtra.mystyle.normal.background = texture;
				}
			}
		}

		// Without a speed-up button the bar spans the whole row. With one, it ends 2 pixels past
		// the button's left edge. Marches lose the extra button's width because their bar starts
		// after it; for example, on the small layout 545 - 57 gives 488.
		if(!element.showSpeedUp) {
			progressBar.rect.width = rect.width;
			if(element.classType == QueueType.MARCH &&
				btnExtra) progressBar.rect.width = rect.width - btnExtra.rect.width;	
		} else {
			progressBar.rect.width = btnSelect.rect.x + 2;
			if(element.classType == QueueType.MARCH &&
				btnExtra) progressBar.rect.width = btnSelect.rect.x + 2- btnExtra.rect.width;			
			
		}
		
	}

	/// <summary>
	/// Throttles refresh requests while a march is overdue. Frame time accumulates and a delayed
	/// seed update fires every 2 seconds, for example at calls where timmer reaches 2.0, then again
	/// about 2 seconds later, up to four times in total.
	/// </summary>
	public override void chenckUpdateCarmotState() {
		if(reqCount > 3) return;
		timmer += Time.deltaTime;
		if(timmer>=2) {
			timmer = 0;
			reqCount++;
			GameMain.instance().dealyCallUpdateSeed(1);

		}
	}

	/// <summary>
	/// The ratio always comes from the first entry of the barracks queue, whichever item this slot
	/// shows. A non-empty titleStr takes precedence over the class-type formats below, and the
	/// gathering text is blanked when no time is shown.
	/// </summary>
	void priv_updateTitleText() {
		var queue = Barracks.instance().Queue;
		Barracks.TrainInfo tInfo = queue.First();
		float ratio = 0;
		if(tInfo != null) ratio = tInfo.ratio;

		float minWidth = 0,maxWidth = 0;
		string timeStr = KBN._Global.timeFormatStr(timeRemaining);
		//set title.txt
		if(!string.IsNullOrEmpty(element.titleStr)) {
			if(element.showTime) title.txt = element.titleStr + " " + timeStr;
			else { 
				if(element.titleStr == KBN.Datas.getArString("Newresource.march_gathering")) {
					title.txt = string.Empty;
				} else title.txt = element.titleStr;
			}
		} else {
			if(element.classType == QueueType.BARRACK
				|| element.classType == QueueType.WALL) {
				int count = 0;
				if(element.classType == QueueType.BARRACK) count = (element as Barracks.TrainInfo).quant;
				else count = (element as Walls.TrainInfo).quant;
				//显示 兵 数和 + 倍数
				if(element.classType == QueueType.BARRACK) {
					if(ratio > 0) {
						// Measures "Name (count", puts l_ratio right after it, then pads with
						// spaces so the closing ")" lands past the ratio text.
						title.txt = element.itemName + " (" + count;
						title.mystyle.CalcMinMaxWidth(new GUIContent(title.txt), out minWidth, out maxWidth);
						this.l_ratio.rect.x = this.title.rect.x + Mathf.Ceil(maxWidth);
						this.l_ratio.rect.y = this.title.rect.y;
						this.l_ratio.rect.height = this.title.rect.height;
						this.l_ratio.txt = "x" + ratio;
						title.txt =  priv_leaveBlank(l_ratio, ")") + " " + timeStr;
						this.l_ratio.SetVisible(true);
					} else {
						this.l_ratio.SetVisible(false);
						title.txt = element.itemName + " (" + count + ") " + timeStr;
					}
			 	} else {
					this.l_ratio.SetVisible(false);
					title.txt = element.itemName + " (" + count + ") " + timeStr;
				}
			} else if(element.classType == QueueType.HEAL_QUEUE) {
				HealQueue.HealQueueItem healInfo = element as HealQueue.HealQueueItem;
				int countTotal = healInfo.TotalHeal;
				title.txt = string.Format("{0} ({1}) {2}", healInfo.itemName, countTotal.ToString(), timeStr);
			} else if(level > 0) {
				title.txt = buildingName + " (" + KBN.Datas.getArString("Common.Lv")
					+ level + ") " + timeStr;
	  		} else title.txt = buildingName + " " + timeStr;


			//获取挂件建筑的声望等级
			if(element.classType == QueueType.BUILDING) {
				// The prestige lookup returns the prestige tier and the level to display. With
				// prestige 3, title.x = 25 + 2*14 + 5 = 58; star1 sits just left of the title with
				// a 5-pixel gap, and star2 and star3 sit 14 further left each. Prestige 0 puts the
				// title at x 5.
				int type = element.itemType;
				HashObject results = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(type, level);
				int prestige = (int)results["prestige"].Value;
				int trueLv = (int)results["level"].Value;
				if(prestige >= 1) {
					title.txt = buildingName + " (" + KBN.Datas.getArString("Common.Lv")
						+ trueLv + ") " + timeStr;
					title.rect.x = STAR_WIDTH + (prestige - 1) * STAR_OFFSET + 5;
					l_star1.rect.x = title.rect.x - l_star1.rect.width - 5;
					l_star2.rect.x = l_star1.rect.x - STAR_OFFSET;
					l_star3.rect.x = l_star2.rect.x - STAR_OFFSET;
				}
				else title.rect.x = 5;
				l_star1.SetVisible(prestige >= 1);
				l_star2.SetVisible(prestige >= 2);
				l_star3.SetVisible(prestige >= 3);
			}
		}
	}

	/// <summary>
	/// The local MarchVO shadows the field. Only marches gathering resources, other than Detective
	/// ones, with a buff list show icons; other marches hide all four, and non-march items keep
	/// whatever visibility Init set.
	/// </summary>
	public override void updateBuffIcons() {
		MarchVO element = this.element as MarchVO;
		if(this.element.classType == QueueType.MARCH && element != null) {
			if(element.marchStatus == MarchStatus.Resource && element.marchType != MarchType.Detective && element.buffs != null) {
				float xMax = progressBar.rect.xMax;
				l_buff1.SetVisible(element.buffs.Count > 0);
				l_buff2.SetVisible(element.buffs.Count > 1);
				l_buff3.SetVisible(element.buffs.Count > 2);
				l_buff4.SetVisible(element.buffs.Count > 3);
				// Icons are right-aligned to the bar's right edge. With 2 buffs of width w,
				// l_buff1 sits at xMax-2w and l_buff2 at xMax-w; icons past the count stay hidden.
				l_buff1.rect.x = xMax - element.buffs.Count * l_buff1.rect.width;
				l_buff2.rect.x = xMax - (element.buffs.Count - 1) * l_buff1.rect.width;
				l_buff3.rect.x = xMax - (element.buffs.Count - 2) * l_buff1.rect.width;
				l_buff4.rect.x = xMax - (element.buffs.Count - 3) * l_buff1.rect.width;
				if(element.buffs.Count > 0)
					l_buff1.tile = MarchBuffItem.GetBuffTileByItemId(element.buffs[0]);
				if(element.buffs.Count > 1)
					l_buff2.tile = MarchBuffItem.GetBuffTileByItemId(element.buffs[1]);
				if(element.buffs.Count > 2)
					l_buff3.tile = MarchBuffItem.GetBuffTileByItemId(element.buffs[2]);
				if(element.buffs.Count > 3)
					l_buff4.tile = MarchBuffItem.GetBuffTileByItemId(element.buffs[3]);
			} else {
				l_buff1.SetVisible(false);
				l_buff2.SetVisible(false);
				l_buff3.SetVisible(false);
				l_buff4.SetVisible(false);
			}
		}
	}
	
	/// <summary>
	/// Resets button textures, hides stars, ratio and buffs, then lays out the row.
	/// </summary>
	public override void Init(QueueItem updateData) {
		this.element = updateData;
		ProgressSlot.carmotElement = updateData;
		
		this.buildingName = updateData.itemName;
		this.level = updateData.level;

		btnSelect.txt = KBN.Datas.getArString("Common.Speedup");
		
		TextureMgr tmInst = TextureMgr.instance();
		Texture2D texture = 
				tmInst.LoadTexture("button_speed up_green_normal" , TextureType.DECORATION);
		btnSelect.mystyle.normal.background = texture;
		
		texture = 
				tmInst.LoadTexture("button_speed up_green_down" , TextureType.DECORATION);
		btnSelect.mystyle.active.background = texture;

		l_star1.mystyle.normal.background = tmInst.LoadTexture("icon_quest_recommend", TextureType.ICON);
		l_star2.mystyle.normal.background = tmInst.LoadTexture("icon_quest_recommend", TextureType.ICON);
		l_star3.mystyle.normal.background = tmInst.LoadTexture("icon_quest_recommend", TextureType.ICON);
		l_star1.SetVisible(false);
		l_star2.SetVisible(false);
		l_star3.SetVisible(false);

		l_ratio.SetVisible(false);
		l_buff1.useTile = true;
		l_buff2.useTile = true;
		l_buff3.useTile = true;
		l_buff4.useTile = true;
		l_buff1.SetVisible(false);
		l_buff2.SetVisible(false);
		l_buff3.SetVisible(false);
		l_buff4.SetVisible(false);
		// Buff icons are made square using rect.height as it was before this method resets the
		// height further down.
		l_buff1.rect = new Rect(0, 0, rect.height, rect.height);
		l_buff2.rect = new Rect(0, 0, rect.height, rect.height);
		l_buff3.rect = new Rect(0, 0, rect.height, rect.height);
		l_buff4.rect = new Rect(0, 0, rect.height, rect.height);

		priv_updateTitleText();
		updateBuffIcons();

		if(!string.IsNullOrEmpty(updateData.btnStr))
			btnSelect.txt = updateData.btnStr;
		if(!string.IsNullOrEmpty(updateData.extraBtnStr)) {
			texture = 
				tmInst.LoadTexture("March_down",
					TextureType.BUTTON);
			btnExtra.mystyle.active.background = texture;
			if(updateData.extraBtnStr == KBN.Datas.getArString("Common.Stop"))
				btnExtra.mystyle.normal.background = tmInst.LoadTexture("March_Stop",
					TextureType.BUTTON);
			else  btnExtra.mystyle.normal.background = tmInst.LoadTexture("March_Survey",
					TextureType.BUTTON);
		}

		// There are two fixed size sets. March and portal-material rows are wider, and their bar
		// and title shift right by the extra button's width.
		if(KBN._Global.IsLargeResolution()) {
			btnExtra.rect.width = 68;
			if(element.classType == QueueType.MARCH || element.classType == QueueType.PORTAL_MATERIAL){
				rect.width = 933;
				progressBar.rect.x = btnExtra.rect.width;
				if(title) title.rect.x = btnExtra.rect.width + 6;
			} else {
				
				progressBar.rect.x = 0;
				if(title) title.rect.x = 6;
				rect.width = 865;
			}
			title.SetFont(FontSize.Size50);
			title.rect.width = 510;
			btnSelect.SetFont(FontSize.Size50);
			btnSelect.rect.width = 170;
			btnSelect.rect.x = rect.width - btnSelect.rect.width;
		}else {
			btnExtra.rect.width = 57;
			if(element.classType == QueueType.MARCH || element.classType == QueueType.PORTAL_MATERIAL){
				rect.width = 545;
				progressBar.rect.x = btnExtra.rect.width;
				if(title) title.rect.x = btnExtra.rect.width + 6;
			} else {
				
				progressBar.rect.x = 0;
				if(title) title.rect.x = 6;
				rect.width = 490;
			}	
			
			title.SetFont(FontSize.Size22);
			title.rect.width = 380;
			btnSelect.SetFont(FontSize.Size24);
			btnSelect.rect.width = 110;
			btnSelect.rect.x = rect.width - btnSelect.rect.width;
		}

		// The row height equals the extra button's width (68 or 57), and the extra button is made
		// square to match.
		rect.height = btnExtra.rect.width;

		if(btnSelect) btnSelect.rect.x = rect.width - btnSelect.rect.width;
		// For example, a small-layout march gets 545 - 110 - 57 = 378.
		progressBar.rect.width = rect.width - btnSelect.rect.width - progressBar.rect.x;
		progressBar.rect.height = rect.height;
		btnSelect.rect.height = rect.height;
		title.rect.height = rect.height;
		this.l_ratio.rect.y = this.title.rect.y;
		this.l_ratio.rect.height = this.title.rect.height;
		btnExtra.rect.height = btnExtra.rect.width;
		// The bar runs from 0 to the full duration, and the time left starts at that full duration
		// until the first UpdateData.
		progressBar.Init(updateData, 0f, updateData.endTime - updateData.startTime);
		this.timeRemaining = (int)(updateData.endTime - updateData.startTime);
	}
	
	public override void changeBackground(Texture2D _background)
	{
		// A null texture leaves the current thumb background in place.
		if(_background)
			progressBar.thumb.mystyle.normal.background = _background;
	}

	/// <summary>
	/// Asks for confirmation before recalling. Only marches get a dialog, with CARMOT marches using
	/// their own text; for other items nothing is shown. The yes callback recalls the march and
	/// then closes the dialog.
	/// </summary>
	void GoHome() {
		ConfirmDialog confirmDialog = KBN.MenuMgr.instance.getConfirmDialog();
		confirmDialog.setLayout(600, 380);
		confirmDialog.setTitleY(120);
		confirmDialog.setButtonText(KBN.Datas.getArString("Common.OK_Button"),KBN.Datas.getArString("Common.Cancel"));
		System.Action<object> yes = delegate(object param) {
			GoHomeAction();
			confirmDialog.close();
		};

		if(element.classType == QueueType.MARCH) {
			MarchVO marchVO = element as MarchVO;
			if(marchVO != null && marchVO.marchType == MarchType.CARMOT)
				KBN.MenuMgr.instance.PushConfirmDialog(KBN.Datas.getArString("CarmotMarch.ReturnConfirm"), "",
					yes, null);
			else 
				KBN.MenuMgr.instance.PushConfirmDialog(KBN.Datas.getArString("ResearchCollect.CancelNotice"), "",
					yes, null);
		}
	}

	void GoHomeAction() {
		MarchVO marchVO = element as MarchVO;
		// Assumes the element is a MarchVO.
		RallyPoint.instance().recall(marchVO.marchId, marchVO.marchType, marchVO.cityId, null);
	}
	
	protected override void buttonHandler (object clickParam)
	{
		// Clicks are ignored while the speed-up button is hidden. An action string that matches
		// none of the cases below opens SpeedUpMenu.
		if(element.showSpeedUp) {
			string buttonAction = element.btnAction;
			if(buttonAction == "RECALL") {
				GoHomeAction();
			}else if(buttonAction == "GOHOME") {
				GoHome();
			}else if(buttonAction == "OPENREWARD") {
				MarchVO marchVO = element as MarchVO;
				March.instance().openSurveyReward(marchVO, marchVO.marchId
					, marchVO.marchType, marchVO.cityId
					, new CallableAction(o => March.instance().surveyError(o as HashObject)));
			}else if(buttonAction == "JUMPTOCASAL") {
				int cityId = GameMain.instance().getCurCityId();
				// Opens the castle menu at toolbar index 2 with the building info at slot (0, 0).
				Building.BuildingInfo bInfo = Building.instance().buildingInfo
												(0, 0);
				HashObject param = new HashObject(new Boo.Lang.Hash(){
					{"toolbarIndex", 2}, {"infor", bInfo}
				});
				MenuMgr.getInstance().PushMenu("NewCastleMenu", param);
			}else if(buttonAction == "OPERATE") {
				MenuMgr.getInstance().PushMenu("CollectSpeedUpMenu", element, "trans_zoomComp");
			}else {
				MenuMgr.getInstance().PushMenu("SpeedUpMenu", element, "trans_zoomComp");
			}
		}	
	}
		
	protected override void extraButtonHandler (object clickParam)
	{	
		// The actions below assume the element is a MarchVO, and an unrecognized action does
		// nothing.
		if(element.showExtraButton) {
			MarchVO marchVO = element as MarchVO;
			string buttonAction = element.extraBtnAction;
			if(buttonAction == "SURVEY") {
				March.instance().startSurvey(marchVO ,marchVO.marchId
					, marchVO.marchType, marchVO.cityId, new CallableAction(o => March.instance().surveyError(o as HashObject)));
			}else if(buttonAction == "CANCEL") {
				ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
				confirmDialog.setLayout(600, 320);
				confirmDialog.setContentRect(70 ,75 ,0 ,140);
				confirmDialog.setButtonText(KBN.Datas.getArString("Common.Confirm"),KBN.Datas.getArString("Common.Close_Button") );
				System.Action<object> yes = delegate(object param) {
					March.instance().cancelSurvey(marchVO, marchVO.marchId
						, marchVO.marchType, marchVO.cityId, null);
					confirmDialog.close();
				};
				MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString("MessagesModal.CancelSurvey"), 
													string.Empty, yes, null);
			}else if(buttonAction == "RALLY_CANCEL"){
				UnityNet.rallyCancel(marchVO.rallyId, null, null);
			}
		}
	}
	
	public override QueueItem getElement()
	{
		return element;
	}
	
	/// <summary>
	/// After this call, willBeRemoved returns true. The method always returns null.
	/// </summary>
	public override QueueItem clearElement()
	{
		this.element = null;
		return null;
	}

	/// <summary>
	/// Pads the title with spaces until the measured width of text plus endStr reaches the right
	/// end of l_fill's text, then stretches l_fill to end at that point. For example, with l_fill.x
	/// 200 and a text width of 30 the target is 230; if the padded title measures 236, l_fill's
	/// width becomes 36. If either string is null, the title is returned unchanged.
	/// </summary>
	string priv_leaveBlank(Label l_fill,string endStr) {
		if(endStr == null || l_fill.txt == null) return title.txt;
		string txt = title.txt;
		float blankArea = 0,min,max;
		min = max = 0;
		l_fill.mystyle.CalcMinMaxWidth(new GUIContent(l_fill.txt), out min, out max);
		blankArea = max + l_fill.rect.x;
		float temp = 0;
		while(temp < blankArea) {
			txt += " ";
			title.mystyle.CalcMinMaxWidth(new GUIContent(txt + endStr), out min, out temp);
		}
		l_fill.rect.width = temp - l_fill.rect.x;
		return txt + endStr;
	}
}
