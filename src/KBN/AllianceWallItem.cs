using System;
using UnityEngine;

namespace KBN
{
	// A post on the alliance wall: who wrote it, when, and the text; the alliance's admins see
	// a delete button ("alliance_wall_delete" to the list's handler with the post).
	[Serializable]
	public class AllianceWallItem : ListItem
	{
		public Label l_author;
		public Label l_time;
		public Label l_message;
		public Button btn_delete;

		[NonSerialized]
		public HashObject data;
		[NonSerialized]
		public bool isAdmin;

		public override void Init()
		{
			base.Init();
			btn_delete.txt = Datas.getArString("Common.Delete");
			btn_delete.OnClick = new Action<object>(priv_delete);
		}

		public override void SetRowData(object rowData)
		{
			data = rowData as HashObject;
			if (data == null)
				return;
			ID = _Global.INT32(data["postId"]);
			l_author.txt = _Global.GetString(data["name"]);
			l_time.txt = _Global.DateTime(_Global.INT64(data["time"]));
			l_message.txt = _Global.GetString(data["message"]);
		}

		private void priv_delete(object param)
		{
			if (handlerDelegate != null && data != null)
				handlerDelegate.handleItemAction("alliance_wall_delete", data);
		}

		public override void DrawItem()
		{
			l_author.Draw();
			l_time.Draw();
			l_message.Draw();
			if (isAdmin)
				btn_delete.Draw();
		}
	}
}
