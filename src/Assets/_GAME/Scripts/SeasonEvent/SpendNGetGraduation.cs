/*
 * A milestone marker on the gem progress bar: a bubble holding the reward text, the bubble's
 * arrow, a tick graphic and the milestone's gem count below it. Init loads the graphics; SetData
 * lays out every part around the serialized offset, the anchor point the progress component aligns
 * with the bar position.
 */
using UnityEngine;

[System.Serializable]
public class SpendNGetGraduation : UIObject
{
    #region SerializeVariable
    [SerializeField]
    private SimpleLabel bubbleBox;
    [SerializeField]
    private SimpleLabel rewardTip;
    [SerializeField]
    private SimpleLabel bubbleArrow;
    [SerializeField]
    private SimpleLabel graduation;
    [SerializeField]
    private SimpleLabel numberLabel;
    /// <summary>
    /// Anchor point inside the marker: the tick is centered on offset.x with its top at offset.y,
    /// and the arrow ends there.
    /// </summary>
    [SerializeField]
    private Vector2 offset;

    [SerializeField]
    private string rewardTipKey = "Reward {0}";
    #endregion SerializeVariable
    public override Vector2 Offset
    {
        get { return offset; }
    }
    /// <summary>
    /// Height of the tick graphic, which the progress component uses to center the marker on the
    /// bar.
    /// </summary>
    public override float graduationHeight
    {
        get { return graduation.rect.height; }
    }

    #region UIObject
    public override void Init()
    {
        TextureMgr textureMgr = TextureMgr.instance();
        TileSprite iconSpt = textureMgr.IconSpt();

        bubbleBox.useTile = true;
        bubbleBox.tile = iconSpt.GetTile("Login_bubble");
        bubbleArrow.mystyle.normal.background = textureMgr.LoadTexture("Login_bubbleArrow", TextureType.BACKGROUND);
        graduation.tile = iconSpt.GetTile("Graduation");
    }
    public override void SetData(int index, int number)
    {
        bubbleBox.rect.x = 0;
        bubbleBox.rect.y = 0;
        bubbleBox.rect.width = rect.width;
        rewardTip.rect = bubbleBox.rect;
        // Index is zero-based, so index 0 fills the key's placeholder with 1.
        rewardTip.txt = string.Format(KBN.Datas.getArString(rewardTipKey), index + 1);

        // Centers the arrow on the anchor and ends it at offset.y: width 20 and offset.x 50 give x
        // 40.
        bubbleArrow.rect.x = offset.x - 0.5f * bubbleArrow.rect.width;
        bubbleArrow.rect.y = offset.y - bubbleArrow.rect.height;

        graduation.rect.x = offset.x - 0.5f * graduation.rect.width;
        graduation.rect.y = offset.y;

        numberLabel.rect.x = offset.x - 0.5f * numberLabel.rect.width;
        // Places the number directly under the tick.
        numberLabel.rect.y = offset.y + graduation.rect.height;
        numberLabel.txt = number.ToString();
    }
    public override int Draw()
    {
        if (!visible)
        {
            return -1;
        }
        GUI.BeginGroup(rect);

        bubbleBox.Draw();
        bubbleArrow.Draw();
        rewardTip.Draw();

        graduation.Draw();
        numberLabel.Draw();
        GUI.EndGroup();
        return 0;
    }
    #endregion UIObject
}
