/*
 * Shows the stat table and photo for one knight. By default that is GearData's CurrentKnight, or
 * the knight whose id is passed as a string to OnPush. In Init the menu registers itself with
 * GestureManager as a touchable covering a fixed 640×960 rect at z-order 1000. Every DrawItem
 * calls the activation callback that the gesture system supplied.
 */
using System;
using UnityEngine;
using NGUI=UnityEngine.GUI;
using Boo.Lang;

[System.Serializable]
public class KnightInformationPopMenu : PopMenu,ITouchable
{
	public	GearTroopTable table;
	public	KnightPhoto     photo;
	private Rect mAbsoluteRect;
	private Action<ITouchable> mActivated;
	private ICallable receiverActivated;
	
	public override void OnPush(object param)
	{
		//查看当前装备的武将
		Knight knight=GearData.Instance().CurrentKnight;
		
		//如果传入新的武将则查看新的武将
		if(param!=null)
		{
			// The id arrives as a string and is parsed with INT32. If no knight matches, the
			// current knight is kept.
			string ItemId=param as string;
			Knight tmpknight=GearManager.Instance().GetKnight(KBN._Global.INT32(ItemId));
			if(tmpknight!=null)
				knight=tmpknight;
		}
		
		// Assigning Datas rebuilds the table rows before the headings are relabeled.
		table.Datas=GearReport.Instance().Format(GearReport.Instance().Calculate(knight.Arms));
		table.OnPush();
		table.attack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeAttack");
		table.life.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLife");
		table.speed.txt = KBN.Datas.getArString("Gear.EquipmentAttributeSpeed");
		table.load.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLoad");
		table.deattack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeAttack");
		table.delife.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeLife");
		
		photo.TheKnight=knight;
		// The shown name and the portrait tile are both derived from the knight's Name and the
		// city order of its CityID.
		photo.Title=KBN.General.singleton.getKnightShowName (photo.TheKnight.Name, GameMain.instance ().getCityOrderWithCityId (photo.TheKnight.CityID));
		photo.Photo.tile=TextureMgr.instance().GeneralSpt().GetTile(KBN.General.getGeneralTextureName (photo.TheKnight.Name, GameMain.instance ().getCityOrderWithCityId (photo.TheKnight.CityID)));
	}
	
	public override void Init()
	{
		//开始初始化表格
		base.Init();
		table.Init();
		photo.Init();
		GestureManager.Instance().RegistTouchable(this);
		InitAbsoluteRect();
	}
	
	public override void Update()
	{
		base.Update();
		table.Update();
		photo.Update();
	}
	
	public override void DrawItem()
	{
		//谨慎使用GUI.BeginGroup();
		table.Draw();
		photo.Draw();
		DrawInterface();
	}
	
	public override void OnPopOver()
	{
		//销毁表格
		table.DestroyResource();
	}
	
	//itouchable implementation
	public override string GetName()
	{
		return string.Empty;
	}
	public override bool IsVisible()
	{
		return visible;
	}
	
	private void InitAbsoluteRect()
	{
		// The rect is fixed at 640×960 from the origin, so the touch area does not follow the
		// menu's own rect.
		mAbsoluteRect = new Rect(0,0,640,960);
	}
	
	public override Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}
	
	public override int GetZOrder()
	{
		return 1000;
	}
	
	public override void SetTouchableActiveFunction(Action<ITouchable> Activated)
	{
		mActivated = Activated;
	}
	
	void DrawInterface()
	{
		if (null != mActivated)
		{
			// mActivated is the callback stored by SetTouchableActiveFunction. Calling it with
			// this menu on each draw reports the menu as active.
			mActivated(this);
		}
		if (receiverActivated != null)
        {
            receiverActivated.Call(new object[] { this });
        }
	}	
}
