/*
 * Opens or closes a pop-up menu by running two child transitions, both taken from the
 * PopMenuComponent: a Transition_Fade on its background and a Transition_ZoomMovePop on its pop
 * menu. The first update starts both and steps each once. After that, only one of them is stepped
 * at a time. Opening finishes the background fade before zooming the menu further. Closing
 * finishes the zoom before fading the background further. Touch stays blocked until both children
 * report IsFin.
 */
using System;
using UnityEngine;
using KBN;
[Serializable]
public class Transition_ZoomComponent : Transition
{
    Transition_Fade transitionBG;
    Transition_ZoomMovePop transitionMenu;
    Vector2 startPos;
    bool hasSetTransition;
    public Transition_ZoomComponent()
    {
    }

    public override void StartTrans(UIObject curMenu, UIObject nextMenu)
    {
        // 禁止拖动
        KBN.GameMain.singleton.TouchForbidden = true;
        this.m_bFin = false;
        this.m_curMenu = curMenu;
        this.m_nextMenu = nextMenu;
        // Cleared so the next update looks up and restarts the child transitions.
        hasSetTransition = false;
    }

    public override void SetStartPos(Vector2 _pos)
    {
        this.startPos = _pos;
    }

    public override void FadeinUpdate()
    {
        if (!hasSetTransition)
        {
            // The menu must be a PopMenuComponent whose background and pop menu carry these
            // transition types. Otherwise these casts give null and the calls below throw.
            this.transitionBG = ((m_nextMenu as PopMenuComponent).BgMenu.transition as Transition_Fade);
            this.transitionMenu = ((m_nextMenu as PopMenuComponent).popMenu.transition as Transition_ZoomMovePop);
            this.transitionBG.StartTrans();
            this.transitionBG.FadeinUpdate();
            // The zoom runs from the current menu to the pop menu and starts at the point given to
            // SetStartPos.
            this.transitionMenu.StartTrans(m_curMenu, (m_nextMenu as PopMenuComponent).popMenu);
            this.transitionMenu.SetStartPos(this.startPos);
            this.transitionMenu.FadeinUpdate();
            hasSetTransition = true;
        }

        // Apart from its first step, the menu zoom waits until the background fade has finished.
        if (transitionBG.IsFin())
        {
            if (transitionMenu.IsFin())
            {
                // 允许拖动
                KBN.GameMain.singleton.TouchForbidden = false;
                this.m_bFin = true;
            }
            else
            {
                this.transitionMenu.FadeinUpdate();
            }
        }
        else
        {
            this.transitionBG.FadeinUpdate();
        }
    }

    public override void FadeoutUpdate()
    {
        if (!hasSetTransition)
        {
            this.transitionBG = ((m_curMenu as PopMenuComponent).BgMenu.transition as Transition_Fade);
            this.transitionMenu = ((m_curMenu as PopMenuComponent).popMenu.transition as Transition_ZoomMovePop);
            this.transitionBG.StartTrans();
            this.transitionBG.FadeoutUpdate();
            // When closing, the pop menu is the one leaving and the zoom's target is the next
            // menu.
            this.transitionMenu.StartTrans((m_curMenu as PopMenuComponent).popMenu, m_nextMenu);
            this.transitionMenu.SetStartPos(this.startPos);
            this.transitionMenu.FadeoutUpdate();
            hasSetTransition = true;
        }

        // When closing, the order is reversed: the background fade waits for the zoom to finish.
        if (transitionMenu.IsFin())
        {
            if (transitionBG.IsFin())
            {
                // 允许拖动
                KBN.GameMain.singleton.TouchForbidden = false;
                this.m_bFin = true;
            }
            else
            {
                this.transitionBG.FadeoutUpdate();
            }
        }
        else
        {
            this.transitionMenu.FadeoutUpdate();
        }
    }
}
