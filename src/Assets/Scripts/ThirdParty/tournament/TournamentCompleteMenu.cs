/*
 * Shows a tournament-end popup with a fixed title and description. Its single OK button replaces
 * this popup with TournamentTroopRestoreMenu in world-map mode. The other overrides only pass
 * through to the base class or do nothing.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class TournamentCompleteMenu : PopMenu
{
	public Label betweenLine;
	public Label description;
	public Button btnReward;

	/// <summary>
	/// Nothing sets this to true, so Init never restyles the close button.
	/// </summary>
	private bool needCloseBtn = false;

	#region implemented abstract members of PopMenu
	public TournamentCompleteMenu ()
	{
	}

	public override void Init ()
	{
		base.Init ();

		title.txt = KBN.Datas.getArString ("PVP.Report_End_Title");

		if( needCloseBtn )
		{
			btnClose.txt = string.Empty;
			btnClose.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_popup1_close_normal", TextureType.BUTTON);
			btnClose.mystyle.active.background = TextureMgr.instance().LoadTexture("button_popup1_close_down", TextureType.BUTTON);
		}

		betweenLine.setBackground("between line", TextureType.DECORATION);
		
		// description
		description.txt = KBN.Datas.getArString ("PVP.Report_End_Desc");

		// reward button
		btnReward.txt = KBN.Datas.getArString("Common.OK_Button");
		btnReward.changeToBlueNew();
		btnReward.OnClick = new Action<object>(delegate(object param) 
		{
			// Only MenuType is set, so the restore menu takes its world-map branch and requests
			// its rows from TournamentManager.
			HashObject param2 = new HashObject(new Hash() { {"MenuType", TournamentTroopRestoreMenu.MENU_TYPE.WORLD_MAP} });
			// Popping before pushing replaces this popup with the restore menu, which opens with
			// the zoom transition.
			MenuMgr.getInstance().PopMenu("TournamentCompleteMenu");
			MenuMgr.getInstance().PushMenu("TournamentTroopRestoreMenu", param2, "trans_zoomComp");
		});
	}
	
	public override void handleNotification (string type, object param)
	{
	}
	
	public override void Update ()
	{
		base.Update ();
	}

	public override void OnPush (object param) 
	{ 
		base.OnPush (param);
	}
	
	public override void OnPopOver ()
	{

		base.OnPopOver ();
	}

	public override void DrawItem ()
	{
		title.Draw ();
		betweenLine.Draw ();
		description.Draw ();
		btnReward.Draw ();
	}
	#endregion
}
