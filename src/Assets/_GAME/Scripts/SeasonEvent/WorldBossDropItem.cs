/*
 * A list row for an item icon: Init points the icon at the item tile sprite, and SetRowData takes
 * an item id and sets the tile name for it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WorldBossDropItem : ListItem
{
    public override void Init()
    {
        base.Init();
        icon.useTile = true;
        icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
    }
    public override void SetRowData(object data)
    {
        TextureMgr textureMgr = TextureMgr.instance();
        
        icon.tile.name = textureMgr.LoadTileNameOfItem(KBN._Global.INT32(data));
    }
}
