/*
 * Text input whose ClearField empties txt and whose _txt property reads and writes txt directly.
 */
using UnityEngine;

using KBN;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class TextField : InputText
{
	public override void ClearField(){
		txt=string.Empty;
	}
	
	public override string _txt{
		get{
			return txt;
		}
		set{
			txt=value;
		}
	}
}
