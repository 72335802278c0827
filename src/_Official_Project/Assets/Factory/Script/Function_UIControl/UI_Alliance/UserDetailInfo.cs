/// <summary>
/// Holds one user's profile details as strings for display, plus viewFrom naming the screen the
/// view came from; the constructor and reset bring the fields to matching defaults.
/// </summary>
[System.Serializable]
public class UserDetailInfo {
	public string userId;
	public string userName;
	public string userLevel;
	public string might;
	public string allianceName;
	public string allianceDip;
	public AllianceEmblemData allianceEmblem;
	public string desc;
	public string allianceId;
	public string avatar;
	public string badge;
	public string kills;
	public string rank;
	public string bestKnight;
	/// <summary>
	/// The static strings below name the screens a view can come from; the constructor and reset
	/// leave this empty.
	/// </summary>
	public System.String viewFrom;

	[System.NonSerialized]
	public static System.String ViewFromChat = "ChatMenu";
	[System.NonSerialized]
	public static System.String ViewFromLeaderBoard = "LeaderBoardMenu";
	[System.NonSerialized]
	public static System.String ViewFromMail = "Mail";
	[System.NonSerialized]
	public static System.String ViewFromTilePopUp = "TolePopup";
	[System.NonSerialized]
	public static System.String ViewFromOne2OneChat = "PrivateDetail";

    public UserDetailInfo()
    {
        userId = string.Empty;
        userName = string.Empty;
        userLevel = string.Empty;
        might = string.Empty;
        allianceName = string.Empty;
        allianceDip = string.Empty;
        desc = string.Empty;
        // allianceId defaults to "0" rather than empty, in both the constructor and reset, so a
        // user without an alliance still reads as a numeric-looking id.
        allianceId = "0";
        avatar = string.Empty;
        badge = string.Empty;
        kills = string.Empty;
        rank = string.Empty;
        bestKnight = string.Empty;
        viewFrom = string.Empty;
    }
    /// <summary>
    /// Restores the constructor defaults so the same instance can be reused; allianceEmblem keeps
    /// its current value, and overrides can clear further fields.
    /// </summary>
    public virtual void reset()
    {
        userId = string.Empty;
        userName = string.Empty;
        userLevel = string.Empty;
        might = string.Empty;
        allianceId = "0";
        allianceName = string.Empty;
        allianceDip = string.Empty;
        desc = string.Empty;
        viewFrom = string.Empty;
        avatar = string.Empty;
        badge = string.Empty;
        kills = string.Empty;
        rank = string.Empty;
        bestKnight = string.Empty;
    }
}
