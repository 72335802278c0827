using UnityEngine;

namespace KBN
{
	// One error message waiting in ErrorMgr's queue: what the dialog says and does.
	public class Error
	{
		public string title = string.Empty;
		public string errorMsg = string.Empty;
		public string btnName = string.Empty;
		public System.MulticastDelegate action;
		public Rect rect;
		public bool closeAble = true;
	}
}
