/*
 * Shows another player's knight in a popup. OnPush expects a GeneralInfoVO and fills the title,
 * portrait, star or level display and troop figure from it. It then gives the gear troop data to
 * the table and sets the table's localized attribute headers. Init must run first, because it
 * initialises the table and the touch rectangle. Update and DrawItem forward to the table, and
 * OnPopOver releases the table's resources. Each DrawItem ends by passing the popup to the
 * registered activation callback.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OtherKnightInfomationPopMenu : PopMenu , ITouchable
{
	#region Binding Component
	public GearTroopTable table;

	public Label popTitle;
	public Label line1;
	public Label line2;
	
	public Label star;
	public Label level;
	public Label levelText;
	public Label troop;
	public Label troopText;
	public Label photo;
	#endregion
	
	private Rect mAbsoluteRect;
	private Action<ITouchable> mActivated;
	private Boo.Lang.ICallable receiverActivated;
	
	public override void OnPush(object param)
	{
		// The param must be a GeneralInfoVO; any other value leaves iv null, and the next line
		// then throws.
		GeneralInfoVO iv 	= param as GeneralInfoVO;
		string txtName		= KBN.General.getGeneralTextureName(iv.knightName, iv.cityOrder);
		
		popTitle.txt = KBN.General.getKnightNameByCityOrderAndName( iv.knightName, iv.cityOrder );
		photo.useTile = true;
		photo.tile = TextureMgr.singleton.IconSpt().GetTile( txtName );
		
		star.SetVisible( iv.isStar );
		level.SetVisible( !iv.isStar );
		// Star knights show their star level and normal knights their knight level; the level
		// label is hidden for star knights.
		levelText.txt 	= !iv.isStar ? iv.knightLevel.ToString() : iv.starLevel.ToString();
		double troopNum = 0;
		
		// Only the first entry's troop value is read before the break; an empty dictionary leaves
		// troopNum at 0 and shows "0".
		foreach( System.Collections.Generic.KeyValuePair<int,GearTroopItem.GearTroopItemData> kv in iv.gearTroopItemDatas )
		{
			GearTroopItem.GearTroopItemData d = kv.Value;
			troopNum = d.troop;
			break;
		}		
		// The troop value is scaled for display, so a troop of 0.35 is shown as "3500".
		troopText.txt = ( troopNum * 10000 ).ToString();
		
		// Datas must be assigned before table.OnPush so the table builds from this knight's data.
		table.Datas = iv.gearTroopItemDatas;
		table.OnPush();

		table.attack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeAttack");
		table.life.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLife");
		table.speed.txt = KBN.Datas.getArString("Gear.EquipmentAttributeSpeed");
		table.load.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLoad");
		table.deattack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeAttack");
		table.delife.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeLife");
	}
	
	public override void Init()
	{		
		base.Init();

		table.Init();
		
		InitAbsoluteRect();
	}
	
	public override void Update()
	{
		base.Update();
		
		table.Update();
	}
	
	public override void DrawItem()
	{
		popTitle.Draw();
		line1.Draw();
		line2.Draw();
		photo.Draw();
		star.Draw();
		level.Draw();
		levelText.Draw();
		troop.Draw();
		troopText.Draw();
		table.Draw();
		
		DrawInterface();
	}
	
	public override void OnPopOver()
	{
		table.DestroyResource();
	}
	
	#region Interface Implementation
	 
	public override string GetName ()
	{	
		return string.Empty;
	}
	
	public override bool IsVisible ()
	{
	    return this.visible;
	}
	
	#endregion
	
	#region ITouchable
	
	void InitAbsoluteRect()
	{
		// Fixed 640x960 bounds reported to the touch system through GetAbsoluteRect.
		mAbsoluteRect = new Rect(0, 0, 640, 960);
	}
	
	public override Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}
	
	public override int GetZOrder()
	{
		return 1000;
	}
	
	public override void SetTouchableActiveFunction (Action<ITouchable> Activated)
	{
		this.mActivated = Activated;
	}
	
	void DrawInterface()
	{
		if (mActivated != null) mActivated(this);
		if (null != receiverActivated) receiverActivated.Call(new object[]{ this });
	}
	
	#endregion
}
