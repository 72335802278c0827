/*
 * Shows the server-merge choice popup. OnPush reads the player's merge details from
 * MergeServerManager, shows a countdown to the merge start and the target server name, and fills
 * the scroll list with candidate servers. Tapping a row reaches handleItemAction, which moves the
 * selection and refreshes the buttons and the gem-return label. Choose opens a confirm menu, Enter
 * signs up to the selected server and restarts on success, and Reset asks the manager to clear the
 * choice. A SaveServerOK notification runs the same refresh, so the button state follows the saved
 * choice.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerMergeMenu : PopMenu, IEventHandler
{
	/// <summary>
	/// Adapts a plain Action to the Boo ICallable that UnityNet.signup takes as its callback. Call
	/// ignores its arguments and returns null.
	/// </summary>
	private class SignupCallback : Boo.Lang.ICallable
	{
		private readonly Action m_Callback;

		public SignupCallback(Action callback)
		{
			m_Callback = callback;
		}

		public object Call(object[] args)
		{
			m_Callback();
			return null;
		}
	}

	public Label l_Title;

	public Label l_Description;

	public Label l_MergeServerTip;

	public Button btnHelp;

	public Label l_bg;

	public Label l_StartTime;

	public Label l_TargetServerName;

	public Label l_Line;

	public ScrollList scroll_MergeServer;

	public ListItem item;

	public Label l_ReturnGems;

	public Button btnEnterServers;

	public Button btnChoose;

	public Button btnReset;

	public RectOffset frameOffset;

	public Label l_smallTitleBack;

	public Label l_smallTitleFlower;

	/// <summary>
	/// Set in OnPush. RefreshButtons and RefreshReturnGems read it directly.
	/// </summary>
	private KBN.ServerMergeDetail m_ServerMergeDetail;

	private KBN.FromServerDetail m_SelectedItemData;

	public ServerMergeMenu()
	{

	}

	public override void Init()
	{
		base.Init();

		InitTextureComponent();
		InitTextString();
		
		this.scroll_MergeServer.Init(this.item);
		this.scroll_MergeServer.itemDelegate = this;

		btnClose.OnClick = new Action(OnClose);
		btnHelp.OnClick = new Action(OnHelp);
		btnEnterServers.OnClick = new Action(OnEnterServer);
		btnChoose.OnClick = new Action(OnChoose);
		btnReset.OnClick = new Action(OnReset);
	}

	public override void OnPush(object param)
	{
		m_ServerMergeDetail = KBN.MergeServerManager.getInstance().MyServerMergeDetail;

		// With no details, the labels, list and buttons stay as they were.
		if (m_ServerMergeDetail == null) return;

		// Seconds until the merge starts; for example, StartTime 1000 with unixtime 900 gives 100.
		var timeSpan = (m_ServerMergeDetail.StartTime - KBN.GameMain.unixtime());
		if (timeSpan > 0L)
		{
			l_StartTime.txt = string.Format(KBN.Datas.getArString("MergeServer.Countdown"), KBN._Global.timeFormatStr(timeSpan));
			// The seconds become a TimeSpan only to count whole days. Under 86400 seconds the
			// countdown turns dark red, otherwise gray.
			if (new TimeSpan(timeSpan * TimeSpan.TicksPerSecond).Days < 1)
			{
				l_StartTime.SetNormalTxtColor(FontColor.Red_Dark);
			}
			else
			{
				l_StartTime.SetNormalTxtColor(FontColor.Gray);
			}
		}
		else
		{
			l_StartTime.txt = KBN.Datas.getArString("MergeServer.Countdown2");
			l_StartTime.SetNormalTxtColor(FontColor.Red_Dark);
		}
		l_TargetServerName.txt = string.Format(KBN.Datas.getArString("MergeServer.Notice"), m_ServerMergeDetail.TargetServerName);
		scroll_MergeServer.SetData(m_ServerMergeDetail.MyDetailServerList.ToArray());
		RefreshButtons();
		RefreshReturnGems();
	}

	public override void Update()
	{
		scroll_MergeServer.Update();
	}

	public override void DrawItem()
	{
		l_Description.Draw();
		btnHelp.Draw();
		btnClose.Draw();
		l_bg.Draw();
		l_smallTitleBack.Draw();
		l_smallTitleFlower.Draw();
		l_StartTime.Draw();
		l_TargetServerName.Draw();
		l_Line.Draw();
		scroll_MergeServer.Draw();
		l_ReturnGems.Draw();
		btnChoose.Draw();
		btnEnterServers.Draw();
		btnReset.Draw();
		l_MergeServerTip.Draw();
	}

	public override void DrawLastItem()
	{
		l_Title.Draw();
	}

	public override void OnPopOver()
	{
		this.scroll_MergeServer.Clear();
	}

	public override void resetLayout()
	{
		ResetLayoutWithRectOffset(frameOffset);
	}

	private void OnClose()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}

	private void OnHelp()
	{
		MenuMgr.getInstance().PushMenu("ServerMergeHelpMenu", null, "trans_zoomComp");
	}

	/// <summary>
	/// The row's selected flag is cleared before signing up. On success, SwitchWorldOk saves the
	/// selected server as the world id and restarts the game. Without a selection, the button does
	/// nothing.
	/// </summary>
	private void OnEnterServer()
	{
		if (m_SelectedItemData != null)
		{
			m_SelectedItemData.bSelected = false;
			UnityNet.signup(m_SelectedItemData.serverId, new SignupCallback(SwitchWorldOk), null);
		}
	}

	private void OnChoose()
	{
		if (m_SelectedItemData == null) return;

		MenuMgr.getInstance().PushMenu("ServerMergeConfirmMenu", m_SelectedItemData, "trans_zoomComp");
	}

	private void SwitchWorldOk()
	{
		Datas.instance().setWorldid(this.m_SelectedItemData.serverId);
		GameMain.instance().restartGame();
	}

	private void OnReset()
	{
		// The code here treats 0 as "no saved choice", so after the manager saves it,
		// RefreshButtons returns to the choose mode.
		KBN.MergeServerManager.getInstance().RequestChoice(0);
	}

	private void InitTextureComponent()
	{
		l_Title.setBackground("level_up_bg", TextureType.DECORATION);
		btnEnterServers.changeToBlueNew();
		btnChoose.changeToBlueNew();
		btnReset.changeToRedNew();
	}

	private void InitTextString()
	{
		l_Title.txt = KBN.Datas.getArString("MergeServer.Title");
		l_Description.txt = KBN.Datas.getArString("MergeServer.Desc");
		btnEnterServers.txt = KBN.Datas.getArString("MergeServer.EnterBtn");
		btnChoose.txt = KBN.Datas.getArString("Common.Choose");
		btnReset.txt = KBN.Datas.getArString("MergeServer.ResetBtn");
		l_MergeServerTip.txt = KBN.Datas.getArString("MergeServer.Tip");
	}

	public override void handleItemAction(string action, object param)
	{
		var actionName = action;

		if (actionName == "ServerMerge_Item_Select")
		{
			// The previous row is unflagged first, so only the newly tapped server shows as
			// selected.
			if(m_SelectedItemData != null) m_SelectedItemData.bSelected = false;
			m_SelectedItemData = param as KBN.FromServerDetail;
			m_SelectedItemData.bSelected = true;
			RefreshButtons();
			RefreshReturnGems();
		}
	}
	
	public override void RefreshReturnGems()
	{
		l_ReturnGems.txt = string.Format(KBN.Datas.getArString("MergeServer.RestoreGem"), m_ServerMergeDetail.GetTotalReturnGems());
		
		// The label is hidden only when no server is saved and none is selected. The total is
		// formatted into the text either way.
		if (
			( m_ServerMergeDetail.LastChoiceServerId == 0 ) &&
			( m_ServerMergeDetail.GetSelectServerId() == 0 )
			)
		{
			l_ReturnGems.SetVisible(false);
		}
		else
		{
			l_ReturnGems.SetVisible(true);
		}
	}

	public override void handleNotification(string type, object param)
	{
		var notificationName = type;

		if (notificationName == "SaveServerOK")
		{
			RefreshButtons();
			RefreshReturnGems();
		}
	}

	/// <summary>
	/// Two modes. Once a choice is saved (LastChoiceServerId nonzero), only Reset shows, Close
	/// stays enabled and the tip is hidden. Otherwise Choose and Enter show: both grey with no
	/// selection, Choose blue and Enter grey when the selection is the current world, and both blue
	/// for any other server.
	/// </summary>
	public override void RefreshButtons()
	{
		if (m_ServerMergeDetail.LastChoiceServerId != 0)
		{
			btnReset.SetVisible(true);
			btnChoose.SetVisible(false);
			btnEnterServers.SetVisible(false);
			btnClose.SetDisabled(false);
			l_MergeServerTip.SetVisible(false);
		}
		else
		{
			if (m_ServerMergeDetail.GetSelectServerId() == 0)
			{
				btnChoose.changeToGreyNew();
				btnEnterServers.changeToGreyNew();
			}
			else if (m_ServerMergeDetail.GetSelectServerId() == KBN.Datas.singleton.worldid())
			{
				btnChoose.changeToBlueNew();
				btnEnterServers.changeToGreyNew();
			}
			else
			{
				btnChoose.changeToBlueNew();
				btnEnterServers.changeToBlueNew();
			}
			btnReset.SetVisible(false);
			btnChoose.SetVisible(true);
			btnEnterServers.SetVisible(true);
			// A nonzero isForceServerMerge disables Close and shows the tip, so the popup cannot
			// be closed by that button while no choice is saved.
			if (GameMain.instance().isForceServerMerge() != 0)
			{
				btnClose.SetDisabled(true);
				l_MergeServerTip.SetVisible(true);
			}
			else
			{
				btnClose.SetDisabled(false);
				l_MergeServerTip.SetVisible(false);
			}
		}
	}
}
