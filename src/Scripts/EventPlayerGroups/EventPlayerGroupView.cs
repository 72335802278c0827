/*
 * Builds and draws one group column on an event's group page: a pillar, a shield for the group
 * index, a title with its level range, and the group's top reward in a frame. Init fills the
 * labels, loads the textures, starts the effect animations and places the children from a layout
 * config, in that order. Update advances the animations and a pulsing highlight alpha, which Draw
 * then reads. Effects, highlight and reward frame appear only when the user belongs to this group.
 * Draw also stores the inspect button's screen rect for the detail menu opened on click.
 */
using System;
using System.Text;

using UnityEngine;

[System.Serializable]
public class EventPlayerGroupView : UIObject
{
  /// <summary>
  /// Per-view layout values: PillarHeight sets the pillar's height, and XOffset is the horizontal
  /// center of the view in its parent, since InitLayout subtracts half the view's width from it.
  /// </summary>
  [System.Serializable]
  public class GroupViewLayoutConfig
  {
    [SerializeField] private float pillarHeight;
    [SerializeField] private float xOffset;

    public virtual float PillarHeight{ get { return pillarHeight; } }
    public virtual float XOffset{ get { return xOffset; } }
  }

  // ** Data members

  [SerializeField] Label descLabel;
  [SerializeField] private Label pillar;
  [SerializeField] private Label pillarHighlight;
  [SerializeField] private Label shield;
  [SerializeField] private Label shieldEffect;
  private LabelFrameAnimator shieldEffectAnim;
  private TileSprite shieldEffectSpt;
  [SerializeField] private Label rewardIconDefaultBg;
  [SerializeField] private Label rewardIcon;
  [SerializeField] private Label rewardFrame;
  [SerializeField] private Label rewardEffect;
  [SerializeField] private Button rewardInspectBtn;
  private LabelFrameAnimator rewardEffectAnim;
  private TileSprite rewardEffectSpt;

  [SerializeField] private Color pillarColorPlayer;
  [SerializeField] private Color pillarColorOther;
  [SerializeField] private float pillarHighlightMaxAlpha = 1.0f;
  [SerializeField] private float pillarHighlightMinAlpha = 0.8f;
  [SerializeField] private float pillarHighlightPeriod = 1.0f;
  [SerializeField] private float pillarHighlightHeightDiff;
  [SerializeField] private float pillarIconDistance;
  [SerializeField] private Vector2 shieldOffset;
  [SerializeField] private Vector2 shieldEffectOffset;
  [SerializeField] private Vector2 descLabelOffset;
  [SerializeField] private Vector2 pillarHighlightOffset;

  // Misc. data members
  private bool userInGroup;
  /// <summary>
  /// Seconds since Init, fed into the cosine that drives the highlight pulse; Init resets it so
  /// each new view starts at full alpha.
  /// </summary>
  private float timeElapsed = 0f;
  private float pillarHighlightAlpha;

  // Reward
  private bool needInspectBtn;
  private int rewardCategory;
  private int rewardId;
  /// <summary>
  /// Screen-space copy of the inspect button rect, refreshed on every Draw and read on click as the
  /// zoom origin for the detail menu.
  /// </summary>
  private Rect rewardInspectBtnScreenRect;

  /// <summary>
  /// Layout must run last because it reads the sizes of labels whose content has already been set.
  /// </summary>
  public override void Init(GroupViewLayoutConfig layoutConfig, EventCenterGroupBasicInfo data, int groupIndex, bool userInGroup)
  {
    this.userInGroup = userInGroup;

    InitDescLabel(data);
    InitPillar();
    InitPillarHighlight();
    shield.mystyle.normal.background = TextureMgr.instance().LoadTexture(string.Format("league_{0}", groupIndex), TextureType.DECORATION);
    InitTopReward(data);
    InitEffects();
    InitLayout(layoutConfig);

    timeElapsed = 0;
  }

  /// <summary>
  /// Produces text such as "Title\nLv 10 - 20", or "Title\nLv 30 +" when MaxLevel is int.MaxValue,
  /// which marks a group with no upper level bound.
  /// </summary>
  private void InitDescLabel(EventCenterGroupBasicInfo data)
  {
    StringBuilder descBuilder = new StringBuilder();
    descBuilder.Append(data.Title);
    descBuilder.Append("\nLv ");
    descBuilder.Append(data.MinLevel);
    if (data.MaxLevel == int.MaxValue)
      descBuilder.Append(" +");
    else
    {
      descBuilder.Append(" - ");
      descBuilder.Append(data.MaxLevel);
    }

    descLabel.txt = descBuilder.ToString();
  }

  private void InitPillar()
  {
    pillar.mystyle.normal.background = TextureMgr.instance().LoadTexture("league_Column", TextureType.DECORATION);
  }

  private void InitPillarHighlight()
  {
    pillarHighlight.mystyle.normal.background = TextureMgr.instance().LoadTexture("league_ColumnHighlight", TextureType.DECORATION);
  }

  /// <summary>
  /// The icon and the default background share one rect, and the icon draws over the background.
  /// The tile name comes from the top reward's item id.
  /// </summary>
  private void InitTopReward(EventCenterGroupBasicInfo data)
  {
    rewardIconDefaultBg.useTile = true;
    rewardIconDefaultBg.tile = TextureMgr.instance().BackgroundSpt().GetTile("icon_default_bg");

    rewardIcon.useTile = true;
    rewardIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
    rewardIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(data.TopRewardItemId);

    rewardFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("chestFrame", TextureType.DECORATION);
    rewardFrame.SetVisible(userInGroup);

    rewardId = data.TopRewardItemId;
    rewardCategory = (int)KBN.MyItems.GetItemCategoryByItemId(rewardId);

    // Only the genius, equipment-part, normal-equipment and important-equipment categories get a
    // clickable inspect button; for any other category Draw skips the button.
    if (
      rewardCategory == (int)KBN.MyItems.Category.genius || 
      rewardCategory == (int)KBN.MyItems.Category.EquipParts || 
      rewardCategory == (int)KBN.MyItems.Category.normalEquip ||
      rewardCategory == (int)KBN.MyItems.Category.ImportantEquip)
        needInspectBtn = true;

    rewardInspectBtn.OnClick = new Action<object>(OnClickRewardInspectBtn);
  }

  /// <summary>
  /// The animators are created only for the user's own group, so they stay null for every other
  /// view and Update and OnPopped check for that.
  /// </summary>
  private void InitEffects()
  {
    shieldEffect.SetVisible(userInGroup);
    if (userInGroup)
    {
      shieldEffectSpt = TileSprite.CreateSprite(TextureMgr.instance().LoadText("EventPlayerGroupAnim", TextureType.ATLAS));
      shieldEffectAnim = new LabelFrameAnimator(shieldEffect, shieldEffectSpt, "EventPlayerGroupAnim_000", 8, 8);
      shieldEffectAnim.Play();
    }

    rewardEffect.SetVisible(userInGroup);
    if (userInGroup)
    {
      rewardEffectSpt = TileSprite.CreateSprite(TextureMgr.instance().LoadText("DailyLoginUIAnim", TextureType.ATLAS));
      rewardEffectAnim = new LabelFrameAnimator(rewardEffect, rewardEffectSpt, "xingxing_000", 8, 6);
      rewardEffectAnim.Play();
    }
  }

  /// <summary>
  /// Children are drawn inside GUI.BeginGroup(rect), so each child x of (rect.width - child width)
  /// / 2 centers it in the view. Example: a view 200 wide with a pillar 60 wide gives pillar x =
  /// 70.
  /// </summary>
  private void InitLayout(GroupViewLayoutConfig layoutConfig)
  {
    rect = new Rect(layoutConfig.XOffset - rect.width * 0.5f, rect.y, rect.width, rect.height);
    // The pillar's top is rect.yMax minus PillarHeight, which puts its bottom at rect.yMax and
    // lets columns of different heights share a baseline.
    pillar.rect = new Rect((rect.width - pillar.rect.width) * 0.5f, rect.yMax - layoutConfig.PillarHeight, pillar.rect.width, layoutConfig.PillarHeight);
    pillarHighlight.rect = new Rect((rect.width - pillarHighlight.rect.width) * 0.5f + pillarHighlightOffset.x, rect.yMax - layoutConfig.PillarHeight - pillarHighlightOffset.y, pillarHighlight.rect.width, layoutConfig.PillarHeight - pillarHighlightHeightDiff);
    shield.rect = new Rect((rect.width - shield.rect.width) * 0.5f + shieldOffset.x, rect.yMax - shieldOffset.y, shield.rect.width, shield.rect.height);
    shieldEffect.rect = new Rect((rect.width - shieldEffect.rect.width) * 0.5f + shieldEffectOffset.x, rect.yMax - shieldEffectOffset.y, shieldEffect.rect.width, shieldEffect.rect.height);
    // The reward frame sits pillarIconDistance above the pillar's top, so the reward follows the
    // pillar height.
    rewardFrame.rect = new Rect((rect.width - rewardFrame.rect.width) * 0.5f, pillar.rect.y - pillarIconDistance - rewardFrame.rect.height, rewardFrame.rect.width, rewardFrame.rect.height);
    // The inspect button takes the frame's rect so that clicking the frame opens the detail menu.
    rewardInspectBtn.rect = rewardFrame.rect;
    rewardEffect.rect = new Rect((rect.width - rewardEffect.rect.width) * 0.5f, rewardFrame.rect.center.y - rewardEffect.rect.height * 0.5f, rewardEffect.rect.width, rewardEffect.rect.height);
    rewardIcon.rect = rewardIconDefaultBg.rect = new Rect(rewardFrame.rect.center.x - rewardIcon.rect.width * 0.5f, rewardFrame.rect.center.y - rewardIcon.rect.height * 0.5f, rewardIcon.rect.width, rewardIcon.rect.height);
    descLabel.rect = new Rect((rect.width - descLabel.rect.width) * 0.5f + descLabelOffset.x, descLabelOffset.y, descLabel.rect.width, descLabel.rect.height);
  }

  public override void Update()
  {
    if (rewardEffectAnim != null && rewardEffectAnim.IsPlaying)
      rewardEffectAnim.Update();
    if (shieldEffectAnim != null && shieldEffectAnim.IsPlaying)
      shieldEffectAnim.Update();
    UpdatePillarHighlight();
  }

  /// <summary>
  /// The alpha moves between pillarHighlightMinAlpha and pillarHighlightMaxAlpha once per
  /// pillarHighlightPeriod seconds. With the defaults 1.0, 0.8 and 1: at t = 0 the cosine is 1 and
  /// the alpha is 1.0; at t = 0.5 the cosine is -1 and the alpha is 0.8.
  /// </summary>
  private void UpdatePillarHighlight()
  {
    if (!userInGroup)
      return;
    timeElapsed += Time.deltaTime;
    var cosNormalized = Mathf.Cos(2 * Mathf.PI / pillarHighlightPeriod * timeElapsed);
    pillarHighlightAlpha = 0.5f * (cosNormalized * (pillarHighlightMaxAlpha - pillarHighlightMinAlpha) + pillarHighlightMaxAlpha + pillarHighlightMinAlpha);
  }

  /// <summary>
  /// Stops both animations; EventPlayerGroups calls this before it destroys the view.
  /// </summary>
  public override void OnPopped()
  {
    if (rewardEffectAnim != null && rewardEffectAnim.IsPlaying)
      rewardEffectAnim.Stop();
    if (shieldEffectAnim != null && shieldEffectAnim.IsPlaying)
      shieldEffectAnim.Stop();
  }

  /// <summary>
  /// Draw order runs back to front, so the shield effect draws under the shield and the icon draws
  /// over its default background.
  /// </summary>
  public override int Draw()
  {
    GUI.BeginGroup(rect);

    DrawPillar();
    DrawPillarHighLight();
    descLabel.Draw();
    shieldEffect.Draw();
    shield.Draw();
    rewardIconDefaultBg.Draw();
    rewardIcon.Draw();
    rewardFrame.Draw();
    rewardEffect.Draw();
    if (needInspectBtn)
    {
      rewardInspectBtn.Draw();
      rewardInspectBtnScreenRect = KBN._Global.CalcScreenRect(rewardInspectBtn.rect);
    }
    GUI.EndGroup();

    return 0;
  }

  /// <summary>
  /// The previous GUI.backgroundColor is restored so that the player or other-group tint does not
  /// carry over to the labels drawn after the pillar.
  /// </summary>
  private void DrawPillar()
  {
    var oldBackgroundColor = GUI.backgroundColor;
    GUI.backgroundColor = !userInGroup ? pillarColorOther : pillarColorPlayer;
    pillar.Draw();
    GUI.backgroundColor = oldBackgroundColor;
  }

  private void DrawPillarHighLight()
  {
    if (!userInGroup)
      return;

    var oldBackgroundColor = GUI.backgroundColor;
    GUI.backgroundColor = new Color(1f, 1f, 1f, pillarHighlightAlpha);
    pillarHighlight.Draw();
    GUI.backgroundColor = oldBackgroundColor;
  }

  /// <summary>
  /// The ID, Category and inShop keys are passed to the ChestDetail menu. The stored screen rect's
  /// center is divided by the game's horizontal and vertical ratios before it is used as the zoom
  /// origin.
  /// </summary>
  private void OnClickRewardInspectBtn(object param)
  {
    var data = new HashObject(new Boo.Lang.Hash
    {
      { "ID",       rewardId },
      { "Category", rewardCategory },
      { "inShop",   false }
    });
    var origin = new Vector2(rewardInspectBtnScreenRect.center.x / KBN.GameMain.horizRatio, rewardInspectBtnScreenRect.center.y / KBN.GameMain.vertRatio);
    MenuMgr.getInstance().PushMenu("ChestDetail", data, "trans_zoomComp", origin);
  }
}
