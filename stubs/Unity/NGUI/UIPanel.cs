// Stand-in for NGUI's UIPanel (NGUI plug-in): the panel that holds widgets; its alpha fades them all.
using UnityEngine;

public class UIPanel : UIRect
{
}
