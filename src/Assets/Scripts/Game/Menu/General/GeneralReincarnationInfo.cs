/*
 * Shows a general's badge in one of two styles, chosen by the isStar flag passed to SetData. The
 * reincarnation style shows a star frame and star tiles from the icon sprite with a HighLightBlue
 * name, and the plain style shows a textured level icon with a BTN_ON name colour. prot_drawItems
 * then draws all three badge labels plus the name label, which is optional in both methods.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class GeneralReincarnationInfo : ListItem
{
    [SerializeField]
    protected Label levelIcon;

    [SerializeField]
    protected Label m_starHeroIconFrame;

    [SerializeField]
    protected Label m_star;

    [SerializeField]
    protected Label m_generalName;

    protected override void SetData(bool isStar)
    {
        TextureMgr textureMgr = TextureMgr.instance();
        var iconSpt = textureMgr.IconSpt();

        if (isStar)
        {
            // Both star labels are set to not draw their tiles by graphics before the
            // reincarnation tiles are assigned.
            m_starHeroIconFrame.drawTileByGraphics = false;
            m_star.drawTileByGraphics = false;

            m_starHeroIconFrame.SetVisible(true);
            m_starHeroIconFrame.useTile = true;
            m_starHeroIconFrame.tile = iconSpt.GetTile("frame_reincarnation");

            m_star.SetVisible(true);
            m_star.useTile = true;
            m_star.tile = textureMgr.IconSpt().GetTile("lv_reincarnation");

            levelIcon.SetVisible(false);

            // The name label may be absent, so every use of it is null-checked.
            if (m_generalName != null)
            {
                m_generalName.normalTxtColor = FontColor.HighLightBlue;
            }
        }
        else
        {
            m_starHeroIconFrame.SetVisible(false);
            m_star.SetVisible(false);

            levelIcon.SetVisible(true);
            // The plain style uses a loaded texture as the label background rather than a sprite
            // tile.
            levelIcon.mystyle.normal.background = textureMgr.LoadTexture("Button_UserInfo_lv", TextureType.DECORATION);

            if (m_generalName != null)
            {
                m_generalName.normalTxtColor = FontColor.BTN_ON;
            }
        }
    }

    protected override void prot_drawItems()
    {
        m_starHeroIconFrame.Draw();
        m_star.Draw();

        levelIcon.Draw();
        if (m_generalName != null)
        {
            m_generalName.Draw();
        }
    }
}
