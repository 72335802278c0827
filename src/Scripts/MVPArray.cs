/*
 * Serializable wrapper holding an int array field named dat.
 */
using UnityEngine;
using JasonReflection;

[System.Serializable]
[JasonDataAttribute("dat")]
public class MVPArray{

    public int[] dat;
}
