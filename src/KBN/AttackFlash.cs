using UnityEngine;

namespace KBN
{
	// Whether the red flash of a coming attack is on (the chrome draws it).
	public class AttackFlash
	{
		private static AttackFlash instance;

		private bool enabled;

		public static AttackFlash Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AttackFlash();
				}
				return instance;
			}
		}

		public void SetEnable(bool enable)
		{
			enabled = enable;
		}
	}
}
