/*
 * Draws two reward cells side by side inside a GUI group at the row's rect; either cell is hidden
 * when its data is null.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAllRewardRow : UIObject 
{
	[UnityEngine.SerializeField]
	private EventAllRewardCell leftCell;

	[UnityEngine.SerializeField]
	private EventAllRewardCell rightCell;

	public override void Init(EventCenterGroupRewardItem leftData, EventCenterGroupRewardItem rightData)
	{
		leftCell.Init(leftData);
		rightCell.Init(rightData);
	}

	public override int Draw()
	{
		UnityEngine.GUI.BeginGroup(rect);
		{
			leftCell.Draw();
			rightCell.Draw();
		}
		UnityEngine.GUI.EndGroup();
		return 0;
	}
}
