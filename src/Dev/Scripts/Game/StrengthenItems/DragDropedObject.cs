/*
 * Builds the floating copy of a strengthen item shown during a drag: InstantiateFrom clones the
 * source, copies its data and on-screen rect, records where the drag began, and hides everything
 * but the hammer icon.
 */
using System;
using UnityEngine;

[Serializable]
public class DragDropedObject
{
    public StrengthenItem dragedItem;
    public Rect beginRect;
    public DragDropEvent evt;

    public static DragDropedObject InstantiateFrom(StrengthenItem source)
    {
        var obj = new DragDropedObject();
        // Init must run before Data is set on the clone, because Init resets hammerId to -1 and
        // the Data setter writes it again.
        obj.dragedItem = (StrengthenItem)UnityEngine.Object.Instantiate(source) as StrengthenItem;
        obj.dragedItem.Init();
        obj.dragedItem.Data = source.Data;
        // Both rects come from the source's screenAbsoluteRect, which its last Draw calculated, so
        // the copy starts exactly over the original.
        obj.dragedItem.rect = new Rect(source.GetAbsoluteRect());
        obj.beginRect = new Rect(source.GetAbsoluteRect());
        obj.dragedItem.OnlyShowHammer();
        return obj;
    }
}
