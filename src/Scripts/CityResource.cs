/*
 * Plain data record holding one city's resource slots, population breakdown and tax rate, filled
 * from server data.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CityResource
{
    public ResourceInfo[] resources;
    public int population;
    public int populationIdl;
    public int populationLabor;
    public int populationCap;
    public int populationHappiness;
    public float taxRate;
}
