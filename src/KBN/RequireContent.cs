/*
 * Draws a requirement table under a header row, in three columns taking 45%, 25% and 30% of the
 * width. It also keeps req_ok as whether every requirement given to showRequire is met.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The requirement table of the build / upgrade / research screens: one line per requirement
	// (what, needed, owned) with a tick or cross, and whether all of them are met.
	public class RequireContent : UIObject
	{
		public float lineHeight = 30;
		public float headHeight = 34;
		public GUIStyle headStyle = new GUIStyle();
		public GUIStyle lineStyle = new GUIStyle();
		public GUIStyle okStyle = new GUIStyle();
		public GUIStyle failStyle = new GUIStyle();

		[NonSerialized]
		public bool req_ok = true;

		private Requirement[] requirements = new Requirement[0];
		private string typeHead = "";
		private string requiredHead = "";
		private string ownHead = "";

		public override void Init()
		{
			base.Init();
			typeHead = Datas.getArString("Common.Requirement");
			requiredHead = Datas.getArString("Common.Required");
			ownHead = Datas.getArString("Common.YouHave");
			requirements = new Requirement[0];
			req_ok = true;
		}

		public void showRequire(Requirement[] reqs)
		{
			showRequire(reqs, false);
		}

		public void showRequire(Requirement[] reqs, bool autoSize)
		{
			// Null input is treated as an empty list. req_ok is true when the list is empty or
			// every non-null entry is ok, and a single unmet entry makes it false.
			requirements = reqs == null ? new Requirement[0] : reqs;
			req_ok = true;
			for (int i = 0; i < requirements.Length; i++)
			{
				if (requirements[i] != null && !requirements[i].ok)
				{
					req_ok = false;
				}
			}
			if (autoSize)
			{
				// Null entries still count toward the height, although Draw skips them: three
				// entries give 34 + 3 × 30 = 124.
				rect.height = headHeight + lineHeight * requirements.Length;
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			GUI.BeginGroup(rect);
			float w = rect.width;
			GUI.Label(new Rect(0, 0, w * 0.45f, headHeight), typeHead, headStyle);
			GUI.Label(new Rect(w * 0.45f, 0, w * 0.25f, headHeight), requiredHead, headStyle);
			GUI.Label(new Rect(w * 0.7f, 0, w * 0.3f, headHeight), ownHead, headStyle);
			float y = headHeight;
			for (int i = 0; i < requirements.Length; i++)
			{
				Requirement req = requirements[i];
				if (req == null)
				{
					continue;
				}
				// The tick or cross sits in a lineHeight square at the left of the first column.
				// The owned amount uses the same ok or fail style, so an unmet amount is marked in
				// its own cell too.
				GUIStyle mark = req.ok ? okStyle : failStyle;
				GUI.Label(new Rect(0, y, lineHeight, lineHeight), req.ok ? "v" : "x", mark);
				GUI.Label(new Rect(lineHeight, y, w * 0.45f - lineHeight, lineHeight), req.type, lineStyle);
				GUI.Label(new Rect(w * 0.45f, y, w * 0.25f, lineHeight), req.required, lineStyle);
				GUI.Label(new Rect(w * 0.7f, y, w * 0.3f, lineHeight), req.own, mark);
				y += lineHeight;
			}
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			base.Clear();
			requirements = new Requirement[0];
			req_ok = true;
		}
	}
}
