/*
 * List row showing a member's display name and might with an Assign button; a click passes the
 * row's HashObject to the handler delegate with an empty action name.
 */
using UnityEngine;
using System;
using Boo.Lang;
using KBN;

[Serializable]
public class AllianceLeaveItem  : ListItem
{
	
	public Label l_name;
	public Label l_might;

	public Texture2D line_texture;

	protected HashObject mdata;

	public override int Draw ()
	{

		GUI.BeginGroup(rect);
		drawTexture(line_texture,40,85,500,17);
		l_name.Draw();
		l_might.Draw();
		btnSelect.Draw();
		GUI.EndGroup();
			return 0;
	}
	public override void SetRowData (object data)
	{
		mdata = data as HashObject;
		// Init runs on every data set, so the button's text and handler are in place before
		// drawing.
		Init ();
		l_name.txt = mdata["displayName"].Value as string;
		// Rows without a might field keep whatever l_might already holds.
		if(mdata["might"]!=null)
			l_might.txt = mdata["might"].Value + string.Empty;
	}


	public override void Init ()
	{
		btnSelect.txt = KBN.Datas.getArString("Common.Assign");
		btnSelect.OnClick = new Action<object>(onClick);
	}
	protected override void onClick (object obj)
	{
		if(handlerDelegate!=null)
			handlerDelegate.handleItemAction(string.Empty,mdata);
	}
}
