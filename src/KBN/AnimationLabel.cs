using System;
using UnityEngine;

namespace KBN
{
	// A frame animation drawn in its rect: the textures <prefix>1 .. <prefix><frameCount>. Init
	// loads the frames and hides the label; it plays from the first frame whenever it is shown
	// (SetVisible(true) or Start): once (ONCE, PlayOnce, SIGLE: then hidden and OnAnimationOver),
	// once and kept on its last frame (LOOP_ONCE), or over and over (LOOP) until Stop.
	// A plain serializable object (not a component), so that nothing but the game starts it.
	[Serializable]
	public class AnimationLabel
	{
		public enum LABEL_STATE
		{
			ONCE,
			PlayOnce,
			SIGLE,
			LOOP_ONCE,
			LOOP
		}

		private const float FRAME_TIME = 1f / 12f;

		public Action OnAnimationOver;
		public Rect rect;

		protected bool visible = true;

		protected Texture2D[] frames = new Texture2D[0];
		protected LABEL_STATE state = LABEL_STATE.ONCE;
		protected bool playing;
		protected float startTime;
		protected int curFrame;

		public void Init(string prefix, int frameCount, LABEL_STATE state)
		{
			Init(prefix, frameCount, TextureType.EFFECT, state);
		}

		public void Init(string prefix, int frameCount, string textureType, LABEL_STATE state)
		{
			this.state = state;
			frames = new Texture2D[Math.Max(0, frameCount)];
			for (int i = 0; i < frames.Length; i++)
			{
				frames[i] = TextureMgr.instance().LoadTexture(prefix + (i + 1), textureType);
			}
			playing = false;
			curFrame = 0;
			visible = false;
		}

		private void Restart()
		{
			playing = true;
			startTime = Time.realtimeSinceStartup;
			curFrame = 0;
		}

		public void SetVisible(bool visible)
		{
			bool wasVisible = this.visible;
			this.visible = visible;
			if (visible && !wasVisible)
			{
				Restart();
			}
			else if (!visible)
			{
				playing = false;
			}
		}

		public void Start()
		{
			visible = true;
			Restart();
		}

		public void Stop()
		{
			playing = false;
		}

		private void Advance()
		{
			if (!playing || frames.Length == 0)
			{
				return;
			}
			int frame = (int)((Time.realtimeSinceStartup - startTime) / FRAME_TIME);
			if (frame < frames.Length)
			{
				curFrame = frame;
				return;
			}
			if (state == LABEL_STATE.LOOP)
			{
				curFrame = frame % frames.Length;
				return;
			}
			curFrame = frames.Length - 1;
			playing = false;
			if (state != LABEL_STATE.LOOP_ONCE)
			{
				visible = false;
			}
			if (OnAnimationOver != null)
			{
				OnAnimationOver();
			}
		}

		public int Draw()
		{
			Advance();
			if (!visible || frames.Length == 0 || !playing && state != LABEL_STATE.LOOP_ONCE)
			{
				return -1;
			}
			Texture2D tex = frames[curFrame];
			if (tex != null)
			{
				GUI.DrawTexture(rect, tex);
			}
			return 0;
		}
	}
}
