/*
 * Workshop crafting screens. CraftList fills a ScrollList with CraftItem rows, one per recipe. A
 * row shows the reward item, lock labels when the recipe needs study that has not been done, and a
 * right or wrong marker for whether resources and items suffice. Clicking a row passes its recipe
 * data to handlerDelegate as "open_craft_content". CraftContent shows one recipe in detail, lists
 * its materials as CraftCostItem rows, and enables the craft button only when both cost checks
 * pass. After a successful craft it adds the rewards, deducts the costs through WorkShop and
 * redraws from the stored recipe.
 */
using UnityEngine;
using System;
using KBN;

[Serializable]
public class CraftContent : UIObject
{
    public Button btn_back;
    public Label l_title;
    public ItemPic itemPic;
    public Label l_name;
    public Label l_description;
    public Label l_owned;
    public Label l_requirement;
    public Label l_resCost;
    public Button btn_craft;
    public Label l_bg;
    public Label l_reqBg;
    public Label l_wrong;
    public Label l_right;
    public ScrollList costList;
    public CraftCostItem costItem;
    /// <summary>
    /// Called from OnBack with a single argument; when unset, the back button does nothing.
    /// </summary>
    public Boo.Lang.ICallable f_click_callBack;

    protected object[] costItems;
    protected bool req_ok;

    override public void Init()
    {
        btn_back.OnClick = new System.Action(OnBack);
        // The back button width depends on the screen type, while its height is always 64.
        if(_Global.IsLargeResolution())
            btn_back.rect.width = 60;
        else if(_Global.isIphoneX())
                btn_back.rect.width = 85;
        else
            btn_back.rect.width = 75;
        btn_back.rect.height = 64;

        btn_craft.OnClick = new System.Action(OnCraft);
        btn_craft.txt = KBN.Datas.getArString("Workshop.CraftBtn");

        // Cost rows in costList are cloned from the costItem template.
        costList.Init(costItem);
        l_reqBg.setBackground("square_black", TextureType.DECORATION);
    }

    override public int Draw()
    {
        GUI.BeginGroup(rect);
        l_bg.Draw();
        l_reqBg.Draw();
        btn_back.Draw();
        btn_craft.Draw();

        l_title.Draw();
        l_name.Draw();
        itemPic.Draw();
        l_owned.Draw();
        l_description.Draw();
        l_requirement.Draw();
        l_resCost.Draw();
        l_right.Draw();
        l_wrong.Draw();
        costList.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        costList.Update();
    }

    void OnBack()
    {
        if (f_click_callBack != null)
            f_click_callBack.Call(new object[] { 2 });
    }

    /// <summary>
    /// Reads the recipe stored by the last updateData, so updateData must run before the craft
    /// button is usable; OnCraftSuccess is the completion callback.
    /// </summary>
    void OnCraft()
    {
        WorkShop.instance().reqRecipeCraft(
            _Global.GetString(m_data["recipeId"]),
            new System.Action<HashObject>(OnCraftSuccess));
    }

    /// <summary>
    /// Every HashObject entry in param["rewards"] is added to MyItems by its id and num; an entry
    /// with id 5 and num 2 adds two of item 5. Entries of other types are skipped. After the
    /// rewards, the recipe's costs are deducted and updateData(m_data) redraws owned counts,
    /// materials and the button state from the new stock.
    /// </summary>
    public override void OnCraftSuccess(HashObject param)
    {
        //craft success
        MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.CraftingSuccess"));

        if (param != null)
        {
            if (param["recipeId"] != null)
            {
                object[] rewards = (object[])_Global.GetObjectValues(param["rewards"]);
                HashObject reward = null;
                int itemId;
                int count;
                for (int i = 0; i < rewards.Length; i++)
                {
                    reward = rewards[i] as HashObject;
                    if (reward != null)
                    {
                        itemId = _Global.INT32(reward["id"]);
                        count = _Global.INT32(reward["num"]);

                        MyItems.instance().AddItem(itemId, count);
                    }
                }
            }
        }

        WorkShop.instance().SubResAndItemAfterCraftSuccess(_Global.GetString(param["recipeId"]));
        updateData(m_data);
    }

    void playEndSound()
    {
        // Invoke calls playSound by its method name after 1.5 seconds, so renaming playSound would
        // silently break this.
        this.Invoke("playSound", 1.5f);
    }

    void playSound()
    {
        SoundMgr.instance().PlayEffect("end_construction", "Audio/");
    }

    /// <summary>
    /// Recipe currently shown, set by updateData and reused by OnCraft and by the redraw after a
    /// craft.
    /// </summary>
    private HashObject m_data;
    /// <summary>
    /// Expects recipeId and reward.id in the data. The title and name both show the reward item's
    /// name. The right and wrong markers reflect only the resource check, while the craft button
    /// needs both the resource and the item checks.
    /// </summary>
    public override void updateData(HashObject data)
    {
        m_data = data;
        string recipeId = _Global.GetString(m_data["recipeId"]);
        int itemId = _Global.INT32(m_data["reward"]["id"]);
        bool resIsEnough = WorkShop.instance().isCraftCostResEnough(recipeId);
        bool itemIsEnough = WorkShop.instance().isCraftCostItemsEnough(recipeId);

        l_title.txt = KBN.Datas.getArString("itemName.i" + itemId);
        l_name.txt = KBN.Datas.getArString("itemName.i" + itemId);
        l_description.txt = KBN.Datas.getArString("itemDesc.i" + itemId);
        itemPic.SetId(itemId);
        l_owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + MyItems.instance().countForItem(itemId);
        l_requirement.txt = KBN.Datas.getArString("Workshop.MaterialsRequired");
        l_resCost.txt = KBN.Datas.getArString("Workshop.CraftingCost") + WorkShop.instance().getCraftCostRes(recipeId);
        
        
        l_right.SetVisible(resIsEnough);
        l_wrong.SetVisible(!resIsEnough);

        // When WorkShop returns no cost items, the list keeps whatever rows it had before.
        costItems = (object[])WorkShop.instance().getCraftCostItems(recipeId);
        if (costItems != null)
        {
            costList.Clear();
            costList.SetData(costItems);
            costList.ResetPos();
        }

        if (resIsEnough && itemIsEnough)
        {
            btn_craft.changeToBlueNew();
            btn_craft.SetDisabled(false);
        }
        else
        {
            btn_craft.changeToGreyNew();
            btn_craft.SetDisabled(true);
        }
    }

    public override void Clear()
    {
        costList.Clear();
    }
}

/// <summary>
/// One required-material row in CraftContent's cost list, filled by SetRowData from an entry with
/// id and num.
/// </summary>
[Serializable]
public class CraftCostItem : ListItem
{
    public Label l_name;
    public Label l_right;
    public Label l_wrong;
    public Label l_Owned;
    public Label l_line;
    public ItemPic itemPic;

    private HashObject m_data;

    override public void Init()
    {
        base.Init();
    }

    override public int Draw()
    {
        GUI.BeginGroup(rect);
        itemPic.Draw();
        l_name.Draw();
        l_right.Draw();
        l_wrong.Draw();
        l_line.Draw();
        l_Owned.Draw();
        GUI.EndGroup();
        return 0;
    }

    /// <summary>
    /// Owned text shows have/need, e.g. 3/5, and because 3 &lt; 5 only the wrong marker shows. The
    /// markers sit 10 pixels right of the measured name width, so the font and text must be set
    /// before GetWidth is called.
    /// </summary>
    override public void SetRowData(object data)
    {
        m_data = data as HashObject;
        int itemId = _Global.INT32(m_data["id"]);
        int count = _Global.INT32(m_data["num"]);
		int myCnt = (int)MyItems.instance().countForItem(itemId);
        
        l_name.SetFont(FontSize.medium, FontType.smallbrown);
        l_name.txt = KBN.Datas.getArString("itemName.i" + itemId);
        itemPic.SetId(itemId);
        l_Owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + myCnt + "/" + count;
        float width = l_name.GetWidth();
        l_right.rect.x = l_name.rect.x + width + 10;
        l_wrong.rect.x = l_right.rect.x;
        
        l_right.SetVisible((myCnt >= count));
        l_wrong.SetVisible((myCnt < count));
    }
}

/// <summary>
/// One recipe row in CraftList; its data carries recipeId and reward.id.
/// </summary>
[Serializable]
public class CraftItem : FullClickItem
{
    public Label l_title;
    public Label l_description;
    public Button btn_next;
    public SimpleLabel sl_lock1;
    public Label l_lock2;
    public Label l_right;
    public Label l_wrong;
    public Label l_Owned;
    public Label l_line;
    public ItemPic itemPic;

    object[] requirements;

    private HashObject m_data;

    public override void Init()
    {
        base.Init();

        btn_next.OnClick = new System.Action<object>(this.onClick);
        l_right.SetVisible(false);
        l_line.setBackground("between line_list_small", TextureType.DECORATION);
        l_line.rect.height = 4;
    }

    override public int Draw()
    {
        GUI.BeginGroup(rect);
    
        itemPic.Draw();
        l_title.Draw();
        l_description.Draw();
        sl_lock1.Draw();
        l_lock2.Draw();
        btn_next.Draw();
        l_right.Draw();
        l_wrong.Draw();
        l_line.Draw();
        l_Owned.Draw();
        GUI.EndGroup();
        return 0;
    }

    override public void SetRowData(object data) 
    {
        m_data = data as HashObject;

        int itemId = _Global.INT32(m_data["reward"]["id"]);
        l_title.SetFont(FontSize.big, FontType.smallbrown);

        l_title.txt = KBN.Datas.getArString("itemName.i" + itemId);
        l_description.txt = KBN.Datas.getArString("itemDesc.i" + itemId);

        itemPic.SetId(itemId);
        l_Owned.txt = KBN.Datas.getArString("Common.Owned") + ": " + MyItems.instance().countForItem(itemId);

        string recipeId = _Global.GetString(m_data["recipeId"]);
        bool needStudy = WorkShop.instance().needStudyRecipe(recipeId);
        bool hasStudy = WorkShop.instance().hasStudyRecipe(recipeId);

        // A recipe counts as open when it needs no study or has been studied. Otherwise both lock
        // labels show and neither marker does.
        if (!needStudy || (needStudy && hasStudy))
        {
            sl_lock1.SetVisible(false);
            l_lock2.SetVisible(false);

            if (WorkShop.instance().isCraftCostResEnough(recipeId) &&
               WorkShop.instance().isCraftCostItemsEnough(recipeId))
            {
                l_right.SetVisible(true);
                l_wrong.SetVisible(false);
            }
            else
            {
                l_right.SetVisible(false);
                l_wrong.SetVisible(true);
            }

        }
        else
        {
            sl_lock1.SetVisible(true);
            l_lock2.SetVisible(true);
            l_right.SetVisible(false);
            l_wrong.SetVisible(false);
        }
    }

    /// <summary>
    /// Sends the whole recipe data, which CraftContent.updateData later reads as m_data.
    /// </summary>
    override protected void onClick(System.Object param)
    {
        if(this.handlerDelegate != null)
            this.handlerDelegate.handleItemAction("open_craft_content", m_data);
    }
}

/// <summary>
/// Scrollable list of CraftItem rows cloned from insItem.
/// </summary>
[Serializable]
public class CraftList : UIObject
{
    public CraftItem insItem;
    public ScrollList scroll;

    protected object[] itemList;

    /// <summary>
    /// Starts with an empty array so itemList is never null.
    /// </summary>
    public CraftList()
    {
        itemList = new object[] { };
    }

    /// <summary>
    /// Awake runs Init, so the template and the scroll list are ready before any data arrives.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Init();
    }

    public override void Init()
    {
        insItem.Init();
        scroll.Init(insItem);
    }

    public override void Start()
    {
       
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        scroll.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        scroll.Update();
    }

    public override void updateData(UnityScript.Lang.Array data)
    {
        // Null or empty data leaves the current rows in place rather than clearing them.
        if(data != null && data.length > 0)
            scroll.SetData(data);
    }

    public override void Clear()
    {
       scroll.Clear();
    }
}
