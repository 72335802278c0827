/*
 * One chrome button drawn each frame with immediate-mode GUI. The icon and caption form one
 * GUI.Button, the count is drawn at the top-right corner when above zero, and the optional
 * animationLabel is laid over the same rect. setData and the setters change only state, and Draw
 * reads that state on every call.
 */
using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// One button of the main chrome: an icon, a caption under it and a badge with a count
	// (unread mails, finished quests, free plays). Its notice animation makes it pulse.
	[Serializable]
	public class ChromeButtonObj : UIObject
	{
		/// <summary>
		/// Hides UIObject's member, so a handler assigned through a UIObject reference goes to the
		/// base field, which this Draw never calls.
		/// </summary>
		public new Action OnClick;

		public Label animationLabel;

		protected string iconName = string.Empty;
		protected int count;
		protected bool playingAnimation;
		protected int fontSize = (int)FontSize.Font_20;
		protected int badgeFontSize = (int)FontSize.Font_18;
		protected Texture2D icon;

		public bool IsPlayingAnimation
		{
			get
			{
				return playingAnimation;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public override void Init()
		{
			if (animationLabel == null)
			{
				animationLabel = new Label();
			}
			animationLabel.SetVisible(false);
			// A zero width falls back to a 94 by 94 square at the current position.
			if (rect.width <= 0)
			{
				rect = new Rect(rect.x, rect.y, 94, 94);
			}
		}

		// data: a Hash with "icon" (texture name), "txt" (caption) and "num" (badge count).
		public override void setData(object data)
		{
			// Anything but a Hashtable is ignored, and a missing key leaves that value as it was.
			Hashtable hash = data as Hashtable;
			if (hash == null)
			{
				return;
			}
			if (hash["icon"] != null)
			{
				setPicture(hash["icon"] as string);
			}
			if (hash["txt"] != null)
			{
				txt = hash["txt"] as string;
			}
			if (hash["num"] != null)
			{
				SetCnt(_Global.INT32(hash["num"]));
			}
		}

		public void setPicture(string name)
		{
			iconName = name;
			icon = TextureMgr.instance().LoadTexture(name, TextureType.BUTTON);
		}

		public string Picture
		{
			get
			{
				return iconName;
			}
		}

		public void SetCnt(int cnt)
		{
			count = cnt;
		}

		/// <summary>
		/// Keeps the position and makes the button a size by size square.
		/// </summary>
		public void Resize(int size, FontSize fontSize, FontSize badgeSize)
		{
			rect.width = size;
			rect.height = size;
			this.fontSize = (int)fontSize;
			this.badgeFontSize = (int)badgeSize;
		}

		public void PlayNoticeAnimation()
		{
			playingAnimation = true;
		}

		public void StopNoticeAnimation()
		{
			playingAnimation = false;
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			Color old = GUI.color;
			if (playingAnimation)
			{
				Color c = old;
				// Alpha swings between 0.6 and 1.0, with |sin(3t)| repeating about every 1.05 s.
				// For example t = 0.5 gives sin 1.5 ≈ 0.997 and alpha ≈ 1.0. It uses real time, so
				// the pulse does not depend on Time.timeScale.
				c.a = 0.6f + 0.4f * Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 3.0f));
				GUI.color = c;
			}
			// A fresh copy each frame, so setting the font size leaves the shared mystyle
			// untouched.
			GUIStyle style = new GUIStyle(mystyle);
			style.fontSize = fontSize;
			bool clicked;
			if (icon != null)
			{
				clicked = GUI.Button(rect, new GUIContent(txt, icon), style);
			}
			else
			{
				clicked = GUI.Button(rect, txt, style);
			}
			// The colour is restored before the badge, so the badge does not pulse.
			GUI.color = old;
			prot_calcScreenRect();
			if (count > 0)
			{
				GUIStyle badge = new GUIStyle();
				badge.fontSize = badgeFontSize;
				GUI.Label(new Rect(rect.xMax - 30, rect.y, 30, 24), count.ToString(), badge);
			}
			if (animationLabel != null && animationLabel.isVisible())
			{
				animationLabel.rect = rect;
				animationLabel.Draw();
			}
			// A click on a disabled button, or with no handler set, returns 0 like no click.
			if (clicked && !disabled && OnClick != null)
			{
				OnClick();
				return 1;
			}
			return 0;
		}
	}
}
