/*
 * Holds one wheel game's settings, filled through JasonData attributes from the keys named on each
 * field. Cost, start flag and prize box are single numbers; segments, segment types and key slots
 * are int arrays.
 */
using UnityEngine;

/// <summary>
/// Game data for storing the wheel game 
/// </summary>
[System.SerializableAttribute]
[JasonReflection.JasonDataAttribute]
public class WheelGameData
{
    public int wheelGameId;
    [JasonReflection.JasonDataAttribute("gems")]
    public int costGems;
    [JasonReflection.JasonDataAttribute("tokens")]
    public int costToken;
    [JasonReflection.JasonDataAttribute("prizeinbox")]
    public int prizeInboxId;
    [JasonReflection.JasonDataAttribute("startflag")]
    public int isCanStart;//0不能开始，1可以开始
    [JasonReflection.JasonDataAttribute("segment")]
    public int[] itemsId;

    [JasonReflection.JasonDataAttribute("segmenttype")]
    public int[] itemsType;

    [JasonReflection.JasonDataAttribute("keyslot")]
    public int[] keySlot;
}
