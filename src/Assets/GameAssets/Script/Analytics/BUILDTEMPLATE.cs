/*
 * Defines a serializable Unity component whose public Main method does nothing.
 */
using UnityEngine;

[System.Serializable]
public class BUILDTEMPLATE : MonoBehaviour
{
    public void Main() { }
}
