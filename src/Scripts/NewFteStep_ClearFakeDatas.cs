/*
 * Tutorial step that trims the fake tutorial data tied to the given fteID, then ends itself as
 * soon as the base Begin reports it is done.
 */
using System;

/// <summary>
/// 清除新手引導虛擬資料
/// </summary>
[Serializable]
public class NewFteStep_ClearFakeDatas : StepAction
{
    #region Constructors
    public NewFteStep_ClearFakeDatas(NewFteDisplayData data)
        : base(data)
    { 
    }
    #endregion Constructors

    #region Methods
    public override void Begin(int fteID, NewFteStep fteStep)
    {
        // 清除虛擬資料
        NewFteFakeDatasMgr.Instance().TrimFteFakeDatas( fteID );

        // The trim runs first, so the data is already gone when the base behavior starts.
        base.Begin( fteID, fteStep );
    }

	protected override void OnBeginDone()
    {
        Done();
	}
    #endregion Methods
}
