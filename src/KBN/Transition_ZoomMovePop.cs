using System;
using UnityEngine;

namespace KBN
{
	// Pop-up transition of a menu shown in a PopMenuComponent: it grows from the point given
	// by SetStartPos (the screen centre when none) to its own rect, and shrinks back there
	// when popped.
	[Serializable]
	public class Transition_ZoomMovePop : Transition_ZoomPop
	{
		protected override void priv_apply(UIObject obj, Rect target, float scale)
		{
			if (obj == null)
			{
				return;
			}
			if (startPos == Vector2.zero)
			{
				base.priv_apply(obj, target, scale);
				return;
			}
			Menu menu = obj as Menu;
			float centerX = Mathf.Lerp(startPos.x, target.x + target.width / 2, scale);
			float centerY = Mathf.Lerp(startPos.y, target.y + target.height / 2, scale);
			if (menu != null)
			{
				menu.SetScale(scale);
				obj.rect.x = (centerX - scale * target.width / 2) / scale;
				obj.rect.y = (centerY - scale * target.height / 2) / scale;
			}
			if (scale >= 1.0f)
			{
				obj.rect.x = target.x;
				obj.rect.y = target.y;
			}
		}
	}
}
