/*
 * Tutorial step that sets up the gear evolution tab with a fake main arm and fake material arms.
 * Begin reads ".Init" then "Datas" into InList and InScroll, where InScroll holds gear data rather
 * than items. The InList arm becomes the only and current arm in GearData. If ArmMenu has a
 * GearArmLevelUpgrade tab, each InScroll entry becomes another fake Arm in the weaponry. The tab's
 * arm selector is then given a list delegate that picks those arms while leaving out the main one.
 * The step ends once base Begin reports done.
 */
using System;
using System.Collections.Generic;
using JasonReflection;

/// <summary>
/// 進化初始化
/// </summary>
[Serializable]
public class NewFteStep_UpgradeDataInit : StepAction
{
    #region Field
    NewFteRewards.GearData m_gearDataInList;
    Dictionary<int, NewFteRewards.GearData> m_gearDatasInScroll;
    #endregion Field

    #region Constructors
    public NewFteStep_UpgradeDataInit(NewFteDisplayData data)
        : base(data)
    { 
        m_gearDatasInScroll = new Dictionary<int,NewFteRewards.GearData>();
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
    public virtual Dictionary<int, NewFteRewards.GearData> GearDataInScroll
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

        // On a failed parse base.Begin is never reached, so this step does not start or finish
        // here.
        if (!JasonConvertHelper.ParseToObjectOnce(this, jsonDatas))
            return;
        
        // 裝備加入
        GearData gearData = GearData.Instance();
        // 主裝備
        Arm arm = NewFteRewards.FakeGearArm(m_gearDataInList);
        arm.belongFteId = fteID;
        // Only the main arm goes into GearData; the scroll arms are added to the weaponry alone.
        gearData.Arms = new Arm[] { arm };
        gearData.CurrentArmIndex = 0;
        GearManager.Instance().GearWeaponry.AddArm(arm);

        // 卷軸加入
        MenuMgr menu = MenuMgr.getInstance();
        ArmMenu armMenu = (ArmMenu)menu.getMenu("ArmMenu");
        // Without the menu only the main arm exists; the step still continues through base.Begin.
        if (!armMenu)
        {
            base.Begin(fteID, fteStep); 
            return;
        }

        GearArmLevelUpgrade upgrade = null;
        // Empty-bodied search: each pass casts item i in the increment and stops at the first
        // GearArmLevelUpgrade or at the end of Items.
        for (int i = 0;
            i != armMenu.tabControl.Items.Length && upgrade == null;
            upgrade = armMenu.tabControl.Items[i] as GearArmLevelUpgrade
            , ++i)
        {
        }

        if(upgrade != null)
        {
            GearArmSelect gearArmSelector = upgrade.ArmSelect;

            foreach (int key in m_gearDatasInScroll.Keys)
            {
                NewFteRewards.GearData data = m_gearDatasInScroll[key];
                // Each scroll entry becomes its own fake Arm tagged with fteID, like the main arm.
                Arm armInScroll = NewFteRewards.FakeGearArm(data);
                armInScroll.belongFteId = fteID;
                GearManager.Instance().GearWeaponry.AddArm(armInScroll);
            }

            // The delegate captures the main arm. Each call lists the weaponry arms with a
            // negative PlayerID other than the main arm's. With a main arm of -1, scroll arms of
            // -2 and -3 and a real arm of 57, it returns [-2, -3].
            gearArmSelector.GearListDelegate = delegate()
            {
                List<Arm> armsInScroll = new List<Arm>();
                foreach (Arm galStone in GearManager.Instance().GearWeaponry.GetArms())
                {
                    if (galStone.PlayerID < 0 && galStone.PlayerID != arm.PlayerID)
                        armsInScroll.Add(galStone);
                }
                return armsInScroll;
            };

            // update ui
            gearArmSelector.UpdateCurrent();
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
