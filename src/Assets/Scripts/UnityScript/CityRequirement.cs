/*
 * Shows one build requirement for a new city slot: a title, a met or not-met icon with a
 * description, and, when an item is needed, that item's icon, name, owned count, price and buy
 * button. SetRowData stores the City.BuildRequirement and calls UpdateData, which computes texts,
 * layout and visibility; Draw only reads that state. A purchase runs a callback that rechecks
 * new-city requirements, refreshes this row and sends a "newcity_requirement" notification.
 */
using UnityEngine;

[System.Serializable]
public class CityRequirement : ListItem
{
	public City.BuildRequirement requirement;
	public Label satisfied;
	public Label itemName;
	public SaleComponent money_priceObj;
	public Label saleIcon;

	public SimpleLabel lbX;
	public Label owned;
	private int itemNum;

	/// <summary>
	/// SetVisible only sets this flag, so a hidden row skips all drawing in Draw instead of
	/// toggling each child.
	/// </summary>
	private bool isUIVisible;

    public CityRequirement()
    {
        isUIVisible = true;
    }

	public override void Init()
	{
		// The icon draws a tile from the item sprite sheet; UpdateData picks the tile by item id.
		icon.tile = TextureMgr.instance().ItemSpt().GetTile();
		icon.useTile = true;
		icon.drawTileByGraphics = true;
		btnSelect.txt = KBN.Datas.getArString ("Common.Buy");
		
		if (money_priceObj != null)
			money_priceObj.Init();
		if (itemName != null)
			itemName.Init();
	}

	public override int Draw()
	{
		if (!isUIVisible)
			return 0;

		GUI.BeginGroup(rect);
		title.Draw();

		if(requirement.needItem)
		{
			icon.Draw();
			itemName.Draw();
			saleIcon.Draw();
			// Price and buy button are drawn only when none are owned; their own visibility is set
			// in UpdateData.
			if (itemNum == 0)
			{
				money_priceObj.Draw();
				btnSelect.Draw();
			}
			owned.Draw();
			lbX.Draw();
		}
		description.Draw();
		satisfied.Draw();
		GUI.EndGroup();

		return 0;
	}

	public override void SetRowData(object data)
	{
		requirement = data as City.BuildRequirement;
		UpdateData();
	}

	public override void UpdateData()
	{
		title.SetFont(FontSize.kLarge,FontType.kGothicRound);
		title.txt = requirement.title;
		
		if (requirement.isMet)
		{
			satisfied.Background = TextureMgr.instance().LoadTexture("icon_satisfactory", TextureType.ICON);
			description.txt = KBN.Datas.getArString("PlayerInfo.ReqMet");
		}
		else
		{
			satisfied.Background = TextureMgr.instance().LoadTexture("icon_unsatisfactory", TextureType.ICON);
			description.txt = KBN.Datas.getArString("PlayerInfo.ReqNotMet");
		}
		
		if (requirement.needItem)
		{
			icon.TileName = "i" + requirement.need;
			btnSelect.OnClick = new System.Action(this.BuyCityItem);
			btnSelect.changeToGreenNew();
			itemName.txt = KBN.Datas.getArString("itemName.i" + requirement.need);
			// For an item requirement, the item description replaces the met or not-met text set
			// above.
			description.txt = KBN.Datas.getArString("itemDesc.i" + requirement.need);
        
            float minwidth = 0;
            float maxwidth = 0;
            float height = 0;
            itemName.SetFont();
            // The "x" is placed 10 px right of the item name's minimum width, and the owned count
            // 10 px right of the "x"; e.g. a name at left 50 and width 80 puts the "x" at 140.
            itemName.mystyle.CalcMinMaxWidth(new GUIContent(itemName.txt), out minwidth, out maxwidth);
            float px = itemName.rect.left + minwidth + 10;
            lbX.rect.x = px;
            lbX.txt = "x";
            lbX.mystyle.CalcMinMaxWidth(new GUIContent(lbX.txt), out minwidth, out maxwidth);
            owned.rect.x = lbX.rect.x + minwidth + 10;
            
			HashObject __itemInfo 	= Datas.instance().itemlist()["i" + requirement.need];
			int category 		= KBN._Global.INT32( __itemInfo["category"] );
			System.Collections.Hashtable  item 	= Shop.instance().getItem(category, requirement.need);

			money_priceObj.setData(
				Boo.Lang.Runtime.RuntimeServices.UnboxInt32(item["price"]),
				Boo.Lang.Runtime.RuntimeServices.UnboxInt32(item["salePrice"]), 
				KBN._Global.INT64(item["startTime"]),
				KBN._Global.INT64(item["endTime"]),
				KBN._Global.INT32(item["isShow"]));

			// Owned count shows red when zero and brown otherwise.
			itemNum = (int)MyItems.instance().countForItem(requirement.need);
			owned.txt = itemNum.ToString();
            if (itemNum == 0)
                owned.SetNormalTxtColor(FontColor.kRed);
            else
                owned.SetNormalTxtColor(FontColor.kBrown);
            
            if (money_priceObj.isShowSale)
            {
				saleIcon.SetVisible(true);
            } else {
				saleIcon.SetVisible(false);
            }
            
            // When met, price, buy button and sale icon are hidden; otherwise they show, unless
            // the shop does not sell the item, in which case they hide and the title becomes the
            // ObtainDeed string.
            if (requirement.isMet)
			{
				money_priceObj.SetVisible(false);
				btnSelect.SetVisible(false);
				saleIcon.SetVisible(false);
			}
			else
			{
				money_priceObj.SetVisible(true);

				btnSelect.SetVisible(true);

				if (!Shop.instance().itemExistInShop(category, requirement.need))
				{
					money_priceObj.SetVisible(false);
					btnSelect.SetVisible(false);
					saleIcon.SetVisible(false);
					title.txt = KBN.Datas.getArString("PlayerInfo.ObtainDeed");
				}
			}
		}
	}

	public override void BuyCityItem()
	{
		// Runs after a successful purchase so requirement state, this row and listeners are
		// refreshed.
		System.Action action = delegate
		{
			CityQueue.instance().CheckNewCtiyRequirement();

			this.UpdateData();
			MenuMgr.getInstance().sendNotification("newcity_requirement", null);
		};
		
		Shop.instance().swiftBuy(requirement.need, action);
	}


	public override void Update()
	{
		// Only the price component needs per-update work; CityItem calls this for its item
		// requirement row.
		money_priceObj.Update();
	}

	public override void SetVisible(bool param)
	{
		isUIVisible = param;
	}
}
