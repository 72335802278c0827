/*
 * Shows and edits an alliance's join conditions: a minimum level, a minimum might and a recruiting
 * switch. OnPush takes an AllianceVO, copies its limits into the inputs and labels, and turns
 * editing on only when the user's officer rights entry 3 is true. The input delegates set in Init
 * clean and clamp typed values. The Done button reads MinLevel and MinMight, greys itself and
 * sends UpdateAllianceJoinLimit, whose handler writes the sent values back into the AllianceVO and
 * closes the popup. DrawItem draws whichever UI list the recruiting switch has selected.
 */
using System;
using System.Text;

using UnityEngine;

using Boo.Lang;


[Serializable]
public class AllianceConditionPopup : PopMenu
{


	private bool m_isCanEdit;

	/// <summary>
	/// Set when a join-limit request is sent and cleared by its response handler; while it is set,
	/// Done clicks return at once.
	/// </summary>
	private bool m_isSendRequest;
	private AllianceVO m_allianceInfo;

	public Button m_btnEdit;
	public Button m_btnClose;
	public Label m_lbTitle;
	public Label m_lbNotice;

	public CheckBox m_chkConditionLevel;
	public CheckBox m_chkConditionMight;
	public InputText m_editConditionLevel;
	public InputText m_editConditionMight;
	public Label m_lbConditionLevel;
	public Label m_lbConditionMight;

	public SimpleLabel m_lineTop;
	public SimpleLabel m_lineBottom;

	// Recruiting mode ==>
	[SerializeField]
	private Label m_labelForRecrutiting;

	[SerializeField]
	private Label m_labelForRecrutitingTip;

	[SerializeField]
	private SwitchButton m_switchForRecruiting;

	[SerializeField]
	private UIObject [] m_arrayShowListForRecruiting;

	[SerializeField]
	private UIObject [] m_arrayShowListForNormalCondition;

	/// <summary>
	/// Points at one of the two serialized arrays and is chosen by
	/// priv_updateSwitchRecruitingModeType; DrawItem iterates it, so it must be set, by OnPush or a
	/// switch click, before drawing.
	/// </summary>
	private UIObject [] m_activeShowList;


	// Recruiting mode <==


	public AllianceConditionPopup()
	{
	}

	public override void Init()
	{
		base.Init();
		m_btnEdit.changeToBlueNew();

		m_isSendRequest = false;
		m_chkConditionLevel.txt = KBN.Datas.getArString("Common.Level");
		m_chkConditionMight.txt = KBN.Datas.getArString("Common.Might");

		m_editConditionLevel.type = TouchScreenKeyboardType.NumberPad;
		m_editConditionMight.type = TouchScreenKeyboardType.NumberPad;

		m_lbNotice.txt = KBN.Datas.getArString("Alliance.InfoReqDesc");
		m_btnEdit.txt = KBN.Datas.getArString("Common.Done");

		// Recruiting mode ==>
		m_labelForRecrutiting.txt = KBN.Datas.getArString("AllianceRecruitingMode.text");
		m_labelForRecrutitingTip.txt = KBN.Datas.getArString("AllianceRecruitingMode.Tips");
		// Recruiting mode <==

		m_editConditionLevel.Init();
		m_editConditionMight.Init();
		m_editConditionMight.SetVisible(true);
		m_editConditionLevel.SetVisible(true);

		m_chkConditionMight.OnSelectChanged = delegate(CheckBox ckBox, bool isSelected)
		{
		};
		
		m_chkConditionLevel.OnSelectChanged = delegate(CheckBox chkBox, bool isSelected )
		{
		};
		
		m_editConditionLevel.endInput = delegate (string txt)
		{
			// Empty input falls back to the alliance's stored level before cleaning.
			if(txt.Length == 0)
				m_editConditionLevel.txt = m_allianceInfo.minLevelCanJoin.ToString();

			// Non-digits are stripped, then the value is clamped to 1..200: "1a2" gives 12, "0"
			// gives 1 and "350" gives 200. The read-only label mirrors the result.
			txt = this.__getValidNumString(m_editConditionLevel.txt);
			int num = KBN._Global.INT32(txt);
			if(num < 1)
				m_editConditionLevel.txt = "1";
			else if(num > 200)
				m_editConditionLevel.txt = "200";
			else
				m_editConditionLevel.txt = num.ToString();
			
			m_lbConditionLevel.txt = m_editConditionLevel.txt;
		};
		
		m_editConditionMight.endInput = delegate(string txt)
		{
			if(txt.Length == 0)
				m_editConditionMight.txt = m_allianceInfo.minMightCanJoin.ToString();
			
			txt = this.__getValidNumString(m_editConditionMight.txt);
			// Parsed as 64-bit, then clamped to 0..999999999, which keeps the text within the
			// 32-bit range MinMight parses it with.
			long num = KBN._Global.INT64(txt);
			if(num < 0)
				m_editConditionMight.txt = "0";
			else if(num > 999999999)
				m_editConditionMight.txt = "999999999";
			else
				m_editConditionMight.txt = num.ToString();
			
			m_lbConditionMight.txt = m_editConditionMight.txt;
		};

		// The response content is not read; the values from MinMight, MinLevel and the switch are
		// stored, the inputs are refreshed from them and the popup closes.
		UnityNet.ResHandler onUpdateAlliane = delegate(HashObject res)
		{
			m_isSendRequest = false;
			m_allianceInfo.minMightCanJoin = this.MinMight;
			m_allianceInfo.minLevelCanJoin = this.MinLevel;
			m_allianceInfo.joinCheckMode   = !m_switchForRecruiting.on;
			this.__updateLimitValue();
			m_btnClose.Click();
		};

		// Recruiting Switch Mode.
		m_switchForRecruiting.OnClick = new Action<bool>((bool isCheck) =>
		{
			// The switch is on for recruiting mode, so the flag is inverted: off selects the
			// normal-condition list.
			this.priv_updateSwitchRecruitingModeType(!isCheck);
		});
		m_switchForRecruiting.SetDefaultInfo();
		// Recruiting Switch Mode.

		this.m_btnEdit.OnClick = new Action(delegate()
		{
			if(m_isSendRequest == true)
			{
				return;
			}
			
			//get value
			m_editConditionLevel.setDone();
			m_editConditionMight.setDone();

			// Out-of-range values are corrected before sending. Level above 200 is rewritten to
			// 200. Level below 1 unchecks the box, so MinLevel becomes 1, and might below 0
			// unchecks its box, so MinMight becomes 0.
			if(this.MinLevel > 200)
			{
				m_editConditionLevel.txt = "200";
			}
			if(this.MinLevel < 1)
			{
				m_chkConditionLevel.IsSelect = false;
			}
			if(this.MinMight > 999999999)
			{
				m_editConditionMight.txt = "999999999";
			}
			if(this.MinMight < 0)
			{
				m_chkConditionMight.IsSelect = false;
			}


			m_isSendRequest = true;
			m_btnEdit.changeToGreyNew();

			// Switch on (recruiting) sends 0, off sends 1, the same mapping the response handler
			// stores as joinCheckMode = !on.
			int joinCheckMode = (m_switchForRecruiting.on == true) ? 0 : 1;

			KBN.UnityNet.UpdateAllianceJoinLimit(
				this.MinMight,
				this.MinLevel,
				joinCheckMode,
				onUpdateAlliane);
		});
		

	}

	private void priv_updateSwitchRecruitingModeType( bool modeCheck )
	{

		if( modeCheck == true)
		{
			m_activeShowList = m_arrayShowListForNormalCondition;
		}
		else
		{
			m_activeShowList = m_arrayShowListForRecruiting;
		}
	}
  
	/// <summary>
	/// An unchecked box means no requirement and yields 0; a checked box parses the input text.
	/// </summary>
	public override int MinMight
	{
		get
		{
			return m_chkConditionMight.IsSelect ? KBN._Global.INT32(m_editConditionMight.txt) : 0;
		}
	}
	
	/// <summary>
	/// An unchecked box yields 1, the lowest level, meaning no level requirement.
	/// </summary>
	public override int MinLevel
	{
		get
		{
			return m_chkConditionLevel.IsSelect ? KBN._Global.INT32(m_editConditionLevel.txt) : 1;
		}
	}
	
	/// <summary>
	/// Copies the stored limits into the inputs and their read-only labels.
	/// </summary>
	private void __updateLimitValue()
	{
		m_editConditionLevel.txt = m_allianceInfo.minLevelCanJoin.ToString();
		m_lbConditionLevel.txt = m_editConditionLevel.txt;
		m_editConditionMight.txt = m_allianceInfo.minMightCanJoin.ToString();
		m_lbConditionMight.txt = m_editConditionMight.txt;
	}


    public override void OnPush(object param)
    {
		m_allianceInfo = param as AllianceVO;
		this.priv_updateSwitchRecruitingModeType( m_allianceInfo.joinCheckMode );
		m_switchForRecruiting.SetOn( !m_allianceInfo.joinCheckMode );

		
		// Officer rights entry 3 decides whether the switch, the Done button and the checkboxes
		// are usable.
		m_isCanEdit = AllianceRights.Rights[m_allianceInfo.userOfficerType].haveRights[3];


		m_lbTitle.txt = m_allianceInfo.name;
		this.__updateLimitValue();
		
		if(m_isCanEdit)
		{
			m_switchForRecruiting.SetDisabled(false);
			m_btnEdit.SetVisible(true);

			m_chkConditionLevel.LockState = false;
			m_chkConditionMight.LockState = false;
		}
		else
		{
			m_switchForRecruiting.SetDisabled(true);
			m_btnEdit.SetVisible(false);

			m_chkConditionLevel.LockState = true;
			m_chkConditionMight.LockState = true;
		}
		
		// Checkbox state is derived from the stored limits so that it matches the unchecked
		// defaults: a level limit of 1 or a might limit of 0 leaves the box unchecked.
		m_chkConditionMight.IsSelect = m_allianceInfo.minMightCanJoin > 0;
		m_chkConditionLevel.IsSelect = m_allianceInfo.minLevelCanJoin > 1;
    }
    
    public override void DrawItem()
    {
		for ( int activeIndex = 0, endIndex = m_activeShowList.Length; activeIndex != endIndex; ++activeIndex )
		{
			m_activeShowList[ activeIndex ].Draw();
		}
        m_lineTop.Draw();
        m_lineBottom.Draw();
    }

    public override void Start()
    {
    }
    
    public override void Update()
    {
    }
    
    /// <summary>
    /// Keeps only ASCII digits, so "-5" becomes "5" and "1,000" becomes "1000".
    /// </summary>
    private string __getValidNumString(string numString)
    {
		StringBuilder sb = new StringBuilder(16);
		for(int i=0; i!=numString.Length; ++i)
		{
			if('0' <= numString[i] && numString[i] <= '9')
				sb.Append(numString[i]);
		}
		return sb.ToString();
	}
}
