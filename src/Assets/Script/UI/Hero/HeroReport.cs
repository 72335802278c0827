/*
 * Shows the heroes on both sides of a battle report in a popup, with a two-tab toolbar: index 0 is
 * the attack side (keys "s1Hero" and "s1") and index 1 is the defend side ("s0Hero" and "s0").
 * OnPush takes the hero arrays from the HashObject param. When the report carries "newHeroInfo",
 * SetNewData hides the plain lists and fills two scroll views instead, each holding a boost detail
 * block and, when present, the assigned and helping hero lists with their titles. DrawItem draws
 * only the selected side. OnPopOver empties every list and both scroll views before calling base,
 * so the next push starts with empty views.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using KBN;

[System.Serializable]
public class HeroReport : PopMenu
{
    [SerializeField] private ToolBar bar;
    [SerializeField] private Label line;

    [SerializeField] private HeroReportItem reportTemplate;
    [SerializeField] private ScrollList attackHeroList;
    [SerializeField] private Label noAttackHero;
    [SerializeField] private ScrollList defendHeroList;
    [SerializeField] private Label noDefendHero;
    [SerializeField] private HeroBoostsDetail atkHeroDetail;
    [SerializeField] private HeroBoostsDetail defHeroDetail;
    [SerializeField] private ScrollView newAtkScrollView;
    [SerializeField] private ScrollView newdefScrollView;
    [SerializeField] private ScrollList atkAssaginHeroScrollList;
    [SerializeField] private ScrollList atkHelpHeroScrollList;
    [SerializeField] private ScrollList defAssaginHeroScrollList;
    [SerializeField] private ScrollList defHelpHeroScrollList;
    [SerializeField] private ComposedUIObj atkTitle1;
    [SerializeField] private ComposedUIObj atkTitle2;
    [SerializeField] private ComposedUIObj defTitle1;
    [SerializeField] private ComposedUIObj defTitle2;
    [SerializeField] private Label label_atk_title1;
    [SerializeField] private Label label_atk_title2;
    [SerializeField] private Label label_def_title1;
    [SerializeField] private Label label_def_title2;


    /// <summary>
    /// Holds the values of the report's "s1Hero" entry, filled in OnPush and shown on toolbar index
    /// 0.
    /// </summary>
    private Array attackHeros;
    /// <summary>
    /// Holds the values of "s0Hero", shown on toolbar index 1.
    /// </summary>
    private Array defendHeros;

    /// <summary>
    /// Set by SetNewData and true only when the pushed report has a "newHeroInfo" entry.
    /// </summary>
    private bool isNewReport = false;

    public override void Init()
    {
        base.Init();

        bar.Init();

        string attackBarStr = Datas.getArString("Common.HeroInfo_SubTitle1");
        string defendBarStr = Datas.getArString("Common.HeroInfo_SubTitle2");
        // Toolbar string order fixes the tab indexes used in DrawItem and OnBarChanged: 0 for
        // attack, 1 for defend.
        bar.toolbarStrings = new string[] { attackBarStr, defendBarStr };
        bar.indexChangedFunc = OnBarChanged;

        noAttackHero.txt = Datas.getArString("Common.HeroInfo_NoHero");
        noDefendHero.txt = Datas.getArString("Common.HeroInfo_NoHero");


        // All six lists share reportTemplate, so every row is a HeroReportItem.
        attackHeroList.Init(reportTemplate);
        defendHeroList.Init(reportTemplate);

        atkHelpHeroScrollList.Init(reportTemplate);
        atkAssaginHeroScrollList.Init(reportTemplate);
        defHelpHeroScrollList.Init(reportTemplate);
        defAssaginHeroScrollList.Init(reportTemplate);
        newAtkScrollView.Init();
        newdefScrollView.Init();

        label_atk_title1.txt = Datas.getArString("BattleReport.HeroInfo_Title2");
        label_atk_title2.txt = Datas.getArString("BattleReport.HeroInfo_Title3");
        label_def_title1.txt = Datas.getArString("BattleReport.HeroInfo_Title2");
        label_def_title2.txt = Datas.getArString("BattleReport.HeroInfo_Title3");

    }

    public override void Update()
    {
        base.Update();
        // UpdateTouch runs before the lists update, so the updateable flags it sets are in place
        // for this frame.
        UpdateTouch();
        attackHeroList.Update();
        defendHeroList.Update();
        newAtkScrollView.Update();
        newdefScrollView.Update();
        atkHelpHeroScrollList.Update();
        atkAssaginHeroScrollList.Update();
        defHelpHeroScrollList.Update();
        defAssaginHeroScrollList.Update();
    }

    public override void DrawItem()
    {
        bar.Draw();
        line.Draw();

        int index = bar.selectedIndex;
        
        // Each branch draws both the plain list and the new scroll view; SetNewData has set one of
        // them visible and the other hidden.
        if (index == 0)
        {
            attackHeroList.Draw();
            noAttackHero.Draw();
            newAtkScrollView.Draw();
        }
        else if (index == 1)
        {
            defendHeroList.Draw();
            noDefendHero.Draw();
            newdefScrollView.Draw();
        }
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);

        HashObject data = param as HashObject;
        // param must be a HashObject that holds "s1Hero" and "s0Hero"; the values are turned into
        // an object[] and then into a UnityScript Array.
        attackHeros = (Array)(object[])_Global.GetObjectValues(data["s1Hero"]);

        defendHeros = (Array)(object[])_Global.GetObjectValues(data["s0Hero"]);

        // SetNewData runs before the toolbar reset, so visibility is set before the first
        // DrawItem.
        SetNewData(data);

        noAttackHero.SetVisible(false);
        noDefendHero.SetVisible(false);

        bar.selectedIndex = 0;  //force initial to attack hero list

        // Only the attack list is filled now; the defend list is filled when the toolbar switches
        // to index 1.
        RefreshAttackHeroList();
    }

    private void SetNewData(HashObject data)
    {
        // This branch handles reports that carry "newHeroInfo"; reports without it go to the else
        // branch and use the plain lists.
        if (data["newHeroInfo"] != null)
        {
            isNewReport = true;

            attackHeroList.SetVisible(false);
            defendHeroList.SetVisible(false);
            newAtkScrollView.SetVisible(true);
            newdefScrollView.SetVisible(true);
            // Both views start scrolled to the top, whatever position they had on an earlier push.
            newAtkScrollView.MoveToTop();
            newdefScrollView.MoveToTop();
            if (data["newHeroInfo"]["heroBoosts"] != null)
            {
                if (data["newHeroInfo"]["heroBoosts"]["s1"] != null)
                {
                    atkHeroDetail.refresh(data["newHeroInfo"]["heroBoosts"]["s1"]);
                    // The boost detail block is added before any title or list, so it is the first
                    // object in the scroll view.
                    newAtkScrollView.addUIObject((ComposedUIObj)atkHeroDetail.gameObject.GetComponent(typeof(ComposedUIObj)));
                }

                if (data["newHeroInfo"]["heroBoosts"]["s0"] != null)
                {
                    defHeroDetail.refresh(data["newHeroInfo"]["heroBoosts"]["s0"]);
                    newdefScrollView.addUIObject((ComposedUIObj)defHeroDetail.gameObject.GetComponent(typeof(ComposedUIObj)));
                }
            }

            if (data["newHeroInfo"]["newOtherHeroInfo"] != null)
            {
                // "s1" is checked again in each condition because either side entry may be
                // missing, and each of its hero lists may be absent on its own.
                if (data["newHeroInfo"]["newOtherHeroInfo"]["s1"] != null && data["newHeroInfo"]["newOtherHeroInfo"]["s1"]["assignHero"] != null)
                {
                    Array arr = (Array)(object[])_Global.GetObjectValues(data["newHeroInfo"]["newOtherHeroInfo"]["s1"]["assignHero"]);
                    // The list is made tall enough for all its rows: 50 plus 210 per hero, so 3
                    // heroes give 50 + 630 = 680. This height is set before Init and SetData.
                    atkAssaginHeroScrollList.rect.height = 50 + 210 * arr.length;
                    atkAssaginHeroScrollList.Init(reportTemplate);
                    atkAssaginHeroScrollList.SetData(arr as IEnumerable);
                    atkAssaginHeroScrollList.AutoLayout();
                    atkAssaginHeroScrollList.ResetPos();

                    // The title is added just before its list, so each section reads title first,
                    // then heroes.
                    newAtkScrollView.addUIObject(atkTitle1);
                    newAtkScrollView.addUIObject(atkAssaginHeroScrollList);
                }

                if (data["newHeroInfo"]["newOtherHeroInfo"]["s1"] != null && data["newHeroInfo"]["newOtherHeroInfo"]["s1"]["helpHero"] != null)
                {
                    Array arr = (Array)(object[])_Global.GetObjectValues(data["newHeroInfo"]["newOtherHeroInfo"]["s1"]["helpHero"]);
                    atkHelpHeroScrollList.rect.height = 50 + 210 * arr.length;
                    atkHelpHeroScrollList.Init(reportTemplate);
                    atkHelpHeroScrollList.SetData(arr as IEnumerable);
                    atkHelpHeroScrollList.AutoLayout();
                    atkHelpHeroScrollList.ResetPos();

                    newAtkScrollView.addUIObject(atkTitle2);
                    newAtkScrollView.addUIObject(atkHelpHeroScrollList);
                }

                // The defend side repeats the same steps with the "s0" keys and fills
                // newdefScrollView.
                if (data["newHeroInfo"]["newOtherHeroInfo"]["s0"] != null && data["newHeroInfo"]["newOtherHeroInfo"]["s0"]["assignHero"] != null)
                {
                    Array arr = (Array)(object[])_Global.GetObjectValues(data["newHeroInfo"]["newOtherHeroInfo"]["s0"]["assignHero"]);
                    defAssaginHeroScrollList.rect.height = 50 + 210 * arr.length;
                    defAssaginHeroScrollList.Init(reportTemplate);
                    defAssaginHeroScrollList.SetData(arr as IEnumerable);
                    defAssaginHeroScrollList.AutoLayout();
                    defAssaginHeroScrollList.ResetPos();

                    newdefScrollView.addUIObject(defTitle1);
                    newdefScrollView.addUIObject(defAssaginHeroScrollList);
                }

                if (data["newHeroInfo"]["newOtherHeroInfo"]["s0"] != null && data["newHeroInfo"]["newOtherHeroInfo"]["s0"]["helpHero"] != null)
                {
                    Array arr = (Array)(object[])_Global.GetObjectValues(data["newHeroInfo"]["newOtherHeroInfo"]["s0"]["helpHero"]);
                    defHelpHeroScrollList.rect.height = 50 + 210 * arr.length;
                    defHelpHeroScrollList.Init(reportTemplate);
                    defHelpHeroScrollList.SetData(arr as IEnumerable);
                    defHelpHeroScrollList.AutoLayout();
                    defHelpHeroScrollList.ResetPos();

                    newdefScrollView.addUIObject(defTitle2);
                    newdefScrollView.addUIObject(defHelpHeroScrollList);
                }
            }

            // Layout runs after all objects are added, so positions use the final list heights set
            // above.
            newAtkScrollView.AutoLayout();
            newdefScrollView.AutoLayout();
        }
        else
        {
            // For older reports only the plain lists are shown.
            newAtkScrollView.SetVisible(false);
            newdefScrollView.SetVisible(false);
            attackHeroList.SetVisible(true);
            defendHeroList.SetVisible(true);
            isNewReport = false;
        }
    }

    public override void OnPushOver()
    {
        base.OnPushOver();
    }

    public override void OnPop()
    {
        base.OnPop();
    }

    public override void OnPopOver()
    {
        // Every list and both scroll views are emptied before base.OnPopOver; a later push adds
        // objects to empty views instead of stacking them on the old ones.
        attackHeroList.Clear();
        defendHeroList.Clear();

        atkHelpHeroScrollList.Clear();
        atkAssaginHeroScrollList.Clear();
        defHelpHeroScrollList.Clear();
        defAssaginHeroScrollList.Clear();
        newAtkScrollView.clearUIObject();
        newdefScrollView.clearUIObject();

        base.OnPopOver();
    }

    /// <summary>
    /// The list for the chosen tab is filled again and its position reset; any other index does
    /// nothing.
    /// </summary>
    private void OnBarChanged(int index)
    {
        switch (index)
        {
            case 0:
                RefreshAttackHeroList();
                break;
            case 1:
                RefreshDefendHeroList();
                break;
        }
    }

    private void RefreshAttackHeroList()
    {
        attackHeroList.SetData(attackHeros as IEnumerable);
        attackHeroList.ResetPos();
    }

    private void RefreshDefendHeroList()
    {
        defendHeroList.SetData(defendHeros as IEnumerable);
        defendHeroList.ResetPos();
    }

    public override void UpdateTouch()
    {
        // Every frame, whatever the report format, updateable is set to false on the four hero
        // lists held inside the new-format scroll views.
        atkHelpHeroScrollList.updateable = false;
        atkAssaginHeroScrollList.updateable = false;
        defHelpHeroScrollList.updateable = false;
        defAssaginHeroScrollList.updateable = false;

        if (isNewReport)
        {
            atkHelpHeroScrollList.updateable = false;
            atkAssaginHeroScrollList.updateable = false;
            defHelpHeroScrollList.updateable = false;
            defAssaginHeroScrollList.updateable = false;        
        }           
        
    }

}
