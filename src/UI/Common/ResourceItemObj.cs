/*
 * Shows the breakdown for one resource as two parallel label columns, names and values, with an
 * icon, a title and a back button that pops the sub-resource view of NewCastleMenu. Init must run
 * before Draw. setData fills the texts, and Draw renders them inside the object's rect group.
 */
using System;
using UnityEngine;
using KBN;
using Boo.Lang;

[Serializable]
public class ResourceItemObj : UIObject
{
	/// <summary>
	///  部件
	/// UI combination
	/// </summary>
	public Button btnBack = null;
	public Label labelName = null;
	public Label picIcon = null;
	public Label labelItemsName = null;
	public Label labelItemsValues = null;
	public Label frameBg = null;
	
	private string pathPic = String.Empty;
	
	public override void Init ()
	{
		btnBack.Init();
		labelName.Init();
		picIcon.Init();
		labelItemsName.Init();
		labelItemsValues.Init();
		frameBg.Init();
		
	}
	
	private void handleBtn()
	{
		// Does nothing if no menu named NewCastleMenu of that type is found.
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.popSubResource();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		frameBg.Draw();
		btnBack.Draw();
		// The click handler is reassigned on every Draw.
		btnBack.OnClick = handleBtn;
		labelName.Draw();
		picIcon.Draw();
		labelItemsName.Draw();
		labelItemsValues.Draw();
		
		GUI.EndGroup();
		return 0;
		
	}
	
	public override void setData(UnityScript.Lang.Array data, int type)
	{
		switch(type)
		{
		// These four types share an eight-row layout that reads data[0] to data[7]. Every other
		// type uses nine rows, reading data[0] to data[8], so data must hold at least that many
		// items.
		case (int)GameConstants.DataResourceType.FOOD_TYPE:
		case (int)GameConstants.DataResourceType.WOOD_TYPE:
		case (int)GameConstants.DataResourceType.STONE_TYPE:
		case (int)GameConstants.DataResourceType.STEEL_TYPE:
			
			labelItemsName.txt = KBN.Datas.getArString("OpenPalace.BaseBuildingProduction")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.UrbanPraefectBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.resbonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.WildsBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.ItemBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.OtherBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.TotalBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.TotalTimeReduction");

			// Rows are separated by blank lines exactly as in the name column, so row i of the
			// values lines up with row i of the names.
			labelItemsValues.txt = data[0]+"\n\n"+data[1]+"%\n\n"+data[2]+"%\n\n"+data[3]+"%\n\n"+data[4]+"%\n\n"+data[5]+"%\n\n"
			+data[6]+"%\n\n"+data[7];
			
			break;
		default:
			labelItemsName.txt = KBN.Datas.getArString("OpenPalace.baseprod")+"\n\n"
			+KBN.Datas.getArString("MainChrome.TaxRate")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.resbonus")+"\n\n"
			+KBN.Datas.getArString("Common.Population")+"\n\n"
			+KBN.Datas.getArString("ShowGoldToolTip.GeneralSalary")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.ItemBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.OtherBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.TotalBonus")+"\n\n"
			+KBN.Datas.getArString("OpenPalace.TotalTimeReduction");

			labelItemsValues.txt = data[0]+"\n\n"+data[1]+"%\n\n"+data[2]+"%\n\n"+data[3]+"\n\n"+data[4]+" "+KBN.Datas.getArString("Generals.Ghr")+"\n\n"
			+data[5]+"\n\n"+data[6]+"%\n\n"+data[7]+"%\n\n"+data[8];
			
			break;
		}
		
		
		// The icon tile and title key are built from the numeric type; a type of 2 gives tile
		// icon_rec2 and key ResourceName.a2.
		pathPic = "icon_rec"+type;
		picIcon.useTile = true;
		picIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(pathPic);
		
		labelName.SetFont(FontSize._18,FontType.Bold);
		labelName.SetNormalTxtColor(FontColor.Text_Yellow);
		labelName.txt = KBN.Datas.getArString("ResourceName."+"a"+type);

	}
}
