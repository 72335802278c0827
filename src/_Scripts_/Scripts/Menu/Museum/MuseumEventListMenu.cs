/*
 * Shows one museum event or art entry in a popup built around a single list item copied from a
 * template. Init creates the item and OnPush fills it, then sizes the popup to fit it. When an
 * "OnMutiClaimOK" notification arrives, the entry is fetched again by id and a fresh item replaces
 * the old one.
 */
using System;
using Boo.Lang.Runtime;
using KBN;
using UnityEngine;

[Serializable]
public class MuseumEventListMenu : PopMenu
{
    public MuseumEventListItem itemClone;
    public MuseumEventListItem item;

    private Rect backRects;
    private RectOffset rectOffset = new RectOffset(0, 0, 0, 0);
    private EventEntity data;

    public override void Init()
    {
        base.Init();
        BaseInit();
    }

    private void BaseInit()
    {
        // Each call makes a new copy of the template, so the previous copy must be destroyed
        // first, as RestPush and OnPopOver do.
        item = UnityEngine.Object.Instantiate(itemClone) as MuseumEventListItem;
        item.Init();

        MuseumBuilding building = MenuMgr.getInstance().getMenu("MuseumBuilding") as MuseumBuilding;
        if (building != null)
        {
            item.eventHandler = building.eventDetail as IEventHandler;
        }
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        data = param as EventEntity;
        if (data == null)
            return;

        item.SetRowData(param);

        // For an item 200 high, the popup is 210 high, the frame is 217 high, and y is (960 - 210)
        // / 2 = 375.
        rect.height = item.rect.height + 10;
        frameSimpleLabel.rect.height = rect.height + 7;
        rect.y = (960 - rect.height) / 2;
    }

    private void RestPush()
    {
        if (data != null)
            data = IsArt() ? Museum.singleton.GetArtById(data.id) : Museum.singleton.GetEventById(data.id);

        TryDestroy(item);
        BaseInit();
        OnPush(data);
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
        TryDestroy(item);
    }

    public override void DrawItem()
    {
        item.Draw();
    }

    public override void DrawBackground()
    {
        // The background is inset 5 from the left and top and is 15 smaller than the popup, less
        // any rectOffset.
        backRects = new Rect(5 + rectOffset.left, 5 + rectOffset.top, rect.width - 15 - rectOffset.horizontal, rect.height - 15 - rectOffset.vertical);
        GUI.BeginGroup(backRects);
        DrawMiddleBg(_Global.INT32(backRects.width), 0);
        GUI.EndGroup();
    }

    private bool IsArt()
    {
        return data != null && data.tab > 10;
    }

    public override void Update()
    {
        // Unity's bool check skips an item that has been destroyed.
        if (item)
            item.Update();
    }

    public override void handleNotification(String type, System.Object body)
    {
        switch (type)
        {
            case "OnMutiClaimOK": RestPush(); break;
        }
    }
}
