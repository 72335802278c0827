/*
 * Popup for refilling a hero's explore stamina, paid either with an owned item or with gems.
 * DrawItem picks the mode every frame from the current cost item count: with items it shows the
 * owned count and a Use button, otherwise the gem price and a Buy button. Both buttons close the
 * popup and send the explore request to HeroManager with the current explore and item ids. Use
 * passes 0 gems and Buy passes the gem price.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class HeroExploreBuy : PopMenu
{		
	[SerializeField] private Label line = null;
	[SerializeField] private Label icon = null;
	[SerializeField] private Label description = null;
	[SerializeField] private Label owned = null;
	[SerializeField] private Button use = null;
	[SerializeField] private Label price = null;
	[SerializeField] private Button buy = null;
	[SerializeField] private Label vipIcon = null;
	[SerializeField] private Label vipDescription = null;
	
	/// <summary>
	/// Taken from the push parameter; its Id goes with every explore request.
	/// </summary>
	private HeroInfo heroInfo;
	
	public override void Init()
	{
		base.Init();
		title.txt = Datas.getArString("HeroHouse.Explore_RefillStamina_Title");
		description.txt = Datas.getArString("HeroHouse.Explore_RefillStamina_Text");
		use.txt = Datas.getArString("Common.Use_button");
		buy.txt = Datas.getArString("Common.BuyAndUse_button");
		vipDescription.txt = Datas.getArString("VIP.Energy_Tip");
		use.changeToBlueNew();
		buy.changeToGreenNew();
		icon.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_ex_item");

		use.OnClick = OnUseClick;
		buy.OnClick = OnBuyClick;
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void DrawItem()
	{
		line.Draw();
		icon.Draw();
		description.Draw();
		vipIcon.Draw();
		vipDescription.Draw();
		
		// The count is checked every frame, but the owned and price texts are only written in
		// OnPush.
		if (KBN.HeroManager.Instance.GetCurrentCostItemCount() > 0)
		{
			owned.Draw();
			use.Draw();
		}
		else
		{
			price.Draw();
			buy.Draw();
		}
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		heroInfo = param as HeroInfo;
		owned.txt = string.Format("{0}: {1}", Datas.getArString("Common.Owned"), KBN.HeroManager.Instance.GetCurrentCostItemCount().ToString());
		price.txt = KBN.HeroManager.Instance.GetCurrentCostGems().ToString();
		
		
		if (GameMain.instance().IsVipOpened())
		{
			vipIcon.SetVisible(true);
			vipDescription.SetVisible(true);
			// A VIP or buff level below 8 tints the tip blue; 8 and above tints it pink.
			vipDescription.SetNormalTxtColor(GameMain.instance().GetVipOrBuffLevel() < 8 ? FontColor.Blue_FFFFFF : FontColor.Pink_FFFFFF);
		}
		else
		{
			vipIcon.SetVisible(false);
			vipDescription.SetVisible(false);
		}
		
		SoundMgr.instance().PlayEffect("kbn_hero_staminaout", "Audio/Hero/");
	}
	
	public override void OnPushOver()
	{
		base.OnPushOver();
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	
	//--------------------------------------------------------------------------
	
	private void OnUseClick(object param)
	{
		// The popup is popped first, so it closes before the request is sent.
		MenuMgr.getInstance().PopMenu("HeroExploreBuy");
		long exploreId = KBN.HeroManager.Instance.GetCurrentExploreId();
		int itemId = KBN.HeroManager.Instance.GetCurrentCostItemId();
		KBN.HeroManager.Instance.RequestProcessHeroExplore(heroInfo.Id, exploreId, itemId, 0);
	}
	
	private void OnBuyClick(object param)
	{
		MenuMgr.getInstance().PopMenu("HeroExploreBuy");
		int needGems = KBN.HeroManager.Instance.GetCurrentCostGems();
		
		// With too few gems the payment menu opens instead, and no explore request is sent.
		if (Payment.instance().Gems < needGems)
		{
			MenuMgr.getInstance().PushPaymentMenu();
		}
		else
		{
			long exploreId = KBN.HeroManager.Instance.GetCurrentExploreId();
			int itemId = KBN.HeroManager.Instance.GetCurrentCostItemId();
			// Differs from OnUseClick only in the gem count passed.
			KBN.HeroManager.Instance.RequestProcessHeroExplore(heroInfo.Id, exploreId, itemId, needGems);
		}
	}
	
	//-----------------------------
	
}
