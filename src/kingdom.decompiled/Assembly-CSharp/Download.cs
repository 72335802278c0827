/*
 * Shows a download notice with a localized title, message and OK button; pressing OK pops the
 * current menu.
 */
using System;

[Serializable]
public class Download : PopMenu
{
	public Label message;

	public Button btnConfirm;

	public override void Init()
	{
		base.Init();
		((SimpleUIObj)btnConfirm).txt = KBN.Datas.getArString("Common.OK_Button");
		((SimpleUIObj)message).txt = KBN.Datas.getArString("Loading.Download_Message");
		((SimpleUIObj)title).txt = KBN.Datas.getArString("Loading.Download_Title");
		((UIObject)btnConfirm).OnClick = new Action(OnConfirmClick);
	}

	public override void DrawItem()
	{
		message.Draw();
		btnConfirm.Draw();
	}

	internal void OnConfirmClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}
