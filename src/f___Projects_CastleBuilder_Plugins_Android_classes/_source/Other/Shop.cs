/*
 * Keeps the shop's item catalogue as per-category lists, filled from a server inventory response
 * and used for lookups, prices and purchases. getShopData requests the list only while updateShop
 * is set. successGetShopData turns each shopOrder entry into a Hashtable with sale data from
 * featureInfo, files it under its category, sets discount flags and then runs the stored callback.
 * A later mystery-chest callback puts chests ahead of dataChest, and orderChestData sorts them.
 * Until a fetch succeeds the lists are null, so lookups fall back to the Datas item list.
 * BuyInventory stores the cost and item in fields that BuySucess reads when the purchase response
 * arrives.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Lazily created singleton kept in KBN.Shop.singleton; every list holds Hashtables keyed ID,
/// price, salePrice, Count, Category, startTime, endTime, isShow and tMayDropGear.
/// </summary>
[Serializable]
public class Shop : KBN.Shop
{
    /// <summary>
    /// purchasedId, itemcost and mayDropGear hold the last BuyInventory request for BuySucess, so
    /// only one pending purchase's values are held at a time.
    /// </summary>
    private int purchasedId;
    private int itemcost;
    private bool mayDropGear;
    /// <summary>
    /// Set to true after the first successful parse and not cleared in this class.
    /// </summary>
    public bool bHaveData;
    public int selectedList;
    /// <summary>
    /// True on creation and cleared after a successful parse; while false, getShopData only runs
    /// the callback and sends no request.
    /// </summary>
    public bool updateShop;
    [NonSerialized]
    private static int m_defaultSelTabID;
    /// <summary>
    /// Holds the caller's callback until the asynchronous inventory response has been parsed.
    /// </summary>
    private ICallable callBackFunc;
    public Array dataSpeed;
    public Array dataGeneral;
    public Array dataAttack;
    public Array dataProduct;
    public Array dataChest;
    public Array dataPiece;
    public Array dataBuff;
    public Array dataTroops;
    public Array dataGear;
    public Array dataHero;
    public Array dataExchange;
    [NonSerialized]
    private static bool[] bDiscount = new bool[10];

    /// <summary>
    /// The restart hook clears the singleton, so the next call builds a new instance with
    /// updateShop set and fetches again.
    /// </summary>
    public new static Shop instance()
    {
        if (RuntimeServices.EqualityOperator(KBN.Shop.singleton, null))
        {
            KBN.Shop.singleton = new Shop();
            GameMain.instance().resgisterRestartFunc(new Func<object>(delegate { return KBN.Shop.singleton = null; }));
            (KBN.Shop.singleton as Shop).updateShop = true;
        }
        return KBN.Shop.singleton as Shop;
    }

    public override int DefaultSelTabID
    {
        get { return m_defaultSelTabID; }
    }

    public override void getShopData(ICallable _callBackFunc)
    {
        getShopData(_callBackFunc, false);
    }

    /// <summary>
    /// When the response reports ok as false, successGetShopData returns early and the stored
    /// callback is not run.
    /// </summary>
    public override void getShopData(ICallable _callBackFunc, bool forceNoConnectMenu)
    {
        if (updateShop)
        {
            callBackFunc = _callBackFunc;
            UnityNet.GetInventoryList(new ResultCallable(successGetShopData), null, forceNoConnectMenu);
        }
        else if (null != _callBackFunc) _callBackFunc.Call(new object[0]);
    }

    /// <summary>
    /// Finds the first entry whose two prices differ, that is shown, and where now lies strictly
    /// after startTime and more than 30 seconds before endTime; for example, with endTime 2000 and
    /// now 1980, 1980 &lt; 1970 fails, so no discount. An unknown type or an unfetched list gives
    /// false.
    /// </summary>
    public override bool HasDiscountItem(int _type)
    {
        bool result = false;
        Array list = getArrayByType(_type);
        long _time = KBN.GameMain.unixtime();
        if (!RuntimeServices.EqualityOperator(list, null))
        {
            Hashtable hTable = null;
            for (int i = 0; i < list.length; ++i)
            {
                hTable = list[i] as Hashtable;
                if (KBN._Global.INT32(hTable["price"]) != KBN._Global.INT32(hTable["salePrice"]) &&
                    _time > KBN._Global.INT64(hTable["startTime"]) && _time < KBN._Global.INT64(hTable["endTime"]) - 30 &&
                    KBN._Global.INT32(hTable["isShow"]) > 0)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The index must be below the current array length: 10 before the first successful fetch and 5
    /// afterwards.
    /// </summary>
    public override void setDiscountArray(int _type, bool result)
    {
        bDiscount[_type] = result;
    }

    /// <summary>
    /// Searches the category list by ID; when nothing matches, it builds a stand-alone Hash with
    /// both prices set to the Datas catalogue price (0 if none), zero times and isShow 0, so it
    /// never counts as a discount and has no ID key.
    /// </summary>
    public override Hashtable getItem(int _type, int _id)
    {
        Array list = getArrayByType(_type);
        Hashtable result = null;
        if (null != list)
        {
            Hashtable ht = null;
            for (int i = 0; i < list.length; i++)
            {
                ht = list[i] as Hashtable;
                if (RuntimeServices.EqualityOperator(ht["ID"], _id))
                {
                    result = ht;
                    break;
                }
            }
        }
        if (RuntimeServices.EqualityOperator(result, null))
        {
            int itemPrice = 0;

            // Both null checks come before the price is read, so an unknown ID or an item with no
            // price gives 0 instead of indexing into null.
            if (!RuntimeServices.EqualityOperator(Datas.instance().itemlist()["i" + _id], null) &&
                !RuntimeServices.EqualityOperator(Datas.instance().itemlist()["i" + _id]["price"], null))
                itemPrice = KBN._Global.INT32(Datas.instance().itemlist()["i" + _id]["price"]);

            result = new Hash
            {
                { "price", itemPrice },
                { "salePrice", itemPrice },
                { "startTime", 0 },
                { "endTime", 0 },
                { "isShow", 0 }
            };
        }

        return result;
    }

    public override bool itemExistInShop(int _type, int _id)
    {
        Array list = getArrayByType(_type);
        if (null != list)
        {
            Hashtable ht = null;
            for (int i = 0; i < list.length; i++)
            {
                ht = list[i] as Hashtable;
                if (RuntimeServices.EqualityOperator(ht["ID"], _id))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps a category code to its list; an unlisted code, or any code before the first fetch,
    /// returns null, and callers treat that as empty.
    /// </summary>
    public override Array getArrayByType(int type)
    {
        Array _list = null;
        switch (type)
        {
            case 2: _list = dataSpeed; break;
            case 1: _list = dataGeneral; break;
            case 3: _list = dataAttack; break;
            case 4: _list = dataProduct; break;
            case 5: _list = dataChest; break;
            case 21: _list = dataBuff; break;
            case 22: _list = dataTroops; break;
            case 23: _list = dataGear; break;
            case 24: _list = dataHero; break;
            case 25: _list = dataExchange; break;
            case 8: _list = dataPiece; break;

        }

        return _list;
    }

    /// <summary>
    /// With origin set it returns the list price; otherwise it returns salePrice only when that is
    /// truthy, without checking the sale window. A result of 0 falls back to the catalogue price:
    /// for example, salePrice 0 with price 50 leaves 0 and gives the Datas price.
    /// </summary>
    public override int getPriceOfItem(int _type, int _id, bool origin)
    {
        Array list = getArrayByType(_type);
        int itemPrice = 0;
        if (null != list)
        {
            Hashtable ht = null;
            for (int i = 0; i < list.length; i++)
            {
                ht = list[i] as Hashtable;
                if (RuntimeServices.EqualityOperator(ht["ID"], _id))
                {
                    if (origin)
                        itemPrice = RuntimeServices.UnboxInt32(ht["price"]);
                    else
                    {
                        if (RuntimeServices.ToBool(ht["salePrice"]))
                        {
                            itemPrice = RuntimeServices.UnboxInt32(ht["salePrice"]);
                        }
                    }
                    break;
                }
            }
        }

        if (0 == itemPrice)
            itemPrice = KBN._Global.INT32(Datas.instance().itemlist()["i" + _id]["price"]);

        return itemPrice;
    }

    public override int getPriceOfItem(int _type, int _id)
    {
        return getPriceOfItem(_type, _id, false);
    }

    /// <summary>
    /// Parses one inventory response into fresh category lists, then runs the callback stored by
    /// getShopData.
    /// </summary>
    private void successGetShopData(HashObject result)
    {
        if (!RuntimeServices.ToBool(result["ok"].Value))
            return;

        bHaveData = true;
        // Items with these IDs set add to true and are left out of categories 1 and 5 only; other
        // categories still take them.
        int[] exeptItems = new int[] { 10018, 10019 };
        bDiscount = new bool[5];
        HashObject shopOrderData = result["data"]["shopOrder"];
        HashObject featuredOrderData = result["data"]["featuredOrder"];
        HashObject featureInfoData = result["data"]["featureInfo"];
        HashObject gearItemsData = result["data"]["gearItems"];
        HashObject focusTab = result["data"]["focusTab"];
        m_defaultSelTabID = KBN._Global.INT32(focusTab);

        // New arrays on every parse, so a refetch replaces the lists instead of appending to them.
        dataSpeed = new Array();
        dataGeneral = new Array();
        dataAttack = new Array();
        dataProduct = new Array();
        dataChest = new Array();
        dataPiece = new Array();
        dataBuff = new Array();
        dataTroops = new Array();
        dataGear = new Array();
        dataHero = new Array();
        dataExchange = new Array();


        // priv_RecvMystryChestOK runs when MystryChest calls it back, and merges chest data into
        // the lists built here.
        MystryChest.instance().AddLoadMystryChestCallback(priv_RecvMystryChestOK);

        HashObject seed = GameMain.instance().getSeed();

        // The number of values is used as the loop bound, so shopOrder keys must run from "a0" to
        // "a{cnt-1}" with no gaps.
        Array list = (Array)(object[])KBN._Global.GetObjectValues(shopOrderData);
        int cnt = list.length;
        int i = 0;
        long time = KBN.GameMain.unixtime();
        for (i = 0; i < cnt; i++)
        {
            int itemID = KBN._Global.INT32(shopOrderData["a" + i]["itemId"]);
            HashObject itemData = Datas.instance().itemlist()["i" + itemID];
            // Entries whose catalogue data, category or price is missing are skipped completely.
            if (RuntimeServices.EqualityOperator(itemData, null) ||
                RuntimeServices.EqualityOperator(itemData["category"], null) ||
                RuntimeServices.EqualityOperator(itemData["price"], null))
            {
                continue;
            }

            int priceOrigin = RuntimeServices.UnboxInt32(shopOrderData["a" + i]["origPrice"].Value);
            // Without a featureInfo entry, the sale price equals origPrice and both times are 0,
            // which puts the item outside any sale window.
            int price = RuntimeServices.EqualityOperator(featureInfoData["i" + itemID], null)
                ? priceOrigin
                : KBN._Global.INT32(featureInfoData["i" + itemID]["price"].Value);
            long startTime = RuntimeServices.EqualityOperator(featureInfoData["i" + itemID], null)
                ? 0
                : KBN._Global.INT32(featureInfoData["i" + itemID]["startTime"].Value);
            long endTime = RuntimeServices.EqualityOperator(featureInfoData["i" + itemID], null)
                ? 0
                : KBN._Global.INT32(featureInfoData["i" + itemID]["endTime"].Value);
            // Defaults to shown; only a featureInfo isShow value can hide the item.
            int isShow = 1;
            if (!RuntimeServices.EqualityOperator(featureInfoData["i" + itemID], null) &&
                !RuntimeServices.EqualityOperator(featureInfoData["i" + itemID]["isShow"], null))
                isShow =
                    KBN._Global.INT32(featureInfoData["i" + itemID.ToString()]["isShow"].Value);

            // Local flag stored as tMayDropGear; it is true when gearItems lists this item.
            bool mayDropGear = false;
            if (!RuntimeServices.EqualityOperator(gearItemsData, null) &&
                !RuntimeServices.EqualityOperator(null, gearItemsData["i" + itemID]))
            {
                mayDropGear = true;
            }

            Hashtable data = new Hash
            {
                { "ID", itemID },
                { "salePrice", price },
                { "price", priceOrigin },
                { "Count", seed["items"]["i" + itemID] == null ? 0 : KBN._Global.INT32(seed["items"]["i" + itemID]) },
                { "Category", KBN._Global.INT32(itemData["category"]) },
                { "startTime", startTime },
                { "endTime", endTime },
                { "isShow", isShow },
                {"tMayDropGear",mayDropGear}
            };

            int type = RuntimeServices.UnboxInt32(itemData["category"].Value);

            bool add = false;
            for (int j = 0; j < exeptItems.Length; j++)
                if (exeptItems[j] == itemID)
                {
                    add = true;
                    break;
                }

            // Uses the strict window without the 30-second margin that HasDiscountItem uses; for
            // example, category 3 sets bDiscount[2] and category 21 sets bDiscount[0].
            if (priceOrigin != price && time > startTime && time < endTime && isShow > 0)
            {
                if (type >= 1 && type <= 5)
                    bDiscount[type - 1] = true;
                else
                    bDiscount[0] = true;
            }

            // Unlisted categories go to dataGeneral.
            switch (type)
            {
                case 1: if (add) { } else dataGeneral.Push(data); break;
                case 2: dataSpeed.Push(data); break;
                case 3: dataAttack.Push(data); break;
                case 4: dataProduct.Push(data); break;
                case 5: if (add) { } else dataChest.Push(data); break;
                case 21: dataBuff.Push(data); break;
                case 22: dataTroops.Push(data); break;
                case 23: dataGear.Push(data); break;
                case 24: dataHero.Push(data); break;
                case 25: dataExchange.Push(data); break;
                case 8: dataPiece.Push(data); break;
                default: dataGeneral.Push(data); break;
            }

        }

        // Orders the server chests now; the mystery-chest callback orders them again after
        // merging.
        orderChestData();

        // Cleared before the callback runs, so a getShopData call made inside the callback does
        // not refetch.
        updateShop = false;
        if (null != callBackFunc)
        {
            callBackFunc.Call(new object[0]);
        }

    }

    /// <summary>
    /// Keeps only chests inside their availability window, flags a chest discount in bDiscount[4],
    /// puts them ahead of the existing dataChest entries, orders the result, then asks MyItems to
    /// deal with exchange items.
    /// </summary>
    private void priv_RecvMystryChestOK()
    {
        Array list = new Array();
        IEnumerable<Hashtable> hashtables = MystryChest.instance().ChestList;
        long time = KBN.GameMain.unixtime();
        foreach (Hashtable chest in hashtables)
        {
            long startTime = RuntimeServices.UnboxInt64(chest[ "startTime" ]);
            long endTime = RuntimeServices.UnboxInt64(chest[ "endTime" ]);
            long discountStartTime = RuntimeServices.UnboxInt64(chest[ "discountStartTime" ]);
            long discountEndTime = RuntimeServices.UnboxInt64(chest[ "discountEndTime" ]);
            // A zero time means no limit on that side; for example, startTime 0, endTime 500 and
            // now 600 skips the chest.
            if ((0 != startTime && time < startTime)
                || (0 != endTime && time > endTime))
                continue;
            // Needs differing prices, a nonzero salePrice, and now strictly inside a discount
            // window with both ends nonzero.
            if (!RuntimeServices.EqualityOperator(chest[ "price" ], chest[ "salePrice" ]) &&
                !RuntimeServices.EqualityOperator(chest[ "salePrice" ], 0) &&
                0 != discountStartTime && time > discountStartTime
                && 0 != discountEndTime && time < discountEndTime)
                bDiscount[ 5 - 1 ] = true;
            list.Push(chest);
        }

        foreach (object item in dataChest)
            list.Push(item);

        dataChest = list;
        orderChestData();
        MyItems.instance().dealExchangeItem();
    }

    /// <summary>
    /// Moves chests whose IDs appear in ChestOrder to the front in that order and keeps the rest in
    /// their old relative order; for example, order [7,3] with IDs [3,5,7] gives [7,3,5]. Ordered
    /// IDs with no chest are skipped, and a null order leaves dataChest as it is.
    /// </summary>
    private void orderChestData()
    {
        Array chestOrder = (Array)(System.Array)MystryChest.instance().ChestOrder;
        if (RuntimeServices.EqualityOperator(chestOrder, null))
            return;

        Array list = new Array();
        Hashtable item = null;
        //? Обработка указанного порядка.
        for (int i = 0; i < chestOrder.length; i++)
        {
            int id = RuntimeServices.UnboxInt32(chestOrder[ i ]);
            for (int j = 0; j < dataChest.length; j++)
            {
                item = dataChest[ j ] as Hashtable;
                if (RuntimeServices.EqualityOperator(item[ "ID" ], id))
                {
                    list.Push(item);
                    // Removing the match leaves only unmatched chests for the second loop, and the
                    // break stops the scan before the shifted index is used.
                    dataChest.Remove(item);
                    break;
                }
            }
        }

        //? Оставшиеся
        for (int i = 0; i < dataChest.length; i++)
        {
            item = dataChest[ i ] as Hashtable;
            list.Push(item);
        }

        dataChest = list;
    }

    public override void CannotGetList(object result, int errorCode)
    {
    }

    public override void BuyInventory(int itemId, int price, int buyCount, bool inMayDropGear)
    {
        BuyInventory(itemId, price, buyCount, inMayDropGear, null);
    }

    /// <summary>
    /// Nothing is sent when CheckGems fails; successOK runs only after BuySucess, inside the
    /// response callback.
    /// </summary>
    public override void BuyInventory(int itemId, int price, int buyCount, bool inMayDropGear, Action successOK)
    {
        if (!Payment.instance().CheckGems(price))
            return;

        itemcost = price;

        UnityNet.BuyInventory(itemId, buyCount,
            delegate (HashObject result)
            {
                BuySucess(result, buyCount);
                if (null != successOK)
                    successOK();
            }, null);

        purchasedId = itemId;
        mayDropGear = inMayDropGear;
    }

    /// <summary>
    /// Subtracts the stored cost using the response's world-gem flag, then adds the item. For IDs
    /// 4202 to 4210 the response amount goes to item 4201; for example, 4205 adds amount to 4201,
    /// while 4201 itself takes the last branch.
    /// </summary>
    private void BuySucess(HashObject result, int itemCnt)
    {
        HashObject seed = GameMain.instance().getSeed();

        bool isWG = false;
        if (!RuntimeServices.EqualityOperator(result["isWorldGem"], null))
            isWG = RuntimeServices.UnboxBoolean(result["isWorldGem"].Value);

        Payment.instance().SubtractGems(itemcost, isWG);

        if (mayDropGear)
            MyItems.instance().AddItemDropGear(purchasedId, itemCnt, true);
        else if (4201 < purchasedId && 4210 >= purchasedId)
            MyItems.instance().AddItem(4201, KBN._Global.INT32(result[ "amount" ]));
        else
            MyItems.instance().AddItem(purchasedId, itemCnt);

        MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.BuySuccess"));
    }

    /// <summary>
    /// Buys one unit at getCurPriceOfItem's price, looked up through the item's catalogue category.
    /// </summary>
    public override void swiftBuy(int itemId, Action buyCallback)
    {
        HashObject seed = GameMain.instance().getSeed();
        int itemCnt = 0;
        if (null != seed["items"]["i" + itemId])
            itemCnt = KBN._Global.INT32(seed["items"]["i" + itemId]);

        int price = getCurPriceOfItem(KBN._Global.INT32(Datas.instance().itemlist()["i" + itemId]["category"]), itemId);

        if (!Payment.instance().CheckGems(price))
            return;

        UnityNet.BuyInventory(itemId, 1, callback, null);

        // Local function run on the purchase response; it captures price, itemId and buyCallback
        // from the enclosing call.
        void callback(HashObject result)
        {
            KBN._Global.Log("shop swiftBuy price:" + price);
            bool isNoWGem = null == result["isWorldGem"] || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
            Payment.instance().SubtractGems(price, isNoWGem);
            MyItems.instance().AddItem(itemId);
            buyCallback();
        }
    }

    /// <summary>
    /// Starts from the list price and switches to salePrice when the two differ and now lies inside
    /// the inclusive window. For example, price 100, salePrice 80 and window 1000 to 2000 give 80
    /// at 1500 and 100 at 2500. The loop has no break, so the last matching entry wins, and 0 falls
    /// back to the catalogue price.
    /// </summary>
    public override int getCurPriceOfItem(int _type, int _id)
    {
        Array _list = getArrayByType(_type);
        int result = 0;
        if (null != _list)
        {
            Hashtable ht = null;
            for (int i = 0; i < _list.length; i++)
            {
                ht = _list[ i ] as Hashtable;
                if (RuntimeServices.EqualityOperator(ht[ "ID" ], _id))
                {
                    result = RuntimeServices.UnboxInt32(ht[ "price" ]);
                    if (!RuntimeServices.EqualityOperator(ht[ "price" ], ht[ "salePrice" ]))
                    {
                        long time = KBN.GameMain.unixtime();
                        if (time >= KBN._Global.INT64(ht[ "startTime" ]) && time <= KBN._Global.INT64(ht[ "endTime" ]))
                            result = RuntimeServices.UnboxInt32(ht[ "salePrice" ]);
                    }
                }
            }
        }

        if (0 == result)
            result = KBN._Global.INT32(Datas.instance().itemlist()[ "i" + _id ][ "price" ]);
        return result;
    }

    public override void buyNotEnough()
    {

    }

    /// <summary>
    /// An ID of -1 returns false at once; only the six listed categories are searched, through the
    /// singleton.
    /// </summary>
    public override bool IsInShopList(int itemId)
    {
        if (-1 == itemId)
            return false;
        bool isInShop = false;
        int[] typeList = new int[] { 2, 1, 3, 4, 5, 8 };
        for (int i = 0; i < typeList.Length; i++)
        {
            isInShop = Shop.instance().itemExistInShop(typeList[ i ], itemId);
            if (isInShop) { break; }
        }
        return isInShop;
    }

    /// <summary>
    /// Adapts an Action&lt;HashObject&gt; to ICallable: the first argument is passed as a
    /// HashObject (null if it is absent or of another type), and Call always returns null.
    /// </summary>
    private class ResultCallable : ICallable
    {
        private readonly Action<HashObject> handler;

        public ResultCallable(Action<HashObject> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
            return null;
        }
    }
}
