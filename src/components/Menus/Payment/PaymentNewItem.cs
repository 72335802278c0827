/*
 * Draws a single selectable row in the gem package list: background button, toggle, package icon,
 * gem icon, price, bonus description and an optional sale badge. SetRowData fills the row from the
 * "PayItem" entry of a Hashtable, and SetSelected switches its look and reports a selection to
 * handlerDelegate. The owning menu handles deselecting other rows. SetScrollPos changes how tiles
 * are drawn when the row is only partly inside the visible list.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;
using Object=UnityEngine.Object;

[System.Serializable]
public class PaymentNewItem : ListItem {
	public Label l_img = null;
	public Label l_gem = null;
	
	public ToggleButton toggle_button = null;
	
	public Label l_poptxt = null;
    public Label l_price = null;
    public Label l_des = null;
    
    public Label l_bg = null;
    
	public Label l_pop = null;
	
	[SerializeField]
	public Button btnDefault = null;
	
	protected bool _selected = false;
    protected KBN.Payment.PaymentElement _data = null;
    
	public override void Init() {
		btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("square_black2",TextureType.DECORATION);
		// 16 px borders on every side keep the corners of the stretched background unscaled.
		btnDefault.mystyle.border.left = 16;
		btnDefault.mystyle.border.right = 16;
		btnDefault.mystyle.border.top = 16;
		btnDefault.mystyle.border.bottom = 16;
		btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("listbackground",TextureType.DECORATION);
		
        btnDefault.OnClick = selectClick;
        
        _selected = false;
        toggle_button.selected = false;
        
        // All three icons draw from the shared misc icon sprite; the image and badge tiles get
        // their names later in SetRowData.
        l_img.useTile = true;
        l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
        l_pop.useTile = true;
        l_pop.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
        l_gem.useTile = true;
        l_gem.tile = TextureMgr.instance().ElseIconSpt().GetTile("gems");
        l_gem.SetRectWHFromTile();
    }

    /// <summary>
    /// Clicking only ever selects; a row is deselected by the menu when another row reports itself.
    /// </summary>
    protected override void selectClick(System.Object clickParam) {
        if(!_selected)
            SetSelected(true);
    }

    public override void SetSelected(bool b) {
        _selected = b;
        toggle_button.selected = b;
        if(b) {
			btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("paymentSelectBack",TextureType.DECORATION);
	
			l_price.SetNormalTxtColor(FontColor.Green_Gem);
            l_des.SetNormalTxtColor(FontColor.Green_Gem);
        }
        else {
            l_price.SetNormalTxtColor(FontColor.Payment_Description);
            l_des.SetNormalTxtColor(FontColor.Payment_Description);
            btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("paymentBack",TextureType.DECORATION);
        }
        
        // Only selection is reported, so deselecting rows from the handler never calls back into
        // it.
        if(b && handlerDelegate != null)
            handlerDelegate.handleItemAction("payment_item_selecte", this);
    }
    
    public override void SetRowData(System.Object data) {
        Hashtable rowdata = data as Hashtable;
        
        // Requires a Hashtable with a "PayItem" PaymentElement; the data is dereferenced at once.
        _data = rowdata["PayItem"] as Payment.PaymentElement;

        l_img.tile.name = _data.icon;
        l_img.SetRectWHFromTile();
		// Puts the gem icon 15 px right of the package image with its bottom edge level with the
		// image's. Example: image at y 10 with height 60 and gem height 20 gives y 50.
		l_gem.rect.x = l_img.rect.x + l_img.rect.width + 15;
		l_gem.rect.y = l_img.rect.y + l_img.rect.height - l_gem.rect.height;
        
        l_des.txt = _data.bonusDescription;

        l_price.txt = _data.price;
        
        l_pop.SetVisible(true);
        l_poptxt.SetVisible(true);
        
        // Popular, valuable and limited sale types show a badge and text (limited reuses the
        // best-value badge); any other type hides both.
        switch(_data.saleType)
        {
            case Payment.ST_POPULAR:
                l_pop.tile.name = "Most-Popular_old";
                l_poptxt.txt = Datas.getArString("paymentLabel.Most_Popular");
                layoutPop();
                break;
            case Payment.ST_VALUABLE:
                l_pop.tile.name = "Best-Value_old";
                l_poptxt.txt = Datas.getArString("paymentLabel.Best_Value");
                layoutPop();
                break;
            case Payment.ST_LIMIT:
                l_pop.tile.name = "Best-Value_old";
                l_poptxt.txt = Datas.getArString("paymentLabel.Limited_Offer");
                layoutPop();
                break;
            default:
                l_pop.SetVisible(false);
                l_poptxt.SetVisible(false);
                break;
        }
    }

    /// <summary>
    /// Empty here; subclasses can override it to position the badge.
    /// </summary>
    protected override void layoutPop()
    {
    }
    
    public override KBN.Payment.PaymentElement getData() {
        return _data;
    }
    
    public override void DrawItem() {
        DrawInternal();
    }

    protected override void DrawInternal() {
        btnDefault.Draw();
        toggle_button.Draw();
        l_img.Draw();
        l_gem.Draw();
        l_price.Draw();
        l_des.Draw();
        
        l_pop.Draw();
        l_poptxt.Draw();
    }
    
    public override void SetScrollPos(int pos, int listHeight) {
        // A row that runs past either edge of the visible area, in list coordinates offset by pos,
        // turns off graphics-based tile drawing. Example: y 500, height 100, pos 0, listHeight 550
        // gives a bottom of 600 > 550, so it is turned off.
        if(rect.y - pos < 0 || rect.y + rect.height - pos > listHeight)
		{
	        l_pop.drawTileByGraphics = false;
			l_img.drawTileByGraphics = false;
			l_gem.drawTileByGraphics = false;
		}
        else
        {
	        l_pop.drawTileByGraphics = true;
			l_img.drawTileByGraphics = true;
			l_gem.drawTileByGraphics = true;
		}
    }
}
