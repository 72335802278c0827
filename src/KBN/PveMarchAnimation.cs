using System;
using UnityEngine;

namespace KBN
{
	// The marching troop over a campaign level: it shows the time left of the march.
	[Serializable]
	public class PveMarchAnimation : MonoBehaviour
	{
		[NonSerialized] private long endTime;

		public long EndTime
		{
			get { return endTime; }
		}

		public void SetEndTime(long time)
		{
			endTime = time;
			showTime();
		}

		private void showTime()
		{
			Transform t = transform.Find("marchTime");
			if (t == null)
				return;
			TextMesh mesh = t.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
			if (mesh == null)
				return;
			long left = endTime - GameMain.unixtime();
			mesh.text = _Global.timeFormatStrPlus(left > 0 ? left : 0);
		}

		public void Update()
		{
			if (endTime > 0)
				showTime();
		}
	}
}
