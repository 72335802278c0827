using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace KBN
{
	// Small helpers: a SHA-1 digest, a number in text, a rect grown about its center, a menu by name.
	public class UtilityTools
	{
		public static string ComputeSHA1HexStringFromString(string text, Encoding encoding)
		{
			if (encoding == null)
			{
				encoding = Encoding.UTF8;
			}
			using (SHA1 sha = SHA1.Create())
			{
				byte[] hash = sha.ComputeHash(encoding.GetBytes(text == null ? string.Empty : text));
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					sb.Append(hash[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}

		// The digits of the text as a number (0 when there are none).
		public static int GetNumberInt(string text)
		{
			return _Global.INT32(_Global.FilterStringToNumberStr(text));
		}

		public static Rect AmplifyRectByRatio(Rect rect, float ratio)
		{
			float w = rect.width * ratio;
			float h = rect.height * ratio;
			return new Rect(rect.center.x - w / 2f, rect.center.y - h / 2f, w, h);
		}

		// The open menu of that name, or null.
		public static object GetMenuObject(string menuName)
		{
			MenuMgr mgr = MenuMgr.getInstance();
			if (mgr == null || !mgr.hasMenuByName(menuName))
			{
				return null;
			}
			return mgr.getMenu(menuName);
		}
	}
}
