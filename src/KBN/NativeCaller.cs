using System.Collections;
using System.Globalization;
using UnityEngine;

namespace KBN
{
	// The client's bridge to the phone's native side (store, sharing, ad and install tracking, the
	// native text box). On a platform without that side (the desktop player) it keeps what the
	// client set and answers from it, shows alerts as the game's own dialogs, and logs the calls
	// that only the native side would carry out.
	public class NativeCaller
	{
		public const int SHARE_FB = 1;
		public const int SHARE_TT = 2;
		public const int SHARE_EMAIL = 3;
		public const int SHARE_SMS = 4;

		private static string inputBoxText = string.Empty;
		private static int inputBoxMaxChars;
		private static Rect inputBoxRect;
		private static TouchScreenKeyboard keyboard;
		private static Hashtable shareLogins = new Hashtable();

		private static bool IsDevice
		{
			get
			{
				return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
			}
		}

		private static void Native(string call)
		{
			_Global.Log("[NativeCaller] " + call + (IsDevice ? string.Empty : " (no native side on this platform)"));
		}

		// ---- device ----

		// "key=value;..." pairs of the device (Datas.DeviceInfo.Initialize); none here.
		public static string GetDeviceInfo()
		{
			return string.Empty;
		}

		public static string GetUniqueId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public static string GetIMEI()
		{
			return string.Empty;
		}

		public static string GetIFAForIOS()
		{
			return string.Empty;
		}

		public static string GetGoogleAccountName()
		{
			return string.Empty;
		}

		public static string GetGCMRegistrationId()
		{
			return PlayerPrefs.GetString("KMP_DEVICE_TOKEN", string.Empty);
		}

		public static bool IsAllow24FPS()
		{
			return false;
		}

		public static bool IsSupportV3()
		{
			return false;
		}

		public static bool IsSMSServiceProvided()
		{
			return IsDevice;
		}

		public static void UpdateLimitedTracking()
		{
			Native("UpdateLimitedTracking");
		}

		// Files that the device's backup must keep.
		public static void PermanentCacheFiles(string filePath)
		{
			Native("PermanentCacheFiles " + filePath);
		}

		public static bool OnBackButtonPressed()
		{
			return false;
		}

		// ---- native text box: on a device it is the phone's keyboard (TouchScreenKeyboard) ----

		public static void ShowInputBoxAt(float x, float y, float width, float height, int guid)
		{
			inputBoxRect = new Rect(x, y, width, height);
			if (IsDevice && keyboard == null)
			{
				keyboard = TouchScreenKeyboard.Open(inputBoxText);
			}
		}

		public static void ChangeInputBoxAt(float x, float y, float width, float height)
		{
			inputBoxRect = new Rect(x, y, width, height);
		}

		public static void HideInputBox()
		{
			GetInputBoxText();
			if (keyboard != null)
			{
				keyboard.active = false;
				keyboard = null;
			}
		}

		public static void SetInputBoxText(string text)
		{
			inputBoxText = text == null ? string.Empty : text;
			if (inputBoxMaxChars > 0 && inputBoxText.Length > inputBoxMaxChars)
			{
				inputBoxText = inputBoxText.Substring(0, inputBoxMaxChars);
			}
			if (keyboard != null)
			{
				keyboard.text = inputBoxText;
			}
		}

		// What the box holds: what was typed on the keyboard while it is up.
		public static string GetInputBoxText()
		{
			if (keyboard != null)
			{
				string typed = keyboard.text;
				if (keyboard.done)
				{
					keyboard = null;
				}
				SetInputBoxText(typed);
			}
			return inputBoxText;
		}

		public static void SetInputBoxMaxChars(int max)
		{
			inputBoxMaxChars = max;
		}

		// ---- store ----

		// A product's price and name as the store lists them. The store's product list
		// (GameMain.valideProducts) carries the ids only: the game's package of that product
		// (payments.php) gives its price and its description.
		public static double GetCents(string productId)
		{
			Payment.PaymentElement item = Payment.instance().GetPaymentItem(productId);
			double cents;
			if (item == null || !double.TryParse(item.cents, NumberStyles.Float, CultureInfo.InvariantCulture, out cents))
			{
				return 0;
			}
			return cents;
		}

		public static string GetNames(string productId)
		{
			Payment.PaymentElement item = Payment.instance().GetPaymentItem(productId);
			return item == null ? string.Empty : item.bonusDescription;
		}

		public static void GetPurchase()
		{
			Native("GetPurchase");
		}

		public static void RecoverBuyObserver()
		{
			Native("RecoverBuyObserver");
		}

		public static void Confirm(string confirmKey)
		{
			Native("Confirm " + confirmKey);
		}

		public static void RechargeFinished(string transactionId, string currencyAmount, string currencyType, string payChannel, string goodId, int status)
		{
			Native("RechargeFinished " + transactionId + " " + status);
		}

		public static void AdwordsTrackPurchase(string productId, string names, double cents)
		{
			Native("AdwordsTrackPurchase " + productId);
		}

		public static void MobileAppTrackerPaymentEvent()
		{
			Native("MobileAppTrackerPaymentEvent");
		}

		// ---- sharing ----

		public static bool IsShareLogin(int type)
		{
			return shareLogins.ContainsKey(type);
		}

		public static string GetShareLoginName(int type)
		{
			object name = shareLogins[type];
			return name == null ? string.Empty : (string)name;
		}

		public static void LoginShare(int type)
		{
			Native("LoginShare " + type);
			if (IsDevice)
			{
				return;
			}
			MenuMgr.getInstance().sendNotification("ShareLogInFailed", "no share service");
		}

		public static void LogoutShare(int type)
		{
			shareLogins.Remove(type);
		}

		public static void SendShareStatus(string msg, int type)
		{
			Native("SendShareStatus " + type + " " + msg);
		}

		// ---- game services, ads, tracking ----

		public static bool IsSignInGameServices()
		{
			return false;
		}

		public static void AuthehticatLocalUser()
		{
			Native("AuthehticatLocalUser");
		}

		public static void SetRoleLevel(int level, string roleId)
		{
			Native("SetRoleLevel " + roleId + " " + level);
		}

		public static void RoleLogout(string roleId)
		{
			Native("RoleLogout " + roleId);
		}

		public static void Chartboost(Hashtable keys)
		{
			Native("Chartboost");
		}

		public static void RequestTapjoyConnect(Hashtable keys)
		{
			Native("RequestTapjoyConnect");
		}

		public static void ShowTapJoyOffers()
		{
			Native("ShowTapJoyOffers");
		}

		public static void InitMobileAppTracker(Hashtable keys)
		{
			Native("InitMobileAppTracker");
		}

		// ---- rater alert (the game's confirm dialog stands in for the native alert) ----

		public static void OpenRaterAlert(string title, string content, string ok, string later, string never, string version, string url, string userCode)
		{
			openRater(title, content, url);
		}

		public static void OpenRaterAlertNew(string title, string content, string ok, string skip, string comment, string version, string url, string userCode)
		{
			openRater(title, content, url);
		}

		private static void openRater(string title, string content, string url)
		{
			MenuMgr.getInstance().PushConfirmDialog(content, title, delegate(object param)
			{
				MenuMgr.getInstance().PopMenu(string.Empty);
				if (!string.IsNullOrEmpty(url))
				{
					Application.OpenURL(url);
				}
			}, null);
		}
	}
}
