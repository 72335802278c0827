/*
 * Draws a label as a tile with text over it, an image with text, or plain text, tinted by color
 * and alpha and optionally mirrored. startTyping keeps the whole text and empties txt; each Update
 * then reveals typeSpeed characters per second until endTyping restores the whole text. Update
 * also advances a running effect's time and step.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A label of the tutorial/story screens: a text, image or tile in a rect, that can be typed
	// out letter by letter and play stepped effects.
	[Serializable]
	public class SimpleLabel : SimpleUIElement
	{
		public Tile tile;
		public bool useTile;
		public Texture image;
		public bool flipX;
		public bool inScreenAspect;
		public bool lockWidthInAspect;
		public bool lockHeightInAspect;
		public float typeSpeed = 30.0f;

		protected string typingWhole;
		protected float typeTime;
		protected int typeState; // 0: not typing, 1: typing, 2: typed
		protected int effectStep;
		protected float effectTime;

		public Rect Region
		{
			get
			{
				return rect;
			}
			set
			{
				rect = value;
			}
		}

		public void Copy(SimpleLabel src)
		{
			if (src == null)
			{
				return;
			}
			rect = src.rect;
			mystyle = new GUIStyle(src.mystyle);
			txt = src.txt;
			tile = src.tile;
			useTile = src.useTile;
			image = src.image;
			flipX = src.flipX;
			visible = src.visible;
			alpha = src.alpha;
			font = src.font;
			fontType = src.fontType;
			normalTxtColor = src.normalTxtColor;
		}

		public void setBackground(string name, string type)
		{
			mystyle.normal.background = TextureMgr.instance().LoadTexture(name, type);
		}

		public int GetWidth()
		{
			// Measures the current txt, so during typing it gives the width of the part shown so
			// far.
			return (int)mystyle.CalcSize(new GUIContent(txt)).x;
		}

		public virtual void startTyping()
		{
			typingWhole = txt;
			typeTime = 0;
			typeState = 1;
			// txt is emptied here and refilled from typingWhole by updateTxt, so reading txt
			// mid-typing gives only the typed part.
			txt = string.Empty;
		}

		public virtual bool canEndType
		{
			get
			{
				return typeState == 1;
			}
		}

		public virtual void endTyping()
		{
			// Only a label still typing is changed; calling it before startTyping or twice does
			// nothing.
			if (typeState == 1)
			{
				typeState = 2;
				txt = typingWhole;
			}
		}

		protected virtual void updateTxt()
		{
			if (typeState != 1 || typingWhole == null)
			{
				return;
			}
			typeTime += Time.deltaTime;
			// Example: typeSpeed 30 and 0.5 seconds elapsed reveals 15 characters, capped at the
			// text's length.
			int len = Mathf.Min(typingWhole.Length, (int)(typeTime * typeSpeed));
			txt = typingWhole.Substring(0, len);
			if (len >= typingWhole.Length)
			{
				endTyping();
			}
		}

		public override void startEffect()
		{
			base.startEffect();
			effectStep = 0;
			effectTime = 0;
		}

		// Finds the step of the running effect that the elapsed time is in.
		protected virtual void calcStep()
		{
			// As written, only the elapsed time is added here; effectStep is left as it is.
			effectTime += Time.deltaTime;
		}

		protected virtual void doStepEffect(int eIdx, float stepTime)
		{
			// Records the given index as the current step.
			effectStep = eIdx;
		}

		public override void Update()
		{
			updateTxt();
			if (inEffect)
			{
				calcStep();
				// Runs only while inEffect; startEffect resets the step and time to 0 first.
				doStepEffect(effectStep, effectTime);
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = GUI.color;
			GUI.color = new Color(old.r * m_color.r, old.g * m_color.g, old.b * m_color.b, old.a * m_color.a * alpha);
			Matrix4x4 oldMatrix = GUI.matrix;
			if (flipX)
			{
				// Mirrors everything drawn next around the rect's center; the old matrix is put
				// back after drawing.
				GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), rect.center);
			}
			if (useTile && tile != null)
			{
				tile.Draw(rect);
				if (!string.IsNullOrEmpty(txt))
				{
					GUIStyle textOnly = new GUIStyle(mystyle);
					// The style's background is dropped for the text so it does not cover the tile
					// drawn just before.
					textOnly.normal.background = null;
					GUI.Label(rect, txt, textOnly);
				}
			}
			else if (image != null)
			{
				GUI.Label(rect, new GUIContent(txt, image), mystyle);
			}
			else
			{
				GUI.Label(rect, txt, mystyle);
			}
			GUI.matrix = oldMatrix;
			GUI.color = old;
			return 0;
		}
	}
}
