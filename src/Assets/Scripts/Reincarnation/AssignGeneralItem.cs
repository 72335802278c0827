/*
 * A list row showing one general with portrait, name, level, salary and an Assign button.
 * SetRowData reads a Hashtable row and takes either the Ava-unit knight path or the city-general
 * path, then sets up the button for that path. On the city path, a confirmed assignment closes the
 * menu, shows a toast and refreshes an open GeneralMenu.
 */
using UnityEngine;
using System.Collections;
using KBN;
using Boo.Lang;

[System.Serializable]
public class AssignGeneralItem : GeneralReincarnationInfo
{
	public KBN.Label bgLabel;
	public KBN.Label separateLine;
	public KBN.Label salaryLabel;

	public override void Init()
	{
		// Sets the divider's background and fixes its height at 4.
		separateLine.setBackground("between line_list_small", TextureType.DECORATION);
		separateLine.rect.height = 4;
	}
	
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		bgLabel.Draw();
		icon.Draw();
		description.Draw();
		btnSelect.Draw();
		salaryLabel.Draw();
		separateLine.Draw();
		// Base items are drawn last, inside the group, so their coordinates are relative to rect.
		base.prot_drawItems();
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData(object data)
	{
		int curCityOrder = GameMain.instance().getCurCityOrder();
		var h = data as Hashtable;
		// 주력부대 장수인지 판단
		var isAvaKnight = h.ContainsKey("ava") 
				&& object.Equals(h["ava"], true);
		var k = _Global.INT32(h["kid"]);
		icon.useTile = true;
		icon.tile = TextureMgr.instance().GeneralSpt().GetTile(isAvaKnight 
				? KBN.GameMain.Ava.Units.GetKnightTextureName(k) 
				: General.getGeneralTextureName(h["name"] as string, curCityOrder));
		var lv = _Global.INT32(h["level"]);

		title.txt = isAvaKnight 
				? KBN.GameMain.Ava.Units.GetKnightShowName(k) 
				: KBN.General.singleton.getKnightShowName(h["name"] as string, curCityOrder);
		description.txt = Knight.GetShowerLevel(lv);

		// Ava knights show no salary; city generals show the salary followed by a localized
		// suffix.
		salaryLabel.txt = isAvaKnight
				? string.Empty
				: h["salary"] + " " + KBN.Datas.getArString("Generals.Ghr");
				
		btnSelect.txt = KBN.Datas.getArString("Common.Assign");
		
		if (isAvaKnight)
		{
			// The closure captures k, so the click requests assignment of this row's knight.
			btnSelect.OnClick = new System.Action<object>(delegate(object param) {
				KBN.GameMain.Ava.Units.RequestAvaGeneralAssign(k);
				MenuMgr.getInstance().PopMenu(string.Empty);
			});
		}
		else
		{
			btnSelect.OnClick = new System.Action<object>(delegate(object param) {
				General.instance().assignJob((int)h["pos"],
						_Global.INT32(h["kid"]), new CallableDelegate(delegate {
					MenuMgr xxx = MenuMgr.getInstance();
					xxx.PopMenu(string.Empty, "trans_pop");
					xxx.PushMessage(KBN.Datas.getArString("ToastMsg.General_ASSIGNOK"));
	
					var generalMenu = xxx.getMenu("GeneralMenu") as GeneralMenu;
					if (generalMenu)
					{
						generalMenu.positionList.SetData(General.instance().getLeaders());
						generalMenu.generalTab.setListData(General.instance().getGenerals());
					}
				}));
			});
		}

		// The star-level flag for this level goes to the base class.
		var isStar = Knight.IsStarLevel(lv);
		base.SetData(isStar);
	}
}
