namespace KBN
{
	// A value object read from a part of the seed: the subclass picks its fields out of the tree.
	[System.Serializable]
	public class BaseVO
	{
		protected HashObject data;

		public virtual void mergeDataFrom(object src)
		{
			HashObject h = src as HashObject;
			if (h != null)
			{
				data = h;
			}
		}

		protected string getString(string key)
		{
			return data == null ? string.Empty : _Global.GetString(data[key]);
		}

		protected int getInt(string key)
		{
			return data == null ? 0 : _Global.INT32(data[key]);
		}

		protected long getLong(string key)
		{
			return data == null ? 0 : _Global.INT64(data[key]);
		}

		public virtual int level
		{
			get
			{
				return 0;
			}
		}

		public virtual bool CanBuyInstantBuildOrResearch
		{
			get
			{
				return false;
			}
		}
	}
}
