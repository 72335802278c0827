/// <summary>
/// Carries a battle log, its line data and an inspect-blocked flag into ReportLogMenu.
/// </summary>
[System.Serializable]
public class ReportLogAndLineData
{
    public HashObject log;
    public HashObject line;
    public bool tooWeakToInspect;
}
