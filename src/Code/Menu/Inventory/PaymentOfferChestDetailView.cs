/*
 * Shows the reward-chest panel of a payment offer. Init and InitMonthCard reset the panel with
 * ClearData and build a ChestDetailDisplayData for an item id. They then fill the header labels
 * and call InitMystryChest and InitNormalChest, which read that data to fill the description
 * scroll view and the item list. When Init gets id 0, it hides the header and lists the offer
 * items taken from subItems instead. Update and Draw act only while the view is visible.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using KBN;
using Boo.Lang;


[System.Serializable]
public class PaymentOfferChestDetailView : UIObject
{
    [SerializeField] private SimpleLabel frameBg;
    [SerializeField] private SimpleLabel icon;
    [SerializeField] private SimpleLabel iconFrame;
    [SerializeField] private SimpleLabel nameLabel;
    [SerializeField] private SimpleLabel descLabel;

    [SerializeField] private SimpleLabel detailBg;
    [SerializeField] private RectOffset detailBgRectOffset;
    [SerializeField] private string detailBgImageName;

    [SerializeField] private Label descMystLabel;
    [SerializeField] private RectOffset scrollViewRectOffset;
    [SerializeField] private ScrollView mystryChestScrollView;

    [SerializeField] private SimpleLabel scrollListBg;
    [SerializeField] private ScrollList subItemsScrollList;
    [SerializeField] private RectOffset scrollListRectOffset;
    [SerializeField] private NewSubItem subItemTemplate;

    /// <summary>
    /// Set by Init when id is non-zero and by InitMonthCard. InitMystryChest and InitNormalChest
    /// read it. The id-0 path of Init and ClearData leave it unchanged.
    /// </summary>
    private ChestDetailDisplayData data;

	public override ScrollView GetChestScrollView()
	{
		return mystryChestScrollView;
	}

	public override ScrollList GetItemsScrollList()
	{
		return subItemsScrollList;
	}

    public override void Init(int id, HashObject subItems)
    {
		ClearData();

        // A zero id means there is no single chest to describe. In that case the items come from
        // subItems and the list fills the panel with no header.
        if (id != 0)
        {
			HashObject hash = new HashObject(new Hash {
				{ "ID", id },
				{ "Category", MyItems.GetItemCategoryByItemId(id) }
			});
			data = ChestDetailDisplayData.CreateWithHashObject(hash);

            nameLabel.txt = data.Name;
            descLabel.txt = data.Desc;
            icon.tile = TextureMgr.instance().LoadTileOfItem(data.Id);
            iconFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("chestFrame", TextureType.DECORATION);

            nameLabel.SetVisible(true);
            descLabel.SetVisible(true);
            icon.SetVisible(true);
            iconFrame.SetVisible(true);
            frameBg.SetVisible(true);

			this.InitMystryChest();
			this.InitNormalChest();
        }
        else
        {
			InventoryInfo[] itemsTarget =  ChestDetailDisplayData.GetOfferItems(subItems);
			
			this.InitPopChest(itemsTarget);

            nameLabel.SetVisible(false);
            descLabel.SetVisible(false);
            icon.SetVisible(false);
            iconFrame.SetVisible(false);
            frameBg.SetVisible(false);
        }

        scrollListBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);

        // The icon and its frame share one rect, so the frame image sits exactly over the icon:
        // 80x80 at y 32 on large resolutions, 100x100 at y 18 otherwise.
        if (_Global.IsLargeResolution())
        {
            icon.rect = new Rect(15, 32, 80, 80);
            iconFrame.rect = new Rect(15, 32, 80, 80);
        }
        else
        {
            icon.rect = new Rect(15, 18, 100, 100);
            iconFrame.rect = new Rect(15, 18, 100, 100);
        }
    }

	private void InitPopChest(InventoryInfo[] items)
	{
		scrollListBg.rect = new Rect(0, 20, 526, 356);

		this.subItemsScrollList.Init(subItemTemplate);
		
		this.subItemsScrollList.SetVisible(true);

		// ClearData has already emptied the list, so an empty array leaves it blank rather than
		// showing a previous offer's items.
		if (items.Length > 0) {
			this.subItemsScrollList.SetData(items);
			this.subItemsScrollList.ResetPos();
		}

		this.subItemsScrollList.rect = new Rect(0, 20, 526, 356);
	}

    public override void InitMonthCard(int id, HashObject subItems)
    {
		ClearData();

		// Category 101 is passed with subItems, so the display data is built from the given
		// sub-items rather than from the item category lookup used in Init.
		HashObject hash = new HashObject(new Hash {
			{ "ID", id },
			{ "Category", 101 },
			{ "subItems", subItems }
		});
        data = ChestDetailDisplayData.CreateWithHashObject(hash);

        scrollListBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black2", TextureType.DECORATION);

        // The month-card name gets a localized duration suffix after a space.
        nameLabel.txt = data.Name + " " + KBN.Datas.getArString("Offer.Monthly30Days");
        descLabel.txt = data.Desc;
        icon.tile = TextureMgr.instance().LoadTileOfItem(data.Id);
        iconFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("chestFrame", TextureType.DECORATION);

        nameLabel.SetVisible(true);
        descLabel.SetVisible(true);
        icon.SetVisible(true);
        iconFrame.SetVisible(true);
        frameBg.SetVisible(true);

        if (_Global.IsLargeResolution())
        {
            icon.rect = new Rect(15, 32, 80, 80);
            iconFrame.rect = new Rect(15, 32, 80, 80);
        }
        else
        {
            icon.rect = new Rect(15, 18, 100, 100);
            iconFrame.rect = new Rect(15, 18, 100, 100);
        }

		this.InitMystryChest();
		this.InitNormalChest();
    }

    public override void OnPopOverOrDestroy()
    {
		ClearData();
    }

	public override void ClearData()
	{
        if(this.mystryChestScrollView != null)
            this.mystryChestScrollView.clearUIObject();

        if (this.subItemsScrollList != null)
            this.subItemsScrollList.Clear();
	}

    public override void Update()
    {
        // A hidden view skips updating its scroll list and scroll view entirely.
        if(!this.visible) return;

        if(this.subItemsScrollList != null)
            this.subItemsScrollList.Update();
        if(this.mystryChestScrollView != null)
            this.mystryChestScrollView.Update();
    }

    public override int Draw()
    {
        if(!this.visible) return 0;

        // Child rects are relative to this view's rect inside the group. Later draws paint over
        // earlier ones, so iconFrame overlays icon.
        GUI.BeginGroup(rect);

            this.frameBg.Draw();
            this.icon.Draw();
            this.iconFrame.Draw();
            this.nameLabel.Draw();
            this.descLabel.Draw();

            this.detailBg.Draw();
            this.mystryChestScrollView.Draw();
            this.subItemsScrollList.Draw();

        GUI.EndGroup();

        return 0;
    }

	private void InitMystryChest()
	{
		this.descMystLabel.txt = data.DescMyst;
		this.descMystLabel.SetFont();
		this.descMystLabel.SetVisible(data.ShouldShowDescMyst);
		// The label's height is measured for wrapped text at the scroll view's width, so the
		// scroll view can lay out and scroll the full description.
		float x = descMystLabel.mystyle.CalcHeight(new GUIContent(descMystLabel.txt), mystryChestScrollView.rect.width);
        if (_Global.IsLargeResolution())
            this.descMystLabel.rect = new Rect(0, 220, this.mystryChestScrollView.rect.width , x);
        else
            this.descMystLabel.rect = new Rect(0, 215, this.mystryChestScrollView.rect.width, x);

		// The view is re-initialized and emptied before the label is added, so repeated calls
		// never stack duplicate labels. MoveToTop shows the text from its start.
		this.mystryChestScrollView.Init();
		this.mystryChestScrollView.clearUIObject();
		this.mystryChestScrollView.addUIObject(descMystLabel);
		this.mystryChestScrollView.AutoLayout();
		this.mystryChestScrollView.MoveToTop();	

		this.mystryChestScrollView.SetVisible(data.ShouldShowDescMyst);
	}

	private void InitNormalChest()
	{
        // The background is inset from this view's rect by scrollListRectOffset. For example, rect
        // 500x300 with left 10, right 10, top 20 and bottom 0 gives (10, 20, 480, 280). Unlike
        // InitPopChest, this does not set the list's own rect.
        scrollListBg.rect = new Rect(
        	scrollListRectOffset.left, scrollListRectOffset.top, 
        	rect.width - scrollListRectOffset.horizontal, rect.height - scrollListRectOffset.vertical
    	);

        this.subItemsScrollList.Init(subItemTemplate);

        // The list shows only when the data asks for it. Its data is replaced only when there is
        // at least one item.
        this.subItemsScrollList.SetVisible(data.ShouldShowItemList);

        var itemsTarget = data.Items;
        if (itemsTarget.Length > 0)
        {
            this.subItemsScrollList.SetData(itemsTarget);
            this.subItemsScrollList.ResetPos();
        }
	}
}
