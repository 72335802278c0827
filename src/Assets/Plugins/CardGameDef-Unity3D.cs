using System;
using UnityEngine;

/// <summary>
/// Lets Unity's serializer store and restore this class's public fields.
/// </summary>
[System.Serializable]
public class EmailHeader{
    public  long messageId;
    public  HashObject data;
}
