/*
 * A vertical container that stacks its children top to bottom with vGap between them and can grow
 * its own height to fit them. Setting dataProvider clears the children, clones the item template
 * given to Init once per data entry, fills each clone and runs the layout again. updateItemData
 * refills the existing clones after the data has changed in place.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class VBox : ComposedUIObj
{
    #region Property

    /// <summary>
    /// Gets or sets the v gap.
    /// </summary>
    /// <value>The v gap.</value>
    public int vGap;

    public bool autoHeight = true;

    public IEventHandler itemDelegate;

    #endregion

    #region Private member
    protected ListItem itemClass;
    protected Array dp;
    protected int pH;
    #endregion

    #region Public method
    public override void Init(ListItem item)
    {
        itemClass = item;
    }

    /// <summary>
    /// Sets the dataprovider
    /// </summary>
    public override object dataProvider
    {
        set
        {
            // The value must be a UnityScript Array, and Init must already have set the item
            // template.
            dp = (Array)value;
            clearUIObject();

            ListItem obj = null;

            for (int i = 0; i < (value as Array).length; i++)
            {
                obj = (ListItem)UnityEngine.Object.Instantiate(itemClass);
                addUIObject(obj);
                obj.SetRowData(dp[i]);
                obj.handlerDelegate = itemDelegate;
            }
            reLayout();
        }

    }

    public override void updateItemData()
    {
        if (dp == null)
            return;
        ListItem obj = null;
        for (int i = 0; i < dp.length; i++)
        {
            // Indexes newComponent by data position, so it expects the clones that dataProvider
            // added, in the same order; missing entries are skipped.
            obj = (ListItem)newComponent[i];
            if (obj)
                obj.SetRowData(dp[i]);
        }
        return;
    }

    public override void reLayout()
    {
     
        UIObject obj = null;
              
        // Fixed components are stacked first, then the added ones. For example, heights 40 and 60
        // with vGap 5 give y 0 and 45, and pH ends at 110, including a trailing gap.
        pH = 0;
        for (int i = 0; i < component.Length; i++)
        {
            obj = component[i];
            obj.rect.y = pH;
            pH += (int)obj.rect.height;
            pH += vGap;
        }
        foreach (UIObject tmpObj in newComponent)
        {
            // Null entries are skipped and take no space.
            if (tmpObj == null)
            {
                continue;
            }
            tmpObj.rect.y = pH;
            pH += (int)tmpObj.rect.height;
            pH += vGap;
        }
        if (autoHeight)
        {
            // The resulting height includes the trailing vGap after the last child.
            rect.height = pH;
        }
        
    }

    #endregion
}
