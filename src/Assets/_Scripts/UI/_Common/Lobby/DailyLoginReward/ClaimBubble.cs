/*
 * Shows a popup bubble for one daily-login reward cell, with its item icon, name and count, plus
 * either a claim button or a tip giving how many more login days are needed, and an arrow pointing
 * at a given screen point. Init must run first, since it stores the parent menu that later layout
 * and drawing read from. Show then places the bubble and arrow and fills the controls from
 * DailyLoginRewardMgr data for that index. Hide clears the shown state. Draw paints the whole
 * bubble on repaint events and only the clickable buttons on other events. OnParentPopOver drops
 * the texture references and the arrow drawer.
 */
using System;
using System.Linq;
using UnityEngine;
using KBN;

[System.Serializable]
public class ClaimBubble : UIObject
{
	[System.Serializable]
	public enum ArrowAlign
	{
		Left,
		Middle,
		Right
	}

	[System.Serializable]
	public enum ArrowDir
	{
		Up,
		Down
	}

	[SerializeField]
	private Label itemIcon;

	[SerializeField]
	private Label itemDefaultBgIcon;

	[SerializeField]
	private Button claimBtn;

	[SerializeField]
	private Label claimTip;

	[SerializeField]
	private Label descLabel;

	[SerializeField]
	private Button bgButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private float closeButtonHeightToReduce = 30;

	[SerializeField]
	private Label bgLabel;

	[SerializeField]
	private float arrowOffset;

	[SerializeField]
	private float arrowBgOverlayUp;

	[SerializeField]
	private float arrowBgOverlayDown;

	[SerializeField]
	private Vector2 arrowSize;

	[SerializeField]
	private string claimTipStringKey;

	private Texture2D arrow;
	private Rect arrowPosRect;
	private Quaternion arrowRotation;

	private RenderRectMaker arrowDraw;

	/// <summary>
	/// Holds -1 while nothing is shown; Init and Hide both reset it to -1.
	/// </summary>
	private int indexShowing;
	private DailyLoginRewardMenu parent;

	public override int IndexShowing
	{
		get
		{
			return indexShowing;
		}
	}

	public override bool IsShowing
	{
		get
		{
			return visible;
		}
	}

	public override void Init (DailyLoginRewardMenu parent)
	{
		indexShowing = -1;
		visible = false;
		this.parent = parent;

		InitBg ();
		InitControls ();
	}

	private void InitBg ()
	{
		TextureMgr its = TextureMgr.instance ();
		var mainTs = its.IconSpt ();

		bgButton.Init ();
		closeButton.OnClick = OnClickCloseBtn;
		closeButton.Init ();

		bgLabel.useTile = true;
		bgLabel.tile = mainTs.GetTile ("Login_bubble");

		arrow = its.LoadTexture ("Login_bubbleArrow", TextureType.BACKGROUND);
		arrowDraw = new RenderRectMaker ();
		arrowDraw.Cache.SourceImages = new Texture2D[]
		{
			arrow
		};
	}

	private void InitControls ()
	{
		itemIcon.useTile = true;
		itemIcon.Init ();

		itemDefaultBgIcon.useTile = true;
		itemDefaultBgIcon.Init ();

		descLabel.Init ();

		claimBtn.txt = Datas.getArString ("fortuna_gamble.win_claimButton");
		claimBtn.OnClick = OnClickClaimBtn;
		claimBtn.Init ();

	}

	public override void Show (int index, Vector2 arrowPos, ArrowDir arrowDir, ArrowAlign arrowAlign)
	{
		// ConfigBgForShow adds one arrow quad on every call, so the cache is emptied first to keep
		// arrows from earlier Show calls from piling up.
		arrowDraw.Cache.Clear ();

		indexShowing = index;
		ConfigBgForShow (index, arrowPos, arrowDir, arrowAlign);
		ConfigControlsForShow (index);
		visible = true;
	}

	private void ConfigBgForShow (int index, Vector2 arrowPos, ArrowDir arrowDir, ArrowAlign arrowAlign)
	{
		// Example: arrowPos.x 200, arrowSize.x 20, bubble width 300, arrowOffset 40 gives an arrow
		// at x 190; Left gives a bubble at 200-150+40 = 90, so the arrow sits near its left side;
		// Right gives 10; Middle centres it at 50.
		var arrowRenderX = arrowPos.x - arrowSize.x / 2;
		var bubbleRenderX = arrowPos.x - bgButton.rect.width / 2 + arrowOffset
			* (arrowAlign == ArrowAlign.Middle ? 0 : (arrowAlign == ArrowAlign.Left ? 1:-1));

		Rect bubbleR = default(Rect);
		// Up puts the arrow's top edge at arrowPos.y and the bubble below it, overlapping by
		// arrowBgOverlayUp; when _Global.isIphoneX is true, both branches lift the bubble 53 more
		// units.
		if (arrowDir == ArrowDir.Up)
		{
			arrowPosRect = new Rect (arrowRenderX, arrowPos.y, arrowSize.x, arrowSize.y);

			//rotation (0,0,0) is default, which is downward because the texture is coming from "Login_bubbleArrow"
			arrowRotation = Quaternion.identity;
			if (_Global.isIphoneX ())
				bubbleR = new Rect (bubbleRenderX, arrowPos.y + arrowSize.y - arrowBgOverlayUp - 53, bgButton.rect.width, bgButton.rect.height);
			else
				bubbleR = new Rect (bubbleRenderX, arrowPos.y + arrowSize.y - arrowBgOverlayUp, bgButton.rect.width, bgButton.rect.height);
		}
		else
		{
			// Down makes the arrow end at arrowPos.y, with the bubble's bottom edge above the
			// arrow, overlapping by arrowBgOverlayDown.
			arrowPosRect = new Rect (arrowRenderX, arrowPos.y - arrowSize.y, arrowSize.x, arrowSize.y);

			//z rotation 180 is upward
			arrowRotation = Quaternion.Euler (0, 0, 180);

			if (_Global.isIphoneX ())
				bubbleR = new Rect (bubbleRenderX, arrowPos.y - arrowSize.y - bgButton.rect.height + arrowBgOverlayDown - 53,
					bgButton.rect.width, bgButton.rect.height);
			else
				bubbleR = new Rect (bubbleRenderX, arrowPos.y - arrowSize.y - bgButton.rect.height + arrowBgOverlayDown,
					bgButton.rect.width, bgButton.rect.height);
		
		
		}

		// bgButton.rect also serves as the GUI group that the inner controls are drawn in.
		bgLabel.rect = bgButton.rect = bubbleR;
		// The full 0..1 UV rect draws the whole arrow texture.
		arrowDraw.Add (arrowPosRect, arrowRotation, new Rect (0, 0, 1f, 1f));

		// The close button spans the parent below closeButtonHeightToReduce, so a click there
		// hides the bubble.
		closeButton.rect = new Rect (0, closeButtonHeightToReduce, parent.rect.width, parent.rect.height - closeButtonHeightToReduce);
	}

	private void ConfigControlsForShow (int index)
	{
		DailyLoginRewardMenu.CellDisplayData displayData = parent.GetCellDisplayDataAtIndex (index);
		DailyLoginRewardData.CellData data = DailyLoginRewardMgr.Instance.Data [index];

		// Takes a tile from the item sprite and renames it to the item's tile name.
		itemIcon.tile = TextureMgr.instance ().ItemSpt ().GetTile (null);
		itemIcon.tile.name = TextureMgr.instance ().LoadTileNameOfItem (data.ItemId);

		itemDefaultBgIcon.tile = TextureMgr.instance ().BackgroundSpt ().FindTile ("icon_default_bg");

		descLabel.txt = string.Format ("{0}\nx {1}", displayData.ItemName, data.ItemCnt);

		// index is zero-based and days are one-based, so index 0 is day 1.
		int dayOfThisCell = index + 1;
		if (dayOfThisCell <= DailyLoginRewardMgr.Instance.LoginDayCnt)
		{
			claimBtn.SetVisible (true);
			claimTip.SetVisible (false);

			// clickParam is set only in the unclaimed branch; a claimed day just shows a grey
			// button.
			if (DailyLoginRewardMgr.Instance.HasClaimedOnDay (dayOfThisCell))
			{
				claimBtn.changeToGreyNew ();
			}
			else
			{
				claimBtn.changeToBlueNew ();
				claimBtn.clickParam = index;
			}
		}
		else
		{
			claimBtn.SetVisible (false);
			claimTip.SetVisible (true);
			// Example: LoginDayCnt 3 and index 5 give day 6, so the tip is formatted with 3.
			claimTip.txt = string.Format (Datas.getArString (claimTipStringKey), dayOfThisCell - DailyLoginRewardMgr.Instance.LoginDayCnt);
		}
	}

	private void OnClickClaimBtn (object param)
	{
		// Turns the zero-based clickParam back into the one-based day for ClaimReward.
		int index = Convert.ToInt32 (param);
		DailyLoginRewardMgr.Instance.ClaimReward (index + 1);
		Hide ();
	}

	private void OnClickCloseBtn (object param)
	{
		Hide ();
	}

	public override void Hide ()
	{
		visible = false;
		indexShowing = -1;
		arrowDraw.Cache.Clear ();
	}

	private void DrawArrow ()
	{
		// The arrow is drawn through matrices and not through GUI groups, so it is shifted by the
		// parent's render rect position.
		var posAdder = parent.GetRenderRect ();

		var velMat = Matrix4x4.TRS (new Vector3 (posAdder.x, posAdder.y, 0), Quaternion.identity, Vector3.one);


		arrowDraw.Cache.VSMatrix = velMat;
		arrowDraw.Cache.OrtMatrix = GUI.matrix;
		arrowDraw.Cache.Draw ();

	}

	public override int Draw ()
	{
		if (!visible) return 0;

		// Non-repaint events only need the claim, background and close buttons, for input.
		if (IsPaint ())
		{
			bgLabel.Draw ();
			DrawArrow ();
			GUI.BeginGroup (bgButton.rect);
			itemDefaultBgIcon.Draw ();
			itemIcon.Draw ();
			descLabel.Draw ();
			claimBtn.Draw ();
			claimTip.Draw ();
			GUI.EndGroup ();
			closeButton.Draw ();
			bgButton.Draw ();
		}
		else
		{
			GUI.BeginGroup (bgButton.rect);
			claimBtn.Draw ();
			GUI.EndGroup ();
			bgButton.Draw ();
			closeButton.Draw ();
		}


		// Always returns 0.
		return 0;
	}

	public override void OnParentPopOver ()
	{
		FinalizeBg ();
		FinalizeControls ();
	}

	private void FinalizeBg ()
	{
		// Clears texture references held by the label and button styles.
		bgLabel.mystyle.normal.background = null;

		arrow = null;
		arrowDraw = null;
	}

	private void FinalizeControls ()
	{
		claimBtn.mystyle.normal.background = null;
		claimBtn.mystyle.active.background = null;
	}  
}
