namespace UILayout
{
	// The size of a row or column of a Grid: a fixed number of logical pixels, or a share ("*")
	// of what the fixed ones leave.
	public class UISize
	{
		private uint value;

		// Setting a value makes the size fixed.
		public uint Value
		{
			get { return value; }
			set
			{
				this.value = value;
				IsStar = false;
			}
		}

		public bool IsStar;

		public UISize()
		{
			IsStar = true;
		}

		public UISize(uint value)
		{
			Value = value;
		}

		// "170" is fixed, "*" or "" a share.
		public static UISize Parse(string s)
		{
			s = s == null ? string.Empty : s.Trim();
			uint v;
			if (s.Length > 0 && s != "*" && uint.TryParse(s, out v))
				return new UISize(v);
			return new UISize();
		}
	}
}
