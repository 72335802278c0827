/*
 * Draws one row of a required-pieces strip: the piece picture, an owned/needed count, and a
 * joining symbol shown after every row but the last.
 */
using System;

[Serializable]
public class MuseumIconItem : ListItem
{
	public ItemPic piecePic;
	public Label l_itemCount;
	public Label fuhao;
	
	public override void Init()
	{
		base.Init();
		piecePic.Init();
		this.l_itemCount.Init();
		this.fuhao.Init();
	}
	
	public override void DrawItem()
	{
		this.piecePic.Draw();
		this.l_itemCount.Draw();
		this.fuhao.Draw();
	}
	
	public override void SetRowData(object param)
	{
		// The param must be an EventPiece, since its fields are read below without a null check.
		KBN.EventEntity.EventPiece eventPieceTmp = param as KBN.EventEntity.EventPiece;
		this.piecePic.SetId(eventPieceTmp.id);
		// The owned count turns white once it reaches the needed count and red otherwise, so
		// owning 3 of 5 shows red.
		if(eventPieceTmp.ownNum >= eventPieceTmp.needNum)
			this.l_itemCount.txt = "<color=white>" + KBN._Global.NumSimlify(eventPieceTmp.ownNum) + "</color>" + "/" + KBN._Global.NumSimlify(eventPieceTmp.needNum);
		else
			this.l_itemCount.txt = "<color=red>" + KBN._Global.NumSimlify(eventPieceTmp.ownNum) + "</color>" + "/" + KBN._Global.NumSimlify(eventPieceTmp.needNum);
		
		// IsOrLogic picks which of two decoration textures is used for the joining symbol.
		this.fuhao.mystyle.normal.background = TextureMgr.instance().LoadTexture( eventPieceTmp.IsOrLogic ? "or" : "jia", TextureType.DECORATION);
	}
	
	public override void SetListCount(int count)
	{
		base.SetListCount(count);
		// The last row hides its symbol, so with 4 items the row at index 3 shows none.
		this.fuhao.SetVisible( !(indexInList == itemAllCount-1) );
	}
}
