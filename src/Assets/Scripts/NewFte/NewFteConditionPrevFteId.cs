/// <summary>
/// Reads an FTE id from the JSON value and holds once NewFteMgr reports that FTE as completed.
/// </summary>
[System.Serializable]
public class NewFteConditionPrevFteId : NewFteCondition {
    public int prevFteId;

    NewFteConditionPrevFteId() {
        
    }
    public NewFteConditionPrevFteId(HashObject data) {
        prevFteId = KBN._Global.INT32(data);
    }

    protected override bool IsMeetCondition() {
        return NewFteMgr.Instance().IsFteCompleted(prevFteId);
    }
}
