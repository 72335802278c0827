// Stand-in for NGUI's UIRect (NGUI plug-in): the base of NGUI's widgets and panels, with their alpha.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	float mAlpha = 1f;

	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}
