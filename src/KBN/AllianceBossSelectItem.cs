using System;
using UnityEngine;

namespace KBN
{
	// One of the two choice buttons of a leaderboard (alliance / player): drawn with the look of
	// its state; a click on the one not chosen calls OnClick.
	[Serializable]
	public class AllianceBossSelectItem : UIObject
	{
		public enum ItemState
		{
			SELECTED,
			UNSELECT,
			BOSS_SELECT,
			BOSS_SELECT_BACKGROUND
		}

		// The look of each state (set in the prefab).
		public Texture2D selectedBackground;
		public Texture2D unselectBackground;
		public Texture2D bossSelectBackground;
		public Texture2D bossUnselectBackground;

		public new Action OnClick;

		protected ItemState state = ItemState.UNSELECT;

		public bool isSelect
		{
			get { return state == ItemState.SELECTED || state == ItemState.BOSS_SELECT; }
		}

		public ItemState State
		{
			get { return state; }
		}

		public void SetState(ItemState newState)
		{
			state = newState;
			Texture2D background = null;
			switch (newState)
			{
			case ItemState.SELECTED:
				background = selectedBackground;
				break;
			case ItemState.UNSELECT:
				background = unselectBackground;
				break;
			case ItemState.BOSS_SELECT:
				background = bossSelectBackground;
				break;
			case ItemState.BOSS_SELECT_BACKGROUND:
				background = bossUnselectBackground;
				break;
			}
			if (background != null)
				mystyle.normal.background = background;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			if (GUI.Button(rect, txt, mystyle) && !isSelect && OnClick != null)
				OnClick();
			return 0;
		}
	}
}
