// Stand-in for NGUI's UIRoot (NGUI plug-in): the root of an NGUI hierarchy, scaled to a virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
