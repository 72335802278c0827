/// <summary>
/// Keeps one shared overlay layer for a guided tutorial: a background mask, a dialog, a drag
/// indicator, cloned guide arrows, highlight borders and flag icons, plus UI objects lifted above
/// the mask and the tracer objects that follow their screen rects. Callers create or queue objects
/// through the Show, Create, Delete, Add and Remove methods, and an owner calls Update and Draw
/// each frame. Update ticks timers and updates objects before it applies queued removals, so a
/// removal requested during a frame takes effect at the next Update rather than mid-iteration. Draw
/// paints layers in a fixed order, switching the GUI matrix between the scaled global matrix and
/// identity per layer and restoring the caller's matrix at the end. The instance is created lazily
/// and dropped on game restart, while the touch-tracking state is static and outlives that.
/// </summary>
[System.Serializable]
public class NewFteDisplayMgr : object
{
    /// <summary>
    /// Single shared instance, set by Instance() and cleared by OnGameRestart.
    /// </summary>
    [System.NonSerialized]
    private static NewFteDisplayMgr instance;

    /// <summary>
    /// Gates Draw, Update and IsClickMenuForbidRect; InitVariables sets it true.
    /// </summary>
    private bool isActive;

    /// <summary>
    /// Mask, dialog and indicator are loaded lazily by their Show methods and drawn directly, not
    /// cloned.
    /// </summary>
    private NewFteBGMask bgMask;

    private NewFteDialog dialog;

    private NewFteDragIndicator dragIndicator;

    /// <summary>
    /// Templates loaded once in InitPrefabTemplates; each Create call clones one of them.
    /// </summary>
    private NewFteGuideArrow prefabGuideArrow;

    private NewFteHighlightBorder prefabHighLightBorder;

    private NewFteFlagIcon prefabFlagIcon;

    /// <summary>
    /// Live cloned overlay objects, updated and drawn every frame under an identity GUI matrix, so
    /// their rects are in screen pixels.
    /// </summary>
    private System.Collections.Generic.List<UIObject> fteUIObjects;

    /// <summary>
    /// Objects queued by the Delete methods and Clear; UpdateFteObjects removes and destroys them
    /// after its update pass.
    /// </summary>
    private System.Collections.Generic.List<UIObject> rmFteUIObjects;

    /// <summary>
    /// Traced objects queued by RemoveTraceUIObject and Clear; UpdateTraceObjects drops them after
    /// its update pass.
    /// </summary>
    private System.Collections.Generic.List<UIObject> rmTraceUIObjects;

    /// <summary>
    /// Maps each traced UIObject to the tracer objects whose GetTraceRect method receives its
    /// screen rect on every Draw.
    /// </summary>
    private System.Collections.Generic.Dictionary<UIObject, UnityScript.Lang.Array> tracerGetRectMethods;

    /// <summary>
    /// When set, element 0 is a FieldInfo and element 1 the object holding that field; Draw reads
    /// the field each frame to find what to draw above the overlay.
    /// </summary>
    private UnityScript.Lang.Array topObjPairInfo;

    /// <summary>
    /// Timers ticked by UpdateTimers; AddTimer keeps each timer in here at most once.
    /// </summary>
    private System.Collections.Generic.List<TimerSimulator> timerList;

    [System.NonSerialized]
    private const float MoveThreshold = 1f;

    /// <summary>
    /// Touch state for the first touch, written only by UpdateInput and read by
    /// IsClickMenuForbidRect; being static, it outlives OnGameRestart.
    /// </summary>
    [System.NonSerialized]
    private static bool isInputDown;

    [System.NonSerialized]
    private static bool isInputMoving;

    /// <summary>
    /// Pointer position when the touch began, in Input coordinates with y counted from the bottom
    /// of the screen.
    /// </summary>
    [System.NonSerialized]
    private static float inputStartPosX;

    [System.NonSerialized]
    private static float inputStartPosY;

    private NewFteDisplayMgr()
    {
    }

    static NewFteDisplayMgr()
    {
    }

    /// <summary>
    /// Builds the instance on the first call and returns the same object until OnGameRestart clears
    /// it; the next call after that builds a fresh one and registers it again.
    /// </summary>
    public static NewFteDisplayMgr Instance()
    {
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, NewFteDisplayMgr.instance))
        {
            NewFteDisplayMgr.instance = new NewFteDisplayMgr();
            NewFteDisplayMgr.instance.Init();
            // Registers the restart hook once per created instance, so the next game run starts
            // from a new manager.
            GameMain.instance().resgisterRestartFunc(new System.Action(NewFteDisplayMgr.OnGameRestart));
        }

        return NewFteDisplayMgr.instance;
    }

    private void Init()
    {
        this.InitVariables();
        return;
    }

    private void Free()
    {
        return;
    }

    /// <summary>
    /// Resets every field to its empty state before loading templates; bgMask, dialog and
    /// dragIndicator start null so the Show methods load them on demand.
    /// </summary>
    private void InitVariables()
    {
        this.isActive = true;
        this.bgMask = null;
        this.dialog = null;
        this.dragIndicator = null;
        this.prefabGuideArrow = null;
        this.prefabHighLightBorder = null;
        this.prefabFlagIcon = null;
        this.fteUIObjects = new System.Collections.Generic.List<UIObject>();
        this.rmFteUIObjects = new System.Collections.Generic.List<UIObject>();
        this.rmTraceUIObjects = new System.Collections.Generic.List<UIObject>();
        this.tracerGetRectMethods = new System.Collections.Generic.Dictionary<UIObject, UnityScript.Lang.Array>();
        this.topObjPairInfo = null;
        this.timerList = new System.Collections.Generic.List<TimerSimulator>();
        this.InitPrefabTemplates();
        return;
    }

    /// <summary>
    /// Called only after InitVariables has nulled the templates, so all three load here; each is
    /// initialized once and afterwards only cloned.
    /// </summary>
    private void InitPrefabTemplates()
    {
        UnityEngine.GameObject go = null;
        if (null == this.prefabGuideArrow)
        {
            go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteGuideArrow") as UnityEngine.GameObject;
            this.prefabGuideArrow = go.GetComponent(typeof(NewFteGuideArrow)) as NewFteGuideArrow;
            this.prefabGuideArrow.Init();
        }

        if (null == this.prefabHighLightBorder)
        {
            go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteHighlightBorder") as UnityEngine.GameObject;
            this.prefabHighLightBorder = go.GetComponent(typeof(NewFteHighlightBorder)) as NewFteHighlightBorder;
            this.prefabHighLightBorder.Init();
        }

        if (null == this.prefabFlagIcon)
        {
            go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteFlagIcon") as UnityEngine.GameObject;
            this.prefabFlagIcon = go.GetComponent(typeof(NewFteFlagIcon)) as NewFteFlagIcon;
            this.prefabFlagIcon.Init();
        }

        return;
    }

    /// <summary>
    /// Paints back to front: mask, dialog, traced objects and their tracers under the global GUI
    /// matrix, fte objects under identity, the top object under the global matrix again, then the
    /// drag indicator under identity.
    /// </summary>
    public virtual void Draw()
    {
        if (!this.isActive)
        {
            return;
        }

        // Saved so the caller's GUI matrix is put back at the end, whatever the layers below
        // switch it to.
        UnityEngine.Matrix4x4 matrix = UnityEngine.GUI.matrix;
        KBN._Global.setGUIMatrix();
        if (null != this.bgMask)
        {
            this.bgMask.Draw();
        }

        if (null != this.dialog)
        {
            this.dialog.Draw();
        }

        System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array> item;
        UnityEngine.Rect rect = default(UnityEngine.Rect);
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.tracerGetRectMethods);
        while (enumerator.MoveNext())
        {
            item = (System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array>)enumerator.Current;
            UIObject key = item.Key;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
            // The traced object's own rect is saved, replaced for one Draw by its screen rect
            // divided back by the global scale ratios so it lands in the same place under the
            // scaled matrix, then restored; e.g. a screen x of 300 with horizRatio 1.5 draws at x
            // 200.
            rect = new UnityEngine.Rect(key.rect);
            key.rect = key.ScreenRect;
            key.rect.x = key.rect.x / KBN.GameMain.horizRatio;
            key.rect.width = key.rect.width / KBN.GameMain.horizRatio;
            key.rect.y = key.rect.y / KBN.GameMain.vertRatio;
            key.rect.height = key.rect.height / KBN.GameMain.vertRatio;
            // Clones named GearScrollViewItem(Clone) are not redrawn in this pass, though their
            // tracers still run.
            if (null != key && key.gameObject.name != "GearScrollViewItem(Clone)")
            {
                key.Draw();
            }

            key.rect = rect;
            key.MakeNeedScreenRectOnce();
            UnityScript.Lang.Array tracers = item.Value as UnityScript.Lang.Array;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
            // Each tracer is handed the traced object's ScreenRect through a reflected call to its
            // GetTraceRect method, public or not; tracers without that method are skipped, and any
            // parameters past the first are passed as null.
            for (int index = 0; index != tracers.length; ++index)
            {
                object result = tracers[index];
                System.Reflection.MethodInfo traceRectMethodInfo = result.GetType().GetMethod("GetTraceRect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, traceRectMethodInfo))
                {
                    System.Reflection.ParameterInfo[] parameters = traceRectMethodInfo.GetParameters();
                    object[] array = new object[parameters.Length];
                    array[0] = key.ScreenRect;
                    // For objects named btnBack or btnleft the rect passed on is moved 3 units
                    // left and up and made 15 units narrower; e.g. (100, 50, 80, 40) becomes (97,
                    // 47, 65, 40).
                    if (null != key && (key.name == "btnBack" || key.name == "btnleft"))
                    {
                        array[0] = new UnityEngine.Rect(key.ScreenRect.x - 3, key.ScreenRect.y - 3, key.ScreenRect.width - 15, key.ScreenRect.height);
                    }

                    // A static GetTraceRect is invoked with a null target.
                    traceRectMethodInfo.Invoke((!traceRectMethodInfo.IsStatic ? result : null), array);
                }
            }
        }

        // Identity matrix, because fte objects are drawn in raw screen coordinates.
        UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
        UIObject element_obj;
        System.Collections.IEnumerator enumerator_obj = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.fteUIObjects);
        while (enumerator_obj.MoveNext())
        {
            object temp = enumerator_obj.Current;
            if (!(temp is UIObject))
            {
                temp = Boo.Lang.Runtime.RuntimeServices.Coerce(temp, typeof(UIObject));
            }

            element_obj = (UIObject)temp;
            element_obj.Draw();
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj, element_obj);
        }

        KBN._Global.setGUIMatrix();
        // The top object is drawn after the other UI layers so it sits above the mask, and is read
        // through the stored field each frame so it follows any reassignment of that field.
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, this.topObjPairInfo))
        {
            System.Reflection.FieldInfo fieldInfo = this.topObjPairInfo[0] as System.Reflection.FieldInfo;
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, fieldInfo))
            {
                object value = fieldInfo.GetValue(this.topObjPairInfo[1]);
                if (!(value is UIObject))
                {
                    value = Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(UIObject));
                }

                // A null value clears the pair so nothing is drawn from it again until
                // TopObjPairInfo is set; GearScrollViewItem and StoneItem values are drawn with
                // their rects as they are, and any other object gets the same rect swap and
                // restore as the traced objects above.
                UIObject uIObject = (UIObject)value;
                if (null == uIObject)
                {
                    this.topObjPairInfo = null;
                }
                else if ((uIObject as GearScrollViewItem) || (uIObject as StoneItem))
                {
                    uIObject.Draw();
                }
                else
                {
                    rect = new UnityEngine.Rect(uIObject.rect);
                    uIObject.rect = uIObject.ScreenRect;
                    uIObject.rect.x = uIObject.rect.x / KBN.GameMain.horizRatio;
                    uIObject.rect.width = uIObject.rect.width / KBN.GameMain.horizRatio;
                    uIObject.rect.y = uIObject.rect.y / KBN.GameMain.vertRatio;
                    uIObject.rect.height = uIObject.rect.height / KBN.GameMain.vertRatio;
                    uIObject.Draw();
                    uIObject.rect = rect;
                    uIObject.MakeNeedScreenRectOnce();
                }
            }
        }

        // The drag indicator is drawn last, under identity, above every other layer.
        UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
        if (null != this.dragIndicator)
        {
            this.dragIndicator.Draw();
        }

        UnityEngine.GUI.matrix = matrix;
        return;
    }

    /// <summary>
    /// Dialog and indicator update first, then timers, then fte objects with their queued removals,
    /// then traced objects with theirs.
    /// </summary>
    public virtual void Update()
    {
        if (!this.isActive)
        {
            return;
        }

        if (null != this.dialog)
        {
            this.dialog.Update();
        }

        if (null != this.dragIndicator)
        {
            this.dragIndicator.Update();
        }

        this.UpdateTimers();
        this.UpdateFteObjects();
        this.UpdateTraceObjects();
        return;
    }

    /// <summary>
    /// The index advances only when the current timer stays, so a removal does not skip the next
    /// entry; e.g. with [A, B] and A finished, A is removed and B is checked at index 0 in the same
    /// pass. Count is read on every pass, so a timer added by a callback is reached in the same
    /// loop.
    /// </summary>
    private void UpdateTimers()
    {
        int i = 0;
        while (i < this.timerList.Count)
        {
            TimerSimulator timerSimulator = this.timerList[i];
            timerSimulator.Update();
            if (timerSimulator.IsAutoRemove && timerSimulator.IsFinish)
            {
                this.timerList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Updates every live object first and applies queued deletions afterwards, so Delete calls
    /// made during the updates do not change the list being enumerated.
    /// </summary>
    private void UpdateFteObjects()
    {
        UIObject element_obj;
        System.Collections.IEnumerator enumerator_obj = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.fteUIObjects);
        while (enumerator_obj.MoveNext())
        {
            object temp = enumerator_obj.Current;
            if (!(temp is UIObject))
            {
                temp = Boo.Lang.Runtime.RuntimeServices.Coerce(temp, typeof(UIObject));
            }

            element_obj = (UIObject)temp;
            element_obj.Update();
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj, element_obj);
        }

        UIObject obj = null;
        System.Collections.IEnumerator enumerator_obj2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.rmFteUIObjects);
        while (enumerator_obj2.MoveNext())
        {
            object temp2 = enumerator_obj2.Current;
            if (!(temp2 is UIObject))
            {
                temp2 = Boo.Lang.Runtime.RuntimeServices.Coerce(temp2, typeof(UIObject));
            }

            obj = (UIObject)temp2;
            // Each deleted object is taken out of the live list, removed from every tracer list in
            // which it appears as a tracer, and then destroyed.
            this.fteUIObjects.Remove(obj);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj2, obj);
            this.RemoveTracerGetRect(obj);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj2, obj);
            this.RealDestroyUIObject(obj);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj2, obj);
        }

        // The queue is emptied only after every entry has been processed.
        this.rmFteUIObjects.Clear();
        return;
    }

    /// <summary>
    /// Updates every traced object, then drops the queued keys; dropping a key discards its tracer
    /// list, but tracers that are fte objects stay in fteUIObjects.
    /// </summary>
    private void UpdateTraceObjects()
    {
        System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array> item;
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.tracerGetRectMethods);
        while (enumerator.MoveNext())
        {
            item = (System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array>)enumerator.Current;
            item.Key.Update();
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
        }

        UIObject obj = null;
        System.Collections.IEnumerator enumerator_obj = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.rmTraceUIObjects);
        while (enumerator_obj.MoveNext())
        {
            object temp = enumerator_obj.Current;
            if (!(temp is UIObject))
            {
                temp = Boo.Lang.Runtime.RuntimeServices.Coerce(temp, typeof(UIObject));
            }

            obj = (UIObject)temp;
            this.tracerGetRectMethods.Remove(obj);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj, obj);
        }

        this.rmTraceUIObjects.Clear();
        return;
    }

    /// <summary>
    /// The setter accepts any array; Draw expects element 0 to be a FieldInfo and element 1 the
    /// object holding that field.
    /// </summary>
    public virtual UnityScript.Lang.Array TopObjPairInfo
    {
        get
        {
            return this.topObjPairInfo;
        }
        set
        {
            this.topObjPairInfo = value;
        }
    }

    /// <summary>
    /// Registers an object for tracing with an empty tracer list; a key already present keeps its
    /// list. A removal already queued for the same object in this frame still goes through at the
    /// next Update.
    /// </summary>
    public virtual void AddTraceUIObject(UIObject obj)
    {
        if (this.tracerGetRectMethods.ContainsKey(obj))
        {
            return;
        }

        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        this.tracerGetRectMethods[obj] = array;
        return;
    }

    /// <summary>
    /// Only queues the key; the object stays traced and drawn until the next Update.
    /// </summary>
    public virtual void RemoveTraceUIObject(UIObject obj)
    {
        this.rmTraceUIObjects.Add(obj);
        return;
    }

    /// <summary>
    /// Creates the list on first use, and the same tracer can be pushed more than once;
    /// NeedScreenRect ends up true because the list holds at least the tracer just pushed.
    /// </summary>
    public virtual void AddTracerGetRect(UIObject obj, object tracerObj)
    {
        UnityScript.Lang.Array value = null;
        if (this.tracerGetRectMethods.ContainsKey(obj))
        {
            value = this.tracerGetRectMethods[obj] as UnityScript.Lang.Array;
        }
        else
        {
            value = new UnityScript.Lang.Array();
            this.tracerGetRectMethods[obj] = value;
        }

        value.Push(tracerObj);
        obj.NeedScreenRect = 0 != ((System.Collections.CollectionBase)value).Count;
        return;
    }

    /// <summary>
    /// Removes tracerObj from every traced object's list, matched with Boo equality; traced keys
    /// stay registered even when their list becomes empty. Matches are collected first and removed
    /// afterwards, so a list is not changed while it is being enumerated.
    /// </summary>
    public virtual void RemoveTracerGetRect(object tracerObj)
    {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array> item;
        UnityScript.Lang.Array array2;
        object obj_0;
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.tracerGetRectMethods);
        while (enumerator.MoveNext())
        {
            item = (System.Collections.Generic.KeyValuePair<UIObject, UnityScript.Lang.Array>)enumerator.Current;
            array2 = item.Value;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, item);
            System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array2);
            while (enumerator2.MoveNext())
            {
                object result = enumerator2.Current;
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(result, tracerObj))
                {
                    array.Add(result);
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, result);
                }
            }

            // The scratch list of matches is cleared after each key, so matches from one list are
            // not removed from the next.
            System.Collections.IEnumerator enumerator3 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array);
            while (enumerator3.MoveNext())
            {
                obj_0 = enumerator3.Current;
                array2.Remove(obj_0);
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, obj_0);
            }

            ((System.Collections.CollectionBase)array).Clear();
        }

        return;
    }

    /// <summary>
    /// Loads the mask prefab's component on the first call and reuses it, using the prefab's own
    /// component rather than a clone; every call sets NeedScreenRect and applies the requested
    /// visibility.
    /// </summary>
    public virtual NewFteBGMask ShowBGMask(bool isShow)
    {
        if (null == this.bgMask)
        {
            UnityEngine.GameObject go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteBGMask") as UnityEngine.GameObject;
            this.bgMask = go.GetComponent(typeof(NewFteBGMask)) as NewFteBGMask;
            this.bgMask.Init();
        }

        if (null != this.bgMask)
        {
            this.bgMask.NeedScreenRect = true;
            this.bgMask.SetVisible(isShow);
        }

        return this.bgMask;
    }

    /// <summary>
    /// Same lazy load and reuse as ShowBGMask, for the dialog prefab.
    /// </summary>
    public virtual NewFteDialog ShowDialog(bool isShow)
    {
        if (null == this.dialog)
        {
            UnityEngine.GameObject go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteDialog") as UnityEngine.GameObject;
            this.dialog = go.GetComponent(typeof(NewFteDialog)) as NewFteDialog;
            this.dialog.Init();
        }

        if (null != this.dialog)
        {
            this.dialog.NeedScreenRect = true;
            this.dialog.SetVisible(isShow);
        }

        return this.dialog;
    }

    /// <summary>
    /// Same lazy load and reuse as ShowBGMask, for the drag indicator prefab.
    /// </summary>
    public virtual NewFteDragIndicator ShowDragIndicator(bool isShow)
    {
        if (null == this.dragIndicator)
        {
            UnityEngine.GameObject go = TextureMgr.instance().LoadPrefab("menu/NewFte/NewFteDragIndicator") as UnityEngine.GameObject;
            this.dragIndicator = go.GetComponent(typeof(NewFteDragIndicator)) as NewFteDragIndicator;
            this.dragIndicator.Init();
        }

        if (null != this.dragIndicator)
        {
            this.dragIndicator.NeedScreenRect = true;
            this.dragIndicator.SetVisible(isShow);
        }

        return this.dragIndicator;
    }

    /// <summary>
    /// Returns null for null data without adding anything; otherwise clones the template,
    /// initializes it, applies the data, shows it and keeps it in fteUIObjects until a queued
    /// deletion is processed.
    /// </summary>
    public virtual NewFteGuideArrow CreateGuideArrow(NewFteDisplayData data)
    {
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, data))
        {
            return null;
        }

        NewFteGuideArrow newFteGuideArrow = UnityEngine.Object.Instantiate(this.prefabGuideArrow as UnityEngine.Object) as NewFteGuideArrow;
        newFteGuideArrow.Init();
        newFteGuideArrow.Data = data;
        newFteGuideArrow.NeedScreenRect = true;
        newFteGuideArrow.SetVisible(true);
        this.fteUIObjects.Add(newFteGuideArrow);
        return newFteGuideArrow;
    }

    /// <summary>
    /// Only queues; the arrow keeps drawing until the next Update destroys it. The border and flag
    /// Delete methods do the same, so any of them removes any fte object.
    /// </summary>
    public virtual void DeleteGuideArrow(UIObject obj)
    {
        this.rmFteUIObjects.Add(obj);
        return;
    }

    public virtual NewFteHighlightBorder CreateHighLightBorder(NewFteDisplayData data)
    {
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, data))
        {
            return null;
        }

        NewFteHighlightBorder newFteHighlightBorder = UnityEngine.Object.Instantiate(this.prefabHighLightBorder as UnityEngine.Object) as NewFteHighlightBorder;
        newFteHighlightBorder.Init();
        newFteHighlightBorder.Data = data;
        newFteHighlightBorder.NeedScreenRect = true;
        newFteHighlightBorder.SetVisible(true);
        this.fteUIObjects.Add(newFteHighlightBorder);
        return newFteHighlightBorder;
    }

    /// <summary>
    /// Variant placed by following relObj through SetTraceObject instead of by display data.
    /// </summary>
    public virtual NewFteHighlightBorder CreateHighLightBorder(UIObject relObj)
    {
        NewFteHighlightBorder newFteHighlightBorder = UnityEngine.Object.Instantiate(this.prefabHighLightBorder as UnityEngine.Object) as NewFteHighlightBorder;
        newFteHighlightBorder.Init();
        newFteHighlightBorder.SetTraceObject(relObj);
        newFteHighlightBorder.NeedScreenRect = true;
        newFteHighlightBorder.SetVisible(true);
        this.fteUIObjects.Add(newFteHighlightBorder);
        return newFteHighlightBorder;
    }

    public virtual void DeleteHighLightBorder(UIObject obj)
    {
        this.rmFteUIObjects.Add(obj);
        return;
    }

    /// <summary>
    /// Clones the flag template and makes it follow relObj, like the tracing border variant.
    /// </summary>
    public virtual NewFteFlagIcon CreateFlagIcon(UIObject relObj)
    {
        NewFteFlagIcon newFteFlagIcon = UnityEngine.Object.Instantiate(this.prefabFlagIcon as UnityEngine.Object) as NewFteFlagIcon;
        newFteFlagIcon.Init();
        newFteFlagIcon.SetTraceObject(relObj);
        newFteFlagIcon.NeedScreenRect = true;
        newFteFlagIcon.SetVisible(true);
        this.fteUIObjects.Add(newFteFlagIcon);
        return newFteFlagIcon;
    }

    public virtual void DeleteFlagIcon(UIObject obj)
    {
        this.rmFteUIObjects.Add(obj);
        return;
    }

    private void RealDestroyUIObject(UIObject obj)
    {
        UIObject.TryDestroy(obj);
        return;
    }

    public virtual bool IsBGMaskVisible()
    {
        // False when the mask has never been loaded.
        return null != this.bgMask ? this.bgMask.isVisible() : false;
    }

    /// <summary>
    /// True when any layer is visible or any traced or fte object is still registered, including
    /// objects queued for removal that have not yet been processed.
    /// </summary>
    public virtual bool IsUIObjsVisible()
    {
        bool flag = false;
        flag = flag | this.IsBGMaskVisible();
        flag = flag | (null != this.dialog && this.dialog.isVisible());
        flag = flag | (null != this.dragIndicator && this.dragIndicator.isVisible());
        flag = flag | this.tracerGetRectMethods.Count > 0;
        flag = flag | this.fteUIObjects.Count > 0;
        return flag;
    }

    /// <summary>
    /// True only while the manager is active, tutorial steps remain, the mask exists and is
    /// visible, and a first touch is down or moving whose current or starting position lies in the
    /// mask's screen rect.
    /// </summary>
    public virtual bool IsClickMenuForbidRect
    {
        get
        {
            if (!this.isActive)
            {
                return false;
            }

            if (NewFteMgr.Instance().IsAllFteCompleted)
            {
                return false;
            }

            if (null == this.bgMask)
            {
                return false;
            }

            // Input is refreshed before the visibility check, so reading this property keeps the
            // touch state current even while the mask is hidden.
            NewFteDisplayMgr.UpdateInput();
            if (!this.bgMask.isVisible())
            {
                return false;
            }

            if (NewFteDisplayMgr.isInputDown || NewFteDisplayMgr.isInputMoving)
            {
                UnityEngine.Vector2 mousePosition = (UnityEngine.Vector2)UnityEngine.Input.mousePosition;
                // Input positions count y from the bottom and GUI rects from the top, so y is
                // flipped; e.g. screen height 1000 and pointer y 200 tests y 800.
                mousePosition.y = (float)UnityEngine.Screen.height - mousePosition.y;
                if (this.bgMask.ScreenRect.Contains(mousePosition))
                {
                    return true;
                }

                // Falls back to where the touch began, so a drag that started inside the mask is
                // still caught after it leaves.
                mousePosition.x = NewFteDisplayMgr.inputStartPosX;
                mousePosition.y = (float)UnityEngine.Screen.height - NewFteDisplayMgr.inputStartPosY;
                if (this.bgMask.ScreenRect.Contains(mousePosition))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }

    public virtual bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    /// <summary>
    /// True only when touch 0 is in its Began phase this frame; with no touches it returns false.
    /// </summary>
    public static bool IsTouched()
    {
        bool result = false;
        if (0 < UnityEngine.Input.touchCount)
        {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            if (touch.phase == UnityEngine.TouchPhase.Began)
            {
                result = true;
            }
            else if (touch.phase == UnityEngine.TouchPhase.Canceled)
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Tracks only touch 0: Began records the start and clears moving, Moved sets moving, Canceled
    /// clears both flags, and Ended or Stationary leave them as they are. The start coordinates
    /// come from Input.mousePosition, not from the touch itself.
    /// </summary>
    public static void UpdateInput()
    {
        if (UnityEngine.Input.touchCount > 0)
        {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            if (touch.phase == UnityEngine.TouchPhase.Began)
            {
                NewFteDisplayMgr.isInputDown = true;
                NewFteDisplayMgr.isInputMoving = false;
                NewFteDisplayMgr.inputStartPosX = UnityEngine.Input.mousePosition.x;
                NewFteDisplayMgr.inputStartPosY = UnityEngine.Input.mousePosition.y;
            }
            else if (touch.phase == UnityEngine.TouchPhase.Moved)
            {
                NewFteDisplayMgr.isInputMoving = true;
            }
            else if (touch.phase == UnityEngine.TouchPhase.Canceled)
            {
                NewFteDisplayMgr.isInputDown = false;
                NewFteDisplayMgr.isInputMoving = false;
            }
        }

        return;
    }

    /// <summary>
    /// A timer already in the list is reset instead of being added again, which restarts its
    /// countdown.
    /// </summary>
    public virtual void AddTimer(TimerSimulator timer)
    {
        if (!this.timerList.Contains(timer))
        {
            this.timerList.Add(timer);
        }
        else
        {
            timer.Reset();
        }

        return;
    }

    /// <summary>
    /// Drops the references to the mask, dialog and indicator without destroying them, so the next
    /// Show call loads them again; every traced and fte object is only queued and keeps drawing
    /// until the next Update.
    /// </summary>
    public virtual void Clear()
    {
        this.bgMask = null;
        this.dialog = null;
        this.dragIndicator = null;
        UIObject element_obj;
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.tracerGetRectMethods.Keys);
        while (enumerator.MoveNext())
        {
            object temp = enumerator.Current;
            if (!(temp is UIObject))
            {
                temp = Boo.Lang.Runtime.RuntimeServices.Coerce(temp, typeof(UIObject));
            }

            element_obj = (UIObject)temp;
            this.rmTraceUIObjects.Add(element_obj);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, element_obj);
        }

        UIObject element_obj_;
        System.Collections.IEnumerator enumerator_obj = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.fteUIObjects);
        while (enumerator_obj.MoveNext())
        {
            object temp_ = enumerator_obj.Current;
            if (!(temp_ is UIObject))
            {
                temp_ = Boo.Lang.Runtime.RuntimeServices.Coerce(temp_, typeof(UIObject));
            }

            element_obj_ = (UIObject)temp_;
            this.rmFteUIObjects.Add(element_obj_);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator_obj, element_obj_);
        }

        return;
    }

    /// <summary>
    /// Runs through the restart hook registered in Instance(); the next Instance() call then builds
    /// a new manager, while the static touch state is left as it was.
    /// </summary>
    internal static void OnGameRestart()
    {
        NewFteDisplayMgr.instance.Free();
        NewFteDisplayMgr.instance = null;
        return;
    }
}
