using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;
using ICallable = Boo.Lang.ICallable;

namespace KBN
{
	// The item shop: the lists of items for sale by type, their prices and discounts, and buying.
	// The game's Shop (global namespace) holds the logic.
	[Serializable]
	public abstract class Shop
	{
		// The shop's item lists, by the item category of the game data (Shop.getArrayByType).
		public enum ItemType
		{
			General = 1,
			Speed = 2,
			Attack = 3,
			Product = 4,
			PackWare = 5,
			Piece = 8,
			Buff = 21,
			Troops = 22,
			GearChestPackage = 23,
			Hero = 24,
			PackRare = 25
		}

		[NonSerialized]
		public static Shop singleton;

		// The game's Shop (made on first use by the global Shop.instance()).
		public static Shop instance()
		{
			return global::Shop.instance();
		}

		public abstract int DefaultSelTabID { get; }
		public abstract void getShopData(ICallable _callBackFunc);
		public abstract void getShopData(ICallable _callBackFunc, bool forceNoConnectMenu);
		public abstract bool HasDiscountItem(int _type);
		public abstract void setDiscountArray(int _type, bool result);
		public abstract Hashtable getItem(int _type, int _id);
		public abstract bool itemExistInShop(int _type, int _id);
		public abstract Array getArrayByType(int type);
		public abstract int getPriceOfItem(int _type, int _id, bool origin);
		public abstract int getPriceOfItem(int _type, int _id);
		public abstract void CannotGetList(object result, int errorCode);
		public abstract void BuyInventory(int itemId, int price, int buyCount, bool inMayDropGear);
		public abstract void BuyInventory(int itemId, int price, int buyCount, bool inMayDropGear, Action successOK);
		public abstract void swiftBuy(int itemId, Action buyCallback);
		public abstract int getCurPriceOfItem(int _type, int _id);
		public abstract void buyNotEnough();
		public abstract bool IsInShopList(int itemId);
	}
}
