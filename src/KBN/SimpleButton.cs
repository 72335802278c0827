/*
 * Draws a GUI.Button tinted by the element's color and alpha and, when it is pressed and enabled,
 * calls OnClick with clickParam. Copy takes another button's look, text, state and handler, and
 * EnableBlueButton swaps the background textures between blue and grey along with the disabled
 * state.
 */
using System;
using UnityEngine;

namespace KBN
{
	// A button of the tutorial/story screens: a GUI.Button that calls OnClick with clickParam.
	[Serializable]
	public class SimpleButton : SimpleUIElement
	{
		public object clickParam;
		public FontColor onNormalTxtColor = FontColor.White;

		public override void Sys_Constructor()
		{
			base.Sys_Constructor();
			mystyle.alignment = TextAnchor.MiddleCenter;
		}

		public void Copy(SimpleButton src)
		{
			if (src == null)
			{
				return;
			}
			rect = src.rect;
			// The style is copied, not shared, so later style changes on either button stay
			// separate.
			mystyle = new GUIStyle(src.mystyle);
			txt = src.txt;
			visible = src.visible;
			disabled = src.disabled;
			alpha = src.alpha;
			clickParam = src.clickParam;
			// The handler itself is shared, so both buttons call the same delegate.
			OnClick = src.OnClick;
			font = src.font;
			fontType = src.fontType;
			normalTxtColor = src.normalTxtColor;
		}

		public virtual void SetOnNormalTxtColor(FontColor color)
		{
			onNormalTxtColor = color;
			Color c = FontMgr.GetColorFromTextColorEnum(color);
			mystyle.onNormal.textColor = c;
			// The pressed state takes the same text color as the selected state.
			mystyle.active.textColor = c;
		}

		public void SetVisibleXYWidth(float x, float y, float width, bool visible)
		{
			rect.x = x;
			rect.y = y;
			rect.width = width;
			SetVisible(visible);
		}

		public void EnableBlueButton(bool enable)
		{
			string color = enable ? "blue" : "grey";
			mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_" + color + "_normalnew", TextureType.BUTTON);
			mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_" + color + "_downnew", TextureType.BUTTON);
			// A grey button is also disabled, so its look and behaviour stay in step.
			SetDisabled(!enable);
		}

		public virtual void Click()
		{
			if (!disabled && OnClick != null)
			{
				InvokeClick(OnClick, clickParam);
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = GUI.color;
			// The element's color and alpha multiply the current GUI color rather than replacing
			// it.
			GUI.color = new Color(old.r * m_color.r, old.g * m_color.g, old.b * m_color.b, old.a * m_color.a * alpha);
			bool wasEnabled = GUI.enabled;
			if (disabled)
			{
				GUI.enabled = false;
			}
			bool clicked = GUI.Button(rect, txt, mystyle);
			// GUI.enabled and GUI.color are put back so the controls drawn after this one are not
			// greyed or tinted.
			GUI.enabled = wasEnabled;
			GUI.color = old;
			if (clicked && !disabled)
			{
				Click();
				// Draw returns 1 on a click, 0 when drawn, -1 when hidden.
				return 1;
			}
			return 0;
		}
	}
}
