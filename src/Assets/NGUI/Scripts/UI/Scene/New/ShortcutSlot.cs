/*
 * Lays out and draws one list row made of a description and a select button inside the row's rect;
 * the row counts as removable whenever it is hidden.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class ShortcutSlot : ListItem
{
	public override void Init ()
	{
		// The description fills the width left over by the button, and the button is pinned to the
		// right edge; for example, a 400-wide row with a 100-wide button gives a 300-wide
		// description and a button at x 300.
		description.rect.width = rect.width - btnSelect.rect.width;
		description.rect.height = rect.height;
		btnSelect.rect.x = rect.width - btnSelect.rect.width;
		btnSelect.rect.height = rect.height;
		btnSelect.Init();
	}

	public override bool willBeRemoved ()
	{
		return !visible;
	}

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		
		description.Draw();
		btnSelect.Draw();
		
		GUI.EndGroup();
		return 0;
	}
}
