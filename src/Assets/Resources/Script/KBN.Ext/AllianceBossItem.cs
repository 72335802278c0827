/*
 * Renders one row of the alliance boss layer list in one of three states, chosen by comparing the
 * row's layer with the controller's current layer. SetRowData picks the state and then sets rects,
 * button textures, texts and visibility. Draw tints the background widgets with GUI.color by
 * state. ShowAnimation replays the current-row update when a reset notification arrives. The two
 * click handlers gate on the same state, so locked rows ignore clicks and the reset menu opens
 * only when the retry texture is showing.
 */
using KBN;

using UnityEngine;


/// <summary>
///  联盟BOSS地图的展开条目
/// </summary>

[System.Serializable]
public class AllianceBossLevelListItem : ListItem
{
    //type
    [System.Serializable]
    public enum Type
    {
        /// <summary>
        /// SetRowData chooses this for layers below curLayer, TYPE_CURRENT for the layer equal to
        /// it and TYPE_LOCKED for layers above it.
        /// </summary>
        TYPE_UNLOCK,
        TYPE_CURRENT,
        TYPE_LOCKED
    }
    /// <summary>
    /// Written by SetRowData and read by Draw, ShowAnimation and both click handlers, so it
    /// reflects the controller state at the last SetRowData call.
    /// </summary>
    public Type m_type;
    //item
    [SerializeField]
    SimpleLabel circleBack;
    [SerializeField]
    Button btnReset;
    [SerializeField]
    FlickerLabel resetLight;
    [SerializeField]
    AnimationLabel animLabel;
    [SerializeField]
    Button btnBack;
    [SerializeField]
    Button btnArrow;
    [SerializeField]
    FlickerLabel lightTop;
    [SerializeField]
    SimpleLabel nameText;
    [SerializeField]
    SimpleLabel currentTips;
    [SerializeField]
    SimpleLabel levelNum;
    //color
    [SerializeField]
    Color colorDark;
    [SerializeField]
    Color lockColor;
    //rect
    [SerializeField]
    Rect circleBackRect1;
    [SerializeField]
    Rect btnResetRect1;
    [SerializeField]
    Rect btnBackRect1;
    [SerializeField]
    Rect circleBackRect2;
    [SerializeField]
    Rect btnResetRect2;
    [SerializeField]
    Rect btnBackRect2;
    /// <summary>
    /// Holds GUI.color from the start of Draw so the tint can be undone before the text labels are
    /// drawn.
    /// </summary>
    Color oldColor;
    /// <summary>
    /// Set by SetRowData. The as-cast leaves it null for data of another type, and the following
    /// dataItem.layer access would then throw.
    /// </summary>
    public AllianceBossLayerInfo dataItem;

    public override void Init()
    {
        base.Init();
        // Loads the default texture only when no background is already assigned, so a serialized
        // texture is kept.
        if (circleBack.mystyle.normal.background == null)
            circleBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui", TextureType.DECORATION);
        btnBack.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Hexagon-bg", TextureType.DECORATION);
        btnBack.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Hexagon-bg", TextureType.DECORATION);
        btnBack.OnClick = handleClick;
        btnReset.OnClick = handleReset;
        lightTop.setBackground("Orange_AndDown_gradient", TextureType.DECORATION);
        lightTop.Init();
        btnArrow.setNorAndActBG("button_moreinfo_small2_normal", "button_moreinfo_small2_down");
        levelNum.txt = string.Empty;
        // This is the raw key until the retry branch in SetRowData or ShowAnimation replaces it
        // with the localized string.
        currentTips.txt = "Dungeon.CurrentLevel";
        resetLight.setBackground("icon-cave-retry", TextureType.DECORATION);
        resetLight.Init();
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
    }

    public override int Draw()
    {
        // Child widget rects are relative to this row's rect inside the group.
        GUI.BeginGroup(rect);
        oldColor = GUI.color;
        // Unlocked and locked rows are dimmed with colorDark. The current row keeps the caller's
        // color.
        switch (m_type)
        {
            case Type.TYPE_UNLOCK:
                GUI.color = colorDark;
                break;
            case Type.TYPE_CURRENT:
                break;
            case Type.TYPE_LOCKED:
                GUI.color = colorDark;
                break;
            default:
                break;
        }
        btnBack.Draw();
        circleBack.Draw();
        // Saves the state tint so locked rows can draw only the reset button in lockColor. The
        // tint is then restored for the light, arrow and animation widgets.
        Color tempColor = GUI.color;
        if (m_type == Type.TYPE_LOCKED)
            GUI.color = lockColor;
        btnReset.Draw();
        GUI.color = tempColor;
        resetLight.Draw();
        btnArrow.Draw();
        lightTop.Draw();
        animLabel.Draw();
        // Restoring the color here keeps the name, counter and tip text untinted in every state.
        GUI.color = oldColor;
        nameText.Draw();
        levelNum.Draw();
        currentTips.Draw();
        GUI.EndGroup();
        return -1;
    }

    public override void Update()
    {
    }

    public override void SetRowData(object data)
    {
        // Example: with curLayer 3, layer 2 becomes TYPE_UNLOCK, layer 3 becomes TYPE_CURRENT and
        // layer 5 becomes TYPE_LOCKED.
        int curlayer = KBN.AllianceBossController.instance().curLayer;
        this.dataItem = data as KBN.AllianceBossLayerInfo;

        if (dataItem.layer < curlayer)
            m_type = Type.TYPE_UNLOCK;
        else if (dataItem.layer == curlayer)
            m_type = Type.TYPE_CURRENT;
        else
            m_type = Type.TYPE_LOCKED;
        // The name shows the layer 1-based, so layer 0 appears as 1 in the Dungeon.Level format.
        nameText.txt = string.Format(KBN.Datas.getArString("Dungeon.Level"), dataItem.layer + 1);
        switch (m_type)
        {
            case Type.TYPE_UNLOCK:
                circleBack.rect = circleBackRect1;
                btnReset.rect = btnResetRect1;
                btnBack.rect = btnBackRect1;
                btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                resetLight.SetVisible(false);
                lightTop.SetVisible(false);
                btnArrow.SetVisible(true);
                levelNum.SetVisible(true);
                currentTips.SetVisible(false);
                nameText.SetVisible(true);
                nameText.rect.y = 52;
                // A passed layer always shows its full count. For example, 8 levels gives "8/8".
                int onceNum = dataItem.levelList.Count;
                levelNum.txt = onceNum + "/" + onceNum;
                break;
            case Type.TYPE_CURRENT:
                circleBack.rect = circleBackRect1;
                btnReset.rect = btnResetRect1;
                btnBack.rect = btnBackRect1;
                nameText.rect.y = 52;
                // This is true unless the event is in progress and the attempt has failed. Only
                // that combination shows the retry button, and it is the same condition
                // handleReset requires.
                if (AllianceBossController.instance().IsInProgress() == false || AllianceBossController.instance().IsFail() == false)
                {
                    resetLight.SetVisible(false);
                    // On the last level with the boss HP at or below zero, the reset button uses
                    // the same texture as passed layers. Otherwise it uses Attackui1.
                    if (AllianceBossController.instance().IsLast() && AllianceBossController.instance().curBossHp <= 0)
                    {
                        btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                        btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                    }
                    else
                    {
                        btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui1", TextureType.DECORATION);
                        btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui1", TextureType.DECORATION);
                    }
                    currentTips.SetVisible(false);
                    nameText.SetVisible(true);
                    int onceNum11 = dataItem.levelList.Count;
                    // curLevelIndex is 0-based. For example, index 2 of 8 levels shows "3/8".
                    levelNum.txt = (AllianceBossController.instance().curLevelIndex + 1) + "/" + onceNum11;
                    levelNum.SetVisible(true);
                }
                else
                {
                    // Retry state: the flicker light and retry texture appear, and the localized
                    // "current level" tip replaces the name and counter.
                    resetLight.SetVisible(true);
                    btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("button-cave-Retry", TextureType.DECORATION);
                    btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("button-cave-Retry", TextureType.DECORATION);
                    currentTips.txt = KBN.Datas.getArString("Dungeon.CurrentLevel");
                    currentTips.SetVisible(true);
                    nameText.SetVisible(false);
                    levelNum.SetVisible(false);
                }
                // Both branches of the current state show the top light and the arrow.
                lightTop.SetVisible(true);
                btnArrow.SetVisible(true);
                break;
            case Type.TYPE_LOCKED:
                circleBack.rect = circleBackRect2;
                btnReset.rect = btnResetRect2;
                btnBack.rect = btnBackRect2;
                // Locked rows use an icon texture, hide every extra widget and move the name up to
                // y 40.
                btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_whisper", TextureType.ICON);
                btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("icon_whisper", TextureType.ICON);
                resetLight.SetVisible(false);
                lightTop.SetVisible(false);
                btnArrow.SetVisible(false);
                levelNum.SetVisible(false);
                currentTips.SetVisible(false);
                nameText.SetVisible(true);
                nameText.rect.y = 40;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Acts only on a row whose last SetRowData made it current, because m_type is not recomputed
    /// here. It restarts the animation and repeats the current-state branch of SetRowData with
    /// fresh controller values, without rebinding the data.
    /// </summary>
    public override void ShowAnimation()
    {
        if (m_type == Type.TYPE_CURRENT)
        {
            animLabel.Init("tongyongbaopo000", 6, KBN.AnimationLabel.LABEL_STATE.SIGLE);
            animLabel.Start();
            if (AllianceBossController.instance().IsInProgress() == false || AllianceBossController.instance().IsFail() == false)
            {
                resetLight.SetVisible(false);
                if (AllianceBossController.instance().IsLast() && AllianceBossController.instance().curBossHp <= 0)
                {
                    btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                    btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui3", TextureType.DECORATION);
                }
                else
                {
                    btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui1", TextureType.DECORATION);
                    btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("pve-cave-Attackui1", TextureType.DECORATION);
                }
                currentTips.SetVisible(false);
                nameText.SetVisible(true);
                int onceNum2 = dataItem.levelList.Count;
                levelNum.txt = (AllianceBossController.instance().curLevelIndex + 1) + "/" + onceNum2;
                levelNum.SetVisible(true);
            }
            else
            {
                resetLight.SetVisible(true);
                btnReset.mystyle.normal.background = TextureMgr.instance().LoadTexture("button-cave-Retry", TextureType.DECORATION);
                btnReset.mystyle.active.background = TextureMgr.instance().LoadTexture("button-cave-Retry", TextureType.DECORATION);
                currentTips.txt = KBN.Datas.getArString("Dungeon.CurrentLevel");
                currentTips.SetVisible(true);
                nameText.SetVisible(false);
                levelNum.SetVisible(false);
            }

        }
    }

    /// <summary>
    /// Non-locked rows push AllianceBossMenu and pass this row's layer as the menu parameter.
    /// </summary>
    public override void handleClick()
    {
        // 未解锁的不响应
        if (m_type == Type.TYPE_LOCKED)
            return;

        MenuMgr.getInstance().PushMenu("AllianceBossMenu", dataItem.layer, "trans_immediate_hide_bottom");
    }

    /// <summary>
    /// Opens the reset menu only for a current row whose event is in progress and whose attempt
    /// failed, which matches the case where SetRowData shows the retry texture.
    /// </summary>
    public override void handleReset()
    {
        // 只有当前可挑战的关卡响应事件
        if (m_type != Type.TYPE_CURRENT)
            return;

        // 活动已经结束的不能直接挑战
        if (AllianceBossController.instance().IsInProgress() == false)
            return;

        // 挑战成功的当前关卡不做响应
        if (AllianceBossController.instance().IsFail() == false)
            return;

        MenuMgr.getInstance().PushMenu("AllianceBossResetMenu", null, "trans_zoomComp");
    }
}
