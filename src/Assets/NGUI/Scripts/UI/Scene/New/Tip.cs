/*
 * Draws the pending IMGUI tooltip text in this label's rect and then clears it, so it is not drawn
 * again until a control sets it anew.
 */
using UnityEngine;

using KBN;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class Tip : Label
{
	public override int Draw()
	{
	    if (GUI.tooltip != null && GUI.tooltip != string.Empty) {
	        GUI.Label(rect, GUI.tooltip, mystyle);
			GUI.tooltip = string.Empty;
			return -1;
		} else {
			return -1;
		}
	}
}
