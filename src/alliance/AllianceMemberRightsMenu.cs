/*
 * A pop-up that shows the alliance officer positions as a row of toggle buttons, with a scroll
 * list below them of the 17 permissions held by the selected position. SetData marks the member's
 * position as selected, disables the positions the viewer may not assign, hides OK and Cancel when
 * read-only, and wires OK to the caller's callback. Any change of selection goes through the radio
 * group's change callback, which refills the permission list. Positions are 1-based throughout:
 * button i shows position i+1, and AllianceRights.Rights is indexed by that same number. OnPopOver
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class AllianceMemberRightsMenu : PopMenu
{
	//---Scroll List---------------
	public ScrollList m_rightScrollList;
	public AllianceRightItem m_rightItem;
	
	//---Buttons---------------
	public ToggleButton[] m_right;
	public UIObject[] m_ctrlGroup;
	
	public Button m_btnOk;
	public Button m_btnCancel;
	
	public Label permissionLabel;
	
	//---Private---------------
	private RadioGroup m_radioGroup;
	private bool m_isReadOnly;
	private Rect m_backRect;
	
	public UIDisableCtrl m_positionStyle;
	
	/// <summary>
	/// Callback stored by SetData and called from OK with the member's user ID and the chosen
	/// 1-based position.
	/// </summary>
	private Boo.Lang.ICallable m_onOKClick;
	
	public AllianceMemberRightsMenu ()
	{
		m_radioGroup = new RadioGroup();
	}
	
	
	public override void Init ()
	{
		base.Init ();
		
		//--- init buttons
		m_btnOk.txt 	= Datas.getArString("Common.OK_Button");
		m_btnCancel.txt = Datas.getArString("Common.Cancel");
		
		TextureMgr	tm	= TextureMgr.instance();
		background 		= tm.LoadTexture("tab_selected", TextureType.BACKGROUND);

		
		Alliance m_alliance = Alliance.getInstance();

		//--- positions
		for(int i = 0; i != m_right.Length; ++i)
		{
			m_radioGroup.addButton(m_right[i]);
			m_right[i].Init();
			// Button index i stands for position i+1, so index 0 is position 1.
			m_right[i].txt 							= KBN.Alliance.getPositionStr(i+1);
			int left 								= m_right[i].mystyle.border.left;
			
			Vector2	contentOffset					= m_right[i].mystyle.contentOffset;
			// Shifts the text right by the left border width of the button's own style, so the
			// label starts past the border.
			contentOffset.x = left;
			m_right[i].mystyle.contentOffset = contentOffset;
			m_right[i].SetFont(FontSize.FONT_SMALL);
		}
		
		m_rightScrollList.Init(m_rightItem);
		permissionLabel.txt = Datas.getArString("Alliance.PermissionListLabel");
		m_backRect = new Rect(5, 5, rect.width, rect.height - 15);
		// Set after the buttons are added, so every later selection change refills the permission
		// list.
		m_radioGroup.buttonChangedFunc = priv_changedTitle;
		
		m_btnCancel.OnClick 	= new System.Action<object>(priv_Close);
		title.txt 				= Datas.getArString("Alliance.PositionLabel");
	}
	
	void priv_Close(object param)
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
	
	private int m_userID = 0;
	public override int MemberUserID { get {return m_userID;} }
	
	public override void OnPopOver()
	{
		m_rightScrollList.Clear();
		m_rightScrollList.ClearData();
	}
	
	public override void SetData(int usrID, int userOfficerType,  bool isReadOnly, Boo.Lang.ICallable onOKClick)
	{

		// Positions start at 1, so zero or a negative value returns at once and leaves the menu
		// showing whatever it held before.
		if(0 >= userOfficerType) 
			return;
				
		Alliance alliance 	= Alliance.getInstance();
		priv_SetReadOnly(isReadOnly, userOfficerType);
		
		// When the member's button is already selected, the selection does not change, so the else
		// branch fills the list directly.
		if(m_radioGroup.getSelectedButton() != m_right[userOfficerType-1])
		{
			m_radioGroup.setSelectedButton(m_right[userOfficerType-1], true);
		}
		else
		{
			priv_fillRights(AllianceRights.Rights[userOfficerType]);
		}

		m_btnOk.visible 		= !isReadOnly;
		m_btnCancel.visible 	= !isReadOnly;


		m_onOKClick				= onOKClick;
		m_userID				= usrID;
		
		if(m_onOKClick != null)
		{
			// Turns the selected button back into a 1-based position. For example, the third
			// button is index 2, so the callback receives position 3.
			m_btnOk.OnClick			= new System.Action<object>(delegate(object param)
			{
				int selectIdx 	= priv_getSelectedButtonIdx(m_radioGroup.getSelectedButton());
				m_onOKClick.Call(new object[]{m_userID, selectIdx+1});
			});
		}
		else
		{
			m_btnOk.OnClick			= null;
		}		
	}
	
	private int priv_getSelectedButtonIdx(UIObject btnSelected)
	{
		// Counts buttons up to the match; if nothing matches (for example a null selection), the
		// result equals m_right.Length.
		int selectIdx 	= 0;
		foreach(ToggleButton ui in m_right)
		{
			if(ui == btnSelected)
			{
				break;
			}
			selectIdx++;
		}
		
		return selectIdx;
	}
	private void priv_SetReadOnly(bool isReadOnly, int usrPos)
	{
		int myPos 	= Alliance.getInstance().MyOfficerType();
		for(int i = 0; i != m_right.Length; ++i)
		{
			ToggleButton ui 	= m_right[i];
			bool disabled 		= isReadOnly;
			// A viewer with position 1 can pick any button. Any other viewer (when not read-only)
			// gets every button disabled if myPos >= usrPos, and otherwise loses the buttons for
			// positions up to and including their own. Example: myPos 2 and usrPos 4 disable
			// positions 1 and 2 and leave 3 onward enabled; myPos 3 and usrPos 2 disable all of
			// them.
			if(myPos != 1 && !disabled)
			{
				if(myPos >= usrPos || i+1 <= myPos)
					disabled 		= true;
			}

			ui.SetDisabled(disabled);
			// Restyles the button so it matches its enabled or disabled state.
			m_positionStyle.FillStyleWithCtrlState(ui.mystyle, !disabled);
		}
	}
	
	private void priv_changedTitle(ToggleButton btnSelected)
	{
		int selectIdx 	= priv_getSelectedButtonIdx(btnSelected);
		// Skips a selection that is not one of the position buttons.
		if( selectIdx == m_right.Length) return;

		AllianceRights.AllianceRight allianceRight = AllianceRights.Rights[selectIdx + 1];
		priv_fillRights(allianceRight);			
	}
	
	private void priv_fillRights(AllianceRights.AllianceRight rights)
	{
		TextureMgr 	tm 			= TextureMgr.instance();
		m_rightScrollList.ClearData();
		var lstDS 				= new List<AllianceRightItem.RightData>();
		// Builds exactly 17 rows, so haveRights must hold at least 17 entries, and rows 0 to 16
		// map directly to RightsType values.
		for(int i = 0; i != 17; ++i)
		{
			var data 					= new AllianceRightItem.RightData();
			data.isHaveRight 			= rights.haveRights[i];
			data.rightsType 			= (AllianceRights.RightsType)i;
			lstDS.Add(data);
		}
		
		m_rightScrollList.SetData(lstDS.ToArray());
	}
	
	public override void DrawBackground()
	{
		if(Event.current.type != EventType.repaint) return;		
		base.DrawBackground();
		GUI.BeginGroup(m_backRect);
		DrawMiddleBg((int)(rect.width - 20),5);
		frameTop.Draw();
		GUI.EndGroup();
	} 
	
	public override void DrawItem()
	{
		foreach(ToggleButton ui in m_right)
			ui.Draw();
		foreach(var ui in m_ctrlGroup)
			ui.Draw();
		m_rightScrollList.Draw();
	}
	
	public override void Update()
	{
		m_rightScrollList.Update();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
	}
}
