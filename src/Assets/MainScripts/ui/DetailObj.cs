/*
 * Fills a scrollable battle report panel from hashtable data passed to setData, in one of two
 * modes. For a single report, the header and data hashes go into shared fields, the scroll view is
 * cleared and renderDetail runs. renderDetail stacks the attacking side's rows, then spacers and a
 * divider, then the defending side's rows, lays them out and writes the healing-rate notice. In
 * paged mode a list of reports is stored, and each page change reloads the shared fields and
 * re-renders through the same path. Init must run before setData so the sub-views and the pager
 * handler are ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class DetailObj : UIObject {
	public Label labelAttackerHeader;
	public Label labelAttackerTitle;
	
	public Label labelDefenderHeader;
	public Label labelDefenderTitle;
	
	public Label divideLine1;
	public Label divideLine2;

	/// <summary>
	/// Used as a spacer: renderDetail adds this same label to the scroll view three times between
	/// the two sides.
	/// </summary>
	public Label temp;
	
	public ReportDetailTroopsView componentAttacker;
	public ReportDetailTroopsView componentDefender;
	
	public ComposedUIObj componentARow;
	public ComposedUIObj componentDRow;
    public ReportDetailHeroesView componentAttackerHero;
    public ReportDetailHeroesView componentDefenderHero;

    [SerializeField]
    Label noticeBar;

    /// <summary>
    /// Read from each report's data; when true the defending side is filled with empty troop and
    /// hero data.
    /// </summary>
    bool tooWeakToInspect;

    public ScrollView scrollView;
	
	/// <summary>
	/// Header and body hashes of the report now shown; every title, troop and hero lookup reads
	/// these, so they must be set before renderDetail runs.
	/// </summary>
	private HashObject g_header;
	private HashObject g_data;
	private	int g_defaultHeight;
	
	/// <summary>
	/// Reports for paged mode, replaced by the list passed to setData and indexed by
	/// curAllianceBossReportIndex, which is the page number minus one.
	/// </summary>
	private List<System.Collections.Hashtable> dataList;
	private int curAllianceBossReportIndex;             //当前显示第几页
	[SerializeField] Input2Page inputPager;             //页数控件
	[SerializeField] Label allianceBossTitle;           //页面标题
	
	/// <summary>
	/// Set by renderDetail from the header; rally march types switch the attacking side to a
	/// per-participant layout.
	/// </summary>
	public int g_marchType;
	public ComposedUIObj worldbossObj;
    public Label worldboss_label1;
    public Label worldboss_label2;
	
	
	/// <summary>
	/// Starts with an empty list so the Count check in inputPager_Changed works before any paged
	/// data arrives.
	/// </summary>
	public DetailObj(){
		dataList = new List<System.Collections.Hashtable>();
	}
	
	/// <summary>
	/// Initialises every child view and hooks the pager so a page change calls inputPager_Changed;
	/// the divider lines get their texture here, so Init has to come before any drawing.
	/// </summary>
	public override void Init(){
        componentAttackerHero.Init();
        componentDefenderHero.Init();
        componentAttacker.Init();
		componentDefender.Init();
		
		labelAttackerHeader.Init();
		labelAttackerTitle.Init();
		
		labelDefenderHeader.Init();
		labelDefenderTitle.Init();
		
		divideLine1.Init();
		divideLine2.Init();
		
		divideLine1.setBackground("between line",TextureType.DECORATION);
		divideLine2.setBackground("between line",TextureType.DECORATION);
		
		scrollView.Init();
								
		inputPager.Init();									//页数控件
		inputPager.pageChangedHandler = inputPager_Changed;	//页数改变委托
	}

    /// <summary>
    /// Without side1CureRatio in the data it falls back to the server setting. Otherwise it uses
    /// side1's ratio, or side0's when the viewer id matches side0PlayerId, and shows base plus buff
    /// in parentheses when buff is positive; e.g. base 40 with buff 10 gives "(40+10)", and buff 0
    /// gives "40".
    /// </summary>
    string GetHealRateString() {
        HashObject cureRatio = g_data["side1CureRatio"];
        if (null == cureRatio)
            return priv_getHealRat().ToString();
        int uid = Datas.instance().tvuid();
        int attackerId = _Global.INT32(g_header["side0PlayerId"]);
        if (uid == attackerId)
            cureRatio = g_data["side0CureRatio"];
        int buff = _Global.INT32(cureRatio["buff"]);
        if (0 < buff)
            return "(" + _Global.INT32(cureRatio["base"]) + "+" + _Global.INT32(cureRatio["buff"]) + ")";
        return _Global.INT32(cureRatio["base"]).ToString();
    }

    /// <summary>
    /// Reads troopCanCurePercent from the seed's serverSetting and returns 50 when either level is
    /// missing.
    /// </summary>
    int priv_getHealRat() {
        int defVal = 50;
        GameMain gm = GameMain.instance();
        HashObject seed = gm.getSeed();
        HashObject serverSetting = seed["serverSetting"];
        if (null == serverSetting) return defVal;
        HashObject troopCanCurePercent = serverSetting["troopCanCurePercent"];
        if (null == troopCanCurePercent) return defVal;
        return _Global.INT32(troopCanCurePercent);
    }
	
	/// <summary>
	/// The report rows are drawn through the scroll view, which holds them after renderDetail; the
	/// other controls are drawn directly on top. Returns 0 in every case.
	/// </summary>
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
	
		scrollView.Draw();
		
		divideLine2.Draw();
        noticeBar.Draw();
		
		inputPager.Draw();
		allianceBossTitle.Draw();
		
		GUI.EndGroup();
		
		return 0;
	}
	
	public override void Update(){
		scrollView.Update();
	}
	
	//界面数据设置
	public override void setData(object _data)
	{	
		System.Collections.Hashtable dataHash = _data as System.Collections.Hashtable;
		
		// AllianceBoss equal to 1 selects paged mode, where data is a list of report hashtables;
		// any other value treats header and data as one report.
		if(dataHash["AllianceBoss"] != null && _Global.INT32(dataHash["AllianceBoss"]) == 1)
		{
			dataList = dataHash["data"] as List<System.Collections.Hashtable>;
			setAllianceBossData();
		}
		else
		{
			allianceBossTitle.SetVisible(false);
			inputPager.SetVisible(false);
			
			noticeBar.SetVisible(true);
			divideLine2.SetVisible(true);
			
            g_header = dataHash["header"] as HashObject;
            g_data = dataHash["data"] as HashObject;
            tooWeakToInspect = _Global.GetBoolean(g_data["tooWeakToInspect"]);

			// Emptied and scrolled to the top first so rows from a previously shown report don't
			// remain.
			scrollView.clearUIObject();
			scrollView.MoveToTop();

            renderDetail();
		}
			

	}

    /// <summary>
    /// With no atks entries, one attacking side is built from header fields and fght.s1 using the
    /// shared title, hero and troop views. Otherwise the header label is added once and each entry
    /// gets its own cloned views.
    /// </summary>
    private void SetupAttackersView()
    {
        labelAttackerHeader.txt = (Datas.getArString("Common.Attackers") as string).ToUpper();     //攻击者
        HashObject attackers = g_data["atks"];
        if (attackers == null || _Global.GetObjectKeys(attackers).Length == 0)
        {
            labelAttackerTitle.txt = CalcAttackerTitle();                               //攻击者名字  和   坐标
            ReportDetailHeroesView.Data attackerhero = ReportDetailHeroesView.Data.Create("s1Hero", g_data);    //控制data
            this.componentAttackerHero.SetUIData(attackerhero);
            ReportDetailTroopsView.Data attackerInfo = PopulateAttackerInfo();
            this.componentAttacker.SetUIData(attackerInfo);
            this.AddAttackerToScrollView();
        }
        else
        {
            scrollView.addUIObject(labelAttackerHeader);
            var keys = _Global.GetObjectKeys(attackers);
            for (int i = 0; i < keys.Length; ++i)
            {
                // Entries are read by position as a0, a1 and so on, with the key count giving how
                // many to read.
                String key = "a" + i;
                HashObject data = attackers[key];
                PopulateAttackerView(data);
            }
        }
    }

    /// <summary>
    /// Adds one shared title and hero view, then one cloned troop row for each fght entry except
    /// s0. The s1 row is titled with the total text; other rows take their name from playerName
    /// when it has an s2 entry, or an empty name otherwise.
    /// </summary>
    private void SetupRallyAttackersView()
    {
        labelAttackerHeader.txt = (Datas.getArString("Common.Attackers") as string).ToUpper();     //攻击者
        HashObject attackers = g_data["atks"]; //组队显示的数据
        scrollView.addUIObject(labelAttackerHeader);
        labelAttackerTitle.txt = CalcAttackerTitle();

        scrollView.addUIObject(labelAttackerTitle);
        ReportDetailHeroesView.Data attackerhero = ReportDetailHeroesView.Data.Create("s1Hero", g_data);    //控制data
        this.componentAttackerHero.SetUIData(attackerhero);
        scrollView.addUIObject(componentAttackerHero);

        HashObject fights = g_data["fght"];
        var keys = _Global.GetObjectKeys(fights);
        for (int i = 0; i < keys.Length; ++i)
        {
            var key = keys[i];
            if (key == "s0")
                continue;

            // Cloned from the template so each row keeps its own data; the template itself is not
            // added to the view in this layout.
            var componentARow = (ReportDetailTroopsView)UnityEngine.Object.Instantiate(this.componentAttacker);
            componentARow.Init();
            var attackerData = ReportDetailTroopsView.Data.Create(g_header["atkCityId"], g_data["fght"][key], false);

            componentARow.SetUIData(attackerData);
            if (key == "s1")
                componentARow.SetTitleNane(Datas.getArString("WarHall.Total") as string);
            else if (g_data["playerName"] != null)
            {
                if (g_data["playerName"]["s2"] != null)
                {
                    string name = g_data["playerName"][key].Value as string;
                    componentARow.SetTitleNane(name);
                }
                else {
                    componentARow.SetTitleNane(string.Empty);
                }
            }
            scrollView.addUIObject(componentARow);
        }
    }

    /// <summary>
    /// Clones the title, hero and troop templates for one entry and adds them in that order; the
    /// troop data gets a new empty HashObject where a city id would go.
    /// </summary>
    private void PopulateAttackerView(HashObject data)
    {
        Label attackerTitle = UnityEngine.Object.Instantiate(this.labelAttackerTitle) as Label;
        attackerTitle.txt = CalcAttackerTitle(data["playerName"], data["xCoord"], data["yCoord"]);

        ReportDetailHeroesView heroView = UnityEngine.Object.Instantiate(this.componentAttackerHero) as ReportDetailHeroesView;
        heroView.Init();
        ReportDetailHeroesView.Data heroData = ReportDetailHeroesView.Data.Create("heros", data);
        heroView.SetUIData(heroData);

        ReportDetailTroopsView attackerInfo = UnityEngine.Object.Instantiate(this.componentAttacker) as ReportDetailTroopsView;
        attackerInfo.Init();
        var attackerData = ReportDetailTroopsView.Data.Create(new HashObject(0), data["fght"], false);
        attackerInfo.SetUIData(attackerData);

        scrollView.addUIObject(attackerTitle);
        scrollView.addUIObject(heroView);
        scrollView.addUIObject(attackerInfo);
    }

    private void SetupDefendersView()
    {
        labelDefenderHeader.txt = (Datas.getArString("Common.Defenders") as string).ToUpper();     //防守者+
        labelDefenderTitle.txt = CalcDefenderTitle();                                               //防守者名字  和   坐标

        // When tooWeakToInspect is set, blank data objects are passed so the defending troop and
        // hero views show nothing.
        var defenderInfo = tooWeakToInspect ? new ReportDetailTroopsView.Data() : PopulateDefenderInfo();
        this.componentDefender.SetUIData(defenderInfo);

        var defenderhero = tooWeakToInspect ? new ReportDetailHeroesView.Data() : ReportDetailHeroesView.Data.Create("s0Hero", g_data);

        this.componentDefenderHero.SetUIData(defenderhero);
        this.AddDefenderToScrollView();
    }

	
	//创建战报界面
	private void renderDetail()
	{
        // Rally attack and rally miss march types use the per-participant layout; all other types
        // use the standard one.
        g_marchType = _Global.INT32(g_header["marchtype"]);
        if (g_marchType == KBN.MarchType.MARCH_TYPE_RALLY_ATTACK || g_marchType == KBN.MarchType.MARCH_TYPE_RALLY_MISS)
           this.SetupRallyAttackersView();
        else
           this.SetupAttackersView();
		
		// One spacer before divideLine1 and two after it separate the two sides.
		scrollView.addUIObject(temp);            

		scrollView.addUIObject(divideLine1);
		
		scrollView.addUIObject(temp);
		scrollView.addUIObject(temp);
		
		this.SetupDefendersView();
		
		// Positions all added rows at once, after both sides are in place.
		scrollView.AutoLayout();


        // The notice is set after layout because it is drawn outside the scroll view by Draw.
        noticeBar.txt = string.Format(Datas.getArString("Hospital.ReportTip"), this.GetHealRateString());
	}
	
	private string CalcAttackerTitle()
	{
		return this.CalcAttackerTitle(g_header["atknm"], g_header["atkxcoord"], g_header["atkycoord"]);
	}
	
	/// <summary>
	/// Produces "(name) - (x , y)" when a name is present, with the coordinates only when xCoord
	/// exists, or the Common.Enemy text in parentheses when the name is null or empty. It then
	/// appends "- " and the Common.Winner text when winner is 1, always ending with a newline; e.g.
	/// Foo at 10,20 as winner gives "(Foo) - (10 , 20)- " plus that text and a newline.
	/// </summary>
	private string CalcAttackerTitle(HashObject attackerName, HashObject xCoord, HashObject yCoord)
	{
		UnityScript.Lang.Array title = new UnityScript.Lang.Array();
		
		if(attackerName != null && !object.Equals(attackerName.Value, string.Empty))
		{
			title.push("(");
            title.push((object)attackerName.Value);
		    title.push(")");
		
            if (xCoord != null)
			    title.push(" - (" + xCoord.Value + " , " + yCoord.Value + ")");
		}
		else
		{
			title.push("(");
			title.push((object)Datas.getArString("Common.Enemy"));
			title.push(")");
		}
		
		UnityScript.Lang.Array strs = new UnityScript.Lang.Array();
 		strs.push((object)title.join (""));
		
		if(_Global.INT32(g_data["winner"]) == 1)
 			strs.push((object)("- " + Datas.getArString("Common.Winner") + "\n"));
 		else
 			strs.push((object)(String.Empty + "\n"));
 		
 		return strs.join("");
	}
	
	/// <summary>
	/// Marks the defending side as winner only when winner is present and not 1; a missing winner
	/// leaves just the name and a newline.
	/// </summary>
	private string CalcDefenderTitle()
	{
		UnityScript.Lang.Array strs = new UnityScript.Lang.Array();
        strs.push((object)g_header["defnm"].Value);
		
		if(g_data["winner"] != null && _Global.INT32(g_data["winner"]) != 1)
 			strs.push((object)(" - " + Datas.getArString("Common.Winner") + "\n"));
 		else
 			strs.push((object)"\n");
 		
 		return strs.join("");
	}
	
	private ReportDetailTroopsView.Data PopulateAttackerInfo()
	{
        // Uses the s1 entry of fght, the same slot the rally layout titles as the total.
        return ReportDetailTroopsView.Data.Create(g_header["atkCityId"], g_data["fght"]["s1"], false);
	}
	
	private ReportDetailTroopsView.Data PopulateDefenderInfo()
	{
        // Passes the whole data hash and the march type so the troop view can choose what to read
        // for this kind of march.
        return ReportDetailTroopsView.Data.CreateWithMarchType(g_header["defCityId"], g_data, g_header["marchtype"], tooWeakToInspect);
 	}
 	
	private void AddAttackerToScrollView()
	{
		scrollView.addUIObject(labelAttackerHeader);
		scrollView.addUIObject(labelAttackerTitle);
		scrollView.addUIObject(componentAttackerHero);
		scrollView.addUIObject(componentAttacker);
	}
	
	private void AddDefenderToScrollView()
	{
		scrollView.addUIObject(labelDefenderHeader);
		scrollView.addUIObject(labelDefenderTitle);

		scrollView.addUIObject(componentDefenderHero);
		scrollView.addUIObject(componentDefender);

		// March type 101 adds worldbossObj below the defending side; an isFront of 1 picks
		// Report_Text4 for the first label, any other value Report_Text5.
		if(_Global.INT32(g_header["marchtype"]) == 101)
		{
			scrollView.addUIObject(worldbossObj);
			worldbossObj.SetVisible(true);
			if(_Global.INT32(g_data["isFront"]) == 1) 	//是否是本服的战报
			worldboss_label1.txt = Datas.getArString("WorldBoss.Report_Text4");
			else
			worldboss_label1.txt = Datas.getArString("WorldBoss.Report_Text5");
			
			// A bossStatus of 2 or 3 picks a second line of text; any other status leaves the
			// description empty, so the first label just gains a trailing newline.
			String worldboss_desc = string.Empty;
			//战报状态，目前只能反映出，是对抗还是歼灭
			if(_Global.INT32(g_data["bossStatus"]) == 2)
			worldboss_desc = Datas.getArString("WorldBoss.Report_Text6");
			else if(_Global.INT32(g_data["bossStatus"]) == 3)
			worldboss_desc = Datas.getArString("WorldBoss.Report_Text7");
			else
			worldboss_label2.txt = string.Empty;
			
			worldboss_label1.txt = worldboss_label1.txt + "\n" + worldboss_desc;
		}
		else
		{
			// Hidden for other march types because the panel is reused and an earlier report may
			// have shown it.
			worldbossObj.SetVisible(false);
		}
	}
	
	//军团战战报相关逻辑
	private void setAllianceBossData()
	{
		// Visibility is the reverse of the single-report mode set in setData.
		inputPager.SetVisible(true);
		noticeBar.SetVisible(false);
		divideLine2.SetVisible(false);
		allianceBossTitle.SetVisible(true);
		
		if(dataList.Count>0)
		{
			// Pages run from 1 to Count, and page 1 is rendered at once by calling the change
			// handler directly.
			inputPager.setPages(1,dataList.Count);
			inputPager_Changed(1);
		}
	}
	
	//战报数据赋值
	private void setCurrentData(){
		

		// The index was already range-checked by inputPager_Changed, the only caller shown.
		System.Collections.Hashtable dataHash = dataList[curAllianceBossReportIndex] as System.Collections.Hashtable;
        g_header = dataHash["header"] as HashObject;
        g_data = dataHash["data"] as HashObject;
        tooWeakToInspect = _Global.GetBoolean(g_data["tooWeakToInspect"]);
		
		allianceBossTitle.txt = Datas.getArString(_Global.ToString(g_header["side0LevelName"]));
		
		int id = _Global.INT32(g_header["rid"]);
		// Showing a page marks that report as read by its rid.
		Message.getInstance().SetReportRead(id);
		
		scrollView.clearUIObject();
		scrollView.MoveToTop();
		renderDetail();
	}
	
	//页数改变
	public override void inputPager_Changed(int pageIndex)
	{
		// Pages outside 1..Count are ignored and the current report stays shown; e.g. with 3
		// reports page 3 maps to index 2, while page 4 does nothing.
		if(pageIndex <= dataList.Count && pageIndex > 0)
		{
			//当前页索引
			curAllianceBossReportIndex = pageIndex-1;
			setCurrentData();
		}
	}
	
	public override void OnPopOver()
	{
		// Closing the panel empties it so the next opening starts without old rows.
		Clear();
	}
	
	public override void Clear()
	{
		//这个UI会复用，所以必须要清理下数据 
		scrollView.clearUIObject();
        // Besides emptying the scroll view, each template view is cleared so stale data is not
        // shown the next time it is filled.
        componentAttackerHero.Clear();
        componentDefenderHero.Clear();
		componentAttacker.Clear();
		componentDefender.Clear();
	}
	
}
