/*
 * Switches menus by growing the incoming menu from almost zero to just past full size, settling it
 * back to 1, and fading it in. The outgoing menu shrinks and fades out instead. StartTrans blocks
 * touch and saves both menus' colours and rects, and SetStartPos resets alpha and scale. After
 * that, FadeinUpdate or FadeoutUpdate is called each frame until IsFin. When it finishes, touch is
 * allowed again and both menu references are cleared.
 */
using System;
using UnityEngine;
using KBN;
#pragma warning disable

[Serializable]
public class Transition_BlowUp : Transition
{
    /// <summary>
    /// Phases of the fade-in scale: grow, shrink back, done.
    /// </summary>
    public enum TRANSITON_STATE
    {
        NONE,
        BLOW_UP,
        REDUCE,
        OVER
    }

    float alpha;

    Color m_curMenuColor;
    Color m_nextMenuColor;

    float m_scale;
    private TRANSITON_STATE m_state;
    public Transition_BlowUp()
    {
    }

    public override void FadeinUpdate()
    {
        if (IsFin() == true)
        {
            return;
        }
        // Alpha is in 0–255 units and rises by 30 per call, not by frame time, so the menu is
        // fully opaque after 9 calls (270, clamped to 255).
        alpha += 30;

        if (m_state == TRANSITON_STATE.BLOW_UP)
        {
            // Starting from 0.0001, scale passes 1.1 after 16 calls (about 1.12). REDUCE then
            // needs 2 more calls (1.05, then 0.98) before the scale snaps to 1.0.
            m_scale += 0.07f;
            if (m_scale >= 1.1f)
            {
                m_state = TRANSITON_STATE.REDUCE;
            }
        }
        else if (m_state == TRANSITON_STATE.REDUCE)
        {
            m_scale -= 0.07f;
            if (m_scale <=  1.0f)
            {
                m_state = TRANSITON_STATE.OVER;
                m_scale = 1.0f;
                m_bFin = true;
            }
        }
        if (alpha >= 255)
        {
            alpha = 255;
        }

        m_nextMenuColor.a = 1.0f * alpha / 255;
        m_nextMenu.SetColor(m_nextMenuColor);

        Menu tempMenu = m_nextMenu as Menu;
        if (tempMenu != null)
        {
            tempMenu.SetScale(m_scale);
        }
        // The centred position is divided by m_scale. For example, x 0, width 640 and scale 0.5
        // give (0 + 0.5*320) / 0.5 = 320.
        m_nextMenu.rect.x =  (rectNextMenu.x + (1 - m_scale) * rectNextMenu.width/2) / m_scale;
        m_nextMenu.rect.y =  (rectNextMenu.y + (1 - m_scale) * rectNextMenu.height/2) / m_scale;
        if (m_bFin == true)
        {
            // 允许点击
            KBN.GameMain.singleton.TouchForbidden = false;
            if (m_nextMenu)
                m_nextMenu.SetDisabled(false);
            m_curMenu = null;
            m_nextMenu = null;
        }
    }

    public override void SetStartPos(Vector2 _pos)
    {
        alpha = 0;
        m_scale = 0.0001f;

        m_state = TRANSITON_STATE.BLOW_UP;
    }

    public override void StartTrans(UIObject curMenu, UIObject nextMenu)
    {
        KBN.GameMain.singleton.TouchForbidden = true;
        m_nextMenu = nextMenu;
        m_curMenu = curMenu;
        if (m_nextMenu)
            m_nextMenuColor = m_nextMenu.GetColor();
        if (m_curMenu)
            m_curMenuColor = m_curMenu.GetColor();

        if (curMenu)
            rectCurMenu = curMenu.rect;

        if (m_nextMenu)
            rectNextMenu = m_nextMenu.rect;

        m_bFin = false;
    }

    public override void FadeoutUpdate()
    {
        if (IsFin())
        {
            return;
        }
        // The outgoing menu loses 30 alpha and 0.1 scale per call. The transition finishes once
        // scale reaches 0 or below.
        alpha -= 30;
        m_scale -= 0.1f;
        if (m_scale <= 0)
        {
            // Scale is held above zero because the rect lines below divide by it.
            m_scale = 0.001f;
            m_bFin = true;
        }
        if (alpha <= 0)
        {
            alpha = 0;
        }

        m_curMenuColor.a = 1.0f * alpha / 255;
        m_curMenu.SetColor(m_curMenuColor);

        Menu tempMenu = m_curMenu as Menu;
        if (tempMenu != null)
        {
            tempMenu.SetScale(m_scale);
        }
        m_curMenu.rect.x =  (rectCurMenu.x + (1 - m_scale) * rectCurMenu.width / 2) / m_scale;
        m_curMenu.rect.y =  (rectCurMenu.y + (1 - m_scale) * rectCurMenu.height / 2) / m_scale;
        if (m_bFin == true)
        {
            // 允许点击
            KBN.GameMain.singleton.TouchForbidden = false;
            if (m_curMenu)
                m_curMenu.SetVisible(false);
            if (m_nextMenu)
                m_nextMenu.SetDisabled(false);
            // Puts back the position saved in StartTrans so the hidden menu is at its normal place
            // when it is next shown.
            m_curMenu.rect.x = rectCurMenu.x;
            m_curMenu.rect.y = rectCurMenu.y;
            m_curMenu = null;
            m_nextMenu = null;
        }
    }
}
