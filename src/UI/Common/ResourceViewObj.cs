/*
 * Shows a table of hourly production and upkeep for food, wood, stone, steel and gold. Each
 * resource has a button that pushes that resource's detail view in NewCastleMenu. Init must run
 * before Draw. setData fills the labels from a production array and a food upkeep value, and Draw
 * renders everything inside the object's rect group.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class ResourceViewObj : UIObject
{
	public Label iconFood = null;
	public Label iconWood = null;
	public Label iconSteel = null;
	public Label iconStone = null;
	public Label iconGold = null;
	
	public Button btnFood = null;
	public Button btnWood = null;
	public Button btnSteel = null;
	public Button btnStone = null;
	public Button btnGold = null;
	/// <summary>
	/// Normal text colour of the food upkeep label when gross food production is not below upkeep.
	/// </summary>
	public Color _color;
	public Label arrowFood = null;
	public Label arrowWood = null;
	public Label arrowSteel = null;
	public Label arrowStone = null;
	public Label arrowGold = null;
	
	public Label frameBg = null;
	public Label frameUp = null;
	
	public Label labelType = null;
	public Label labelCurPro = null;
	public Label labelUpkeep = null;
	public Label foodCur = null;
	public Label foodUpkeep = null;
	public Label woodCur = null;
	public Label woodUpkeep = null;
	public Label stoneCur = null;
	public Label stoneUpkeep = null;
	public Label steelCur = null;
	public Label steelUpkeep = null;
	public Label goldCur = null;
	public Label goldUpkeep = null;
	
	public Label l_line1 = null;
	public Label l_line2 = null;
	public Label l_line3 = null;
	public Label l_line4 = null;
	public Label l_line5 = null;
	
	public override void Init ()
	{
		foodCur.Init();
		foodUpkeep.Init();
		woodCur.Init();
		woodUpkeep.Init();
		stoneCur.Init();
		stoneUpkeep.Init();
		steelCur.Init();
		steelUpkeep.Init();
		
		btnFood.Init();
		btnWood.Init();
		btnSteel.Init();
		btnStone.Init();
		iconFood.Init();
		iconWood.Init();
		iconSteel.Init();
		iconStone.Init();
		arrowFood.Init();
		arrowWood.Init();
		arrowSteel.Init();
		arrowStone.Init();
		frameBg.Init();
		frameUp.Init();
		labelType.Init();
		labelCurPro.Init();
		labelUpkeep.Init();
	}
	
	/// <summary>
	/// Each handler looks up NewCastleMenu by name and does nothing if it is absent; the five
	/// differ only in the resource type they push.
	/// </summary>
	private void handleFood()
	{
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.pushSubResource((int)GameConstants.DataResourceType.FOOD_TYPE);
	}
	
	private void handleWood()
	{
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.pushSubResource((int)GameConstants.DataResourceType.WOOD_TYPE);
	}
	
	private void handleStone()
	{
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.pushSubResource((int)GameConstants.DataResourceType.STONE_TYPE);
	}
	
	private void handleSteel()
	{
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.pushSubResource((int)GameConstants.DataResourceType.STEEL_TYPE);
	}
	
	private void handleGold()
	{
		NewCastleMenu castleMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		
		if(castleMenu)
			castleMenu.overviewContent.pushSubResource((int)GameConstants.DataResourceType.GOLD_TYPE);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		frameBg.Draw();
		frameUp.Draw();
		iconFood.Draw();
		iconWood.Draw();
		iconSteel.Draw();
		iconStone.Draw();
		iconGold.Draw();
		// The buttons are drawn tinted translucent black, and the previous GUI.color is then
		// restored so the arrows and labels keep their own colours.
		Color tempC = GUI.color;
		GUI.color = new Color(0, 0, 0, 0.4f);
		btnFood.Draw();
		btnWood.Draw();
		btnSteel.Draw();
		btnStone.Draw();
		btnGold.Draw();
		GUI.color = tempC;
		arrowFood.Draw();
		arrowWood.Draw();
		arrowSteel.Draw();
		arrowStone.Draw();
		arrowGold.Draw();
		// Click handlers are reassigned on every Draw, after the buttons have been drawn.
		btnStone.OnClick = handleStone;
		btnSteel.OnClick = handleSteel;
		btnWood.OnClick = handleWood;
		btnFood.OnClick = handleFood;
		btnGold.OnClick = handleGold;
		
		labelType.Draw();
		labelCurPro.Draw();
		labelUpkeep.Draw();
		foodCur.Draw();
		foodUpkeep.Draw();
		woodCur.Draw();
		woodUpkeep.Draw();
		stoneCur.Draw();
		stoneUpkeep.Draw();
		steelCur.Draw();
		steelUpkeep.Draw();
		goldCur.Draw();
		goldUpkeep.Draw();
		
		l_line1.Draw();
		l_line2.Draw();
		l_line3.Draw();
		l_line4.Draw();
		l_line5.Draw();
		
		
		GUI.EndGroup();
		return 0;
		
	}
	
	/// <summary>
	/// _curPro is indexed by DataResourceInfo positions, and _upkeep applies to food only.
	/// </summary>
	public override void setData(UnityScript.Lang.Array _curPro, long _upkeep)
	{
		// Separator and header styling is reapplied on every setData call.
		l_line1.setBackground("between line_list_small", TextureType.DECORATION);
		l_line2.setBackground("between line_list_small", TextureType.DECORATION);
		l_line3.setBackground("between line_list_small", TextureType.DECORATION);
		l_line4.setBackground("between line_list_small", TextureType.DECORATION);
		l_line5.setBackground("between line_list_small", TextureType.DECORATION);
		
		labelType.SetFont(FontSize._18,FontType.Bold);
		labelType.SetNormalTxtColor(FontColor.Text_Yellow);
		labelType.txt = KBN.Datas.getArString("Common.Type");
		labelCurPro.SetFont(FontSize._18,FontType.Bold);
		labelCurPro.SetNormalTxtColor(FontColor.Text_Yellow);
		labelCurPro.txt = KBN.Datas.getArString("Common.CurrentProduction");
		labelUpkeep.SetFont(FontSize._18,FontType.Bold);
		labelUpkeep.SetNormalTxtColor(FontColor.Text_Yellow);
		labelUpkeep.txt = KBN.Datas.getArString("Common.UpkeepCost");
		
		
		// The whole array is converted to long[] just to read net food, so every element must
		// convert to long. Net food plus upkeep gives gross production: net 500 with upkeep 200
		// shows 700.
		long food_pro = ((long[])_curPro.ToBuiltin(typeof(long)))[(int)GameConstants.DataResourceInfo.NET_FOOD_IDX];
		long _food = food_pro + _upkeep;
		foodCur.txt = _food + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		woodCur.txt = _curPro[(int)GameConstants.DataResourceInfo.WOOD_IDX] + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		stoneCur.txt = _curPro[(int)GameConstants.DataResourceInfo.STONE_IDX] + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		steelCur.txt = _curPro[(int)GameConstants.DataResourceInfo.STEEL_IDX] + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		goldCur.txt = _curPro[(int)GameConstants.DataResourceInfo.GOLD_IDX] + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		
		// Upkeep turns red when gross food is below upkeep: net -300 with upkeep 500 gives gross
		// 200, which is under 500.
		if(_food < _upkeep)
			foodUpkeep.mystyle.normal.textColor = Color.red;
		else
			foodUpkeep.mystyle.normal.textColor = _color;
		foodUpkeep.txt= _upkeep + "/" + KBN.Datas.getArString("TimeStr.timeHr");
		// Wood, stone and steel upkeep are fixed at zero.
		woodUpkeep.txt= "0";
		stoneUpkeep.txt= "0";
		steelUpkeep.txt= "0";
		// Gold upkeep is the leader salary total for the current city, not a value taken from the
		// arguments.
		int castleId =GameMain.instance().getCurCityId();
		goldUpkeep.txt= General.instance().getLeadersalarySum(castleId)+"/"+ KBN.Datas.getArString("TimeStr.timeHr");
	}
	
}
