/*
 * Provides a lazily created HeroManager singleton whose building hook adds a building through the
 * city controller when one exists.
 */
using UnityEngine;
using System;
using CityId = System.Int32;
using KBN;

[Serializable]
public sealed class HeroManager : KBN.HeroManager
{

    public static new HeroManager Instance()
    {
        if (null == m_Instance)
            m_Instance = new HeroManager();
        return (HeroManager)m_Instance;
    }

    protected override void TryAddBuilding()
    {
        // With no city controller yet, the building is not added and nothing else happens.
        if (GameMain.instance().getCityController() == null)
        {
            return;
        }
        GameMain.instance().getCityController().addBuilding(99, 0, 0);
    }
}
