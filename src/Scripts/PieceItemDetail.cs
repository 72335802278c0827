/*
 * Shows one required piece as a fixed 580x100 row: its icon, name, description, an owned/needed
 * count, and a satisfied or unsatisfied marker. Init lays out the children with absolute offsets
 * and hides the row. SetData fills the row and shows it, or hides it when given null. Draw paints
 * the children inside a GUI group.
 */
using System;
using UnityEngine;

[Serializable]
public class PieceItemDetail : UIObject
{
	public SimpleLabel lblOwn;
	public ItemPic lblIcon;
	public SimpleLabel lblDes;
	public SimpleLabel lblName;
	public Label line;
	
	public Label iconState;
	public Texture2D satisfied;
	public Texture2D unsatisfied;
	
	private KBN.Piece data;
	public override void Init()
	{
		base.Init();

		
		this.line.Init();
		this.iconState.Init();
		this.lblOwn.Init();
		this.lblOwn.SetNormalTxtColor(FontColor.Yellow_Bright);
		this.lblIcon.Init();
		this.lblDes.Init();
		this.lblName.Init();
		// Only rect.y is kept. The width and height are forced so that the child offsets below
		// fit.
		this.rect = new Rect(0, rect.y, 580, 100);

		
		this.lblName.rect.x = 110f;
		this.lblName.rect.y = 13f;
		this.lblName.rect.width = 300f;
		
		this.lblName.SetFont(FontSize.Font_20,FontType.Soul);
		this.lblName.SetNormalTxtColor(FontColor.Blue_2);
		
		this.lblDes.rect.x = 110f;
		this.lblDes.rect.y = 40f;
		this.lblDes.rect.width = 400f;
		this.lblDes.SetNormalTxtColor(FontColor.Green_Light);
		
		this.lblIcon.rect.x = 30f;
		this.lblIcon.rect.y = 13f;

		this.iconState.rect.x=70f;
		this.iconState.rect.y=50f;
		
		this.lblOwn.rect.x = 260f;
		this.lblOwn.rect.y = 13f;
		
		this.line.rect.y = 96f;
		this.line.rect.width = 560f;
		this.line.rect.height = 4f;
		// The row stays hidden until SetData receives a non-null piece.
		this.visible = false;
		
	}
	
	public override int Draw()
	{
		
		// BeginGroup makes each child rect relative to this row's origin, so the fixed x and y
		// offsets work at any scroll position.
		GUI.BeginGroup(this.rect);
		this.line.Draw();
		this.lblName.Draw();
		this.lblDes.Draw();
		this.lblOwn.Draw();
		this.lblIcon.Draw();
		this.iconState.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void SetData(object param)
	{
		if (param != null)
		{
			this.visible = true;
			data = param as KBN.Piece;
			this.lblIcon.SetId(data.id);
			this.lblOwn.txt = KBN.Datas.getArString("Common.Owned") + ": "
				+ data.own + "/" + data.need ;
			// Rich-text tags colour the owned count red while it is short of the need, for example
			// "2/3", and white once it is met, for example "3/3".
			if (data.own<data.need)
			{
				this.lblOwn.txt = KBN.Datas.getArString("Common.Owned") + ": "
				+ "<color=red>"+data.own+"</color>" + "/" + data.need;
			}
			else
			{
				this.lblOwn.txt = KBN.Datas.getArString("Common.Owned") + ": "
				+ "<color=white>"+data.own+"</color>" + "/" + data.need;
			}
			this.lblName.txt = data.name;
			this.lblDes.txt = KBN.Datas.getArString("itemDesc.i"+data.id);
			if(data.own >= data.need)
				this.iconState.mystyle.normal.background =this.satisfied;
			else
				this.iconState.mystyle.normal.background =this.unsatisfied;
		}
		else
		{
			this.visible = false;
		}
	}
	
	public override void Update()
	{
	}
}
