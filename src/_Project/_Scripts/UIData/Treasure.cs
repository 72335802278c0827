/*
 * Keeps one shared Treasure object that remembers a pending chest opening and drives the server
 * calls around it. openTreasurePopmenu stores the march, city, chest and callback, refreshes shop
 * data when the shop flags it, builds a list of shop items whose icon tile exists, and requests
 * the chest's stake description; the reply is kept as the crest map and the treasure menu is
 * opened. openTreasureChest sends the stored march and city with the chest and item, and on
 * success updates the inventory and hands the opened items to its callback. ResultCallback adapts
 * a delegate to ICallable for these replies.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Treasure
{
	[NonSerialized]
    private static Treasure instance = null;

    public Treasure()
    {
    }

    public static Treasure getInstance()
    {
        // The instance is created on the first call, and every later call returns that same
        // object.
        if(instance == null)
            instance = new Treasure();

        return instance;
    }

	/// <summary>
	/// Returns the chest most recently passed to openTreasurePopmenu, or 0 before any call.
	/// </summary>
	public virtual int chestId{
		get {
			return curChestId;
		}
	}

    private int curChestId;
    private int curMarchId;
    private int curCityId;
    private ICallable curCallBack;

    public virtual void openTreasureChest(int chestId, ICallable callBack)
    {
        // An itemId of 0 means no extra item is taken from the inventory when the reply succeeds.
        openTreasureChest(chestId, 0, callBack);
    }

    public virtual void openTreasurePopmenu(int marchId, int cityId, int chestId, ICallable callBack)
    {
        curChestId = chestId;
        curMarchId = marchId;
        curCityId = cityId;
        curCallBack = callBack;

        // When the shop asks for an update, its data is fetched first so that getValidStakeIds
        // reads fresh dataProduct; otherwise the cached list is used right away.
        if(Shop.instance().updateShop)
        {
            Shop.instance().getShopData(new ResultCallback(delegate(HashObject re)
            {
                GetTreasureList();
            }));
        }
        else
        {  
            GetTreasureList();
        }
    }

    void GetTreasureList()
    {
        Array ids = getValidStakeIds();
        // For example, ids [3005, 3010] become "3005,3010"; an empty list gives an empty string.
        string stakeIds = ids.join(",");
        getStakeDescription(curChestId, stakeIds);
    }

    // 从商城里，获取有效的item列表[只获取有效的装备宝箱，商城的数据,依赖于商城的TileExist()]。
    Array getValidStakeIds()
    {
        Array allDatas = Shop.instance().dataProduct;
        Array allIds = new Array();
        Array validIds = new Array();

        string tileName = null;
        Hashtable itemData = null;
        int itemId;

        // 先，获取item[装备宝箱]列表。
        for(int i = 0; i < allDatas.length; i++)
        {
            itemData = allDatas[i] as Hashtable;
            itemId = _Global.INT32(itemData["ID"]);
            // Both bounds are exclusive, so only IDs 3001 through 3099 are kept.
            if(itemId > 3000 & itemId < 3100)
                allIds.Push(itemId);
        }

        // 再，获取那些Itemid对应的TileName 是Exist的itemid。
        for(int i = 0; i < allIds.length; i++)
        {
            itemId = (int)allIds[i];
            tileName = TextureMgr.instance().LoadTileNameOfItem(itemId); 
            // Drops items whose tile is missing from the item sprite atlas, so listed items can be
            // drawn.
            if(((AtlasGroup)TextureMgr.instance().ItemSpt()).IsTileExist(tileName))
                validIds.Push(itemId);
        }

        return validIds;
    }
    

    public virtual void openTreasureChest(int chestId, int itemId, ICallable callBack)
    {
        // req[chestId, itemId, marchId, cityId], repsonse[err], callBack[items, id, value, count]

        int marchId = curMarchId;
        int cityId = curCityId;
        // These locals keep the stored march state as it was sent, so the reply acts on those
        // values even if openTreasurePopmenu runs again before it arrives.
        ICallable marchCallBack = curCallBack;

		Array param = new Array();
        param.Add(chestId);
        param.Add(itemId);
        param.Add(marchId);
        param.Add(cityId);

        ICallable callback = new ResultCallback(delegate(HashObject result)
        {
            // When ok is false, nothing changes and no callback is called.
            if(RuntimeServices.ToBool(result["ok"].Value))
            {
                // 1. skill　宝箱，直接消耗掉宝箱。
                if(marchId > 0 && marchCallBack != null)
                    marchCallBack.Call(new object[]{marchId, cityId});
                // Stored state is cleared only if no later openTreasurePopmenu call has replaced
                // the callback and march.
                if(curCallBack == marchCallBack && curMarchId == marchId)
                {
                    curMarchId = 0;
                    curCityId = 0;
                    curCallBack = null;
                }

                MyItems.instance().substractTreasureChest(chestId, 1);
                
                // Also takes one of the extra item when a nonzero itemId was sent.
                if(itemId != 0 ) MyItems.instance().subtractItem(itemId);

                // 2. 开出来的宝箱。
                HashObject items = result["items"];
                Array crestKeys = (Array)(System.Array)_Global.GetObjectKeys(items);

                Array openedItems = new Array();
                HashObject item = null;
                int id, count = 0;

                // Reads the keys "a0" to "a(n-1)", where n is the number of keys in items; for
                // example, two keys give a0 and a1, and each adds its count to the inventory.
                for(int i= 0; i < crestKeys.length; i++)
                {
                    item = items["a" + i] as HashObject;
                    id = _Global.INT32(item["itemId"].Value);
                    count = _Global.INT32(item["count"].Value);
                    MyItems.instance().AddItem(id, count);
                    
                    openedItems.Push(item);
                }

                if(callBack != null) callBack.Call(new object[]{openedItems});
                MenuMgr.getInstance().sendNotification("updateTreasureItems", null);
            }  
        });

        UnityNet.reqOpenTreasureChest(param, callback, null);
    }

    public virtual void getStakeDescription(int chestId, string stakeIds)
    {
        // req[chestId, stakeIds], repsonse[crestMap, tableItems], 

        Array param = new Array();
        param.Add(chestId);
        param.Add(stakeIds);

        ICallable callback = new ResultCallback(delegate(HashObject result)
        {
            if(RuntimeServices.ToBool(result["ok"].Value))
            {
                // Kept for crestDescription, which the pushed menu can read.
                curCrestMap = result["crestMap"] as HashObject;
                MenuMgr.getInstance().PushMenu("TreasurePopmenu", null, "trans_zoomComp");                
            }
        });

        UnityNet.reqGetStakeDescription(param, callback, null);
    }

    private HashObject curCrestMap;
    public virtual HashObject crestDescription{
        get {return curCrestMap;}
    }

    private class ResultCallback : ICallable
    {
        private Action<HashObject> handler;

        public ResultCallback(Action<HashObject> handler)
        {
            this.handler = handler;
        }

        public object Call(object[] args)
        {
            // The handler gets the first argument as a HashObject, or null when there are no
            // arguments or it is another type.
            HashObject result = (args != null && args.Length > 0) ? args[0] as HashObject : null;
            handler(result);
            return null;
        }
    }
}
