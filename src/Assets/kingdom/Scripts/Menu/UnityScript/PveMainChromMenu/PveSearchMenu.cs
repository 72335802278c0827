/*
 * A toggleable icon row for the PVE search list: Init makes PveSearchMenu its handler, SetRowData
 * loads the row's icon and id, and selecting a row reports it to the handler as
 * "PVE_SEARCH_TOOGLE". A row whose icon equals the "MarchSearchIcon" preference selects itself on
 * the first data load only, and sets the menu's first flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PveSearchItem : ListItem
{
    public ToggleButton toggle_button;
    public Button defultBtn;
    public HashObject obj;
    public bool _selected;
    public int id;
    public string iconName;
    /// <summary>
    /// Cleared after the first automatic selection, so reused rows do not select themselves again.
    /// </summary>
    public bool first = true;

    public override void Init()
    {
        base.Init();
        PveSearchMenu pve = MenuMgr.getInstance().getMenu("PveSearchMenu") as PveSearchMenu;
        if (pve != null)
            handlerDelegate = pve;
        toggle_button.Init();
        defultBtn.Init();
        toggle_button.selected = false;
        _selected = false;
        defultBtn.OnClick =
                    new ClickGridButtonCallBack(this.selectClick);
    }

    public override void DrawItem()
    {
        defultBtn.Draw();
        toggle_button.Draw();
    }

    public override void SetRowData(object data)
    {
        // Deselecting does not notify the handler, so a reused row resets quietly.
        SetSelected(false);
        HashObject tempObj = new HashObject(data);
        obj = tempObj;
        id = _Global.INT32(tempObj["id"]);
        String icon = tempObj["icon"].Value + string.Empty;
        iconName = tempObj["icon"].Value as String;
        defultBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture(icon, TextureType.PVESEARCH);
        // A missing preference reads as "no", which then has to equal the icon string to match.
        if (PlayerPrefs.GetString("MarchSearchIcon", "no") == (tempObj["icon"].Value + string.Empty) && first)
        {
            PveSearchMenu pve = MenuMgr.getInstance().getMenu("PveSearchMenu") as PveSearchMenu;
            if (pve != null)
            {
                pve.first = true;
            }
            selectClick(null);
            first = false;
        }
    }

    protected override void selectClick(object clickParam)
    {
        // Clicking a row that is already selected does nothing; rows are only ever deselected
        // through SetSelected(false).
        if (!_selected)
            SetSelected(true);
    }

    public override void SetSelected(bool b)
    {
        _selected = b;
        toggle_button.selected = b;
        if (b && handlerDelegate != null)
            handlerDelegate.handleItemAction("PVE_SEARCH_TOOGLE", this);
    }

}
