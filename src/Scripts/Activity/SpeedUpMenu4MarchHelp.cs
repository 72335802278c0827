/*
 * Speed-up popup for a march: it lists items 21100–21103 with owned counts and shows a bar that
 * counts the march from its start to its end time. OnPush reads both times and two callbacks from
 * the pushed HashObject and copies the callbacks into each row's Hashtable. A row click passes the
 * item ID and those callbacks to TournamentManager.requestAllianceHelpItemUsing. Update advances
 * the bar by frame time and closes the popup with a toast once the remaining time reaches zero. A
 * "RefreshTheEndTimeOfMarchLine" notification also closes it, with the toast only if the new end
 * time has passed.
 */
using System;
using UnityEngine;
using KBN;
using Hashtable = System.Collections.Hashtable;
using Array = UnityScript.Lang.Array; //不是System.Array

[System.Serializable]
public class SpeedUpItem4MarchHelp : ListItem
{
    public Label l_Line;
    public Label cntLabel; // num of items
	public Label sale;
	public Label itemIcon;
    private Hashtable contentData;
    private int itemCount;
    private int itemID;
    private System.Action<HashObject> canGiveHelp;
    private System.Action<HashObject> cannotGiveHelp;

    public override void Init()
    {
        btnSelect.OnClick = new Action<object>(handleClick);
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        itemIcon.Draw();
        title.Draw();
        description.Draw();
        btnSelect.Draw();
        cntLabel.Draw();
        l_Line.Draw();
        sale.Draw();

        GUI.EndGroup();

        return 0;
    }

    public override void Update()
    {
    }

    public override void SetRowData(object data)
    {
        l_Line.setBackground("between line_list_small", TextureType.DECORATION);

        contentData = data as Hashtable;
        itemCount = _Global.INT32(contentData["count"]);
        // A count of 0 hides the select button, so an item the player has none of can't be
        // clicked.
        btnSelect.visible = itemCount == 0 ? false : true;
        cntLabel.txt = Datas.getArString("Common.Own") + ": " + itemCount;
        itemID = _Global.INT32(contentData["itemId"]);

        // The icon tile name is "i" plus the item ID, for example "i21100".
        string icon = "i" + contentData["itemId"];
        itemIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(icon);
        itemIcon.useTile = true;

        title.SetFont(FontSize.FontSize_Mid,FontType.BOLD);
        title.txt = (string)contentData["itemName"];
        description.txt = (string)contentData["itemDesc"];
        // The callbacks are passed through untouched to the click handler; if the stored value is
        // another delegate type, the "as" cast yields null.
        canGiveHelp = contentData["canGiveHelp"] as System.Action<HashObject>;
        cannotGiveHelp = contentData["cannotGiveHelp"] as System.Action<HashObject>;
    }

    void handleClick(object param)
    {
        //请求给予成员帮助
        TournamentManager.getInstance().requestAllianceHelpItemUsing(itemID, canGiveHelp, cannotGiveHelp);
    }
}

[System.Serializable]
public class SpeedUpMenu4MarchHelp : PopMenu,IEventHandler
{
    public Label separateLine1;
    public Label  timeTxtLabel;
    public Label  timeIconLabel;
    public PercentBar percentBar;
    public ScrollList listView;
    public SpeedUpItem4MarchHelp speedUpItem;
    QueueItem speedUpData;
    int typeId;
    long onMinAgo;
    Array data;
    bool isCloseAfterAnimationFinish;
    private float barCurValue;
    /// <summary>
    /// Bar range in seconds: barMaxValue is the march duration and barCurValue the elapsed time,
    /// which Update grows by Time.deltaTime.
    /// </summary>
    private int barMaxValue;
    long marchEndTime;
    long marchStartTime;
    public SpeedUpMenu4MarchHelp() { data = new Array(); }

    public override void Init()
    {
        base.Init();
        listView.Init(speedUpItem);
        title.txt = Datas.getArString("Common.Speedup");
        separateLine1.setBackground("between line", TextureType.DECORATION);
        isCloseAfterAnimationFinish = false;
        btnClose.OnClick = new Action(OnCloseClick);
        listView.itemDelegate = this;
    }

    public override void Update()
    {
		bool isVisible = true;
        listView.Update();
        // Remaining time is taken before the frame's increment and truncated to int; with a
        // duration of 600 and 599.5 elapsed, (int)0.5 is 0, so the popup closes and the arrival
        // toast is shown.
        int curTimeInt = (int)(barMaxValue - barCurValue);
        barCurValue += Time.deltaTime;
        timeTxtLabel.txt = _Global.timeFormatShortStrEx(curTimeInt);
		// The close-on-zero check runs only while the percent bar is visible.
		if (percentBar.visible==isVisible) {
			percentBar.update (barCurValue);
			if (curTimeInt <= 0) {
				MenuMgr.getInstance().PopMenu ("");
				//如果跟新的时间小于当前时间，行军到达
				MenuMgr.getInstance ().PushMessage (Datas.getArString ("Alliance.Request_March_Toaster"));
			}
		}
    }

    public override void handleNotification(string type, object param)
    {
        if (type == "RefreshTheEndTimeOfMarchLine")
        {
            // Both branches close the popup; the arrival toast is shown only when the tournament
            // manager's new end time is not in the future.
            if (GameMain.unixtime() >= TournamentManager.getInstance().theNewEndTime)
            {
                MenuMgr.getInstance().PopMenu("");
                MenuMgr.getInstance().PushMessage(Datas.getArString("Alliance.Request_March_Toaster"));
            }
            else
            {
				MenuMgr.instance.PopMenu("");
            }
        }
    }

    public override void DrawItem()
    {
        separateLine1.Draw();
        listView.Draw();
        percentBar.Draw();
        timeIconLabel.Draw();
        timeTxtLabel.Draw();
    }

    public override void OnPush(object p)
    {
        base.OnPush(p);
        Array arr = new Array();
        var tempData = p as HashObject;
        marchEndTime = _Global.INT64(tempData["marchEndTime"].Value);
        marchStartTime = _Global.INT64(tempData["marchStartTime"].Value);
        // Elapsed seconds from now minus the march start; a start time in the future gives a
        // negative value.
        barCurValue = GameMain.unixtime() - marchStartTime;
        barMaxValue = (int)(marchEndTime - marchStartTime);
        percentBar.Init(barCurValue, barMaxValue);
        // The four item IDs offered; each row is built as a Hashtable with string ID, localized
        // name and description, owned count, and both callbacks.
        var itemID = new Array{21100,21101,21102,21103};
        for (int i = 0; i < itemID.Count; i++)
        {
            int item = (int)itemID[i];
            int IDValue = (int)MyItems.singleton.countForItem(item);
            Hashtable tbl = new Hashtable();
            tbl.Add("itemId", "" + item);
            tbl.Add("itemName", Datas.getArString(string.Format("itemName.i{0}", "" + item)));
            tbl.Add("itemDesc", Datas.getArString(string.Format("itemDesc.i{0}", "" + item)));
            tbl.Add("count", "" + IDValue);
            tbl.Add("canGiveHelp", tempData["canGiveHelp"].Value);
            tbl.Add("cannotGiveHelp", tempData["cannotGiveHelp"].Value);
			arr.Add(tbl);
        }
        listView.SetData(arr);
    }
    public override void OnPopOver()
    {
        listView.Clear();
    }

    void OnCloseClick()
    {
        MenuMgr.getInstance().PopMenu("SpeedUpMenu4MarchHelp");
    }
}
