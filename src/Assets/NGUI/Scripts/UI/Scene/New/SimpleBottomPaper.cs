/*
 * Declares a serializable UIElement subclass that adds no members of its own.
 */
using UnityEngine;
using Boo.Lang;
using KBN;
using UnityScript.Lang;

[System.Serializable]
public class SimpleBottomPaper : UIElement
{
}
