using System;
using UnityEngine;

namespace KBN
{
	// What the AVA map adds to the world map: sharing a tile with the alliance (avaShareTile.php).
	public class MapControllerAVAImp
	{
		private MapController map;

		public MapControllerAVAImp(MapController map)
		{
			this.map = map;
		}

		public void reqShareTile(int tileId)
		{
			WWWForm form = new WWWForm();
			form.AddField("tileId", tileId);
			form.AddField("actId", GameMain.Ava.Event.GetActId());
			UnityNet.shortRequest("avaShareTile.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				MenuMgr.getInstance().PushMessage(Datas.getArString("AVA.TileShared"));
				map.repaint(true);
			}), null);
		}
	}
}
