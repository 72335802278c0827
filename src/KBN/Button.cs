/*
 * Draws a clickable GUI button and forwards its clicks. Each frame Draw renders it with the
 * current alpha, rotation, disabled state and optional "on" background, then records its screen
 * rect for touch. On a click Draw calls Click, which passes clickParam to the OnClick handler
 * unless the button is disabled. The colour helpers swap its normal and pressed textures by name.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A GUI.Button in its rect: when clicked and enabled it calls OnClick with clickParam.
	[Serializable]
	public class Button : SimpleUIObj, ITouchable
	{
		public delegate void ButtonDelegate();

		public object clickParam;
		public Texture image;
		public float rotateAngle;
		public Rect TouchRect;
		protected bool onlyDownBackground;
		protected bool isOn;

		[SerializeField]
		protected FontColor m_onNormalTxtColor = FontColor.White;

		public void SetName(string name)
		{
			m_touchName = name;
		}

		public void SetZOrder(int z)
		{
			m_zOrder = z;
		}

		// The touch area on screen: TouchRect where set (in the parent's space, like rect), else rect.
		public override Rect GetAbsoluteRect()
		{
			if (TouchRect.width <= 0 || TouchRect.height <= 0)
			{
				return ScreenRect;
			}
			// TouchRect is shifted and scaled by the ratio of ScreenRect to rect. With rect
			// (0,0,200,100), ScreenRect (0,0,400,200) and TouchRect (20,10,50,50), the scale is 2
			// and the result is (40,20,100,100). A zero rect width or height takes a scale of 1 on
			// that axis.
			return new Rect(ScreenRect.x + (TouchRect.x - rect.x) * (rect.width > 0 ? ScreenRect.width / rect.width : 1), ScreenRect.y + (TouchRect.y - rect.y) * (rect.height > 0 ? ScreenRect.height / rect.height : 1), TouchRect.width * (rect.width > 0 ? ScreenRect.width / rect.width : 1), TouchRect.height * (rect.height > 0 ? ScreenRect.height / rect.height : 1));
		}

		public virtual void SetOnNormalTxtColor(FontColor color)
		{
			m_onNormalTxtColor = color;
			Color c = FontMgr.GetColorFromTextColorEnum(color);
			mystyle.onNormal.textColor = c;
			mystyle.active.textColor = c;
		}

		public void setNorAndActBG(string normal, string active)
		{
			TextureMgr tm = TextureMgr.instance();
			mystyle.normal.background = tm.LoadTexture(normal, TextureType.BUTTON);
			mystyle.active.background = tm.LoadTexture(active, TextureType.BUTTON);
		}

		// Only the pressed state shows a background: the normal state is bare.
		public void hasOnlyDownBackground(bool only)
		{
			onlyDownBackground = only;
			if (only)
			{
				mystyle.normal.background = null;
			}
		}

		private void SetColorBG(string color)
		{
			// Picks the normal and pressed textures named after the colour, for example
			// button_60_blue_normalnew and button_60_blue_downnew.
			setNorAndActBG("button_60_" + color + "_normalnew", "button_60_" + color + "_downnew");
		}

		public void changeToBlueNew()
		{
			SetColorBG("blue");
		}

		public void changeToGreenNew()
		{
			SetColorBG("green");
		}

		public void changeToGreyNew()
		{
			SetColorBG("grey");
		}

		public void changeToRedNew()
		{
			SetColorBG("red");
		}

		public void changeToOrange()
		{
			SetColorBG("orange");
		}

		// Blue when enabled, grey and not clickable when not.
		public void EnableBlueButton(bool enable)
		{
			if (enable)
			{
				changeToBlueNew();
			}
			else
			{
				changeToGreyNew();
			}
			SetDisabled(!enable);
		}

		public virtual int Click()
		{
			return Click(clickParam);
		}

		public int Click(object param)
		{
			// A disabled button reports 0 and calls nothing; otherwise it reports 1, even when no
			// handler is set.
			if (disabled)
			{
				return 0;
			}
			if (m_onClick != null)
			{
				InvokeClick(m_onClick, param);
			}
			return 1;
		}

		// The default look of a button: blue, white centred text.
		public virtual void SetDefaultInfo()
		{
			changeToBlueNew();
			mystyle.alignment = TextAnchor.MiddleCenter;
			SetNormalTxtColor(FontColor.White);
		}

		// On: the button shows its "on" state (the style's onNormal background).
		public virtual void SetOn(bool b)
		{
			isOn = b;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = prot_beginAlpha();
			Matrix4x4 oldMatrix = GUI.matrix;
			if (rotateAngle != 0)
			{
				GUIUtility.RotateAroundPivot(rotateAngle, rect.center);
			}
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			GUIStyle style = mystyle;
			if (isOn && mystyle.onNormal.background != null)
			{
				// A copy of the style carries the on background, so mystyle itself keeps its
				// normal texture once isOn is cleared.
				style = new GUIStyle(mystyle);
				style.normal.background = mystyle.onNormal.background;
			}
			bool clicked;
			if (image != null)
			{
				clicked = GUI.Button(rect, new GUIContent(txt, image), style);
			}
			else
			{
				clicked = GUI.Button(rect, txt, style);
			}
			// GUI.enabled and GUI.matrix are global, so they are put back before anything else
			// draws; otherwise later widgets would stay disabled or rotated.
			GUI.enabled = wasEnabled;
			GUI.matrix = oldMatrix;
			prot_endAlpha(old);
			if (touchableActivated != null)
			{
				// A touch handler needs the screen rect, so the rect is requested before it is
				// computed.
				NeedScreenRect = true;
			}
			prot_calcScreenRect();
			prot_activateTouch();
			if (clicked && !disabled)
			{
				return Click();
			}
			return 0;
		}
	}
}
