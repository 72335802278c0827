/*
 * Button drawn with a translucent black tint, using an alpha of 0.4 that Init sets.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using KBN;

[System.Serializable]
public class TouchAreaButton : Button 
{
	public override void Init()
	{
		alpha = 0.4f;
	}
	public override int Draw()
	{
		Color tempColor = GUI.color;
		GUI.color = new Color(0, 0, 0, alpha);
		base.Draw();
		// Restoring the saved GUI.color keeps the tint from spreading to controls drawn after this
		// one.
		GUI.color = tempColor;
		return 0;
	}
}
