/*
 * Shows a popup that uses item 999 to reset the alliance boss. Pressing the use button asks the
 * boss controller for a reset. The menu stays open until an "allinace_boss_reset" notification
 * with body "first" arrives. That notification marks the menu and pops it, and when the pop
 * finishes OnPopOver sends the same notification again with body "second".
 */
using UnityEngine;

[System.Serializable]
public class AllianceBossResetMenu : PopMenu
{
	#region IMenu implementation
	
	public override void Init()
	{
		base.Init();
		btnClose.OnClick = handleBack;
		buyBtn.OnClick = (handleReset);
		line.setBackground ("between line",TextureType.DECORATION);
		buyBtn.setNorAndActBG("button_60_blue_normalnew","button_60_blue_downnew");

		title.txt = KBN.Datas.getArString("Dungeon.Retry_Title");
		
		topDesc.txt = KBN.Datas.getArString("Dungeon.Retry_Desc");
		bottomDesc.txt = KBN.Datas.getArString("Dungeon.Retry_Notice");
		itemIcon.useTile = true;
		itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		itemIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(999);
		buyBtn.txt = KBN.Datas.getArString("Common.Use_button");
	}
	
	public override void DrawItem()
	{
		line.Draw();
		topDesc.Draw();
		buyBtn.Draw();
		bottomDesc.Draw();
		itemIcon.Draw();
		itemNum.Draw();
	}
	
	public override void Update()
	{
	}
	
	public override void OnPush(object param)
	{
		// Cleared on every push, so a flag left from an earlier showing cannot send the "second"
		// notification.
		isReset = false;

		long count = MyItems.instance().countForItem(999);
		itemNum.txt = KBN.Datas.getArString("Common.Owned") + ": " +  count;
		
		// Exactly one of the two controls is visible: with 0 owned only the notice shows, and with
		// e.g. 3 owned only the use button shows.
		if(count<=0)
		{
			buyBtn.SetVisible(false);
			bottomDesc.SetVisible(true);
		}
		else
		{
			buyBtn.SetVisible(true);
			bottomDesc.SetVisible(false);
		}
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		// The tile is dropped after the pop and is assigned again only in Init, not in OnPush.
		itemIcon.tile.name = null;
		itemIcon.tile = null;
		if(isReset) MenuMgr.getInstance().sendNotification("allinace_boss_reset","second");
		isReset = false;
	}
	#endregion

	#region member
	[UnityEngine.SerializeField]
	private Label line;

	[UnityEngine.SerializeField]
	private Label topDesc;
	[UnityEngine.SerializeField]
	private Label bottomDesc;

	[UnityEngine.SerializeField]
	private Button buyBtn;

	[UnityEngine.SerializeField]
	private Label itemIcon;

	[UnityEngine.SerializeField]
	private SimpleLabel itemNum;

	/// <summary>
	/// Set only by a "first" reset notification; read and cleared in OnPopOver.
	/// </summary>
	bool isReset;
	#endregion
	
	private void handleBack()
	{
		MenuMgr.getInstance().PopMenu("AllianceBossResetMenu");
	}

	public override void handleReset()
	{
		// The menu does not close here; handleNotification pops it once the reset is confirmed.
		KBN.AllianceBossController.instance().ReqAllianceBossReset();
	}

	public override void handleNotification(string type,object body)
	{
		switch(type)
		{
		case "allinace_boss_reset":
			if(body as string == "first")
			{
				isReset = true;
				MenuMgr.getInstance().PopMenu("AllianceBossResetMenu");
			}
			break;
		}
	}
}
