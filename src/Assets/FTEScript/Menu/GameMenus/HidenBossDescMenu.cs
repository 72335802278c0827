/*
 * Popup for a hidden boss that is still locked: it shows star progress as "(current/total)", the
 * boss name and a tinted portrait over a decorated background with a rotating light. Init loads
 * default textures only where the inspector set none and starts the rotation, and Update advances
 * the rotation every frame. DrawItem paints the layers back to front. OnPush fills the variable
 * fields from a HashObject with the keys curStarNum, totalStarNum, bossName and bossIcon, and the
 * close button pops the menu by name.
 */
using UnityEngine;
using System.Collections;
using KBN;
using Boo.Lang;


[System.Serializable]
public class HidenBossDescMenu : Menu
{
	
	[SerializeField]
	Label bossIcon = null;
	[SerializeField]
	Label star1= null;
	[SerializeField]
	Label desc1= null;
	[SerializeField]
	Label desc2= null;
	[SerializeField]
	Label bossName= null;
	
	[SerializeField]
	SimpleLabel backImage  = null;
	[SerializeField]
	SimpleLabel lightBack = null;
	[SerializeField]
	Label	lightBackTop = null;
	[SerializeField]
    SimpleLabel lineTop = null;
    [SerializeField]
    SimpleLabel lineBottom = null;
	[SerializeField]
	Color myColor;
	[SerializeField]
	float rotateSpeed;
	Rotate m_rotate;
	
	[SerializeField]
	Rect framRect;
	[SerializeField]
	Rect backRect;
	
	
	[SerializeField]
	SimpleLabel frameSimpleLabel = null;
	
	[SerializeField]
	SimpleLabel backGround = null;
	
	/// <summary>
	/// Pixel height of one tile of the wood margin texture, used to count vertical repeats.
	/// </summary>
	[System.NonSerialized]
	static float UI_BG_WOOD_WEN_HEIGHT = 20;
	
	public override void Init()
	{
		base.Init();
		
		TextureMgr tm = TextureMgr.instance();
		TileSprite ts = tm.IconSpt();
		
		
		if (backGround.mystyle.normal.background == null)
    	{   	
    		backGround.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
    	}
		
		btnClose.OnClick = new System.Action(handleBack);
		
		if( backImage.mystyle.normal.background == null)
		{
			backImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("hiddenboss-unlock-bg", TextureType.DECORATION);
		}
		
		if (lineTop.mystyle.normal.background == null)
        {
    		lineTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("Black_Gradients", TextureType.DECORATION);
        }
        
        if (lineBottom.mystyle.normal.background == null)
        {
    		lineBottom.mystyle.normal.background = TextureMgr.instance().LoadTexture("100_06", TextureType.DECORATION);
        }
        
		lightBackTop.setBackground("payment_light", TextureType.DECORATION);
		m_rotate = new Rotate();
		m_rotate.init(lightBackTop, EffectConstant.RotateType.LINEAR, 0 ,0f ,0f);
		m_rotate.playEffect();
		
		bossName.setBackground("hiddenbossname", TextureType.DECORATION);
		star1.setBackground("BIGstar", TextureType.ICON);
		
		desc2.txt = Datas.getArString("Campaign.HiddenBoss_Unlock_Text3");
		
		frameSimpleLabel.useTile = true;
		frameSimpleLabel.tile = ts.GetTile("popup1_transparent");
		
		
		marginT = tm.LoadTexture("ui_bg_wood_wen", TextureType.DECORATION);		
		
		// For example, a backRect height of 435 gives (435-15)/20 = 21 tiles. The int cast drops
		// any partial tile.
		repeatTimes =(int) ((backRect.height - 15)/UI_BG_WOOD_WEN_HEIGHT);
	}
	
	public	override void Update()
	{
		base.Update();
		
		// Reads rotateSpeed every frame, so inspector changes apply at once. The fractional part
		// is dropped.
		m_rotate.rotateMultiple = (int)rotateSpeed;
		m_rotate.updateEffect();
	}
	
	public override void DrawItem()
	{
		
		
		backGround.Draw();
		
		GUI.BeginGroup( backRect );
		
		//LEFT
		GUI.DrawTextureWithTexCoords(new Rect(9 , 10, 23 , UI_BG_WOOD_WEN_HEIGHT*repeatTimes) , marginT ,new Rect(0,0,1,repeatTimes),true );
		
		//RIGHT 
		GUI.DrawTextureWithTexCoords(new Rect(backRect.width-9-23 , 10, 23 , UI_BG_WOOD_WEN_HEIGHT*repeatTimes) , marginT ,new Rect(0,0,1,repeatTimes),true );
		GUI.EndGroup();	
				
		backImage.Draw();
		m_rotate.drawItems();
		lineTop.Draw();
		lineBottom.Draw();
		// The tint applies only to the boss icon, which is offset by the framRect group. The
		// previous color is restored right after.
		Color temp = GUI.color;
		GUI.color = myColor;
		GUI.BeginGroup(framRect);
		bossIcon.Draw();
		GUI.EndGroup();
		GUI.color = temp;
		bossName.Draw();
		star1.Draw();
		desc1.Draw();
		desc2.Draw();
		
		frameSimpleLabel.Draw();
		
		
		
		btnClose.Draw();
	}
	
	public override void OnPush(System.Object param)
	{
		HashObject p = param as HashObject;
		if(p == null) return;
		// For example, 12 and 30 give "(12/30)".
		desc1.txt = "("+ _Global.INT32(p["curStarNum"])+"/"+ _Global.INT32(p["totalStarNum"]) + ")";
		bossName.txt = Datas.getArString(_Global.GetString(p["bossName"]));
		
		Texture2D tex =null;
		tex = TextureMgr.instance().LoadTexture(_Global.GetString(p["bossIcon"]), TextureType.PVEBOSS);
		// If the named icon cannot be loaded, the no-picture portrait is shown. Otherwise the
		// label loads the icon again by name.
		if( tex == null)
		{
			bossIcon.setBackground("potrait_NoPic", TextureType.PVEBOSS);
		}
		else 
		{
			bossIcon.setBackground(_Global.GetString(p["bossIcon"]), TextureType.PVEBOSS);
		}		
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver ();
	}
	
	private void handleBack()
	{
		// The name must match the one the menu was pushed under.
		MenuMgr.getInstance().PopMenu("HidenBossDescMenu");
	}
	
	/// <summary>
	/// Sample data that holds only the two star counts.
	/// </summary>
	public override Hashtable getTestDate()
	{
		 var hash = new Hash()
		{
			{"curStarNum",123},
			{"totalStarNum",4345}
		};
		return hash;
	}
	
	/// <summary>
	/// Draws nothing where the base class draws its frame line.
	/// </summary>
	protected override void prot_drawFrameLine()
	{
		
	}
}
