/*
 * A Unity component whose Main method is empty, so it does nothing.
 */
using UnityEngine;

[System.Serializable]
public class FortunasGamble : MonoBehaviour {

	public virtual void Main () {
	}
}
