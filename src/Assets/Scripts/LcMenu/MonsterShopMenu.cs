/*
 * Pops up the monster shop: a ScrollList with MonsterPayItem as its row template, a gem balance
 * line and a tiled frame. OnPush loads the item list from MonsterController each time the shop
 * opens. Purchases and closing the shop both end in a "Monster_buyItem" notification; here it only
 * refreshes the balance text, and in MonsterMenu it refreshes items and the view.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class MonsterShopMenu : PopMenu, IEventHandler 
{
	public Label myItems;

	public Label itemIcon;
	
	public Label line;
		
	public ScrollList paymentList;

	public MonsterPayItem payItem;
	
	
	public Label titleIcon;
	
	public SimpleLabel frameLabel;
	
	public ComposedUIObj settingContent;

	public override void Init ()
	{
		base.Init ();
		myItems.Init ();
		line.Init ();
		payItem.Init ();
		titleIcon.Init();
		itemIcon .Init ();
		
		// The template row is set up before the list uses it for its rows.
		paymentList.Init (payItem);
		
		titleIcon.txt = KBN.Datas.getArString ("Labyrinth.Shop");
		btnClose.OnClick = new CompilerGenerated.ug(delegate() {
			MenuMgr.getInstance ().PopMenu ("");
		});
		btnClose.rect.y = 30;
		// The balance is read once here and again on each "Monster_buyItem" notification.
		myItems.txt = KBN.Datas.getArString ("Labyrinth.Exchang_Text2") + KBN.Payment.singleton.DisplayGems.ToString ();
	
		bgStartY = 31;
		TextureMgr textureManager = TextureMgr.instance ();
		
		SimpleLabel label = frameLabel;
		
		label.Sys_Constructor();
		// A 68 px border on every side keeps the frame's corners from stretching when it is
		// resized.
		label.mystyle.border = new RectOffset(68, 68, 68, 68);
		
		TileSprite b = textureManager.IconSpt ();
	
		
		frameLabel.useTile = true;
		
		frameLabel.tile = b.GetTile ("popup1_transparent");
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
		
		this.checkIphoneXAdapter();
		
		TextureMgr textureManager = TextureMgr.instance ();
		
		Texture2D  bm = textureManager.LoadTexture ("ui_paper_bottomSystem", TextureType.BACKGROUND);
		
		bgMiddleBodyPic = TileSprite.CreateTile(bm , "ui_paper_bottomSystem");
		
		repeatTimes = -6;
		
		// The list is reloaded on every push, so it shows the controller's current shop items.
		paymentList.SetData (MonsterController.instance ().GetShopList ());
	}

	public override void Update ()
	{
		paymentList.Update ();
	}

	public override void DrawTitle ()
	{
		frameLabel.Draw ();
		btnClose.Draw ();
	}

	public override void DrawItem ()
	{
		// Everything inside is drawn 20 px in from the left and is clipped to the menu width minus
		// 40.
		GUI.BeginGroup (new Rect (20, 0, rect.width - 40, rect.height));
		myItems.Draw ();
		
		itemIcon.Draw ();
		
		line.Draw ();
		
		paymentList.Draw ();
		
		titleIcon.Draw();
		
		GUI.EndGroup ();
	}

	public override void OnPop ()
	{
		base.OnPop ();
		
		MenuMgr.getInstance ().floatMessage.forceFinish ();
	}

	public override void OnPopOver ()
	{
		paymentList.Clear ();
		// Closing the shop sends this so MonsterMenu refreshes even when nothing was bought.
		MenuMgr.getInstance ().sendNotification ("Monster_buyItem", null);
	}

	private void SetBackImage ()
	{
		if(KBN._Global.IsLargeResolution())
			paymentList.rect = new Rect (10, 105, 550, 710);
		else
			paymentList.rect = new Rect (10, 85, 550, 720);
	}

	public override void handleNotification (string type, object body)
	{
		string atype = type;
		if (atype == "Monster_buyItem") {
			this.myItems.txt =KBN.Datas.getArString ("Labyrinth.Exchang_Text2") + KBN.Payment.singleton.DisplayGems.ToString ();
		}
	}
}
