/*
 * One row of the prestige confirmation list, showing a bonus caption, a description and up to
 * three stars. SetRowData reads the "lvBonus", "lvDesc" and "prestige" keys from a HashObject and
 * places the stars and text so the text starts just right of the last visible star.
 */
#pragma warning disable 1591

using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class PrestigeDescItem : ListItem
{
	static int X_INIT = 45;
	
	/// <summary>
	/// STAR_WIDTH is larger than STAR_OFFSET, so neighbouring stars overlap.
	/// </summary>
	static int STAR_WIDTH = 25;
	
	static int STAR_OFFSET = 14;
	
	public Label l_LvBonus;
	
	public Label l_DescTxt;
	
	public Label l_Star1;
	
	public Label l_Star2;
	
	public Label l_Star3;
	
	private HashObject m_data;
	
	public override void Init()
	{
		((SimpleUIObj)(this.l_Star1)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		((SimpleUIObj)(this.l_Star2)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		((SimpleUIObj)(this.l_Star3)).mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
	}
	
	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(this.rect);
		this.l_LvBonus.Draw();
		this.l_DescTxt.Draw();
		// Stars are drawn from 3 down to 1, so star 1 ends up on top where they overlap.
		this.l_Star3.Draw();
		this.l_Star2.Draw();
		this.l_Star1.Draw();
		UnityEngine.GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData(object data)
	{
		// Values that are not strings are converted to string with Boo's runtime coercion.
		this.m_data = data as HashObject;
		((SimpleUIObj)(this.l_LvBonus)).txt = (this.m_data["lvBonus"].Value is string ? (string)this.m_data["lvBonus"].Value : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(this.m_data["lvBonus"].Value, typeof(string)));
		((SimpleUIObj)(this.l_DescTxt)).txt = (this.m_data["lvDesc"].Value is string ? (string)this.m_data["lvDesc"].Value : (string)Boo.Lang.Runtime.RuntimeServices.Coerce(this.m_data["lvDesc"].Value, typeof(string)));
		// Stars sit at x = 45, 59 and 73. The caption starts at 45 + 25 + (n - 1) * 14 + 5, so a
		// tier of 2 puts it at 89, and the description shares that x.
		int nextPrestige;
		nextPrestige = KBN._Global.INT32(this.m_data["prestige"]);
		((UIObject)(this.l_Star1)).SetVisible(nextPrestige >= 1);
		((UIObject)(this.l_Star2)).SetVisible(nextPrestige >= 2);
		((UIObject)(this.l_Star3)).SetVisible(nextPrestige >= 3);
		((UIObject)(this.l_Star1)).rect.x = X_INIT;
		((UIObject)(this.l_Star2)).rect.x = ((UIObject)(this.l_Star1)).rect.x + STAR_OFFSET;
		((UIObject)(this.l_Star3)).rect.x = ((UIObject)(this.l_Star2)).rect.x + STAR_OFFSET;
		((UIObject)(this.l_LvBonus)).rect.x = X_INIT + STAR_WIDTH + (nextPrestige - 1) * STAR_OFFSET + 5;
		((UIObject)(this.l_DescTxt)).rect.x = ((UIObject)(this.l_LvBonus)).rect.x;
	}
}
#pragma warning restore 1591
