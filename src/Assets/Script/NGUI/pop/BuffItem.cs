/*
 * Holds the display and shop data for one buff item. parseBuffItem fills the id, name,
 * description, icon and owned count, then, except for buffType 6, copies the price, sale price,
 * time window and visibility from the Shop entry.
 */
using System;
using Boo.Lang.Runtime;
using KBN;

[Serializable]
public class BuffItem
{
    public Int32 id;
    public Int32 type;
    public String sub_icon;
    public String sub_des;
    public String sub_name;
    public Int32 sub_owned;
    public Int32 sub_price;
    public Int32 sub_salePrice;
    public Int64 startTime;
    public Int64 endTime;
    public Int32 isShow;

    public BuffItem()
    {
    }

    public virtual void parseBuffItem(int buffType, int Id, int shopCategory)
    {
        var item = this;
        this.id = Id;
        this.type = buffType;
        // The icon, description and name keys all come from "i" + id; id 5 gives "i5",
        // "itemDesc.i5" and "itemName.i5".
        this.sub_icon = ("i" + this.id);
        this.sub_des = KBN.Datas.getArString("itemDesc.i" + this.id);
        this.sub_name = KBN.Datas.getArString("itemName.i" + this.id);
        this.sub_owned = item.getItemCount(this.id);
        var kind = buffType;
        // Type 6 returns here, so its price and time fields keep their earlier values, which are
        // zero on a new item.
        if (kind == 6) return;
        var shopItem = Shop.instance().getItem(shopCategory, this.id);
        this.sub_price = RuntimeServices.UnboxInt32(shopItem["price"]);
        this.sub_salePrice = RuntimeServices.UnboxInt32(shopItem["salePrice"]);
        this.startTime = _Global.INT64(shopItem["startTime"]);
        this.endTime = _Global.INT64(shopItem["endTime"]);
        this.isShow = RuntimeServices.UnboxInt32(shopItem["isShow"]);
    }

    int getItemCount(int id)
    {
        var seed = GameMain.instance().getSeed();

        // An item missing from the seed's "items" table counts as zero owned.
        return seed["items"]["i" + id] == null ? 0 : _Global.INT32(seed["items"]["i" + id] );
    }
}
