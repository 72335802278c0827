namespace KBN
{
	// Indexes into TextureMgr.arrBg, the paper backgrounds of menus: the top, the middle body
	// (the paper that fills the menu, "ui_paper_bottom"), the system paper and the wood frame.
	public static class BGType
	{
		public const int Top = 0;
		public const int Middle = 1;
		public const int System = 2;
		public const int Wood = 3;
	}
}
