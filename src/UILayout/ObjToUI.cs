using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	// A UI object of the game as a piece of a layout: it takes the rectangle it is given.
	public class ObjToUI : UILayoutItem
	{
		private KBN.UIObject obj;

		public ObjToUI(KBN.UIObject obj)
		{
			this.obj = obj;
		}

		public KBN.UIObject Obj
		{
			get { return obj; }
		}

		public static ObjToUI Cast(KBN.UIObject obj)
		{
			return new ObjToUI(obj);
		}

		public override void Arrange(Rect area)
		{
			base.Arrange(area);
			if (obj != null)
				obj.rect = area;
		}

		public override void Collect(List<KBN.UIObject> list)
		{
			if (obj != null && !list.Contains(obj))
				list.Add(obj);
		}
	}
}
