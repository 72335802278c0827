/*
 * Slides the incoming menu up from y 960, and slides the outgoing menu down to about 960, with
 * Mathf.SmoothDamp easing over roughly 0.15 s. offSet and speed hold the easing state from frame
 * to frame. offSet is cut to a whole number every frame.
 */
using System;
using KBN;
using UnityEngine;
[Serializable]
public class Transition_Up : Transition
{
    protected float speed;
    public Transition_Up()
    {
    }

    public override void StartTrans(UIObject curMenu, UIObject nextMenu)
    {

        this.m_curMenu = curMenu;
        this.m_nextMenu = nextMenu;
        if (curMenu)
            this.rectCurMenu = curMenu.rect;

        if (this.m_nextMenu)
            this.rectNextMenu = this.m_nextMenu.rect;

        offSet = 960;

        m_bFin = false;
    }

    public override void FadeinUpdate()
    {
        if (IsFin())
            return;
        // The incoming menu's y is set straight from offSet. The slide ends once y is within 2 px
        // of the saved y, and then snaps to it.
        offSet = (int)Mathf.SmoothDamp(offSet, 0, ref speed, 0.15f);   
        m_nextMenu.rect.y = offSet;

        if (m_nextMenu.rect.y < rectNextMenu.y + 2)
        {
            m_nextMenu.rect.y = rectNextMenu.y;
            this.m_bFin = true;
            if (m_curMenu)
            {
                m_curMenu = null;
            }

            m_nextMenu = null;
        }
    }

    public override void FadeoutUpdate()
    {
        if (this.IsFin())
            return;
        // Aiming at -2 instead of 0 lets offSet go below zero, so y = 960 - offSet + saved y can
        // pass 958 and end the slide.
        offSet = (int)Mathf.SmoothDamp(offSet, -2, ref speed, 0.15f);  
        m_curMenu.rect.y = 960 - offSet + rectCurMenu.y;


        if (m_curMenu.rect.y > 958)
        {
            m_curMenu.rect.y = rectCurMenu.y;
            m_curMenu.SetVisible(false);

            if (m_nextMenu)
            {
                m_nextMenu.SetDisabled(false);
            }

            this.m_bFin = true;
            m_curMenu = null;
            m_nextMenu = null;
        }
    }
}
