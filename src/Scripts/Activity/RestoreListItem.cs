/*
 * Binds a RestoreListData row to two labels, its type text and its num converted to a string, and
 * draws both inside the row's rect.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class RestoreListItem: ListItem
{
	public Label lTroops;
	public Label lRestore;
	public override void SetRowData (object data)
	{
		RestoreListData listData=new RestoreListData();
		listData = (data as RestoreListData);
		lTroops.txt = listData.type;
		lRestore.txt= listData.num+"";
	}

	public override int Draw ()
	{
		GUI.BeginGroup (rect);
		lTroops.Draw();
		lRestore.Draw();
		GUI.EndGroup();
		return 0;
	}
}
