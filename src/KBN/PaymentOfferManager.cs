/*
 * Keeps one shared list of store offers and the player's paying status, rebuilt whole from the
 * seed's activity table by UpdateDataWithHashObject. That method also sorts the offers by priority
 * then id and asks GameMain to show the first pop-up offer. The query methods walk that sorted
 * list and keep only live offers, those with purchases left and an end time of 0 or still ahead,
 * so each result inherits the sort order. ClearInstance drops the shared object, and the next
 * Instance call builds an empty one with PayingBeginner status.
 */
using System.Collections.Generic;

namespace KBN
{
	// The store's special offers and the player's paying status, from the seed's "activity":
	//   { payingStatus, offers: { "<id>": offer (PaymentOfferData.FromHashObject) } }
	public class PaymentOfferManager
	{
		public enum PayingStatusType
		{
			PayingBeginner = 0,
			PayingStatus_Paying = 1,
			TimeRemaining = 2,
			MONTH_CARD = 3
		}

		private static PaymentOfferManager instance;

		private List<PaymentOfferData> offers = new List<PaymentOfferData>();
		private PayingStatusType payingStatus = PayingStatusType.PayingBeginner;

		public static PaymentOfferManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PaymentOfferManager();
				}
				return instance;
			}
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		public PayingStatusType PayingStatus
		{
			get
			{
				return payingStatus;
			}
		}

		public void UpdateDataWithHashObject(HashObject activity)
		{
			// A null table leaves the previous status and offers as they were.
			if (object.ReferenceEquals(activity, null))
			{
				return;
			}
			payingStatus = (PayingStatusType)_Global.INT32(activity["payingStatus"]);
			// Cleared before refilling, so an offer absent from the new table disappears; values
			// in offers that are not a HashObject are skipped.
			offers.Clear();
			object[] list = _Global.GetObjectValues(activity["offers"]);
			for (int i = 0; i < list.Length; i++)
			{
				HashObject o = list[i] as HashObject;
				if (o != null)
				{
					offers.Add(PaymentOfferData.FromHashObject(o));
				}
			}
			offers.Sort(delegate(PaymentOfferData a, PaymentOfferData b)
			{
				// Ascending priority, ties broken by id: offers with priority 1 id 9, priority 2
				// id 3 and priority 1 id 7 sort to ids 7, 9, 3.
				return a.offerPriority != b.offerPriority ? a.offerPriority.CompareTo(b.offerPriority) : a.Id.CompareTo(b.Id);
			});
			// an offer that pops up by itself shows a little after the game is on (once a day)
			PaymentOfferData[] pop = GetPopOfferDatas();
			global::GameMain game = GameMain.instance() as global::GameMain;
			// Without a GameMain of this type the offers are still stored; only the pop-up is not
			// started.
			if (pop.Length > 0 && game != null)
			{
				game.StartCoroutine(game.DelayToShowPaymentOfferIfAny(pop[0]));
			}
		}

		private bool isLive(PaymentOfferData d)
		{
			// An EndTime equal to the current time already counts as ended.
			return d.SurplusTimes > 0 && (d.EndTime == 0 || d.EndTime > GameMain.unixtime());
		}

		public bool IsHaveOffer()
		{
			for (int i = 0; i < offers.Count; i++)
			{
				if (isLive(offers[i]))
				{
					return true;
				}
			}
			return false;
		}

		public PaymentOfferData GetPaymentOfferDataById(int offerId)
		{
			for (int i = 0; i < offers.Count; i++)
			{
				if (offers[i].Id == offerId)
				{
					return offers[i];
				}
			}
			return null;
		}

		public void RemovePaymentOfferByOfferId(int offerId)
		{
			PaymentOfferData d = GetPaymentOfferDataById(offerId);
			if (d != null)
			{
				offers.Remove(d);
			}
		}

		// One purchase of the offer is used up.
		public void UpdateSurplusTimes(int offerId)
		{
			PaymentOfferData d = GetPaymentOfferDataById(offerId);
			// Stops at zero, where the offer stops being live.
			if (d != null && d.SurplusTimes > 0)
			{
				d.SurplusTimes--;
			}
		}

		// The offer shown on the store's banner: the live one with the lowest display position.
		public PaymentOfferData GetDisplayDataByDisplayPosition()
		{
			PaymentOfferData best = null;
			for (int i = 0; i < offers.Count; i++)
			{
				PaymentOfferData d = offers[i];
				// Positions of 0 or less never win; on equal positions the strict < keeps the
				// earlier offer in sorted order.
				if (d.displayPosition > 0 && isLive(d) && (best == null || d.displayPosition < best.displayPosition))
				{
					best = d;
				}
			}
			return best;
		}

		public UnityScript.Lang.Array GetPaymentList()
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			for (int i = 0; i < offers.Count; i++)
			{
				if (isLive(offers[i]))
				{
					list.Add(offers[i]);
				}
			}
			return list;
		}

		// The live offers of one page (priority).
		public UnityScript.Lang.Array GetPaymentListByPriority(int priority)
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			for (int i = 0; i < offers.Count; i++)
			{
				if (offers[i].offerPriority == priority && isLive(offers[i]))
				{
					list.Add(offers[i]);
				}
			}
			return list;
		}

		// One page (OfferCategoryData) for each priority that has live offers.
		public UnityScript.Lang.Array GetOfferCategoryList()
		{
			UnityScript.Lang.Array list = new UnityScript.Lang.Array();
			List<int> seen = new List<int>();
			for (int i = 0; i < offers.Count; i++)
			{
				PaymentOfferData d = offers[i];
				if (isLive(d) && !seen.Contains(d.offerPriority))
				{
					// Because offers are sorted by priority, the pages come out in ascending
					// priority, one per value.
					seen.Add(d.offerPriority);
					list.Add(new OfferCategoryData(d.offerPriority));
				}
			}
			return list;
		}

		// The live offers that pop up by themselves.
		public PaymentOfferData[] GetPopOfferDatas()
		{
			List<PaymentOfferData> list = new List<PaymentOfferData>();
			for (int i = 0; i < offers.Count; i++)
			{
				if (offers[i].popup && isLive(offers[i]))
				{
					list.Add(offers[i]);
				}
			}
			return list.ToArray();
		}
	}
}
