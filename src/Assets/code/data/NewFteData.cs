/*
 * Shows a tutorial dialog whose content text is revealed a few characters at a time. Setting Data
 * positions the dialog by a layout name, loads the avatar, stores the text and restarts the
 * reveal. Update advances the reveal each frame, and a touch either completes the text or, once it
 * is complete, calls OnDoneDelegate. Init must run before Data or Update, because it wires the
 * button handlers and fills layoutHeights.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NewFteDialog : UIObject
{
	[Serializable]
	public enum Layout
	{
		Top,
		TopCenter,
		Center,
		BottomCenter,
		Bottom
	}

	public Label backgroundLabel;

	public Label frameLabel;

	public Label guiderAvatar;

	public Label guiderTitleBG;

	public Label guiderTitle;

	public Label guiderContent;

	public Button nextTextPageBtn;

	public Button prevTextPageBtn;

	public Button bgEventBtn;

	public Layout layout;

	public float posScale;

	/// <summary>
	/// Vertical positions as fractions of a 960-unit height, in Layout order; Center is 0.4, so
	/// rect.y becomes 384.
	/// </summary>
	private float[] layoutHeights;

	public ICallable OnDoneDelegate;

	/// <summary>
	/// Characters revealed per second while the reveal runs.
	/// </summary>
	private readonly int showCountPerSecond;

	private bool isTextAnimPlaying;

	private int textPageIndex;

	private string allContentText;

	private string showContentText;

	private int currTextIndex;

	private float textTiming;

	public NewFteDialog()
	{
		layout = Layout.Top;
		posScale = 0.1f;
		showCountPerSecond = 20;
		allContentText = string.Empty;
		showContentText = string.Empty;
	}

	public override void Init()
	{
		base.Init();
		RegisterGUIEvents();
		InitVariables();
		prevTextPageBtn.SetVisible(false);
	}

	private void InitVariables()
	{
		textPageIndex = 0;
		allContentText = string.Empty;
		showContentText = string.Empty;
		// Defaults are written only when the array is missing or isn't exactly five long, one
		// entry per Layout value.
		if (null == layoutHeights || ((System.Array)layoutHeights).Length != 5)
		{
			layoutHeights = new float[5];
			layoutHeights[0] = 0.1f;
			layoutHeights[1] = 0.2f;
			layoutHeights[2] = 0.4f;
			layoutHeights[3] = 0.5f;
			layoutHeights[4] = 0.7f;
		}
	}

	private void RegisterGUIEvents()
	{
		nextTextPageBtn.OnClick = new System.Action(OnClickNextPageBtn);
		prevTextPageBtn.OnClick = new System.Action(OnClickPrevPageBtn);
		bgEventBtn.OnClick = new System.Action(OnClickBGEventBtn);
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		UnityEngine.GUI.BeginGroup(rect);
		backgroundLabel.Draw();
		frameLabel.Draw();
		guiderAvatar.Draw();
		guiderContent.Draw();
		nextTextPageBtn.Draw();
		prevTextPageBtn.Draw();
		bgEventBtn.Draw();
		UnityEngine.GUI.EndGroup();
		return 0;
	}

	public override void Update()
	{
		if (!visible)
		{
			return;
		}
		// In the editor, posScale replaces the stored height for the current layout and
		// repositions the dialog every frame, overriding SetLayout.
		if (UnityEngine.Application.isEditor)
		{
			switch (layout)
			{
			case Layout.Top:
				layoutHeights[0] = posScale;
				break;
			case Layout.TopCenter:
				layoutHeights[1] = posScale;
				break;
			case Layout.Center:
				layoutHeights[2] = posScale;
				break;
			case Layout.BottomCenter:
				layoutHeights[3] = posScale;
				break;
			case Layout.Bottom:
				layoutHeights[4] = posScale;
				break;
			}
			rect.y = posScale * 960f;
		}
		// The first touch finishes an unfinished reveal; the next touch, with the text complete,
		// ends the dialog through OnDoneDelegate.
		if (NewFteDisplayMgr.IsTouched() && !string.IsNullOrEmpty(allContentText))
		{
			if (currTextIndex < allContentText.Length)
			{
				SkipTextAdvancedAnim();
			}
			else
			{
				OnClickBGEventBtn();
			}
		}
		if (isTextAnimPlaying && !string.IsNullOrEmpty(allContentText) && currTextIndex < allContentText.Length)
		{
			textTiming += UnityEngine.Time.deltaTime;
			// The index comes from total elapsed time rather than a per-frame step, so the pace
			// doesn't depend on frame rate; after 0.5 s, 0.5 × 20 gives 10 characters.
			currTextIndex = (int)(textTiming * (float)showCountPerSecond);
			// Elapsed time can overshoot the text length, so the index is clamped before
			// Substring, and the reveal ends.
			if (currTextIndex >= allContentText.Length)
			{
				currTextIndex = allContentText.Length;
				TextAdvancedAnimEnd();
			}
			showContentText = allContentText.Substring(0, currTextIndex);
			guiderContent.txt = showContentText;
		}
	}

	public override object Data
	{
		set
		{
			if (null == value)
			{
				return;
			}
			nextTextPageBtn.SetVisible(false);
			guiderTitle.txt = string.Empty;
			guiderContent.txt = string.Empty;
			NewFteDisplayData newFteDisplayData = value as NewFteDisplayData;
			SetLayout(newFteDisplayData.dialogLayout);
			SetNpcAvatar(newFteDisplayData.dialogAvatar);
			SetDialogueContent(newFteDisplayData.dialogContent);
			StartTextAdvancedAnim();
		}
	}

	/// <summary>
	/// Accepted names match the Layout members; any other string leaves rect.y unchanged.
	/// </summary>
	private void SetLayout(string layoutString)
	{
		string text = layoutString;
		if (text == "Top")
		{
			rect.y = layoutHeights[0] * 960f;
		}
		else if (text == "TopCenter")
		{
			rect.y = layoutHeights[1] * 960f;
		}
		else if (text == "Center")
		{
			rect.y = layoutHeights[2] * 960f;
		}
		else if (text == "BottomCenter")
		{
			rect.y = layoutHeights[3] * 960f;
		}
		else if (text == "Bottom")
		{
			rect.y = layoutHeights[4] * 960f;
		}
	}

	private void SetNpcAvatar(string layoutString)
	{
		// The argument is ignored, and the same FTE texture is loaded for every dialog.
		guiderAvatar.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_Morgause", TextureType.FTE);
	}

	private void SetDialogueContent(string content)
	{
		allContentText = content;
	}

	private void OnClickNextPageBtn()
	{
		guiderTitle.txt = string.Empty;
		guiderContent.txt = string.Empty;
		// Runs only if a handler is set; the handler gets no arguments.
		if (null != OnDoneDelegate)
		{
			OnDoneDelegate.Call(new object[0]);
		}
	}

	private void OnClickPrevPageBtn()
	{
	}

	private void OnClickBGEventBtn()
	{
		if (null != OnDoneDelegate)
		{
			OnDoneDelegate.Call(new object[0]);
		}
	}

	private void CalculateTextPage()
	{
	}

	public override void StartTextAdvancedAnim()
	{
		currTextIndex = 0;
		textPageIndex = 0;
		textTiming = 0f;
		isTextAnimPlaying = true;
	}

	/// <summary>
	/// Shows the whole text at once and ends the reveal, which makes the next-page button visible.
	/// </summary>
	public override void SkipTextAdvancedAnim()
	{
		currTextIndex = allContentText.Length;
		showContentText = allContentText.Substring(0, currTextIndex);
		guiderContent.txt = showContentText;
		TextAdvancedAnimEnd();
	}

	private void TextAdvancedAnimEnd()
	{
		isTextAnimPlaying = false;
		nextTextPageBtn.SetVisible(true);
	}
}
