/*
 * Declares a MonoBehaviour-derived SocketNet whose Main override has an empty body.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using KBN;
using Thread = System.Threading.Thread;

[Serializable]
public class  SocketNet : MonoBehaviour
{
    public override void Main()
    {
    }

}
