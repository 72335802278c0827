using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// Data of one element of a tutorial step: its kind, text, rect, group and action, read
	// from the step's "uiElements" entries.
	[Serializable]
	public class ElementVO : FTEBaseVO
	{
		public string type;
		public string text;
		public Rect rect;
		public Func<Rect> genRect;
		public string group;
		public string action;
		public bool belowMask;
		public TextAnchor textAlignment = TextAnchor.UpperLeft;

		public override void mergeDataFrom(object src)
		{
			base.mergeDataFrom(src);
			if (rawData == null)
			{
				rawData = new Hashtable();
			}
			type = getString("type");
			text = getString("text");
			if (text == null && !string.IsNullOrEmpty(getString("textPath")))
			{
				// The steps name their texts by string key ("FTE.NPC_Map_1").
				text = Datas.getArString(getString("textPath"));
			}
			group = getString("group");
			action = getString("action");
			belowMask = object.Equals(getValue("belowMask"), true);
			if (getValue("rect") != null)
			{
				// a rect at a menu's control or a game object's place on screen, followed while
				// "track" is set (FTERectLoader)
				UnityScript.Lang.Array info = FTERectLoader.GetRectInfo(new HashObject(getValue("rect")));
				genRect = info[1] as Func<Rect>;
				rect = genRect != null ? genRect() : (Rect)info[0];
			}
			else
			{
				rect = new Rect(getFloat("x"), getFloat("y"), getFloat("w"), getFloat("h"));
			}
			resetTextAlign();
		}

		// Takes the alignment the data names ("align" or the steps' "textAligh": UpperLeft,
		// middlecenter, ...), if any.
		public void resetTextAlign()
		{
			string align = getString("align");
			if (string.IsNullOrEmpty(align))
			{
				align = getString("textAligh");
			}
			if (string.IsNullOrEmpty(align))
			{
				return;
			}
			try
			{
				textAlignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), align, true);
			}
			catch (ArgumentException)
			{
			}
		}

		public void initDefaultGroup(string defaultGroup)
		{
			if (string.IsNullOrEmpty(group))
			{
				group = defaultGroup;
			}
		}
	}
}
