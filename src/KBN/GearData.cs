using System;
using System.Collections;
using System.Collections.Generic;

namespace KBN
{
	// The state of the gear (equipment) screens: the knight being dressed, the arm (equipment piece)
	// being looked at, their listeners and the menus to go back to. The game's GearData (global
	// namespace) holds the logic.
	[Serializable]
	public abstract class GearData
	{
		[NonSerialized]
		public static GearData singleton;

		// The highest tier the gacha level-up reaches (serverSetting.gearMaxTier).
		public int GachaLevelUpMaxTier;

		public abstract void Init();
		public abstract int GearLastTab { get; set; }
		public abstract int ArmLastTab { get; set; }
		public abstract int BlackSmithLastTab { get; set; }
		public abstract void SetGearPreMenu(string menu);
		public abstract string GetGearPreMenu();
		public abstract void SetGearNextMenu(string menu);
		public abstract string GetGearNextMenu();
		public abstract void SetArmPreMenu(string menu);
		public abstract string GetArmPreMenu();
		public abstract void SetKnightSequence();
		public abstract void AddArmListener(UIObject uiobject);
		public abstract void RemoveArmListener(UIObject uiobject);
		public abstract void ClearArmListener();
		public abstract int Experence { get; set; }
		public abstract object Arms { set; }
		public abstract void RemoveArm(Arm arm);
		public abstract UnityScript.Lang.Array GetArmArray();
		public abstract int CurrentArmIndex { get; set; }
		public abstract Arm CurrentArm { get; }
		public abstract void OnArmChanged(Arm o,Arm n);
		public abstract void OnExperenceChanged(int o, int n);
		public abstract bool ShiftNextArm();
		public abstract bool ShiftPreviousArm();
		public abstract Arm NextArm { get; }
		public abstract Arm PreviousArm { get; }
		public abstract void AddKnightListener(UIObject uiobject);
		public abstract void RemoveKnightListener(UIObject uiobject);
		public abstract void ClearKnightListener();
		public abstract Knight CurrentKnight { get; set; }
		public abstract void OnKnightChanged(Knight o, Knight n);
		public abstract void SetCurrentKnightID(int id);
		public abstract bool SetCurrentIndex(int index);
		public abstract bool ShiftNextKnight();
		public abstract bool ShiftPreviousKnight();
		public abstract Knight NextKnight { get; }
		public abstract Knight PreviousKnight { get; }
	}
}
