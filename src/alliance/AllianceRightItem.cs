/*
 * A list row for one alliance permission: an icon shows whether the position holds it, the label
 * gives the permission's localised name, and a separator image sits above every row except the
 * first. RightData carries the flag and the permission type, and rightName builds the localisation
 * key from that type.
 */
using UnityEngine;

[System.Serializable]
public class AllianceRightItem  : ListItem
{
	public Label        m_isHaveRightIcon;
	public Label		m_splitImg;

    public UIDisableCtrl m_uiStyleCtrl;
		
	public override void Init()
	{
		m_isHaveRightIcon.Init();		
		m_splitImg.Init();
		m_isHaveRightIcon.SetFont();
		m_isHaveRightIcon.SetNormalTxtColor();
	}
	
	public override void SetRowData (object data)
	{
		TextureMgr tm 		= TextureMgr.instance();
		var rightData 		= data as RightData;
		if(rightData.isHaveRight)
		{
			m_isHaveRightIcon.mystyle.normal.background= tm.LoadTexture("icon_satisfactory", TextureType.ICON);
		}
		else
		{
			m_isHaveRightIcon.mystyle.normal.background= tm.LoadTexture("icon_unsatisfactory", TextureType.ICON);
		}
		m_uiStyleCtrl.FillStyleWithCtrlState(m_isHaveRightIcon.mystyle, rightData.isHaveRight);

		m_isHaveRightIcon.txt 	= rightData.rightName;
		// Only the row with rightsType 0 hides its separator, which makes it the top row of the
		// list the rights menu builds.
		m_splitImg.SetVisible((int)rightData.rightsType != 0);
	}

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		m_splitImg.Draw();
		m_isHaveRightIcon.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	[System.Serializable]
	public class RightData
	{
		public bool isHaveRight;
		public AllianceRights.RightsType rightsType;
		
		public virtual string rightName
		{
			get
			{
				// The key uses a 1-based number, so rightsType 0 reads
				// "Alliance.OfficerPermission1".
				int 	perIdx 		= (int)rightsType+1;
				return KBN.Datas.getArString("Alliance.OfficerPermission" + perIdx);
			}
		}
	}
}
