using System;
using UnityEngine;

namespace KBN
{
	// Base of the menu frame rate report (the global UIBIMgr component derives from it): it
	// counts the slow seconds of each menu on show and sends them to the server.
	[Serializable]
	public abstract class UIBIMgr : MonoBehaviour
	{
		// The one UIBIMgr: the subclass creates and registers it in its getInstance.
		public static UIBIMgr Instance;

		// The game's UIBIMgr creates itself on first use.
		public static UIBIMgr getInstance()
		{
			return global::UIBIMgr.getInstance();
		}

		public abstract void Start();
		public abstract void Update();
		public abstract void OnMenuPush(string menuName);
		public abstract void OnMenuPop(string menuName);
		public abstract void OnGameOver();
		public abstract void OnDestroy();
		public abstract void WriteToFile(string content);
		public abstract string ReadFile();
	}
}
