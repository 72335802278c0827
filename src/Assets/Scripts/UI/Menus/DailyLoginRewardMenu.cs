/*
 * Shows a month of daily login rewards as a grid of day cells, taking the reward list, login day
 * count and claim state from DailyLoginRewardMgr. Init loads textures and sprites and creates one
 * RenderRectMaker per visual layer, then UpdateDrawData lays out every cell rect, fills those
 * layers and sizes the window around the grid. Clicking a cell toggles a ClaimBubble, and claim
 * results arrive as notifications that rebuild only the item layers. Update drives the looping
 * special-cell animation, the first-open animation and the window shake it triggers. OnPopOver
 * drops the layers and sprites and unloads assets.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DailyLoginRewardMenu : PopMenu
{
    #region Inner Classes
    /// <summary>
    /// Per-cell values computed once in UpdateDrawData: localized item name, item tile name and the
    /// cell rect in window-local coordinates; array index i holds day i + 1.
    /// </summary>
    [Serializable]
    public class CellDisplayData
    {
        readonly string itemName;
        readonly string itemImageName;
        readonly Rect theRect;

        public CellDisplayData(string itemName, string itemImageName, Rect theRect)
        {
            this.itemName = itemName;
            this.itemImageName = itemImageName;
            this.theRect = theRect;
        }

        public virtual string ItemName { get { return this.itemName; } }
        public virtual string ItemImageName { get { return this.itemImageName; } }
        public virtual Rect TheRect { get { return this.theRect; } }
    }

    /// <summary>
    /// Inspector-set size, frame count and frame rate of the looping animation drawn over unclaimed
    /// special cells.
    /// </summary>
    [Serializable]
    class SpecialAnimParams
    {
        [SerializeField]
        Vector2 size;
        [SerializeField]
        int frameNum;
        [SerializeField]
        float frameRate;

        public SpecialAnimParams()
        {
        }
        public virtual Vector2 Size { get { return this.size; } }
        public virtual int FrameNum { get { return this.frameNum; } }
        public virtual float FrameRate { get { return this.frameRate; } }
    }

    #endregion Inner Classes

    private DailyLoginRewardData data;
    /// <summary>
    /// Copied from the manager in UpdateDrawData for the description text; cell state checks read
    /// LoginDayCnt from the manager directly.
    /// </summary>
    private int loginDayCnt;

    private CellDisplayData[] cellDisplayDataArray;
    /// <summary>
    /// One button per cell, sharing that cell's rect and carrying the cell index as its click
    /// parameter.
    /// </summary>
    private SimpleButton[] cellBtns;
    /// <summary>
    /// False until UpdateDrawData completes; DrawItem draws nothing before that.
    /// </summary>
    private bool drawDataUpdated;
    /// <summary>
    /// Must be read before UpdateDrawData, which clears HasNotOpenedUI.
    /// </summary>
    private bool firstOpenToday;

    #region Serialized In Inspector

    [SerializeField]
    Label bgBorder;
    [SerializeField]
    Label divisionLine;
    [SerializeField]
    Label descLbl;
    [SerializeField]
    ClaimBubble claimBubble;

    [SerializeField]
    float baseHeight;
    [SerializeField]
    float cellBgSize;
    [SerializeField]
    Vector2 cellSpecialLightMargin;
    [SerializeField]
    Vector2 cellDigitSize;
    [SerializeField]
    float cellDigitMargin;
    [SerializeField]
    float cellIconSize;
    [SerializeField]
    float cellMargin;
    [SerializeField]
    float baseLineYPos;
    [SerializeField]
    float cellDigitStartMargin;
    [SerializeField]
    Vector2 borderAugmentSize;
    [SerializeField]
    Color afterClaim;
    [SerializeField]
    float cellHighlightSize = 125;

    [SerializeField]
    Color itemWhiteMaskColor = new Color(1, 1, 1, 0.3f);

    [SerializeField]
    SpecialAnimParams specialAnimParams;

    // Draw and effects

    RenderRectMaker cellGridBgDraw;
    RenderRectMaker cellGridItemDefaultBgDraw;
    RenderRectMaker cellGridNumDraw;
    RenderRectMaker cellGridItemDraw;
    RenderRectMaker cellGridItemWhiteMaskDraw;
    RenderRectMaker cellGridSpecialAnim;
    RenderRectMaker cellGridHighlightDraw;

    TileSprite bgSprite;
    TileSprite iconSprite;
    TileSprite specialAnimSprite;

    /// <summary>
    /// Total grid size without a trailing margin, set in UpdateDrawData.
    /// </summary>
    float cellGridWidth;
    float cellGridHeight;

    /// <summary>
    /// Current frame of the special-cell animation, kept in the range 0 to FrameNum - 1.
    /// </summary>
    int specialAnimFrame;
    float specialAnimTimer;

    [SerializeField]
    Vector2 firstLoginAnimStartSize;
    [SerializeField]
    float firstLoginAnimScaleDuration = 0.3f;
    [SerializeField]
    float firstLoginAnimAlphaFactor = 4;
    [SerializeField]
    float firstLoginAnimAlphaDuration = 0.2f;
    [SerializeField]
    float firstLoginAnimEasePower = 3;
    [SerializeField]
    float firstLoginAnimIconDarkness = 0.3f;

    DailyLoginRewardFirstOpenAnimCtl firstOpenAnimCtl;

    /// <summary>
    /// When set, the first-open animation plays on every open, not only the first open of the day.
    /// </summary>
    [SerializeField]
    bool alwaysPlayFirstLoginAnim;
    RectShaker rectShaker;
    [SerializeField]
    float rectShakerRadius = 5;
    [SerializeField]
    float rectShakerPeriod = 0.1f;
    [SerializeField]
    int rectShakerCount = 2;
    [SerializeField]
    float rectShakerScale = 0.9f;
    #endregion
    /// <summary>
    /// Extra downward shift of cell rects when KBN._Global.isIphoneX() is true.
    /// </summary>
    public int iphoneXitemOffet = 53;
    [SerializeField]
    string bangSoundName = "KBN_bang";

    /// <summary>
    /// Order matters: firstOpenToday is captured before UpdateDrawData clears HasNotOpenedUI,
    /// sprites exist before the makers use them as sources, and the makers and rectShaker exist
    /// before UpdateDrawData fills layers and may start the first-open animation.
    /// </summary>
    public override void Init()
    {
        firstOpenToday = DailyLoginRewardMgr.Instance.HasNotOpenedUI &&
                DailyLoginRewardMgr.Instance.FirstLoginToday;

        specialAnimFrame = 0;

        this.drawDataUpdated = false;
        this.InitText();
        this.InitDecoration();
        this.InitSprites();
        this.InitRenderRectMakers();
        this.InitClaimBubble();
        rectShaker = new RectShaker();
        this.UpdateDrawData();
        base.Init();
    }

    /// <summary>
    /// Plain array lookup; an index outside 0 to data.Length - 1 throws.
    /// </summary>
    public override CellDisplayData GetCellDisplayDataAtIndex(int index)
    {
        return cellDisplayDataArray[index];
    }

    void InitText()
    {
        title.txt = KBN.Datas.getArString("Common.Loading");
        descLbl.txt = string.Empty;
    }

    void InitDecoration()
    {
        bgBorder.mystyle.normal.background = TextureMgr.instance().LoadTexture("Login_kuang", TextureType.DECORATION);
        divisionLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION);
    }

    void InitSprites()
    {
        this.bgSprite = TextureMgr.instance().BackgroundSpt();
        this.iconSprite = TextureMgr.instance().ItemSpt();
        // Built from an atlas loaded here, so FinalizeSprites unloads its source images
        // explicitly.
        this.specialAnimSprite = TileSprite.CreateSprite(TextureMgr.instance().LoadText("DailyLoginUIAnim", TextureType.ATLAS));
    }

    /// <summary>
    /// Each maker is one draw layer; the background, digit and default-icon layers use the
    /// background sprite, the icon and white-mask layers use the item sprite, and the special
    /// animation uses its own atlas.
    /// </summary>
    void InitRenderRectMakers()
    {
        this.cellGridBgDraw = new RenderRectMaker();
        this.cellGridBgDraw.Cache.SourceGroup = this.bgSprite;

        this.cellGridNumDraw = new RenderRectMaker();
        this.cellGridNumDraw.Cache.SourceGroup = this.bgSprite;

        this.cellGridItemDefaultBgDraw = new RenderRectMaker();
        this.cellGridItemDefaultBgDraw.Cache.SourceGroup = this.bgSprite;

        this.cellGridItemDraw = new RenderRectMaker();
        this.cellGridItemDraw.Cache.SourceGroup = this.iconSprite;

        this.cellGridHighlightDraw = new RenderRectMaker();
        // The highlight layer draws a single texture instead of sprite tiles, so UpdateItemIcon
        // adds it with the full UV rect.
        this.cellGridHighlightDraw.Cache.SourceImages = new Texture2D[] { TextureMgr.instance().LoadTexture("DailyLoginHighlight1", TextureType.DECORATION) };

        this.cellGridItemWhiteMaskDraw = new RenderRectMaker();
        this.cellGridItemWhiteMaskDraw.Cache.SourceGroup = this.iconSprite;

        this.cellGridSpecialAnim = new RenderRectMaker();
        this.cellGridSpecialAnim.Cache.SourceGroup = this.specialAnimSprite;

        this.firstOpenAnimCtl = new DailyLoginRewardFirstOpenAnimCtl();
    }

    void InitClaimBubble()
    {
        this.claimBubble.Init(this);
    }

    public override void OnPop()
    {
        // Running animations are stopped here so they do not keep updating once the menu starts
        // closing.
        if (!object.ReferenceEquals(this.firstOpenAnimCtl, null) && this.firstOpenAnimCtl.IsPlaying)
            this.firstOpenAnimCtl.Stop();
        if (rectShaker != null && rectShaker.IsPlaying)
            rectShaker.Stop();

        base.OnPop();
    }

    /// <summary>
    /// Layers, decoration textures and sprites are released before base.OnPopOver, and unused
    /// assets are unloaded last so the just-released textures can be freed.
    /// </summary>
    public override void OnPopOver()
    {
        this.FinalizeRenderRectMakers();
        this.FinalizeDecoration();
        this.FinalizeSprites();
        this.FinalizeClaimBubble();

        base.OnPopOver();

        TextureMgr.instance().unloadUnusedAssets();
    }

    void FinalizeRenderRectMakers()
    {
        this.cellGridBgDraw = null;
        this.cellGridNumDraw = null;
        this.cellGridItemDefaultBgDraw = null;
        this.cellGridItemDraw = null;
        this.cellGridHighlightDraw = null;
        this.cellGridItemWhiteMaskDraw = null;
        this.cellGridSpecialAnim = null;
    }

    void FinalizeDecoration()
    {
        bgBorder.mystyle.normal.background = null;
        divisionLine.mystyle.normal.background = null;
    }

    void FinalizeSprites()
    {
        this.bgSprite = null;
        this.iconSprite = null;

        // Each source image of the animation atlas is unloaded before the sprite reference is
        // dropped.
        if (!object.ReferenceEquals(this.specialAnimSprite.SourceImages, null))
        {
            for(int i = 0, max = this.specialAnimSprite.SourceImages.Length; i < max; ++i)
                Resources.UnloadAsset(this.specialAnimSprite.SourceImages[i]);
        }
        this.specialAnimSprite = null;
    }

    void FinalizeClaimBubble()
    {
        this.claimBubble.OnParentPopOver();
    }

    /// <summary>
    /// The base handler runs first; only the two claim result types are handled here, and other
    /// types fall through.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        base.handleNotification(type, body);
        switch(type)
        {
            case "DailyLoginRewardClaimSuccess":
                OnClaimSuccess(body as Hashtable);
                break;
            case "DailyLoginRewardClaimFailure":
                OnClaimFailure(body as Hashtable);
                break;
        }
    }

    /// <summary>
    /// The notification carries the claimed item id, which is turned into a localized name for the
    /// success message.
    /// </summary>
    void OnClaimSuccess(Hashtable notification)
    {
        var itemName = KBN.Datas.getArString(string.Format("itemName.i{0}", notification["itemId"]));
        MenuMgr.getInstance().PushMessage(
            string.Format(KBN.Datas.getArString("DailyLogin.ClaimSuccess"), itemName));

        // Once every reward is claimed the description switches to the all-claimed text, then the
        // item layers are rebuilt to show the new claim state.
        if (DailyLoginRewardMgr.Instance.AllClaimed)
            descLbl.txt = KBN.Datas.getArString("Dailylogin.Logindesc_2");

        this.UpdateItemDraw();
    }

    /// <summary>
    /// The server message from errMsg is shown in an error popup with an OK button.
    /// </summary>
    void OnClaimFailure(Hashtable notification)
    {
        ErrorMgr.instance().PushError(
            string.Empty,
            notification["errMsg"] as string,
            false,
            KBN.Datas.getArString("Common.OK"),
            null);
    }

    /// <summary>
    /// Rebuilds all layout from the manager's current data: cell rects, drawer layers, buttons,
    /// window height and position, border, title and description, then may start the first-open
    /// animation.
    /// </summary>
    void UpdateDrawData()
    {
        data = DailyLoginRewardMgr.Instance.Data;
        loginDayCnt = DailyLoginRewardMgr.Instance.LoginDayCnt;

        cellDisplayDataArray = new CellDisplayData[data.Length];
        cellBtns = new SimpleButton[data.Length];
        // Example: 7 columns, cellBgSize 100 and cellMargin 10 give 7 * 110 - 10 = 760 wide; xsum
        // then centers this grid in the window width.
        cellGridWidth = data.ColCnt * (cellBgSize + cellMargin) - cellMargin;
        cellGridHeight = data.RowCnt * (cellBgSize + cellMargin) - cellMargin;
        // adjust rect
        float xsum = (rect.width - cellGridWidth) / 2;
        float ysum = baseLineYPos;
        // Only the special-animation layer is cleared here, since AddCellToDrawers adds to it for
        // each cell.
        this.cellGridSpecialAnim.Cache.Clear();

        for(int i = 0; i < data.Length; ++i)
        {
            // Cells fill row by row; with ColCnt 7, index 9 is row 1, column 2.
            int row = i / data.ColCnt;
            int col = i % data.ColCnt;
            string itemImageName = TextureMgr.instance().LoadTileNameOfItem(data[i].ItemId);
            string itemName = KBN.Datas.getArString(string.Format("itemName.i{0}", data[i].ItemId));
            Rect theRect = new Rect(
                xsum + col * (cellBgSize + cellMargin),
                ysum + row * (cellBgSize + cellMargin),
                cellBgSize,
                cellBgSize);
            // On iPhone X the cell rect is shifted down by iphoneXitemOffet.
            if (KBN._Global.isIphoneX())
            {
                theRect = new Rect(
                xsum + col * (cellBgSize + cellMargin),
                ysum + iphoneXitemOffet + row * (cellBgSize + cellMargin),
                cellBgSize,
                cellBgSize);
            }

            cellDisplayDataArray[i] = new CellDisplayData(itemName, itemImageName, theRect);
            this.AddCellToDrawers(i, cellDisplayDataArray[i]);

            cellBtns[i] = new SimpleButton();
            // The button rect takes the iPhone X offset back out, so buttons keep the unshifted
            // position.
            if (KBN._Global.isIphoneX())
                cellBtns[i].rect = new Rect(theRect.x, theRect.y - iphoneXitemOffet, theRect.width, theRect.height);
            else
            cellBtns[i].rect = theRect;
            cellBtns[i].OnClick = this.OnClickCell;
            cellBtns[i].clickParam = i;
        }

        // The window height is the grid height plus baseHeight, and y becomes (960 - winHeight) /
        // 2; for example, winHeight 600 gives y = 180.
        float winHeight = baseHeight + cellGridHeight;
        // adjust self height & pos
        rect = new Rect(
            rect.x,
            (960 - winHeight) * 0.5f,
            rect.width,
            winHeight);

        // The border frame surrounds the grid, extended by borderAugmentSize on each side.
        bgBorder.rect = new Rect(
            xsum - borderAugmentSize.x,
            ysum - borderAugmentSize.y,
            cellGridWidth + borderAugmentSize.x * 2,
            cellGridHeight + borderAugmentSize.y * 2);

        // locale-specific
        var titleRef = string.Format("Common.Month{0}", data.CurrentMonth);
        // The month name comes from a per-month localized key built from data.CurrentMonth.
        var monthStr = KBN.Datas.getArString(titleRef);
        title.txt = string.Format(KBN.Datas.getArString("Dailylogin.Logintitle"), monthStr);
        if (DailyLoginRewardMgr.Instance.AllClaimed)
            descLbl.txt = KBN.Datas.getArString("Dailylogin.Logindesc_2");
        else
            descLbl.txt = string.Format(KBN.Datas.getArString("Dailylogin.Logindesc_1"), loginDayCnt);

        this.drawDataUpdated = true;

        // Marks the UI as opened so a later open the same day no longer counts as the first.
        DailyLoginRewardMgr.Instance.HasNotOpenedUI = false;

        if (firstOpenToday)
            this.PlayFirstOpenAnim();
        else if (alwaysPlayFirstLoginAnim)
            this.PlayFirstOpenAnim();
    }

    /// <summary>
    /// Animates today's reward from a rect centered in the window to today's cell.
    /// </summary>
    void PlayFirstOpenAnim()
    {
        // Returns when today's index would fall past the last cell.
        if (DailyLoginRewardMgr.Instance.LoginDayCnt - 1 >= DailyLoginRewardMgr.Instance.Data.Length)
            return;

        // Day n is cell n - 1.
        var cell = this.cellDisplayDataArray[DailyLoginRewardMgr.Instance.LoginDayCnt - 1];
        var cellRect = cell.TheRect;
        var startRect = new Rect(
            (this.rect.width - firstLoginAnimStartSize.x) * 0.5f,
            (this.rect.height - firstLoginAnimStartSize.y) * 0.5f,
            this.firstLoginAnimStartSize.x,
            this.firstLoginAnimStartSize.y);
        this.firstOpenAnimCtl.Init(
            DailyLoginRewardMgr.Instance.LoginDayCnt,
            this.cellDigitSize,
            this.cellDigitMargin,
            this.cellDigitStartMargin);
        // The icon scale is cellIconSize / cellBgSize (80 / 100 gives 0.8), and
        // OnRectShakerShouldPlay is passed as the callback that starts the sound and shake.
        this.firstOpenAnimCtl.Play(
            startRect,
            cellRect,
            cell.ItemImageName,
            cellIconSize / cellBgSize,
            this.firstLoginAnimScaleDuration,
            this.firstLoginAnimAlphaFactor,
            this.firstLoginAnimEasePower,
            this.firstLoginAnimAlphaDuration,
            this.firstLoginAnimIconDarkness,
            this.OnRectShakerShouldPlay);
    }

    /// <summary>
    /// Plays the sound only when a SoundMgr instance exists, then shakes the window from its
    /// current rect.
    /// </summary>
    void OnRectShakerShouldPlay()
    {
        if (SoundMgr.instance() != null)
            SoundMgr.instance().PlayEffect(bangSoundName, "Audio/");
        rectShaker.Init(rect, rectShakerRadius, rectShakerScale,  rectShakerPeriod, rectShakerCount, null);
        rectShaker.Play();
    }

    /// <summary>
    /// A click while the bubble is showing only hides it; otherwise the bubble opens on the clicked
    /// cell if that cell has an item.
    /// </summary>
    void OnClickCell(object clickParam)
    {
        var index = Convert.ToInt32(clickParam);
        if (this.claimBubble.IsShowing)
            this.claimBubble.Hide();
        else
        {
            if (data[index].ItemId > 0)
            {
                var row = index / data.ColCnt;
                var col = index % data.ColCnt;
                // The arrow side depends on which half the column is in; with ColCnt 7, column 2
                // gives Left, column 3 Middle and column 5 Right.
                ClaimBubble.ArrowAlign arrowAlign = (col < data.ColCnt - 1 - col) ? ClaimBubble.ArrowAlign.Left : 
                    (col > data.ColCnt - 1 - col) ? ClaimBubble.ArrowAlign.Right : ClaimBubble.ArrowAlign.Middle;
                // Rows in the upper half get Up and all others Down; with RowCnt 5, row 1 is Up
                // and row 2 is Down.
                ClaimBubble.ArrowDir arrowDir = (row < data.RowCnt - 1 - row) ? ClaimBubble.ArrowDir.Up : ClaimBubble.ArrowDir.Down;
                this.claimBubble.Show(
                    index,
                    this.cellDisplayDataArray[index].TheRect.center,
                    arrowDir,
                    arrowAlign);
            }
        }
    }

    #region UIObj

    /// <summary>
    /// Runs the special-cell frame timer, then advances the first-open animation and the shake when
    /// they are playing.
    /// </summary>
    public override void Update()
    {
        this.specialAnimTimer += Time.deltaTime;
        // With FrameRate 20 a frame advances once more than 0.05 s has accumulated; the timer then
        // restarts at zero.
        if (specialAnimTimer > 1 / specialAnimParams.FrameRate)
        {
            specialAnimTimer = 0;
            this.UpdateSpecialAnim();
        }

        if (!object.ReferenceEquals(firstOpenAnimCtl, null) && firstOpenAnimCtl.IsPlaying)
            firstOpenAnimCtl.Update();
        if (rectShaker != null && rectShaker.IsPlaying)
        {
            rectShaker.Update();
            // While shaking, the shaker's rect and scale replace the window's own.
            this.rect = rectShaker.CurrentRect;
            SetScale(rectShaker.CurrentScaleFactor);
        }
    }

    /// <summary>
    /// Wraps the frame, for example FrameNum 8 goes 7, 8, then 0, and re-adds the rect of each
    /// qualifying cell with the new frame tile.
    /// </summary>
    void UpdateSpecialAnim()
    {
        this.specialAnimFrame++;
        if (this.specialAnimFrame >= this.specialAnimParams.FrameNum)
            this.specialAnimFrame %= this.specialAnimParams.FrameNum;
        this.cellGridSpecialAnim.Cache.Clear();
        for (int i = 0; i < data.Length; ++i)
            this.UpdateSpecialAnimRect(i, cellDisplayDataArray[i]);
    }

    /// <summary>
    /// In paint passes, all layers are drawn in window-local coordinates; outside paint passes,
    /// only the claim bubble and the cell buttons are drawn.
    /// </summary>
    public override void DrawItem()
    {
        if (!this.drawDataUpdated)
            return;
        if (this.IsPaint())
        {
            var winRenderRect = this.GetRenderRect();
            // Translates window-local cell rects to the window's render position; the current
            // GUI.matrix is passed along with it.
            var contentTransMat = Matrix4x4.TRS(
                new Vector3(winRenderRect.x, winRenderRect.y, 0),
                Quaternion.identity,
                Vector3.one);
            var contentTransMat2 = GUI.matrix;
            divisionLine.Draw();
            bgBorder.Draw();
            // List order is draw order, so item icons and the white mask sit above the
            // backgrounds, digits and highlight.
            RenderRectMaker.DrawWithMatrices(new RenderRectMaker[] {
                this.cellGridBgDraw,
                this.cellGridNumDraw,
                this.cellGridHighlightDraw,
                this.cellGridItemDefaultBgDraw,
                this.cellGridItemDraw,
                this.cellGridItemWhiteMaskDraw },
                contentTransMat, contentTransMat2);
            descLbl.Draw();
            // The special animation is drawn after the description label, above every cell layer.
            RenderRectMaker.DrawWithMatrices(new RenderRectMaker[] {
                this.cellGridSpecialAnim },
                contentTransMat, contentTransMat2);
            this.firstOpenAnimCtl.DrawWithMatrices(contentTransMat, contentTransMat2);

            claimBubble.Draw();
        }
        else
        {
            claimBubble.Draw();
            this.DrawCellBtns();
        }
    }

    /// <summary>
    /// Tints every layer with the window color; layers are null after OnPopOver, hence the null
    /// check.
    /// </summary>
    public override void SetColor(Color c)
    {
        base.SetColor(c);
        foreach (var drawer in new RenderRectMaker[] { this.cellGridBgDraw,
            this.cellGridNumDraw, this.cellGridItemDefaultBgDraw, this.cellGridItemDraw,
            this.cellGridItemWhiteMaskDraw, this.cellGridSpecialAnim, this.cellGridHighlightDraw})
        {
            if (!object.ReferenceEquals(drawer, null))
                drawer.Cache.MulColor = c;
        }
    }

    void DrawCellBtns()
    {
        for (int i = 0; i < data.Length; ++i)
            this.cellBtns[i].Draw();
    }

    #endregion

    /// <summary>
    /// Adds one cell's background, day digits, item layers and special-animation rect; the day
    /// number is index + 1.
    /// </summary>
    void AddCellToDrawers(int index, CellDisplayData cell)
    {
        int day = index + 1;
        string bgName = null;

        // Days up to the current login day use the reached background; later days use the normal
        // one.
        if (day <= DailyLoginRewardMgr.Instance.LoginDayCnt)
            bgName = "Login_down";
        else
            bgName = "Login_normal";

        // draw bg
        cellGridBgDraw.Add(cell.TheRect, bgSprite.FindTile(bgName));

        // draw num on bg
        var numDigitCnt = (day >= 10) ? 2 : 1;

        // Only one or two digits are drawn, so days from 100 up would show only their last two
        // digits.
        for (int i = 0; i < numDigitCnt; ++i)
        {
            // Digits are taken from lowest to highest; for day 15, digit 5 goes to slot 1 and
            // digit 1 to slot 0, each slot being cellDigitSize.x + cellDigitMargin wide.
            var digit = day % 10;
            // digits are rendered from high to low so day = 15 => [0] = '1', [1] = '5'
            var digitRect = new Rect(
                cell.TheRect.x + cellDigitStartMargin + (numDigitCnt - i - 1) * (cellDigitSize.x + cellDigitMargin),
                cell.TheRect.y + cellDigitStartMargin,
                cellDigitSize.x,
                cellDigitSize.y);
            this.cellGridNumDraw.Add(digitRect, bgSprite.FindTile(string.Format("Login_{0}", digit)));

            day /= 10;
        }

        this.UpdateItemIcon(index, cell);
        this.UpdateSpecialAnimRect(index, cell);
    }

    #region UpdateRender

    /// <summary>
    /// Only special days that are not yet claimed get the animation; the rect centers the animation
    /// size on the cell, so size 140 over a 100 cell starts 20 left and 20 up.
    /// </summary>
    void UpdateSpecialAnimRect(int index, CellDisplayData cell)
    {
        if (data[index].Special && !DailyLoginRewardMgr.Instance.HasClaimedOnDay(index + 1))
            this.cellGridSpecialAnim.Add(
                    new Rect(    // 特效容器约束
                        cell.TheRect.x - (specialAnimParams.Size.x - cell.TheRect.width) / 2,
                        cell.TheRect.y - (specialAnimParams.Size.y - cell.TheRect.height) / 2,
                        specialAnimParams.Size.x,
                        specialAnimParams.Size.y),
                    this.specialAnimSprite.FindTile(string.Format("xingxing_{0:0000}", this.specialAnimFrame)));
    }

    /// <summary>
    /// Adds a cell's default icon background, item icon and either a white mask or a highlight;
    /// cells with ItemId of 0 or less get none of these.
    /// </summary>
    void UpdateItemIcon(int index, CellDisplayData cell)
    {
        // Centers the icon in the cell; cellBgSize 100 and cellIconSize 80 give a margin of 10.
        var margin = (cellBgSize - cellIconSize) / 2;
        string iconName = TextureMgr.instance().LoadTileNameOfItem(data[index].ItemId);
        var icon = iconSprite.FindTile(iconName);
        if (data[index].ItemId > 0)
        {
            var itemRect = new Rect(
                cell.TheRect.x + margin,
                cell.TheRect.y + margin,
                cellIconSize,
                cellIconSize);
            this.cellGridItemDefaultBgDraw.Add(
                itemRect,
                bgSprite.FindTile("icon_default_bg"),
                (!DailyLoginRewardMgr.Instance.HasClaimedOnDay(index + 1)) ? Color.white : afterClaim);
            // Falls back to the default icon tile when the item's tile is not found; claimed days
            // are tinted with afterClaim.
            this.cellGridItemDraw.Add(
                itemRect,
                icon == null ? iconSprite.FindTile("icon_default") : icon,
                (!DailyLoginRewardMgr.Instance.HasClaimedOnDay(index + 1)) ? Color.white : afterClaim
                );

            // Days after the current login day get the white mask; reached but unclaimed days get
            // the highlight; claimed days get neither.
            if (index + 1 > DailyLoginRewardMgr.Instance.LoginDayCnt)
                cellGridItemWhiteMaskDraw.Add(itemRect,
                    iconSprite.FindTile("item_white"),
                    itemWhiteMaskColor);
            else if (!DailyLoginRewardMgr.Instance.HasClaimedOnDay(index + 1))
            {
                // With cellHighlightSize 125 and cellBgSize 100 the margin is -12.5, so the
                // highlight extends past the cell edge.
                var highlightMargin = (cellBgSize - cellHighlightSize) / 2;
                var highlightRect = new Rect(cell.TheRect.x + highlightMargin, cell.TheRect.y + highlightMargin,
                        cellHighlightSize, cellHighlightSize);
                cellGridHighlightDraw.Add(highlightRect, new Rect(0, 0, 1, 1));
            }
        }
    }

    // to be called after claim operation succeeded
    void UpdateItemDraw()
    {
        // Only the item layers are cleared and rebuilt; backgrounds, digits and the special
        // animation stay, and the animation drops claimed days on its next frame.
        this.cellGridItemDraw.Cache.Clear();
        this.cellGridHighlightDraw.Cache.Clear();
        this.cellGridItemDefaultBgDraw.Cache.Clear();
        this.cellGridItemWhiteMaskDraw.Cache.Clear();
        for (int i = 0; i < data.Length; ++i)
            this.UpdateItemIcon(i, cellDisplayDataArray[i]);
    }
    #endregion
}
