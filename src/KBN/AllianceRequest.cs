using System.Text;

namespace KBN
{
	// A player's call to the alliance for resources (Type 1) or reinforcements (Type 0) to a
	// city; its text is the alliance chat message that announces it.
	public class AllianceRequest
	{
		public const int TYPE_REINFORCE = 0;
		public const int TYPE_RESOURCE = 1;

		public CityInfo city;
		public int Type;
		public long[] Res = new long[5];

		public long Sum()
		{
			long sum = 0;
			for (int i = 0; Res != null && i < Res.Length; i++)
				sum += Res[i];
			return sum;
		}

		// The resources asked for, as a comma separated list (gold, food, wood, stone, ore).
		public string ResValues()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; Res != null && i < Res.Length; i++)
			{
				if (i > 0)
					sb.Append(",");
				sb.Append(Res[i]);
			}
			return sb.ToString();
		}

		public override string ToString()
		{
			string where = city == null ? string.Empty : string.Format("{0} ({1},{2})", city.Name, city.X, city.Y);
			if (Type == TYPE_RESOURCE)
				return string.Format(Datas.getArString("Alliance.RequestResourceMsg"), where, _Global.NumFormat(Sum()));
			return string.Format(Datas.getArString("Alliance.RequestReinforceMsg"), where);
		}
	}
}
