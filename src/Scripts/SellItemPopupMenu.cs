using System;
using UnityEngine;
using KBN;

// The pop-up that sells an item for gold, pushed with the item's id (ChestSellAndUseDialog's Sell):
// the item, how many the player holds, how many to sell (- and +, from one to all of them) and
// Sell, which sends them to the server (sellItem.php); the city gets the gold the server counts.
[Serializable]
public class SellItemPopupMenu : PopMenu
{
	[SerializeField] private SimpleLabel m_itemIcon;
	[SerializeField] private SimpleLabel m_itemName;
	[SerializeField] private SimpleLabel m_owned;
	[SerializeField] private SimpleLabel m_splice;
	[SerializeField] private Label m_count;
	[SerializeField] private Button m_btnMinus;
	[SerializeField] private Button m_btnPlus;
	[SerializeField] private Button m_btnSell;

	private int itemId;
	private int count;

	public override void Init()
	{
		base.Init();
		title.txt = Datas.getArString("Common.Sell");
		m_btnSell.txt = Datas.getArString("Common.Sell");
		m_btnMinus.txt = "-";
		m_btnPlus.txt = "+";
		m_splice.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);
		btnClose.OnClick = new Action(priv_close);
		m_btnMinus.OnClick = new Action(priv_less);
		m_btnPlus.OnClick = new Action(priv_more);
		m_btnSell.OnClick = new Action(priv_sell);
	}

	public override void OnPush(object param)
	{
		itemId = _Global.INT32(param);
		count = 1;
		m_itemIcon.useTile = true;
		m_itemIcon.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(itemId));
		m_itemName.txt = Datas.getArString("itemName.i" + itemId);
		priv_updateCount();
	}

	public override void DrawItem()
	{
		m_itemIcon.Draw();
		m_itemName.Draw();
		m_owned.Draw();
		m_splice.Draw();
		m_btnMinus.Draw();
		m_count.Draw();
		m_btnPlus.Draw();
		m_btnSell.Draw();
		btnClose.Draw();
	}

	private void priv_updateCount()
	{
		long owned = MyItems.instance().countForItem(itemId);
		m_owned.txt = Datas.getArString("Common.Owned") + ": " + owned;
		m_count.txt = count.ToString();
		m_btnMinus.SetDisabled(count <= 1);
		m_btnPlus.SetDisabled(count >= owned);
	}

	private void priv_less()
	{
		if (count > 1)
			count--;
		priv_updateCount();
	}

	private void priv_more()
	{
		if (count < MyItems.instance().countForItem(itemId))
			count++;
		priv_updateCount();
	}

	private void priv_sell()
	{
		UnityNet.SellItem(GameMain.instance().getCurCityId(), itemId, count, new Action<HashObject>(priv_sellOk), null);
	}

	// The server's answer: how many were sold and the gold they brought, which the city gets.
	private void priv_sellOk(HashObject result)
	{
		int sold = _Global.INT32(result["quant"]);
		long gold = _Global.INT64(result["gold"]);
		MyItems.instance().subtractItem(itemId, sold);
		Resource.instance().addToSeed(0, gold, GameMain.instance().getCurCityId());
		Resource.instance().UpdateRecInfo();
		MenuMgr.getInstance().PopMenu(string.Empty);
		MenuMgr.getInstance().PushMessage(string.Format(Datas.getArString("Sellitem.SellSuccess"), sold, Datas.getArString("itemName.i" + itemId), gold));
	}

	private void priv_close()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}
