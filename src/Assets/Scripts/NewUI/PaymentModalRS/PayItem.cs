/*
 * One tile in the payment list. SetRowData takes a PaymentElement and switches between a TapJoy
 * offer layout and a gem package layout that shows the gem amount, price, sale badge and a gem
 * picture chosen by amount. handleBtn acts on the stored element: a TapJoy row opens the offer
 * wall, any other row closes the menu and starts the purchase through Payment.
 */
using System;
using UnityEngine;

[Serializable]
public class PayItemRS : FullClickItem
{
	public Label bgframe;
	
	public Label bg_bottom;
	public Label bg_light;
   	public Label gemTxt;
   	public ArtNums gemNums;

	public Label diamond;

	public Label price;

	public Label l_TapJoy;

	public Label l_pop;

	public Label l_poptxt;

	/// <summary>
	/// This stays null until SetRowData runs, and SetDiamond and handleBtn both read it.
	/// </summary>
	private KBN.Payment.PaymentElement m_Data = null;

	
	public override void Init ()
	{
		base.Init();
		
		bgframe.Init ();
		bgframe.setBackground("payment_Backplane",TextureType.DECORATION);

		// The click area is inset 8 pixels from the top-left and shrinks by 37 in width and 27 in
		// height relative to the row.
		btnDefault.rect = new Rect(8,8,rect.width - 37, rect.height- 27);
		
		gemNums.Init();
		gemTxt.Init();
		

		gemTxt.setBackground("gems",TextureType.ICON);

		
		bg_bottom.Init ();
		bg_bottom.setBackground("payment_Backplane2",TextureType.DECORATION);
		
		btnDefault.OnClick = new Action(handleBtn);


		l_TapJoy.txt = KBN.Datas.getArString("Temple_BuyGoldModal.EarnGold_Button");
		l_pop.useTile = true;
		// SetRowData later changes this tile's name to match the sale type.
		l_pop.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
	}


	
	 public override void SetRowData (object data)
	{
		// The data must be a PaymentElement, because m_Data is read right away on the next line.
		m_Data =  data as KBN.Payment.PaymentElement;
		
		if(m_Data.isTapJoy){
			// A TapJoy row clears the gem digits and hides the gem, price and badge labels,
			// leaving only the earn-gold label.
			gemNums.clearUIObject();
			
			gemTxt.SetVisible(false);
			price.SetVisible(false);
			
			diamond.SetVisible(false);

			l_TapJoy.SetVisible(true);
			
			l_pop.SetVisible(false);
			l_poptxt.SetVisible(false);


		}
		else{
			
			l_pop.SetVisible(true);
			l_poptxt.SetVisible(true);

			int type = m_Data.saleType;
			
			int st_means_popular = Payment.ST_POPULAR;
			int st_means_valuable = Payment.ST_VALUABLE;
			int st_means_limit = Payment.ST_LIMIT;
			
			// The sale type picks the badge; a limited offer reuses the Best-Value tile with its
			// own text, and any other type hides the badge.
			if(type == st_means_popular){
				 l_pop.tile.name = "Most-Popular";
				l_poptxt.txt = KBN.Datas.getArString("paymentLabel.Most_Popular");
			}
			else if(type == st_means_valuable){
				l_pop.tile.name = "Best-Value";
				l_poptxt.txt = KBN.Datas.getArString("paymentLabel.Best_Value");
			}
			else if(type == st_means_limit){
				
				l_pop.tile.name = "Best-Value";
				l_poptxt.txt = KBN.Datas.getArString("paymentLabel.Limited_Offer");
				
			}
			else{
				
				l_pop.SetVisible(false);
				l_poptxt.SetVisible(false);
				
			}

			gemNums.SetNums(m_Data.currency);

			// This centres the digits and gem icon together. Example: a row 200 wide, digits 60
			// and icon 20 gives digits at (200-60-20)/2-1 = 59 and the icon at 59+60+1 = 120.
			gemNums.rect.x = ((rect.width - gemNums.rect.width - gemTxt.rect.width)/2) -1 ;
			
			gemTxt.rect.x = gemNums.rect.x  + gemNums.rect.width + 1 ;

			price.txt = KBN._Global.GetString(m_Data.price);
			
			SetDiamond();
			diamond.SetVisible(true);
			gemTxt.SetVisible(true);
			price.SetVisible(true);
			
			l_TapJoy.SetVisible(false);
			
		}
	}
	
	public override int Draw ()
	{
		// Inside the group child rects are relative to the row; the badge is drawn last, so it
		// sits above the button.
		GUI.BeginGroup(rect);
		
		bgframe.Draw();
		
		bg_light.Draw();
		
		bg_bottom.Draw();
		
			
			diamond.Draw();
			
			gemNums.Draw();
			gemTxt.Draw();

			price.Draw();
		
		l_TapJoy.Draw();


		btnDefault.Draw();

		l_pop.Draw();
		l_poptxt.Draw();

		GUI.EndGroup();
		return 0;
	}
	
	 public override void SetDiamond()
	{

		
		diamond.SetVisible(true);

		int diamond_num = m_Data.currency;

		// The gem picture is chosen by exact gem amount; 30 and 50 share "gems1". Example: 240
		// gives "gems3", and any unlisted amount hides the picture.
		if(diamond_num== 30){
			
			diamond.setBackground("gems1",TextureType.DECORATION);
			
		}else if(diamond_num == 50){
			diamond.setBackground("gems1",TextureType.DECORATION);
			
		}else if(diamond_num == 100){
			
			diamond.setBackground("gems2",TextureType.DECORATION);
			
		}else if(diamond_num == 240){
			
			diamond.setBackground("gems3",TextureType.DECORATION);
			
		}else if(diamond_num == 375){
			
			diamond.setBackground("gems4",TextureType.DECORATION);
			
		}else if(diamond_num == 665){
			
			diamond.setBackground("gems5",TextureType.DECORATION);
			
		}else if(diamond_num == 1600){
			
			diamond.setBackground("gems6",TextureType.DECORATION);
			
		}else
			diamond.SetVisible(false);
		
		// The picture is centred at its texture's pixel size. Example: a 200x150 row with an 80x60
		// texture puts it at x=60, y=45.
		if (diamond.mystyle.normal.background != null) {
			
			float width = 0;
			
			float height = 0;
			
			
			width       =  diamond.mystyle.normal.background.width;
			height      =  diamond.mystyle.normal.background.height;

			diamond.rect.x =  ( rect.width  - width )/2;
			diamond.rect.y =  ( rect.height - height )/2;
			
			diamond.rect.width = width;
			diamond.rect.height = height;
		}
		
	}


	public override void OnClear ()
	{
		// The digit objects built by SetNums are cleared when the row is cleared.
		gemNums.clearUIObject();
	}
	
	
	public override void handleBtn ()
	{
		// TapJoy rows only open the offer wall and make no purchase.
		if(m_Data.isTapJoy){
			NativeCaller.ShowTapJoyOffers();
			return ;
		}

		// The menu is closed before Payment.BuyItem starts the purchase of this row's element.
		MenuMgr.getInstance().PopMenu(string.Empty);
		Payment.instance().BuyItem(m_Data);
	}
}
