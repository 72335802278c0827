// Stand-in for NGUI's UILabel (NGUI plug-in): a text widget.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value == null ? "" : value; }
	}

	protected override string DrawnText()
	{
		return mText;
	}
}
