// Stand-in for NGUI's UIWidget (NGUI plug-in): a drawn NGUI element with its size in pixels.
// NGUI draws its widgets with its own camera; here a widget that its view places on the screen
// (screenRect, in the 640x960 layout; not an NGUI member) is drawn through GUI while its object is
// active: a label's text (NGUI's [rrggbb] colour marks left out). A widget whose view marks it
// clickable (the stand-in for its collider) takes a click as NGUI's camera does: it sends OnClick
// to its game object.
using UnityEngine;

public class UIWidget : UIRect
{
	int mWidth = 100;
	int mHeight = 100;

	public Rect screenRect;
	public bool clickable;

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}

	// The text the widget shows (a label's).
	protected virtual string DrawnText()
	{
		return string.Empty;
	}

	public void OnGUI()
	{
		if (screenRect.width <= 0 || !gameObject.activeInHierarchy)
		{
			return;
		}
		// NGUI's camera renders under the IMGUI menus
		GUI.depth = 1;
		string text = StripMarks(DrawnText());
		if (clickable)
		{
			if (GUI.Button(screenRect, text))
			{
				gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (text.Length > 0)
		{
			GUI.Label(screenRect, text);
		}
	}

	static string StripMarks(string text)
	{
		System.Text.StringBuilder b = new System.Text.StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end == i + 2 && text[i + 1] == '-' || end == i + 7 && System.Uri.IsHexDigit(text[i + 1]))
				{
					i = end;
					continue;
				}
			}
			b.Append(text[i]);
		}
		return b.ToString();
	}
}
