/*
 * Holds the base of every tutorial or drama element. Its rect covers the screen until
 * Init(ElementVO) sets it. FixedUpdate drives a fade by calling fadeInStep or fadeOutStep each
 * step until fadeInEnd or fadeOutEnd clears fadeState. Draw tints the GUI with m_color and alpha,
 * draws the background, then calls the DrawBelowMask, DrawMask and DrawContent hooks in the
 * element's rect. Most hooks are empty here, so each kind of element overrides only the ones it
 * needs.
 */
using System;
using UnityEngine;

namespace KBN
{
	// An element of a tutorial (FTE) step or a drama scene: built from data (ElementVO) after
	// Sys_Constructor, faded in and out over time, with hooks that each kind of element fills.
	[Serializable]
	public class UIElement : UIObject
	{
		public bool inFading;
		protected int m_id;
		protected object m_texturePath;
		protected float fadeTime;
		/// <summary>
		/// Length of a fade in seconds; at 0 or below, the first step jumps straight to the end
		/// alpha.
		/// </summary>
		protected float fadeTotal = 0.5f;
		protected int fadeState; // 0: none, 1: fading in, 2: fading out
		protected bool inEffect;

		// An element covers the screen until its data give it a place (a step view draws its
		// elements in a group of its rect).
		public UIElement()
		{
			rect = new Rect(0, 0, 640, 960);
		}

		public virtual void Sys_Constructor()
		{
			if (mystyle == null)
			{
				mystyle = new GUIStyle();
			}
			visible = true;
			alpha = 1.0f;
			// The element's own set-up (textures, typing speed), as its UnityScript constructor ran it.
			Init();
		}

		public virtual void Init(object data)
		{
		}

		public virtual void Init(ElementVO evo)
		{
			if (evo != null)
			{
				rect = evo.rect;
			}
		}

		public virtual void Init(StepVO stepVO, IEventHandler handler)
		{
		}

		public virtual void InitContent()
		{
		}

		public virtual object texturePath
		{
			get
			{
				return m_texturePath;
			}
			set
			{
				m_texturePath = value;
				// The value goes to LoadTexture as a string (a non-string value gives null); the
				// setter relies on mystyle, which Sys_Constructor creates.
				Texture2D tex = TextureMgr.instance().LoadTexture(value as string, TextureType.FTE);
				mystyle.normal.background = tex;
			}
		}

		public virtual void setWH(int w, int h)
		{
			rect.width = w;
			rect.height = h;
		}

		public virtual void SetID(int newID)
		{
			m_id = newID;
		}

		public virtual void UpdateData()
		{
		}

		public virtual void SetRowData(object data)
		{
		}

		public virtual void hide()
		{
			SetVisible(false);
		}

		// Points the element at a screen point (logic 640x960 coordinates): its centre goes there.
		public virtual void focusCamera(float x, float y)
		{
			// Example: a 200x100 rect aimed at (320, 480) gets x 220 and y 430.
			rect.x = x - rect.width / 2;
			rect.y = y - rect.height / 2;
		}

		public virtual void startFadeIn()
		{
			visible = true;
			alpha = 0;
			fadeTime = 0;
			fadeState = 1;
			inFading = true;
			// This first step sets alpha to 0; with fadeTotal 0 or below it ends the fade at once.
			fadeInStep(0, fadeTotal);
		}

		public virtual void startFadeOut()
		{
			fadeTime = 0;
			fadeState = 2;
			inFading = true;
			// The first step sets alpha to 1, so a fade out always starts fully opaque, even in
			// the middle of a fade in.
			fadeOutStep(0, fadeTotal);
		}

		protected virtual void startFadeOut(object param)
		{
			startFadeOut();
		}

		protected virtual void fadeInStep(float cur, float total)
		{
			// Example: cur 0.2 and total 0.5 give alpha 0.4.
			alpha = total <= 0 ? 1.0f : Mathf.Clamp01(cur / total);
			if (cur >= total)
			{
				fadeInEnd();
			}
		}

		protected virtual void fadeInEnd()
		{
			alpha = 1.0f;
			fadeState = 0;
			inFading = false;
		}

		protected virtual void fadeOutStep(float cur, float total)
		{
			// Example: cur 0.2 and total 0.5 give alpha 0.6.
			alpha = total <= 0 ? 0 : 1.0f - Mathf.Clamp01(cur / total);
			if (cur >= total)
			{
				fadeOutEnd();
			}
		}

		protected virtual void fadeOutEnd()
		{
			alpha = 0;
			fadeState = 0;
			inFading = false;
			// Hiding the element makes Draw skip it until the next fade in.
			visible = false;
		}

		public virtual void startEffect()
		{
			inEffect = true;
		}

		public virtual void endEffect()
		{
			inEffect = false;
		}

		protected virtual void doEffect(float percent)
		{
			alpha = Mathf.Clamp01(percent);
		}

		protected virtual void doEffect(float ctime, float totalTime)
		{
			// A total of 0 or below counts as finished and gives full alpha.
			doEffect(totalTime <= 0 ? 1.0f : ctime / totalTime);
		}

		protected virtual void setFloatPercent(float percent)
		{
		}

		protected virtual void setAlphaPercent(float percent)
		{
			alpha = Mathf.Clamp01(percent);
		}

		public virtual void setTypingText(TypingText tt)
		{
		}

		public virtual void setNextButton(SimpleButton b)
		{
		}

		public virtual void setNextButton(object b)
		{
		}

		public virtual void setGroupUIVisible(bool b)
		{
			SetVisible(b);
		}

		protected virtual void setBGRect(int x, int y, int wid, int hgt)
		{
			rect = new Rect(x, y, wid, hgt);
		}

		protected virtual void typeEndFunc(TypingText tt)
		{
		}

		protected virtual void _typeEndFunc()
		{
		}

		protected virtual void buttonHandler(object clickParam)
		{
		}

		protected virtual void endFTE()
		{
		}

		protected virtual void time2Next()
		{
		}

		protected virtual void touch2Next()
		{
		}

		protected virtual void focusCameraRect()
		{
		}

		protected virtual bool isTouched()
		{
			// True only in the frame the left mouse button goes down, so checkTouch calls
			// touch2Next once per click.
			return Input.GetMouseButtonDown(0);
		}

		protected virtual void checkTouch()
		{
			if (isTouched())
			{
				touch2Next();
			}
		}

		protected virtual void DrawBelowMask()
		{
		}

		protected virtual void DrawMask()
		{
		}

		protected virtual void DrawContent()
		{
			prot_drawItems();
		}

		public override void FixedUpdate()
		{
			if (fadeState == 1)
			{
				// Each fixed step adds its time; a 0.02 s step ends a 0.5 s fade after 25 steps.
				fadeTime += Time.fixedDeltaTime;
				fadeInStep(fadeTime, fadeTotal);
			}
			else if (fadeState == 2)
			{
				fadeTime += Time.fixedDeltaTime;
				fadeOutStep(fadeTime, fadeTotal);
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			Color old = GUI.color;
			// The element's tint and alpha multiply the current GUI colour, so a fade also dims
			// its content; the old colour is restored after drawing.
			GUI.color = new Color(old.r * m_color.r, old.g * m_color.g, old.b * m_color.b, old.a * m_color.a * alpha);
			if (mystyle.normal.background != null)
			{
				// The background label is drawn only once a texture has been set.
				GUI.Label(rect, txt, mystyle);
			}
			// The three hooks draw in coordinates relative to rect, in this order: under the mask,
			// the mask, then the content.
			GUI.BeginGroup(rect);
			DrawBelowMask();
			DrawMask();
			DrawContent();
			GUI.EndGroup();
			GUI.color = old;
			return 0;
		}
	}
}
