using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The gear screens' piece picker: an arc of the six gear kinds (arcSelectControl) above a scroll
	// list of the pieces of the chosen kind (weaponsView, whose item template the screen set, one
	// GearScrollViewItem a piece). MAIN_WEAPON lists the pieces the current knight does not wear
	// (the equipment screen), CurrentArms every piece of the kind but the one being raised (the upgrade screen).
	// GearListDelegate, when set, gives the pieces instead of the gear storage (the tutorial).
	public class GearArmSelect
	{
		public enum ArmsState
		{
			MAIN_WEAPON,
			CurrentArms
		}

		private const int MinRows = 5;

		public ArcSelectControl arcSelectControl;
		public ScrollList weaponsView;
		public Comparison<Arm> sortFunction;
		public Action<int> OnSelect;
		public ArmsState ArmsType = ArmsState.MAIN_WEAPON;
		public bool ShowRedRect;
		public Func<List<Arm>> GearListDelegate;

		private int mCurrentType = 1;
		private int[] mArcIndexToCategory;
		private bool willToTop;
		private bool disableInput;

		public void Init()
		{
			mArcIndexToCategory = new int[Knight.ARM_SLOTS];
			for (int i = 0; i < mArcIndexToCategory.Length; i++)
			{
				mArcIndexToCategory[i] = i + 1;
			}
			willToTop = false;
			if (arcSelectControl != null)
			{
				arcSelectControl.Init();
				arcSelectControl.OnTouchEnd = OnTouchEnd;
			}
			SetArmType(mCurrentType);
		}

		public int CurrentType
		{
			get
			{
				return mCurrentType;
			}
		}

		public bool Reset
		{
			set
			{
				willToTop = value;
			}
		}

		public bool DisableInput
		{
			set
			{
				disableInput = value;
			}
		}

		public void SetArmType(int type)
		{
			mCurrentType = type;
			if (mArcIndexToCategory == null || arcSelectControl == null)
			{
				return;
			}
			for (int i = 0; i < mArcIndexToCategory.Length; i++)
			{
				if (mArcIndexToCategory[i] == type)
				{
					arcSelectControl.SetCurrentItem(i);
					break;
				}
			}
		}

		private List<Arm> priv_getArms()
		{
			List<Arm> source;
			if (GearListDelegate != null)
			{
				source = GearListDelegate();
			}
			else
			{
				source = GearManager.Instance().GearWeaponry.GetArms();
			}
			Knight knight = GearData.singleton == null ? null : GearData.singleton.CurrentKnight;
			List<Arm> arms = new List<Arm>();
			for (int i = 0; i < source.Count; i++)
			{
				Arm arm = source[i];
				if (arm == null || arm.Category != mCurrentType)
				{
					continue;
				}
				if (ArmsType == ArmsState.MAIN_WEAPON && knight != null && knight.GetArm(arm.Category) == arm)
				{
					continue;
				}
				// the piece being raised is not among the pieces to feed it, nor a piece a knight wears or
				// one locked (a feed cannot take them)
				if (ArmsType == ArmsState.CurrentArms && (arm.IsArmed || arm.Locked || GearData.singleton != null && GearData.singleton.CurrentArm == arm))
				{
					continue;
				}
				arm.Tag.isRed = ShowRedRect && knight != null && !GearManager.Instance().CanPutArm(arm, knight);
				arms.Add(arm);
			}
			return arms;
		}

		// Lists the pieces of the current kind again (sorted; blank rows fill a short list).
		public void UpdateCurrent()
		{
			if (weaponsView == null)
			{
				return;
			}
			List<Arm> arms = priv_getArms();
			if (sortFunction != null)
			{
				arms.Sort(sortFunction);
			}
			int num = arms.Count >= MinRows ? arms.Count + 1 : MinRows;
			for (int i = arms.Count; i < num; i++)
			{
				arms.Add(null);
			}
			if (willToTop)
			{
				weaponsView.ResetPos();
				willToTop = false;
			}
			weaponsView.SetData(arms);
			weaponsView.Update();
		}

		private void OnTouchEnd(int index)
		{
			int type = mArcIndexToCategory[index];
			if (type == mCurrentType)
			{
				return;
			}
			SetArmType(type);
			willToTop = true;
			UpdateCurrent();
			if (OnSelect != null)
			{
				OnSelect(index);
			}
		}

		public void Update()
		{
			if (arcSelectControl != null)
			{
				arcSelectControl.Update();
			}
		}

		public void Draw()
		{
			if (arcSelectControl == null)
			{
				return;
			}
			arcSelectControl.DisableInput = NewFteMgr.Instance().IsDoingFte || disableInput;
			arcSelectControl.Draw();
		}

		public void Stop()
		{
			if (arcSelectControl != null)
			{
				arcSelectControl.Stop();
			}
		}

		public void OnPopOver()
		{
			weaponsView = null;
			if (arcSelectControl != null)
			{
				arcSelectControl.OnPopOver();
			}
		}
	}
}
