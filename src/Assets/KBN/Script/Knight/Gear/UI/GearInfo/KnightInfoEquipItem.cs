/*
 * Shows one row of an equipment list: a gear piece's icon, name, life, attack and troop limit, its
 * skill entries, and lock, rename and forge buttons. Data fills or empties the row. The
 * VisitSource setter then decides which buttons and skill rows show for the screen hosting the
 * row. SetEquipItemData applies VisitSource last, so its visibility rules win. Clicks go to
 * handlerDelegate as named actions or open ArmMenu or RenameKnightMenu. A lock click waits for a
 * network reply before flipping the Locked flag. The row registers with GestureManager in Init and
 * removes itself in OnClear.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class KnightInfoEquipItem
	: ListItem
	, ITouchable
{
	/// <summary>
	/// 道具来源类型 
	/// </summary>
	[Serializable]
	public enum VisitSourceType
	{
		BlackSmith, 
		GeneralHouse,
		Mount
	}
	
	[Serializable]
	public class UIData
	{
		public Arm arm;
		public VisitSourceType source;
		
		public UIData(Arm arm, VisitSourceType source)
		{
			this.arm = arm;
			this.source = source;
		}
	}
	
	public Button backgroundBtn;
	public Label underLineLabel;
	public KnightItemIcon itemIcon;
	public Label itemName;
	public Label itemPropLife;
	public Label itemPropAttack;
	public Label itemPropTroopsLimit;
	public Label skillBGLabel;
	public ItemSkillProperty[] skillProps;
	public Button lockBtn;
	public Button reinforceBtn;
	public Button guideReinforceBtn;
	public Label nullItemPrompt;
	public Button renameBtn;
	
	private Arm data = null;
	private Action<ITouchable> touchableActivated = null;
	
	private VisitSourceType visitSource 	= VisitSourceType.GeneralHouse;

	/// <summary>
	/// Name colour captured at the end of Init. OnRenameAction restores it when the name was not
	/// changed.
	/// </summary>
	FontColor originColor;
	
	/// <summary>
	/// InitVariables resets indexInList to 0 and visitSource to GeneralHouse, so any values set
	/// before Init are overwritten.
	/// </summary>
	public override void Init()
	{
		base.Init();
		itemIcon.Init();
		InitBackground();
		InitButton();
		LocalizeWords();
		RegisterGUIEvents();
		InitVariables();
		RegisterGesture();
		ShowBaseData(true);
		ShowSkillsData(true);
		originColor = itemName.normalTxtColor;
	}
	
	private void InitBackground()
	{
		// The background button starts 5 pixels right of the icon, is 300 wide and spans the row
		// height. For example, an icon ending at x 80 gives x 85.
		backgroundBtn.rect.x = itemIcon.rect.xMax + 5;
		backgroundBtn.rect.width = 300;
		backgroundBtn.rect.height = rect.height;
		
		if (skillBGLabel != null)
		{
			skillBGLabel.setBackground("square_black", TextureType.DECORATION);
			skillBGLabel.txt = string.Empty;
		}
	}
	
	private void InitButton()
	{
		guideReinforceBtn.setNorAndActBG("button_moreinfo_small2_normal", "button_moreinfo_small2_down");
		reinforceBtn.setNorAndActBG("Forging_button", "Forging_button_down");
	}
	
	private void LocalizeWords()
	{
		
		
	}
	
	private void InitVariables()
	{
		// indexInList selects the empty-slot image and prompt in NullEquipItemData, so it should
		// be set through IndexInList before the row is emptied.
		indexInList = 0;
		visitSource = VisitSourceType.GeneralHouse;
	}
	
	private void RegisterGUIEvents()
	{
		backgroundBtn.OnClick = DefaultOnClickBGBtn;
		lockBtn.OnClick = OnClickLockBtn;
		reinforceBtn.OnClick = OnClickReinforceBtn;
		guideReinforceBtn.OnClick = OnClickReinforceBtn;
		renameBtn.OnClick = OnClickrenameBtn;
		 
		// By default an icon click reports GearEquip_OnClickItem. SetClickItemIcon can replace
		// this handler, and it also makes this row the click parameter.
		SetClickItemIcon(new CallableAction(OnDefaultClickItemIcon));
	}
	
	private void RegisterGesture()
	{
		GestureManager.Instance().RegistTouchable(this);
	}
	
	private void UnregisterGesture()
	{
		GestureManager.Instance().RemoveTouchable(this);
	}
	
	public override void DrawItem() 
	{
		if (!visible)
			return;
		
		Convert2ScreenRect(rect);
		// Later draws paint over earlier ones, so the buttons and the empty prompt sit above the
		// background and the skill entries.
		backgroundBtn.Draw();
		underLineLabel.Draw();
		itemIcon.Draw();
		itemName.Draw();
		itemPropLife.Draw();
		itemPropAttack.Draw();
		itemPropTroopsLimit.Draw();
		if (null != skillBGLabel)
			skillBGLabel.Draw();
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; ++i)
			{
				skillProps[i].Draw();
			}
		} 
		lockBtn.Draw();
		renameBtn.Draw();
		reinforceBtn.Draw();
		guideReinforceBtn.Draw();	
		
		nullItemPrompt.Draw();
	}
	
	public override void Update()
	{
		base.Update();
		if (null != itemIcon)
			itemIcon.Update();
	}
	
	public override void OnClear()
	{
		base.OnClear();
		// After this, GestureManager no longer sends touches to the row.
		UnregisterGesture();
	}
	
	private void Convert2ScreenRect(Rect guiRect)
	{
		Vector2 leftScreen = GUIUtility.GUIToScreenPoint(new Vector2(guiRect.xMin, guiRect.yMin));
		Vector2 rightScreen = GUIUtility.GUIToScreenPoint(new Vector2(guiRect.xMax, guiRect.yMax));
	}
	
	#region ITouchable
	public override Rect GetAbsoluteRect()
	{
		return this.ScreenRect;
	}
	
	public override string GetName()
	{
		return string.Empty;
	}
	
	public override bool IsVisible()
	{
		return visible;
	}
	
	public override int GetZOrder()
	{
		return 0;
	}
	
	public override void SetTouchableActiveFunction(Action<ITouchable> activated)
	{
		touchableActivated = activated;
	}
	
	private void UpdateGestures()
	{
		if (touchableActivated != null)
			touchableActivated(this);
	}
	#endregion
	
	public override void SetRowData(System.Object obj)
	{
		// Data is filled while visitSource still holds its previous value. The source is then
		// reset to GeneralHouse and the buttons are re-evaluated. GearEquip_OnInit lets the owner
		// adjust the row afterwards.
		Data = obj;
		VisitSource = VisitSourceType.GeneralHouse;
		if(handlerDelegate != null){
			handlerDelegate.handleItemAction("GearEquip_OnInit", this);
		}
	}
	
	public override System.Object Data
	{
		[Boo.Lang.DuckTyped]
		get { return data; }
		set
		{
			// Anything that is not an Arm, including null, empties the row.
			data = value as Arm;
			if (data == null)
				NullEquipItemData();
			else
				SetEquipItemData(data);
		}
	}
	
	public override System.Object IndexInList
	{
		// The value must be a boxed int; any other type makes the unboxing cast throw
		// InvalidCastException.
		set { indexInList = (int)value; }
	}
	
	public override void SetUIData(System.Object data)
	{
		// Unlike SetRowData, this takes the source from the UIData. A non-UIData argument is
		// ignored.
		UIData uiData = data as UIData;
		if (uiData == null)
			return;
		
		Data = uiData.arm;
		VisitSource = uiData.source;
	}
	
	public override VisitSourceType VisitSource 
	{
		get  { return visitSource; }
		set
		{
			visitSource = value;
			// skillBGLabel is hidden first and only BlackSmith shows it again. For BlackSmith and
			// GeneralHouse the forge button is first shown and then overridden by IsCanArmOperate,
			// so the check decides its final state. Mount also hides the skill entries.
			if (null != skillBGLabel)
				skillBGLabel.SetVisible(false);
			switch(visitSource)
			{
				case VisitSourceType.BlackSmith:
				{
					lockBtn.SetVisible(true);
					renameBtn.SetVisible(true);
					if (null != skillBGLabel)
						skillBGLabel.SetVisible(true);
					reinforceBtn.SetVisible(true);
					guideReinforceBtn.SetVisible(false);
					reinforceBtn.SetVisible(GearSysController.IsCanArmOperate());
					break;
				}
				case VisitSourceType.GeneralHouse:
				{
					lockBtn.SetVisible(false);
					renameBtn.SetVisible(true);
					reinforceBtn.SetVisible(true);
					guideReinforceBtn.SetVisible(false);
					reinforceBtn.SetVisible(GearSysController.IsCanArmOperate());
					break;	
				}
				case VisitSourceType.Mount:
				{
					lockBtn.SetVisible(false);
					renameBtn.SetVisible(false);
					reinforceBtn.SetVisible(false);
					guideReinforceBtn.SetVisible(false);
					ShowSkillsData(false);
					break;
				}
			}
			
			itemIcon.itemIsInKnight.SetVisible(visitSource == VisitSourceType.BlackSmith);
		}
	}
	
	public override void SetClickItemIcon(Boo.Lang.ICallable del)
	{
		itemIcon.SetOnClickDelegate(del);
		// Makes this row the click parameter for the icon's button.
		itemIcon.itemBackgroundBtn.clickParam = this;
	}
	
	private void OnDefaultClickItemIcon()
	{
		if(handlerDelegate != null){
			handlerDelegate.handleItemAction("GearEquip_OnClickItem", this);
		}
	}
	
	private void NullEquipItemData()
	{
		itemIcon.Data = null;
		if (visitSource == VisitSourceType.GeneralHouse)
		{
			// indexInList indexes the empty-slot image and prompt tables, so it must stay within
			// their bounds. Only GeneralHouse rows get these placeholders.
			itemIcon.SetNullItemIcon(GearSysHelpUtils.NullEquipImageNames[indexInList]);
			nullItemPrompt.txt = KBN.Datas.getArString(GearSysHelpUtils.NullEquipPrompts[indexInList]);
		}
		itemName.txt = string.Empty;
		ShowBaseData(false);
		ShowSkillsData(false);
		lockBtn.SetVisible(false);
		reinforceBtn.SetVisible(false);
		guideReinforceBtn.SetVisible(false);
		renameBtn.SetVisible(false);
		nullItemPrompt.SetVisible(true);
	}
	
	private void SetEquipItemData(Arm data)
	{		
		// 设置图片
		itemIcon.Data = data;
		
		// 设置姓名
		if(string.IsNullOrEmpty(data.RemarkName))
		{
			// With no custom name, the localisation key is built from the GDS ID; for example,
			// GDSID 5 gives gearName.g5. A custom name is shown in Gold3.
			itemName.txt = KBN.Datas.getArString("gearName.g" + data.GDSID);
		}else{
			itemName.txt = data.RemarkName;
			itemName.SetNormalTxtColor(FontColor.Gold3); 
		}
		
		ShowBaseData(true);
		
		// Life and attack are computed from the GDS ID, star level and tier level, then passed
		// through GetShowData for display. Troop limit uses only the GDS ID and star level and is
		// shown unchanged.
		double life = (double)GearManager.Instance().GetArmLife(data.GDSID, data.StarLevel, data.TierLevel);
		life = GearManager.Instance().GetShowData(life);
		GearSysHelpUtils.SetItemProp(itemPropLife, (int)Constant.GearProp.GP_Type.BloodAdd, (object)life);
		
		double atk = (double)GearManager.Instance().GetArmAttack(data.GDSID, data.StarLevel, data.TierLevel);
		atk = GearManager.Instance().GetShowData(atk);
		GearSysHelpUtils.SetItemProp(itemPropAttack, (int)Constant.GearProp.GP_Type.AtkAdd, (object)atk);
		
		int troopLimit = GearManager.Instance().GetArmTroop(data.GDSID, data.StarLevel);
		GearSysHelpUtils.SetItemProp(itemPropTroopsLimit, (int)Constant.GearProp.GP_Type.TroopAdd, (object)troopLimit);
		
		ShowSkillsData(true);
		SetSkillData(data);
		
		// 设置道具是否上锁
		SetItemLocked(data.Locked);
		
		nullItemPrompt.SetVisible(false);
		
		// Reapplies the current source so its button, lock and skill-background visibility
		// override the state set above.
		VisitSource = visitSource;
	}
	
	private void SetSkillData(Arm data)
	{
		if (null == skillProps){
			return;
		}
		
		int i = 0;
		
		// 清空技能属性条显示
		for (i = 0; i < skillProps.Length; ++i)
		{
			skillProps[i].ArmData = null;
			skillProps[i].Data = null;
		}
		
		// 设置技能属性
		if(data != null){
			i = 0;
			// 两个技能按顺序存储,默认开光等级为0
			foreach(KeyValuePair<int, ArmSkill> item in data.ArmSkills)
			{
				// Skills beyond the number of entries are dropped. Entries are filled in the
				// enumeration order of ArmSkills.
				if (i >= skillProps.Length){
					return;
				}
				//把装备的基本数据赋给技能条目
				skillProps[i].ArmData = data;
				//把技能数据赋给技能条目
				skillProps[i].Data = item.Value;
				// Positions below the star level are lit. For example, StarLevel 1 with two skills
				// lights the first entry and leaves the second unlit.
				skillProps[i].SetPropLabelLight(i < data.StarLevel);
				i++;
			}
		}
	}
	
	private void ShowBaseData(bool show)
	{
		itemPropLife.SetVisible(show);
		itemPropAttack.SetVisible(show);
		itemPropTroopsLimit.SetVisible(show);
	}
	
	private void ShowSkillsData(bool show)
	{
		if (null != skillProps)
		{
			for (int i = 0; i < skillProps.Length; ++i)
			{
				skillProps[i].SetVisible(show);
			}
		}
		
		if (null != skillBGLabel)
			skillBGLabel.SetVisible(show);
	}
	
	private void SetItemLocked(bool locked)
	{
		string texName = "Equipment_unlocked";
		if (locked)
			texName = "Equipment_lock";
		
		lockBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture(texName, TextureType.BUTTON);
	}
	
	public override void SetOnClickBGBtn(Boo.Lang.ICallable del)
	{
		// Replaces the default handler. The callable receives the click argument wrapped in a
		// one-element array, and clickParam is set to this row.
		backgroundBtn.OnClick = new Action<object>(delegate(object param) { del.Call(new object[] { param }); });
		backgroundBtn.clickParam = this;
	}
	
	private void DefaultOnClickBGBtn()
	{	
		// 传回据界面的
		if(handlerDelegate != null){
			handlerDelegate.handleItemAction("GearEquip_OnClickBGBtn", this);
		}
	}
	
	private void OnClickLockBtn()
	{
		// Asks for the opposite of the current lock state. The local flag changes only in
		// ReqLockEquipOk.
		if (null != data)
			UnityNetReqLockEquip(data.PlayerID, !data.Locked);
	}
	
	public override void OnClickReinforceBtn()
	{
		if (!GearSysController.IsCanArmOperate())
			return;
		if (null == data)
			return;
		
		Hashtable edm = new Hashtable();
		if (visitSource == VisitSourceType.GeneralHouse)
		{
			// 武将界面打开武器菜单
			Arm[] arms = GearData.Instance().CurrentKnight.Arms;
			UnityScript.Lang.Array currentArms = new UnityScript.Lang.Array();
			for (int i = 0; i < arms.Length; ++i)
			{
				if (null != arms[i])
					currentArms.Push(arms[i]);
			}
			int index = 0;
			for (index = 0; index < currentArms.Count; ++index)
			{
				if (currentArms[index] == data)
					break;
			}
			
			edm["currentarm"] = index;
			edm["arms"] = currentArms;
			edm["disableGacha"] = true;
		}
		else if (visitSource == VisitSourceType.BlackSmith)
		{
			// indexInList is used as the position within the sorted arms of this gear's category.
			// Gacha stays enabled only for the Treasure category.
			edm["currentarm"] = indexInList;
			var arms = GearManager.Instance().GearWeaponry.GetSortArmsByType(data.Category);
			edm["arms"] = arms.ToArray();
			edm["disableGacha"] = data.Category != (int)BlackArmType.Treasure;
		}
		
		// For Mount, the menu receives an empty table.
		MenuMgr.getInstance().PushMenu("ArmMenu", edm, string.Empty);
	}
	
	public override void OnClickrenameBtn()
	{
		// kid falls back to 0 when the icon has no gear piece. OnRenameAction receives the new
		// name and whether it changed.
		int kid = itemIcon.Data == null ? 0 : itemIcon.Data.PlayerID;
		var name = itemName.txt;

		MenuMgr.getInstance().PushMenu("RenameKnightMenu", 
		                               new Boo.Lang.Hash(){
			{ "type", "equip" },
			{ "kid", kid },
			{ "name", name },
			{ "act", new Action<string,bool>(OnRenameAction)}
		}, "trans_zoomComp");
	}

	private void UnityNetReqLockEquip(int itemUniqId, bool locked)
	{
		Hashtable request = new Hashtable();
		// The lock state is sent as 1 or 0.
		request.Add("uniqId", itemUniqId);
		if (locked)
			request.Add("lock", 1);
		else
			request.Add("lock", 0);
		
		UnityNet.ReqGearLockEquip(request, ReqLockEquipOk, ReqLockEquipError);
	}
	
	private void ReqLockEquipOk(HashObject result)
	{
		KBN._Global.Log("ReqLockEquipOk");
		// Flips the local flag instead of reading the result, matching the opposite state that
		// OnClickLockBtn requested. The owner is then told the new state.
		data.Locked = !data.Locked;
		SetItemLocked(data.Locked);
		if(handlerDelegate != null){
			handlerDelegate.handleItemAction("GearEquip_OnReqLock", data.Locked);
		}
	}
	
	private void ReqLockEquipError(string msg, string errorCode)
	{
		KBN._Global.Log("ReqLockEquipError.errorCode:" + errorCode);
		if (errorCode.Equals("UNKNOWN"))
		{
		}
	}
	
	public override void OnPopOver()
	{
		backgroundBtn.OnPopOver();
		if (null != skillBGLabel)
			skillBGLabel.OnPopOver();
		underLineLabel.OnPopOver();
		itemIcon.OnPopOver();
		itemName.OnPopOver();
		lockBtn.OnPopOver();
		renameBtn.OnPopOver();
		reinforceBtn.OnPopOver();
		guideReinforceBtn.OnPopOver();
		// Runs after every child has handled OnPopOver.
		TryDestroy(this);
	}

	void OnRenameAction(string name, bool isChange)
	{
		itemName.txt = name;
		// A changed name is shown in Gold3; otherwise the colour captured in Init comes back.
		if(isChange) itemName.SetNormalTxtColor(FontColor.Gold3);
		else  itemName.SetNormalTxtColor(originColor);
	}
}
