/*
 * Serializable MonoBehaviour holding only an empty virtual Main that subclasses may override.
 */
using UnityEngine;
using Boo.Lang;
using KBN;
using UnityScript.Lang;

[System.Serializable]
public class SimpleScrollList : MonoBehaviour
{
	#region BOO interface
	
	public virtual void Main()
	{
	}
	
	#endregion
}
