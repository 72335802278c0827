/*
 * Tracks which player portrait ids exist and which are unlocked, maps each id to a texture name,
 * and sends portrait change requests. An id's leading number picks its kind: "1_" for default
 * portraits read from game data, "2_" for general portraits keyed by site and portrait number, and
 * "3_" for item portraits. init must run first: it fills the general tables, loads the default
 * portraits, reads the unlock level and the current avatar, then calls UpdateBySeed, which unlocks
 * generals and loads item portraits from the seed. The listing, availability and change-request
 * methods all read the four dictionaries, and a successful change writes the server's portrait
 * back into playerAvatar.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class AvatarMgr
{
    [NonSerialized]
    static AvatarMgr _instance = null;

    public static AvatarMgr instance ()
    {
        if (null == _instance) {
            _instance = new AvatarMgr();
            // A registered restart callback clears _instance, so the next instance() call builds
            // fresh, empty tables; the delegate returns null only because Func<object> needs a
            // value.
            GameMain.instance().resgisterRestartFunc(new Func<object>(delegate
            {
                _instance = null;
                return _instance;
            }));
        }
        return _instance;
    }

    /// <summary>
    /// These two limits bound the loops in init: cities 1 to 5 and portraits 1 to 16 per city, at
    /// most 80 generated ids.
    /// </summary>
    readonly int MAX_GENERAL_PER_CITY = 16;
    readonly int MAX_CITY_NUM = 5;
    /// <summary>
    /// Stays at 100 until init reads the server setting; UpdateBySeed compares each knight's level
    /// against it.
    /// </summary>
    private int avatarUnlockLevel = 100;

    public virtual int AvatarUnlockLevel
    {
        get { return avatarUnlockLevel; }
    }
	
    [Serializable]
    class GeneralId
    {
        public string generalName;
        public int cityOrder;

        public GeneralId (string g, int c)
        {
            generalName = g;
            cityOrder = c;
        }
    }

    [Serializable]
    class ItemAvatar
    {
        public string image;
        public int itemId;
        public int itemAmount;
        
        public ItemAvatar (string image, int itemId, int itemAmount)
        {
            this.image = image;
            this.itemId = itemId;
            this.itemAmount = itemAmount;
        }
    }
	
    /// <summary>
    /// A null value marks a general portrait that exists but is still locked; UpdateBySeed replaces
    /// it with a GeneralId, and every listing and request method tests for that null.
    /// </summary>
    Dictionary<string, GeneralId> generalAvatars = new Dictionary<string, GeneralId>();  // avatarId -> generalName and cityOrder
    Dictionary<string, string> otherAvatars = new Dictionary<string, string>();  // avatarId -> texName
    Dictionary<string, ItemAvatar> itemAvatars = new Dictionary<string, ItemAvatar>();  // avatarId -> image
    /// <summary>
    /// Reverse lookup that lets a seed knight's texture name find its avatar id.
    /// </summary>
    Dictionary<string, string> generalAvatarIdTable = new Dictionary<string, string>();  // texName -> avatarId

    /*
		avatar format:
			general: type(2)_site_portraitname
			presonal: type(1)_didName
			item: type(3)_itemId
	 */
    public virtual void init (HashObject sd)
    {
        for (int i = 1; i <= MAX_CITY_NUM; ++i) {
            for (int j = 1; j <= MAX_GENERAL_PER_CITY; ++j) {
                string texName = KBN.General.getGeneralTextureName(j.ToString(), i);
                // Pairs that yield a texture name already in the table are skipped, so the first
                // id wins and Add never sees a duplicate; for example i=2, j=5 gives "2_2_5".
                if (!generalAvatarIdTable.ContainsKey(texName)) {
                    generalAvatarIdTable.Add(texName, "2" + "_" + i + "_" + j);
                    generalAvatars.Add(generalAvatarIdTable[texName], null);
                }
            }
        }
		
        // Fixed site-0 ids are added outside the loop with plain Add, which throws on a duplicate
        // key, so init can run only once per instance.
        generalAvatars.Add ("2_0_1000", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("1000", 0), "2_0_1000");
        generalAvatars.Add ("2_0_1001", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("1001", 0), "2_0_1001");
        // 聚魂活动武将拼图
        generalAvatars.Add ("2_0_47000", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47000", 0), "2_0_47000");
        generalAvatars.Add ("2_0_47001", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47001", 0), "2_0_47001");
        generalAvatars.Add ("2_0_47002", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47002", 0), "2_0_47002");
        generalAvatars.Add ("2_0_47003", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47003", 0), "2_0_47003");
        generalAvatars.Add ("2_0_47004", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47004", 0), "2_0_47004");
        generalAvatars.Add ("2_0_47005", null);
        generalAvatarIdTable.Add (KBN.General.getGeneralTextureName ("47005", 0), "2_0_47005");
        // 聚魂活动武将拼图结束
		
        HashObject data = Datas.instance().getGameData();
        HashObject defaultAvatars = data["ardefaultportrait"];
        if (null != defaultAvatars) {
            // Each key of the default portrait table becomes id "1_" plus that key, mapped to its
            // img string.
            foreach (string key in defaultAvatars.Table.Keys) {
                HashObject value = defaultAvatars[key];
                otherAvatars.Add ("1" + "_" + key, value["img"].Value as string);
            }
        }
		
        avatarUnlockLevel = KBN._Global.INT32 (sd["serverSetting"]["KnightPortraitLevel"]);
		
        // A missing portraitname becomes the empty string, which UpdatePlayerAvatar turns into the
        // fallback id "1_1001".
        UpdatePlayerAvatar (RuntimeServices.EqualityOperator(null, sd["player"]["portraitname"]) ? string.Empty : sd["player"]["portraitname"].Value as string);
        playerBadge = RuntimeServices.EqualityOperator(null, sd["badge"]) ? string.Empty : sd["badge"].Value as string;
        UpdateBySeed(sd);
    }
	
    public virtual string GetAvatarTextureName (string avatar)
    {
        if (string.IsNullOrEmpty(avatar)) {
            return "player_avatar_default";
        }
        // "_"[0] is the char '_'; "2_3_7" splits into three parts, "1_x" or "3_x" into two, and
        // any other shape falls through to the default texture.
        string[] idSplit = avatar.Split("_" [0]);
        if (idSplit.Length == 2 && idSplit[0] == "1") {
            if (!otherAvatars.ContainsKey(avatar)) {
                return "player_avatar_default";
            }
            return otherAvatars[avatar];
        }
        if (idSplit.Length == 3 && idSplit[0] == "2") {
            // General ids are not checked against generalAvatars here; "2_3_7" always gives
            // getGeneralTextureName("7", 3).
            return KBN.General.getGeneralTextureName (idSplit[2], KBN._Global.INT32 (idSplit[1]));
        }
        if (idSplit.Length == 2 && idSplit[0] == "3") {
            if (!itemAvatars.ContainsKey(avatar)) {
                return "player_avatar_default";
            }
            return itemAvatars[avatar].image;
        }
        return "player_avatar_default";
    }
	
    public virtual void UpdatePlayerAvatar (string avatar)
    {
        if (string.IsNullOrEmpty(avatar)) {
            playerAvatar = "1_1001";
            return;
        }
        // General ids go through texture name and back to an id, so ids sharing a texture collapse
        // to the table's id, and an unknown texture gives "1_1001"; other kinds are stored
        // unchanged.
        playerAvatar = avatar.StartsWith("2_") ? GetGeneralAvatarId (GetAvatarTextureName(avatar)) : avatar;
    }
	
    public virtual void UpdateBySeed (HashObject sd)
    {
        HashObject cities = sd["cities"];
        HashObject city = null;
        // Seed cities are keyed "a0", "a1" and so on; field a0 is the city order used to find that
        // city's knights, and field a6 is the site used for texture names.
        for (int i = 0; i < GameMain.instance().getCitiesNumber(); i++) {
            city = cities["a" + i];
            int cityOrder = KBN._Global.INT32 (city["a" + 0]);
            int site = KBN._Global.INT32 (city["a" + 6]);
            UnityScript.Lang.Array knights = (UnityScript.Lang.Array)KBN._Global.GetObjectValues(sd["knights"]["city" + cityOrder]);
            IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator (knights);
            while (enumerator2.MoveNext()) {
                object currentValue = enumerator2.Current;

                HashObject item = currentValue as HashObject;
                UnityRuntimeServices.Update (enumerator2, currentValue);

                // 武将锁定
                if ((KBN._Global.INT32 (item["knightLevel"]) >= avatarUnlockLevel) && (KBN._Global.INT32 (item["knightLocked"]) != 1)) {
                    string generalName = item["knightName"].Value as string;
                    string texName = KBN.General.getGeneralTextureName (generalName, site);
                    // The knight's texture name must already be in the table, because the indexer
                    // throws KeyNotFoundException otherwise.
                    string avatarId = generalAvatarIdTable[texName];
                    // Only a still-locked entry is filled, so the first matching knight keeps its
                    // GeneralId, and nothing here ever locks a portrait again.
                    if (generalAvatars.ContainsKey(avatarId) && RuntimeServices.EqualityOperator(null, generalAvatars[avatarId])) {
                        generalAvatars [avatarId] = new GeneralId(generalName, site);
                    }
                }
            }
        }
		
        // An early return leaves itemAvatars as it was, while the general unlocks above are
        // already applied.
        HashObject setting = sd["serverSetting"];
        if (RuntimeServices.EqualityOperator(null, setting)) {
            return;
        }
		
        HashObject unlockItem = setting["itemportrait"];
        if (RuntimeServices.EqualityOperator(null, unlockItem)) {
            return;
        }
        string[] keys = KBN._Global.GetObjectKeys (unlockItem);
        for (int i = 0; i < keys.Length; ++i) {
            string itemId = keys [i];
            HashObject value = unlockItem [itemId];
            // Indexer assignment overwrites rather than throws, so a repeated seed refreshes each
            // "3_" entry with its image, item id and required count.
            itemAvatars ["3_" + itemId] = new ItemAvatar(KBN._Global.GetString (value["img"]), KBN._Global.INT32 (value["itemid"]), KBN._Global.INT32 (value["itemcount"]));
        }
    }
	
    string GetGeneralAvatarId (string texName)
    {
        return generalAvatarIdTable.ContainsKey(texName) ? generalAvatarIdTable[texName] : "1_1001";
    }
	
    public virtual List<string> GetUnlockedAvatars ()
    {
        // Order of the result: default portraits first, then item portraits the player can afford,
        // then unlocked generals.
        List<string> result = new List<string>();
        foreach (KeyValuePair<string, string> p in otherAvatars) {
            result.Add (p.Key);
        }
        foreach (KeyValuePair<string, ItemAvatar> p in itemAvatars) {
            // An item portrait counts only while the player holds at least itemAmount of itemId;
            // with a count of 3 and 2 held, it is left out.
            if (p.Value.itemAmount <= KBN.MyItems.singleton.countForItem (p.Value.itemId)) {
                result.Add (p.Key);
            }
        }
        foreach (KeyValuePair<string, GeneralId> p in generalAvatars) {
            if (!RuntimeServices.EqualityOperator(null, p.Value)) {
                result.Add (p.Key);
            }
        }
        return result;
    }
	
    public virtual List<string> GetAvatars ()
    {
        // Locked generals follow the unlocked ones; item portraits the player cannot afford appear
        // in neither part.
        List<string> result = GetUnlockedAvatars ();
        foreach (KeyValuePair<string, GeneralId> p in generalAvatars) {
            if (RuntimeServices.EqualityOperator(null, p.Value)) {
                result.Add (p.Key);
            }
        }
        return result;
    }
	
    public virtual bool AvatarAvailable (string avatar)
    {
        // A general id needs a non-null entry, while default and item ids only need to exist, so
        // item counts are not checked here.
        bool result = generalAvatars.ContainsKey(avatar);
        if (result) {
            result = !RuntimeServices.EqualityOperator(null, generalAvatars[avatar]);
        }
        if (!result) {
            result = otherAvatars.ContainsKey(avatar);
        }
        if (!result) {
            result = itemAvatars.ContainsKey(avatar);
        }
        return result;
    }
	
    public virtual void RequestChangeAvatar (string avatar, ICallable succFunc, ICallable failFunc)
    {
        // The server gets three strings, type, data and site; site stays 0 except for generals.
        string type = null;
        string data = null;
        int site = 0;

        string[] idSplit = avatar.Split("_" [0]);
        // For default and item ids, data is the part after the underscore; generals send the
        // stored knight name and site instead. An unknown or locked id returns without a request
        // or any callback.
        if (otherAvatars.ContainsKey(avatar)) {
            type = "1";
            data = idSplit [1];
        } else if (generalAvatars.ContainsKey(avatar) && !RuntimeServices.EqualityOperator(null, generalAvatars[avatar])) {
            type = "2";
            data = generalAvatars [avatar].generalName;
            site = generalAvatars [avatar].cityOrder;
        } else if (itemAvatars.ContainsKey(avatar)) {
            type = "3";
            data = idSplit [1];
        } else {
            return;
        }

        // On success, the returned portraitname, if any, goes through UpdatePlayerAvatar before
        // succFunc gets the result; on failure, failFunc gets the message and code. Either
        // callback may be null.
        UnityNet.reqChangeAvatar (new string[] {type, data, site.ToString ()}, delegate (HashObject result) {
            if (!RuntimeServices.EqualityOperator(null, result["portraitname"])) {
                UpdatePlayerAvatar (result["portraitname"].Value as string);
            }
            if (!RuntimeServices.EqualityOperator(null, succFunc)) {
                succFunc.Call (new object[] {result});
            }
        }, delegate (string errorMsg, string errorCode) {
            if (!RuntimeServices.EqualityOperator(null, failFunc)) {
                failFunc.Call (new object[] {errorMsg, errorCode});
            }
        });
    }
	
    /// <summary>
    /// playerAvatar changes only through UpdatePlayerAvatar, while the badge is set in init or
    /// through the setter.
    /// </summary>
    string playerAvatar = string.Empty;
    string playerBadge = string.Empty;
    public virtual string PlayerAvatar {
        get { return playerAvatar; }
    }

    public virtual string PlayerBadge {
        get { return playerBadge; }
        set { playerBadge = value; }
    }
}
