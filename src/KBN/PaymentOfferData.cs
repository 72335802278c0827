/*
 * Holds one store offer as plain public fields, filled in one pass by FromHashObject from a seed
 * entry. PaymentOfferManager keeps a list of these, decides from SurplusTimes and EndTime whether
 * one is live, and uses offerPriority, displayPosition and popup to pick which ones to show.
 */
namespace KBN
{
	// A special offer of the store (the seed's "activity" offers).
	public class PaymentOfferData
	{
		public int Id;
		/// <summary>
		/// Strings start empty, so an instance built with new and never filled has no null strings.
		/// </summary>
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public string BannerDesc = string.Empty;
		public int Type;
		/// <summary>
		/// Read as 64-bit; PaymentOfferManager treats 0 as no end and otherwise compares it with
		/// GameMain.unixtime().
		/// </summary>
		public long EndTime;
		/// <summary>
		/// Purchases left: an offer counts as live only while this is above zero, and
		/// UpdateSurplusTimes lowers it by one.
		/// </summary>
		public int SurplusTimes;
		public bool IsMonthlyCard;
		public int RewardChestId;
		public int RewardChestValue;
		public int RewardChestValuePercentage;
		public int PricePoint;
		public int PricePointType;
		public int WorthBonus;
		public int offerWorth;
		public string OfferPictureName = string.Empty;
		public string OfferImageName = string.Empty;
		public int offerLabel;
		public int day;
		/// <summary>
		/// Kept as the seed's HashObject, not read into fields here.
		/// </summary>
		public HashObject subItems;
		public bool IsBuyDirect;
		public string itunesProductId = string.Empty;
		public string payoutId = string.Empty;
		public int offerPriority;
		public int displayPosition;
		public bool popup;

		// An offer of the seed: { id, name, desc, bannerDesc, type, endTime, surplusTimes, isMonthlyCard,
		// rewardChestId, rewardChestValue, rewardChestValuePercentage, pricePoint, pricePointType,
		// worthBonus, offerWorth, pictureName, imageName, label, day, subItems, buyDirect,
		// itunesProductId, payoutId, priority, displayPosition, popup }
		public static PaymentOfferData FromHashObject(HashObject o)
		{
			PaymentOfferData d = new PaymentOfferData();
			d.Id = _Global.INT32(o["id"]);
			d.Name = _Global.GetString(o["name"]);
			d.Desc = _Global.GetString(o["desc"]);
			d.BannerDesc = _Global.GetString(o["bannerDesc"]);
			d.Type = _Global.INT32(o["type"]);
			d.EndTime = _Global.INT64(o["endTime"]);
			d.SurplusTimes = _Global.INT32(o["surplusTimes"]);
			d.IsMonthlyCard = _Global.GetBoolean(o["isMonthlyCard"]);
			d.RewardChestId = _Global.INT32(o["rewardChestId"]);
			d.RewardChestValue = _Global.INT32(o["rewardChestValue"]);
			d.RewardChestValuePercentage = _Global.INT32(o["rewardChestValuePercentage"]);
			d.PricePoint = _Global.INT32(o["pricePoint"]);
			d.PricePointType = _Global.INT32(o["pricePointType"]);
			d.WorthBonus = _Global.INT32(o["worthBonus"]);
			d.offerWorth = _Global.INT32(o["offerWorth"]);
			// Several fields take seed keys with other names: pictureName, imageName, label,
			// buyDirect and priority.
			d.OfferPictureName = _Global.GetString(o["pictureName"]);
			d.OfferImageName = _Global.GetString(o["imageName"]);
			d.offerLabel = _Global.INT32(o["label"]);
			d.day = _Global.INT32(o["day"]);
			d.subItems = o["subItems"];
			d.IsBuyDirect = _Global.GetBoolean(o["buyDirect"]);
			d.itunesProductId = _Global.GetString(o["itunesProductId"]);
			d.payoutId = _Global.GetString(o["payoutId"]);
			d.offerPriority = _Global.INT32(o["priority"]);
			d.displayPosition = _Global.INT32(o["displayPosition"]);
			d.popup = _Global.GetBoolean(o["popup"]);
			return d;
		}
	}
}
