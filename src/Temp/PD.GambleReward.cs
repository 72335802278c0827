/*
 * Parses one reward entry into an item id, accepting a plain number or "i" followed by the number,
 * and looks up the item's tile name.
 */
using KBN;
using System;

using UnityEngine;


[Serializable]
public class GambleReward
{
    public int id;

    public string picPath;

    public virtual bool parser(HashObject data)
    {
        string text = data.Value as string;
        // "i123" and "123" both give 123. An id of 0 makes parser return false and leaves picPath
        // unset.
        id = ((text.IndexOf("i") != 0) ? _Global.INT32(text) : _Global.INT32(text.Split("i"[0])[1]));
        int result;
        if (id == 0)
        {
            result = 0;
        }
        else
        {
            picPath = TextureMgr.instance().LoadTileNameOfItem(id);
            result = 1;
        }
        return result != 0;
    }
}
