/*
 * Shows a pop-up with the campaign star rules: a framed description at the top, a translucent
 * bottom panel with three tips, and three icons each drawn with a ring. Init fills in any missing
 * backgrounds from decoration textures and sets the localized text. DrawItem then paints the
 * labels in a fixed order. OnPopOver clears those backgrounds so the next Init loads them again.
 * The close button removes the menu from MenuMgr by its name.
 */
using UnityEngine;

[System.Serializable]
public class PveRuleMenu : PopMenu
{
	[SerializeField]
	private SimpleLabel topBackFram;
	
	[SerializeField]
	private SimpleLabel topDesc;
	
	[SerializeField]
	private SimpleLabel bottomBackFram;
	
	[SerializeField]
	private SimpleLabel bottomDarkLine;
	
	[SerializeField]
	private SimpleLabel bottomDesc1;
	
	[SerializeField]
	private SimpleLabel bottomDesc2;
	
	[SerializeField]
	private SimpleLabel bottomDesc3;
	
	[SerializeField]
	private SimpleLabel efficienceIcon;

	[SerializeField]
	private SimpleLabel vitalityIcon;

	[SerializeField]
	private SimpleLabel timeIcon;
	
	[SerializeField]
	private SimpleLabel circle1;
	
	[SerializeField]
	private SimpleLabel circle2;
	
	[SerializeField]
	private SimpleLabel circle3;

	/// <summary>
	/// Alpha used only while the bottom frame and dark line are drawn; the constructor sets 0.65 as
	/// its default value.
	/// </summary>
	[SerializeField]
	private float backAlpha;
	
	public PveRuleMenu()
	{
		backAlpha = 0.65f;
	}
	
	public override void Init ()
	{
		base.Init ();
		btnClose.Init();
		btnClose.OnClick = handleBack;
		
		// Each texture is loaded only when the style has no background yet, so a background
		// assigned in serialized data is kept and a repeated Init does not reload it.
		if (topBackFram.mystyle.normal.background == null)
		{
			topBackFram.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"Quest_kuang",TextureType.DECORATION);
		}
		topBackFram.txt = KBN.Datas.getArString("Campaign.StarText1");
		
		if (bottomBackFram.mystyle.normal.background == null )
		{
			bottomBackFram.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"square_black2",TextureType.DECORATION);
		}
		if (bottomDarkLine.mystyle.normal.background == null)
		{
			bottomDarkLine.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"Brown_Gradients2",TextureType.DECORATION);
		}
		bottomDarkLine.txt = KBN.Datas.getArString("Campaign.StarText2");
		
		if (efficienceIcon.mystyle.normal.background == null)
		{ 
			efficienceIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"report-tactics",TextureType.DECORATION);
		}
		if (vitalityIcon.mystyle.normal.background == null)
		{ 
			vitalityIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"report-courage",TextureType.DECORATION);
		}
		if (timeIcon.mystyle.normal.background == null)
		{ 
			timeIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"report-speed",TextureType.DECORATION);
		} 
		if (circle1.mystyle.normal.background == null)
		{ 
			circle1.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"Type_ring_dark",TextureType.DECORATION);
		}
		if (circle2.mystyle.normal.background == null)
		{ 
			circle2.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"Type_ring_dark",TextureType.DECORATION);
		}
		if (circle3.mystyle.normal.background == null)
		{ 
			circle3.mystyle.normal.background = TextureMgr.instance().LoadTexture(
				"Type_ring_dark",TextureType.DECORATION);
		}
		
		topDesc.txt = KBN.Datas.getArString("Campaign.StarDesc");
		bottomDesc1.txt = KBN.Datas.getArString("Campaign.StarTip1");
		bottomDesc2.txt = KBN.Datas.getArString("Campaign.StarTip2");
		bottomDesc3.txt = KBN.Datas.getArString("Campaign.StarTip3");
	}
	
	public override void DrawItem ()
	{
		topBackFram.Draw();
		topDesc.Draw();
		
		// The current alpha is saved so that only the two bottom panel labels are translucent;
		// with backAlpha 0.65 and an opaque GUI color they draw at 65% opacity, and everything
		// after them returns to alpha 1.
		var oriAlpha = GUI.color.a;
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, backAlpha);
		bottomBackFram.Draw();
		bottomDarkLine.Draw();
		
		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, oriAlpha);
		bottomDesc1.Draw();
		bottomDesc2.Draw();
		bottomDesc3.Draw();
		
		// Icons and rings are drawn after the tips, so they appear over the bottom panel, and the
		// rings, drawn last, sit above the icons.
		efficienceIcon.Draw();
		vitalityIcon.Draw();
		timeIcon.Draw();
		
		circle1.Draw();
		circle2.Draw();
		circle3.Draw();
	}
	
	public override void Update ()
	{
	}
	
	public override void OnPush(object param)
	{
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
		// Dropping these texture references makes the null checks in Init load the textures again
		// the next time the menu is initialized.
		topBackFram.mystyle.normal.background = null;
		bottomBackFram.mystyle.normal.background = null;
		bottomDarkLine.mystyle.normal.background = null;
		efficienceIcon.mystyle.normal.background = null;
		vitalityIcon.mystyle.normal.background = null;
		timeIcon.mystyle.normal.background = null;
		circle1.mystyle.normal.background = null; 
		circle2.mystyle.normal.background = null; 
		circle3.mystyle.normal.background = null;
	}
	
	void handleBack()
	{
		// Removes this menu from MenuMgr by the name PveRuleMenu.
		MenuMgr.getInstance().PopMenu("PveRuleMenu");
	}
}
