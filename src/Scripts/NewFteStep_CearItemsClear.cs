/*
 * Tutorial step that, on Begin, removes from the gear weaponry every arm whose PlayerID is below
 * zero, then ends itself as soon as the base Begin reports it is done.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 清除引導中獲得之物品(非仿道具)
/// </summary>
[Serializable]
public class NewFteStep_CearItemsClear : StepAction
{
    #region Constructors
    public NewFteStep_CearItemsClear(NewFteDisplayData data)
        : base(data)
    { 
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// 清除引導中獲得之物品(非仿道具)
    /// </summary>
    public override void Begin(int fteID, NewFteStep fteStep)
    {
        List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
        foreach (Arm arm in arms)
        {
            // Arms with PlayerID zero or above are left in place.
            if (arm.PlayerID < 0)
                GearManager.Instance().GearWeaponry.RemoveArm(arm);
        }

        base.Begin(fteID, fteStep);
    }

	/// <summary>
	/// Ends the step straight away instead of waiting for further input.
	/// </summary>
	protected override void OnBeginDone()
    {
        Done();
	}
    #endregion Methods
}
