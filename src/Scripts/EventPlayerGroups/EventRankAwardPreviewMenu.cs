/*
 * A popup listing the rewards for one rank. OnPush reads the "reward" and "rank" entries of a
 * HashObject, turns each reward into an InventoryInfo with an id and quantity, and gives the list
 * to a scroll list. If there are no rewards, a not-yet-determined message is shown instead. The
 * list is cleared when the menu is popped.
 */
using UnityEngine;

[System.Serializable]
public class EventRankAwardPreviewMenu : PopMenu
{
  public Label bg_Line;
  public Label description;
  public ScrollList prizeList;
  public NewSubItem subItem;

  /// <summary>
  /// Reused on every push and cleared first, so the rewards of an earlier rank do not remain in the
  /// list.
  /// </summary>
  private UnityScript.Lang.Array m_prizeDataList = new UnityScript.Lang.Array();

  public override void Init()
  {
    base.Init();
    prizeList.Init(subItem);
    title.txt = KBN.Datas.getArString("EventCenter.Awards");
    btnClose.OnClick = new System.Action(CloseMenu);
  }

  public override void DrawItem()
  {
    bg_Line.Draw();
    prizeList.Draw();
    btnClose.Draw();
    description.Draw();
  }

  public override void OnPush(object param)
  {
    HashObject m_rankData = param as HashObject;
    m_prizeDataList.Clear();

    // When "reward" is missing, the description and list are left as they were.
    if (m_rankData["reward"] != null)
    {
      var rankAward = (object[])KBN._Global.GetObjectValues(m_rankData["reward"]);
      if (rankAward.Length > 0)
      {
        // The "{0}" placeholder in the localized text is replaced with the rank value, which is
        // cast directly to string.
        description.txt = KBN.Datas.getArString("EventCenter.RankRewards").Replace("{0}", (string)m_rankData["rank"].Value);
        for (int i = 0; i < rankAward.Length; i++)
        {
          HashObject q = rankAward[i] as HashObject;
          InventoryInfo info = new InventoryInfo();
          info.id = KBN._Global.INT32(q["id"]);
          info.quant = KBN._Global.INT32(q["num"]);

          m_prizeDataList.Push(info);
        }
        prizeList.SetData(m_prizeDataList);
      }
      else
      {
        description.txt = KBN.Datas.getArString("EventCenter.AwardsNotYetDetermined");
      }
    }
  }

  public override void OnPopOver()
  {
    prizeList.Clear();
  }

  public override void Update()
  {
    prizeList.Update();
  }

  public override void CloseMenu()
  {
    MenuMgr.getInstance().PopMenu(string.Empty);
  }
}
