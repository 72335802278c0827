namespace KBN
{
	// Font faces of the client's widgets; FontMgr.SetStyleFont applies one to a GUIStyle.
	public enum FontType
	{
		BLACK,
		BOLD,
		Bold,
		EDGE,
		FONTTYPE_PIXEL,
		FontType_Title3,
		HYSMALLTI,
		HelveticaBd,
		Num,
		ONLINE_KO,
		Soul,
		TWOLINE,
		TimesNRegular,
		Type_1,
		VEC,
		boldYallowGgradient,
		kGothicRound,
		smallbrown,
	}
}
