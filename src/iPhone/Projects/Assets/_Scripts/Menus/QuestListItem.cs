/*
 * Rows for the quest list and the reward list. QuestListItem renders a Mission.MissionItem either
 * as a category header with a type icon, or as a quest row with a finished mark, a claim button,
 * an optional divider and a highlight. The highlight shows when the row's id equals the static
 * g_curSelectedId set by Mission. Tapping the row opens its detail through the Mission menu's
 * pushSubMenu. The claim button requests the reward and on success has Mission rebuild its list.
 * QuestRewardItem shows one reward's icon and text.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class QuestListItem : FullClickItem
{
    public Label itemTitle;
    public Label itemName;
    public Button btnFetch;
    public Label titleBg;
    public Texture2D divideBg;
    public Label lb_Finish;
    public Label lb_Hightlight;
    public Label lb_Type;
    private bool g_isTitle;
    private int g_itemId;
    private Mission.MissionItem data;
    /// <summary>
    /// Shared by all rows; Mission sets it to the open quest's id, or -1 for none.
    /// </summary>
    public static int g_curSelectedId = -1;
    /// <summary>
    /// The divider's rect is saved before base.Init and put back afterwards, so whatever base
    /// initialization does to it is undone.
    /// </summary>
    public override void Init() {
        TextureMgr tm = TextureMgr.instance();
        var backupRect = this.line.rect;
        base.Init();
        btnFetch.Init();
        btnFetch.OnClick = new System.Action(this.handleBtnReward);
        btnFetch.mystyle.normal.background = tm.LoadTexture("claim_normal", TextureType.BUTTON);
        btnFetch.mystyle.active.background = tm.LoadTexture("claim_down", TextureType.BUTTON);
        btnFetch.txt = KBN.Datas.getArString("fortuna_gamble.win_claimButton");

        lb_Hightlight.Init();
        lb_Hightlight.mystyle.normal.background = tm.LoadTexture("White_Gradients", TextureType.DECORATION);

        btnDefault.OnClick = new System.Action(this.handleBtn);
        this.itemTitle.Init();
        this.itemName.Init();
        this.lb_Finish.Init();
        this.lb_Finish.mystyle.normal.background = tm.LoadTexture("icon_satisfactory", TextureType.ICON);
        this.titleBg.mystyle.normal.background = tm.LoadTexture("square_black2", TextureType.DECORATION);
        this.line.rect = backupRect;
        this.lb_Type.Init();
    }
    /// <summary>
    /// Uses the id stored by SetRowData for quest rows.
    /// </summary>
    private void handleBtnReward() {
        Quests.instance().getReward(g_itemId, new CallableAction(() => this.getRewardSuccess())) ; 
    }

	/// <summary>
	/// The Mission menu is looked up by name. If it isn't found, the claim still goes through but
	/// the list isn't refreshed.
	/// </summary>
	private void getRewardSuccess(){
		var menu = MenuMgr.getInstance().getMenu("Mission") as Mission;
		if(menu!= null)
			menu.resetDisplayInfor (g_itemId);
	}
	
	private void playMusic(){
		SoundMgr.instance().PlayEffect("quest_complete", "Audio/");
	}
    private void handleBtn()
    {
        var menu = MenuMgr.getInstance().getMenu("Mission") as Mission;
        if (menu != null)
            menu.pushSubMenu(this.data);
    }

    /// <summary>
    /// Header rows get a large pixel font and an icon picked from missionType. Research has its own
    /// icon, City and Army share one, and everything else gets a third. Quest rows only store the
    /// id and name.
    /// </summary>
    public override void SetRowData(System.Object _data)
    {
        data = _data as Mission.MissionItem;
        g_isTitle = data.isTitle;
        if (g_isTitle)
        {
            this.itemTitle.SetFont(FontSize.FONTSIZE_LARGE, FontType.FONTTYPE_PIXEL);
            this.itemTitle.txt = data.title;
            TextureMgr tm = TextureMgr.instance();
            string fileName = null;
            switch (this.data.missionType)
            {
                case Mission.MissionItem.MissionType.Research:
                    fileName = "Research_tasks";
                    break;
                case Mission.MissionItem.MissionType.City:
                case Mission.MissionItem.MissionType.Army:
                    fileName = "Economic_tasks";
                    break;
                default:
                    fileName = "Resources_Task";
                    break;
            }
            if (fileName != null)
                this.lb_Type.mystyle.normal.background = tm.LoadTexture(fileName, TextureType.ICON);
        }
        else
        {
            this.g_itemId = data.id;
            this.itemName.txt = data.name;
        }
    }

    /// <summary>
    /// On repaint the visuals draw, with the highlight after the finished mark and divider. On
    /// input events only the claim and row buttons draw, claim first so a tap on it claims rather
    /// than opening the detail.
    /// </summary>
    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        if (g_isTitle)
        {
            this.titleBg.Draw();
            this.itemTitle.Draw();
            this.lb_Type.Draw();
        }
        else
        {

            if (Event.current.type == EventType.Repaint)
            {
                
                this.btnDefault.Draw();
                if (this.data != null)
                {
                    if (data.isFinished)
                    {
                        this.lb_Finish.Draw();
                        this.btnFetch.Draw();
                    }
                    if (data.needDivideLine == true)
                        this.line.Draw();
                    if(this.data.id == g_curSelectedId)
                        this.lb_Hightlight.Draw();
                    }
                this.itemName.Draw();
            }
            else
            {
                if (data.isFinished)
                    this.btnFetch.Draw();
                this.btnDefault.Draw();
            }
        }
        GUI.EndGroup();
        return 0;
    }
    
}

[System.Serializable]
public class QuestRewardItem : UIObject
{
    public Label icon;
    public Label itemName;
    public override int Draw()
    {
        GUI.BeginGroup(this.rect);
        this.icon.Draw();
        this.itemName.Draw();
        GUI.EndGroup();
        return 0;
    }

    /// <summary>
    /// The icon sheet and tile name come from the reward type: a unit with id 5 uses tile "ui_5"
    /// from the unit sheet, and other types keep the previous icon. The text reads "name count"
    /// unless count is exactly 1, which shows "1-name".
    /// </summary>
    public override void setData(System.Object _data)
    {
        Quests.DataReward tg = _data as Quests.DataReward;
        TileSprite tp = null;
        string name = null;
        switch (tg.type)
        {
            case "resource":
                tp = TextureMgr.instance().ElseIconSpt();
                name = "icon_rec" + tg.id;
                break;
            case "unit":
                tp = TextureMgr.instance().UnitSpt();
                name = "ui_" + tg.id;
                break;
            case "item":
                tp = TextureMgr.instance().ItemSpt();
                name = "i"+tg.id;
                break;
        }

        if (tp != null)
        {
            this.icon.useTile = true;
            this.icon.tile = tp.GetTile(name);
        }
        if(tg.count!= 1)
        this.itemName.txt = tg.name + " " + tg.count;
        else
            itemName.txt = tg.count+"-"+tg.name;
    }
}
