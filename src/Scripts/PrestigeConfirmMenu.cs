/*
 * Pop-up that confirms a building prestige upgrade. OnPush receives a Building.BuildingInfo, loads
 * the building's prestige image and star count, fills the description and warning with the
 * building name, and lists two bonus rows, one for the next level and one for the highest level of
 * the next prestige tier. Confirming starts the upgrade for the building's type, level and slot,
 * then switches to MainChrom. Any animation sprite cloned for the image is destroyed in OnPopOver.
 */
#pragma warning disable 1591

using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class PrestigeConfirmMenu : PopMenu
{
	/// <summary>
	/// Image rects picked in _UpdateData by building type: tall for types 0, 8 and 14, wall for
	/// type 19, FAT1 for type 3, and FAT for the rest.
	/// </summary>
	static UnityEngine.Rect BIMG_RECT_TALL = new UnityEngine.Rect(47, 90, 220, 220);
	static UnityEngine.Rect BIMG_RECT_FAT = new UnityEngine.Rect(47, 70, 220, 220);
	static UnityEngine.Rect BIMG_RECT_FAT1 = new UnityEngine.Rect(47, 80, 220, 220);
	static UnityEngine.Rect BIMG_RECT_WALL = new UnityEngine.Rect(55, 120, 220, 164);
	
	public Label l_Title;
	
	public Label l_Line;
	
	public Label l_Description;
	
	public Label l_Img;
	
	public Label l_bgImg;
	
	public Label l_Gain;
	
	public Label l_Star1;
	
	public Label l_Star2;
	
	public Label l_Star3;
	
	public Label l_bgDark;
	
	public Label l_bgDarkTiao;
	
	public ScrollList scroll;
	
	public PrestigeDescItem item;
	
	public Label l_ConfirmTips;
	
	public Button btnCancel;
	
	public Button btnPrestige;
	
	private UnityEngine.GameObject m_animationSprClone;
	
	private Building.BuildingInfo m_buildingInfo;
	
	public override void Init()
	{
		base.Init();
		((SimpleUIObj)(this.l_Title)).txt = KBN.Datas.getArString("Common.Prestige");
		((SimpleUIObj)(this.l_Gain)).txt = KBN.Datas.getArString("Prestige.Bonuses");
		((SimpleUIObj)(this.l_Line)).mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);
		((SimpleUIObj)(this.l_bgDark)).mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		((SimpleUIObj)(this.l_bgDarkTiao)).mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);
		((SimpleUIObj)(this.l_Star1)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		((SimpleUIObj)(this.l_Star2)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		((SimpleUIObj)(this.l_Star3)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		((SimpleUIObj)(this.btnCancel)).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnCancel)).mystyle.onNormal.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnCancel)).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnPrestige)).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnPrestige)).mystyle.onNormal.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnPrestige)).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
		((SimpleUIObj)(this.btnCancel)).txt = KBN.Datas.getArString("Common.Cancel");
		((SimpleUIObj)(this.btnPrestige)).txt = KBN.Datas.getArString("Common.Prestige");
		((UIObject)(this.btnCancel)).OnClick = new System.Action(this.OnCancel);
		((UIObject)(this.btnPrestige)).OnClick = new System.Action(this.OnPrestige);
		// The list rows are PrestigeDescItem copies fed with the HashObjects built in OnPush.
		this.scroll.Init(((ListItem)(this.item)));
	}
	
	public override void Update()
	{
		this.scroll.Update();
	}
	
	public override void DrawItem()
	{
		this.l_Title.Draw();
		this.l_Line.Draw();
		this.l_bgImg.Draw();
		this.l_Img.Draw();
		this.l_Description.Draw();
		this.l_bgDark.Draw();
		this.l_bgDarkTiao.Draw();
		this.l_Gain.Draw();
		this.l_ConfirmTips.Draw();
		this.l_Star1.Draw();
		this.l_Star2.Draw();
		this.l_Star3.Draw();
		this.btnCancel.Draw();
		this.btnPrestige.Draw();
		this.scroll.Draw();
	}
	
	public override void OnPush(object param)
	{
		this.m_buildingInfo = param as Building.BuildingInfo;
		// A param that is not a BuildingInfo leaves the field null and returns, so nothing on the
		// menu is refilled.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, this.m_buildingInfo)) return ;
		// _UpdateData runs before the description is set here, so the text assigned below replaces
		// what it wrote.
		this._UpdateData();
		string str;
		str = KBN.Datas.getArString("Prestige.BuildingModalDesc");
		str = str.Replace("{0}", this.m_buildingInfo.buildName);
		((SimpleUIObj)(this.l_Description)).txt = str;
		string strWarning;
		strWarning = KBN.Datas.getArString("Prestige.ModalWarning");
		strWarning = strWarning.Replace("{0}", this.m_buildingInfo.buildName);
		((SimpleUIObj)(this.l_ConfirmTips)).txt = strWarning;
		UnityScript.Lang.Array arrInfo;
		arrInfo = new UnityScript.Lang.Array();
		string strBonus;
		strBonus = KBN.Datas.getArString("Prestige.LevelXBonus");
		HashObject curPrestigeData;
		// The current prestige tier comes from the building's current real level. The next tier's
		// last level (maxLevel) is then looked up from that tier plus 1.
		curPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(this.m_buildingInfo.typeId, this.m_buildingInfo.curLevel);
		int curPrestigeLv;
		curPrestigeLv = KBN._Global.INT32(curPrestigeData["prestige"]);
		int nextLevel;
		// For example, at level 10 in tier 1, nextLevel is 11 and maxLevel is the highest level of
		// tier 2. Both rows below show two stars.
		nextLevel = this.m_buildingInfo.curLevel + 1;
		int maxLevel;
		maxLevel = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getMaxLevelOfThisPrestige(this.m_buildingInfo.typeId, curPrestigeLv + 1);
		HashObject nextPrestigeData;
		nextPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(this.m_buildingInfo.typeId, nextLevel);
		HashObject maxPrestigeData;
		maxPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(this.m_buildingInfo.typeId, maxLevel);
		strBonus = strBonus.Replace("{0}", (string)("" + (object)nextPrestigeData["level"].Value));
		string strNextDesc;
		strNextDesc = Building.instance().getNextLevelDescription(this.m_buildingInfo.typeId, this.m_buildingInfo.curLevel);
		HashObject infoNext;
		// Every row carries the next tier (curPrestigeLv + 1) as its star count for
		// PrestigeDescItem.
		infoNext = new HashObject(new Boo.Lang.Hash() {{"prestige", curPrestigeLv + 1}, {"lvBonus", strBonus}, {"lvDesc", strNextDesc}});
		arrInfo.Push(infoNext);
		strBonus = KBN.Datas.getArString("Prestige.LevelXBonus");
		strBonus = strBonus.Replace("{0}", (string)("" + (object)maxPrestigeData["level"].Value));
		// This passes maxLevel - 1, just as the first row passes curLevel for curLevel + 1, so the
		// same next-level lookup describes maxLevel.
		strNextDesc = Building.instance().getNextLevelDescription(this.m_buildingInfo.typeId, maxLevel - 1);
		HashObject infoMax;
		infoMax = new HashObject(new Boo.Lang.Hash() {{"prestige", curPrestigeLv + 1}, {"lvBonus", strBonus}, {"lvDesc", strNextDesc}});
		arrInfo.Push(infoMax);
		this.scroll.SetData(arrInfo);
		this.scroll.ResetPos();
	}
	
	void _UpdateData()
	{
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.m_buildingInfo, null))
		{
			string strPrefix;
			// The image name is a prefix chosen by the current city order and building type,
			// joined to the prestige image name for the current level.
			strPrefix = Building.instance().getPrefixOfBuildingImgName(((int)GameMain.instance().getCurCityOrder()), this.m_buildingInfo.typeId);
			string strFileName;
			strFileName = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeImgName(this.m_buildingInfo.typeId, this.m_buildingInfo.curLevel);
			strFileName = strPrefix + strFileName;
			UnityEngine.Texture2D texture;
			texture = null;
			// Type 19 uses a still building texture. Every other type loads an animation sprite
			// prefab, clones it, and uses the main texture of its first child's material.
			if (this.m_buildingInfo.typeId == 19)
			{
				texture = TextureMgr.instance().LoadTexture(((string)(strFileName)), TextureType.BUILDING);
			}
			else
			{
				this.m_animationSprClone = TextureMgr.instance().loadAnimationSprite(((string)(strFileName)), "Building");
				if (this.m_animationSprClone != null)
				{
					// The clone is kept in m_animationSprClone so OnPopOver can destroy it.
					this.m_animationSprClone = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.m_animationSprClone);
					texture = this.m_animationSprClone.transform.GetChild(0).renderer.material.mainTexture as UnityEngine.Texture2D;
				}
			}
			((SimpleUIObj)(this.l_Img)).mystyle.normal.background = texture;
			if (this.m_buildingInfo.typeId == 0 || this.m_buildingInfo.typeId == 8 || this.m_buildingInfo.typeId == 14) ((UIObject)(this.l_Img)).rect = BIMG_RECT_TALL; else if (this.m_buildingInfo.typeId == 19) ((UIObject)(this.l_Img)).rect = BIMG_RECT_WALL; else if (this.m_buildingInfo.typeId == 3) ((UIObject)(this.l_Img)).rect = BIMG_RECT_FAT1; else ((UIObject)(this.l_Img)).rect = BIMG_RECT_FAT;
			HashObject nextPrestigeData;
			nextPrestigeData = KBN.GameMain.GdsManager.GetGds<GDS_Building>().getPrestigeDataFromRealLv(this.m_buildingInfo.typeId, this.m_buildingInfo.curLevel + 1);
			int nextPrestige;
			// Stars count the next level's prestige tier. For example, a tier of 2 shows stars 1
			// and 2 and hides star 3.
			nextPrestige = KBN._Global.INT32(nextPrestigeData["prestige"]);
			((UIObject)(this.l_Star1)).SetVisible(nextPrestige >= 1);
			((UIObject)(this.l_Star2)).SetVisible(nextPrestige >= 2);
			((UIObject)(this.l_Star3)).SetVisible(nextPrestige >= 3);
			string strDesc;
			strDesc = ((SimpleUIObj)(this.l_Description)).txt;
			strDesc.Replace("{building name}", this.m_buildingInfo.buildName);
			((SimpleUIObj)(this.l_Description)).txt = strDesc;
		}
	}
	
	public override void OnPrestige()
	{
		// The upgrade is started from the current level and slot, and the menu stack then switches
		// straight to MainChrom instead of just popping this pop-up.
		Building.instance().upgradeAction(this.m_buildingInfo.typeId, this.m_buildingInfo.curLevel, this.m_buildingInfo.slotId);
		MenuMgr.getInstance().SwitchMenu("MainChrom", null);
	}
	
	public override void OnCancel()
	{
		MenuMgr.getInstance().PopMenu("");
	}
	
	public override void OnPopOver()
	{
		// Destroying the clone here pairs with the Instantiate in _UpdateData, and clearing the
		// scroll drops the bonus rows.
		if (this.m_animationSprClone != null) UnityEngine.Object.Destroy(this.m_animationSprClone.gameObject);
		this.scroll.Clear();
	}
}
#pragma warning restore 1591
