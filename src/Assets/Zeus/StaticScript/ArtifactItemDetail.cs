/*
 * Shows one artifact as a panel: icon, title, a met/unmet status icon, a requirement heading, up
 * to five piece rows, a description and a claim button. Init fixes styles and the static layout
 * and works out where piece rows start; it must run before SetData, because Reset uses the pieces
 * array and topPiece. SetData and resetArtifactItem both end in Reset, which stacks rows for the
 * artifact's pieces, sizes the panel to fit, and arms the button only when the artifact can be
 * claimed. Claim sends the request and, on success, adds rewards, removes the spent pieces and
 * asks the museum menu to refresh its rows.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ArtifactItemDetail : UIObject
{
	public Label lblBg;
	
	public Label lbl_x;
	
	public ItemPic lbl_icon;
	
	public Button btnClaim;
	
	public Label lblDes;
	
	public PieceItemDetail piece1;
	
	public PieceItemDetail piece2;
	
	public PieceItemDetail piece3;
	
	public PieceItemDetail piece4;
	
	public PieceItemDetail piece5;

    private PieceItemDetail[] pieces;

    private KBN.Artifact data;

    public Label requireLabel;

    public Label piecesBg;

    private int topPiece;

    /// <summary>
    /// Vertical step in pixels between consecutive piece rows.
    /// </summary>
    private int itemHeight;
	
	public ArtifactItemDetail()
	{
		itemHeight = 100;
	}
	
	public override void Init()
	{
		base.Init();
		lblBg.Init();
		lbl_x.Init();
        requireLabel.Init();
        requireLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("Brown_Gradients", TextureType.DECORATION);
		// Slot i shows data.pieces[i], so the order here is the on-screen order of the five row
		// slots.
		pieces = new PieceItemDetail[]{piece1,piece2,piece3,piece4,piece5};
		lblBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_blackorg", TextureType.DECORATION);
		lblBg.mystyle.border.left = 16;
		lblBg.mystyle.border.top = 16;
		lblBg.mystyle.border.right = 16;
		lblBg.mystyle.border.bottom = 16;
		lbl_icon.rect = new Rect(15,25,110,110);
        lbl_x.rect.y = 100;
        lbl_x.rect.x = 90;
        // Puts the requirement heading 10 pixels below the icon: 25 + 110 + 10 = 145.
        requireLabel.rect = new Rect(0, lbl_icon.rect.y + lbl_icon.rect.height + 10, 580, 30);
        requireLabel.txt = KBN.Datas.getArString("Common.Requirement") + String.Empty;
		// First piece row starts under the heading: 145 + 30 = 175.
		topPiece = (int)(requireLabel.rect.y + requireLabel.rect.height);
		btnClaim.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton");
        btnClaim.SetFont(FontSize.FontSize_30, FontType.FontType_Title3);
        btnClaim.SetNormalTxtColor(FontColor.FontColor_27_26_25);
        btnClaim.SetOnNormalTxtColor(FontColor.FontColor_27_26_25);
        requireLabel.SetFont(FontSize.FontSize_24);
        requireLabel.SetNormalTxtColor(FontColor.FontColor_27_26_25);
		lblBg.SetFont(FontSize.FontSize_24);
        lblBg.SetNormalTxtColor(FontColor.ItemTitle);
		lblDes.SetFont(FontSize.FontSize_20);
        lblDes.SetNormalTxtColor(FontColor.FontColor_6_5_4_);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);

		lbl_icon.Draw();

		lblBg.Draw();

		lbl_x.Draw();

        requireLabel.Draw();

		// Draws one slot for each piece in the artifact, starting from slot 0.
		if (!(null == data) && !(null == data.pieces))
		{
			for (var i = 0; i < data.pieces.Count; i++) pieces[i].Draw();
		}

		lblDes.Draw();

		btnClaim.Draw();

		GUI.EndGroup();

		return 0;
	}
	
	public override void SetData(object param)
	{
		// A param that is not a KBN.Artifact leaves data null.
		data = (param as KBN.Artifact);

		Reset();
	}

    /// <summary>
    /// Lets the artifact rebuild its piece data, then lays the panel out again;
    /// MuseumBuilding.resetArtifacts calls this after a claim.
    /// </summary>
    public override void resetArtifactItem()
    {
        data.resetPieces();

        Reset();
    }
	
	public override void Reset()
	{
		int i = 0;

        // Each used slot is initialised again, moved to its row and given its piece.
        for (; i < pieces.Length && i < data.pieces.Count; i++)
        {
            pieces[i].Init();

            pieces[i].rect.y = topPiece + (i * itemHeight);

            pieces[i].SetVisible(true);

            pieces[i].SetData(data.pieces[i]);
        }

        i = pieces.Length;

        for (; i < pieces.Length; i++) pieces[i].SetVisible(false);

        // The button sits 15 pixels below the last row. With three pieces: 175 + (100 × 3 + 15) =
        // 490.
        btnClaim.rect.y = topPiece + (itemHeight * data.pieces.Count + 15);

		// The background covers everything down to 15 pixels below the button, and the panel
		// height copies it, so the panel grows with the piece count.
		lblBg.rect = new Rect(0, 0, 580, btnClaim.rect.y + btnClaim.rect.height + 15);

		rect.height = lblBg.rect.height;

        // Title and description text are both looked up from the artifact's category.
        lblBg.txt = KBN.Datas.getArString("itemName.i" + data.category);

        lblDes.txt = KBN.Datas.getArString("itemDesc.i" + data.category);

		lbl_icon.SetId(data.category);

        // Claimable: blue button wired to Claim. Otherwise: grey, disabled, with an empty handler,
        // so a click does nothing.
        if (null != data && data.CanClaim())
        {
            lbl_x.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_satisfactory", TextureType.ICON);

            btnClaim.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);

            btnClaim.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);

            btnClaim.OnClick = new Action(this.Claim);

            btnClaim.SetDisabled(false);
        } else
        {
            lbl_x.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_unsatisfactory", TextureType.ICON);

            btnClaim.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew", TextureType.BUTTON);

            btnClaim.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew", TextureType.BUTTON);

            btnClaim.SetDisabled(true);

            btnClaim.OnClick = new Action(() => { });
        }
	}

	public override void Update()
	{

	}

	public override void Claim()
	{
        // Only a result whose "ok" value is true has any effect. The third argument is null.
        UnityNet.ClaimArtifact(data.artifactId, result => {
            if (RuntimeServices.ToBool(result["ok"].Value))
            {
                // Each key of the reward object is an item id, and its value is the amount to add.
                UnityScript.Lang.Array keys = (UnityScript.Lang.Array)(System.Array)KBN._Global.GetObjectKeys(result["reward"]);

                for (var i = 0; i < keys.length; i++)
                {
                    var item = KBN._Global.INT32(keys[i]);

                    var amount = KBN._Global.INT32(result["reward"][(string)keys[i]].Value);

                    MyItems.instance().AddItem(item, amount);
                }

                // Spends the pieces by adding a negative count. For example, a piece with need 3
                // becomes AddItem(id, -3).
                for (var i = 0; i < data.pieces.Count; i++)
                {
                    KBN.Piece piece = data.pieces[i] as KBN.Piece;

                    MyItems.instance().AddItem(piece.id, (int)(0 - piece.need));
                }

                // If the museum menu is registered, its resetArtifacts refreshes every visible
                // artifact row, including this one.
                MuseumBuilding menu = MenuMgr.getInstance().getMenu("MuseumBuilding") as MuseumBuilding;

                if (menu) menu.resetArtifacts();

                MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Common.actionSucess"));
            }
        },
        null);
	}
}
