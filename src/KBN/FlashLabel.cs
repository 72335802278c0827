/*
 * Runs a flashing alpha on a label through its own screenplay. Begin resets the alpha to From and
 * starts the screenplay, each Update advances it one frame, and End or a pop-over stops it.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A label that flashes: its alpha swings between From and To, Accelerate radians a frame,
	// Times times (0: until stopped); its Screenplay tells when the flashing begins and ends.
	[Serializable]
	public class FlashLabel : Label
	{
		public float From = 0.0f;
		public float To = 1.0f;
		public int Times = 1;
		public float Accelerate = 0.19634955f;

		[NonSerialized]
		protected FlashScreenplay m_screenplay;

		protected class FlashScreenplay : IScreenplay
		{
			private float phase;

			public FlashScreenplay(FlashLabel label) : base(label)
			{
			}

			public override void Begin(float delay, float fromValue, float toValue)
			{
				phase = 0;
				base.Begin(delay, fromValue, toValue);
			}

			protected override bool Step(float dt)
			{
				FlashLabel label = (FlashLabel)myObject;
				phase += label.Accelerate;
				// Phase 0 gives From, phase π gives To, and phase 2π gives From again, so one time
				// is 2π of phase. The step is per frame, not per second, so with the default
				// Accelerate of 0.19634955 one time lasts 32 frames.
				label.alpha = label.From + (label.To - label.From) * (0.5f - 0.5f * Mathf.Cos(phase));
				data.S = label.Times > 0 ? Mathf.Clamp01(phase / (label.Times * 2 * Mathf.PI)) : 0;
				data.V = label.alpha;
				// With Times at 0 or less this never reports done, so only Stop ends the flashing.
				return label.Times > 0 && phase >= label.Times * 2 * Mathf.PI;
			}
		}

		public IScreenplay Screenplay
		{
			get
			{
				if (m_screenplay == null)
				{
					m_screenplay = new FlashScreenplay(this);
				}
				return m_screenplay;
			}
		}

		public override void Init()
		{
			base.Init();
			alphaEnable = true;
			alpha = From;
			Screenplay.Init();
		}

		public override void Begin()
		{
			SetVisible(true);
			alphaEnable = true;
			alpha = From;
			Screenplay.Begin(0, From, To);
		}

		public override void End()
		{
			Screenplay.Stop();
			base.End();
		}

		public override void Update()
		{
			Screenplay.Update();
		}

		public override void OnPopOver()
		{
			Screenplay.Stop();
			base.OnPopOver();
		}
	}
}
