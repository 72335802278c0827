/*
 * Keeps child UI objects in an untyped list and passes Init and Draw on to each one in the order
 * it was added. Draw wraps the children in a GUI group at this object's rect, so each child's rect
 * is measured from that rect's corner rather than from the screen.
 */
using System;
using KBN;
using UnityEngine;
[Serializable]
public class SubContainer : UIObject
{
    protected UnityScript.Lang.Array _child;
    public SubContainer()
    {
        this._child = new UnityScript.Lang.Array();
    }

    public override void Init()
    {
        int num = 0;
        while (num < this._child.length)
        {
            // Each stored child is cast back to UIObject here, so the list must hold only
            // UIObjects.
            UIObject uIObject = this._child[num] as UIObject;
            uIObject.Init();
            num++;
        }
    }

    public override void addChild(UIObject child)
    {
        this._child.push(child);
    }

    public override void removeChild(UIObject child)
    {
        this._child.remove(child);
    }

    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        int num = 0;
        while (num < this._child.length)
        {
            UIObject uIObject = this._child[num] as UIObject;
            uIObject.Draw();
            num++;
        }
        GUI.EndGroup();
        // Returns 0 whatever the children's Draw calls return.
        return 0;
    }

    public override int DrawItems()
    {
        return this.Draw();
    }

    public override void ClearChild()
    {
        this._child.Clear();
    }
}
