using System;

namespace KBN
{
	// Static entry to the menu accessor that the game registered (MenuAccessorBase.Instance).
	public static class MenuAccessor
	{
		public static void BarrackMenuSwitchToTrainList(UIObject barrackMenu)
		{
			MenuAccessorBase.Instance.BarrackMenuSwitchToTrainList(barrackMenu);
		}

		public static void BarrackMenuOnDismissOK(UIObject barrackMenu)
		{
			MenuAccessorBase.Instance.BarrackMenuOnDismissOK(barrackMenu);
		}

		public static void OpenPlayerSetting(Action closeCallback)
		{
			MenuAccessorBase.Instance.OpenPlayerSetting(closeCallback);
		}
	}
}
