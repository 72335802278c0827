/*
 * Shows how the gem balance splits into normal and shadow gems. Init builds every text from
 * localized strings and the counts Payment holds at that moment, so the numbers do not change
 * while the menu stays open. Init also sizes the panel to fit the description and centres it
 * vertically; DrawItem only draws.
 */
using UnityEngine;
using System;
using Boo.Lang;
using KBN;


[Serializable]
public class GemsInfoMenu : PopMenu {

	[SerializeField]
	Label dividingLineBelowTitle = null;
	[SerializeField]
	Label gemsFormula = null;

	[SerializeField]
	Label dividingLine1 = null;
	[SerializeField]
	Label normalGems = null;

	[SerializeField]
	Label dividingLine2 = null;
	[SerializeField]
	Label shadowGems = null;

	[SerializeField]
	Label dividingLine3 = null;
	[SerializeField]
	Label desc = null;


	[SerializeField]
	float baseHeight;


	public override void Init (){

		title.txt = Datas.getArString("Gems.GemBalance").ToUpper();
		dividingLineBelowTitle.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line",TextureType.DECORATION);

		gemsFormula.txt = string.Format("{0} = {1} + {2}",Datas.getArString("Gems.GemBalance"),Datas.getArString("Gems.NormalGems"),Datas.getArString("Gems.ShadowGems"));
		
		normalGems.txt = string.Format("{0}: {1}", Datas.getArString("Gems.NormalGems"), Payment.instance().NormalGems);
		shadowGems.txt = string.Format("{0}: {1}", Datas.getArString("Gems.ShadowGems"), Payment.instance().ShadowGems);
		desc.txt = Datas.getArString("Gems.GemsDesc");

		dividingLine1.mystyle.normal.background = dividingLine2.mystyle.normal.background = dividingLine3.mystyle.normal.background = TextureMgr.instance().LoadTexture("bg_line_bright",TextureType.DECORATION);

		//calc height
		float height = baseHeight + desc.mystyle.CalcHeight(new GUIContent(desc.txt),desc.rect.width);
		// Centres the panel within 960 units, e.g. baseHeight 300 plus a 100-high description
		// gives height 400 and y = (960 - 400) * 0.5 = 280.
		rect = new Rect(rect.x,(960 - height) * 0.5f,rect.width,height);

		base.Init ();
	}


	public override void DrawItem(){

		if(!IsPaint())
			return;

		dividingLineBelowTitle.Draw();
		
		gemsFormula.Draw();
		dividingLine1.Draw();
		normalGems.Draw();
		
		dividingLine2.Draw();
		shadowGems.Draw();
		
		dividingLine3.Draw();
		desc.Draw();
	}

}
