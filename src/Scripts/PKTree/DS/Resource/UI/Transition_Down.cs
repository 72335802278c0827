/*
 * Drops the incoming menu in from above with a small bounce, and slides the outgoing menu up off
 * the screen. It uses paired lists of waypoints and speeds. StartTrans fills the lists, and
 * SetStartPos puts the next menu at waypoint 0. Each FadeinUpdate then moves it toward the current
 * waypoint at that waypoint's speed.
 */
using System;
using System.Collections;
using KBN;
[Serializable]
public class Transition_Down : Transition
{
    private int curIndex;
    public ArrayList transY;
    public ArrayList transSpeed;
    public Transition_Down()
    {
        this.transY = new ArrayList();
        this.transSpeed = new ArrayList();
    }

    public override void StartTrans(UIObject curMenu, UIObject nextMenu)
    {
        base.StartTrans(curMenu, nextMenu);
        // 禁止点击
        KBN.GameMain.singleton.TouchForbidden = true;
        this.transY.Clear();
        // Waypoint i is reached at speed i. The menu falls from -960 to 100 at 2400/s, rises to
        // -50 at -1200/s, then settles at 0 at 2400/s. Speed 0 belongs to the start point and
        // never drives movement, because movement begins at index 1.
        this.transY.Add(-960);
        this.transY.Add(100f);
        this.transY.Add(-50);
        this.transY.Add(0);
        this.transSpeed.Clear();
        this.transSpeed.Add(0f);
        this.transSpeed.Add(2400f);
        this.transSpeed.Add(-1200f);
        this.transSpeed.Add(2400f);
    }

    public override void SetStartPos(UnityEngine.Vector2 _pos)
    {
        this.curIndex = 0;
        this.m_nextMenu.rect.y = _Global.FLOAT(this.transY[this.curIndex]);
        this.curIndex++;
    }

    public override void FadeinUpdate()
    {
        if (this.IsFin())
        {
            return;
        }

        // While the gap is larger than one frame's step, the menu moves by speed times deltaTime.
        // Otherwise it snaps to the waypoint so it cannot overshoot. At 60 fps, a 2400/s step is
        // 40 px.
        if (Math.Abs(this.m_nextMenu.rect.y - _Global.FLOAT(this.transY[this.curIndex])) > Math.Abs(_Global.FLOAT(this.transSpeed[this.curIndex])) * UnityEngine.Time.deltaTime)
        {

            this.m_nextMenu.rect.y = this.m_nextMenu.rect.y + _Global.FLOAT(this.transSpeed[this.curIndex]) * UnityEngine.Time.deltaTime;

        }
        else
        {

            this.m_nextMenu.rect.y = _Global.FLOAT(this.transY[this.curIndex]);

            this.curIndex++;

            if (this.transY.Count <= this.curIndex)
            {
                KBN.GameMain.singleton.TouchForbidden = false;
                // The final y is taken from rectNextMenu, not from the last waypoint.
                this.m_nextMenu.rect.y = this.rectNextMenu.y;
                this.m_bFin = true;
                Menu menu = this.m_nextMenu as Menu;
                menu.SetDisabled(false);
                menu.OnFadeinEnd();
                this.m_curMenu = null;
                this.m_nextMenu = null;
            }

        }
    }

    public override void FadeoutUpdate()
    {
        // Uses waypoint 1's speed of 2400/s, subtracted, so the menu moves upward until y passes
        // -960.
        this.m_curMenu.rect.y = this.m_curMenu.rect.y - _Global.FLOAT(this.transSpeed[1]) * UnityEngine.Time.deltaTime;

        if (this.m_curMenu.rect.y < -960)
        {
            KBN.GameMain.singleton.TouchForbidden = false;
            this.m_curMenu.rect.y = this.rectCurMenu.y;
            this.m_curMenu.SetVisible(false);
            this.m_bFin = true;
            this.m_curMenu = null;
            this.m_nextMenu = null;
        }
    }
}
