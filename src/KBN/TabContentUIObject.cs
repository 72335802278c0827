/*
 * Base of a tab page. Every hook here does nothing until a subclass overrides it. The only working
 * piece is SetTitle, which passes a title to whatever handler the owning TabControl put in
 * OnSetTitle.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The page of one tab of a TabControl; it may set the menu title through OnSetTitle.
	[Serializable]
	public partial class TabContentUIObject : UIObject
	{
		/// <summary>
		/// Not serialized, so the handler is only set at run time; TabControl.Init sets it for each
		/// of its pages.
		/// </summary>
		[NonSerialized]
		public Action<string> OnSetTitle;

		public virtual void OnPop()
		{
		}

		protected void SetTitle(string title)
		{
			// With no handler set, the title is dropped without notice.
			if (OnSetTitle != null)
			{
				OnSetTitle(title);
			}
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		public virtual void OnExperenceChanged(int o, int n)
		{
		}

		/// <summary>
		/// TabControl calls OnSelect on the page it starts showing and OnInActive on the one it
		/// stops showing, and only when the page shown actually changes.
		/// </summary>
		public virtual void OnSelect()
		{
		}

		public virtual void Hilighten()
		{
		}

		public virtual void Darken()
		{
		}

		public virtual void OnInActive()
		{
		}

		public virtual void UpdateKnightInfo()
		{
		}

		public virtual void UpdateKnightBaseInfo()
		{
		}

		public virtual void OnShareBtnClick()
		{
		}

		public virtual void startShare()
		{
		}

		public virtual void endShare()
		{
		}

		public virtual void InitMount()
		{
		}

		public virtual void UpdateMount()
		{
		}

		public virtual void DrawMount()
		{
		}

		public virtual void DrawOthers()
		{
		}

		public virtual void UpdateData()
		{
		}

		public virtual void UpdateItemData()
		{
		}

		public virtual void OnAction(KBN.GestureManager.GestureEventType type, object time)
		{
		}

		public virtual void OnStrengthenItemGesture(KBN.GestureManager.GestureEventType type, System.Collections.Generic.List<global::ITouchable> touchables, object time)
		{
		}

		public virtual void OnCurrentKnightChanged(Knight o, Knight n)
		{
		}

		public virtual void OnButtonClicked(ArmSkillButton button)
		{
		}

		public virtual void OnButtonMove(ArmSkillButton button)
		{
		}

		public virtual void OnButtonRelease(ArmSkillButton button)
		{
		}

		// Overridden with the screen's own type (covariant return).
		public virtual object StoneSelect
		{
			get
			{
				return null;
			}
		}

		public virtual object ArmSelect
		{
			get
			{
				return null;
			}
		}
	}
}
