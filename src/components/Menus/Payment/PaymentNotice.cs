/*
 * Draws the notice or offer row at the top of the payment list: a sale image, a description and a
 * countdown, with a translucent button over the image that closes the menu. Init picks the image
 * and one of two serialized color sets from the notice type. Draw rebuilds the timer text each
 * frame from the notice's remaining time.
 */
using System;
using KBN;
using UnityEngine;

[Serializable]
public class PaymentNotice : UIObject 
{
	[Serializable]
	private class ColorConfig
	{
		[SerializeField]
		private FontColor descColor;
		[SerializeField]
		private FontColor timerTxtColor;
		[SerializeField]
		private FontColor timeColor;
		public virtual FontColor DescColor
		{
			get{return descColor;}
		}
		public virtual FontColor TimerTxtColor
		{
			get{return timerTxtColor;}
		}
		
		public virtual FontColor TimeColor
		{
			get{return timeColor;}
		}
	}
	public Label l_img 		= null;
	public Label l_des 		= null;
	public Label l_time 	= null;
	public Button btn_all 	= null;
	
    private Payment.Notice notice = null;
	[SerializeField]
	private string timerLabelShowTimeKey = "paymentLabel.beginnerOfferTimerTip";
	[SerializeField]
	private string descKey = "PaymentOffer.PageDesc";
	
	[SerializeField]
	private ColorConfig  colorConfigForBg1 = null;
	[SerializeField]
	private ColorConfig  colorConfigForBg2 = null;
	
	private ColorConfig colorConfig = null;
    /// <summary>
    /// Reads notice.type before anything else, so a notice must be given. Type 1 uses the first
    /// image and colors, and every other type uses the second.
    /// </summary>
    public override void  Init( Payment.Notice notice) {
        this.notice = notice;
        btn_all.OnClick = onClick;
        l_img.useTile = true;
		if(notice.type != 1)
		{
        	l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("payment_sale2");
			colorConfig = colorConfigForBg2;
		}
		else
		{
        	l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("payment_sale");
			colorConfig = colorConfigForBg1;
		}
		
		l_des.SetNormalTxtColor(colorConfig.DescColor);
		if(notice != null)
		{
	        // A price point of zero or less shows the beginner text; otherwise the description is
	        // formatted with the reward value and price point.
	        if(notice.pricePoint <= 0)
			{
	        	l_des.txt = Datas.getArString("PaymentOffer.BeginnerDesc");
			}
			else
			{
	        	l_des.txt = string.Format(Datas.getArString(descKey), notice.rewardValue, notice.pricePoint);
			}
		}
		l_time.SetNormalTxtColor(colorConfig.TimerTxtColor);
        // The clickable area covers the sale image exactly.
        btn_all.rect = l_img.rect;
    }
	
    public override int Draw() {
        // Children are drawn relative to this object's rect. The return value is always 0.
        GUI.BeginGroup(rect);
        l_img.Draw();
		DrawDefaultBtn();
		l_des.Draw();
		if(notice != null)
		{
	        // Below 259200 remaining, the timer shows the configured label followed by the
	        // formatted time in the configured color; otherwise a limited-time label.
	        if(notice.timeRemaining < 259200)
			{
				string colorString = _Global.ColorToString(FontMgr.GetColorFromTextColorEnum(colorConfig.TimeColor));
		        l_time.txt = string.Format(
		            "{0} <color={1}>{2}</color>",
		            Datas.getArString(timerLabelShowTimeKey),
					colorString,
		            _Global.timeFormatStr(notice.timeRemaining));
			}
	        else
			{
			
	            l_time.txt = Datas.getArString("Common.LimitedTime");
			}
		}
		l_time.Draw();
        GUI.EndGroup();
        return 0;
    }
	
	public override void DrawDefaultBtn()
	{
		Color c = GUI.color;
		// Draws the button tinted 40% black, then restores the previous GUI color so later drawing
		// is unaffected.
		GUI.color = new Color(0, 0, 0, 0.4f);
		btn_all.Draw();
		GUI.color = c;
	}
	
    protected override void  onClick( System.Object clickParam ) {
		// Sends analytics event 10, then closes the payment menu.
		UnityNet.SendPaymentBI(10);
        MenuMgr.getInstance().PopMenu("");
    }
	
	public override void SetScrollPos(int pos, int listHeight) 
	{
        // Same visible-range test as the package rows, applied only to the sale image.
        if(rect.y - pos < 0 || rect.y + rect.height - pos > listHeight)
			l_img.drawTileByGraphics = false;
        else
			l_img.drawTileByGraphics = true;
	}
}
