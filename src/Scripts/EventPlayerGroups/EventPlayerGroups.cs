/*
 * Hosts the group page of an event inside a navigator: Init clears any previous views and sets the
 * info text, and Show registers push and pop callbacks and creates one EventPlayerGroupView per
 * group, up to maxGroupCount. Draw and Update forward to every view. On push the menu head title
 * is saved and replaced, and on pop the views are destroyed, the callbacks removed and the title
 * restored.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class EventPlayerGroups : UIObject
{
  /// <summary>
  /// Holds the column layouts for one group count, one GroupViewLayoutConfig per column.
  /// </summary>
  [System.Serializable]
  class GroupViewListLayoutConfig
  {
    [SerializeField] private EventPlayerGroupView.GroupViewLayoutConfig[] groupViewLayoutConfigs;

    public virtual EventPlayerGroupView.GroupViewLayoutConfig[] GroupViewLayoutConfigs
    {
      get{ return groupViewLayoutConfigs; }
    }
  }

  // ** MenuHead delegations
  private NavigatorController nc;
  private MenuHead menuHead;
  private string cachedMenuHeadTitle;

  // ** Data member
  // Constants
  [SerializeField] private EventPlayerGroupView groupTemplate;
  // Data members
  private List<EventPlayerGroupView> groupViews = new List<EventPlayerGroupView>();
  [SerializeField] private Label divider;
  [SerializeField] private Label infoLabel;
  // Layout
  [SerializeField] private int maxGroupCount = 4;
  /// <summary>
  /// Indexed by group count minus two, so the first entry lays out two groups. Example: 5 groups
  /// with maxGroupCount 4 gives groupCount 4 and uses entry 2.
  /// </summary>
  [SerializeField] private GroupViewListLayoutConfig[] groupViewListLayoutConfigs;

  // ** MenuHead delegations
  public virtual object MenuHead
  {
    set { menuHead = (MenuHead)value; }
  }

  public override void Init(NavigatorController nc)
  {
    Clear();
    this.nc = nc;
    infoLabel.txt = KBN.Datas.getArString("Tournament.Groupdesc");
  }

  /// <summary>
  /// The user's group index is passed to Create along with the group data, and each view is told
  /// whether its index matches it.
  /// </summary>
  public override void Show(HashObject eventData)
  {
    nc.pushedFunc = (c, u) => OnPushed();
    nc.popedFunc = (c, u) => OnPopped();

    var groupIndex = EventCenterUtils.GetUserGroupIndexFromEvent(eventData);
    var allGroupData = EventCenterAllGroupBasicInfo.Create(EventCenterUtils.GetAllGroupInfoFromEvent(eventData), groupIndex);
    var groupCount = Mathf.Min(allGroupData.Count, maxGroupCount);

    var layoutConfig = groupViewListLayoutConfigs[groupCount - 2];
    for (int i = 0; i < groupCount; i++)
    {
      // Each view is a clone of the serialized template, so the template itself is never drawn or
      // destroyed.
      var groupView = (EventPlayerGroupView)GameObject.Instantiate(groupTemplate);
      groupView.Init(layoutConfig.GroupViewLayoutConfigs[i], allGroupData[i], i, groupIndex == i);
      groupViews.Add(groupView);
    }
  }

  public override int Draw()
  {
    GUI.BeginGroup(rect);

    divider.Draw();
    infoLabel.Draw();
    foreach (EventPlayerGroupView groupView in groupViews) groupView.Draw();

    GUI.EndGroup();

    return 0;
  }

  public override void Update()
  {
    foreach (EventPlayerGroupView groupView in groupViews)
      groupView.Update();
  }

  /// <summary>
  /// Saves the current menu head title so OnPopped can put it back.
  /// </summary>
  private void OnPushed()
  {
    cachedMenuHeadTitle = menuHead.getTitle();
    menuHead.setTitle(KBN.Datas.getArString("Tournament.GroupPageTitle"));
  }

  private void OnPopped()
  {
    Clear();
    nc.pushedFunc = null;
    nc.popedFunc = null;
    menuHead.setTitle(cachedMenuHeadTitle);
  }

  /// <summary>
  /// Calls OnPopped on each view first, so its animations stop before its game object is destroyed;
  /// null entries are skipped.
  /// </summary>
  private void Clear()
  {
    if (groupViews == null)
      return;

    foreach (EventPlayerGroupView groupView in groupViews)
      if (groupView != null)
      {
        groupView.OnPopped();
        Destroy(groupView.gameObject);
      }

    groupViews.Clear();
  }
}
