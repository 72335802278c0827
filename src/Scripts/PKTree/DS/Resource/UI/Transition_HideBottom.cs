/*
 * Switches menus at once. StartTrans hides the current menu and blocks touch. The first
 * FadeinUpdate or FadeoutUpdate then enables the next menu, allows touch again, clears both
 * references and marks the transition finished.
 */
using System;
using KBN;
using UnityEngine;
[Serializable]
public class Transition_HideBottom : Transition
{
    public Transition_HideBottom()
    {
    }

    public override void StartTrans(UIObject curMenu, UIObject nextMenu)
    {
        // 禁止拖动
        KBN.GameMain.singleton.TouchForbidden = true;

        this.m_bFin = false;
        this.m_nextMenu = nextMenu;
        this.m_curMenu = curMenu;
        if (this.m_curMenu)
        {
            this.m_curMenu.SetVisible(false);
        }
    }

    public override void FadeinUpdate()
    {
        if(this.IsFin())
        {
            return;
        }

        // This path expects a next menu to exist. FadeoutUpdate checks for it first.
        this.m_nextMenu.SetDisabled(false);
        this.m_curMenu = null;
        this.m_nextMenu = null;
        // 允许拖动
        KBN.GameMain.singleton.TouchForbidden = false;
        this.m_bFin = true;
    }

    public override void FadeoutUpdate()
    {
        if (this.IsFin())
        {
            return;
        }
        if (this.m_nextMenu)
        {
            this.m_nextMenu.SetDisabled(false);
        }
        // Hides the current menu again, so FadeoutUpdate needs a current menu.
        this.m_curMenu.SetVisible(false);
        this.m_curMenu = null;
        this.m_nextMenu = null;
        // 允许拖动
        KBN.GameMain.singleton.TouchForbidden = false;
        this.m_bFin = true;
    }
}
