/*
 * Normal scouting strategy for ScoutMenu: it always allows instant scouting and forwards each call
 * to the Scout singleton, turning the coordinates into strings for the scout request.
 */
using UnityEngine;

[System.Serializable]
public class ScoutMenuStrategy_Normal : ScoutMenuStrategy_Base
{
    public override bool CanScoutInstantly() { return true; }

    public override void StartScout(int targetX, int targetY, bool instant, System.Action<bool> okFunc)
    {
        Scout.instance().scout(targetX.ToString(), targetY.ToString(), instant, okFunc);
    }

    public override long CalcScoutTime(int targetX, int targetY)
    {
        return Scout.instance().getScoutTime(targetX, targetY);
    }

    public override int CalcInstantScoutGems(int targetX, int targetY)
    {
        return Scout.instance().getScoutInstantlyGems(targetX, targetY);
    }
}
