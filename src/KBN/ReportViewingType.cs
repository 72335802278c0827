namespace KBN
{
	// Where the report being looked at comes from; the report menus draw it accordingly.
	public enum ReportViewingType
	{
		REPORT_VIEW_DOMESTIC,
		REPORT_VIEW_AVA,
		GAG_CHAT,
		GM_DEFENSE_NONE
	}
}
