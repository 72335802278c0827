/*
 * Ties a ToolBar to an array of pages and shows one page at a time. Init wires the toolbar's index
 * change to priv_onTabChanged and each page's title requests to OnSetTitle, then shows page 0. On
 * a tab change, OnTabChanged may pick the page by setting MappingIndex; if it does not, the page
 * with the tab's index is shown. Draw draws the toolbar only when there are two or more tab names,
 * then draws the current page.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Tabs (toolBar, named by ToolBarNames) over pages (Items): the page shown is MappingIndex,
	// the selected tab unless OnTabChanged maps tabs to pages itself.
	[Serializable]
	public class TabControl : UIObject
	{
		public ToolBar toolBar;
		public TabContentUIObject[] Items = new TabContentUIObject[0];

		[NonSerialized]
		public Action<string> OnSetTitle;
		[NonSerialized]
		public Action<int> OnTabChanged;

		protected int mappingIndex;
		/// <summary>
		/// Set by the MappingIndex setter. priv_onTabChanged clears it before calling OnTabChanged,
		/// to learn whether that handler chose a page.
		/// </summary>
		private bool pageSet;

		public string[] ToolBarNames
		{
			get
			{
				return toolBar != null ? toolBar.toolbarStrings : new string[0];
			}
			set
			{
				if (toolBar != null)
				{
					toolBar.toolbarStrings = value;
				}
			}
		}

		public int MappingIndex
		{
			get
			{
				return mappingIndex;
			}
			set
			{
				pageSet = true;
				mappingIndex = value;
				// Hides every page but the chosen one. An index outside Items hides them all, and
				// priv_current then returns null.
				for (int i = 0; i < Items.Length; i++)
				{
					if (Items[i] != null)
					{
						Items[i].SetVisible(i == mappingIndex);
					}
				}
			}
		}

		public override void Init()
		{
			base.Init();
			if (toolBar != null)
			{
				toolBar.Init();
				toolBar.indexChangedFunc = new Action<int>(priv_onTabChanged);
			}
			for (int i = 0; i < Items.Length; i++)
			{
				if (Items[i] != null)
				{
					Items[i].OnSetTitle = priv_setTitle;
					Items[i].Init();
				}
			}
			MappingIndex = 0;
		}

		private void priv_setTitle(string title)
		{
			if (OnSetTitle != null)
			{
				OnSetTitle(title);
			}
		}

		// A tab shows its own page unless OnTabChanged picks the page (MappingIndex) itself.
		// The page left is told it is no longer shown (OnInActive), the page shown that it is (OnSelect).
		private void priv_onTabChanged(int index)
		{
			TabContentUIObject before = priv_current();
			pageSet = false;
			if (OnTabChanged != null)
			{
				OnTabChanged(index);
			}
			if (!pageSet)
			{
				MappingIndex = index;
			}
			TabContentUIObject after = priv_current();
			if (after != before)
			{
				if (before != null)
				{
					before.OnInActive();
				}
				if (after != null)
				{
					after.OnSelect();
				}
			}
		}

		private TabContentUIObject priv_current()
		{
			if (mappingIndex < 0 || mappingIndex >= Items.Length)
			{
				return null;
			}
			return Items[mappingIndex];
		}

		public override void OnPush(object param)
		{
			if (toolBar != null)
			{
				toolBar.selectedIndex = 0;
			}
			// Pushing resets to the first tab and runs the full change path, so OnTabChanged may
			// remap it and the page hooks fire if the page shown changes.
			priv_onTabChanged(0);
			for (int i = 0; i < Items.Length; i++)
			{
				if (Items[i] != null)
				{
					Items[i].OnPush(param);
				}
			}
		}

		public virtual void OnPop()
		{
			for (int i = 0; i < Items.Length; i++)
			{
				if (Items[i] != null)
				{
					Items[i].OnPop();
				}
			}
		}

		public override void OnPopOver()
		{
			for (int i = 0; i < Items.Length; i++)
			{
				if (Items[i] != null)
				{
					Items[i].OnPopOver();
				}
			}
		}

		public override void Update()
		{
			TabContentUIObject page = priv_current();
			if (page != null)
			{
				page.Update();
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			if (toolBar != null && toolBar.toolbarStrings != null && toolBar.toolbarStrings.Length > 1)
			{
				toolBar.Draw();
			}
			TabContentUIObject page = priv_current();
			if (page != null)
			{
				page.Draw();
			}
			GUI.EndGroup();
			// Returns the selected tab index rather than a change flag.
			return toolBar != null ? toolBar.selectedIndex : 0;
		}
	}
}
