/*
 * Shows one museum event as a list row: the reward item's name, icon and quantity, a scroll list
 * of the pieces the event needs, a claim counter, a countdown to the end time, and a new-event
 * marker. Init must run first because it wires the background button and groups the reward widgets
 * into componentEvent. SetRowData then fills every widget from a KBN.EventEntity and decides
 * whether the event has already ended. Update refreshes the countdown, and DrawItem paints the row
 * each frame. The new-event marker is a PlayerPrefs flag keyed by event id that is shared between
 * SetRowData, ClickBg and isPoint.
 */
using System;
using UnityEngine;
using Boo.Lang;
using KBN;

[Serializable]
public class MuseumListItem : ListItem
{
	/// <summary>
	/// Unix seconds at which the event closes, copied from data.endTime in SetRowData.
	/// </summary>
	private long endTime;
	/// <summary>
	/// Time of the last countdown refresh. It starts at 0, so the first Update after SetRowData
	/// always writes the label.
	/// </summary>
	private long oldTime;
	private long presentTime;
	private bool isEventOver;
	private int eventId;
	
	public Label l_name;
	public Label l_time;
	public Label point;
	public Label l_claimed;
	public SimpleButton bgButton;
	
	public ItemPic itemPic;
	public Label itemDes;
	public Label itemName;
	public Label itemRewardNum;
	public Label iconChangeState;
	public Label itemPeekIcon;
	public Button itemPeekButton;
	
	
	public ComposedUIObj componentEvent;
	public ComposedUIObj componentBg;
	
	public Label icon_Clone;
	public Label jiahao_clone;
	public Label Endslabel;
	
	public override int getId { get{ return this.eventId; } }
	
	private KBN.EventEntity data;
	
	public ScrollList scroll;
	public MuseumIconItem item;
	[NonSerialized]
	public static int ITEMCOUNT;
	
	public Texture2D satisfied;
	public Texture2D unsatisfied;
	
	public MuseumBuilding menu;
	
	
	/// <summary>
	/// True for events that show no countdown: tab above 10, or an endTime of 0. For example, tab 3
	/// with endTime 0 gives true, and tab 3 with endTime 5000 gives false. With no data it gives
	/// false.
	/// </summary>
	private bool IsArt()
	{
		bool flag;
		if (this.data != null)
		{
			flag = this.data.tab > 10;
			if (!flag)
			{
				flag = this.data.endTime == 0;
			}
		}
		else
		{
			flag = false;
		}
		return flag;

	}
	
	public override void Init()
	{
		ITEMCOUNT = -1;
		this.l_name.Init();
		this.l_time.Init();
		this.point.Init();
		this.l_claimed.Init();
		item.Init();
		this.scroll.Init(item);
		
		this.itemPic.Init();
		this.itemDes.Init();
		this.itemName.Init();
		this.itemRewardNum.Init();
		this.itemPeekIcon.Init();
		this.itemPeekIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon",TextureType.DECORATION);
		this.itemPeekButton.Init();
		
		this.bgButton.Init();
		
		bgButton.OnClick = ClickBg;
		
		this.Endslabel.txt = KBN.Datas.getArString("Common.End") + ":";
		// Grouping these widgets lets DrawItem draw the reward block in one call.
		componentEvent.component = new UIObject[]{itemPic,itemRewardNum,iconChangeState,itemPeekIcon,itemPeekButton};
	}
	
	private void ClickBg()
	{
		MuseumListItem museumListItem = this;
		
		// Setting the flag to 0 clears the new-event marker, so isPoint turns false and the marker
		// hides right after the menu opens.
		PlayerPrefs.SetInt("MuseumPointId_"+eventId, 0);
		MenuMgr.getInstance().PushMenu("MuseumEventListMenu", data,"trans_zoomComp");
		this.point.SetVisible(museumListItem.isPoint());
	}
	
	
	public override void SetRowData(object param)
	{
		MuseumListItem museumListItem = this;
		// param must be a KBN.EventEntity. Otherwise data is null and the next lines throw.
		this.data = param as KBN.EventEntity;
		l_time.SetVisible(!museumListItem.IsArt());    
		Endslabel.SetVisible(!museumListItem.IsArt());  
		endTime = data.endTime;
		eventId = data.id;
		// The flag is only created when it is absent, so an event starts with its marker shown,
		// and a later 0 set by ClickBg survives row rebuilds.
		if(!PlayerPrefs.HasKey("MuseumPointId_"+eventId))
			PlayerPrefs.SetInt("MuseumPointId_"+eventId, 1);
		this.itemPeekButton.OnClick = new System.Action(OnPeekInsideButtonNEW);
		this.scroll.Clear();
		ITEMCOUNT = data.pieces.Count;
		this.scroll.SetData(data.pieces);
		this.itemPic.SetId(data.itemId);
		
		int itemCategory = (int)KBN.MyItems.GetItemCategoryByItemId(data.itemId);
		data.itemCategary = itemCategory;
		
		// Categories 9 and 10 take their names from MystryChest, and category 10 uses the chest
		// level. Categories 9, 10, 5 and 11 get the peek button. All other categories use the
		// plain item name and hide the peek button.
		if(itemCategory == 9){
			this.itemName.txt = MystryChest.instance().GetChestName(data.itemId);
			
			this.l_name.txt = MystryChest.instance().GetChestName(data.itemId) +"  x" + data.itemNum;
			this.itemPeekIcon.SetVisible(true);
			this.itemPeekButton.SetVisible(true);
		}else if(itemCategory == 10){
			this.itemName.txt = Datas.getArString("Common.LevelChestName", new int[]{MystryChest.instance().GetLevelOfChest(data.itemId)});
			this.l_name.txt = Datas.getArString("Common.LevelChestName", new int[]{MystryChest.instance().GetLevelOfChest(data.itemId)}) +"  x" + data.itemNum;
			this.itemPeekIcon.SetVisible(true);
			this.itemPeekButton.SetVisible(true);		
		}else if(itemCategory == 5 || itemCategory == 11){
			this.itemName.txt =  KBN.Datas.getArString("itemName.i"+data.itemId);
			this.l_name.txt =  KBN.Datas.getArString("itemName.i"+data.itemId) +"  x" + data.itemNum;
			this.itemPeekIcon.SetVisible(true);
			this.itemPeekButton.SetVisible(true);	
		}else{
			this.itemName.txt =  KBN.Datas.getArString("itemName.i"+data.itemId);
			this.l_name.txt = KBN.Datas.getArString("itemName.i"+data.itemId) +"  x" + data.itemNum;
			this.itemPeekIcon.SetVisible(false);
			this.itemPeekButton.SetVisible(false);	
		}
		this.point.SetVisible(museumListItem.isPoint());
		if(data.canClaim)
			this.iconChangeState.mystyle.normal.background = satisfied;
		else
			this.iconChangeState.mystyle.normal.background = unsatisfied;
		
		// An event that has already ended shows "0" and stops Update from ticking.
		if(endTime > KBN.GameMain.unixtime()){
			isEventOver = false;
		}
		else{
			this.l_time.txt = "0";
			isEventOver = true;
		}
		// A limitQuantity of 0 means the count is unlimited, so only the caption is shown.
		// Otherwise the label reads, for example, "…:2/5". It gets " ..." appended when more than
		// one claim is possible and batchReward is set.
		if(data.limitQuantity != 0)
			if(KBN.Museum.singleton.ComputeClaimCount(data) > 1 && data.batchReward)
				this.l_claimed.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton") + ":"+data.changedQuantity+"/"+data.limitQuantity + " ...";
			else
				this.l_claimed.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton") + ":"+data.changedQuantity+"/"+data.limitQuantity;
		else
			this.l_claimed.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton");
	}
	
	
	private bool isPoint()
	{
		return PlayerPrefs.GetInt("MuseumPointId_"+eventId, 0) == 1;
	}
	
	public override void Update()
	{
		if(isEventOver)
			return;
		if(!isEventOver)
		{
			long curr = KBN.GameMain.unixtime();
			// Throttles the label to at most one refresh per second of unixtime. For example, with
			// endTime 1000 and curr 940, it shows timeFormatStr(60).
			if(curr - oldTime>=1)
			{
				if(endTime-curr >= 0)
				{
					this.l_time.txt = KBN._Global.timeFormatStr(endTime-curr);
					oldTime = curr;
				}
				else
				{
					// Once curr passes endTime, the label keeps its last text and Update stops
					// working for this row.
					isEventOver = true;
				}
			}
		}
	}
	
	public override void OnPeekInsideButton()
	{
		HashObject hashObjectEventItem = new HashObject ( new Hash(){{"ID",data.itemId},{"Category",data.itemCategary},{"inShop",true}} );
		MenuMgr.getInstance ().PushMenu ( "ChestDetail",hashObjectEventItem ,"trans_zoomComp");
	}
	
	/// <summary>
	/// When the chest drops exactly one gear, this builds a level-1 Arm preview from GearManager
	/// and sends it as an "OnShowTip" notification. In any other case, including chest data that
	/// isn't found, it opens the ChestDetail menu through OnPeekInsideButton.
	/// </summary>
	public override void OnPeekInsideButtonNEW()
	{
		HashObject hashObjectEventItem = new HashObject ( new Hash(){{"ID",data.itemId},{"Category",data.itemCategary},{"inShop",true}} );
		
		ChestDetailDisplayData chestDetail = ChestDetailDisplayData.CreateWithHashObject( hashObjectEventItem );
		PBData.PBMsgResMystryChest.ChestData chestItem = MystryChest.instance ().GetChestItemRawData(chestDetail.Id);
		if ( chestItem != null )
		{
			System.Collections.Generic.List<int> itemGearList = chestItem.gearDrop;
			if ( ( itemGearList != null )&&( itemGearList.Count == 1 ) )   //单件的道具需要显示最终道具
			{
				int tGDSID = itemGearList[0];
				
				Arm arm = new Arm();
				// GDSID must be set before GetArmSkill and GetArmType, because both read it from
				// the arm.
				arm.GDSID = tGDSID;
				arm.Skills = GearManager.Instance().GetArmSkill(arm);
				arm.Category = GearManager.Instance().GetArmType(arm);
				arm.Rare = GearManager.Instance ().GetPureArmRare(tGDSID);
				arm.TierLevel = GearManager.Instance ().GetPureArmRare(tGDSID);
				arm.Setid = GearManager.Instance().getSetid(tGDSID);
				arm.Threesetattribute = GearManager.Instance().GetThreesetattribute(tGDSID);
				arm.Fivesetattribute = GearManager.Instance().GetFivesetattribute(tGDSID);
				arm.SkillLevel = 1;
				arm.IsShowBase = arm.Category == 6;
				arm.ArmIsParseValid = true;
				
				this.OnShowItem(arm);
				return;
			}
		}
		
		this.OnPeekInsideButton();
	}
	
	private void OnShowItem(Arm arm)
	{
		MenuMgr.getInstance().sendNotification("OnShowTip", (object)arm );	
	}
	
	public override void OnClear()
	{
		base.OnClear ();
		scroll.Clear ();
	}
	
	public override void DrawItem()
	{
		this.componentBg.Draw();
		this.componentEvent.Draw();
		this.l_claimed.Draw();
		this.l_name.Draw();
		this.l_time.Draw();
		this.point.Draw();
		this.scroll.Draw();
		// While the MuseumBuilding menu is current and its isCanTimeCounter is true, the
		// background button is not drawn, so the row cannot be clicked. The menu field is
		// refreshed here as a side effect.
		if(MenuMgr.getInstance().GetCurMenuName() == "MuseumBuilding")
		{
			menu = MenuMgr.getInstance().GetCurMenu()  as MuseumBuilding;
			if(menu  != null && menu.isCanTimeCounter)
			{
				
			}
			else
				this.bgButton.Draw();
		}
		else
			this.bgButton.Draw();
	}
}
