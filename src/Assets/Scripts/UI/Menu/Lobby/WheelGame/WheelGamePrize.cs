using UnityEngine;

/// <summary>
/// Wheel game prize.
/// </summary>
[System.SerializableAttribute]
[JasonReflection.JasonDataAttribute]
public class WheelGamePrize
{
    public int prize;
    public int[] keyslot;
    public int itemid;
    public int slot;
}
