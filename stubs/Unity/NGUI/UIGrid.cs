// Stand-in for NGUI's UIGrid (NGUI plug-in): lays its children out in a grid.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
