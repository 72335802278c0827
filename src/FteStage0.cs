[System.Serializable]
//-------------------------------------------------------------------------
public partial class FteStage0 {
    /// <summary>
    /// One untyped Hashtable is shared by all instances and stays null until assigned.
    /// </summary>
    [System.NonSerialized]
    public static System.Collections.Hashtable m_FTE_Steps;
}
//-------------------------------------------------------------------------
