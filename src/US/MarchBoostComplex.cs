/*
 * Wraps two march-boost panels, a normal one and an AVA one, and forwards drawing, per-frame
 * updates, data refreshes and buff callbacks to whichever panel the current boost type selects.
 * Init and Clear reach both panels whatever the type, so either can be shown later.
 */
using UnityEngine;
using System;

[Serializable]
public class MarchBoostComplex : UIObject
{
    [SerializeField]
    MarchBoostCon mc_boost;
    [SerializeField]
    AvaMarchBoost ava_mc_boost;
    /// <summary>
    /// Defaults to NORMAL, so the normal panel is drawn and updated until SetBoostType changes it.
    /// </summary>
    private BOOST_TYPE boostType = BOOST_TYPE.NORMAL;
    
    [Serializable]
    public  enum BOOST_TYPE
    {
        NORMAL,
        AVA
    }
    
    public override void Init()
    {
        mc_boost.Init();
        ava_mc_boost.Init();
    }
    public override int Draw()
    {
        // Child panels draw in coordinates relative to rect; this must stay paired with EndGroup
        // below.
        GUI.BeginGroup(rect);
        switch(boostType)
        {
            case BOOST_TYPE.NORMAL:
                mc_boost.Draw();
                break;
            case BOOST_TYPE.AVA:
                ava_mc_boost.Draw();
                break;
        }
        GUI.EndGroup();
        return 0;
    }
    
    public override void Clear()
    {
        mc_boost.Clear();
        ava_mc_boost.Clear();
    }
    
    public override void Update()
    {
        switch(boostType)
        {
            case BOOST_TYPE.NORMAL:
                mc_boost.Update();
                break;
            case BOOST_TYPE.AVA:
                ava_mc_boost.Update();
                break;
        }
    }
    
    public override void updateData(int martch_type)
    {
        switch(boostType)
        {
            case BOOST_TYPE.NORMAL:
                mc_boost.updateData(martch_type);
                break;
            case BOOST_TYPE.AVA:
                ava_mc_boost.updateData(martch_type);
                break;
        }
    }
    
    public override void SetBoostType(MarchBoostComplex.BOOST_TYPE _boostType)
    {
        this.boostType = _boostType;
    }
    /// <summary>
    /// Only the currently selected panel receives the callback, so set the boost type first;
    /// switching type afterwards leaves the other panel without one.
    /// </summary>
    public override void SetBuffCallback(System.Action<string> callback)
    {
        switch(boostType)
        {
            case BOOST_TYPE.NORMAL:
                mc_boost.SetBuffCallback(callback);
                break;
            case BOOST_TYPE.AVA:
                ava_mc_boost.SetBuffCallback(callback);
                break;
        }
    }
}
