using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Runs the line animations of the menus (an item flying from one rect to another): MenuMgr
	// ticks it every frame; an animation that arrives is dropped and its finish callback runs.
	public class GUIAnimationManager
	{
		private static GUIAnimationManager s_instance;

		private List<LineGUIAnimation> running = new List<LineGUIAnimation>();

		public static GUIAnimationManager Instance()
		{
			if (s_instance == null)
			{
				s_instance = new GUIAnimationManager();
			}
			return s_instance;
		}

		public LineGUIAnimation CreateLineAnimation(Action onFinish, Rect from, Rect to, UIObject theObject)
		{
			LineGUIAnimation line = new LineGUIAnimation();
			line.SetDefault(true);
			line.From = from;
			line.To = to;
			line.TheObject = theObject;
			line.OnFinish = onFinish;
			return line;
		}

		// Creates the animation and starts it at once.
		public LineGUIAnimation CreateLineAnimation(Action onFinish, Rect from, Rect to, UIObject theObject, float s, float v, float a)
		{
			LineGUIAnimation line = CreateLineAnimation(onFinish, from, to, theObject);
			Start(line, s, v, a);
			return line;
		}

		public void Start(LineGUIAnimation line, float s, float v, float a)
		{
			if (line == null)
			{
				return;
			}
			line.Start(s, v, a);
			if (!running.Contains(line))
			{
				running.Add(line);
			}
		}

		public void Update()
		{
			for (int i = running.Count - 1; i >= 0; i--)
			{
				LineGUIAnimation line = running[i];
				if (line.Update(Time.deltaTime))
				{
					running.RemoveAt(i);
					if (line.OnFinish != null)
					{
						line.OnFinish();
					}
				}
			}
		}
	}
}
