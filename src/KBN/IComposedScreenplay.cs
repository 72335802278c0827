/*
 * Runs a list of screenplays in order as a single screenplay. It reuses the base's playing flag,
 * OnBegin and Finish, forwards each frame to the part at index current, and copies that part's
 * data so that listeners of the composite see the running part's progress.
 */
using System;
using System.Collections.Generic;

namespace KBN
{
	// Screenplays played one after another: it begins with the first, goes on to the next when
	// one ends, and tells OnPlayFinish when the last has ended.
	public class IComposedScreenplay : IScreenplay
	{
		protected List<IScreenplay> parts = new List<IScreenplay>();
		protected int current = -1;

		public IComposedScreenplay(object obj) : base(obj)
		{
		}

		public void Add(IScreenplay part)
		{
			if (part != null)
			{
				parts.Add(part);
			}
		}

		public void Clear()
		{
			parts.Clear();
			current = -1;
		}

		public IScreenplay GetCurrent()
		{
			return current >= 0 && current < parts.Count ? parts[current] : null;
		}

		public object GetCurrentValue(string key)
		{
			IScreenplay p = GetCurrent();
			return p == null ? null : p.GetValue(key);
		}

		public override void Begin(float delay, float fromValue, float toValue)
		{
			base.Begin(delay, fromValue, toValue);
			current = -1;
			StartNext();
		}

		private void StartNext()
		{
			current++;
			if (current >= parts.Count)
			{
				// Clamping current makes GetCurrent return null after the end, so Update does
				// nothing more. With no parts, Begin finishes at once.
				current = parts.Count;
				Finish();
				return;
			}
			IScreenplay p = parts[current];
			// Each part runs with no delay from 0 to 1, whatever values the composite itself was
			// begun with.
			p.Begin(0, 0, 1);
			data = p.data;
		}

		public override void Stop()
		{
			IScreenplay p = GetCurrent();
			if (p != null)
			{
				p.Stop();
			}
			base.Stop();
		}

		public override void Update()
		{
			if (!playing)
			{
				return;
			}
			IScreenplay p = GetCurrent();
			if (p == null)
			{
				return;
			}
			p.Update();
			data = p.data;
			if (!p.IsPlaying())
			{
				StartNext();
			}
		}
	}
}
