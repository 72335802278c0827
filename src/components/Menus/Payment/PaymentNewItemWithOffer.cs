/*
 * Package row used for the offer package: on top of the base row it shows a plus icon, the reward
 * chest with its own button, a "worth" value and a countdown taken from the payment notice passed
 * in the "Notice" row entry. When the chest is a mystery chest, the chest's tile and click handler
 * are only set once mystery chest data has loaded. Drawing is split by event type so that the
 * chest button takes input without being painted.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;

[Serializable]
public class PaymentNewItemWithOffer : PaymentNewItem
{
	[SerializeField]
	protected SimpleLabel plusIcon = null;
	[SerializeField]
	protected SimpleButton chestButton = null;
	[SerializeField]
	protected SimpleLabel chestIcon = null;
	[SerializeField]
	protected SimpleLabel infoIcon = null;
	[SerializeField]
	protected SimpleLabel valueLabel = null;
	[SerializeField]
	protected SimpleLabel valueBg = null;
	[SerializeField]
	protected SimpleLabel timerLabel = null;
	
	
	protected Payment.Notice notice = null;

	public override void Init ()
	{
		base.Init ();
		plusIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile("green_add"); 
		// The chest icon is painted in the chest button's rect, standing in for the button's own
		// look.
		chestIcon.rect = chestButton.rect;
	}
	
	public override void SetRowData (object data)
	{
		base.SetRowData (data);  
		
		// The base badge and description are hidden here, since the offer row shows its own value
		// text instead.
		l_pop.SetVisible(false);
		l_poptxt.SetVisible(false);
		l_des.SetVisible(false);
		
		Hashtable rowdata = data as Hashtable;
        // Expects a non-null "Notice"; it is dereferenced straight away.
        notice = rowdata["Notice"] as Payment.Notice;
        float worthBonus = notice.WorthBonus;
	    if (worthBonus > 0) 
		{
			string priceString = Payment.instance().getPriceByGems(notice.pricePoint);
			// The worth text shows the original price worked out from the price of the notice's
			// price point and its WorthBonus; with no bonus only the heading is shown.
			string moneyvalue = KBN.Payment.getOriginalPrice(priceString, notice.WorthBonus);
			valueLabel.txt = String.Format(Datas.getArString("PaymentOffer.Worth") + "\n {0}", moneyvalue);
		}
		else
		{
			valueLabel.txt = Datas.getArString("PaymentOffer.Worth") + "\n";
		}
		
		
		valueBg.tile = TextureMgr.instance().ElseIconSpt().GetTile("Most-Popular");
		
		// Mystery chests get a placeholder tile and stay unclickable until the load callback names
		// the real tile; other chests get their tile and click handler at once.
		if(MystryChest.IsMystryChest_Temp(notice.rewardChestId))
		{
			chestIcon.tile = TextureMgr.instance().ItemSpt().GetTile("i10005");
			MystryChest.instance().AddLoadMystryChestCallback(OnMystryChestLoaded);
		}
		else
		{
			chestIcon.tile = TextureMgr.instance().LoadTileOfItem(notice.rewardChestId);
			chestButton.OnClick = OnClickChest;
		}
		
		infoIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("infor_icon", TextureType.DECORATION);
	}
	
	protected override void DrawInternal()
	{
		// On repaint the timer text is rebuilt and the visuals are painted, with the chest icon in
		// place of the button. On input events only the chest button and base row are drawn, and
		// the chest button comes first so it gets the click before the row's background button.
		if (Event.current.type == EventType.repaint)
		{
			if(notice != null) 
			{
				// Below 259200 remaining, the timer shows the formatted time in red; otherwise a
				// generic limited-time label is shown.
				if(notice.timeRemaining < 259200)
			        timerLabel.txt = string.Format(
			            "{0} <color={1}>{2}</color>",
			            Datas.getArString("paymentLabel.beginnerOfferTimerTip"),
			            KBN._Global.ColorToString(FontMgr.GetColorFromTextColorEnum(FontColor.Red_Common)),
			            KBN._Global.timeFormatStr(notice.timeRemaining));
		        else
		            timerLabel.txt = Datas.getArString("Common.LimitedTime");
			}
			
			base.DrawInternal ();
			plusIcon.Draw();
			chestIcon.Draw();
			infoIcon.Draw();
			
			timerLabel.Draw();
			
			valueBg.Draw();
			valueLabel.Draw();
		}
		else
		{
			chestButton.Draw();
			base.DrawInternal ();
		}
		
		
	}
	
	public override void SetSelected (bool b)
	{
		// The timer color is set before the base call, because the base call may notify the menu.
		timerLabel.SetNormalTxtColor(b ? FontColor.Color49 : FontColor.Color26);
		base.SetSelected (b);
	}
	
	private void OnMystryChestLoaded()
	{
		chestIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(notice.rewardChestId);
		chestButton.OnClick = OnClickChest;
	}
	
	private void OnClickChest(System.Object param)
	{
		MenuMgr.getInstance().PopMenu("");
		// The current notice type is passed on so the offer menu knows which notice opened it,
		// together with the fromPayment flag.
		int curTpye = Payment.currentNoticeType;
		PaymentOfferData data = PaymentOfferManager.Instance.GetDisplayDataByDisplayPosition();
		if(data == null)
		{
			return;
		}
		MenuMgr.getInstance().PushMenu("OfferMenu", new Hashtable(){
			{"data",data},
			{"fromPayment",true},
			{"curType",curTpye}
		}, "trans_zoomComp");
	}
}
