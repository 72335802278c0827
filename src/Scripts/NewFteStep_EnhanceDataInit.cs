/*
 * Tutorial step that sets up a fake gear and fake scroll items for the enhancement tab. Begin
 * reads the step's ".Init" then "Datas" JSON into the InList and InScroll properties via
 * JasonConvertHelper.ParseToObjectOnce. It builds a fake Arm from InList, makes it the only and
 * current arm in GearData, and adds it to the weaponry. If ArmMenu exists and one of its tabs is a
 * GearSkillEnhancement, each InScroll entry becomes a fake item tagged with fteID, and the tab's
 * stone selection and arm display are refreshed. The step ends as soon as base Begin reports done.
 */
using System;
using System.Collections.Generic;


using JasonReflection;

/// <summary>
/// 強化初始化
/// </summary>
[Serializable]
public class NewFteStep_EnhanceDataInit : StepAction
{
    #region Field
    NewFteRewards.GearData m_gearDataInList;
    Dictionary<int, NewFteRewards.ItemData> m_gearDatasInScroll;
    #endregion Field

    #region Constructors
    public NewFteStep_EnhanceDataInit(NewFteDisplayData data)
        : base(data)
    { 
        m_gearDatasInScroll = new Dictionary<int,NewFteRewards.ItemData>();
    }
    #endregion Constructors

    #region Properties
    [JasonDataAttribute("InList")]
    public virtual NewFteRewards.GearData GearDataInList
    {
        get { return m_gearDataInList; }
        set { m_gearDataInList = value; }
    }

    [JasonDataAttribute("InScroll")]
    public virtual Dictionary<int, NewFteRewards.ItemData> GearDataInScroll
    {
        get { return m_gearDatasInScroll; }
        set { m_gearDatasInScroll = value; }
    }
    #endregion Properties

    #region Methods
    public override void Begin(int fteID, NewFteStep fteStep)
    {
        HashObject org = fteStep.StepData.OrgData;
        HashObject jsonInitData = org[".Init"];
        HashObject jsonDatas = jsonInitData["Datas"];

        // On a failed parse Begin returns without calling base.Begin, so the step's start and
        // completion path are skipped.
        if (!JasonConvertHelper.ParseToObjectOnce(this, jsonDatas))
            return;

        // 裝備加入
        GearData gearData = GearData.Instance();
        Arm arm = NewFteRewards.FakeGearArm(m_gearDataInList);
        arm.belongFteId = fteID;
        // Replaces the whole Arms array with this single arm and selects it at index 0.
        gearData.Arms = new Arm[] { arm };
        gearData.CurrentArmIndex = 0;
        GearManager.Instance().GearWeaponry.AddArm(arm);

        // 卷軸加入
        MenuMgr menu = MenuMgr.getInstance();
        ArmMenu armMenu = (ArmMenu)menu.getMenu("ArmMenu");
        // Without the menu the arm stays added but no scroll items are given; the step still
        // continues through base.Begin.
        if (!armMenu)
        {
            base.Begin(fteID, fteStep); 
            return;
        }

        GearSkillEnhancement gearSkillEnhancement = null;
        // The loop body is empty: the increment casts item i before ++i, and the condition stops
        // at the first match or the end of Items. With Items = [A, GearSkillEnhancement, B], i=0
        // casts A to null, i=1 casts the match, and the check with i=2 ends the loop.
        for (int i = 0;
            i != armMenu.tabControl.Items.Length && gearSkillEnhancement == null;
            gearSkillEnhancement = armMenu.tabControl.Items[i] as GearSkillEnhancement
            , ++i)
        {
        }

        if(gearSkillEnhancement != null)
        {
            // Keys are not used; each entry only gives its itemId and itemCount, added as fake
            // items under this fteID.
            foreach (int key in m_gearDatasInScroll.Keys)
            {
                NewFteRewards.ItemData data = m_gearDatasInScroll[key];
                MyItems.instance().AddFteFakeItem(data.itemId, data.itemCount, fteID);
            }

            // 更新畫面
            GearStoneSelect gss = gearSkillEnhancement.StoneSelect;
            gss.UpdateCurrent();
            // When armInformationItem is null, only the stone selection is refreshed.
            if (gearSkillEnhancement.armInformationItem != null)
                gearSkillEnhancement.armInformationItem.Data = GearData.Instance().CurrentArm;
        }


        base.Begin(fteID, fteStep);
    }

	protected override void OnBeginDone()
    {
        Done();
	}

    protected override void Done()
    {
        base.Done();
    }

    public override void Active(bool active)
    {
        base.Active(active);
    }
    #endregion Methods
}
