/*
 * Shows the email compose screen as a sub-menu of the email menu, with a back button that returns
 * to the previous sub-menu. OnPush sets the back-button label and the background, title and
 * bottom-bar tiles, then passes the push parameter to the compose object. Init links the back
 * button to EmailMenu's PopSubMenu. Update and the draw calls pass through to the compose object,
 * and OnPop clears its keyboard before the base pop runs.
 */
using UnityEngine;
using System;
[System.Serializable]
public class SubEmailCompose : SubMenu
{
	
	public ComposeObj composeObject;
	
	public override void Init ()
	{
		composeObject.Init();
		// The button is initialised first, and its height and click handler are set afterwards.
		this.btnBack.Init();
		this.btnBack.rect.height  = 70;
		this.btnBack.OnClick = handleBackBtn;
	}
	
	public override void DrawItem ()
	{
		composeObject.Draw();
		this.btnBack.Draw();
	}

    public override void OnPop() {
        composeObject.clearKeyboard();
        base.OnPop();
    }

  public override void Update ()
  {
  	base.Update ();
  	composeObject.Update();
  }
	
	public override void DrawTitle(){
		this.titleBack.Draw();
		DrawMiddleBg();
		frameTop.Draw();
	}
	
	public override void OnPush (object _param)
	{
		base.OnPush (_param);
		this.btnBack.txt = KBN.Datas.getArString("Common.Back");
		this.bgStartY = 85 ;
		
		Texture2D tt = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem",TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(tt,"ui_paper_bottomSystem");
		
		
		this.titleBack = TextureMgr.instance().BackgroundSpt().GetTile("bg_ui_second_layer");
								  {
	      							int value = 0;
	     							// Rect is a struct, so the rectangle is copied, the field is
	     							// changed, and the copy is assigned back; writing to a field
	     							// of the property directly would not compile.
	     							Rect rect = this.titleBack.rect;
	    							rect.x = value;
	      							this.titleBack.rect = rect;
	  								}
	 								{
	      							int value = 0;
	     							Rect rect = this.titleBack.rect;
	    							rect.y = value;
	      							this.titleBack.rect = rect;
	  								}
		
		this.bgBottomBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottomnew");
		 {
	      int value = 640;
	      Rect rect = this.bgBottomBodyPic.rect;
	      rect.width = value;
	      this.bgBottomBodyPic.rect = rect;
	  	}
	  	
		// The compose object gets the push parameter last, after the back label and all the
		// backgrounds are in place.
		composeObject.setData(_param);
	}
	
	void sendMailSuccess(){
    }
	
	void handleBackBtn() {
        // Pops through the EmailMenu singleton, not MenuMgr, because this is a sub-menu on
        // EmailMenu's own stack.
        EmailMenu.getInstance().PopSubMenu();
    }
}
