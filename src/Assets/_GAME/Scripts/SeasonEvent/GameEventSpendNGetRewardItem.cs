/*
 * One row of the milestone reward list: a title with the milestone number and gem threshold, the
 * icon, name and description of the milestone's first reward, the claimable quantity and a claim
 * button. Init wires the claim button and must precede SetRowData, which reads "eventId" and
 * "milestone" from a Hashtable. Claiming goes through EventCenter; on success the row shows a
 * toast, lowers ClaimableNum, adds the items to the inventory and refreshes the button and the
 * quantity. The item icon opens a detail menu only once the item's category is known.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameEventSpendNGetRewardItem : ListItem
{
    public override int Index
    {
        // Taken from the milestone, so it is valid only after SetRowData.
        get { return milestone.Index; }
    }
    
    #region SerializeVariable
    [SerializeField]
    private SimpleLabel titleLabel;
    [SerializeField]
    private ItemPic itemIcon;
    [SerializeField]
    private SimpleButton itemButton;
    [SerializeField]
    private SimpleLabel itemNameLabel;
    [SerializeField]
    private SimpleLabel itemDescLabel;
    [SerializeField]
    private SimpleLabel quantityLabel;
    [SerializeField]
    private Button claimButton;
    [SerializeField]
    private SimpleLabel splitLine;

    [SerializeField]
    private string titleRewardKey;
    [SerializeField]
    private string titleSpendKey;
    [SerializeField]
    private string claimToasterKey;
    [SerializeField]
    private string splitLineImageName = "between line_list_small";
    #endregion SerializeVariable

    #region PrivateVariable
    private GameEventDetailInfoSpendNGet.Milestone milestone;
    private GameEventDetailInfoSpendNGet.Reward reward;
    private KBN.MyItems.Category itemCategory;

    /// <summary>
    /// Stays -1 until SetRowData reads the event id.
    /// </summary>
    private int eventId = -1;
    #endregion PrivateVariable

    #region ListItem
    public override void Init()
    {
        claimButton.changeToBlueNew();
        claimButton.txt = KBN.Datas.getArString("EventCenter.ClaimBtn");
        claimButton.OnClick = new System.Action(OnClaimButton);

        splitLine.mystyle.normal.background = TextureMgr.instance().LoadTexture(splitLineImageName, TextureType.DECORATION);

        // The item button takes the icon's rect, so clicks on the icon reach OnItemButton.
        itemButton.rect = itemIcon.rect;
    }
    public override int Draw()
    {
        if (!visible)
            return -1;
        GUI.BeginGroup(rect);
        titleLabel.Draw();
        itemIcon.Draw();
        itemButton.Draw();
        itemNameLabel.Draw();
        itemDescLabel.Draw();
        quantityLabel.Draw();
        claimButton.Draw();
        splitLine.Draw();
        GUI.EndGroup();
        return -1;
    }
    public override void SetRowData(object data)
    {
        Hashtable hash = data as Hashtable;

        // Convert.ToInt32 accepts either a boxed number or a numeric string.
        this.eventId = System.Convert.ToInt32(hash["eventId"]);
        this.milestone = hash["milestone"] as GameEventDetailInfoSpendNGet.Milestone;
        // now just show the 1st reward
        this.reward = milestone.Rewards[0];

        // Index is zero-based, so the first milestone is titled with 1.
        string titleStrForReward = string.Format(KBN.Datas.getArString(titleRewardKey), Index + 1);
        string titleStrForSpend = string.Format(KBN.Datas.getArString(titleSpendKey), milestone.GemsCount);
        titleLabel.txt = string.Format("{0} {1}", titleStrForReward, titleStrForSpend);

        itemIcon.SetId(reward.ItemId);

        // Disabled by default; enabled below for ITEM-category rewards or later when mystery chest
        // data loads.
        itemButton.SetDisabled(true);
        itemButton.OnClick = OnItemButton;

        itemNameLabel.txt = KBN.Datas.getArString(string.Format("itemName.i{0}", reward.ItemId));
        itemDescLabel.txt = KBN.Datas.getArString(string.Format("itemDesc.i{0}", reward.ItemId));

        UpdateClaimButton();
        UpdateQuantityLabel();

        if (KBN.MystryChest.IsMystryChest_Temp(reward.ItemId))
        {
            // CATEGORY_COUNT stands in until the chest data loads and OnMystryChestLoaded resolves
            // the real category.
            itemCategory = KBN.MyItems.Category.CATEGORY_COUNT;
            MystryChest.instance().AddLoadMystryChestCallback(OnMystryChestLoaded);
        }
        else
        {
            itemCategory = KBN.MyItems.GetItemCategoryByItemId(reward.ItemId);
            if (itemCategory == KBN.MyItems.Category.ITEM)
            {
                itemButton.SetDisabled(false);
            }
        }
    }

    private void UpdateQuantityLabel()
    {
        quantityLabel.txt = string.Format("{0}: {1}", KBN.Datas.getArString("Common.Quantity"), reward.ClaimableNum);
    }
    private void UpdateClaimButton()
    {
        // A claimable count of zero or less greys the button; otherwise it is blue.
        if (reward.ClaimableNum <= 0)
        {
            claimButton.changeToGreyNew();
        }
        else
        {
            claimButton.changeToBlueNew();
        }
    }

    private void OnMystryChestLoaded()
    {
        itemCategory = KBN.MyItems.GetItemCategoryByItemId(reward.ItemId);
        itemButton.SetDisabled(false);
        itemIcon.SetId(reward.ItemId);
    }
    #endregion ListItem

    #region Handler Event
    private void OnItemButton()
    {
        var hash = new Boo.Lang.Hash();
        hash["ID"] = reward.ItemId;
        hash["Category"] = itemCategory;
        hash["inShop"] = false;
        MenuMgr.getInstance().PushMenu("ChestDetail",
                                       new HashObject(hash),
                                       "trans_zoomComp");
    }
    
    private void OnClaimButton()
    {
        // The server claim names the milestone by its Index; OnClaimSuccess runs with the
        // response.
        EventCenter.getInstance().ReqClaimSpendNGetReward(eventId, milestone.Index, OnClaimSuccess);
    }

    private void OnClaimSuccess(HashObject result)
    {
        // An empty reward object returns early, with no toast and no change to the counts.
        string[] itemIndexs = KBN._Global.GetObjectKeys(result["reward"]);
        if (itemIndexs.Length == 0)
            return;

        // Only the "a0" entry is read, even when the reward has more keys.
        HashObject itemObject = result["reward"]["a0"];
        string itemName = KBN.Datas.getArString(string.Format("itemName.i{0}", KBN._Global.INT32(itemObject["itemId"])));
        int itemQuantity = KBN._Global.INT32(itemObject["quantity"]);

        MenuMgr.getInstance().PushMessage(string.Format(KBN.Datas.getArString(claimToasterKey), itemName, itemQuantity));

        // Example: 3 claimable minus a claimed quantity of 1 leaves 2, so the button stays blue;
        // reaching 0 turns it grey.
        reward.ClaimableNum -= itemQuantity;
        KBN.MyItems.singleton.AddItem(KBN._Global.INT32(itemObject["itemId"]), itemQuantity);

        UpdateClaimButton();
        UpdateQuantityLabel();
    }
    #endregion Handler Event
}
