/*
 * List row for one hidden boss. It shows the boss portrait in a frame, dimmed with myColor and
 * covered by a lock icon until the player's total stars reach the boss's requirement. SetRowData
 * takes a HidenBossInfo and reads the total from PveController. A click opens BossMenu for the
 * boss's last level when unlocked, or HidenBossDescMenu with the star progress when locked.
 */
using UnityEngine;
using Boo.Lang;
using KBN;

[System.Serializable]
public class HidenBossItem : ListItem
{
	[SerializeField]
	Label bossIcon = null;
	[SerializeField]
	Label questionMark = null;
	[SerializeField]
	Label desc = null;
	
	
	[SerializeField]
	SimpleLabel backFram = null;
	[SerializeField]
	Button	backImage =null;
	
	HidenBossInfo m_data;
	
	bool isUnlock;
	[SerializeField]
	Color myColor;
	
	PveTotalData totalData;
	
	public override void Init()
	{
		
		bossIcon.Init();
		
		backImage.OnClick = new System.Action(handleClick);
    	
    	questionMark.Init();
    	desc.Init();
    	
    	if(backFram.mystyle.normal.background == null)
    	{
    		backFram.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_hero_frame", TextureType.DECORATION);
    	}
    	
    	backImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("hiddenboss-head-bg", TextureType.DECORATION);
		backImage.mystyle.active.background = TextureMgr.instance().LoadTexture("hiddenboss-head-bg", TextureType.DECORATION);
		
		questionMark.setBackground( "ui_pve_lock", TextureType.DECORATION );
	}
	
	
	/// <summary>
	/// Returns -1 after drawing when visible, or 0 when hidden.
	/// </summary>
	public override int Draw()
	{
		if( !visible )
		{
		}
		else
		{
			GUI.BeginGroup( rect );
			
			
			
			backFram.Draw();
			backImage.Draw();
			
			Color temp = GUI.color;
			// Only the boss icon is dimmed, and the color is restored before the lock icon is
			// drawn.
			if(!isUnlock)
				GUI.color = myColor;
			
			bossIcon.Draw();
			
			GUI.color = temp;
			
			questionMark.Draw();			
			
			GUI.EndGroup();
			
			return -1;			
		}	
		return 0;
	}
	
	public override void Update()
	{			
		
	}
	
	public override void SetRowData( System.Object data )
	{
		m_data = data as HidenBossInfo;
		
		// Data that is not a HidenBossInfo leaves the previous row state in place.
		if( m_data == null) 
			return;
		
		totalData = PveController.instance().GetPveTotalInfo() as PveTotalData;
		// Equality unlocks: 30 stars against a need of 30 counts as unlocked.
		if( totalData.totalStar >= m_data.needStars)
		{
			isUnlock = true;
			questionMark.SetVisible(false);
		}
		else
		{
			isUnlock = false;
			questionMark.SetVisible(true);
		}
		
		Texture2D tex =null;
		tex = TextureMgr.instance().LoadTexture(m_data.bossIcon, TextureType.PVEBOSS);
		// Falls back to the no-picture collection image when the icon is missing.
		if( tex == null)
		{
			bossIcon.setBackground("collection_NoPic", TextureType.PVEBOSS);
		}
		else 
		{
			bossIcon.setBackground(m_data.bossIcon, TextureType.PVEBOSS);
		}		
		
		
	}
	
	public override void handleClick()
	{
		// Clicks before SetRowData has supplied data are ignored.
		if( m_data == null) return;
		if(isUnlock)
		{
			var param = new HashObject(new Hash
			{
				{"levelID",m_data.lastLevelID},
				{"isHIdeBossInfo",1}
			});	
			MenuMgr.getInstance().PushMenu("BossMenu", param,"transition_BlowUp");
		}
		else
		{
			// These keys are the ones HidenBossDescMenu.OnPush reads. bigBossIcon, not bossIcon,
			// becomes that menu's portrait.
			var param = new HashObject(new Hash
			{
				{"curStarNum",totalData.totalStar},
				{"totalStarNum",m_data.needStars},
				{"bossName",m_data.bossName},
				{"bossIcon",m_data.bigBossIcon}
			});	
			MenuMgr.getInstance().PushMenu("HidenBossDescMenu", param,"trans_zoomComp");
		}
	}
}
