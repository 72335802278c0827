/*
 * Makes KBN.AnimationLabel available outside the KBN namespace as a serializable subclass that
 * adds nothing.
 */
using KBN;
using UnityEngine;

[System.Serializable]
public class AnimationLabel : KBN.AnimationLabel
{

}
