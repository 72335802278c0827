/*
 * Builds a rectInfo from a name-value set and turns it into a Rect. If referenced menu control
 * resolves, it supplies the base rect. Otherwise a referenced scene object's projected renderer
 * bounds supply it. Otherwise the literal x, y, width and height are used. A dock type from the
 * matched reference then places a rect of the literal size beside the base rect. Menu controls are
 * reached by walking a dotted path of fields, properties and string-argument method calls through
 * reflection. Tracked entries return a function that resolves the rect again on every call.
 */
using System;
using Boo.Lang;
using JasonReflection;
using UnityEngine;

/// <summary>
/// Provide a set of static functions to load rect from specific json-formant data. 
/// </summary>
[Serializable]
public class FTERectLoader
{
    [JasonDataAttribute]
	[Serializable]
    public class rectInfo
    {
        public float x;
        public float y;
        public float width;
        public float height;
        /// <summary>
        /// Tried before refGameItem. If either reference is null, its lookup is skipped.
        /// </summary>
        public RefMenu refMenuItem;
        public RefGameObj refGameItem;
        public bool track;
    }
    [JasonDataAttribute]
	[Serializable]
    public class RefMenu
    {
        /// <summary>
        /// When true, the control's rect is read in physical pixels and divided by the GameMain
        /// ratios.
        /// </summary>
        public Boolean isPhyPos;
        public String menuName;
        public String uiName;
        /// <summary>
        /// 0 or any value outside 1 to 4 keeps the base rect unchanged. Values 1 to 4 dock the rect
        /// above, right of, below or left of the reference.
        /// </summary>
        public UInt32 dockType;
    }
    [JasonDataAttribute]
	[Serializable]    
    public class RefGameObj
    {
        public String objNodeName;
        public UInt32 dockType;
    }


    /// <summary>
    /// Create a rectInfo object from the name-value set and resolve its rect.
    /// </summary>
    /// <returns>
    /// The rect and a null entry, or, for a tracked rect, a null entry and a function that resolves the rect.
    /// </returns>
    /// <param name='hashObj'>
    /// The name-value set.
    /// </param>
    public static UnityScript.Lang.Array GetRectInfo(HashObject hashObj)
    {
		rectInfo bin = new rectInfo();
        gm_jasonHelper.ParseToObject(bin, hashObj);

        // Tracked rects return a closure, so each call resolves the menu or object again and picks
        // up movement.
        if (bin.track == true)
        {
            return new [] { null, new Func<Rect>(delegate() { return priv_genRectFromRectInfo(bin); }) };
        }

		Rect rc = priv_genRectFromRectInfo(bin);
        return new object[] { rc, null };
    }

    private static Rect priv_genRectFromRectInfo(rectInfo rInfo)
    {
        Rect matchRc = new Rect();
        UInt32 dockType = 0;
        // The loop runs once and uses break to stop at the first source that resolves.
        while (true)
        {
            UnityScript.Lang.Array ret_val = priv_getRectFromMenu(rInfo);
            if (true == (Boolean)ret_val[0])
            {
                matchRc = (Rect)ret_val[1];
                dockType = rInfo.refMenuItem.dockType;
                break;
            }
            ret_val = priv_getRectFromGameObj(rInfo);
            if (true == (Boolean)ret_val[0])
            {
                matchRc = (Rect)ret_val[1];
                dockType = rInfo.refGameItem.dockType;
                break;
            }
            // Neither reference resolved, so dockType stays 0 and this literal rect is returned
            // unchanged.
            matchRc = new Rect(rInfo.x, rInfo.y, rInfo.width, rInfo.height);
            break;
        }

        switch (dockType)
        {
            case 1: //rect above ref object with horizontal center
                matchRc.y -= rInfo.height;
                // Centering example: a reference at x=100 with width 50 and a rect width of 150
                // gives x = 100 - (150-50)/2 = 50. The rect then spans 50 to 200 around the same
                // center, 125.
                matchRc.x -= (rInfo.width - matchRc.width) * .5f;
                break;
            case 2: //rect at right side ref object with vertical center
                matchRc.x += matchRc.width;
                matchRc.y -= (rInfo.height - matchRc.height) * .5f;
                break;
            case 3: //rect below ref object with horizontal center
                matchRc.y += matchRc.height;
                matchRc.x -= (rInfo.width - matchRc.width) * .5f;
                break;
            case 4: //rect at left side ref object with vertical center
                matchRc.x -= rInfo.width;
                matchRc.y -= (rInfo.height - matchRc.height) * .5f;
                break;
            default:
                break;
        }

        // Docking placed only the origin, so the size is replaced by the literal size.
        if (dockType != 0)
        {
            matchRc.height = rInfo.height;
            matchRc.width = rInfo.width;
        }

        return matchRc;
    }
    /// <summary>
    /// Gets the rect from reference a GameObject.
    /// </summary>
    /// <returns>
    /// A success flag followed by the rectangle.
    /// </returns>
    private static UnityScript.Lang.Array priv_getRectFromGameObj(rectInfo rInfo)
    {
        if (rInfo.refGameItem == null)
        {
            return new object[] { false, null };
        }

        GameObject refNode = GameObject.Find(rInfo.refGameItem.objNodeName);
        if (refNode == null)
        {
            return new object[] { false, null };
        }

        GameMain gmMain = GameMain.instance();
        if (refNode.renderer == null)
        {
            return new object[] { false, null };
        }

        Camera cam = gmMain.CurrentCamera;
        if (cam == null)
        {
            return new object[] { false, null };
        }

        Bounds bound = refNode.renderer.bounds;
        
        Vector3 centerVec = bound.center;
        // The bounds center seeds both min and max. Then the 8 corners, center ± extents per axis
        // via gm_transValueVec, are projected to find the screen extent.
        Vector3 minVec = cam.WorldToScreenPoint(centerVec);
        Vector3 maxVec = new Vector3(minVec.x, minVec.y, minVec.z);
        for (int index=0; index!=8; index++)
        {
            Vector3 nextVec = centerVec + Vector3.Scale(bound.extents, gm_transValueVec[index]);
            Vector3 tmpVec = cam.WorldToScreenPoint(nextVec);
            minVec.x = Math.Min(minVec.x, tmpVec.x);
            minVec.y = Math.Min(minVec.y, tmpVec.y);
            maxVec.x = Math.Max(maxVec.x, tmpVec.x);
            maxVec.y = Math.Max(maxVec.y, tmpVec.y);
        }
        //screen y is opposite world y
        Rect resRect = new Rect(minVec.x, (Screen.height - maxVec.y), maxVec.x - minVec.x, maxVec.y - minVec.y);

        // Screen points count y from the bottom and GUI rects count it from the top. With
        // Screen.height 960 and projected y from 100 to 300, the rect has y=660 and height 200.
        // The result is always converted from physical to logical units.
        return new object[] { true, priv_getRectFromPhyToLogic(resRect) };
    }
    /// <summary>
    /// Gets the rect from reference a menu-item-control.
    /// </summary>
    /// <returns>
    /// A success flag followed by the rectangle.
    /// </returns>
    private static UnityScript.Lang.Array priv_getRectFromMenu(rectInfo rInfo)
    {
        if (rInfo.refMenuItem == null)
        {
            return new object[] { false, null };
        }

        MenuMgr mgr = MenuMgr.getInstance();
        Menu refMenu = mgr.getMenu(rInfo.refMenuItem.menuName);
        if (refMenu == null)
        {
            return new object[] { false, null };
        }

		Type tp = refMenu.GetType();
        object ui = refMenu;
        // Each segment replaces ui with its value. Any segment that yields null makes the whole
        // lookup fail.
        string[] subNames = rInfo.refMenuItem.uiName.Split(".".ToCharArray());
        foreach (string name in subNames)
        {
            // A segment with "(" is treated as a method call and handed to priv_invokeFunction.
            if (name.IndexOf("(") >= 0)
            {
                ui = priv_invokeFunction(ui, name);
            }
            else if (name.IndexOf("[") >= 0)
            {
                // A segment containing "[" always resolves to null, so the path fails here.
                ui = null;
            }
            else
            {
                // A plain segment is tried as a public field first and then as a public property.
                System.Reflection.FieldInfo fInfo = tp.GetField(name);
                if (fInfo != null)
                {
                    ui = fInfo.GetValue(ui);
                }
                else
                {
                    System.Reflection.PropertyInfo pInfo = tp.GetProperty(name);
                    if (pInfo != null)
                    {
                        ui = pInfo.GetValue(ui, null);
                    }
                    else
                    {
                        ui = null;
                    }
                }
            }
            if (ui == null)
            {
                return new object[] { false, null };
            }
            tp = ui.GetType();
        }
        Rect matchRect;
        Type uiTp = ui.GetType();
        if (rInfo.track == true)
        {
            // For tracked controls the method is called, if present, before ScreenRect is read.
            System.Reflection.MethodInfo refreshInfo = uiTp.GetMethod("MakeNeedScreenRectOnce");
            if (refreshInfo != null)
            {
                refreshInfo.Invoke(ui, null);
            }
        }

        // The value read by reflection is cast to Rect?. A value of another type throws
        // InvalidCastException, which becomes a failure result.
        try
        {
            if (rInfo.track == true)
            {
                // Tracked controls use their ScreenRect property. Others use the public rect
                // field.
                System.Reflection.PropertyInfo pInfo = uiTp.GetProperty("ScreenRect");
                if (pInfo == null)
                {
                    return new object[] { false, null };
                }
                Rect? scrRect = (Rect?)pInfo.GetValue(ui, null);
                if (scrRect == null)
                {
                    return new object[] { false, null };
                }
                matchRect = new Rect((Rect)scrRect);
            }
            else
            {
                System.Reflection.FieldInfo fInfo = uiTp.GetField("rect");
                if (fInfo == null)
                {
                    return new object[] { false, null };
                }
                Rect? uirc = (Rect?)fInfo.GetValue(ui);
                if (uirc == null)
                {
                    return new object[] { false, null };
                }
                matchRect = new Rect((Rect)uirc);
            }
        }
        catch (InvalidCastException)
        {
            return new object[] { false, null };
        }

        if (rInfo.refMenuItem.isPhyPos == true)
        {
            matchRect = priv_getRectFromPhyToLogic(matchRect);
        }

        return new object[] { true, matchRect };
    }

    /// <summary>
    /// Divides by the GameMain ratios. With horizRatio 2, a physical x of 200 becomes a logical x
    /// of 100.
    /// </summary>
    private static Rect priv_getRectFromPhyToLogic(Rect rect)
    {
        Rect tgtRc = new Rect(rect);
        tgtRc.x = tgtRc.x / KBN.GameMain.horizRatio;
        tgtRc.width = tgtRc.width / KBN.GameMain.horizRatio;
        tgtRc.y = tgtRc.y / KBN.GameMain.vertRatio;
        tgtRc.height = tgtRc.height / KBN.GameMain.vertRatio;
        return tgtRc;
    }
    /// <summary>
    /// Parses "name(a,b)" into a method name and comma-split string arguments. It invokes the first
    /// public method with that name and argument count whose arguments all convert through
    /// Convert.ChangeType. It returns null when the text is malformed or nothing matches.
    /// </summary>
    private static object priv_invokeFunction(object uiObj, String func)
    {
        //get func name
        int firstInd = func.IndexOf("(");
        String nameFunc = func.Substring(0, firstInd);

        //get params
        int secondInd = func.IndexOf(")");
        // A ")" before the "(", or no ")" at all, gives a malformed call.
        if (secondInd <= firstInd)
        {
            return null;
        }
        func = func.Substring(firstInd + 1, secondInd - firstInd - 1);
        String[] props = func.Split(",".ToCharArray());
        object[] txtParams = new object[props.Length];

        //find func and invoke it
        Type uiTp = uiObj.GetType();
        foreach (System.Reflection.MethodInfo info in uiTp.GetMethods())
        {
            if (info.Name != nameFunc)
            {
                continue;
            }
            System.Reflection.ParameterInfo[] paramInfos = info.GetParameters();
            if (paramInfos == null || paramInfos.Length != props.Length)
            {
                continue;
            }
            // If a conversion or the invoke throws, the next overload with the same name is tried.
            try
            {
                for (int index = 0; index != paramInfos.Length; ++index)
                {
                    txtParams[index] = Convert.ChangeType(props[index], paramInfos[index].ParameterType);
                }
				// A static method is invoked with a null target, and an instance method on the
				// current path value.
				return info.Invoke(info.IsStatic ? null : uiObj, txtParams);
            }
            catch (Exception)
            {
                continue;
            }
        }

        return null;
    }

    /// <summary>
    /// One shared helper fills rectInfo objects from HashObject data.
    /// </summary>
    [NonSerialized]
    private static JasonConvertHelper gm_jasonHelper = new JasonConvertHelper();
    /// <summary>
    /// These are sign patterns for the 8 corners of a bounding box. Scaling extents by each one
    /// gives the offset of one corner from the center.
    /// </summary>
    [NonSerialized]
    private static Vector3[] gm_transValueVec = new Vector3[] {
		new Vector3(1, 1, 1),
		new Vector3(1, 1, -1),
		new Vector3(1, -1, 1),
		new Vector3(1, -1, -1),
		new Vector3(-1, 1, 1),
		new Vector3(-1, 1, -1),
		new Vector3(-1, -1, 1),
		new Vector3(-1, -1, -1)
	};
}
