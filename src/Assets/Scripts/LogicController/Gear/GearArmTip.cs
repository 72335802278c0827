/*
 * Wraps a GearInformationTip to show one arm's details. ShowTip opens it, and the tip's line-in
 * callback then marks it finished so IsInFinish turns true. After CloseTip, the line-out callback
 * hides the tip and releases its resources.
 */
using UnityEngine;

[System.Serializable]
public class GearArmTip
{
	public GearInformationTip tip;
	
	private bool isInFinish;
	
	public GearArmTip ()
	{
	}
	
	public virtual void  Init() {
		tip.Init();
		tip.SetVisible(false);
		tip.OnLineInFinish = OnInFinish;
		tip.OnLineOutFinish = OnOutFinish;
		isInFinish = false;
	}
	
	public virtual bool  IsShowTip() {
		return tip.isVisible();
	}
	
	public virtual void  ShowTip(Arm arm) {
		tip.Show();
		tip.SetVisible(true);
		tip.TheArm = arm;
		isInFinish = false;
	}
	
	public virtual void  SetIsShowCompare(bool show) {
		tip.SetIsShowCompare(show);
	}
	
	public virtual void  CloseTip() {
		tip.Hide();
		// Visibility stays on here, and OnOutFinish turns it off once the line-out finishes.
		isInFinish = false;
	}
	
	public virtual bool  IsInFinish() {
		return isInFinish;
	}
	
	protected virtual void  OnInFinish() {
		isInFinish = true;
	}
	
	protected virtual void  OnOutFinish() {
		tip.SetVisible(false);
		tip.DestroyResource();
	}
	
	public virtual void  Draw() {
		tip.Draw();
	}
	
	public virtual void  OnPopOver() {
		tip.OnPopOver();
	}
	
	public virtual bool IsShowRingBase{
		get{
			return tip.IsShowRingBase;
		}
	}
}
