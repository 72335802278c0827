/*
 * Fades one menu's alpha up toward a target or down to zero, at fadeSpeed alpha units per second
 * of frame time, and blocks touch while it runs. The caller sets the menu with SetFadeObject and
 * the target with SetEndAlpha, calls StartTrans, and then calls FadeinUpdate or FadeoutUpdate each
 * frame until IsFin. curAlpha is not reset here, so each run continues from where the last one
 * left it.
 */
using System;
using KBN;
using UnityEngine;
[Serializable]
public class Transition_Fade : Transition
{
    private float endAlpha;
    private float curAlpha;
    private int fadeSpeed;
    private float timeCounter;
    private UIObject fadeObject;
    private bool hasSetTransition;
    public Transition_Fade()
    {

        // Alpha here runs from 0 to 1, so a speed of 3 takes about a third of a second to go from
        // fully clear to fully opaque.
        this.fadeSpeed = 3;
    }

    public override void StartTrans()
    {
        // 禁止拖动
        KBN.GameMain.singleton.TouchForbidden = true;

        this.m_bFin = false;
    }

    public override void SetFadeObject(UIObject obj)
    {
        this.m_curMenu = obj;
    }

    public override void SetEndAlpha(float _endAlpha)
    {
        this.endAlpha = _endAlpha;
    }

    public override void FadeinUpdate()
    {
        if (this.IsFin() == true)
        {
            return;
        }

        this.timeCounter = UnityEngine.Time.deltaTime;

        this.curAlpha += this.timeCounter * this.fadeSpeed;

        if (this.curAlpha > this.endAlpha)
        {
            // The clamp makes the finish test below succeed in the same frame the target is
            // reached.
            this.curAlpha = this.endAlpha;
        }

        this.m_curMenu.SetColor(new Color(1, 1, 1, this.curAlpha));

        if (this.curAlpha >= this.endAlpha)
        {
            // 允许拖动
            KBN.GameMain.singleton.TouchForbidden = false;
            this.m_curMenu.SetDisabled(false);
            this.m_bFin = true;
        }
    }

    public override void FadeoutUpdate()
    {
        if (this.IsFin() == true)
        {
            return;
        }

        this.timeCounter = UnityEngine.Time.deltaTime;

        this.curAlpha -= this.timeCounter * this.fadeSpeed;

        if (this.curAlpha < 0)
        {
            this.curAlpha = 0;
        }

        this.m_curMenu.SetColor(new Color(1, 1, 1, this.curAlpha));

        if (this.curAlpha <= 0)
        {
            // 允许拖动
            KBN.GameMain.singleton.TouchForbidden = false;
            this.m_curMenu.SetVisible(false);
            // Fade-out clears the menu reference, but fade-in keeps it.
            this.m_curMenu = null;
            this.m_bFin = true;
        }
    }
}
