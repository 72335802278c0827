using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The combat boosts a march can take along (MarchBoostComplex): for a march type that fights,
	// one button an owned boost item (attack boosts 261..264, defence boosts 271..274) with its
	// name and count; a click hands the item id to the buff callback (the march menu adds it to
	// the march's buff items). A march type that does not fight shows none.
	[Serializable]
	public class MarchBoostCon : UIObject
	{
		public const float ROW_HEIGHT = 40f;

		public static readonly int[] BOOST_ITEMS = new int[] { 261, 262, 263, 264, 271, 272, 273, 274 };

		// Style of the buttons (prefab data); the buttons are made for the items shown.
		public Button buttonTemplate;

		[NonSerialized] protected List<Button> buttons = new List<Button>();
		[NonSerialized] protected List<int> itemIds = new List<int>();
		[NonSerialized] protected Action<string> buffCallback;
		[NonSerialized] protected int marchType;

		public List<int> ItemIds
		{
			get { return itemIds; }
		}

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(0f, 0f, 560f, 0f);
			buttons = new List<Button>();
			itemIds = new List<int>();
		}

		// The march types whose marches fight.
		protected virtual bool Fights(int type)
		{
			return type == MarchType.MARCH_TYPE_ATTACK || type == MarchType.MARCH_TYPE_RALLY_ATTACK
				|| type == MarchType.MARCH_TYPE_RALLY_JOIN || type == MarchType.MARCH_TYPE_WORLDBOSS;
		}

		public override void updateData(int martch_type)
		{
			marchType = martch_type;
			buttons = new List<Button>();
			itemIds = new List<int>();
			if (!Fights(martch_type))
			{
				rect.height = 0f;
				return;
			}
			for (int i = 0; i < BOOST_ITEMS.Length; i++)
			{
				int id = BOOST_ITEMS[i];
				long count = MyItems.instance().countForItem(id);
				if (count <= 0)
					continue;
				Button b = new Button();
				if (buttonTemplate != null)
					b.mystyle = buttonTemplate.mystyle;
				b.rect = new Rect(0f, itemIds.Count * ROW_HEIGHT, rect.width, ROW_HEIGHT);
				b.txt = MyItems.GetItemName(id) + " (" + count + ")";
				b.clickParam = id;
				b.OnClick = new Action<object>(onItem);
				buttons.Add(b);
				itemIds.Add(id);
			}
			rect.height = itemIds.Count * ROW_HEIGHT;
		}

		private void onItem(object param)
		{
			if (buffCallback != null)
				buffCallback(param.ToString());
		}

		public override void SetBuffCallback(Action<string> callback)
		{
			buffCallback = callback;
		}

		public override void Update()
		{
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			for (int i = 0; i < buttons.Count; i++)
				buttons[i].Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			buttons = new List<Button>();
			itemIds = new List<int>();
			rect.height = 0f;
		}
	}
}
