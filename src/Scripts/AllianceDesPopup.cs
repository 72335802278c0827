/*
 * Shows and edits two alliance texts, the description and the welcome message, switched by a
 * two-tab toolbar. Each text lives in a CInfoTypeDat holding the stored text (SrcInfo), the text
 * being edited (InputInfo) and an editing flag; m_activeDat is the one on screen.
 * priv_changeInfoType swaps m_activeDat and the layout rects, keeping unsent input of the tab
 * being left. priv_changeEditingMode then shows either the input field or the read-only label. The
 * button enters editing or sends changed text with UpdateAllianceDes, and the success handler
 * updates the AllianceVO and makes the sent text the shown one.
 */
using System;

using UnityEngine;

using Boo.Lang;

[Serializable]
public class AllianceDesPopup : PopMenu
{
	private enum EInfoType
	{
		InfoType_Description = 0,
		InfoType_WelcomeInfo = 1
	};

	public Label lblDes;
	public InputText input_des;
	public Label lblTips;
	public Button btnDone;
	
	private int currentAllianceId;
	private AllianceVO alliance;

	[SerializeField]
	private ToolBar m_infoTypeCtrl;

	// Rect Object for Description.
	[SerializeField]
	private Rect m_rectForDescription;

	[SerializeField]
	private Rect m_rectForDescriptionLabel;

	[SerializeField]
	private Rect m_rectForDescriptionNotice;

	// Rect Object for notifacation.
	[SerializeField]
	private Rect m_rectForWelcomeMessage;

	[SerializeField]
	private Rect m_rectForWelcomeMessageLabel;

	[SerializeField]
	private Rect m_rectForWelcomeNotice;


	/// <summary>
	/// Per-tab state: SrcInfo is what the label shows, InputInfo what the input holds, IsEditing
	/// which of the two is visible.
	/// </summary>
	[Serializable]
	private class CInfoTypeDat
	{
		public CInfoTypeDat( string srcInfo, EInfoType eInfoType )
		{
			m_inputInfo = srcInfo;
			m_srcInfo   = srcInfo;
			m_eInfoType = eInfoType;
		}

		public virtual EInfoType InfoType
		{
			get
			{
				return m_eInfoType;
			}
		}

		public virtual string InputInfo
		{
			get
			{
				return m_inputInfo;
			}
			// Assigning input also marks the tab as editing, so text saved when leaving a tab
			// reopens in the input field on return.
			set
			{
				m_inputInfo = value;
				m_isEditing = true;
			}
		}

		public virtual string SrcInfo
		{
			get
			{
				return m_srcInfo;
			}
		}

		public virtual bool IsEditing
		{
			get
			{
				return m_isEditing;
			}
			set
			{
				m_isEditing = value;
			}
		}
		
		/// <summary>
		/// Leaves editing and reports whether the text differs from SrcInfo; identical text means
		/// no request is needed.
		/// </summary>
		public virtual bool DoSubmit( string val )
		{
			m_inputInfo = val;
			m_isEditing = false;
			return ( m_inputInfo != m_srcInfo );
		}

		public virtual void SubmitLost()
		{
			m_isEditing = true;
		}

		/// <summary>
		/// Makes the submitted text the displayed text once the server has accepted it.
		/// </summary>
		public virtual void SubmitOK()
		{
			m_srcInfo = m_inputInfo;
		}

		private bool		m_isEditing;

		private string		m_inputInfo;
		private string		m_srcInfo;

		private EInfoType	m_eInfoType;
	};

	/// <summary>
	/// Officer rights entry 2; decides which tip and which notice rect are shown.
	/// </summary>
	private bool 		 	m_haveModifiedPromise;
	/// <summary>
	/// Compared with the toolbar's selection each frame to detect a tab change.
	/// </summary>
	private EInfoType		m_eInfoType = EInfoType.InfoType_Description;
	private CInfoTypeDat	m_datDescription;
	private CInfoTypeDat	m_datWelcome;

	private CInfoTypeDat	m_activeDat;


    public override void Init()
    {
		base.Init();
		title.txt = KBN.Datas.getArString("Alliance.Description_1");
		btnDone.OnClick = new Action(btnDone_Click);
		btnDone.txt = KBN.Datas.getArString("Common.Edit");
		lblTips.txt = KBN.Datas.getArString("Alliance.CanNotChangeDescription");

		m_infoTypeCtrl.Init();
		m_infoTypeCtrl.toolbarStrings = new string[]{ KBN.Datas.getArString("Common.Description"), KBN.Datas.getArString("AllianceWelcomemsg.Tabname") };
    }

	
    public override void OnPush(object param)
    {
        alliance = param as AllianceVO;
		m_datDescription = new CInfoTypeDat( alliance.description, EInfoType.InfoType_Description );
		m_datWelcome = new CInfoTypeDat( alliance.welcomeMessage, EInfoType.InfoType_WelcomeInfo );
		this.m_haveModifiedPromise = AllianceRights.Rights[alliance.userOfficerType].haveRights[2];
		this.lblDes.visible = true;
		this.input_des.visible = false;
		this.input_des.setKeyboardMultiLine();
		
		btnDone.txt = KBN.Datas.getArString("Common.Edit");
		
		if(AllianceRights.Rights[alliance.userOfficerType].haveRights[2])
		{
			btnDone.SetVisible(true);
			lblTips.SetVisible(false);
		}
		else
		{
			btnDone.SetVisible(false);
			lblTips.SetVisible(true);
		}

		// Starting on the description tab also sets m_activeDat and the rects, which the other
		// methods rely on.
		this.priv_changeInfoType( AllianceDesPopup.EInfoType.InfoType_Description );
    }

    private void btnDone_Click()
    {
		// Captured so the response handler updates the text that was sent even if the user has
		// switched tabs since.
		CInfoTypeDat submitDat = m_activeDat;

		// 修改状态改变.
		if( m_activeDat.IsEditing == true )
		{
			UnityNet.ResHandler onModifiAlliance = delegate(HashObject result){
				if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				{
					EInfoType eInfoType = submitDat.InfoType;

					switch( eInfoType )
					{
					case EInfoType.InfoType_Description:
						alliance.description = submitDat.InputInfo;
						break;

					case EInfoType.InfoType_WelcomeInfo:
						alliance.welcomeMessage = submitDat.InputInfo;
						break;
					}

					MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Common.actionSucess"));
					// SubmitOK runs only when the sent text is still the active tab, then the view
					// is refreshed to show the new SrcInfo.
					if( submitDat == m_activeDat )
						submitDat.SubmitOK();
					this.priv_changeEditingMode();
				}
				else
				{
					// On failure, only E_NotEnoughAuthority produces a message; other error codes
					// are ignored.
					string msg=result[ShareDefine.Key_Error].Value.ToString();
					switch(msg)
					{
						case ShareDefine.E_NotEnoughAuthority:
						{
							MenuMgr.getInstance().PushMessage(msg);
						}
						break;
					}
				}
			};

			// DoSubmit clears editing first, so unchanged text returns to the label without a
			// request.
			if( m_activeDat.DoSubmit( input_des.txt ) )
				UnityNet.UpdateAllianceDes( alliance.allianceId, (int)m_activeDat.InfoType, m_activeDat.InputInfo, onModifiAlliance );
		}
		else
		{
			// Make Editing.
			m_activeDat.IsEditing = true;
		}

		// Refreshes the view for both branches: after Done the label shows the old SrcInfo until
		// the response arrives, and after Edit the input appears.
		this.priv_changeEditingMode();
    }

	private void priv_changeEditingMode()
	{
		if( m_activeDat.IsEditing == true )
		{
			// Input for Edit.
			input_des.txt = m_activeDat.InputInfo;
			input_des.visible = true;
			lblDes.visible = false;
			btnDone.txt = KBN.Datas.getArString("Common.Done");
			// In editing mode the welcome tab always shows its tip and the description tab hides
			// it.
			if( m_activeDat.InfoType == EInfoType.InfoType_Description )
			{
				lblTips.visible = false;
			}
			else
			{
				lblTips.visible = true;
				lblTips.txt = KBN.Datas.getArString("AllianceWelcomemsg.Tips");
				lblTips.SetNormalTxtColor( FontColor.Cyan );
			}
		}
		else
		{
			input_des.visible = false;
			lblDes.txt = m_activeDat.SrcInfo;
			lblDes.visible = true;
			btnDone.txt = KBN.Datas.getArString("Common.Edit");
			// In view mode the welcome tip always shows, while the description tab shows a
			// no-permission tip only to users without rights.
			if( m_activeDat.InfoType == EInfoType.InfoType_WelcomeInfo )
			{
				lblTips.visible = true;
				lblTips.txt = KBN.Datas.getArString("AllianceWelcomemsg.Tips");
				lblTips.SetNormalTxtColor( FontColor.Cyan );
			}
			else
			{
				if(this.m_haveModifiedPromise)
				{
					lblTips.visible = false;
				}
				else
				{
					lblTips.visible = true;
					lblTips.txt = KBN.Datas.getArString("Alliance.CanNotChangeDescription");
					lblTips.SetNormalTxtColor( FontColor.Cyan );
				}
			}
		}
	}

    public override void DrawItem()
    {
        lblDes.Draw();
        input_des.Draw();
        btnDone.Draw();
        lblTips.Draw();

		// Update Toolbar State.
		AllianceDesPopup.EInfoType eInfoType = new EInfoType();
		// Toolbar index 1 selects the welcome message; any other index selects the description.
		int state = m_infoTypeCtrl.Draw();
		if( state == 1 )
			eInfoType = EInfoType.InfoType_WelcomeInfo;
		else
			eInfoType = EInfoType.InfoType_Description;

		if( m_eInfoType != eInfoType )
			this.priv_changeInfoType( eInfoType );
    }

	private void priv_changeInfoType( EInfoType newInfoType )
	{
		CInfoTypeDat datAbandon = null;
		CInfoTypeDat datUpdate = null;

		Rect rectInputInfo = new Rect();
		Rect rectShowInfo = new Rect();
		Rect rectNoticInfo = new Rect();

		m_eInfoType = newInfoType;

		switch( newInfoType )
		{
		case EInfoType.InfoType_Description:
			datAbandon	= m_datWelcome;
			datUpdate	= m_datDescription;
			rectInputInfo = m_rectForDescription;
			rectShowInfo = m_rectForDescriptionLabel;
			rectNoticInfo = m_rectForDescriptionNotice;
			break;

		case EInfoType.InfoType_WelcomeInfo:
			datAbandon	= m_datDescription;
			datUpdate	= m_datWelcome;
			rectInputInfo = m_rectForWelcomeMessage;
			rectShowInfo = m_rectForWelcomeMessageLabel;
			// Users without rights get the description notice rect on the welcome tab as well.
			if( m_haveModifiedPromise == true )
				rectNoticInfo = m_rectForWelcomeNotice;
			else
				rectNoticInfo = m_rectForDescriptionNotice;
			break;
		}

		// Saves unsent text from the tab being left; the InputInfo setter keeps it in editing
		// mode.
		if( datAbandon.IsEditing == true )
			datAbandon.InputInfo = input_des.txt;
		
		// Loads the new tab's texts and layout before it becomes active.
		this.input_des.txt = datUpdate.InputInfo;
		this.lblDes.txt = datUpdate.SrcInfo;
		this.input_des.rect = rectInputInfo;
		this.lblDes.rect = rectShowInfo;
		this.lblTips.rect = rectNoticInfo;


		m_activeDat = datUpdate;

		// Change EditMode.
		this.priv_changeEditingMode();
	}


}
