/*
 * Draws one row of the buildable list and forwards its clicks. SetRowData binds the row to a
 * building's info, callback and lock state. A click on the whole row or on the right button calls
 * that callback with the info.
 */
using UnityEngine;


[System.Serializable]
public class CreatBuildingItem : FullClickItem
{	
	
	public Label l_img;
	public Label l_title;
	public Label l_description;
	public Button btn_right;
	
	public Texture2D line_texture;
	
	public SimpleLabel sl_lock;
	
	protected Boo.Lang.ICallable f_right_callBack;
	
	protected Building.BuildingInfo buildingInfo;
	
	public override int Draw()
	{
		GUI.BeginGroup (rect);
		
		DrawDefaultBtn();
		l_img.Draw();
		
		sl_lock.Draw();
		
		l_title.Draw();
		l_description.Draw();
		btn_right.Draw();
		
		line.Draw();
		
		GUI.EndGroup ();
		
		return 0;
	}
	
	public override void SetRowData(System.Object data)
	{
		buildingInfo = data as Building.BuildingInfo;
		
		l_title.SetFont(FontSize.NORMAL_PLUS, FontType.BOLD);
		
		l_title.txt = buildingInfo.buildName;
		
		l_description.txt = buildingInfo.curLevel_description;
		
		Init();
	
		f_right_callBack = buildingInfo.callBack as Boo.Lang.ICallable;
		
		btnDefault.OnClick = new System.Action<object>(onClick);
		btn_right.OnClick = new System.Action<object>(onClick);
		
		l_img.useTile = true;

		l_img.tile = TextureMgr.instance().BuildingSpt().GetTile(buildingInfo.buildingTexturePath);
		// The lock shows when the requirements are not met and the instant requirement check also
		// fails.
		sl_lock.SetVisible(!(buildingInfo.req_ok || 
			Utility.instance().checkInstantRequire(buildingInfo.requirements)));
	}
		
	public override void SetScrollPos(int pos, int listHeight)
	{
		if(l_img)
		{
			// Tile graphics are drawn only while the row lies fully inside the visible list. A row
			// at y 300 with height 100, scrolled by 250 in a 400-high list, spans 50 to 150 and
			// qualifies.
			if( rect.y - pos >= 0 && rect.y + rect.height - pos <= listHeight )
			{
				l_img.drawTileByGraphics = true;
			}
			else
			{
				l_img.drawTileByGraphics = false;
			}
		}
	}
	
	

	protected override  void onClick(System.Object param){
		
		if(f_right_callBack != null)
			f_right_callBack.Call(new object[]{ buildingInfo });
	}
}
