/*
 * Shows a troop unit's icon from the unit sprite and, when DrawName is set, its localized name to
 * the right; setting ID picks both.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A troop type that a gear skill acts on: its unit icon, and its name beside it when DrawName.
	[Serializable]
	public class TargetLabel : Label
	{
		public bool DrawName;
		public Label nameLabel;

		protected int m_id;

		public int ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
				useTile = true;
				tile = TextureMgr.instance().UnitSpt().GetTile("ui_" + value);
				if (nameLabel != null)
				{
					nameLabel.txt = KBN.Datas.getArString("unitName.u" + value);
				}
			}
		}

		public override void Init()
		{
			base.Init();
			if (nameLabel == null)
			{
				nameLabel = new Label();
			}
			nameLabel.mystyle.alignment = TextAnchor.MiddleLeft;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Rect keep = rect;
			if (DrawName)
			{
				// The icon shrinks to a square of the rect's height and the name takes the rest
				// past a 4-pixel gap: a 200 x 40 rect gives a 40 x 40 icon and a 156-wide name at
				// x + 44.
				rect = new Rect(keep.x, keep.y, keep.height, keep.height);
				nameLabel.rect = new Rect(keep.x + keep.height + 4, keep.y, keep.width - keep.height - 4, keep.height);
				nameLabel.Draw();
			}
			int ret = base.Draw();
			rect = keep;
			return ret;
		}
	}
}
