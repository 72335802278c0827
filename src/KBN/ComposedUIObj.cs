using System;
using UnityEngine;

namespace KBN
{
	// A widget made of other widgets: the fixed children of its prefab (component) and the
	// ones added at run time (newComponent), drawn inside its rect in that order.
	[Serializable]
	public partial class ComposedUIObj : UIObject
	{
		/// <summary>
		/// The fixed children are drawn and updated before newComponent.
		/// </summary>
		public UIObject[] component = new UIObject[0];

		[NonSerialized]
		public System.Collections.Generic.List<UIObject> newComponent = new System.Collections.Generic.List<UIObject>();

		// Shown or not (the same as visible): a hidden one is neither laid out nor drawn.
		public new bool show
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public int numUIObject
		{
			get
			{
				return newComponent.Count;
			}
		}

		public virtual object dataProvider
		{
			get
			{
				return newComponent;
			}
			set
			{
				clearUIObject();
				// Any value that is not a script Array leaves the list empty. Non-UIObject entries
				// are skipped, and addUIObject drops duplicates.
				UnityScript.Lang.Array items = value as UnityScript.Lang.Array;
				if (items == null)
				{
					return;
				}
				for (int i = 0; i < items.Count; i++)
				{
					UIObject obj = items[i] as UIObject;
					if (obj != null)
					{
						addUIObject(obj);
					}
				}
				reLayout();
			}
		}

		public virtual void Init(ListItem item)
		{
			Init();
		}

		// An object already held stays where it is (AllianceDetail adds its description again on
		// each alliance it shows).
		public override void addUIObject(UIObject obj)
		{
			if (obj == null || newComponent.Contains(obj))
			{
				return;
			}
			newComponent.Add(obj);
		}

		public virtual void UnshiftUIObject(UIObject obj)
		{
			if (obj == null)
			{
				return;
			}
			// No duplicate check and no relayout here; call reLayout afterwards.
			newComponent.Insert(0, obj);
		}

		public virtual UIObject shiftUIObject()
		{
			if (newComponent.Count == 0)
			{
				return null;
			}
			UIObject first = newComponent[0];
			newComponent.RemoveAt(0);
			return first;
		}

		public virtual void removeUIObject(UIObject obj)
		{
			newComponent.Remove(obj);
		}

		public override void clearUIObject()
		{
			newComponent.Clear();
		}

		// Empties the list of added children; with destroyItems they are destroyed too (copies
		// made for it), with clearFixed the prefab's fixed children go as well.
		public virtual void clearUIObject(bool destroyItems, bool clearFixed)
		{
			// Destroyed before the list is cleared, which drops the references.
			if (destroyItems)
			{
				for (int i = 0; i < newComponent.Count; i++)
				{
					UIObject.TryDestroy(newComponent[i]);
				}
			}
			clearUIObject();
			if (clearFixed)
			{
				component = new UIObject[0];
			}
		}

		// The objects added at run time, as the script array callers read them.
		public UnityScript.Lang.Array getUIObject()
		{
			UnityScript.Lang.Array a = new UnityScript.Lang.Array();
			for (int i = 0; i < newComponent.Count; i++)
				a.Add(newComponent[i]);
			return a;
		}

		public UIObject getUIObjectAt(int index)
		{
			if (index < 0 || index >= newComponent.Count)
			{
				return null;
			}
			return newComponent[index];
		}

		// The child whose game object has this name. A prefab that came without it (a blank
		// placeholder) gets a blank one that it keeps: a Button for ids starting "btn", else a Label.
		public UIObject getChildByID(string id)
		{
			if (component == null)
			{
				component = new UIObject[0];
			}
			for (int i = 0; i < component.Length; i++)
			{
				if (component[i] != null && component[i].name == id)
				{
					return component[i];
				}
			}
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj != null && obj.name == id)
				{
					return obj;
				}
			}
			// An empty id that matches nothing returns null and creates nothing.
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			GameObject child = new GameObject(id);
			UIObject made = id.StartsWith("btn") ? (UIObject)child.AddComponent<Button>() : (UIObject)child.AddComponent<Label>();
			// The array grows by one and keeps the new child, so a later call finds it instead of
			// making another.
			UIObject[] grown = new UIObject[component.Length + 1];
			for (int i = 0; i < component.Length; i++)
			{
				grown[i] = component[i];
			}
			grown[component.Length] = made;
			component = grown;
			return made;
		}

		// Stacks the added children one under the other.
		public virtual void AutoLayout()
		{
			reLayout();
		}

		public virtual void reLayout()
		{
			// Only added children are stacked, starting at the top of this rect. Heights 30 and 40
			// give y = 0 and 30. Null entries take no space.
			float y = 0;
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj == null)
				{
					continue;
				}
				obj.rect.y = y;
				y += obj.rect.height;
			}
		}

		public virtual void updateItemData()
		{
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj != null)
				{
					obj.updateData();
				}
			}
		}

		public override void Update()
		{
			if (component == null)
			{
				component = new UIObject[0];
			}
			for (int i = 0; i < component.Length; i++)
			{
				if (component[i] != null)
				{
					component[i].Update();
				}
			}
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj != null)
				{
					obj.Update();
				}
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				// -1 means hidden, 0 means drawn.
				return -1;
			}
			Color oldColor = prot_beginAlpha();
			// Children draw inside the group, so their rects are relative to this rect's corner.
			GUI.BeginGroup(rect);
			DrawItem();
			GUI.EndGroup();
			prot_endAlpha(oldColor);
			// Runs after EndGroup, outside the group's offset.
			prot_calcScreenRect();
			return 0;
		}

		public virtual void DrawItem()
		{
			if (component == null)
			{
				component = new UIObject[0];
			}
			for (int i = 0; i < component.Length; i++)
			{
				if (component[i] != null)
				{
					component[i].Draw();
				}
			}
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj != null)
				{
					obj.Draw();
				}
			}
		}

		public override void OnPopOver()
		{
			for (int i = 0; i < newComponent.Count; i++)
			{
				UIObject obj = newComponent[i];
				if (obj != null)
				{
					obj.OnPopOver();
				}
			}
			// Children get OnPopOver before the base.
			base.OnPopOver();
		}

		// Hooks that first-commit subclasses override (the base has nothing to add).

		protected object _menuHead;
		public virtual object MenuHead
		{
			set
			{
				_menuHead = value;
			}
		}


		public virtual void toolBarTypes_SelectedIndex_Changed(int index)
		{
		}

		public virtual void ResetAndShowRanking(HashObject groupRewardsHo)
		{
		}

		public virtual void ResetAndShowAll(HashObject groupRewardsHo, HashObject scoreRewardsHo, string prizeType)
		{
		}

		public virtual void ShowRank(UnityScript.Lang.Array listData)
		{
		}

		public virtual void setPage(int cur, int total)
		{
		}

		public virtual void SetRankList(int cur, int total, UnityScript.Lang.Array listData)
		{
		}

		public virtual bool checkWorldBossOverMarch()
		{
			return false;
		}

		public virtual void UpdateItems()
		{
		}

		public virtual void close()
		{
		}

		public virtual void OnShow(object param)
		{
		}

		public virtual void DrawBackGround()
		{
		}

		public virtual void showReportDetail(object head)
		{
		}

		public virtual void ShowContent(bool b)
		{
		}

		public virtual void setRectHeight(int hgt)
		{
		}

		public virtual void Init(HashObject data, HashObject[] rankData)
		{
		}

		public virtual void setAllianceInfo(AllianceVO avo)
		{
		}
	}
}
