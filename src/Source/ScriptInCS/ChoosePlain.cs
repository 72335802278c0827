/*
 * Lists the player's plain tiles for selection in a sub-menu. OnPush walks the seed's city entries
 * and looks up each city's wilderness tiles. It keeps those whose tileType is 50 and hands them to
 * the scroll list as hashtables of id, type, coordinates and level. The list's rows are built from
 * the plain template.
 */
using System;
using System.Collections;
using Boo.Lang;
using KBN;

[System.Serializable]
public class ChoosePlain : SubMenu {
  public ScrollList scrollList;
  public PlainItem plain;
  public Label line;
  public override void Init(ComposedMenu parent) {
    base.Init(parent);
    scrollList.Init(plain);
    title.txt = Datas.getArString("PlayerInfo.AddCityPopSelectPlain");
  }

  public override void OnPush(object param) {
    Hashtable tile = null;
    UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
    int CurCity = GameMain.instance().getCurCityId();
    HashObject seed = GameMain.instance().getSeed();
    HashObject cities = seed["cities"];
    for (int i = 0; i < cities.Table.Count; i++) {
      // City entries are keyed a0, a1 and so on, and field a0 of each entry holds the city id.
      // Missing keys and cities without wilderness data are skipped.
      if (cities["a" + i] == null)
        continue;
      CurCity = KBN._Global.INT32(cities["a" + i]["a" + 0]);
      HashObject city = seed["wilderness"]["city" + CurCity];
      if (city == null)
        continue;
      HashObject info = null;
      int tyep;
      foreach (System.Collections.DictionaryEntry node in city.Table) {
        info = node.Value as HashObject;
        tyep = KBN._Global.INT32(info["tileType"]);
        if (tyep != 50)//not plain
          continue;
        tile = new Hashtable() {
          { "id", info["tileId"].Value },
          { "type", tyep},
          { "xCoor", info["xCoord"].Value },
          { "yCoor", info["yCoord"].Value },
          { "level", info["tileLevel"].Value }
        };
        arr.push(tile);
      }
      scrollList.SetData(arr);
    }
  }
  public override void DrawItem() {
    line.Draw();
    scrollList.Draw();
  }

  public override void Update() {
    scrollList.Update();
  }

  public override void Clear() {
    scrollList.Clear();
  }
}
