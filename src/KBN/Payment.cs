using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The player's gems and the gem packages for sale (payments.php). Gems live in the seed
	// (player.gems, player.shadowGems): spending and gaining them updates the seed at once,
	// as the server does. A purchase goes to the server, which says whether it was paid.
	public class Payment
	{
		public const int ST_NORMAL = 0;
		public const int ST_POPULAR = 1;
		public const int ST_VALUABLE = 2;
		public const int ST_LIMIT = 3;

		// One gem package.
		public class PaymentElement
		{
			public int payoutId;
			public string itunesProductId = string.Empty;
			// The price as the store shows it ("$4.99").
			public string price = string.Empty;
			// The package's price point (gems bought), which offers and menus match on.
			public int currency;
			public string currencyCode = string.Empty;
			public string cents = "0";
			public int saleType;
			public string icon = string.Empty;
			public int bi;
			public string bonusDescription = string.Empty;
			public bool isTapJoy;
			public int gems;

			public static PaymentElement FromHash(HashObject h)
			{
				PaymentElement e = new PaymentElement();
				e.payoutId = _Global.INT32(h["payoutId"]);
				e.itunesProductId = _Global.GetString(h["itunes_productid"]);
				e.price = _Global.GetString(h["price"]);
				e.currency = _Global.INT32(h["currency"]);
				e.gems = h["gems"] != null ? _Global.INT32(h["gems"]) : e.currency;
				e.currencyCode = _Global.GetString(h["currencyCode"]);
				e.cents = h["cents"] != null ? _Global.GetString(h["cents"]) : "0";
				e.saleType = _Global.INT32(h["saleType"]);
				e.icon = _Global.GetString(h["icon"]);
				e.bi = _Global.INT32(h["bi"]);
				e.bonusDescription = _Global.GetString(h["bonusDescription"]);
				e.isTapJoy = _Global.INT32(h["isTapJoy"]) != 0;
				return e;
			}
		}

		// The offer that the payment menu puts first (payments.php type "notice").
		public class Notice
		{
			public int type;
			public int WorthBonus;
			public int rewardChestId;
			public int rewardValue;
			public int offerId;
			private int price;
			private long endTime;

			// The price point of the package the offer is on.
			public int pricePoint
			{
				get { return price; }
			}

			public long timeRemaining
			{
				get
				{
					long left = endTime - GameMain.unixtime();
					return left > 0 ? left : 0;
				}
			}

			public static Notice FromHash(HashObject h)
			{
				Notice n = new Notice();
				n.type = _Global.INT32(h["type"]);
				n.WorthBonus = _Global.INT32(h["worthBonus"]);
				n.rewardChestId = _Global.INT32(h["rewardChestId"]);
				n.rewardValue = _Global.INT32(h["rewardValue"]);
				n.offerId = _Global.INT32(h["offerId"]);
				n.price = _Global.INT32(h["pricePoint"]);
				n.endTime = _Global.INT64(h["endTime"]);
				return n;
			}
		}

		public static Payment singleton;
		public static int currentNoticeType;

		public Notice notice;
		public BlueLightData blueLightData = new BlueLightData();
		public bool buyMonthlyCardOk;
		// The products the Google Play store last reported (set when the store answers).
		public HashObject googlePlayProducts;

		protected List<PaymentElement> items = new List<PaymentElement>();
		protected Dictionary<int, PaymentElement> orders = new Dictionary<int, PaymentElement>();
		protected bool listLoaded;
		protected bool requesting;
		protected int buyingOfferId = -1;

		public static Payment instance()
		{
			if (singleton == null)
			{
				singleton = new Payment();
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
				{
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		public static void setCurNoticeType(int type)
		{
			currentNoticeType = type;
		}

		// The price the offer would cost without its bonus: price * (1 + worthBonus), worthBonus the
		// bonus in times the price (OfferItem shows it times 100 as a percent), keeping the price's
		// currency sign.
		public static string getOriginalPrice(string price, int worthBonus)
		{
			if (string.IsNullOrEmpty(price))
				return price;
			int start = -1;
			int end = -1;
			for (int i = 0; i < price.Length; i++)
			{
				if (char.IsDigit(price[i]) || (price[i] == '.' && start >= 0))
				{
					if (start < 0)
						start = i;
					end = i;
				}
				else if (start >= 0)
					break;
			}
			if (start < 0)
				return price;
			double value;
			if (!double.TryParse(price.Substring(start, end - start + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
				return price;
			double original = Math.Round(value * (1 + worthBonus), 2);
			return price.Substring(0, start) + original.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + price.Substring(end + 1);
		}

		// ---- gems ----

		protected HashObject PlayerSeed
		{
			get
			{
				HashObject seed = GameMain.instance().getSeed();
				return seed == null ? null : seed["player"];
			}
		}

		public long NormalGems
		{
			get
			{
				HashObject p = PlayerSeed;
				return p == null ? 0 : _Global.INT64(p["gems"]);
			}
		}

		public long ShadowGems
		{
			get
			{
				HashObject p = PlayerSeed;
				return p == null ? 0 : _Global.INT64(p["shadowGems"]);
			}
		}

		public long Gems
		{
			get { return NormalGems + ShadowGems; }
		}

		public long DisplayGems
		{
			get { return Gems; }
		}

		// Whether the player has the gems; if not, the game's not-enough-gems dialog tells so.
		public bool CheckGems(int gems)
		{
			if (Gems >= gems)
				return true;
			ErrorMgr.instance().OpenNoMoneyDialog(gems);
			return false;
		}

		private void setSeedGems(string key, long value)
		{
			HashObject p = PlayerSeed;
			if (p == null)
				return;
			if (p[key] == null)
				p[key] = new HashObject(value);
			else
				p[key].Value = value;
			// the chrome's gem count follows
			if (MenuMgr.instance != null && MenuMgr.instance.MainChrom != null)
				MenuMgr.instance.MainChrom.UpdateGems();
		}

		public void AddGems(int gems)
		{
			setSeedGems("gems", NormalGems + gems);
		}

		public void AddShadowGems(int gems)
		{
			setSeedGems("shadowGems", ShadowGems + gems);
		}

		public void SubtractGems(int gems)
		{
			SubtractGems(gems, true);
		}

		// Spends gems: the shadow (world) gems first when useShadowGems, then the bought ones.
		public void SubtractGems(int gems, bool useShadowGems)
		{
			long left = gems;
			if (useShadowGems)
			{
				long shadow = ShadowGems;
				long fromShadow = Math.Min(shadow, left);
				setSeedGems("shadowGems", shadow - fromShadow);
				left -= fromShadow;
			}
			setSeedGems("gems", Math.Max(0, NormalGems - left));
		}

		// ---- packages ----

		public void reqPaymentList(Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc, bool useCache, bool showLoading)
		{
			if (useCache && listLoaded)
			{
				if (okFunc != null)
					okFunc.Call(new object[0]);
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("type", "payouts");
			UnityNet.shortRequest("payments.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				setPaymentList(result["data"]);
				if (okFunc != null)
					okFunc.Call(new object[0]);
			}), new Action<string, string>(delegate(string msg, string code)
			{
				if (errorFunc != null)
					errorFunc.Call(new object[] { msg, code });
			}));
		}

		public void reqPaymentData()
		{
			reqPaymentList(null, null, false, false);
			reqNotice();
		}

		public void reqNotice()
		{
			WWWForm form = new WWWForm();
			form.AddField("type", "notice");
			UnityNet.shortRequest("payments.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				notice = result["notice"] == null ? null : Notice.FromHash(result["notice"]);
			}), null);
		}

		protected void setPaymentList(HashObject data)
		{
			items.Clear();
			object[] values = _Global.GetObjectValues(data);
			for (int i = 0; i < values.Length; i++)
			{
				HashObject h = values[i] as HashObject;
				if (h != null)
					items.Add(PaymentElement.FromHash(h));
			}
			items.Sort(delegate(PaymentElement a, PaymentElement b) { return a.currency.CompareTo(b.currency); });
			listLoaded = true;
		}

		public UnityScript.Lang.Array getPaymentItems()
		{
			UnityScript.Lang.Array a = new UnityScript.Lang.Array();
			for (int i = 0; i < items.Count; i++)
				a.Add(items[i]);
			return a;
		}

		// The packages the payment menu lists (all of them, cheapest first).
		public UnityScript.Lang.Array getPaymentListForShow(object list)
		{
			UnityScript.Lang.Array source = list as UnityScript.Lang.Array;
			if (source == null)
				return getPaymentItems();
			UnityScript.Lang.Array a = new UnityScript.Lang.Array();
			for (int i = 0; i < source.length; i++)
			{
				if (source[i] is PaymentElement)
					a.Add(source[i]);
			}
			return a;
		}

		public PaymentElement GetPaymentItem(string productId)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].itunesProductId == productId)
					return items[i];
			}
			return null;
		}

		// The cheapest package that gives at least gems.
		public PaymentElement GetOrderByGems(int gems)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].gems >= gems)
					return items[i];
			}
			return items.Count > 0 ? items[items.Count - 1] : null;
		}

		public PaymentElement getProductIdByCurrency(int pricePoint)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].currency == pricePoint)
					return items[i];
			}
			return null;
		}

		// The cheapest package of at least pricePoint.
		public PaymentElement getDBProductIdByCurrency(int pricePoint)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].currency >= pricePoint)
					return items[i];
			}
			return null;
		}

		public string getPriceByGems(int pricePoint)
		{
			PaymentElement e = getProductIdByCurrency(pricePoint);
			return e == null ? string.Empty : e.price;
		}

		public void AddOrderInfo(PaymentElement element)
		{
			if (element != null)
				orders[element.payoutId] = element;
		}

		public PaymentElement GetOrderInfo(int payoutId)
		{
			PaymentElement e;
			orders.TryGetValue(payoutId, out e);
			return e;
		}

		public bool IsBuyOffer()
		{
			return buyingOfferId >= 0;
		}

		public int GetPaymentOfferID()
		{
			return buyingOfferId;
		}

		public bool isTapjoyOpen()
		{
			HashObject seed = GameMain.instance().getSeed();
			return seed != null && _Global.INT32(seed["tapjoyOpen"]) != 0;
		}

		// Purchases are blocked for this player (seed paymentBlocked): tell the player and say so.
		public bool CheckBlockAndPopMessage()
		{
			HashObject seed = GameMain.instance().getSeed();
			if (seed == null || _Global.INT32(seed["paymentBlocked"]) == 0)
				return false;
			ErrorMgr.instance().PushError("", Datas.getArString("Error.PaymentBlocked"), true, Datas.getArString("Common.OK_Button"));
			return true;
		}

		public void PushPaymentMenu(int biType)
		{
			MenuMgr.getInstance().PushMenu("PaymentMenu", biType, "trans_zoomComp");
		}

		public void BuyItem(PaymentElement element)
		{
			BuyItem(element, null);
		}

		// Asks the server to sell the package; gems come only if the server says it was paid,
		// and then onPurchased runs.
		public void BuyItem(PaymentElement element, MulticastDelegate onPurchased)
		{
			if (element == null || CheckBlockAndPopMessage())
				return;
			AddOrderInfo(element);
			buyingOfferId = notice != null && notice.pricePoint == element.currency ? notice.offerId : -1;
			WWWForm form = new WWWForm();
			form.AddField("type", "buy");
			form.AddField("payoutid", element.payoutId);
			form.AddField("productid", element.itunesProductId);
			form.AddField("offerId", buyingOfferId);
			UnityNet.shortRequest("payments.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				buyingOfferId = -1;
				if (_Global.INT32(result["paid"]) != 0)
				{
					if (result["gems"] != null)
						setSeedGems("gems", _Global.INT64(result["gems"]));
					MenuMgr.getInstance().PushMessage(Datas.getArString("Payment.BuySuccess"));
					if (onPurchased != null)
						UnityNet.invoke(onPurchased, new object[0]);
				}
				else
				{
					ErrorMgr.instance().PushError("", Datas.getArString("Payment.NotPaid"), true, Datas.getArString("Common.OK_Button"));
				}
			}), new Action<string, string>(delegate(string msg, string code)
			{
				buyingOfferId = -1;
				ErrorMgr.instance().PushError("", msg, true, Datas.getArString("Common.OK_Button"));
			}));
		}

		// The server offers a package right away (seed update "pop_payment").
		public void DirectPurchaseItem(HashObject popPayment)
		{
			if (popPayment == null)
				return;
			PaymentElement e = PaymentElement.FromHash(popPayment);
			AddOrderInfo(e);
			MenuMgr.getInstance().PushMenu("DirectPurchaseDlg", e, "trans_zoomComp");
		}

		// The running offer ends when its time is up.
		public void updateQueue()
		{
			if (notice != null && notice.timeRemaining <= 0)
				notice = null;
		}

		public void Update()
		{
			updateQueue();
		}
	}
}
