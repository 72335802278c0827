namespace KBN
{
	// A member of the player's alliance (allianceMembers.php "members").
	public class AllianceMemberVO
	{
		// The officer ranks (alliance officerType / positionType).
		public static class MemberPosition
		{
			public const int None = 0;
			public const int Chancellor = 1;
			public const int ViceChancellor = 2;
			public const int Officer = 3;
			public const int Member = 4;
			public const int Regent = 5;
		}

		public int userId;
		public string name = string.Empty;
		public long might;
		public int positionType;
		public string positionStr = string.Empty;
		public bool isMVP;
		// when last seen: lastLoginTS seconds ago, lastLogin its date as the profile shows it
		public string lastLogin = string.Empty;
		public int lastLoginTS;

		public static AllianceMemberVO FromHash(HashObject h)
		{
			AllianceMemberVO vo = new AllianceMemberVO();
			vo.userId = _Global.INT32(h["userId"]);
			vo.name = _Global.GetString(h["name"]);
			vo.might = _Global.INT64(h["might"]);
			vo.positionType = _Global.INT32(h["officerType"]);
			vo.positionStr = Datas.getArString("Alliance.Officer_" + vo.positionType);
			vo.isMVP = _Global.INT32(h["isMVP"]) != 0;
			vo.lastLoginTS = _Global.INT32(h["lastLogin"]);
			vo.lastLogin = _Global.DateTime(GameMain.unixtime() - vo.lastLoginTS);
			return vo;
		}
	}
}
