using System;

namespace KBN
{
	// Lets the client's own code open and drive menus that live in the game scripts: the
	// game's MenuAccessorImpl registers itself as the Instance when it is created.
	[Serializable]
	public abstract class MenuAccessorBase
	{
		public static MenuAccessorBase Instance;

		public abstract void SwitchTabIndexInAcademyBuilding(int index);
		public abstract void AcademyBuildingChangeStartIndex(int index);
		public abstract void AllianceWallInputReturn();
		public abstract void AllianceWallInputHide();
		public abstract void OpenBarrackWithTab(int index);
		public abstract void BarrackMenuSwitchToTrainList(UIObject barrackMenu);
		public abstract void BarrackMenuOnDismissOK(UIObject barrackMenu);
		public abstract int GetBuildingMaxLevelForType(int buildType, int cityId);
		public abstract void OpenEventDialog();
		public abstract void OpenUniversalOffer();
		public abstract void LinkerHandleDefaultAction(string linkType, string param);
		public abstract void OpenMissionMenu(object param);
		public abstract void OpenPlayerSetting(Action closeCallback);
		public abstract void OpenPrivetorId();
		public abstract void OpenHelp();
		public abstract void SetPrivetorIdBIPosition(int biPos);
		public abstract void OpenInGameHelpFromTierLevelUp();
		public abstract void SetAllianceWallKeyboardHeight(string height);
	}
}
