/*
 * Runs the first-open animation for the current day's reward cell: a background tile grows or
 * shrinks from startRect to endRect along an eased curve, then fades out. While this happens it
 * also shows the item icon, or the day number as digits when the item id is not positive. Init
 * must come before Play, because Play and the stages read reward data at dayCnt-1. Update runs
 * once per frame: it clears four RenderRectMakers and refills them through the current stage
 * delegate, and DrawWithMatrices draws them while playing.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyLoginRewardFirstOpenAnimCtl
{
	private float alphaDuration;
	private float scaleDuration;
	private float alphaFactor;

	private Rect startRect, endRect, currentRect, currentIconRect;
	private float currentAlpha;

	private int dayCnt;
	private Vector2 digitSize;
	private float digitMargin;
	private float digitStartMargin;

	private float darkness;
	private float time;
	private float easePower;
	private bool isPlaying;

	private RenderRectMaker iconDefaultBgDraw;
	private RenderRectMaker iconDraw;
	private string iconName;
	private Tile iconTile;
	private RenderRectMaker initialBg;

	private RenderRectMaker digitDraw;
	private float iconToGridRatio;

	private Tile bgTile;

	private Action onFirstStageComplete;
	/// <summary>
	/// Holds the current stage, UpdateScaleDown first and UpdateAlphaChange after it.
	/// </summary>
	private Action updateAction;

	public virtual bool IsPlaying
	{
		get
		{
			return isPlaying;
		}
	}

	public virtual void Play (Rect startRect, Rect endRect, string iconName, float iconToGridRatio, float scaleDuration,
		float alphaFactor,
		float easePower, float alphaDuration, float darkness, Action onFirstStageComplete)
	{
		this.startRect = startRect;
		this.endRect = endRect;
		this.iconToGridRatio = iconToGridRatio;
		this.scaleDuration = scaleDuration;
		this.alphaFactor = alphaFactor;
		this.alphaDuration = alphaDuration;
		this.darkness = darkness;
		this.iconName = iconName;
		this.onFirstStageComplete = onFirstStageComplete;
		this.easePower = easePower;

		time = 0;
		currentRect = startRect;
		currentAlpha = 1f;
		currentIconRect = UtilityTools.AmplifyRectByRatio (currentRect, iconToGridRatio);

		InitRenderRectMakers ();
		updateAction = UpdateScaleDown;
		isPlaying = true;
	}

	public virtual void Stop ()
	{
		isPlaying = false;
	}

	public virtual void Init (int dayCnt, Vector2 digitSize, float digitMargin, float digitStartMargin)
	{
		this.dayCnt = dayCnt;
		this.digitSize = digitSize;
		this.digitMargin = digitMargin;
		this.digitStartMargin = digitStartMargin;
	}

	private void InitRenderRectMakers ()
	{
		initialBg = new RenderRectMaker ();
		var bgSpt = TextureMgr.instance ().BackgroundSpt ();
		initialBg.Cache.SourceGroup = bgSpt;
		bgTile = bgSpt.FindTile ("Login_down");

		iconDefaultBgDraw = new RenderRectMaker ();
		iconDefaultBgDraw.Cache.SourceGroup = bgSpt;

		iconDraw = new RenderRectMaker ();
		var itemSpt = TextureMgr.instance ().ItemSpt ();
		iconDraw.Cache.SourceGroup = itemSpt;
		iconTile = itemSpt.GetTile (null);
		// Uses the one-based dayCnt set by Init as a zero-based index, which is why it subtracts
		// 1.
		string iconPath = TextureMgr.instance ().LoadTileNameOfItem (DailyLoginRewardMgr.Instance.Data [dayCnt - 1].ItemId);
		iconTile.name = iconPath;

		digitDraw = new RenderRectMaker ();
		digitDraw.Cache.SourceGroup = bgSpt;
	}

	public virtual void Update ()
	{
		if (!isPlaying) return;

		// Each stage adds fresh quads on every call, so the caches are emptied every frame.
		initialBg.Cache.Clear ();
		iconDraw.Cache.Clear ();
		iconDefaultBgDraw.Cache.Clear ();
		digitDraw.Cache.Clear ();

		time += Time.deltaTime;

		if (updateAction != null) updateAction ();
	}

	private void UpdateScaleDown ()
	{
		// Example: scaleDuration 0.5 and time 0.25 give r 0.5; with easePower 2, c is 0.25, so the
		// rect is a quarter of the way to endRect.
		float r = time / scaleDuration;
		float c = Mathf.Pow (r, easePower);

		currentRect = new Rect (startRect.x + (endRect.x - startRect.x) * c,
			startRect.y + (endRect.y - startRect.y) * c,
			startRect.width + (endRect.width - startRect.width) * c,
			startRect.height + (endRect.height - startRect.height) * c);

		// Snaps to endRect on the last frame and swaps the stage, so onFirstStageComplete fires
		// once.
		if (time >= scaleDuration)
		{
			currentRect = endRect;
			updateAction = UpdateAlphaChange;

			if (onFirstStageComplete != null) onFirstStageComplete ();
		}

		// Alpha rises with the raw progress r, not the eased c.
		Color currentColor = new Color (1, 1, 1, r * alphaFactor);

		initialBg.Add (currentRect, bgTile, currentColor);

		currentIconRect = UtilityTools.AmplifyRectByRatio (currentRect, iconToGridRatio);
		// An item id above 0 draws the icon over its default background; otherwise the day digits
		// are drawn.
		if (DailyLoginRewardMgr.Instance.Data[dayCnt-1].ItemId > 0)
		{
			iconDefaultBgDraw.Add (currentIconRect, TextureMgr.instance ().BackgroundSpt ().FindTile ("icon_default_bg"), currentColor);
			iconDraw.Add (currentIconRect, iconTile, currentColor);
		}
		else UpdateDigitDraw (currentRect, currentColor);
	}

	private void UpdateAlphaChange ()
	{
		// Drops from 1 to 0 over alphaDuration seconds.
		currentAlpha -= Time.deltaTime / alphaDuration;
		Color currentColor = new Color (1, 1, 1, currentAlpha);

		initialBg.Add (currentRect, bgTile, currentColor);

		if (DailyLoginRewardMgr.Instance.Data[dayCnt-1].ItemId > 0)
		{
			Color fadeInColor = default(Color);

			// Example: darkness 0.4 and alpha 0.75 give f = 1-2*0.25*0.6 = 0.7; at alpha 0.5, f
			// reaches darkness, and below that the tint holds while alpha 2*currentAlpha fades to
			// 0.
			if (currentAlpha > 0.5f)
			{
				float f = 1 - 2 * (1 - currentAlpha) * (1 - darkness);
				fadeInColor = new Color (f, f, f, 1);
			}
			else
			{
				fadeInColor = new Color (darkness, darkness, darkness, 2 * currentAlpha);
			}

			iconDefaultBgDraw.Add (currentIconRect, TextureMgr.instance ().BackgroundSpt ().FindTile ("icon_default_bg"), fadeInColor);
			iconDraw.Add (currentIconRect, iconTile, fadeInColor);
		}
		else UpdateDigitDraw (currentRect, currentColor);


		// Update and DrawWithMatrices both return early once this is false.
		if (currentAlpha <= 0) isPlaying = false;
	}

	private void UpdateDigitDraw (Rect currentRect, Color? color)
	{
		int numOfDigit = (dayCnt >= 10) ? 2 : 1;
		// Scales the digit layout by the current width over the final width, so the digits shrink
		// or grow with the rect.
		float ratio = currentRect.width / endRect.width;

		float startMargin = digitStartMargin * ratio;
		var size = digitSize * ratio;
		float margin = digitMargin * ratio;

		int dayCountLeft = dayCnt;

		for (int i = 0; i < numOfDigit; i++)
		{
			// Units come first and are placed rightmost: for dayCnt 12, i=0 draws 2 in slot 1,
			// then i=1 draws 1 in slot 0.
			int playDayCntUnitDigit = dayCountLeft % 10;
			var rectOfDigit = new Rect (currentRect.x + startMargin + (numOfDigit - i - 1) * (size.x + margin),
				currentRect.y + startMargin, size.x, size.y);
			Tile tile = TextureMgr.instance ().BackgroundSpt ().FindTile (string.Format ("Login_{0}", playDayCntUnitDigit));
			if (!color.HasValue) digitDraw.Add (rectOfDigit, tile);
			else digitDraw.Add (rectOfDigit, tile, color.Value);

			dayCountLeft /= 10;
		}
	}

	public virtual void DrawWithMatrices (Matrix4x4 vsMatrix, Matrix4x4 ortMatrix)
	{
		if (!isPlaying) return;

		// Listed with the background first and the item icon last.
		RenderRectMaker.DrawWithMatrices (new RenderRectMaker[] 
			{ initialBg, digitDraw, iconDefaultBgDraw, iconDraw }, vsMatrix, ortMatrix);
	}
}
